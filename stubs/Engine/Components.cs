// Stand-in for the Unity engine (UnityEngine): cameras, canvases, animators, audio, renderers,
// materials, textures, sprites and colliders. No rendering and no sound: each keeps the state the
// scripts set (trigger, bool, playing clip, volume, size...) so that a host or a test can read it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float depth;

        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>();
                foreach (Camera c in all) if (c.enabled && c.CompareTag("MainCamera")) return c;
                // With no enabled camera tagged MainCamera, this stub falls back to any enabled
                // camera, while Unity returns null.
                foreach (Camera c in all) if (c.enabled) return c;
                return null;
            }
        }
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
        // Conversions are the identity: screen, viewport and world share one plane here.
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return p; }
        public Vector3 WorldToViewportPoint(Vector3 p) { return p; }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(new Vector3(p.x, p.y, transform.position.z), Vector3.forward); }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        public float speed = 1f;
        /// <summary>The state last given to Play (stand-in: no state machine runs).</summary>
        public string playing;

        public static int StringToHash(string name) { return name.GetHashCode(); }
        public void SetTrigger(string name) { m_Params[name] = true; }
        /// <summary>
        /// A parameter set by hash is stored under the hash's digits, so it is never the one read
        /// or set by name. In Unity a name and its StringToHash address the same parameter.
        /// </summary>
        public void SetTrigger(int id) { m_Params[id.ToString()] = true; }
        public void SetBool(string name, bool value) { m_Params[name] = value; }
        public void SetBool(int id, bool value) { m_Params[id.ToString()] = value; }
        public bool GetBool(string name) { return m_Params.TryGetValue(name, out object v) && v is bool b && b; }
        public bool GetBool(int id) { return GetBool(id.ToString()); }
        public void SetFloat(string name, float value) { m_Params[name] = value; }
        public void SetFloat(int id, float value) { m_Params[id.ToString()] = value; }
        public float GetFloat(string name) { return m_Params.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public void Play(string stateName) { playing = stateName; }
        public void Play(string stateName, int layer) { playing = stateName; }
        public void Play(int stateNameHash, int layer, float normalizedTime) { playing = stateNameHash.ToString(); }
    }

    public sealed class AudioClip : Object
    {
        public float length = 1f;
        public AudioClip() { }
        public AudioClip(string name) { this.name = name; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, playOnAwake = true;
        bool m_Playing;

        /// <summary>
        /// isPlaying stays true until Stop is called, while Unity's turns false once a non-looping
        /// clip ends.
        /// </summary>
        public bool isPlaying { get { return m_Playing; } }
        public void Play() { m_Playing = clip != null; }
        public void Stop() { m_Playing = false; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class Shader : Object
    {
        /// <summary>
        /// This stub returns a shader for any name, while Unity returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// Only shader, color and name are carried over. Texture offset and scale and values given
        /// through SetFloat, SetColor or SetVector are lost, while Unity's copy constructor copies
        /// every property.
        /// </summary>
        public Material(Material source) { shader = source.shader; color = source.color; name = source.name; }
        public void SetColor(string prop, Color c) { if (prop == "_Color") color = c; m_Props[prop] = c; }
        public void SetFloat(string prop, float v) { m_Props[prop] = v; }
        public float GetFloat(string prop) { return m_Props.TryGetValue(prop, out object v) ? (float)v : 0f; }
        public void SetVector(string prop, Vector4 v) { m_Props[prop] = v; }
        public void SetTextureOffset(string prop, Vector2 offset) { if (prop == "_MainTex") mainTextureOffset = offset; m_Props[prop + "_ST_offset"] = offset; }
        public void SetTextureScale(string prop, Vector2 scale) { if (prop == "_MainTex") mainTextureScale = scale; m_Props[prop + "_ST_scale"] = scale; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material m_Instance;
        public Material material
        {
            get
            {
                if (m_Instance == null) m_Instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                return m_Instance;
            }
            set { m_Instance = value; sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); } }
    }

    public sealed class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }
}
