/*
 * Texture helpers for the unit picture tool. TrimAlpha cuts a texture down to the smallest
 * rectangle holding every pixel that is not fully transparent; a fully transparent texture gives
 * null.
 */
using UnityEngine;

public static class TextureTools
{
    public static Texture2D TrimAlpha(Texture2D _source)
    {
        int width = _source.width;
        int height = _source.height;
        Color[] pixels = _source.GetPixels();

        int minX = width, minY = height, maxX = -1, maxY = -1;
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                if (pixels[y * width + x].a > 0f)
                {
                    if (x < minX) minX = x;
                    if (x > maxX) maxX = x;
                    if (y < minY) minY = y;
                    if (y > maxY) maxY = y;
                }
            }
        }
        if (maxX < 0)
        {
            return null;
        }

        int w = maxX - minX + 1;
        int h = maxY - minY + 1;
        Texture2D trimmed = new Texture2D(w, h, TextureFormat.ARGB32, false);
        trimmed.SetPixels(_source.GetPixels(minX, minY, w, h));
        trimmed.Apply();
        return trimmed;
    }
}
