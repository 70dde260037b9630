using System;
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers the scripts call as extension methods: lenient parsing of text values, sound that
/// respects the player's sound switch, the screen stack's window transitions, and small
/// GameObject and RectTransform chores.
/// </summary>
public static class ExtentionMenthods
{
    #region Parsing

    public static int TryParseInt(this string value, int defaultValue = 0)
    {
        int result;
        if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            return result;
        return defaultValue;
    }

    public static float TryParseFloat(this string value, float defaultValue = 0f)
    {
        float result;
        if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            return result;
        return defaultValue;
    }

    public static DateTime TryParseDateTime(this string value, DateTime defaultValue)
    {
        DateTime result;
        if (DateTime.TryParse(value, out result))
            return result;
        return defaultValue;
    }

    #endregion

    #region Audio

    public static AudioSource audioSource(this Transform transform)
    {
        return transform.GetComponent<AudioSource>();
    }

    /// <summary>
    /// Plays the clip once on the object's AudioSource when sound is on.
    /// </summary>
    public static void audio_playOneShot(this Transform transform, AudioClip clip)
    {
        if (LannoLin.Controllers.AudioManager.isSoundEnabled && clip != null)
            transform.audioSource().PlayOneShot(clip);
    }

    public static void audio_playOneShot(this GameObject gameObject, AudioClip clip)
    {
        gameObject.transform.audio_playOneShot(clip);
    }

    /// <summary>
    /// Plays the AudioSource when sound is on, after putting the given clip on it (null keeps the
    /// clip it has).
    /// </summary>
    public static void audio_play(this AudioSource source, AudioClip clip = null)
    {
        if (LannoLin.Controllers.AudioManager.isSoundEnabled)
        {
            if (clip != null)
                source.clip = clip;
            source.Play();
        }
    }

    public static void audio_play(this Transform transform, AudioClip clip = null)
    {
        transform.audioSource().audio_play(clip);
    }

    public static void audio_play(this GameObject gameObject, AudioClip clip = null)
    {
        gameObject.transform.audioSource().audio_play(clip);
    }

    #endregion

    #region Window transitions

    /// <summary>
    /// Starts the window's spawn transition, if it has one.
    /// </summary>
    public static void OnWindowSpawned(this GameObject window)
    {
        WindowTransition transition = window.GetComponent<WindowTransition>();
        if (transition != null)
            transition.OnWindowSpawn();
    }

    /// <summary>
    /// Starts the window's despawn transition. Returns true when the window has one, which then
    /// closes the window itself; false leaves the closing to the caller.
    /// </summary>
    public static bool OnWindowDepawned(this GameObject window)
    {
        WindowTransition transition = window.GetComponent<WindowTransition>();
        if (transition == null)
            return false;
        transition.OnWindowDespawn();
        return true;
    }

    /// <summary>
    /// Stretches a screen loaded under the canvas over the whole canvas.
    /// </summary>
    public static void ResetRectTransform(this GameObject screen)
    {
        RectTransform rect = screen.GetComponent<RectTransform>();
        if (rect == null)
            return;
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
        rect.localScale = Vector3.one;
        rect.anchoredPosition3D = Vector3.zero;
    }

    /// <summary>
    /// Centres the Facebook connection popup on the canvas, keeping its own size.
    /// </summary>
    public static void ResetRectTransformFB(this GameObject screen)
    {
        RectTransform rect = screen.GetComponent<RectTransform>();
        if (rect == null)
            return;
        rect.localScale = Vector3.one;
        rect.anchoredPosition3D = Vector3.zero;
    }

    /// <summary>
    /// The rectangle of this RectTransform in the local space of another, e.g. to test whether an
    /// item of a scroll list lies in the visible area.
    /// </summary>
    public static Rect RectRelativeTo(this RectTransform rectTransform, RectTransform other)
    {
        Rect rect = rectTransform.rect;
        Vector3 min = other.InverseTransformPoint(rectTransform.TransformPoint(new Vector3(rect.xMin, rect.yMin, 0f)));
        Vector3 max = other.InverseTransformPoint(rectTransform.TransformPoint(new Vector3(rect.xMax, rect.yMax, 0f)));
        return new Rect(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y));
    }

    #endregion

    #region GameObject

    public static void SetLayerRecursively(this GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
        foreach (Transform child in gameObject.transform)
        {
            child.gameObject.SetLayerRecursively(layer);
        }
    }

    /// <summary>
    /// Shows the object and fades its sprite or UI graphic from transparent to the given alpha.
    /// </summary>
    public static void FadeInAlpha(this GameObject gameObject, float duration, float toAlpha)
    {
        gameObject.SetActive(true);
        FadeAlpha(gameObject, 0f, toAlpha, duration, null);
    }

    /// <summary>
    /// Fades the object's sprite or UI graphic to the given alpha; with disableOnComplete the
    /// object is hidden when the fade ends.
    /// </summary>
    public static void FadeOutAlpha(this GameObject gameObject, float duration, float toAlpha, bool disableOnComplete = true)
    {
        TweenCallback onComplete = null;
        if (disableOnComplete)
            onComplete = () => gameObject.SetActive(false);
        FadeAlpha(gameObject, GetAlpha(gameObject), toAlpha, duration, onComplete);
    }

    private static float GetAlpha(GameObject gameObject)
    {
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        if (sprite != null)
            return sprite.color.a;
        Graphic graphic = gameObject.GetComponent<Graphic>();
        if (graphic != null)
            return graphic.color.a;
        return 1f;
    }

    private static void FadeAlpha(GameObject gameObject, float fromAlpha, float toAlpha, float duration, TweenCallback onComplete)
    {
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        Graphic graphic = gameObject.GetComponent<Graphic>();
        Action<float> setAlpha = alpha =>
        {
            if (sprite != null)
            {
                Color color = sprite.color;
                color.a = alpha;
                sprite.color = color;
            }
            if (graphic != null)
            {
                Color color = graphic.color;
                color.a = alpha;
                graphic.color = color;
            }
        };
        setAlpha(fromAlpha);
        var fade = DOTween.To(alpha => setAlpha(alpha), fromAlpha, toAlpha, duration);
        if (onComplete != null)
            fade.OnComplete(onComplete);
    }

    #endregion
}
