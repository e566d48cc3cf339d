// Stand-in for the Unity engine's drawing, sound, animation and UI: no output, only values that
// the host can read and log lines.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// ReadPixels copies nothing here, unlike Unity, which reads pixels from the active render
        /// target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
        public RenderTexture targetTexture;
        public void Render() { }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new Material();
        bool ownMaterial;

        // The first use gives this renderer its own copy of the material.
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    // The copy keeps the shared material's name unchanged, while Unity appends "
                    // (Instance)" to the name of the copy it makes.
                    sharedMaterial = new Material { name = sharedMaterial.name, color = sharedMaterial.color };
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
        }
    }

    public class Animator : Component
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => values[name] = value;
        public void SetTrigger(string name) => values[name] = true;
        public void SetFloat(string name, float value) => values[name] = value;
        public bool GetBool(string name) => values.TryGetValue(name, out object v) && v is bool b && b;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void Play() => Debug.Log("Sound: " + name);
        public void PlayOneShot(AudioClip clip) => Debug.Log("Sound: " + clip?.name);
    }

    public class AudioListener : Component
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class RawImage : Component
    {
        public Texture texture;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}
