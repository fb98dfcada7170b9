// Stand-in for the Unity engine: the renderer and the sound device are not rebuilt; these keep
// what the game's scripts set on them, for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying;
        /// <summary>Every clip that it was asked to play, in order.</summary>
        public List<AudioClip> played = new List<AudioClip>();

        /// <summary>
        /// volumeScale is ignored here and the clip is only recorded, whereas Unity scales the
        /// one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => played.Add(clip);

        public void Play()
        {
            played.Add(clip);
            isPlaying = true;
        }

        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float x = (pos.x / Screen.width * 2f - 1f) * tan * Screen.width / Screen.height;
            float y = (pos.y / Screen.height * 2f - 1f) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class Shader : Object
    {
        /// <summary>
        /// This stub always returns a new shader with the given name, unlike Unity, which returns
        /// null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
    }

    public class Renderer : Behaviour
    {
        /// <summary>
        /// Two separate fields here, whereas in Unity reading material makes a per-renderer copy of
        /// sharedMaterial.
        /// </summary>
        public Material material;
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public float startWidth, endWidth;
        public int positionCount => positions.Length;

        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetVertexCount(int count) => Array.Resize(ref positions, count);
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public float emissionRate;
        public void Play() => isPlaying = true;
        public EmissionModule emission => new EmissionModule { system = this };

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public float rateOverTime { get => system.emissionRate; set => system.emissionRate = value; }
        }
    }

    public enum TextureFormat { RGB24 }

    public class RenderTexture : Object
    {
        public static RenderTexture active;
        public int width, height;
        /// <summary>What the camera rendered, row by row from the bottom; the host fills it.</summary>
        public Color[] pixels;
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
    }

    public class Texture2D : Object
    {
        public int width, height;
        Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>Copies from the active render texture; what falls outside this texture is left out.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height)
                        pixels[(destY + y) * width + destX + x] = from.pixels[((int)source.y + y) * from.width + (int)source.x + x];
        }

        public void Apply() { }

        /// <summary>
        /// An x outside the width lands in another row and an index outside the array throws,
        /// whereas Unity clamps or repeats out-of-range coordinates by the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public Color[] GetPixels() => (Color[])pixels.Clone();
    }

    public class Font : Object
    {
        public Material material;
    }

    public enum TextAnchor { MiddleCenter }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color color;
        public string text;
    }

    public static class RenderSettings
    {
        public static Color fogColor;
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>The lines drawn, with their colours, for the host to read.</summary>
        public static List<(Vector3 from, Vector3 to, Color color)> lines = new List<(Vector3, Vector3, Color)>();
        public static void DrawLine(Vector3 from, Vector3 to) => lines.Add((from, to, color));
    }
}
