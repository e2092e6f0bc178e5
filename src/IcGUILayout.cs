/*
 * Builds NGUI widgets in an immediate-mode style, each placed at a cursor that advances as items
 * are drawn. BeginLayout stores the canvas and a vertical root block at the given origin.
 * BeginHorizontal and BeginVertical push child blocks at the parent's cursor, and the matching End
 * calls pop them and move the parent's cursor past the child's bounds. Each Draw call creates a
 * widget at the block's absolute origin plus its cursor and records the occupied rectangle, which
 * advances the cursor. EndLayout returns the root's bounds and clears the static state, so layouts
 * cannot overlap.
 */
using UnityEngine;

public static class IcGUILayout
{
    private static int mStartX = 0;
    private static int mStartY = 0;

    private static IcGUILayoutBlock mRootBlock = null;
    /// <summary>
    /// The innermost open block, which Draw and spacing calls act on; it is null outside
    /// BeginLayout and EndLayout, which makes those calls do nothing or return null.
    /// </summary>
    private static IcGUILayoutBlock mCurBlock = null;

    private static GameObject mCanvas = null;
    public static GameObject canvas
    {
        get { return mCanvas; }
    }

    public static int startX
    {
        get { return mStartX; }
    }

    public static int startY
    {
        get { return mStartY; }
    }

    public static void BeginLayout(GameObject cv, int startX, int startY)
    {
        mCanvas = cv;
        mStartX = startX;
        mStartY = startY;

        // The root is always vertical, so top-level items stack downward; its localX and localY
        // stay 0, and only its absolute x and y carry the origin.
        mRootBlock = IcGUILayoutBlock.vertical;

        mRootBlock.x = mStartX;
        mRootBlock.y = mStartY;

        mCurBlock = mRootBlock;
    }

    public static void BeginLayout(GameObject cv)
    {
        BeginLayout(cv, 0, 0);
    }

    public static Rect EndLayout()
    {
        mCanvas = null;
        mStartX = 0;
        mStartY = 0;

        // Without a prior BeginLayout this is a zero rectangle. Y runs downward as negative
        // numbers, so a single 30-pixel-high item gives y -30 and height 30.
        Rect retRect = mRootBlock != null ? mRootBlock.CalculateBound() : new Rect(0, 0, 0, 0);

        mRootBlock = null;
        mCurBlock = null;

        return retRect;
    }

    // 开始一个水平方向的布局块
    public static void BeginHorizontal()
    {
        // A horizontal block opens only inside a block that is not horizontal; inside one this
        // call does nothing, and the next EndHorizontal closes the enclosing horizontal block
        // instead.
        if (mCanvas != null && mCurBlock != null && (mCurBlock.direction != IcGUILayoutBlock.Direction.Horizonal))
        {
            IcGUILayoutBlock block = IcGUILayoutBlock.horizonal;
            mCurBlock.AddSubBlock(block);
            mCurBlock = block;
        }
    }

    // 结束一个水平方向的布局块
    public static void EndHorizontal()
    {
        // Mismatched End calls are ignored because the current block's direction must match, and
        // the root is never closed here.
        if (mCanvas != null && mCurBlock != null && (mCurBlock.direction == IcGUILayoutBlock.Direction.Horizonal) && (mCurBlock != mRootBlock))
        {
            IcGUILayoutBlock parent = mCurBlock.parent;

            Rect bounds = mCurBlock.CalculateBound();

            if (parent != mRootBlock)
            {
                if (parent.direction == IcGUILayoutBlock.Direction.Horizonal)
                {
                    // A horizontal block never opens inside another horizontal one, so this branch
                    // reports a broken block tree and leaves the parent cursor unchanged.
                    IcLog.LogError("IcGUILayout internal logical error!");
                }
                else
                {
                    // In a vertical parent the cursor returns to the child's left edge and drops
                    // below it: a child opened at localY -20 with height 30 leaves drawY at -50.
                    parent.drawX = mCurBlock.localX;
                    parent.drawY = mCurBlock.localY - (int)bounds.height;
                }
            }
            else
            {
                parent.drawX = 0;
                parent.drawY = mCurBlock.localY - (int)bounds.height;
            }

            mCurBlock = parent;
        }
    }

