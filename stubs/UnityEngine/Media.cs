// Stand-in for the Unity engine, which does not run here: nothing is drawn or heard. Materials keep the
// values set on them, sounds print a line and count as playing for their clip's length.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Material : Object
    {
        Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetTexture(string name, Texture value) => values[name] = value;
        public void SetColor(string name, Color value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public Texture GetTexture(string name) => values.GetValueOrDefault(name) as Texture;
        public Color GetColor(string name) => values.TryGetValue(name, out var v) ? (Color)v : default;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) ? (float)v : 0;

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        internal override Object Copy()
        {
            var copy = (Material)base.Copy();
            copy.values = new Dictionary<string, object>(values);
            return copy;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        [NonSerialized] Material own;

        // As in Unity, reading the material gives this renderer its own copy.
        public Material material
        {
            get => own ??= shared == null ? null : Instantiate(shared);
            set => shared = own = value;
        }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        float radius = 1;

        public ShapeModule shape => new ShapeModule(this);

        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) => this.system = system;

            public float radius
            {
                get => system.radius;
                set => system.radius = value;
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        static readonly List<(AudioSource source, AudioClip clip, float end, bool main)> sounds = new List<(AudioSource, AudioClip, float, bool)>();
        public AudioClip clip;
        public bool playOnAwake;
        [NonSerialized] float end;

        /// <summary>For the host: the clips playing now.</summary>
        public static string[] Playing()
        {
            sounds.RemoveAll(s => s.source == null || s.end <= Time.time);
            return sounds.Select(s => s.clip.name).ToArray();
        }

        void Awake()
        {
            if (playOnAwake)
                Play();
        }

        public bool isPlaying => Time.time < end;

        public void Play()
        {
            sounds.RemoveAll(s => s.source == this && s.main);
            if (clip != null)
                end = Sound(clip, true);
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
                Sound(clip, false);
        }

        public void Stop()
        {
            sounds.RemoveAll(s => s.source == this);
            end = 0;
        }

        float Sound(AudioClip clip, bool main)
        {
            Console.WriteLine($"sound: {clip.name}");
            sounds.Add((this, clip, Time.time + clip.length, main));
            return Time.time + clip.length;
        }
    }

    // The stand-in camera looks straight down: screen point (x, y) is world (x, z).
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>
        /// Unity's Camera.main takes the first enabled camera tagged MainCamera. This stub does not
        /// check enabled, only that the camera's object is active.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        /// <summary>
        /// Unity projects through the camera's position, rotation and field of view. This stub
        /// ignores all three, so every ray starts 1000 units up and points straight down.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(new Vector3(pos.x, 1000, pos.y), Vector3.down);
    }
}
