// Stand-in for Unity UI's ScrollRect: keeps its content, position and velocity; nothing scrolls by itself.
namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content { get; set; }
		public Vector2 velocity { get; set; }
		public Vector2 normalizedPosition { get; set; }

		public float verticalNormalizedPosition
		{
			get { return normalizedPosition.y; }
			set { normalizedPosition = new Vector2(normalizedPosition.x, value); }
		}

		public void StopMovement()
		{
			velocity = Vector2.zero;
		}
	}
}