    // 开始一个垂直方向的布局块
    public static void BeginVertical()
    {
        // Mirrors BeginHorizontal: a vertical block opens only inside a horizontal block, never
        // directly under the vertical root.
        if (mCanvas != null && mCurBlock != null && mCurBlock.direction != IcGUILayoutBlock.Direction.Vertical)
        {
            IcGUILayoutBlock block = IcGUILayoutBlock.vertical;
            mCurBlock.AddSubBlock(block);
            mCurBlock = block;
        }
    }

    // 结束一个垂直方向的布局块
    public static void EndVertical()
    {
        if (mCanvas != null && mCurBlock != null && (mCurBlock.direction == IcGUILayoutBlock.Direction.Vertical) && (mCurBlock != mRootBlock))
        {
            IcGUILayoutBlock parent = mCurBlock.parent;

            Rect bounds = mCurBlock.CalculateBound();

            if (parent != mRootBlock)
            {
                if (parent.direction == IcGUILayoutBlock.Direction.Vertical)
                {
                    IcLog.LogError("IcGUILayout internal logical error!");
                }
                else
                {
                    // In a horizontal parent the cursor moves right of the child and back to its
                    // top: a child opened at localX 40 with width 60 leaves drawX at 100.
                    parent.drawX = mCurBlock.localX + (int)bounds.width;
                    parent.drawY = mCurBlock.localY;
                }
            }
            else
            {
                if (parent.direction == IcGUILayoutBlock.Direction.Horizonal)
                {
                    IcLog.LogError("IcGUILayout internal logical error!");
                }

                parent.drawX = 0;
                parent.drawY = mCurBlock.localY - (int)bounds.height;
            }

            mCurBlock = parent;
        }
    }

    // 插入指定像素的空间
    public static void Spacing(int space)
    {
        // Only the cursor moves and no rect is added, so trailing space is not counted in the
        // bounds. In a vertical block it moves down: drawY -40 with Spacing(10) becomes -50.
        if (mCurBlock != null)
        {
            if (mCurBlock.direction == IcGUILayoutBlock.Direction.Horizonal)
            {
                mCurBlock.drawX += space;
            }
            else
            {
                mCurBlock.drawY -= space;
            }
        }
    }

    // 设置依次绘制的位置距离
    public static void Distance(int distance)
    {
        // Sets the cursor instead of offsetting it; in a vertical block the value becomes drawY as
        // given, so placing items 100 pixels below the origin takes Distance(-100).
        if (mCurBlock != null)
        {
            if (mCurBlock.direction == IcGUILayoutBlock.Direction.Horizonal)
            {
                mCurBlock.drawX = distance;
            }
            else
            {
                mCurBlock.drawY = distance;
            }
        }
    }

    // 将当前布局块扩展为指定的像素大小
    public static void ExtendTo(int targetVal)
    {
        if (mCurBlock != null && targetVal > 0)
        {
            if (mCurBlock.direction == IcGUILayoutBlock.Direction.Horizonal)
            {
                // Current extent is drawX minus localX, and only a shortfall is filled: with
                // localX 0, drawX 60 and targetVal 100, a 40-wide zero-height rect is added and
                // drawX becomes 100.
                int currentVal = mCurBlock.drawX - mCurBlock.localX;
                if (currentVal < targetVal)
                {
                    int incVal = targetVal - currentVal;
                    Rect r = new Rect(mCurBlock.drawX, mCurBlock.drawY, incVal, 0);
                    mCurBlock.AddRect(r);
                }
            }
            else
            {
                // Vertical extent grows downward: localY 0, drawY -60 and targetVal 100 add a
                // 40-high rect at y -100, and drawY becomes -100.
                int currentVal = mCurBlock.localY - mCurBlock.drawY;
                if (currentVal < targetVal)
                {
                    int incVal = targetVal - currentVal;
                    Rect r = new Rect(mCurBlock.drawX, mCurBlock.drawY - incVal, 0, incVal);
                    mCurBlock.AddRect(r);
                }
            }
        }
    }

