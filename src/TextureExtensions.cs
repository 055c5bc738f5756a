using UnityEngine;

/// <summary>
/// Texture functions used where a loaded picture has to be shown on a sprite widget.
/// </summary>
public static class TextureExtensions
{
    /// <summary>
    /// A sprite covering the whole texture, pivot in the centre.
    /// </summary>
    public static Sprite ToSprite(this Texture2D texture)
    {
        if (texture == null)
            return null;

        return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
