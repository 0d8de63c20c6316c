// Stands in for Unity's rendering, animation and audio components: Camera, Canvas,
// SpriteRenderer, Animator, AudioSource and UnityEngine.Audio's AudioMixer / AudioMixerGroup.
// Nothing is drawn, animated or heard; they keep their values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The enabled camera on the active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public float orthographicSize { get; set; } = 5;
        public float aspect { get; set; } = (float)Screen.width / Screen.height;
        public RenderTexture targetTexture { get; set; }
        public void Render() { }
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class SpriteRenderer : Component
    {
        bool sized;
        Vector2 drawSize;
        public Sprite sprite { get; set; }
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        // Unset, the sprite's size.
        public Vector2 size
        {
            get => sized ? drawSize : sprite != null ? (Vector2)sprite.bounds.size : default;
            set { sized = true; drawSize = value; }
        }
    }

    public struct AnimatorStateInfo
    {
        public float length => 1f; // no animation clips here: every state lasts a placeholder 1 s
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1;
        public void SetTrigger(string name) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public void Play() { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}