    // 将当前布局块扩展指定的像素数
    public static void ExtendBy(int increment)
    {
        // Zero or negative increments are ignored; in a horizontal block the zero-height filler
        // advances drawX by increment.
        if (mCurBlock != null && increment > 0)
        {
            if (mCurBlock.direction == IcGUILayoutBlock.Direction.Horizonal)
            {
                Rect r = new Rect(mCurBlock.drawX, mCurBlock.drawY, increment, 0);
                mCurBlock.AddRect(r);
            }
            else
            {
                // The filler sits below the current draw point, so AddRect moves drawY down by
                // increment.
                Rect r = new Rect(mCurBlock.drawX, mCurBlock.drawY - increment, 0, increment);
                mCurBlock.AddRect(r);
            }
        }
    }

    // 当前布局上绘制精灵
    public static UISprite DrawSprite(UIAtlas atlas, string spriteName, int width, int height)
    {
        // Needs an open layout, a canvas, an atlas and a sprite name; otherwise nothing is created
        // and null is returned.
        if (mCurBlock != null && canvas != null && atlas != null && !string.IsNullOrEmpty(spriteName))
        {
            UISprite sprite = NGUITools.AddSprite(canvas, atlas, spriteName);
            if (sprite != null)
            {
                Transform trans = sprite.transform;

                trans.localScale = new Vector3(width, height, 1);

                Vector3 pos = trans.localPosition;
                pos.x = mCurBlock.x + mCurBlock.drawX;
                pos.y = mCurBlock.y + mCurBlock.drawY;
                // With a top-left pivot the sprite hangs right and down from the cursor, so its
                // rect spans from drawY - height up to drawY.
                sprite.pivot = UIWidget.Pivot.TopLeft;
                trans.localPosition = pos;

                Rect r = new Rect(mCurBlock.drawX, mCurBlock.drawY - height, width, height);
                mCurBlock.AddRect(r);
            }

            return sprite;
        }

        return null;
    }

    // 当前布局上绘制精灵
    public static UISprite DrawSprite(UIAtlas atlas, string spriteName)
    {
        if (mCurBlock != null && atlas != null && !string.IsNullOrEmpty(spriteName))
        {
            UIAtlas.Sprite sp = atlas.GetSprite(spriteName);
            if (sp == null)
                return null;

            // Only sprites whose inner rect equals the outer one, meaning they are not sliced, are
            // drawn; the recorded rect takes its size from the outer rect.
            UISprite.Type type = (sp.inner == sp.outer) ? UISprite.Type.Simple : UISprite.Type.Sliced;
            if (type != UISprite.Type.Simple)
                return null;

            UISprite sprite = NGUITools.AddWidget<UISprite>(canvas);

            if (sprite != null)
            {
                sprite.atlas = atlas;
                sprite.spriteName = spriteName;

                Transform trans = sprite.transform;

                Vector3 pos = trans.localPosition;
                pos.x = mCurBlock.x + mCurBlock.drawX;
                pos.y = mCurBlock.y + mCurBlock.drawY;
                sprite.pivot = UIWidget.Pivot.TopLeft;
                sprite.MakePixelPerfect();
                trans.localPosition = pos;

                Rect spriteOuterRect = sp.outer;
                Rect r = new Rect(mCurBlock.drawX, mCurBlock.drawY - spriteOuterRect.height, spriteOuterRect.width, spriteOuterRect.height);
                mCurBlock.AddRect(r);
            }

            return sprite;
        }

        return null;
    }

