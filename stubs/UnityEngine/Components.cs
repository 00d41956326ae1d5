// Part of the plain stand-in for the Unity engine (see Objects.cs): the components and assets that
// the scripts use. Nothing is drawn, lit or played; each holds the values that the scripts set.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }

        public void Lerp(Material start, Material end, float t)
        {
            color = Color.Lerp(start.color, end.color, t);
        }
    }

    public class Renderer : Component
    {
        private Material _material;

        public Material sharedMaterial;

        /// <summary>The renderer's own copy of its shared material, made on first use.</summary>
        public Material material
        {
            get { return _material ?? (_material = new Material(sharedMaterial)); }
            set { _material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class AudioListener : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class Font : Object
    {
    }

    /// <summary>Holds the samples that the host gives it.</summary>
    public sealed class AudioClip : Object
    {
        private float[] _data;

        public int samples => _data.Length / channels;
        public int channels { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, channels = channels, _data = new float[lengthSamples * channels] };
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            Array.Copy(data, 0, _data, offsetSamples * channels, Math.Min(data.Length, _data.Length - offsetSamples * channels));
            return true;
        }

        /// <summary>Reads from the offset on, wrapping round to the start as a looping clip does.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            for (var i = 0; i < data.Length; i++)
                data[i] = _data[(offsetSamples * channels + i) % _data.Length];
            return true;
        }
    }

    /// <summary>The host lists the machine's microphones here.</summary>
    public static class Microphone
    {
        public static string[] devices { get; set; } = new string[0];
    }

    public static class Resources
    {
        /// <summary>Assets are files under a Resources folder beside the program.</summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder) || !Directory.EnumerateFiles(folder, Path.GetFileName(path) + ".*").Any())
                return null;
            return new T { name = Path.GetFileName(path) };
        }

        public static T GetBuiltinResource<T>(string path) where T : Object, new()
        {
            return new T { name = path };
        }

        /// <summary>Every loaded object of the type, on inactive objects too.</summary>
        public static T[] FindObjectsOfTypeAll<T>()
        {
            return GameObject.All.SelectMany(g => g.Components).OfType<T>().ToArray();
        }
    }
}
