// Stand-in for Anima2D's SpriteMeshInstance (a skinned sprite mesh renderer): keeps its sorting order; draws nothing.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMeshInstance : MonoBehaviour
    {
        public int sortingOrder { get; set; }
    }
}
