// Stand-in for the namespace UnityEngine.VR, which MenuSlideOBB imports and uses no member of.
namespace UnityEngine.VR
{
    public static class VRSettings { }
}
