// Stand-in for Unity UI's layout groups and RectOffset: they keep their settings; no layout is computed.
namespace UnityEngine.UI
{
	public abstract class LayoutGroup : MonoBehaviour
	{
		public RectOffset padding { get; set; } = new RectOffset();
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Constraint
		{
			FixedColumnCount = 1,
			FixedRowCount = 2
		}

		public Constraint constraint { get; set; }
		public int constraintCount { get; set; } = 2;
		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
	}
}

namespace UnityEngine
{
	public class RectOffset
	{
		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
	}
}
