// Stand-in for Unity's camera, animator, audio and sprite types (UnityEngine): they keep their
// state for the scripts to read; nothing is drawn or heard. Assets are plain named objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { public Sprite(string name) { this.name = name; } }
    public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }
    public class RuntimeAnimatorController : Object { public RuntimeAnimatorController(string name) { this.name = name; } }
    public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }
    public class Material : Object { public Shader shader; }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9;
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera") && c.enabled);
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Vector2 size = new Vector2(1, 1);
        public Color color = Color.white;
        public bool enabled = true;
        Material shared;
        public Material material => shared ??= new Material();
        internal override void Cloned() { shared = null; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; Engine.Sounds.Add(name); }
        public void Stop() => isPlaying = false;
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Engine.Sounds.Add(clip?.name);
    }

    /// <summary>
    /// Keeps its parameters. The host ties clips to it: a clip starts on a trigger, or on the
    /// animator's start when the trigger is null, and sends its method to the object when it ends,
    /// counting time only while the object is active and the animator enabled.
    /// </summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        List<(string trigger, float length, string method)> clips = new List<(string, float, string)>();
        List<(string trigger, float left, string method)> playing = new List<(string, float, string)>();

        public void AddClip(string trigger, float length, string method) => clips.Add((trigger, length, method));

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;
        /// <summary>The last trigger that was set.</summary>
        public string LastTrigger { get; private set; }

        public void SetTrigger(string name)
        {
            LastTrigger = name;
            Play(name);
        }

        void Play(string trigger)
        {
            foreach (var c in clips.Where(c => c.trigger == trigger && !playing.Any(p => p.trigger == trigger)))
                playing.Add((c.trigger, c.length, c.method));
        }

        internal override void OnEnabled() { if (!playing.Any()) Play(null); }
        // Disabling the animator pauses its clips; deactivating its object ends them.
        internal override void OnDisabled() { if (enabled) playing.Clear(); }

        internal override void Cloned()
        {
            parameters = new Dictionary<string, object>(parameters);
            clips = new List<(string, float, string)>(clips);
            playing = new List<(string, float, string)>();
        }

        internal void Advance(float dt)
        {
            if (!enabled) return;
            foreach (var p in playing.ToArray())
            {
                var left = p.left - dt;
                playing.Remove(p);
                if (left > 0) playing.Add((p.trigger, left, p.method));
                else if (gameObject.activeInHierarchy) gameObject.SendMessage(p.method);
            }
        }
    }
}
