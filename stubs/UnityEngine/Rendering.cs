// Stand-in for the Unity engine: rendering (Camera, renderers, Material, Mesh, MeshFilter, ParticleSystem, RenderSettings).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float aspect_;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float aspect { get { return aspect_ > 0f ? aspect_ : (float)Screen.width / Screen.height; } set { aspect_ = value; } }
        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// Render draws nothing in this stub, so a target texture is left unchanged, unlike Unity,
        /// which renders the camera's view into it.
        /// </summary>
        public void Render() { }

        // The view's height at a depth in front of the camera.
        float ViewHeight(float depth) { return 2f * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth; }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = ViewHeight(l.z);
            return new Vector3(0.5f + l.x / (h * aspect), 0.5f + l.y / h, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = ViewHeight(position.z);
            return transform.position + transform.rotation * new Vector3((position.x - 0.5f) * h * aspect, (position.y - 0.5f) * h, position.z);
        }
    }

    public class Renderer : Component
    {
        internal bool own_;
        Material material_;

        public Material sharedMaterial { get { return material_; } set { material_ = value; own_ = false; } }
        // The renderer's own copy, made from the shared material on first use.
        public Material material
        {
            get { if (!own_ && material_ != null) { material_ = new Material(material_); own_ = true; } return material_; }
            set { sharedMaterial = value; }
        }
        internal override void ResetEngineState() { base.ResetEngineState(); own_ = false; }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        float[] weights_ = new float[0];

        public void SetBlendShapeWeight(int index, float value)
        {
            if (index >= weights_.Length) Array.Resize(ref weights_, index + 1);
            weights_[index] = value;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }

    public class Shader : Object
    {
        /// <summary>
        /// This stub always returns a new shader with the given name, unlike Unity, which returns
        /// null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors_;

        public Material(Shader shader) { name = shader?.name; colors_ = new Dictionary<string, Color>(); }
        public Material(Material source) { name = source.name; colors_ = new Dictionary<string, Color>(source.colors_); }
        public void SetColor(string name, Color value) { colors_[name] = value; }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public class Mesh : Object
    {
        Vector3[] vertices_ = new Vector3[0], normals_ = new Vector3[0];
        int[] triangles_ = new int[0];
        Vector2[] uv_ = new Vector2[0];
        Color[] colors_ = new Color[0];

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
        public Vector3[] vertices { get { return Copy(vertices_); } set { vertices_ = Copy(value); } }
        public Vector3[] normals { get { return Copy(normals_); } set { normals_ = Copy(value); } }
        public int[] triangles { get { return Copy(triangles_); } set { triangles_ = Copy(value); } }
        public Vector2[] uv { get { return Copy(uv_); } set { uv_ = Copy(value); } }
        public Color[] colors { get { return Copy(colors_); } set { colors_ = Copy(value); } }
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (vertices_.Length == 0) { bounds = new Bounds(); return; }
            Vector3 lo = vertices_[0], hi = lo;
            foreach (Vector3 v in vertices_)
            {
                lo = new Vector3(Math.Min(lo.x, v.x), Math.Min(lo.y, v.y), Math.Min(lo.z, v.z));
                hi = new Vector3(Math.Max(hi.x, v.x), Math.Max(hi.y, v.y), Math.Max(hi.z, v.z));
            }
            bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
        }
    }

    public class MeshFilter : Component
    {
        internal bool own_;
        Mesh mesh_;

        public Mesh sharedMesh { get { return mesh_; } set { mesh_ = value; own_ = false; } }
        // The filter's own copy, made from the shared mesh on first use.
        public Mesh mesh
        {
            get { if (!own_) { mesh_ = mesh_ == null ? new Mesh() : (Mesh)Clone(mesh_); own_ = true; } return mesh_; }
        }
        internal override void ResetEngineState() { base.ResetEngineState(); own_ = false; }
    }

    public class ParticleSystem : Component
    {
        public struct Particle { public Vector3 velocity; }

        Particle[] particles_ = new Particle[0];

        public bool isPlaying { get; private set; }
        public int maxParticles { get; set; } = 1000;
        /// <summary>
        /// Play and Stop only set the flag here: no particles are emitted or simulated, unlike
        /// Unity, where Play starts emission.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, particles_.Length);
            Array.Copy(particles_, particles, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size)
        {
            particles_ = new Particle[Math.Min(Math.Min(size, particles.Length), maxParticles)];
            Array.Copy(particles, particles_, particles_.Length);
        }
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
    }
}
