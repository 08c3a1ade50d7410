/*
 * Point-sampled resize: each destination pixel copies the source pixel at its proportionally
 * scaled position, then the texture is reinitialized to the new size and uploaded.
 */
using UnityEngine;

/// <summary>
/// Resizes a texture's pixels in place by point sampling.
/// </summary>
public class TextureScale
{
    public static void Scale(Texture2D tex, int width, int height)
    {
        Color[] src = tex.GetPixels();
        int srcWidth = tex.width;
        int srcHeight = tex.height;
        var dst = new Color[width * height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // Integer division floors the position: shrinking width 4 to 2, x = 1 reads source
                // column 1 * 4 / 2 = 2.
                dst[y * width + x] = src[(y * srcHeight / height) * srcWidth + x * srcWidth / width];
            }
        }
        tex.Reinitialize(width, height);
        tex.SetPixels(dst);
        tex.Apply();
    }
}
