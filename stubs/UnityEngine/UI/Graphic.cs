// Stands in for Unity's UI graphics (Graphic, MaskableGraphic, Image, Text, BaseVertexEffect, UIVertex): colour, sprite, fill and text held as values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        Color tint = Color.white;

        public virtual Color color
        {
            get { return tint; }
            set { tint = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>Sizes the RectTransform to the graphic's own size; plain graphics have none.</summary>
        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        Sprite shown;
        float fill = 1f;

        public Sprite sprite
        {
            get { return shown; }
            set { shown = value; }
        }

        /// <summary>How much of the image is shown, 0..1.</summary>
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp(value, 0f, 1f); }
        }

        /// <summary>Makes the RectTransform the sprite's size in pixels (at 100 pixels per unit; a
        /// sprite of other density is scaled to match). Without a sprite nothing changes.</summary>
        public override void SetNativeSize()
        {
            if (IsNull(shown)) return;
            RectTransform rt = rectTransform;
            if (rt == null) return;
            float scale = 100f / shown.pixelsPerUnit;
            rt.sizeDelta = new Vector2(shown.rect.width * scale, shown.rect.height * scale);
        }
    }

    public class Text : MaskableGraphic
    {
        string shown = "";

        public virtual string text
        {
            get { return shown; }
            set { shown = value ?? ""; }
        }
    }

    /// <summary>One vertex of a UI graphic's mesh.</summary>
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    /// <summary>A component that changes the vertices of the graphic beside it before it is drawn;
    /// since nothing is drawn here, only code that calls ModifyVertices itself runs it.</summary>
    public abstract class BaseVertexEffect : UIBehaviour
    {
        public abstract void ModifyVertices(List<UIVertex> verts);
    }
}