    // 当前布局上绘制一个富文本
    public static IcRichText DrawRichText(UIAtlas atlas, UIFont font, string text, int maxLineWidth, int maxLineCount, int fontSize, bool originalSize )
    {
        if (mCurBlock != null && canvas != null && !string.IsNullOrEmpty(text))
        {
            IcRichText richText = IcRichText.CreateInstance(atlas, font, UIWidget.Pivot.TopLeft);
            if (richText == null)
            {
                return null;
            }

			richText.CheckLabel();
			richText.label = richText.gameObject.GetComponentInChildren<UILabel>();
            richText.text = text;
            richText.maxLineWidth = maxLineWidth;
            richText.maxLineCount = maxLineCount;

            Transform trans = richText.transform;
            // Reparented before its local position is set, so the position is in canvas space like
            // the other widgets.
            trans.parent = canvas.transform;
            Vector3 pos = trans.localPosition;
            pos.x = mCurBlock.x + mCurBlock.drawX;
            pos.y = mCurBlock.y + mCurBlock.drawY;
            pos.z = 0f;
            trans.localPosition = pos;
            trans.localRotation = Quaternion.identity;

			Transform labelTrans = richText.label.transform;
			// fontSize becomes the label's local scale, while the rich text's own scale is reset
			// to one.
			Vector3 modifyScale = new Vector3(fontSize,fontSize,1);
            labelTrans.localScale = modifyScale;
            trans.localScale = Vector3.one;
            trans.gameObject.layer = canvas.layer;
            richText.label.orinalSize = originalSize;

            richText.pivot = UIWidget.Pivot.TopLeft;
            Vector2 size = richText.size;
            Rect r = new Rect(mCurBlock.drawX, mCurBlock.drawY - size.y, size.x, size.y);
            mCurBlock.AddRect(r);

            return richText;
        }

        return null;
    }

    public static IcRichText DrawRichText(string text, int maxLineWidth, int maxLineCount, int fontSize, bool originalSize )
    {
        return DrawRichText(null, null, text, maxLineWidth, maxLineCount, fontSize, originalSize);
    }

    public static IcRichText DrawRichText(string text, int maxLineWidth, int maxLineCount, int fontSize )
    {
        return DrawRichText(text, maxLineWidth, maxLineCount, fontSize,true);
    }
    
    public static IcRichText DrawRichText(string text, int maxLineWidth, int maxLineCount)
    {
        // Falls back to font size 30 and, through the next overload, to originalSize true with a
        // null atlas and font.
        return DrawRichText(text, maxLineWidth, maxLineCount, 30);
    }

    // 当前布局上绘制一个Label
    public static UILabel DrawLabel(string text, UIFont font, int maxLineWidth, int maxLineCount)
    {
        if (mCurBlock != null && font != null && canvas != null && !string.IsNullOrEmpty(text))
        {
            UILabel label = NGUITools.AddWidget<UILabel>(canvas);
            label.font = font;
            label.text = text;
            label.lineWidth = maxLineWidth;
            label.maxLineCount = maxLineCount;
            label.MakePixelPerfect();

            Transform trans = label.transform;
            Vector3 labelPos = trans.localPosition;
            labelPos.x = mCurBlock.x + mCurBlock.drawX;
            labelPos.y = mCurBlock.y + mCurBlock.drawY;
            trans.localPosition = labelPos;
            label.pivot = UIWidget.Pivot.TopLeft;

            // relativeSize is multiplied by the font size to get pixels: (3.2, 1) with size 20
            // records a 64 by 20 rect.
            Vector2 size = label.relativeSize;
            int fs = label.font.size;
            size.x *= fs;
            size.y *= fs;
            Rect r = new Rect(mCurBlock.drawX, mCurBlock.drawY - size.y, size.x, size.y);
            mCurBlock.AddRect(r);

            return label;
        }

        return null;
    }

