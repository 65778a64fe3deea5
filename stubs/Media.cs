// Stand-in for the game engine (UnityEngine), which can't be had here: animation and audio timing,
// textures, materials, cameras and editor gizmos. Nothing is drawn or heard; clips only last.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default, Once, Loop }

    public class AnimationState
    {
        public WrapMode wrapMode;
        public float length = 1;
        internal bool playing;
        internal float start;
    }

    /// <summary>Every clip name is a placeholder clip of one second.</summary>
    public class Animation : Component
    {
        public WrapMode wrapMode;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string clip]
        {
            get
            {
                if (!states.TryGetValue(clip, out AnimationState s)) states[clip] = s = new AnimationState();
                return s;
            }
        }

        /// <summary>Starts the clip from its beginning and stops the others.</summary>
        public void Play(string clip)
        {
            foreach (AnimationState s in states.Values) s.playing = false;
            AnimationState state = this[clip];
            state.playing = true;
            state.start = Time.time;
        }

        public void CrossFade(string clip, float fadeLength) => Play(clip);

        /// <summary>A Once clip stops when its length has run; a Loop clip plays on.</summary>
        public bool IsPlaying(string clip)
        {
            if (!states.TryGetValue(clip, out AnimationState s) || !s.playing) return false;
            WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
            return mode == WrapMode.Loop || Time.time - s.start < s.length;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; }
        /// <summary>A blank placeholder clip: only its name and length.</summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            time = 0;
            isPlaying = clip != null;
        }

        internal void Advance(float dt)
        {
            if (!isPlaying) return;
            time += dt;
            if (time >= clip.length)
            {
                isPlaying = false;
                time = 0;
            }
        }
    }

    public enum TextureFormat { ARGB32 }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        readonly Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipmap = false)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color c) => pixels[y * width + x] = c;
        public void Apply() { }
    }

    public class Material
    {
        public int renderQueue = 2000;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Camera : Component { }

    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) => StandIn.Icons.Add((name, center));
    }
}
