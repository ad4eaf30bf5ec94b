using UnityEngine.UI;

/// <summary>
/// Static form of the image setter in UnityExtension.
/// </summary>
public static class UIHelper
{
    public static void UpdateImage(Image image, string spriteName)
    {
        UnityExtension.UpdateImage(image, spriteName);
    }
}