    // 当前布局上绘制一个Button
    public static UIButton DrawButton(UIAtlas atlas, string spriteName, 
        UIFont font, int fontSize, string labelText,
        int fixWidth, int fixHeight,
        bool scale, bool offset, bool sound)
    {
        if (mCurBlock != null && atlas != null && !string.IsNullOrEmpty(spriteName))
        {
            // The next depth is taken before any widget is added, so the background sits above
            // widgets already on the canvas.
            int depth = NGUITools.CalculateNextDepth(canvas);
            GameObject go = NGUITools.AddChild(canvas);
            go.name = "Button";
            Vector3 goPos = go.transform.localPosition;
            goPos.x = mCurBlock.x + mCurBlock.drawX;
            goPos.y = mCurBlock.y + mCurBlock.drawY;
            go.transform.localPosition = goPos;

            UISprite sprite = NGUITools.AddWidget<UISprite>(go);
            sprite.type = UISprite.Type.Sliced;
            sprite.name = "Background";
            sprite.depth = depth;
            sprite.atlas = atlas;
            sprite.spriteName = spriteName;
            sprite.color = new Color(0,1,0);
            sprite.MakePixelPerfect();
            sprite.pivot = UIWidget.Pivot.Center;
            // The background sits at z 1 behind the label at z 0, both centered on the button's
            // origin, which is the layout cursor.
            sprite.transform.localPosition = new Vector3(0,0,1);

            int bgWidth = fixWidth;
            int bgHeight = fixHeight;

            if (string.IsNullOrEmpty(labelText))
            {
                labelText = string.Empty;
            }

            if (font != null)
            {
                UILabel label = NGUITools.AddWidget<UILabel>(go);
                label.font = font;
                label.text = labelText;
                label.lineWidth = 110;
                Vector3 scaleVal = Vector3.one * fontSize;
                scaleVal.z = 1;
                label.transform.localScale = scaleVal;

                Vector2 size = label.relativeSize;
                int fs = fontSize;
                size *= fs;

                if (bgWidth <= 0)
                {
                        // Without a fixed size the background is 1.5 times the label: a 40 by 20
                        // label gives 60 by 30, never below 1.
                        bgWidth = Mathf.Max(1, Mathf.RoundToInt(size.x * 1.5f));
                }

                if (bgHeight <= 0)
                {
                        bgHeight = Mathf.Max(1, Mathf.RoundToInt(size.y * 1.5f));
                }

                label.pivot = UIWidget.Pivot.Center;
                label.transform.localPosition = Vector3.zero;
            }
            
            // With no font and no fixed size, the background falls back to 80 by 40.
            if (bgWidth <= 0)
            {
                    bgWidth = 80;
            }
            if (bgHeight <= 0)
            {
                bgHeight = 40;
            }

            // The visible background is scaled to the bgWidth and bgHeight worked out above.
            sprite.transform.localScale = new Vector3(bgWidth, bgHeight, 1);

            // The button is centered on the cursor, so its rect starts half a size back, and the
            // (0.5, -0.5) offset advances the cursor only to its far edge. In a horizontal block
            // with drawX 0 and width 80, the rect spans -40 to 40 and drawX becomes 40.
            Rect r = new Rect(mCurBlock.drawX - bgWidth / 2, mCurBlock.drawY - bgHeight / 2, bgWidth, bgHeight);
            mCurBlock.AddRect(r, new Vector2(0.5f, -0.5f));

            // Added after the background is scaled, so the collider covers its final size.
            NGUITools.AddWidgetCollider(go);

            UIButton btn = go.AddComponent<UIButton>();
            btn.tweenTarget = sprite.gameObject;

            if (scale)
            {
                go.AddComponent<UIButtonScale>();
            }
            if (offset)
            {
                go.AddComponent<UIButtonOffset>();
            }
            if (sound)
            {
                go.AddComponent<UIButtonSound>();
            }

            return btn;
        }

        return null ;
    }

    public static UIButton DrawButton(UIAtlas atlas, string spriteName, UIFont font, int fontSize, string labelText)
    {
        return DrawButton(atlas, spriteName, font, fontSize, labelText, 0, 0, true, false, false);
    }

    public static UIButton DrawButton(UIAtlas atlas, string spriteName, UIFont font, string labelText)
    {
        // With a null font the button is drawn without a label, as in the main overload.
        return DrawButton(atlas, spriteName, font, font != null ? font.size : 0, labelText, 0, 0, true, false, false);
    }
}
