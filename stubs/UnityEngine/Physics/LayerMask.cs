// Stands in for Unity's LayerMask: the layer numbers of the built-in layer names.
namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>The number of a built-in layer ("Default" 0, "TransparentFX" 1, "Ignore Raycast" 2,
        /// "Water" 4, "UI" 5), or -1 for any other name.</summary>
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                default: return -1;
            }
        }
    }
}
