using System.Collections.Generic;
using UnityEngine;

public static class IcPathModifier
{
    /// <summary>
    /// Drops the tiles that can be skipped: from each kept tile the path goes straight to the
    /// farthest later tile in line of sight on the grid. The first and last tiles are always kept.
    /// A path of fewer than three tiles comes back as a copy.
    /// </summary>
    public static List<Vector2> SmoothMy(List<Vector2> path, IcGridGraph gridGraph)
    {
        List<Vector2> result = new List<Vector2>();
        if (path == null || path.Count == 0)
        {
            return result;
        }
        if (path.Count < 3 || gridGraph == null)
        {
            result.AddRange(path);
            return result;
        }

        int current = 0;
        result.Add(path[current]);
        while (current < path.Count - 1)
        {
            int next = current + 1;
            for (int i = path.Count - 1; i > next; i--)
            {
                if (gridGraph.LineOfSightTest((int)path[current].x, (int)path[current].y, (int)path[i].x, (int)path[i].y))
                {
                    next = i;
                    break;
                }
            }
            result.Add(path[next]);
            current = next;
        }
        return result;
    }
}
