/*
 * Loads a prefab under a given root and swaps in its lightmap, render and camera settings. The
 * constructor creates an empty named child under the root. Load attaches an IcLoader to that child
 * with the resource path and registers EntityLoaded as the callback, which instantiates the asset
 * under the child and moves the child's hierarchy to the world-map layer. ConfigureMapSettings
 * first caches the main camera's and scene's current state in mapSettings, then applies the
 * IcLightmap found under the child. RestoreMapSettings writes that cache back, so it needs a
 * ConfigureMapSettings call with the same copyAll before it.
 */
using UnityEngine;


public class CAddonMap
{
    public GameObject root;
    public GameObject gameObject
    {
        get;
        private set;
    }
    string resourcePath;
    Camera camera;

    /// <summary>
    /// Set by EntityLoaded as soon as the loader reports back, before the asset is checked, so
    /// IsLoaded is true even when nothing was instantiated.
    /// </summary>
    bool m_bMapLoaded = false;
    CSettings mapSettings = new CSettings();

    public CAddonMap(GameObject go, Camera cam, string goName, string path)
    {
        root = go;
        camera = cam;
        gameObject = CUtil.AddChild(go);
        gameObject.name = goName;
        resourcePath = path;
    }

    public void Load()
    {
        if (gameObject != null)
        {
            IcLoader loader = gameObject.AddComponent<IcLoader>();
            
            loader.SetAssetPath(GetRelativeResourcePath());
            loader.SetLoadedCallback(EntityLoaded);
        }
    }


    string GetRelativeResourcePath()
    {
        return resourcePath;
    }

    string GetEditorResourcePath()
    {
        string addonName = GetRelativeResourcePath();
        // For example a path "town" becomes "Assets/Debug/town.prefab".
        addonName = "Assets/Debug/" + addonName + ".prefab";
        return addonName;
    }

    void SetLightmap(IcLightmap lm)
    {
        if (lm == null)
            return;

        LightmapData[] lmArraries = lm.GetLightmapData();
        if (lmArraries != null)
        {
            // Mode and array are replaced only when the lightmap yields data; otherwise the scene
            // keeps its current lightmaps.
            LightmapSettings.lightmapsMode = lm.mode;
            LightmapSettings.lightmaps = lmArraries;
        }
    }


    public bool IsLoaded()
    {
        return m_bMapLoaded;
    }

    void EntityLoaded(Object asset)
    {
        m_bMapLoaded = true;

        if (asset == null)
            return;

        if (gameObject == null)
            return;

        GameObject go = Object.Instantiate(asset) as GameObject;

        
        if (go == null)
            return;


        
        CUtil.AddChild(gameObject.transform, go.transform, true);
        CUtil.SetLayerRecursively(gameObject, CUtil.WorldMapLayer_0_31);
        if (string.Compare(resourcePath, IcConfig.PathWorldMap) == 0)
        {
            IcWorldMap.instance.gameObject.SetActive(false);
        }
        else if (string.Compare(resourcePath, IcConfig.PathArenaTower) == 0)
        {
            IcArenaTower.Instance.gameObject.SetActive(false);
        }
    }

    public void ConfigureMapSettings(bool copyAll = false)
    {
        mapSettings.Cache(CGameWorld.GetCameraManager().mainCamera, copyAll);

        IcLightmap lm = gameObject.GetComponentInChildren<IcLightmap>();
        if (lm != null)
        {
            SetLightmap(lm);
            lm.SetRenderSettings();
            lm.SetCameraSettings(camera, copyAll);
        }
    }

    public void RestoreMapSettings(bool copyAll = false)
    {
        mapSettings.Apply(CGameWorld.GetCameraManager().mainCamera, copyAll);
    }

}
