// Stands in for Unity's textures and sprites (Texture, Texture2D, Sprite): sizes only, no pixels.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int w = 1, h = 1;

        protected Texture()
        {
        }

        public int width
        {
            get { return w; }
        }

        public int height
        {
            get { return h; }
        }

        /// <summary>The size of one texel in UV units: (1/width, 1/height).</summary>
        public Vector2 texelSize
        {
            get { return new Vector2(1f / w, 1f / h); }
        }
    }

    public class Texture2D : Texture
    {
        Texture2D() : this(1, 1)
        {
        }

        public Texture2D(int width, int height)
        {
            w = Math.Max(1, width);
            h = Math.Max(1, height);
        }
    }

    public sealed class Sprite : Object
    {
        Texture2D tex;
        Rect area;
        const float ppu = 100f;

        Sprite()
        {
            tex = new Texture2D(100, 100);
            area = new Rect(0f, 0f, 100f, 100f);
        }

        /// <summary>Host side: a blank placeholder sprite of the given name and pixel size on its own
        /// texture, 100 pixels per unit.</summary>
        public static Sprite Blank(string name, int width = 100, int height = 100)
        {
            Sprite s = new Sprite();
            s.tex = new Texture2D(width, height);
            s.area = new Rect(0f, 0f, width, height);
            s.name = name;
            s.tex.name = name;
            return s;
        }

        public Rect rect
        {
            get { return area; }
        }

        public Texture2D texture
        {
            get { return tex; }
        }

        public float pixelsPerUnit
        {
            get { return ppu; }
        }
    }
}
