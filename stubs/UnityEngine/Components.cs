// Stand-in for Unity: renderers, sprites, textures, 2D colliders and audio (nothing is drawn or played).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public string sortingLayerName { get; set; } = "Default";
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        // Sprite size in world units: 1x1 unless the prefab gives one
        public Vector2 size { get; set; } = Vector2.one;
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public class Texture : Object
    {
        internal int w, h;
        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { w = width; h = height; }
        // Reads the size from a PNG header (IHDR); other data keeps the current size
        public bool LoadImage(byte[] data)
        {
            // Unlike Unity, which decodes the pixels of PNG and JPG data, no pixels are kept here
            // and JPG data is refused with false.
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P') return false;
            w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        /// <summary>
        /// The pivot argument is ignored, where Unity stores it as the sprite's pivot and places
        /// the sprite around it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
    }

    public sealed class BoxCollider2D : Behaviour
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    // A named blank clip
    public sealed class AudioClip : Object
    {
        internal static AudioClip Named(string name) => new AudioClip { name = name };
    }

    public sealed class AudioListener : Behaviour { }

    // Playing a clip writes "[audio] <clip name>"
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        bool paused;

        /// <summary>
        /// Clips have no length here, so isPlaying stays true until Stop or Pause; in Unity it
        /// turns false once a non-looping clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true; paused = false;
            if (clip != null) FrameRunner.Write("[audio] " + clip.name);
        }
        public void PlayOneShot(AudioClip clip) { if (clip != null) FrameRunner.Write("[audio] " + clip.name); }
        public void Stop() { isPlaying = false; paused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) { paused = false; isPlaying = true; } }
    }
}
