/*
 * Stores a terrain height map as a grid of vertices indexed [x, z]. The header gives the world
 * origin (beginx, beginz), the covered extent (boundx, boundz), the sample counts (xRes, zRes) and
 * the spacing resScale. Float queries convert world x and z into grid coordinates and blend the
 * four surrounding samples bilinearly. The GetNeighborVerts overloads gather a patch of vertices
 * around a location: by sample count, by an axis-aligned world rectangle, or by a rectangle turned
 * to face a direction. The last two pull outlying heights back to the location's height and use
 * static scratch lists that are shared by every instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcHeightMapData
{
    public IcHeightMapHeader header;
    
    public Vector3[,] data;

    /// <summary>
    /// Largest height difference from the query location that a patch vertex may have before its
    /// height is replaced by the location's own height.
    /// </summary>
    public float mutation = 3.0f;

    private const string DataNull = "HeightMap GetNeighborVerts Error: data is null";
    private const string InValidResolution = "HeightMap GetNeighborVerts Error: invalid width and height";
    private const string OutOfRange = "HeightMap GetNeighborVerts Error: locaction out of range";

    public static float edge = 0.02f;
    
    private static BetterList<float> sColumn = new BetterList<float>();
    private static BetterList<float> sRow = new BetterList<float>();


    private static BetterList<Vector3> allVerts = new BetterList<Vector3>();
    
    /// <summary>
    /// Indexes outside the grid return 0 instead of throwing.
    /// </summary>
    public float GetHeight(int segx, int segz)
    {
        if (segx < 0 || segz < 0 || segx >= header.xRes || segz >= header.zRes)
        {
            return 0;
        }

        return data[segx, segz].y;
    }

    public float GetHeight(float worldx, float worldz)
    {
        // Converts world coordinates to grid coordinates: with beginx 10 and resScale 0.5, worldx
        // 11.25 gives segx 2.5, which GetSampleLerp blends between samples 2 and 3.
        float segx = (worldx - header.beginx)/ header.resScale;
        float segz = (worldz - header.beginz) / header.resScale;
        return this.GetSampleLerp(new Vector2(segx, segz)).y;
    }

    public void GetNeighborVerts(Vector3 location, ref int width, ref int height, List<Vector3> verts)
    {
        if (verts == null)
        {
            return;
        }

        verts.Clear();
        if (data == null)
        {
            IcLog.LogError(DataNull);
            return;
        }

        int resolutionX = header.xRes;
        int resolutionZ = header.zRes;
        // Here width and height count samples, not world units, and each must lie between 1 and
        // the grid resolution.
        if ((width < 1) || (height < 1) || (width > resolutionX) || (height > resolutionZ))
        {
            IcLog.LogError(InValidResolution);
            return;
        }

        float beginX = header.beginx;
        float beginZ = header.beginz;
        float boundX = header.boundx;
        float boundZ = header.boundz;
        if ((location.x < beginX) || (location.z < beginZ) || (location.x > boundX + beginX) || (location.z > boundZ + beginZ))
        {
            IcLog.LogError(OutOfRange);
            return;
        }

        float resolution = header.resScale;
        int columnIndex = (int)((location.x - beginX) / resolution);
        int rowIndex = (int)((location.z - beginZ) / resolution);

        // Splits the count around the center sample, with the extra sample going to the right or
        // bottom when the count is even: width 5 gives left 2 and right 2, width 4 gives left 1
        // and right 2.
        int left = width%2 != 0 ? width >> 1 : (width >> 1) - 1;
        int right = width - left - 1;
        int top = height%2 != 0 ? height >> 1 : (height >> 1) - 1;
        int bottom = height - top - 1;

        // Clamping to the grid can shrink the patch: at columnIndex 0 with width 5 the range is 0
        // to 2, so width is rewritten to 3 for the caller.
        int columnMin = Mathf.Max(0, columnIndex - left);
        int columnMax = Mathf.Min(resolutionX - 1, columnIndex + right);
        int rowMin = Mathf.Max(0, rowIndex - top);
        int rowMax = Mathf.Min(resolutionZ - 1, rowIndex + bottom);

        //width & height are reset otherwise it can't struct 2d array
        width = columnMax - columnMin + 1;
        height = rowMax - rowMin + 1;

        //struct verts
        int count = 0;  //debug
        int size = 0;   //debug
        // The outer loop walks x and the inner loop walks z, so a vertex lands at index (x -
        // columnMin) * height + (z - rowMin).
        for (int row = columnMin; row <= columnMax; row++)
        {
            size = 0; //debug
            for (int column = rowMin; column <= rowMax; column++)
            {
                verts.Add(data[row, column]);
                size++; //debug
            }
            count++; //debug
        }
    }

    private Vector3 GetSampleLerp(Vector2 resolution)
    {
        float x = resolution.x;
        float y = resolution.y;
        Vector3 result = Vector3.zero;

        // Takes grid coordinates; anything below 0, or at or beyond xRes or zRes, returns
        // Vector3.zero.
        if ((x < 0) || (y < 0) || (x >= header.xRes) || (y >= header.zRes))
        {
            return result;
        }

        int left = (int)x;
        int bottom = (int)y;

        // Exact grid points return the stored vertex as is. Otherwise the four neighbours are
        // weighted: fractions 0.25 and 0.5 give 0.375, 0.375, 0.125 and 0.125 for left-bottom,
        // left-top, right-bottom and right-top.
        if ((left < x) || (bottom < y))
        {
            //lerp          
            float lerpX = x - left;
            float lerpY = y - bottom;
            int right = left + 1;
            int top = bottom + 1;

            float leftBottom = (1 - lerpX) * (1 - lerpY);
            float leftTop = (1 - lerpX) * lerpY;
            float rightBottom = lerpX * (1 - lerpY);
            float rightTop = lerpX * lerpY;

            float h00 = this.GetHeight(left, bottom);
            float h01 = this.GetHeight(left, top);
            float h10 = this.GetHeight(right, bottom);
            float h11 = this.GetHeight(right, top);

            float height = h00 * leftBottom + h01 * leftTop + h10 * rightBottom + h11 * rightTop;
            float offsetX = x * header.resScale + header.beginx;
            float offsetZ = y * header.resScale + header.beginz;

            result = new Vector3(offsetX, height, offsetZ);
        }
        else
        {
            result = data[left, bottom];
        }

        return result;
    }

    public void GetNeighborVerts(Vector3 location, float width, float height, out int w, out int h, List<Vector3> verts)
    {
        w = h = 0;

        sColumn.Clear();
        sRow.Clear();

        if (verts == null)
        {
            return;
        }

        verts.Clear();
        if (data == null)
        {
            IcLog.LogError(DataNull);
            return;
        }

        if (Mathf.Approximately(width, 0) || Mathf.Approximately(height, 0))
        {
            return;
        }

        float beginX = header.beginx;
        float beginZ = header.beginz;
        float boundX = header.boundx;
        float boundZ = header.boundz;
        if ((location.x < beginX) || (location.z < beginZ) || (location.x > boundX + beginX) || (location.z > boundZ + beginZ))
        {
            return;
        }

        // Width and height are world units here; lb to rb and ub to bb are the clamped patch edges
        // in grid units along x and z.
        float resolution = 1 / header.resScale;
        float lb = Mathf.Max(location.x - 0.5f * width - beginX, 0) * resolution;
        float rb = Mathf.Min(location.x + 0.5f * width - beginX, boundX) * resolution;
        float ub = Mathf.Max(location.z - 0.5f * height - beginZ, 0) * resolution;
        float bb = Mathf.Min(location.z + 0.5f * height - beginZ, boundZ) * resolution;

        int clb = Mathf.CeilToInt(lb);
        int lbb = Mathf.FloorToInt(rb);
        int cub = Mathf.CeilToInt(ub);
        int bub = Mathf.FloorToInt(bb);
        int w2 = Mathf.CeilToInt(width * resolution) + 2;
        int h2 = Mathf.CeilToInt(height * resolution) + 2;

        // Each axis list holds the exact start edge, then every whole grid line strictly inside,
        // then the exact end edge. With resScale 0.5, beginX 0, location.x 3.3 and width 2, lb is
        // 4.6 and rb is 8.6, so the list is 4.6, 5, 6, 7, 8, 8.6.
        sColumn.Add(lb);
        if ((lb < clb) && (clb < rb))
        {
            sColumn.Add(clb);
        }
        if (clb < lbb)
        {
            // When rb is itself a whole number, stopping one short keeps it from being added
            // twice, because rb is appended after the loop.
            int k = (lbb < rb) ? lbb : lbb - 1;
            for (int i = clb + 1; i <= k; i++)
            {
                sColumn.Add(i);
            }
        }
        sColumn.Add(rb);

        sRow.Add(ub);
        if ((ub < cub) && (cub < bb))
        {
            sRow.Add(cub);
        }
        if (cub < bub)
        {
            int k = (bub < bb) ? bub : bub - 1;
            for (int i = cub + 1; i <= k; i++)
            {
                sRow.Add(i);
            }
        }
        sRow.Add(bb);

        int sizeRow = sRow.size;
        int sizeColumn = sColumn.size;
        
        //build
        for (int i = 0; i < sizeRow; i++)
        {
            for (int j = 0; j < sizeColumn; j++)
            {
                //顶点和编辑器是不一致的,所以偏移*header.resScale
                Vector3 sample = GetSampleLerp(new Vector2(sColumn.buffer[j], sRow.buffer[i]));
                //与角色高度超过一个值时 设置为角色高度
                if (Mathf.Abs(sample.y - location.y) > mutation)
                {
                    sample.y = location.y;
                }
                verts.Add(sample);
                
            }
        }

        w = sizeColumn;
        h = sizeRow;
    }

    public void GetNeighborVerts(Vector3 location, Vector3 forward, float width, float height, out int w, out int h, List<Vector3> verts)
    {
        w = h = 0;
        allVerts.Clear();

        if (verts == null)
        {
            return;
        }

        verts.Clear();
        // A forward vector with no horizontal part gives no direction to turn the rectangle, so
        // the list stays empty.
        if (Mathf.Approximately(forward.x, 0f) && Mathf.Approximately(forward.z, 0f))
        {
            return;
        }

        if (data == null)
        {
            IcLog.LogError(DataNull);
            return;
        }

        if (Mathf.Approximately(width, 0) || Mathf.Approximately(height, 0))
        {
            return;
        }

        float beginX = header.beginx;
        float beginZ = header.beginz;
        float boundX = header.boundx;
        float boundZ = header.boundz;
        if ((location.x < beginX) || (location.z < beginZ) || (location.x > boundX + beginX) || (location.z > boundZ + beginZ))
        {
            IcLog.LogError(OutOfRange);
            return;
        }

        forward.y = 0f;
        forward.Normalize();
        
        // row is forward turned -90 degrees about y, which points to its left: forward (0, 0, 1)
        // gives row (-1, 0). The start corner lies half a width along row and half a height behind
        // the center.
        Vector3 midDir = Quaternion.Euler(0, -90, 0) * forward;
        Vector2 row = new Vector2(midDir.x, midDir.z);
        Vector2 column = new Vector2(forward.x, forward.z);
        Vector2 center = new Vector2(location.x, location.z);
        Vector2 rightBottom = center + 0.5f * width * row;
        Vector2 leftBottom = rightBottom - 0.5f * height * column;

        float resolution = header.resScale;
        float resolutionInvert = 1 / header.resScale;
        int w2 = Mathf.CeilToInt(width * resolutionInvert) + 1;
        int h2 = Mathf.CeilToInt(height * resolutionInvert) + 1;

        //get 2d width vertex
        Vector2 v1 = leftBottom;
        float currentRow = width;
        allVerts.Add(v1);
        // The first line steps against row by resScale and cuts the last step short so it ends
        // exactly at the far side: width 1.2 with resScale 0.5 takes steps 0.5, 0.5 and 0.2,
        // giving four points.
        while (currentRow > 0)
        {
            float r = resolution;
            if (currentRow < resolution)
            {
                r = currentRow;
            }
            v1 -= r * row;
            currentRow -= r;

            allVerts.Add(v1);
        }

        //width count
        int allCount = allVerts.size;
        float currentColumn = height;
        while (currentColumn > 0)
        {
            float r = resolution;
            if (currentColumn < resolution)
            {
                r = currentColumn;
            }
            // Each pass offsets the first row by the distance covered so far, including this
            // step, so a short final step lands exactly on the far edge.
            for (int index = 0; index < allCount; index++)
            {
                Vector2 v2 = (allVerts.buffer[index]);
                v2 += (height - currentColumn + r) * column; 

                allVerts.Add(v2);
            }
            currentColumn -= r;
        }

        //height count
        int heightCount = allVerts.size / (allCount);
        for (int i = 0; i < heightCount; i++)
        {
            for (int j = 0; j < allCount; j++)
            {
                Vector2 v3 = (allVerts.buffer[i * allCount + j]);
                // World points are converted back to grid coordinates for sampling; points off the
                // grid come back as Vector3.zero before the height check.
                Vector3 f2 = GetSampleLerp(new Vector2((v3.x - beginX) / resolution, (v3.y - beginZ) / resolution));
                if (Mathf.Abs(f2.y - location.y) > mutation)
                {
                    f2.y = location.y;
                }
                verts.Add(f2);
            }
            
        }

        w = allCount;
        h = heightCount;
    }
}
