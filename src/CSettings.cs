/*
 * Snapshots and restores the scene's lightmaps, fog, ambient, halo and flare settings plus one
 * camera's clip planes and background color, and with copyAll also its position, rotation and
 * field of view. Cache reads the live Unity state into the fields and marks the render cache as
 * filled. Apply writes the fields back to the same globals and camera. A null camera skips only
 * the camera part.
 */
using UnityEngine;

public class CSettings
{
    /// <summary>
    /// These defaults are what Apply with copyAll uses when the last Cache ran without copyAll or
    /// with a null camera, since neither case touches these three.
    /// </summary>
    public float camFov = 45.0f;
    public Vector3 camPos = Vector3.zero;
    public Quaternion camRotation = Quaternion.identity;

    public LightmapsMode lightmapsMode;
    public LightmapData[] lightmapDatas;

    public SceneRenderSettingsCache renderSettingCache;

    public float nearClipPlane;

    public float farClipPlane;

    public Color backgroundColor;

    public CSettings()
    {
        renderSettingCache = new SceneRenderSettingsCache();
    }

    public void Cache(Camera cam, bool copyAll)
    {
        lightmapsMode = LightmapSettings.lightmapsMode;
        lightmapDatas = LightmapSettings.lightmaps;

        renderSettingCache.fog = RenderSettings.fog;
        renderSettingCache.fogColor = RenderSettings.fogColor;
        renderSettingCache.fogMode = RenderSettings.fogMode;
        renderSettingCache.fogDensity = RenderSettings.fogDensity;
        renderSettingCache.fogStartDistance = RenderSettings.fogStartDistance;
        renderSettingCache.fogEndDistance = RenderSettings.fogEndDistance;
        renderSettingCache.ambientLight = RenderSettings.ambientLight;
        renderSettingCache.haloStrength = RenderSettings.haloStrength;
        renderSettingCache.flareStrength = RenderSettings.flareStrength;
        // Apply checks this flag before restoring the render settings.
        renderSettingCache.IsCached = true;

        if (cam != null)
        {
            nearClipPlane = cam.nearClipPlane;
            farClipPlane = cam.farClipPlane;
            backgroundColor = cam.backgroundColor;

            if (copyAll)
            {
                Transform mCamTransform = cam.transform;

                camPos = mCamTransform.transform.position;

                camRotation = mCamTransform.rotation;
                camFov = cam.fieldOfView;
            }
        }
    }

    public void Apply(Camera cam, bool copyAll)
    {
        // Lightmap state is written back without checking IsCached, so Cache must have run first
        // for these to hold real values.
        LightmapSettings.lightmapsMode = lightmapsMode;
        LightmapSettings.lightmaps = lightmapDatas;

        if (renderSettingCache.IsCached)
        {
            // Fog is turned back on only if it was on when cached and IcSystemConfig.Fog is also
            // true; for example, cached fog true with the config off restores fog as off.
            RenderSettings.fog = renderSettingCache.fog && IcSystemConfig.Fog;
            RenderSettings.fogColor = renderSettingCache.fogColor;
            RenderSettings.fogMode = renderSettingCache.fogMode;
            RenderSettings.fogDensity = renderSettingCache.fogDensity;
            RenderSettings.fogStartDistance = renderSettingCache.fogStartDistance;
            RenderSettings.fogEndDistance = renderSettingCache.fogEndDistance;
            RenderSettings.ambientLight = renderSettingCache.ambientLight;
            RenderSettings.haloStrength = renderSettingCache.haloStrength;
            RenderSettings.flareStrength = renderSettingCache.flareStrength;
        }

        if (cam != null)
        {
            cam.nearClipPlane = nearClipPlane;
            cam.farClipPlane = farClipPlane;
            cam.backgroundColor = backgroundColor;

            if (copyAll)
            {
                Transform mCamTransform = cam.transform;
                mCamTransform.position = camPos;
                mCamTransform.rotation = camRotation;
                cam.fieldOfView = camFov;
            }
        }
    }
}
