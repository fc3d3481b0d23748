// Stand-in for the Unity engine (not Unity's code): renderers, materials, lights, camera, audio,
// UI and video components. No renderer and no audio device: each keeps the state the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Gives a new shader for any name, unlike Unity, which returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader) { name = shader?.name; }

        internal Material(Material source)
        {
            name = source.name;
            color = source.color;
            renderQueue = source.renderQueue;
            properties = new Dictionary<string, object>(source.properties);
            keywords = new HashSet<string>(source.keywords);
        }

        public Color color { get; set; } = Color.white;
        public int renderQueue { get; set; }
        public void SetFloat(string property, float value) { properties[property] = value; }
        public void SetInt(string property, int value) { properties[property] = value; }
        public void SetOverrideTag(string tag, string value) { properties[tag] = value; }
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
    }

    public class Renderer : Component
    {
        Material shared;
        bool own;

        /// <summary>Reading it gives this renderer its own copy of the material, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!own && shared != null) { shared = new Material(shared); own = true; }
                return shared;
            }
            set { shared = value; own = false; }
        }

        internal override Component Clone()
        {
            Renderer copy = (Renderer)base.Clone();
            copy.own = false;
            return copy;
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];

        public bool useWorldSpace { get; set; } = true;
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) => positions[index];
        /// <summary>
        /// Ignores both widths, where Unity's SetWidth sets the line's start and end width.
        /// </summary>
        public void SetWidth(float start, float end) { }

        internal override Component Clone()
        {
            LineRenderer copy = (LineRenderer)base.Clone();
            copy.positions = (Vector3[])positions.Clone();
            return copy;
        }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float range { get; set; } = 10f;
        public float intensity { get; set; } = 1f;
    }

    public enum CameraClearFlags { Skybox, SolidColor }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>Told of each sound as it starts, for a host that shows or records them.</summary>
        public static Action<AudioClip, float> played;

        public void PlayOneShot(AudioClip clip, float volumeScale) { played?.Invoke(clip, volumeScale); }
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendOp { Add }
    public enum BlendMode { SrcAlpha, OneMinusSrcAlpha }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Image : Behaviour { }

    public class RawImage : Behaviour { }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }
        /// <summary>
        /// Does nothing, where Unity's VideoPlayer starts playing its clip.
        /// </summary>
        public void Play() { }
    }
}

namespace TMPro
{
    // GamePlay imports this namespace and uses nothing in it.
    internal class TextMeshPro { }
}
