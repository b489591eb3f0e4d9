/*
 * Shared Color32 constants for code such as Quad's vertex colours, where each channel is a byte
 * from 0 to 255 and alpha 255 is fully opaque; being static readonly fields, they are built once
 * and reused rather than constructed at each use.
 */
using UnityEngine;

internal static class Color32s {
    public static readonly Color32 Black = new Color32 (0, 0, 0, 255);
    public static readonly Color32 White = new Color32 (255, 255, 255, 255);
    public static readonly Color32 CenterColor = new Color32 (122, 122, 122, 255);
    /// <summary>
    /// All four channels are zero, so this is black with zero alpha.
    /// </summary>
    public static readonly Color32 Transparent = new Color32 (0, 0, 0, 0);
    public static readonly Color32 Red = new Color32 (255, 0, 0, 255);
    public static readonly Color32 Green = new Color32 (0, 255, 0, 255);
    public static readonly Color32 LightGreen = new Color32 (100, 255, 100, 255);
    public static readonly Color32 Blue = new Color32 (0, 0, 255, 255);
    public static readonly Color32 LightBlue = new Color32 (150, 150, 255, 255);
    /// <summary>
    /// White with alpha 123 of 255, a little under half opacity.
    /// </summary>
    public static readonly Color32 HalfTransparent = new Color32 (255, 255, 255, 123);
    public static readonly Color32 DarkenBlue = new Color32 (50, 130, 220, 255);
    public static readonly Color32 MenuBarBlue = new Color32 (34, 61, 107, 255);
    public static readonly Color32 MenuBarGreen = new Color32 (35, 111, 80, 255);
    public static readonly Color32 Golden = new Color32 (230, 220, 120, 255);
}
