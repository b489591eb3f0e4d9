// Stands in for Unity's Material: named shader properties stored as values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// In Unity, GetColor, GetTexture, SetTexture, GetTextureOffset and SetTextureOffset are public
    /// and GetFloat exists. Here only SetColor and SetFloat are public, and a value given to
    /// SetFloat cannot be read back.
    /// </summary>
    public class Material : Object
    {
        MaterialProperties props = new MaterialProperties();

        Material()
        {
            props.colors["_Color"] = Color.white;
        }

        /// <summary>A copy of another material with all its property values. A missing source gives
        /// a blank material.</summary>
        public Material(Material source) : this()
        {
            if (IsNull(source)) return;
            name = source.name;
            props = source.props.Copy();
        }

        /// <summary>Host side: a blank placeholder material (white "_Color", no texture).</summary>
        public static Material Blank(string name)
        {
            Material m = new Material();
            m.name = name;
            return m;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public void SetColor(string propertyName, Color value)
        {
            props.colors[propertyName] = value;
        }

        Color GetColor(string propertyName)
        {
            Color c;
            return props.colors.TryGetValue(propertyName, out c) ? c : default(Color);
        }

        public void SetFloat(string propertyName, float value)
        {
            props.floats[propertyName] = value;
        }

        void SetTexture(string propertyName, Texture value)
        {
            props.textures[propertyName] = value;
        }

        Texture GetTexture(string propertyName)
        {
            Texture t;
            return props.textures.TryGetValue(propertyName, out t) ? t : null;
        }

        void SetTextureOffset(string propertyName, Vector2 offset)
        {
            props.offsets[propertyName] = offset;
        }

        Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            return props.offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
        }
    }

    /// <summary>A material's property values; Instantiate gives the copy its own set.</summary>
    sealed class MaterialProperties : IInstantiateCopy
    {
        internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        internal Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        internal MaterialProperties Copy()
        {
            MaterialProperties p = new MaterialProperties();
            p.colors = new Dictionary<string, Color>(colors);
            p.floats = new Dictionary<string, float>(floats);
            p.textures = new Dictionary<string, Texture>(textures);
            p.offsets = new Dictionary<string, Vector2>(offsets);
            return p;
        }

        public object CopyFor(Func<Object, Object> remap)
        {
            return Copy();
        }
    }
}
