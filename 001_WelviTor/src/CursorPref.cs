/*
 * Holds one cursor style as a Unity asset: textures, enabled colours, and the fill and size
 * targets and easing speeds that CursorRenderer reads on Init and every update.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CursorPreference", menuName = "Castle/Cursor Preference")]
public class CursorPref : ScriptableObject
{
    public Texture cursorImage;
    public Texture dropShadowImage;
    public Texture2D sdfImage;
    public Color cursorColourEnabled;
    public Color dropShadowColourEnabled;
    public float minSize;

    // Common adjustments per game
    public float fillSpeed = 15f;
    public float scaleSpeed = 15f;
    public float minFill = 0.1f;
    public float maxFill = 1.0f;
    public float maxSize = 50;
    public float clickedSize = 20;
    public float clickedSizeInputDisabled = 50;
}
