/*
 * A node in the layout tree that IcGUILayout builds. It holds a direction, a parent, an absolute
 * origin (x, y), its origin within the parent (localX, localY) and a draw cursor relative to its
 * own origin. AddSubBlock places a child at the cursor, AddRect records an occupied rectangle and
 * moves the cursor along the direction only, and CalculateBound merges these rectangles with the
 * children's bounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcGUILayoutBlock
{
    public enum Direction
    {
        Horizonal,
        Vertical,
    }

    // 布局方向
    public Direction direction { get; private set; }

    // 父布局
    public IcGUILayoutBlock parent { get; set; }

    // 布局起始点
    public int x { get; set; }
    public int y { get; set; }

    // 本地起始点
    public int localX { get; set; }
    public int localY { get; set; }

    // 绘制引导点
    public int drawX { get; set; }
    public int drawY { get; set; }

    /*
     * 布局计算相关数据
     */
    private Rect mBounds=new Rect(0,0,0,0);
    public bool calculated { get; private set; }

    // 子布局块列表
    private List<IcGUILayoutBlock> mSubBlocks=new List<IcGUILayoutBlock>();

    private List<Rect> mRects=new List<Rect>();

    public static IcGUILayoutBlock horizonal
    {
        get { return new IcGUILayoutBlock(Direction.Horizonal); }
    }

    public static IcGUILayoutBlock vertical
    {
        get { return new IcGUILayoutBlock(Direction.Vertical); }
    }

    public IcGUILayoutBlock(Direction dir)
    {
        direction = dir;
        parent = null;
        x = 0;
        y = 0;
        localX = 0; localY = 0;
        drawX = 0; drawY = 0;
    }

    // 增加一个布局
    public void AddSubBlock(IcGUILayoutBlock subBlock)
    {
        // Null and repeated children are ignored. A parent with x 100 and drawX 40 gives the child
        // localX 40 and x 140; the cursor itself does not move.
        if (subBlock != null && !mSubBlocks.Contains(subBlock))
        {
            mSubBlocks.Add(subBlock);

            subBlock.parent = this;
            subBlock.localX = drawX ;
            subBlock.localY = drawY;

            subBlock.x = subBlock.localX + x;
            subBlock.y = subBlock.localY + y;
        }
    }

    // 添加一个矩形
    public void AddRect(Rect rect,Vector2 validOffset)
    {
        mRects.Add(rect);

        if (direction == Direction.Horizonal)
        {
            // The default offset (1, -1) steps right by the full width or down by the full height:
            // a 30-high rect in a vertical block takes drawY from 0 to -30.
            drawX += Mathf.RoundToInt(validOffset.x*rect.width);
        }
        else
        {
            drawY += Mathf.RoundToInt(validOffset.y * rect.height);
        }
    }

    // 添加一个矩形
    public void AddRect(Rect rect)
    {
        AddRect(rect, new Vector2(1,-1));
    }

    private Rect BoundOfRects(List<Rect> rects)
    {
        if (rects.Count == 0)
        {
            return new Rect(0, 0, 0, 0);
        }
        
        // Starting at 0 keeps the origin inside the bounds: one rect from x 10 to 20 gives xMin 0
        // and width 20.
        float xMin = 0;
        float yMin = 0;
        float xMax = 0;
        float yMax = 0;

        foreach (Rect r in rects)
        {
            xMin = Mathf.Min(xMin,r.xMin);
            yMin = Mathf.Min(yMin , r.yMin);
            xMax = Mathf.Max(xMax ,r.xMax);
            yMax = Mathf.Max(yMax , r.yMax);
        }
        
		// Shifted by localX and localY into the parent's frame, so child bounds can be merged with
		// the parent's own rects.
		return new Rect(xMin+localX, yMin+localY, xMax-xMin, yMax-yMin);
    }

    // 计算布局的大小
    public Rect CalculateBound()
    {
        // Once computed, the cached bounds are returned and rects added later are left out.
        if (calculated)
        {
            return mBounds;
        }

        if (mSubBlocks.Count > 0)
        {
            List<Rect> rects = new List<Rect>(mRects);

            foreach (IcGUILayoutBlock block in mSubBlocks)
            {
                Rect r = block.CalculateBound();
                rects.Add(r);
            }

            calculated = true;
            return mBounds = BoundOfRects(rects);
        }
        else
        {
            calculated = true;
            return mBounds = BoundOfRects(mRects);
        }
    }
}
