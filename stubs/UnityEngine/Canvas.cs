// Stand-in for Unity's Canvas: a component that keeps its sorting and camera settings and draws nothing.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public bool overrideSorting { get; set; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Camera worldCamera { get; set; }
	}
}
