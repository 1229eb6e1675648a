using UnityEngine.UI;

/// <summary>
/// Extension method to allow setting of <see cref="Graphic"/>'s <see cref="Color"/> elements,
/// more specifically the Alpha value.
/// </summary>
public static class ImageExtensions
{
    /// <summary>
    /// Color is a struct, so it is copied, edited and assigned back. Assigning the new colour is
    /// what updates the graphic.
    /// </summary>
    public static void SetAlpha(this Graphic image, float alpha)
    {
        UnityEngine.Color color = image.color;
        color.a = alpha;
        image.color = color;
    }

    public static void SetAlpha(this RawImage image, float alpha)
    {
        UnityEngine.Color color = image.color;
        color.a = alpha;
        image.color = color;
    }

    public static void SetAlpha(this Image image, float alpha)
    {
        UnityEngine.Color color = image.color;
        color.a = alpha;
        image.color = color;
    }
}
