// Stand-in for Unity UI's graphics (Graphic, MaskableGraphic, Text, Image, RawImage) and the mesh
// effects Shadow and Outline: components that keep the values set on them and draw nothing.
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;

		// Sizes the RectTransform to the sprite's pixel size, as Unity does.
		public void SetNativeSize()
		{
			if (sprite == null)
				return;
			RectTransform rt = GetComponent<RectTransform>();
			if (rt != null)
				rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
	}

	public class Shadow : MonoBehaviour
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
	}

	public class Outline : Shadow
	{
	}
}
