/*
 * Shows a numbered series of sprites loaded by path, keeping only the shown one and a briefly
 * fading neighbour alive. Start loads the first image, and each step loads the adjacent image,
 * cross-fades to it and destroys the old sprite on a short timer. Image n, counted from 1, is
 * loaded from m_resourcesPath + "/" + prefix + n, so index 0 maps to suffix 1. The count comes
 * from the serialized m_imageCount, and the step methods do no bounds check, so callers keep the
 * index within 0 to imagesLength - 1.
 */
using UnityEngine;
using vexillum;

public class ImageViewer : MonoBehaviourEx
{
  [SerializeField]
  private int m_imageCount;

  [SerializeField]
  private string m_resourcesPath = string.Empty;

  [SerializeField]
  private Vector2 m_imageSize = Vector2.zero;

  [SerializeField]
  private Vector3 m_imagePos = Vector3.zero;

  [SerializeField]
  private string m_texturesNamePrefix = string.Empty;

  // private
  private bool m_resourcesInitialized = false;

  private Sprite[] m_images;
  private int m_index = 0;

  #region propetries

  public Sprite CurrentImage
  {
    get
    {
      // Null before Initialize, or when the slot is empty because a load returned null or the
      // sprite was destroyed.
      if (m_images != null && m_index < m_images.Length)
      {
        return m_images[m_index];
      }
      return null;
    }
  }

  public int imageIndex
  {
    get
    {
      return m_index;
    }
  }

  public int imagesLength
  {
    get
    {
      return m_imageCount;
    }
  }

  #endregion

  protected virtual void Start()
  {
    Initialize();
  }

  private Sprite LoadSprite(string spritePath)
  {
    Texture texture = WebPTexturesCache.GetTextureEx(spritePath);

    return CreateImage(texture);
  }
  
  /// <summary>
  /// Clears the slot only if it still holds this sprite, so a sprite reloaded into the same slot
  /// during the delay stays referenced.
  /// </summary>
  private void DestroySprite(Sprite sp, int index)
  {
    if (sp != null && sp.gameObject != null)
    {
      Destroy(sp.gameObject);
      if (m_images[index] == sp)
      {
        m_images[index] = null;
      }
    }
  }

  protected virtual void SwitchSprites(Sprite forShow, Sprite forHide)
  {
    forShow.FadeIn();
    forHide.FadeOut();
  }

  protected virtual void ActivateImage(Sprite image)
  {
    image.opacity = 1;
  }

  protected virtual void DeactivateImage(Sprite image)
  {
    image.opacity = 0;
  }

  #region control fuctions

  private void Initialize()
  {
    if (!m_resourcesInitialized)
    {
      m_images = new Sprite[m_imageCount];
      // Suffix 1 because file names count from 1 while the array counts from 0.
      m_images[0] = LoadSprite(m_resourcesPath + "/" + m_texturesNamePrefix + 1);

      m_resourcesInitialized = true;
    }
  }

  private Sprite CreateImage(Texture texture)
  {
    if (texture == null)
    {
      return null;
    }

    Sprite image = Sprite.Create(texture.name, Shader.Find("vexillum/Sprites/Normal"),
                                 texture, m_imageSize);
    image.transform.parent = this.transform;
    image.transform.localScale = Vector3.one;
    image.HotSpotToCenter();
    image.transform.localPosition = m_imagePos;
    image.Resize();

    return image;
  }
  #endregion

  public void OnRightClick()
  {
    m_index++;

    string spritePath = m_resourcesPath + "/" + m_texturesNamePrefix + (m_index + 1);
    
    m_images[m_index] = LoadSprite(spritePath);

    SwitchSprites(m_images[m_index], m_images[m_index - 1]);

    int hiddenIndex = m_index - 1;
    Sprite hiddenSprite = m_images[hiddenIndex];
    // The hidden sprite and its index are captured now, so the delayed destroy targets this sprite
    // even if m_index moves again before the timer fires.
    AddTimer(0.26f, (t) =>
    {
      DestroySprite(hiddenSprite, hiddenIndex);
    });
  }

  public void OnLeftClick()
  {
    m_index--;

    string spritePath = m_resourcesPath + "/" + m_texturesNamePrefix + (m_index + 1);

    m_images[m_index] = LoadSprite(spritePath);

    SwitchSprites(m_images[m_index], m_images[m_index + 1]);

    int hiddenIndex = m_index + 1;
    Sprite hiddenSprite = m_images[hiddenIndex];
    AddTimer(0.26f, (t) =>
    {
      DestroySprite(hiddenSprite, hiddenIndex);
    });
  }
}
