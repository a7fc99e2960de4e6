// Stand-in for Unity's engine (UnityEngine): 3D physics queries. Colliders are boxes aligned to
// the world axes; a ray hits the nearest one in front of it whose object's layer is in the mask.
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// layerMask defaults to -1, which is every layer, whereas Unity's default leaves out the
        /// Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (var box in Engine.FindObjects(typeof(BoxCollider), false).Cast<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                var center = box.transform.TransformPoint(box.center);
                // The box stays aligned to the world axes and ignores the transform's rotation,
                // whereas Unity turns the collider with its object.
                var half = Vector3.Scale(box.size, box.transform.lossyScale) * .5f;
                if (Hit(ray, center - half, center + half, out float d) && d <= best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = box };
                }
            }
            return hitInfo.collider != null;
        }

        static bool Hit(Ray ray, Vector3 min, Vector3 max, out float distance)
        {
            float near = 0f, far = float.PositiveInfinity;
            distance = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(ray.direction[i]) < 1e-6f)
                {
                    if (ray.origin[i] < min[i] || ray.origin[i] > max[i]) return false;
                    continue;
                }
                float a = (min[i] - ray.origin[i]) / ray.direction[i], b = (max[i] - ray.origin[i]) / ray.direction[i];
                near = Mathf.Max(near, Mathf.Min(a, b));
                far = Mathf.Min(far, Mathf.Max(a, b));
                if (near > far) return false;
            }
            distance = near;
            return true;
        }
    }
}
