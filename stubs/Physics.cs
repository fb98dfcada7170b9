// Stand-in for the Unity engine: transforms, colliders, rays and rigid bodies (no collision response).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        /// <summary>Setting it keeps the world pose.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                DetachFromParent();
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        internal void DetachFromParent()
        {
            parentTransform?.children.Remove(this);
            parentTransform = null;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform root => parentTransform == null ? this : parentTransform.root;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }

        public Vector3 position
        {
            get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
        public void Rotate(float x, float y, float z) => localRot = localRot * Quaternion.Euler(x, y, z);
        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);

        /// <summary>
        /// No scale is kept, so TransformPoint and InverseTransformPoint use only position and
        /// rotation, unlike Unity, which also applies the object's scale.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point) => position + rotation * point;
        public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
    }

    public abstract class Collider : Behaviour
    {
        /// <summary>Distance along the ray to its surface and the normal there; a ray that starts inside does not hit.</summary>
        internal abstract bool Intersect(Ray ray, out float distance, out Vector3 normal);
    }

    /// <summary>Axis-aligned: the box keeps its size whatever the object's rotation.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            Vector3 c = transform.TransformPoint(center), o = ray.origin, d = ray.direction;
            float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, ca = { c.x, c.y, c.z }, ha = { size.x / 2, size.y / 2, size.z / 2 };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = 0;
            normal = Vector3.zero;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float lo = ca[i] - ha[i] - oa[i], hi = ca[i] + ha[i] - oa[i];
                if (Math.Abs(da[i]) < 1e-8f)
                {
                    if (lo > 0 || hi < 0) return false;
                    continue;
                }
                float t1 = lo / da[i], t2 = hi / da[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > near) { near = t1; axis = i; }
                far = Math.Min(far, t2);
            }
            if (near > far || near < 0) return false;
            var n = new float[3];
            n[axis] = -Math.Sign(da[axis]);
            normal = new Vector3(n[0], n[1], n[2]);
            distance = near;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            Vector3 c = transform.TransformPoint(center), oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - radius * radius, disc = b * b - q;
            distance = -b - (float)Math.Sqrt(Math.Max(disc, 0f));
            normal = (ray.origin + ray.direction * distance - c).normalized;
            return q > 0 && disc >= 0 && distance >= 0;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var ray = new Ray(origin, direction);
            bool found = false;
            foreach (var col in EngineLoop.SceneObjects().Where(g => (layerMask & (1 << g.layer)) != 0)
                         .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled))
                if (col.Intersect(ray, out var dist, out var normal) && dist <= maxDistance && (!found || dist < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * dist, normal = normal, distance = dist };
                }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        /// <summary>
        /// The Ray overload tests every layer (~0), whereas Unity's default mask leaves out the
        /// Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) =>
            Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, ~0);
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity, angularVelocity;
        Vector3 force, torque;

        public void AddForce(Vector3 f) => force += f;
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
        public void AddRelativeForce(float x, float y, float z) => AddForce(transform.rotation * new Vector3(x, y, z));
        public void AddTorque(float x, float y, float z) => torque += new Vector3(x, y, z);
        public void AddRelativeTorque(Vector3 t) => torque += transform.rotation * t;

        public void AddForceAtPosition(Vector3 f, Vector3 position)
        {
            AddForce(f);
            torque += Vector3.Cross(position - transform.position, f);
        }

        /// <summary>One physics step: the forces change the velocities, then the body moves.</summary>
        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                velocity += (force / mass + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
                // Angular velocity changes by torque divided by mass, with no inertia tensor and
                // no angular drag, unlike Unity, which uses both.
                angularVelocity += torque / mass * dt;
                transform.position += velocity * dt;
                if (angularVelocity.sqrMagnitude > 0)
                    transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            }
            force = torque = Vector3.zero;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
        public Vector3 relativeVelocity;
        public Transform transform => gameObject.transform;
    }
}
