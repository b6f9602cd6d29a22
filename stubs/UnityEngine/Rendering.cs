// Stand-in of Unity: rendering, sound and animation as data that the host reads; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Records each audio play and each animator trigger as a text line in Host lists for the host
    /// to read.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public string sortingLayerName = "Default";
        public int sortingOrder;
        /// <summary>
        /// Unity computes world bounds from the drawn mesh or sprite, while this stub uses only the
        /// transform's position and localScale.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.localScale); } }
        internal override void Cloned() { material = new Material { color = material.color }; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class EllipsoidParticleEmitter : Component
    {
        public Vector3 worldVelocity;
    }

    public class AudioClip : Object
    {
        public float length = 1;
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        float playingUntil = -1;

        public bool isPlaying { get { return playingUntil >= Time.realtimeSinceStartup; } }

        public void Play()
        {
            playingUntil = loop ? float.PositiveInfinity : Time.realtimeSinceStartup + (clip == null ? 0 : clip.length);
            Host.sounds.Add(name + ": " + (clip == null ? "none" : clip.name));
        }

        public void Pause() { playingUntil = -1; }
        public void Stop() { playingUntil = -1; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static readonly Dictionary<int, string> hashes = new Dictionary<int, string>();

        public static int StringToHash(string name)
        {
            int id = name.GetHashCode();
            hashes[id] = name;
            return id;
        }

        public void SetTrigger(string name)
        {
            values[name] = true;
            Host.triggers.Add(base.name + ": " + name);
        }

        /// <summary>
        /// Here an id that was not first produced by StringToHash throws, while Unity accepts any
        /// hash.
        /// </summary>
        public void SetTrigger(int id) { SetTrigger(hashes[id]); }
        public void SetBool(string name, bool value) { values[name] = value; }
        public void SetBool(int id, bool value) { SetBool(hashes[id], value); }
        public bool GetBool(string name) { return values.TryGetValue(name, out object v) && (bool)v; }
        public void SetInteger(string name, int value) { values[name] = value; }
        public void SetInteger(int id, int value) { SetInteger(hashes[id], value); }
    }
}
