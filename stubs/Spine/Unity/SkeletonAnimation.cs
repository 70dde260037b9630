// Stand-in for spine-unity's SkeletonAnimation (Spine.Unity): the component that plays a skeleton's
// animations. Its state (a Spine.AnimationState) is made new for each component and moved on by the
// frame's Time.deltaTime in Update, while the component is active; nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimation : MonoBehaviour
    {
        public Spine.AnimationState state = new Spine.AnimationState();

        private void Awake()
        {
            // A copy made by Instantiate gets its own state, not the one of the object it was copied from.
            state = new Spine.AnimationState();
        }

        private void Update()
        {
            state.Update(Time.deltaTime);
        }
    }
}
