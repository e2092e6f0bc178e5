/*
 * Owns the loaders and hands out numeric ids for them. LoadSync and LoadLevelAsync first reuse any
 * loader with the same path, finished or still loading, and otherwise create one with the next id.
 * Update, called once per frame, polls the loading list and files finished loaders: asset loaders
 * go to m_loadedResource with their bundles unloaded, level loaders to m_loadedLevel. It then
 * applies queued removals and any scheduled unload of unused assets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IcResourceManager
{
    /// <summary>
    /// Starts at 1 so that -1 can mean no loader.
    /// </summary>
    private Int64 m_loadId = 1;
    private Dictionary<long, IcResourceLoader> m_loadedResource = new Dictionary<long, IcResourceLoader>();
    private Dictionary<long, IcResourceLoader> m_loadedLevel = new Dictionary<long, IcResourceLoader>();
    /// <summary>
    /// Loaders still being polled; LoadSync also adds finished loaders here so the next Update
    /// files them.
    /// </summary>
    private List<IcResourceLoader> m_loadingList = new List<IcResourceLoader>();
    private List<long> m_tobeRemove = new List <long>();

    /// <summary>
    /// float.MaxValue means no unload is scheduled.
    /// </summary>
    private float m_unloadUnusedAssetsTime = float.MaxValue;

    private IcRegulator m_unloadUnusedAssetsRegulator = null;
    private bool m_collectGC = false;

    public IcResourceManager()
    {
        m_unloadUnusedAssetsRegulator = new IcRegulator(300f);
    }

    /// <summary>
    /// Returns null with bFailed false both for an unknown id and for a loader still loading. Only
    /// a finished, failed loader sets bFailed.
    /// </summary>
    public UnityEngine.Object GetResource(long loaderId, out bool bFailed)
    {
        UnityEngine.Object res = null;
        bFailed = false;
        IcResourceLoader loader = null;
        m_loadedResource.TryGetValue(loaderId, out loader);
        if (loader != null)
        {
            if (loader.IsFailed())
            {
                bFailed = true;
            }
            else
            {
                res = loader.GetLoadedResource();
            }
        }
        return res;
    }

    /// <summary>
    /// Removal is queued and applied in Update, after LoopLoading.
    /// </summary>
    public void RemoveLoadedResource(long loaderId)
    {
        m_tobeRemove.Add(loaderId);
    }

    /// <summary>
    /// Drops only finished asset loaders; level loaders and the loading list stay. The unload of
    /// unused assets runs half a second later.
    /// </summary>
    public void ClearLoadedResource()
    {
        m_loadedResource.Clear();
        UnloadUnusedAssets();
    }

    private Int64 CreateId()
    {
        return m_loadId++;
    }

	/// <summary>
	/// A reused loader returns what it holds now, which is null while it is still loading. A new
	/// loader tries the cached bundle, then Resources.Load. It is tracked only if one of them
	/// succeeds, but its id is returned either way.
	/// </summary>
	public UnityEngine.Object LoadSync(string relativePath, System.Type type, out long loadId)
    {
        loadId = -1;
        UnityEngine.Object res = null;
        IcResourceLoader loader = Getloader(relativePath, false);
        if (loader != null)
        {
            loader.m_requestTime = Time.time;
            res = loader.GetLoadedResource();
			loadId = loader.Id;
        }
        else
        {
            loader = new IcResourceLoader();
            loader.Id = CreateId();
			loadId = loader.Id;
			res = loader.LoadSync(relativePath, type);
			if (res == null)
			{
				res = Resources.Load(relativePath, type);
				if (res != null)
				{
					loader.SetLoadedResource(res);
				}
			}
            if (res != null)
            {
                m_loadingList.Add(loader);
            }
        }
        return res;
    }

    /// <summary>
    /// Returns the id of the reused or new level loader. When Load refuses the path, the id is
    /// still returned, but the loader is not tracked.
    /// </summary>
    public long LoadLevelAsync(string relativePath)
    {
        long loaderId = -1;
        IcResourceLoader loader = Getloader(relativePath,true);
        if (loader == null)
        {
            loader = new IcResourceLoader();
            loaderId = CreateId();
            loader.Id = loaderId;
            if (loader.Load(relativePath,true))
            {
                m_loadingList.Add(loader);
            }
            else
            {
                IcLog.LogWarning(string.Format("load resource {0} failed.",relativePath));
            }
        }
        else
        {
            loader.m_requestTime = Time.time;
            loaderId = loader.Id;
        }
        return loaderId;
    }

    public void Update()
    {
        LoopLoading();
        LoopToBeRemove();
        LoopUnloadUnusedAssets();
    }

    private void LoopLoading()
    {
        if (m_loadingList != null && m_loadingList.Count > 0)
        {
            // Walks backwards so that RemoveAt does not skip the next entry. Asset loaders unload
            // their bundle with false, keeping the extracted asset; level loaders keep the bundle.
            for (int i = m_loadingList.Count - 1; i >= 0; i--)
            {
                IcResourceLoader loader = m_loadingList[i];
                if (loader != null)
                {
                    loader.OnUpdate();
                    if (loader.IsFailed() || loader.IsSucceed())
                    {
                        if (!loader.IsLevelLoader())
                        {
                            AddLoadDone(loader, m_loadedResource);
                            loader.UnloadAssetBundle(false);
                            m_loadingList.RemoveAt(i);
                        }
                        else
                        {
                            AddLoadDone(loader, m_loadedLevel);
                            m_loadingList.RemoveAt(i);
                        }
                    }
                }
                else
                {
                    m_loadingList.RemoveAt(i);
                }
            }
        }
    }

    private void LoopToBeRemove()
    {
        for (int i = 0; i < m_tobeRemove.Count; i++)
        {
            long rid = m_tobeRemove[i];
            m_loadedResource.Remove(rid);
        }
        m_tobeRemove.Clear();
    }

    /// <summary>
    /// Only schedules the work 0.5 s ahead. Another call before then moves the time later and
    /// replaces the GC choice.
    /// </summary>
    public void UnloadUnusedAssets(bool collectGC = false)
    {
        m_unloadUnusedAssetsTime = Time.time + 0.5f;
        m_collectGC = collectGC;
    }

    /// <summary>
    /// Runs at once, wrapping each step in a profiler sample.
    /// </summary>
    public void UnloadUnusedAssetsImmediate(bool collectGC = false)
    {
        IcProfiler.StartFastProfile(eFastProfileType.UnloadUnusedAssets);
        Resources.UnloadUnusedAssets();
        IcProfiler.EndFastProfile(eFastProfileType.UnloadUnusedAssets);
        if (collectGC)
        {
            IcProfiler.StartFastProfile(eFastProfileType.GC_Collect);
            System.GC.Collect();
            IcProfiler.EndFastProfile(eFastProfileType.GC_Collect);
        }
    }

    private void LoopUnloadUnusedAssets()
    {
        // In the OSX and Windows editors, the unload is skipped and the time is not reset. This
        // block then runs every frame, with GC at most once because the flag is cleared.
        if (m_unloadUnusedAssetsTime < Time.time)
        {
            if (Application.platform != RuntimePlatform.OSXEditor &&
                Application.platform != RuntimePlatform.WindowsEditor)
            {
                m_unloadUnusedAssetsTime = float.MaxValue;
                Resources.UnloadUnusedAssets();
            }

            if (m_collectGC)
            {
                System.GC.Collect();
            }
            
            m_collectGC = false;
        }
    }

    /// <summary>
    /// Linear search by exact path: first the finished table for the requested kind, then the whole
    /// loading list, which holds both kinds.
    /// </summary>
    private IcResourceLoader Getloader(string relativePath, bool bLevelLoader)
    {
        
        IcResourceLoader l = null;
        Dictionary<long, IcResourceLoader> dicList = m_loadedResource;
        if (bLevelLoader)
        {
            dicList = m_loadedLevel;
        }
        if (dicList != null && dicList.Count > 0)
        {
            foreach (IcResourceLoader k in dicList.Values)
            {
                if (k != null)
                {
                    if (k.GetResourcePath() == relativePath)
                    {
                        l = k;
                        break;
                    }
                }
            }
        }
        if (l == null)
        {
            if (m_loadingList != null && m_loadingList.Count > 0)
            {
                for (int i = 0; i < m_loadingList.Count; i++)
                {
                    IcResourceLoader k = m_loadingList[i];
                    if (k != null)
                    {
                        if (k.GetResourcePath() == relativePath)
                        {
                            l = k;
                            break;
                        }
                    }
                }
            }
        }
        return l;
    }

    private void AddLoadDone(IcResourceLoader loader, Dictionary<long, IcResourceLoader> loaded)
    {
        if (loader == null || loaded == null)
        {
            return;
        }
        // A duplicate id keeps the existing entry and only logs a warning.
        if (loaded.ContainsKey(loader.Id) == false)
		{
            loaded.Add(loader.Id,loader);
        }
		else
		{
            IcLog.LogWarning(string.Format("loadId {0} duplicate.", loader.Id));
		}
    }


    /// <summary>
    /// Always true, so callers always take their asset-bundle branch.
    /// </summary>
    public bool IsLoadAssetBundle()
    {
        return true;
    }
}
