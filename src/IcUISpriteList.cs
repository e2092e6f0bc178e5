/*
 * Shows a string as a row of atlas sprites, one per character, centred on the object. Setting text
 * or calling SetChineseNum only marks a change. The next Update deletes all children, adds a
 * sprite for each mapped character and lays out the row. Changing padding re-lays the current
 * sprites at once.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Extention/SpriteList")]
public class IcUISpriteList : MonoBehaviour
{
    /// <summary>
    /// These are parallel lists: the character at index i maps to the sprite name at the same
    /// index. Every lookup fails when their counts differ.
    /// </summary>
    public List<string> m_allSpriteChar = new List<string>();
    public List<string> m_allSpriteName = new List<string>();

    [SerializeField]
    string m_logName = string.Empty;

    [SerializeField]
    UIAtlas m_atlas;

    [SerializeField]
    float m_paddingPixel = 2f;





    #region properties

    public string logName
    {
        get { return m_logName; }
        set { m_logName = value; }
    }

    public UIAtlas atlas
    {
        get { return m_atlas; }
        set { m_atlas = value; }
    }


    /// <summary>
    /// Changing the padding repositions the existing sprites right away without rebuilding them.
    /// </summary>
    public float padding
    {
        get { return m_paddingPixel; }
        set
        {
            if (m_paddingPixel != value)
            {
                m_paddingPixel = value;
                AdjustSpritesPosition();
            }
        }
    }

    #endregion


    #region private
    private string m_text = string.Empty; //利用此属性设置显示的文字

    public string text
    {
        get { return m_text; }
        set
        {
            // null and empty count as the same value, and the change flag is set only when the
            // text really changes, so Update does not rebuild needlessly.
            if (string.IsNullOrEmpty(value))
            {
                if (string.IsNullOrEmpty(m_text)) return;
                m_text = string.Empty;
                m_bChanged = true;
            }
            else if (m_text != value)
            {
                m_text = value;
                m_bChanged = true;
            }
        }
    }

    public void SetChineseNum(int num)
    {
        string str = ConvertChineseNum(num);
        text = str;
    }

    /// <summary>
    /// 转换为大写数字 汉字
    /// </summary>
    string ConvertChineseNum(int num)
    {
        // Numbers outside 1 to 99 give an empty string, which clears the text. 7 gives "7", 10
        // gives "a" and 25 gives "2a5", and each character is then looked up in the sprite lists
        // like any other.
        string numStr = string.Empty;
        if (num < 1 || num > 99)
        {
            return numStr;
        }

        if (num < 10)
        {
            numStr = num.ToString();
        }
        else if (num == 10)
        {
            numStr = "a";
        }
        else  //两位
        {
            numStr = num.ToString();
            numStr = numStr[0] + "a" + numStr[1];
        }

        return numStr;
    }

    List<UISprite> m_sprites = new List<UISprite>();
    bool m_bChanged = false;
    #endregion


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bChanged)
        {
            // Clearing, adding and laying out must run in this order, since the layout reads the
            // sprite list that AddSprites fills.
            ClearSprites();
            AddSprites();
            AdjustSpritesPosition();

            m_bChanged = false;
        }
    }


    void ClearSprites()
    {
        m_sprites.Clear();
        // Every child of this object is deleted, not only the sprites this component added.
        CUtil.DeleteAllChildren(gameObject);
    }


    void AddSprites()
    {
        foreach (char c in m_text)
        {
            AddSprite(c.ToString());
        }
    }


    UISprite AddSprite(string c)
    {
        UISprite newSprite = null;

        string spriteName = FindSprite(c);
        // A character without a mapping logs a warning and is left out, so the row closes up with
        // no gap. Without an atlas, the character is dropped silently.
        if (string.IsNullOrEmpty(spriteName))
        {
            IcLog.LogWarning(string.Format("sprite for char {0} not found.", c), this);
            return null;
        }

        if (m_atlas)
        {
            newSprite = NGUITools.AddSprite(gameObject, m_atlas, spriteName);
            if (newSprite)
            {
                // Pixel-perfect sizing sets the scale that AdjustSpritesPosition multiplies into
                // each width.
                newSprite.MakePixelPerfect();
                newSprite.gameObject.name += " (" + c + ")";
                m_sprites.Add(newSprite);
            }
            else
            {
                IcLog.LogWarning(string.Format("AddSprite for char {0} failed, spriteList is {1}.", c, m_logName), null);
            }
        }

        return newSprite;
    }

    string FindSprite(string c)
    {
        if (m_allSpriteChar == null || m_allSpriteName == null || m_allSpriteChar.Count != m_allSpriteName.Count)
        {
            return null;
        }

        int index = m_allSpriteChar.IndexOf(c);
        if (index == -1)
        {
            return null;
        }
        else
        {
            return m_allSpriteName[index];
        }
    }

    void AdjustSpritesPosition()
    {
        if (m_sprites.Count < 1)
        {
            return;
        }

        // Sprites are placed left to right from x 0, each advancing by its width plus padding. The
        // trailing padding is then removed and every sprite is shifted left by half the total. For
        // example, widths 20 and 30 with padding 2 give x 0 and 22, a total of 52, and final x
        // values of -26 and -4.
        float totalWidth = 0f;
        Vector3 newPos = Vector3.zero;
        foreach (UISprite sprite in m_sprites)
        {
            sprite.transform.localPosition = newPos;
            Vector3 scale = sprite.transform.localScale;
            Vector2 spriteSize = sprite.relativeSize * scale.x;
            newPos.x += spriteSize.x + m_paddingPixel;

            totalWidth += (spriteSize.x + m_paddingPixel);
        }
        totalWidth -= m_paddingPixel;

        // A near-zero total width skips the centring shift.
        if (totalWidth > 0.01)
        {
            totalWidth /= 2f;//偏移整个图片 使图片居中

            foreach (UISprite sprite in m_sprites)
            {
                newPos = sprite.transform.localPosition;
                newPos.x -= totalWidth;
                sprite.transform.localPosition = newPos;
            }
        }
    }
}
