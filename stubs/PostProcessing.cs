// Stand-in for Unity's Post Processing packages: the volume keeps its weight; the older stack's
// namespace only needs to exist.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : Behaviour
    {
        public float weight = 1f;
    }
}

namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : Behaviour { }
}
