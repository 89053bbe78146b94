// Stand-in for the Unity engine's camera, renderers, materials, textures, particles, audio and
// animation. The camera projects for a 1920x1080 screen (perspective by fieldOfView, orthographic
// by orthographicSize); everything else keeps its state only (what was set, played, emitted).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public float orthographicSize { get; set; } = 5;
        public bool orthographic { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        Matrix4x4? custom;
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (custom.HasValue) return custom.Value;
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                return Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
            }
            set { custom = value; }
        }
        public void ResetProjectionMatrix() { custom = null; }

        public static Camera main
        {
            get
            {
                foreach (var go in Engine.objects)
                    if (!go.destroyed && go.CompareTag("MainCamera") && go.activeInHierarchy)
                    {
                        var c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        public Ray ScreenPointToRay(Vector3 p)
        {
            float x = p.x / Screen.width * 2 - 1, y = p.y / Screen.height * 2 - 1;
            var rot = transform.rotation;
            if (orthographic)
                return new Ray(transform.position + rot * new Vector3(x * orthographicSize * aspect, y * orthographicSize, 0), rot * Vector3.forward);
            return new Ray(transform.position, rot * new Vector3(x * TanHalf * aspect, y * TanHalf, 1));
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float x, y;
            if (orthographic) { x = l.x / (orthographicSize * aspect); y = l.y / orthographicSize; }
            else { x = l.x / (l.z * TanHalf * aspect); y = l.y / (l.z * TanHalf); }
            return new Vector3((x + 1) / 2 * Screen.width, (y + 1) / 2 * Screen.height, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float x = p.x / Screen.width * 2 - 1, y = p.y / Screen.height * 2 - 1;
            var l = orthographic ? new Vector3(x * orthographicSize * aspect, y * orthographicSize, p.z)
                                 : new Vector3(x * TanHalf * aspect * p.z, y * TanHalf * p.z, p.z);
            return transform.position + transform.rotation * l;
        }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object
    {
        public Texture2D texture { get; set; } = new Texture2D();
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; foreach (var p in source.textures) textures[p.Key] = p.Value; foreach (var p in source.offsets) offsets[p.Key] = p.Value; }
        internal Material Copy() { return new Material(this); }
        public void SetTexture(string prop, Texture t) { textures[prop] = t; }
        public Texture GetTexture(string prop) { return textures.TryGetValue(prop, out var t) ? t : null; }
        public void SetTextureOffset(string prop, Vector2 offset) { offsets[prop] = offset; }
        public Vector2 GetTextureOffset(string prop) { return offsets.TryGetValue(prop, out var v) ? v : Vector2.zero; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        Material[] mats = { new Material() };
        /// <summary>
        /// Returns the shared first material itself; Unity's getter gives this renderer its own
        /// copy on first access, so setting color here changes the material for every renderer that
        /// shares it.
        /// </summary>
        public Material material { get { return mats[0]; } set { mats[0] = value; } }
        public Material[] materials { get { return mats; } set { mats = value; } }
    }
    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }
        internal bool emitting = true;
        public int emitted { get; private set; }
        public bool isPlaying { get; private set; }
        public Color startColor { get; set; }
        public int maxParticles { get; set; } = 1000;
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }
        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { Play(); if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = true; }
        public void Emit(int count) { emitted += count; }
    }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1;
        public bool isPlaying { get; private set; }
        public AudioClip lastPlayed { get; private set; }
        public void PlayOneShot(AudioClip c) { if (enabled) lastPlayed = c; }
        public void Play() { if (enabled) isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Animation : Behaviour
    {
        string playing;
        public bool IsPlaying(string name) { return playing == name; }
        /// <summary>
        /// Always returns true and records the name, even for a clip that does not exist; Unity
        /// returns false when the named clip is missing.
        /// </summary>
        public bool Play(string name) { playing = name; return true; }
    }
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out var b) && b; }
    }
}
