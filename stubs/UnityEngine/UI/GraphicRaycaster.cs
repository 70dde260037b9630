// Stand-in for Unity UI's GraphicRaycaster: added to canvases; nothing is ever hit.
namespace UnityEngine.UI
{
	public class GraphicRaycaster : MonoBehaviour
	{
	}
}
