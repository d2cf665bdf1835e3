// Stand-in for the Unity engine: an orthographic camera, meshes, materials and blank textures. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TransparencySortMode
    {
        Default,
        Orthographic
    }

    /// <summary>
    /// An orthographic camera on an 800 by 600 pixel screen, 60 pixels to the unit.
    /// </summary>
    public class Camera : Component
    {
        const float Width = 800, Height = 600, PixelsPerUnit = 60;
        public TransparencySortMode transparencySortMode;

        /// <summary>
        /// Screen x and y in pixels; z is the distance in front of the camera along its forward.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            return new Vector3(Vector3.Dot(offset, transform.right) * PixelsPerUnit + Width / 2,
                Vector3.Dot(offset, transform.up) * PixelsPerUnit + Height / 2, Vector3.Dot(offset, transform.forward));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position
            + transform.right * ((position.x - Width / 2) / PixelsPerUnit)
            + transform.up * ((position.y - Height / 2) / PixelsPerUnit)
            + transform.forward * position.z;
    }

    public class Texture
    {
    }

    /// <summary>
    /// A blank sheet of the given size: placeholder art.
    /// </summary>
    public class Texture2D : Texture
    {
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.GetValueOrDefault(name);
    }

    public struct Bounds
    {
        public Vector3 min;
        public Vector3 max;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; private set; }
        public Vector2[] uv { get; private set; }
        public int[] triangles { get; private set; }
        public Bounds bounds { get; private set; }

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        /// <summary>
        /// Only the first uv channel is kept; the scripts use no other.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs) => uv = uvs.ToArray();
        public void SetTriangles(int[] triangles, int submesh) => this.triangles = triangles;

        /// <summary>
        /// Normals only serve lighting, and nothing is lit here.
        /// </summary>
        public void RecalculateNormals()
        {
        }

        public void RecalculateBounds()
        {
            Bounds box = new Bounds { min = vertices[0], max = vertices[0] };
            foreach (Vector3 v in vertices)
            {
                box.min = new Vector3(MathF.Min(box.min.x, v.x), MathF.Min(box.min.y, v.y), MathF.Min(box.min.z, v.z));
                box.max = new Vector3(MathF.Max(box.max.x, v.x), MathF.Max(box.max.y, v.y), MathF.Max(box.max.z, v.z));
            }
            bounds = box;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class MeshRenderer : Component
    {
        public Material material { get; } = new Material();
    }
}
