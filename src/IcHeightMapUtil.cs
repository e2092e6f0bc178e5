/*
 * Reads a binary height-map grid into an IcHeightMapData, from a stream, a byte array or a file
 * found from a relative name, and computes the combined bounds of visible meshes. Both loaders
 * parse the same layout: a 28-byte header of five floats and two Int32 values, then zRes rows of
 * xRes float heights. Each point's x and z come from the header rather than the file, and any read
 * failure is logged and yields null.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public static class IcHeightMapUtil
{
    /// <summary>
    /// Decodes four bytes with BitConverter in the machine's byte order; if fewer than four remain,
    /// ToSingle throws and the calling loader's catch handles it.
    /// </summary>
    public static float ReadBinaryFloat(BinaryReader br)
    {
        byte[] destination = br.ReadBytes(4);
        return BitConverter.ToSingle(destination, 0);
    }

    /// <summary>
    /// Takes ownership of the stream: after parsing, whether it succeeds or fails, the reader and
    /// the stream are closed, so the caller cannot reuse it.
    /// </summary>
    public static IcHeightMapData LoadDataFromStream(Stream stream)
    {
        if (stream == null)
        {
            return null;
        }

        IcHeightMapData resultData = null;
        BinaryReader br = null;

        try
        {
            br = new BinaryReader(stream);

            resultData = new IcHeightMapData();

            resultData.header.beginx = ReadBinaryFloat(br);
            resultData.header.beginz = ReadBinaryFloat(br);
            resultData.header.boundx = ReadBinaryFloat(br);
            resultData.header.boundz = ReadBinaryFloat(br);
            resultData.header.resScale = ReadBinaryFloat(br);
            resultData.header.xRes = br.ReadInt32();
            resultData.header.zRes = br.ReadInt32();

            float beginx = resultData.header.beginx;
            float beginz = resultData.header.beginz;
            int xRes = resultData.header.xRes;
            int zRes = resultData.header.zRes;
            float resScale = resultData.header.resScale;

            // A zero or negative xRes or zRes makes this allocation or the indexing below throw,
            // which ends in the catch and a null result.
            float[] xArray = new float[xRes];
            float[] zArray = new float[zRes];

            xArray[0] = beginx;
            // The last column is placed at beginx + boundx - edge instead of at (xRes-1)*resScale,
            // so its spacing from the previous column can differ from resScale.
            xArray[xRes - 1] = beginx + resultData.header.boundx - IcHeightMapData.edge;
            zArray[0] = beginz;
            zArray[zRes - 1] = beginz + resultData.header.boundz - IcHeightMapData.edge;

            for (int i = 1; i < xRes - 1; ++i)
            {
                // Interior columns follow the regular grid: with beginx 2 and resScale 0.5, column
                // 3 lies at 3.5.
                xArray[i] = (i) * resScale + beginx;
            }

            for (int j = 1; j < zRes - 1; ++j)
            {
                zArray[j] = (j) * resScale + beginz;
            }

            resultData.data = new Vector3[xRes, zRes];

            // Heights are stored row by row along z, with x varying fastest, so the i-th float of
            // row j becomes data[i, j]; the file needs xRes * zRes floats after the header.
            for (int j = 0; j < zRes; ++j)
            {
                float z = zArray[j];
                for (int i = 0; i < xRes; ++i)
                {
                    float x = xArray[i];
                    float y = ReadBinaryFloat(br);
                    resultData.data[i, j] = new Vector3(x, y, z);
                }
            }
        }
        catch (Exception e)
        {
            IcLog.LogError("Error loading height map: " + e.Message);
            resultData = null;
        }

        if (br != null)
        {
            br.Close();
        }

        stream.Close();
        stream.Dispose();

        return resultData;
    }

    /// <summary>
    /// The MemoryStream is closed by LoadDataFromStream.
    /// </summary>
    public static IcHeightMapData LoadDataFromBytes(byte[] bytes)
    {
        if (bytes == null)
        {
            return null;
        }

        MemoryStream ms = new MemoryStream(bytes);
        return LoadDataFromStream(ms);
    }

    /// <summary>
    /// Adds the "_hm.unity3d" suffix under the AssetBundles folder, so "maps/a" gives
    /// Application.dataPath + "/AssetBundles/maps/a_hm.unity3d". On iPhone the folder is looked for
    /// one level above dataPath.
    /// </summary>
    public static string GetHeightMapPath(string relativePath)
    {
        if (string.IsNullOrEmpty(relativePath))
        {
            return null;
        }

        string heightMapFilename = relativePath + "_hm.unity3d";
        string heightMapFilenameFullPath = Application.dataPath + "/AssetBundles/" + heightMapFilename;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            heightMapFilenameFullPath = Application.dataPath + "/../AssetBundles/" + heightMapFilename;
        }

        return heightMapFilenameFullPath;
    }

    /// <summary>
    /// Parses the same layout as LoadDataFromStream; a missing or unreadable file throws inside the
    /// try and gives null after logging.
    /// </summary>
    public static IcHeightMapData LoadDataFromFile(string relativePath)
    {
        string heightMapPath = GetHeightMapPath(relativePath);

        if (string.IsNullOrEmpty(heightMapPath))
        {
            return null;
        }

        IcHeightMapData resultData = null;
        FileStream fs = null;
        BinaryReader br = null;

        try
        {
            fs = new System.IO.FileStream(heightMapPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            br = new BinaryReader(fs);

            resultData = new IcHeightMapData();

            resultData.header.beginx = ReadBinaryFloat(br);
            resultData.header.beginz = ReadBinaryFloat(br);
            resultData.header.boundx = ReadBinaryFloat(br);
            resultData.header.boundz = ReadBinaryFloat(br);
            resultData.header.resScale = ReadBinaryFloat(br);
            resultData.header.xRes = br.ReadInt32();
            resultData.header.zRes = br.ReadInt32();

            float beginx = resultData.header.beginx;
            float beginz = resultData.header.beginz;
            int xRes = resultData.header.xRes;
            int zRes = resultData.header.zRes;
            float resScale = resultData.header.resScale;

            float[] xArray = new float[xRes];
            float[] zArray = new float[zRes];

            xArray[0] = beginx;
            xArray[xRes - 1] = beginx + resultData.header.boundx - IcHeightMapData.edge;
            zArray[0] = beginz;
            zArray[zRes - 1] = beginz + resultData.header.boundz - IcHeightMapData.edge;

            for (int i = 1; i < xRes - 1; ++i)
            {
                xArray[i] = (i) * resScale + beginx;
            }

            for (int j = 1; j < zRes - 1; ++j)
            {
                zArray[j] = (j) * resScale + beginz;
            }

            resultData.data = new Vector3[xRes, zRes];

            for (int j = 0; j < zRes; ++j)
            {
                float z = zArray[j];
                for (int i = 0; i < xRes; ++i)
                {
                    float x = xArray[i];
                    float y = ReadBinaryFloat(br);
                    resultData.data[i, j] = new Vector3(x, y, z);
                }
            }
        }
        catch (Exception e)
        {
            IcLog.LogError("Error loading height map: " + e.Message);
            resultData = null;
        }

        if (br != null)
        {
            br.Close();
        }

        if (fs != null)
        {
            fs.Close();
            fs.Dispose();
        }

        return resultData;
    }

    /// <summary>
    /// Unions the renderer bounds of every active MeshFilter with an enabled renderer on a layer in
    /// mask; with no match it logs and returns a default zero-size Bounds at the origin.
    /// </summary>
    public static Bounds GetSceneBounds(LayerMask mask)
    {
        MeshFilter[] meshes = (UnityEngine.Object.FindObjectsOfType(typeof(MeshFilter))) as MeshFilter[];
        List<MeshFilter> allMesh = new List<MeshFilter>(meshes.Length / 3);
        for (int i = 0; i < meshes.Length; ++i)
        {
            MeshFilter mf = meshes[i];
            // << binds tighter than &, so this tests whether the object's layer bit is set in
            // mask; layer 8 needs bit 256.
            if (mf.renderer != null && mf.renderer.enabled && (1 << mf.gameObject.layer & mask) == 1 << mf.gameObject.layer)
            {
                allMesh.Add(mf);
            }
        }

        Bounds allBounds = new Bounds();
        if (allMesh.Count == 0)
        {
            IcLog.LogError("No mesh detected, bounds of scene can't be calculated! Failed to generate height map!");
            return allBounds;
        }

        // The union is seeded from a real renderer's bounds because encapsulating into the default
        // Bounds would also pull in the origin.
        for (int i = 0; i < allMesh.Count; ++i)
        {
            if (allMesh[i].renderer != null)
            {
                allBounds = allMesh[i].renderer.bounds;
                break;
            }
        }

        for (int i = 0; i < allMesh.Count; ++i)
        {
            if (allMesh[i].renderer != null)
            {
                allBounds.Encapsulate(allMesh[i].renderer.bounds);
            }
        }

        return allBounds;
    }
}
