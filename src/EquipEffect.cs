/*
 * Attaches a single visual asset to whatever object holds this component and scales the asset to a
 * set world size. Start caches the transform and begins loading: it uses an asset already held by
 * the asset manager, or it starts a load request. Update then polls that request each frame until
 * mLoadingStatus reaches loaded_success, and Init instantiates the clone under this transform.
 * EquipNode is a fixed lookup from equipment part index to the actor node name where that part
 * hangs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcEquipEffect : MonoBehaviour
{
    public string m_assetPath;

    /// <summary>
    /// World-space size wanted for the clone; Init divides it by this object's lossy x scale.
    /// </summary>
    public float m_lossyScale = 1f;

    public bool loaded
    {
        get
        {
            // Latches: once true it stays true, and it is otherwise derived from mLoadingStatus
            // being Initialized.
            if (mLoaded)
            {
                return mLoaded;
            }

            mLoaded = mLoadingStatus == eInitProcess.Initialized;
            return mLoaded;
        }
        private set 
        {
            mLoaded = value;
        }
    }

    public bool visible
    {
        get { return gameObject.activeInHierarchy; }
        set { gameObject.SetActive(value); }
    }

    protected eInitProcess mLoadingStatus;
    UnityEngine.Transform mCachedTransform;
    UnityEngine.Object mAsset;

    bool mLoaded = false;
    protected IcAssetRequest mAssetRequest;

    void Start()
    {
        mCachedTransform = gameObject.transform;
        StartLoad();
    }

    protected virtual void Update()
    {
        // LoopLoad and Init can run in the same frame, so a request that finishes is instantiated
        // at once.
        if (loaded)
        {
            return;
        }

        if (mLoadingStatus == eInitProcess.loading)
        {
            LoopLoad();
        }

        if (mLoadingStatus == eInitProcess.loaded_success)
        {
            Init();
        }
    }

    protected virtual void Init()
    {
        // A lossy x of 2 with m_lossyScale 1 gives local scale 0.5, so the clone's world scale is
        // 1; a lossy x of zero or below falls back to 1.
        float parentScale = (mCachedTransform.lossyScale.x > 0) ? mCachedTransform.lossyScale.x : 1f;
        float scale = (m_lossyScale / parentScale);
        Vector3 localScale = new Vector3(scale, scale, scale);

        GameObject assetClone = Instantiate(mAsset) as GameObject;
        if (assetClone != null)
        {
            CUtil.AddChild(mCachedTransform, assetClone.transform, false);
            assetClone.transform.localPosition = Vector3.zero;
            assetClone.transform.localScale = localScale;
        }
        else
        {
            IcLog.LogWarning(string.Format("instantiate asset failed."), null);
        }

        // Set even when instantiation failed, so Update stops and no retry happens.
        loaded = true;
    }

    void StartLoad()
    {
        if (string.IsNullOrEmpty(m_assetPath))
        {
            // With no path the host object is destroyed rather than left waiting.
            CUtil.Destroy(gameObject);
            return;
        }

        // Outside asset bundle mode mLoadingStatus is left as it was, so Update never loads or
        // instantiates anything.
        if (CGameWorld.GetResourceManager().IsLoadAssetBundle())
        {
            UnityEngine.Object asset = CGameWorld.GetAssetManager().GetAsset(m_assetPath);
            if (asset != null)
            {
                Loaded(asset);
                return;
            }

            mAssetRequest = CGameWorld.GetAssetManager().Load(m_assetPath);
            mLoadingStatus = eInitProcess.loading;
        }
    }

    void LoopLoad()
    {
        if (mAssetRequest != null)
        {
            if (mAssetRequest.status == AssetStatus.Loaded)
            {
                Loaded(mAssetRequest.asset.asset);
                // The request is dropped so later polls skip it; Update picks up the new status.
                mAssetRequest = null;
            }
            else if (mAssetRequest.status == AssetStatus.Failed)
            {
                mLoadingStatus = eInitProcess.loaded_fail;
                mAssetRequest = null;
            }
        }
    }

    protected virtual void Loaded(UnityEngine.Object assert)
    {
        mAsset = assert;
        mLoadingStatus = assert != null ? eInitProcess.loaded_success : eInitProcess.loaded_fail;
    }
}

public static class EquipNode
{
    /// <summary>
    /// Only parts 0, 1, 5 and 6 have entries; Get returns null for every other part.
    /// </summary>
    private static Dictionary<int, string> nodeNameDict;

    static EquipNode()
    {
        Dictionary<int, string> dict = new Dictionary<int, string>();
        dict.Add(0, "m_rhand");
        dict.Add(1, "m_lhand");
        dict.Add(5, "m_center");
        dict.Add(6, "m_blood");
        nodeNameDict = dict;
    }

    public static string Get(int part)
    {
        string node;
        if (nodeNameDict.TryGetValue(part, out node))
        {
            return node;
        }

        return null;
    }
}
