// Stand-in for spine-unity (Spine.Unity, Spine.Unity.Modules): the skeleton components, whose Update advances their AnimationState with the engine's frames, and BoneFollower.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        readonly SkeletonData data = new SkeletonData();

        public SkeletonData GetSkeletonData(bool quiet) { return data; }
    }

    /// <summary>Draws through the MeshRenderer on its object (its sorting order is the skeleton's).</summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset = new SkeletonDataAsset();
        public Skeleton skeleton = new Skeleton();

        /// <summary>Would rebuild the mesh from the skeleton's pose; there is no mesh here.</summary>
        public virtual void LateUpdate() { }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public AnimationState state = new AnimationState();
        public float timeScale = 1f;

        protected virtual void Update() { state.Update(Time.deltaTime * timeScale); }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        AnimationState animationState = new AnimationState();
        Skeleton skeleton = new Skeleton();

        public AnimationState AnimationState { get { return animationState; } }

        public Skeleton Skeleton { get { return skeleton; } }

        protected virtual void Update() { animationState.Update(Time.deltaTime); }
    }
}

namespace Spine.Unity.Modules
{
    /// <summary>Keeps its object on a bone of the skeleton; with no bone data every bone sits at the skeleton's origin.</summary>
    public class BoneFollower : MonoBehaviour
    {
        public string boneName;
        public bool followBoneRotation = true;
        public bool followZPosition = true;

        public SkeletonRenderer SkeletonRenderer { get; set; }

        /// <summary>Would look the bone up again after boneName changed; the bone is found anew every frame here.</summary>
        public void Reset() { }

        void LateUpdate()
        {
            if (!SkeletonRenderer || string.IsNullOrEmpty(boneName)) return;
            Transform bone = SkeletonRenderer.transform;
            Vector3 position = bone.position;
            if (!followZPosition) position.z = transform.position.z;
            transform.position = position;
            if (followBoneRotation) transform.rotation = bone.rotation;
        }
    }
}
