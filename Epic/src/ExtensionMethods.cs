/*
 * Copies a RenderTexture's pixels into a new ARGB32 Texture2D without mipmaps;
 * RenderTexture.active is left pointing at the source afterward.
 */
using UnityEngine;

public static class ExtensionMethods
{
    public static Texture2D ToTexture2D(this RenderTexture rTex)
    {
        Texture2D tex = new Texture2D(rTex.width, rTex.height, TextureFormat.ARGB32, false);
        RenderTexture.active = rTex;
        tex.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0);
        tex.Apply();
        return tex;
    }
}
