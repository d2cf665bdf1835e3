// Stand-in for the Unity engine: rigid bodies, box colliders and ray casts.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A body of mass 1 and inertia 1 about every axis, under gravity.
    /// </summary>
    public class Rigidbody : Component
    {
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        public Vector3 velocity;
        Vector3 angularVelocity;
        Vector3 force;
        Vector3 torque;

        public void AddForce(Vector3 force) => this.force += force;
        public void AddRelativeForce(Vector3 force) => AddForce(transform.rotation * force);
        public void AddRelativeTorque(Vector3 torque) => this.torque += transform.rotation * torque;

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            AddForce(force);
            torque += Vector3.Cross(position - transform.position, force);
        }

        /// <summary>
        /// The physics step: the frame's forces and torques move the body, then are cleared.
        /// </summary>
        internal void Step(float deltaTime)
        {
            velocity += (gravity + force) * deltaTime;
            angularVelocity += torque * deltaTime;
            transform.position += velocity * deltaTime;
            float angle = MathF.Sqrt(angularVelocity.sqrMagnitude) * deltaTime;
            if (angle > 0)
                transform.rotation = Quaternion.AngleAxis(angle * 180 / MathF.PI, angularVelocity * (deltaTime / angle)) * transform.rotation;
            force = torque = new Vector3();
        }
    }

    public class Collider : Component
    {
    }

    /// <summary>
    /// An axis-aligned box, center and size about its transform's position.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction * (1 / MathF.Sqrt(direction.sqrMagnitude));
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class LayerMask
    {
        /// <summary>
        /// The engine's built-in layers, then the project's user layer.
        /// </summary>
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "iso_piece" };

        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }

    public static class Physics
    {
        /// <summary>
        /// Finds the nearest box on a layer in the mask that the ray enters within maxDistance.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>().Where(b => (layerMask & 1 << b.gameObject.layer) != 0))
            {
                Vector3 min = box.transform.position + box.center - box.size * 0.5f;
                Vector3 max = min + box.size;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    float near = (min[axis] - ray.origin[axis]) / ray.direction[axis];
                    float far = (max[axis] - ray.origin[axis]) / ray.direction[axis];
                    enter = MathF.Max(enter, MathF.Min(near, far));
                    exit = MathF.Min(exit, MathF.Max(near, far));
                }
                if (enter >= 0 && enter <= exit && enter <= nearest)
                {
                    nearest = enter;
                    hitInfo.collider = box;
                }
            }
            return hitInfo.collider != null;
        }
    }
}
