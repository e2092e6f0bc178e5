/*
 * Loads one asset bundle and takes one named asset from it, or keeps the whole bundle for a level.
 * Load starts an asynchronous fetch from the AssetBundles folder under the data path, and the
 * owner must then call OnUpdate each frame until IsFailed or IsSucceed turns true. The fetch goes
 * through WWW, or through a worker thread that reads raw bytes when g_bUseThreadToDownload is set.
 * LoadSync instead reads a bundle from the temporary cache path and returns the asset at once.
 * Both paths finish through SetLoadedResource, which stores the asset and records the end time.
 */
using UnityEngine;
using System;
using System.Net;
using System.IO;
using System.Threading;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;



public class IcResourceLoader
{
    /// <summary>
    /// Terminal flags; once either is true, OnUpdate does nothing more.
    /// </summary>
    private bool m_failed ;
    private bool m_succeed ;
    private string m_relativePath ;
    private Uri m_fileUri ;
    private string m_assetName ;
    private WWW m_www ;
    /// <summary>
    /// True for level loaders, which keep their bundle and succeed without taking an asset from it.
    /// </summary>
    private bool m_bLevelLoader = false;
    /// <summary>
    /// Set by the worker thread when LoadFile ends, with or without an error, and read on the main
    /// thread by LoopLoadBytes.
    /// </summary>
    private bool m_bBytesLoaded = false;
    private byte[] m_loadedBytes ;
    private AssetBundleCreateRequest m_asyncCreateRequest ;
    private AssetBundleRequest m_asyncRequest ;
    private AssetBundle m_bundleCache ;
    private UnityEngine.Object m_loadedResource ;
    /// <summary>
    /// Static and initially false, so loaders use WWW unless it is changed; it also selects which
    /// polling steps OnUpdate runs.
    /// </summary>
    private static bool g_bUseThreadToDownload = false;

	/// <summary>
	/// Assigned by the owning manager; the loader never sets it.
	/// </summary>
	public Int64 Id { get; set;}
	/// <summary>
	/// Game time of the latest request, which the manager refreshes when a cached loader is asked
	/// for again. The two load times use real time, so their difference ignores time scale.
	/// </summary>
	public float m_requestTime = 0.0f;
    public float m_loadStartTime = 0.0f;
    public float m_loadEndTime = 0.0f;

	/// <summary>
	/// Returns false, with nothing started, for an empty path or a Uri that cannot be built. True
	/// only means the fetch has begun, and completion must be polled through OnUpdate.
	/// </summary>
	public bool Load(string relativePath,bool bLevelLoader)
    {
        if (string.IsNullOrEmpty(relativePath))
        {
            return false;
        }
        m_bLevelLoader = bLevelLoader;
        m_loadStartTime = Time.realtimeSinceStartup;
        m_requestTime = Time.time;
        m_relativePath = relativePath;

        m_fileUri = GetFileUri(m_relativePath);
        // The asset name is the last path segment, e.g. "ui/login" gives "login", and it must
        // match an asset name inside the bundle.
        m_assetName = GetAssetName(m_relativePath);
        if (m_fileUri == null)
        {
            IcLog.LogWarning(string.Format("Load {0} failed.",relativePath));
            return false;
        }
        if (g_bUseThreadToDownload)
        {
            Thread t = new Thread(LoadFile);
            t.Start();
        }
        else
        {
	        m_www = new WWW(m_fileUri.ToString());
        }
        return true;
    }

    /// <summary>
    /// Reads the whole file into memory and builds the bundle synchronously; any exception,
    /// including a missing file, is swallowed and yields null.
    /// </summary>
    public AssetBundle LadABSync(string fullPath)
    {
        AssetBundle bundle = null;
        try
        {
            FileStream fs = new FileStream(fullPath, FileMode.Open);
            long len = fs.Length;
            byte[] data = new byte[len];
            fs.Read(data, 0, (int)len);
            fs.Close();
            bundle = AssetBundle.CreateFromMemoryImmediate(data);
            fs.Dispose();
        }
        catch(Exception)
        {
        }
        return bundle; 
    }

    //sync loadres
	public UnityEngine.Object LoadSync(string relativePath, System.Type type)
    {
        if (string.IsNullOrEmpty(relativePath))
        {
            return null;
        }
        m_loadStartTime = Time.realtimeSinceStartup;
        m_requestTime = Time.time;
        m_relativePath = relativePath;

        m_fileUri = GetTemporaryUri(m_relativePath);

        m_assetName = GetAssetName(m_relativePath);
        if (m_fileUri == null)
        {
            IcLog.LogWarning(string.Format("Load {0} failed.", relativePath));
            return null;
        }

        string fullpath;
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
			fullpath = m_fileUri.ToString().Replace("file:///", string.Empty);
        }
        else
        {
			fullpath = m_fileUri.ToString().Replace("file://", string.Empty);
        }
		m_bundleCache = LadABSync (fullpath);
		
