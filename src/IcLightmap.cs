/*
 * Holds a scene's baked lightmap textures, global render settings and camera parameters, so they
 * can be captured from the running scene and applied again later. SetLightmapData splits
 * LightmapData entries into separate near and far texture lists. GetLightmapData sorts both lists
 * by name and rebuilds entries that pair them by index. CacheRenderSettings copies the global
 * RenderSettings into the serializable cache and marks it as cached, which SetRenderSettings
 * requires before it writes them back. The camera pair does the same for clip planes and
 * background colour, and optionally for pose and field of view.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 保存场景中的烘培信息和摄像机参数
/// </summary>
public class IcLightmap : MonoBehaviour
{
    public LightmapsMode mode = LightmapsMode.Dual;

    /// <summary>
    /// SetLightmapData only appends to these lists, and nothing in this class clears them, so each
    /// call adds to what is already stored.
    /// </summary>
    public List<Texture2D> nearList = new List<Texture2D>();

    public List<Texture2D> farList = new List<Texture2D>();

    #region 保存的烘培场景数据
    public SceneRenderSettingsCache setting = new SceneRenderSettingsCache();
    #endregion

    #region 保存的烘培场景摄像机数据
    public float nearClipPlane = (float)0.30;
    public float farClipPlane = 100.0f;
    public Color backgroundColor = new Color32(49, 77, 121, 5);
    public float camFov = 45;
    public Vector3 camPos = Vector3.zero;
    public Quaternion camRotation = Quaternion.identity;
    #endregion

    /// <summary>
    /// A null or empty array changes nothing. Null entries are skipped, and a null near or far
    /// texture is skipped on its own, so the two lists can end up with different lengths and lose
    /// their original index pairing.
    /// </summary>
    public void SetLightmapData(LightmapData[] data)
    {
        if (data == null || data.Length < 1) 
        {
            return;
        }
        for (int i = 0; i < data.Length; ++i)
        {
            LightmapData lm = data[i];
            if (lm == null) continue;
            if (lm.lightmapNear != null)
            {
                nearList.Add(lm.lightmapNear);
            }
            if (lm.lightmapFar != null)
            {
                farList.Add(lm.lightmapFar);
            }
        }
    }

    public LightmapData[] GetLightmapData()
    {
        LightmapData[] data = null;
        // The result length is the longer list. With 3 near and 2 far textures it has 3 entries,
        // and the third has only lightmapNear set.
        int count = (nearList.Count > farList.Count) ? nearList.Count : farList.Count;
        if (count > 0)
        {
            // Both lists are sorted in place by texture name, so near and far textures are paired
            // by sorted order, not by input order. If both lists are empty the method returns
            // null.
            nearList.Sort(CompareLm);
            farList.Sort(CompareLm);
            data = new LightmapData[count];
            for (int i = 0; i < count; ++i)
            {
                data[i] = new LightmapData();
                if (i < farList.Count)
                {
                    data[i].lightmapFar = farList[i];
                }
                if (i < nearList.Count)
                {
                    data[i].lightmapNear = nearList[i];
                }
            }
        }
        return data;
    }

    //升序比较  ascending compare
    private static int CompareLm(Texture2D obj1, Texture2D obj2)
    {
        // Null textures sort before named ones. Two non-null textures are ordered by name with
        // string.Compare.
        if (obj1 == null && obj2 == null)
        {
            return 0;
        }
        else if (obj1 == null)
        {
            return -1;
        }
        else if (obj2 == null)
        {
            return 1;
        }
        else
        {
            return string.Compare(obj1.name, obj2.name);
        }
    }

    /// <summary>
    /// SetRenderSettings applies nothing until this method has set IsCached.
    /// </summary>
    public void CacheRenderSettings()
    {
        setting.fog = RenderSettings.fog;
        setting.fogColor = RenderSettings.fogColor;
        setting.fogMode = RenderSettings.fogMode;
        setting.fogDensity = RenderSettings.fogDensity;
        setting.fogStartDistance = RenderSettings.fogStartDistance;
        setting.fogEndDistance = RenderSettings.fogEndDistance;
        setting.ambientLight = RenderSettings.ambientLight;
        setting.haloStrength = RenderSettings.haloStrength;
        setting.flareStrength = RenderSettings.flareStrength;
        setting.IsCached = true;
    }

    public void SetRenderSettings()
    {
        if (setting != null && setting.IsCached) // 生成场景信息 后 进行设置
        {
            // Fog is enabled only when the cached fog flag and IcSystemConfig.Fog are both true.
            RenderSettings.fog = setting.fog && IcSystemConfig.Fog;
            RenderSettings.fogColor = setting.fogColor;
            RenderSettings.fogMode = setting.fogMode;
            RenderSettings.fogDensity = setting.fogDensity;
            RenderSettings.fogStartDistance = setting.fogStartDistance;
            RenderSettings.fogEndDistance = setting.fogEndDistance;
            RenderSettings.ambientLight = setting.ambientLight;
            RenderSettings.haloStrength = setting.haloStrength;
            RenderSettings.flareStrength = setting.flareStrength;
        }
    }

    /// <summary>
    /// A null camera is ignored and the stored values stay as they were.
    /// </summary>
    public void CacheCameraSettings(Camera c)
    {
        if (c != null)
        {
            nearClipPlane = c.nearClipPlane;
            farClipPlane = c.farClipPlane;
            backgroundColor = c.backgroundColor;
            Transform t = c.transform;
            camPos = t.position;
            camRotation = t.rotation;
            camFov = c.fieldOfView;
        }
    }

    /// <summary>
    /// By default only the clip planes and background colour are applied. copyAll also restores
    /// position, rotation and field of view.
    /// </summary>
    public void SetCameraSettings(Camera c, bool copyAll = false)
    {
        if (c != null)
        {
            c.nearClipPlane = nearClipPlane;
            c.farClipPlane = farClipPlane;
            c.backgroundColor = backgroundColor;
            if (copyAll)
            {
                Transform t = c.transform;
                t.position = camPos;
                t.rotation = camRotation;
                c.fieldOfView = camFov;
            }
        }
    }
}

/// <summary>
/// Scene render settings struct.
/// </summary>
[System.Serializable]
public class SceneRenderSettingsCache
{
    public bool fog;
    public Color fogColor;
    public FogMode fogMode;
    public float fogDensity;
    public float fogStartDistance;
    public float fogEndDistance;
    public Color ambientLight;
    public float haloStrength;
    public float flareStrength;
    /// <summary>
    /// IsCached is false until CacheRenderSettings sets it.
    /// </summary>
    public bool IsCached;
}
