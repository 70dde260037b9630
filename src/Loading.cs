/*
 * Each public call stops both coroutines by name before starting one, so only one fade runs at a
 * time. The fades move the alpha of every Graphic under this object across fadeTime seconds, and
 * FadeOut also deactivates the object when it ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading overlay. It is shown at full opacity or faded in, and fades out before it hides
/// itself; its graphics' alpha carries the fade.
/// </summary>
public class Loading : MonoBehaviour
{
    public float fadeTime = 0.25f;

    public void FadeInLoadScreen(bool fade)
    {
        gameObject.SetActive(true);
        // Stopping FadeOut here keeps a fade-out that is still running from hiding the screen just
        // shown again.
        StopCoroutine("FadeOut");
        StopCoroutine("FadeIn");
        if (fade)
        {
            SetAlpha(0f);
            StartCoroutine("FadeIn");
        }
        else
        {
            SetAlpha(1f);
        }
    }

    public void FadeOutLoadScreen()
    {
        StopCoroutine("FadeIn");
        StopCoroutine("FadeOut");
        StartCoroutine("FadeOut");
    }

    IEnumerator FadeIn()
    {
        for (float t = 0f; t < fadeTime; t += Time.deltaTime)
        {
            SetAlpha(t / fadeTime);
            yield return null;
        }
        // The loop ends with t/fadeTime still below 1, so this snaps to fully opaque.
        SetAlpha(1f);
    }

    IEnumerator FadeOut()
    {
        for (float t = 0f; t < fadeTime; t += Time.deltaTime)
        {
            SetAlpha(1f - t / fadeTime);
            yield return null;
        }
        SetAlpha(0f);
        gameObject.SetActive(false);
    }

    private void SetAlpha(float alpha)
    {
        // Passing true includes inactive children, so graphics that are turned on later already
        // carry the current alpha.
        foreach (Graphic graphic in GetComponentsInChildren<Graphic>(true))
        {
            Color color = graphic.color;
            color.a = alpha;
            graphic.color = color;
        }
    }
}
