using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Textures under Data/Resources by path, kept once loaded.
/// </summary>
public static class WebPTexturesCache
{
    static Dictionary<string, Texture> s_textures = new Dictionary<string, Texture>();

    /// <summary>
    /// The texture at that path, named after its file; null when there is none.
    /// </summary>
    public static Texture GetTextureEx(string path)
    {
        Texture texture;
        if (!s_textures.TryGetValue(path, out texture))
        {
            texture = Resources.Load(path) as Texture;
            if (texture != null)
            {
                s_textures[path] = texture;
            }
        }
        return texture;
    }
}