        UnityEngine.Object retObj = null;
        if (m_bundleCache != null)
        {
            retObj = m_bundleCache.Load(m_assetName, type);
            // Only reached with a bundle; the loader counts as succeeded even when no asset of
            // this name and type is found.
            SetLoadedResource(retObj);
        }
        return retObj;
    }

    /// <summary>
    /// Advances the fetch by one step per call. An exception is logged but sets neither flag, so
    /// the same step runs again on the next call.
    /// </summary>
    public void OnUpdate()
    {
        if (m_failed || m_succeed)
        {
            return;
        }
        try
        {
            if (g_bUseThreadToDownload)
            {
                LoopLoadBytes();
                LoopAssetBundleCreateAsyncRequest();
            }
            else
            {
                LoopWWW();
            }
            LoopAssetBundleAsyncRequest();
        }
        catch (Exception e)
        {
            IcLog.LogWarning(string.Format("catch exception in loading {0}.",m_relativePath));
            IcLog.LogException(e);
        }
    }

	/// <summary>
	/// Runs on a worker thread: a blocking request with a 3000 ms timeout reads the content into
	/// m_loadedBytes with a single Read. Errors are logged, and the done flag is set last in every
	/// case.
	/// </summary>
	private void LoadFile()
    {
        try
        {
            WebRequest r = WebRequest.Create(m_fileUri);
            r.Timeout = 3000;
            WebResponse rp = r.GetResponse();
            int length = (int)rp.ContentLength;
            m_loadedBytes = new byte[length];
            Stream rs = rp.GetResponseStream();
            int len = rs.Read(m_loadedBytes, 0, length);
            if (len != length)
            {
                IcLog.LogWarning(string.Format("loaded lenth inconsistent when load file {0}.",m_relativePath));
            }
        }
        catch (Exception e)
        {
            IcLog.LogError(string.Format("{0}, file={1}.", e, m_relativePath));
        }
        m_bBytesLoaded = true;
    }

    /// <summary>
    /// Starts an asynchronous bundle creation from the bytes on the main thread; clearing
    /// m_loadedBytes makes this happen once.
    /// </summary>
    private void LoopLoadBytes()
    {
        if (!m_failed && m_bBytesLoaded && m_loadedBytes != null)
        {
            m_asyncCreateRequest = AssetBundle.CreateFromMemory(m_loadedBytes);
            m_loadedBytes = null;
        }
    }

    /// <summary>
    /// An empty bundle fails the loader, otherwise the asset is extracted. The request is dropped
    /// either way, so it is handled once.
    /// </summary>
    private void LoopAssetBundleCreateAsyncRequest()
    {
        if (m_failed)
        {
            return;
        }
        if (m_asyncCreateRequest == null)
        {
            return;
        }

		if(m_asyncCreateRequest.isDone)
        {
            m_bundleCache = m_asyncCreateRequest.assetBundle;
            if (!m_bundleCache)
            {
                IcLog.LogWarning(string.Format("assetbundle of asyncCreateRequest is null. when load {0}.",m_relativePath));
                m_failed = true;
            }
            else
            {
                StartLoadAssetBundle();
            }
            m_asyncCreateRequest = null;
        }
    }

    /// <summary>
    /// With loadsync fixed to false, the synchronous branch runs. The asset is loaded as a
    /// GameObject, then as any Object if that gives null, and the loader succeeds with the result.
    /// </summary>
    private void StartLoadAssetBundle()
    {
        if (m_bundleCache != null && m_bundleCache.Contains(m_assetName))
        {
            bool loadsync = false;
            if (loadsync)
            {
                m_asyncRequest = m_bundleCache.LoadAsync(m_assetName, typeof(GameObject));
                if (m_asyncRequest != null)
                {
                }
            }
            else
            {
                UnityEngine.Object asset = m_bundleCache.Load(m_assetName, typeof(GameObject));
                if(asset==null)
                {
                    asset = m_bundleCache.Load(m_assetName,typeof(UnityEngine.Object));
                }
                SetLoadedResource(asset);
            }
        }
        else
        {
            // A missing asset is logged and the loader is marked as failed, so it leaves the
            // loading list.
            IcLog.LogWarning(string.Format("resource {0} not found in {1}.",m_assetName,m_relativePath));
            m_failed = true;
        }
    }

    /// <summary>
    /// When the WWW is done, a missing bundle fails the loader. An asset loader takes its asset
    /// from the bundle, while a level loader succeeds at once and keeps m_bundleCache so the level
    /// can be loaded from it.
    /// </summary>
    private void LoopWWW()
    {
        if (!m_failed && m_www != null && m_www.isDone)
        {
            m_bundleCache = m_www.assetBundle;
            if (!m_bundleCache)
            {
                IcLog.LogWarning(string.Format("WWW.assetBundle is null. ({0})",m_relativePath));
                m_failed = true;
            }
            else if (!m_bLevelLoader)
            {
				StartLoadAssetBundle();
            }
            else
            {
                m_succeed = true;
                m_loadEndTime = Time.realtimeSinceStartup;
            }

        }
    }

    private void LoopAssetBundleAsyncRequest()
    {
        if (!m_failed && m_asyncRequest != null && m_asyncRequest.isDone)
        {
			SetLoadedResource(m_asyncRequest.asset);
        }
    }

    private void Clear()
    {

    }

    /// <summary>
    /// Builds "&lt;dataPath&gt;/AssetBundles/&lt;relativePath&gt;.unity3d"; on iPhone the folder
    /// sits one level above the data path. Returns null after logging if the Uri fails.
    /// </summary>
    private Uri GetFileUri(string relativePath)
    {
        Uri u = null;
        try
        {
			string u2 = string.Format("{0}/AssetBundles/{1}{2}", Application.dataPath,relativePath,".unity3d");
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
				u2 = string.Format("{0}/../AssetBundles/{1}{2}", Application.dataPath,relativePath,".unity3d");
            }
            u = new Uri(u2);
        }
        catch (Exception e)
        {
            IcLog.LogException(e);
        }
        return u;
    }

    /// <summary>
    /// Same layout as GetFileUri, but rooted at the temporary cache path that LoadSync reads from.
    /// </summary>
    private Uri GetTemporaryUri(string relativePath)
    {
        Uri u = null;
        try
        {
			string u2 = string.Format("{0}/{1}{2}", Application.temporaryCachePath, relativePath, ".unity3d");
            u = new Uri(u2);
        }
        catch (Exception e)
        {
            IcLog.LogException(e);
        }
        return u;
    }

    /// <summary>
    /// Keeps everything after the last '/', or the whole string when there is none.
    /// </summary>
    private string GetAssetName(string relativePath)
    {
        string assetName = relativePath;
        int index = assetName.LastIndexOf("/");
        if (index != -1)
        {
            assetName = assetName.Substring(index + 1);
        }
        return assetName;
    }

    public string GetResourcePath()
    {
        return m_relativePath;
    }

    public UnityEngine.Object GetLoadedResource()
    {
        return m_loadedResource;
    }

    public bool IsFailed()
    {
        return m_failed;
    }

    public bool IsSucceed()
    {
        return m_succeed;
    }

    public bool IsLevelLoader()
    {
        return m_bLevelLoader;
    }

    /// <summary>
    /// The manager also calls this for assets found through Resources; any call, even with null,
    /// marks the loader succeeded.
    /// </summary>
    public void SetLoadedResource(UnityEngine.Object asset)
    {
        m_loadedResource = asset;
        m_succeed = true;
        m_loadEndTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Unity's bool conversion treats a destroyed bundle as false. Passing false to Unload keeps
    /// objects already taken from the bundle alive.
    /// </summary>
    public void UnloadAssetBundle(bool unloadAllLoadedObjects)
    {
        if (m_bundleCache)
        {
            m_bundleCache.Unload(unloadAllLoadedObjects);
            m_bundleCache = null;
        }
    }

    /// <summary>
    /// Turns a cache-relative path with an explicit extension into a plain file path. Here only the
    /// Windows editor strips three slashes; the Windows player strips two.
    /// </summary>
    public static string GetFullPath(string relativePath, string fileExt)
    {
        Uri fileUri = GetTemporaryUri(relativePath,fileExt);
        string strFullPath = string.Empty;
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            strFullPath = fileUri.ToString().Replace("file:///", string.Empty);
        }
        else
        {
            strFullPath = fileUri.ToString().Replace("file://", string.Empty);
        }
        return strFullPath;
    }


    public static Uri GetTemporaryUri(string relativePath,string fileExt)
    {
        Uri u = null;
        try
        {
            string u2 = string.Format("{0}/{1}{2}", Application.temporaryCachePath, relativePath,fileExt);
            u = new Uri(u2);
        }
        catch (Exception e)
        {
            IcLog.LogException(e);
        }
       
        return u;
    }

}
