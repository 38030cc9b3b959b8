using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the more-games panel and its icons: holds one UI image per ImageType, set in the
/// inspector, and lets the subclasses swap their textures, fade and show them.
/// </summary>
public class UIMoreGameIcon_UGUI : MonoBehaviour
{
    public enum ImageType
    {
        BG,
        More,
        Start,
        Close,
        Icon,
        GotIt,
        Shadow,
    }

    public Image m_imgBG;
    public Image m_imgMore;
    public Image m_imgStart;
    public Image m_imgClose;
    public Image m_imgIcon;
    public Image m_imgGotIt;
    public Image m_imgShadow;

    public Image GetImage(ImageType type)
    {
        switch (type)
        {
            case ImageType.BG: return m_imgBG;
            case ImageType.More: return m_imgMore;
            case ImageType.Start: return m_imgStart;
            case ImageType.Close: return m_imgClose;
            case ImageType.Icon: return m_imgIcon;
            case ImageType.GotIt: return m_imgGotIt;
            case ImageType.Shadow: return m_imgShadow;
        }
        return null;
    }

    /// <summary>
    /// Shows the whole texture on the image; a null texture clears the image.
    /// </summary>
    public void SetImage(ImageType type, Texture2D texture)
    {
        Image image = GetImage(type);

        if (texture == null)
        {
            image.sprite = null;
            return;
        }

        image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Changes only the alpha of the image's colour, e.g. 0.7 dims an icon of an installed game.
    /// </summary>
    public void SetAlpha(ImageType type, float alpha)
    {
        Image image = GetImage(type);

        Color color = image.color;
        color.a = alpha;
        image.color = color;
    }

    public void SetActiveImage(ImageType type, bool active)
    {
        GetImage(type).gameObject.SetActive(active);
    }
}
