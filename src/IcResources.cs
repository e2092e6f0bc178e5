/*
 * Component that supplies UI and game assets. Atlases and fonts are cached by full path after
 * their first load. Paths under "Assets/Resources/" go through Resources.Load, and others through
 * the resource manager from CGameWorld. ProcessUIWidget rebinds sprites, labels and popup lists in
 * a UI object to the atlases and fonts named by its IcAssetBundle. The typed getters all use the
 * generic Load, which calls the manager's synchronous load.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcResources : MonoBehaviour
{
    public UnityEngine.Object WeaponTrailPrefab;
    public LayerMask BlobShadowIgnoreLayers;
    public Light FightRoleLight;

    /// <summary>
    /// Keyed by full path, e.g. "Assets/AssetResources/ui/common". Only non-null results are
    /// stored, so a missing atlas is looked up again on every request.
    /// </summary>
    private Dictionary<string, UIAtlas> m_atlas = new Dictionary<string, UIAtlas>();
    private Dictionary<string, UIFont> m_font = new Dictionary<string, UIFont>();
    private Dictionary<string, UnityEngine.Object> uiPrefabs = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// Registers the rich-text prefab and the item atlas prefab under fixed keys that GetUIPrefab
    /// reads; a prefab that fails to load is left out.
    /// </summary>
    void Start()
    {
        Object richText = Resources.Load("ui/control/richtext");
        if (richText != null)
        {
            uiPrefabs.Add("IcRichText", richText);
        }
        Object icrichImageItemAtlas = Resources.Load("ui/control/Item Atlas", typeof(GameObject));
        if (icrichImageItemAtlas != null)
        {
            uiPrefabs.Add("Item Atlas", icrichImageItemAtlas);
        }
    }

    private void ChangedLanguage(LanguageCode code)
    {
        if (code == LanguageCode.ZH)
        {
        }
    }

    /// <summary>
    /// Adds the prefix "Assets/AssetResources/", so "ui/common" becomes
    /// "Assets/AssetResources/ui/common" as the cache key.
    /// </summary>
    public UIAtlas GetAtlas(string relativePath)
    {
        return this.GetAtlasWithFullPath("Assets/AssetResources/" + relativePath);
    }

    public void ClearAtlas()
    {
        m_atlas.Clear();
    }

    /// <summary>
    /// Cache keys are full paths, so the argument must take that form to remove an entry.
    /// </summary>
    public void RemoveAtlas(string relativePath)
    {
        m_atlas.Remove(relativePath);
    }

    public UIFont GetFont(string relativePath)
    {
        return this.GetFontWithFullPath("Assets/AssetResources/" + relativePath);
    }

    private UIAtlas GetAtlasWithFullPath(string path)
    {
        UIAtlas atlas = null;
        if (string.IsNullOrEmpty(path))
        {
            return atlas;
        }
        m_atlas.TryGetValue(path, out atlas);
        if (atlas == null)
        {
            GameObject go = LoadWithFullPath(path);
            if (go != null)
            {
                atlas = go.GetComponent<UIAtlas>();
                if (atlas != null)
                {
                    m_atlas.Add(path, atlas);
                }
            }
        }
        return atlas;
    }

    private UIFont GetFontWithFullPath(string path)
    {
        UIFont font = null;
        if (string.IsNullOrEmpty(path))
        {
            return font;
        }
        m_font.TryGetValue(path, out font);
        if (font == null)
        {
            GameObject go = LoadWithFullPath(path);
            if (go != null)
            {
                font = go.GetComponent<UIFont>();
                if (font != null)
                {
                    m_font.Add(path, font);
                }
            }
        }
        return font;
    }

    /// <summary>
    /// A leading "Assets/Resources/" is cut off and the rest goes to Resources.Load. Otherwise
    /// "Assets/AssetResources" is removed without its trailing slash, so
    /// "Assets/AssetResources/ui/common" gives "/ui/common" for the manager.
    /// </summary>
    private GameObject LoadWithFullPath(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        GameObject go = null;
         
        string prefabPath = "Assets/Resources/";

        
        if (path.StartsWith(prefabPath))
        {
            int start = prefabPath.Length;
            string relativePath = path.Substring(start);
            go = Resources.Load(relativePath, typeof(GameObject)) as GameObject;
        }
        else if (CGameWorld.GetResourceManager().IsLoadAssetBundle())
        {
            string relativePath = path.Replace("Assets/AssetResources", string.Empty);
            long loadId = 0;
            go = CGameWorld.GetResourceManager().LoadSync(relativePath, typeof(GameObject),out loadId) as GameObject;
            // The manager entry is queued for removal at once; the object stays referenced only by
            // the caller and the caches here.
            CGameWorld.GetResourceManager().RemoveLoadedResource(loadId);
        }
        return go;
    }

    public UnityEngine.Object GetUIPrefab(string typeName)
    {
        if (string.IsNullOrEmpty(typeName))
        {
            return null;
        }
        UnityEngine.Object go = null;
        uiPrefabs.TryGetValue(typeName, out go);

        return go;
    }

    /// <summary>
    /// Looks up the object's IcAssetBundle and passes both to the instance from CGameWorld, which
    /// need not be this one.
    /// </summary>
    public void ProcessUIWidget(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        IcAssetBundle setting = go.GetComponent<IcAssetBundle>();
        if (setting == null)
        {
            IcLog.LogWarning(string.Format("IcAssetBundle not found at {0}",go.name));
            return;
        }
        CGameWorld.GetResources().ProcessUIWidget(go, setting);
    }

    public void ProcessUIWidget(GameObject go, IcAssetBundle setting)
    {
        if (go == null || setting == null)
        {
            return;
        }
        // The true argument includes inactive children.
        UIWidget[] widgetList = go.GetComponentsInChildren<UIWidget>(true);
        if (widgetList != null && widgetList.Length > 0)
        {
            for (int i = 0; i < widgetList.Length; i++)
            {
                UIWidget w = widgetList[i];
                ProcessUIWidget(w, setting, go.name);
            }
        }

        UIPopupList[] popupList = go.GetComponentsInChildren<UIPopupList>(true);
        if (popupList != null && popupList.Length > 0)
        {
            for (int i=0;i<popupList.Length;i++)
            {
                UIPopupList pop = popupList[i];
                ProcessUIPopupList(pop,setting,go.name);
            }
        }
    }

    /// <summary>
    /// A sprite gets the atlas recorded for it, and the atlas is assigned even when it is null
    /// after the warning. Labels are rebound only if they already have a font. An empty recorded
    /// path leaves the widget unchanged.
    /// </summary>
    private void ProcessUIWidget(UIWidget w, IcAssetBundle setting,string logUIName)
    {
        if (w == null || setting == null)
        {
            return;
        }
        UISprite sp = w as UISprite;
        if (sp != null)
        {
            string path = setting.GetSripteAtlas(sp);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            UIAtlas atlas = GetAtlasWithFullPath(path);
            if (atlas == null)
            {
                IcLog.LogWarning(string.Format("UIAtlas {0} not found, uiName={1}.",path,logUIName));
            }
            sp.atlas = atlas;
            return;
        }
        UILabel lb = w as UILabel;
        if (lb != null)
        {
            UIFont f = lb.font;
            if (f != null)
            {
                string path = setting.GetLabelFont(lb);
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }
                UIFont font = GetFontWithFullPath(path);
                if (font == null)
                {
                    IcLog.LogWarning(string.Format("UIFont {0} not found, uiName={1}.", path, logUIName));
                }
                lb.font = font;
            }
            return;
        }
    }

    /// <summary>
    /// Atlas and font are each replaced only when their recorded path is not empty; a failed lookup
    /// still assigns null after logging.
    /// </summary>
    private void ProcessUIPopupList(UIPopupList popup, IcAssetBundle setting, string logUIName)
    {
        if (popup != null)
        {
            PopupData data = setting.GetPopupData(popup);
            if (object.Equals(popup, PopupData.Default) == false)
            {
                string path = data.atlas;
                if (string.IsNullOrEmpty(path) == false)
                {
                    UIAtlas atlas = GetAtlasWithFullPath(path);
                    if (atlas == null)
                    {
                        IcLog.LogWarning(string.Format("UIAtlas {0} not found, uiName={1}.", path, logUIName));
                    }
                    popup.atlas = atlas;
                }
                path = data.font;
                if (string.IsNullOrEmpty(path) == false)
                {
                    UIFont font = GetFontWithFullPath(path);
                    if (font == null)
                    {
                        IcLog.LogWarning(string.Format("UIFont {0} not found, uiName={1}.", path, logUIName));
                    }
                    popup.font = font;
                }
            }
        }
    }

    public UnityEngine.Object GetPrefab(string relativePath)
    {
        return this.Load<UnityEngine.Object>(relativePath, ".prefab");
    }

    public Material GetMaterial(string relativePath)
    {
        return this.Load<Material>(relativePath, ".mat");
    }

    /// <summary>
    /// Tries the .wav extension first; a null result leads to a second call with .mp3.
    /// </summary>
    public AudioClip GetAudioClip(string relativePath)
    {
        AudioClip ac = GetAudioClip(relativePath, ".wav");
        if (ac == null)
        {
            ac = GetAudioClip(relativePath, ".mp3");
        }
        return ac;
    }

    public AudioClip GetAudioClip(string relativePath, string fileExtention)
    {
        return this.Load<AudioClip>(relativePath, fileExtention);
    }

    public Texture2D GetTexture2D(string relativePath, string fileExtention)
    {
        return this.Load<Texture2D>(relativePath, fileExtention);
    }

    public TextAsset GetTxtFile(string relativePath)
    {
        return this.Load<TextAsset>(relativePath, ".txt");
    }

    /// <summary>
    /// JSON and Lua files load as text assets with the .txt extension, as GetTxtFile does.
    /// </summary>
    public TextAsset GetJsonFile(string relativePath)
    {
        return this.Load<TextAsset>(relativePath, ".txt");
    }

    public TextAsset GetLuaFile(string relativePath)
    {
        return this.Load<TextAsset>(relativePath, ".txt");
    }

    public TextAsset GetBinaryFile(string relativePath)
    {
        return this.Load<TextAsset>(relativePath, ".bytes");
    }

    public UnityEngine.RuntimeAnimatorController GetAnimatorController(string relativePath)
    {
        return this.Load<UnityEngine.RuntimeAnimatorController>(relativePath, ".controller");
    }

    /// <summary>
    /// Logs an error and returns null when the text asset is missing; otherwise wraps the asset
    /// together with its path.
    /// </summary>
    public IcCSVFile GetCSVFile(string relativePath)
    {
        IcCSVFile file = null;
        TextAsset txtAsset = this.Load<TextAsset>(relativePath, ".txt");
        if (txtAsset == null)
        {
            IcLog.LogError(string.Format("{0} not found",relativePath));
        }
        else
        {
            file = new IcCSVFile(txtAsset,relativePath);
        }
        return file;
    }

    /// <summary>
    /// Builds the CSV from the text passed in, without loading anything.
    /// </summary>
    public IcCSVFile GetCSVAsset(string szInfo)
    {

        return new IcCSVFile(szInfo);
        
    }

	/// <summary>
	/// The extension argument plays no part in the lookup, which uses only relativePath and T. Text
	/// assets have their manager entry queued for removal at once; other assets stay registered
	/// under their id.
	/// </summary>
	private T Load<T>(string relativePath, string fileExtention) where T : UnityEngine.Object
    {
        T asset = (T)null;
        if (CGameWorld.GetResourceManager().IsLoadAssetBundle())
        {
            long loadId = 0;
			asset = CGameWorld.GetResourceManager().LoadSync(relativePath, typeof(T), out loadId) as T;
            if (asset is TextAsset)
            {
                CGameWorld.GetResourceManager().RemoveLoadedResource(loadId);
            }
        }
        return asset;
    }
}
