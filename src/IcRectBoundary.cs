/*
 * Describes an axis-aligned rectangle by its center and size, with each edge at center plus or
 * minus half the size; Contains and Clamp test and limit points against those edges.
 */
using UnityEngine;

public class IcRectBoundary
{
    /// <summary>
    /// The center of the rect.
    /// </summary>
    public Vector2 center;
    /// <summary>
    /// The size of the rect.
    /// </summary>
    public Vector2 size;

    public IcRectBoundary()
    {
        center = Vector2.zero;

        size = Vector2.zero;
    }

    public IcRectBoundary(
        Vector2 cen,
        Vector2 sz)
    {
        center = cen;

        size = sz;
    }

    public float minX
    {
        get
        {
            return center.x - size.x * 0.5f;
        }
    }

    public float maxX
    {
        get
        {
            return center.x + size.x * 0.5f;
        }
    }

    public float minY
    {
        get 
        {
            return center.y - size.y * 0.5f;
        }
    }

    public float maxY
    {
        get 
        {
            return center.y + size.y * 0.5f;
        }
    }

    /// <summary>
    /// Edges count as inside. For example, center (0,0) with size (10,4) spans x from −5 to 5 and y
    /// from −2 to 2, so (5,2) is inside.
    /// </summary>
    public bool Contains(Vector2 point)
    {
        return point.x >= minX && point.x <= maxX && point.y >= minY && point.y <= maxY;
    }

    /// <summary>
    /// Each axis is clamped separately, so with that rect (7,1) becomes (5,1); a default zero-size
    /// rect maps every point to the origin.
    /// </summary>
    public Vector2 Clamp(Vector2 point)
    {
        Vector2 p;

        p.x = Mathf.Clamp(point.x, minX, maxX);
        p.y = Mathf.Clamp(point.y, minY, maxY);

        return p;
    }
}
