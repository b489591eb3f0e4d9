// Part of the Unity engine stand-in: RaycastHit, where a ray met a collider.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public float distance { get; set; }
    }
}
