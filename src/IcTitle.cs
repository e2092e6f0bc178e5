/*
 * Loads a title prefab that holds an IcRichText, attaches it under this object and keeps its
 * label's material matched to topmost. When asset bundles are in use, Start trims assetPath and
 * fetches the prefab synchronously. Update then advances the status through Init to Initialized,
 * after which loaded is true. Text set before the label exists is held in tempStr and applied in
 * Init.
 */
using UnityEngine;

public class IcTitle : MonoBehaviour
{
    public string assetPath;
    public bool singleMaterial = true;
    public float fontScale = 0.3f;
    public bool loadAsync = true;

    /// <summary>
    /// Shared by every instance with singleMaterial on, one material per topmost state. These are
    /// created on first need and never destroyed here.
    /// </summary>
    static Material sharedMaterial;
    static Material sharedTopMaterial;

    protected eInitProcess mLoadingStatus = eInitProcess.notinit;
    bool mLoaded = false;
    protected Transform mCachedTransform;
    protected long mLoaderId = 0;
    IcRichText mRichText;
    protected Object mAsset;

    Camera mainCamera;

    Material mOwnMaterial;
    bool mOwnTop;

    string tempStr;

    IcAssetRequest m_assetRequest;

    public string text
    {
        get
        {
            return mRichText != null ? mRichText.text : tempStr;
        }
        set
        {
            if (mRichText != null)
            {
                mRichText.BPerfect = true;
                mRichText.ClearSprites();
                mRichText.text = value;
            }
            else
            {
                tempStr = value;
            }
        }
    }
    public bool topmost
    {
        set;
        get;
    }

    /// <summary>
    /// Runs every frame from Update. With singleMaterial on, the label takes the shared material
    /// for the current topmost state. That material is built from the label's current material when
    /// it does not yet exist. Otherwise, the instance's own material is reused while mOwnTop
    /// matches topmost, and replaced when it does not.
    /// </summary>
    private void RefreshTop()
    {
        UILabel rLabel = mRichText != null ? mRichText.label : null;
        if(rLabel != null)
        {
            if(singleMaterial)
            {
                Material rShared = topmost?sharedTopMaterial: sharedMaterial;
                if (rShared != null)
                {
                    if (rLabel.material != rShared)
                        rLabel.material = rShared;
                    return;
                }
            }
            if (!singleMaterial && mOwnMaterial != null && mOwnTop == topmost)
            {
                if (rLabel.material != mOwnMaterial)
                    rLabel.material = mOwnMaterial;
                return;
            }
            Material rMat = rLabel.material;
            // With singleMaterial off, a new Material is made only when the topmost state changes.
            string rShaderName = topmost ? "Custom/Dynamic Font" : "Unlit/Dynamic Font";
            // Shader.Find returns null when no shader of that name is available. In that case
            // nothing changes, and the search repeats next frame.
            Shader rShader = Shader.Find(rShaderName);
            if(rShader != null)
            {
                Material rNew = new Material(rShader);
                rNew.CopyPropertiesFromMaterial(rMat);
                rNew.shader = rShader;
                mRichText.label.material = rNew;
                if(singleMaterial)
                {
                    if (topmost)
                        sharedTopMaterial = rNew;
                    else
                        sharedMaterial = rNew;
                }
                else
                {
                    // The previous per-instance material is destroyed before it is replaced, so
                    // each title owns at most one.
                    if (mOwnMaterial != null)
                        Destroy(mOwnMaterial);
                    mOwnMaterial = rNew;
                    mOwnTop = topmost;
                }
            }
        }
    }

    public bool loaded
    {
        get { return mLoaded; }
    }

    /// <summary>
    /// Only the per-instance material is destroyed; the shared ones persist.
    /// </summary>
    void OnDestroy()
    {
        if (mOwnMaterial != null)
            Destroy(mOwnMaterial);
        mOwnMaterial = null;
    }

    void Start()
    {
        mCachedTransform = transform;
        StartLoad();
    }
    public Transform cachedTransform
    {
        get 
        {
            if (mCachedTransform == null)
            {
                mCachedTransform = transform;
            }
            return mCachedTransform;
        }
    }

    void Update()
    {
        RefreshTop();

        if (loaded) return;

        // The checks run in order within one frame. A loaded_success status left by StartLoad
        // therefore reaches Init and sets mLoaded in the first Update. A loaded_fail status stays
        // put, and nothing retries.
        if (mLoadingStatus == eInitProcess.loading) LoopLoad();
        if (mLoadingStatus == eInitProcess.loaded_success) Init();
        if (mLoadingStatus == eInitProcess.Initialized) mLoaded = true;
    }

    void StartLoad()
    {
        // Outside asset-bundle mode nothing is loaded here, and the status stays notinit.
        if (string.IsNullOrEmpty(assetPath))
        {
            return;
        }
        if (CGameWorld.GetResourceManager().IsLoadAssetBundle())
        {
            // Strips the last seven characters and writes the result back to assetPath, so
            // assetPath must be at least seven characters long or Remove throws.
            int index = assetPath.Length - 7;
            assetPath = assetPath.Remove(index);
            mAsset = CGameWorld.GetResources().GetPrefab(assetPath);
            Loaded(mAsset);
        }
    }

    void LoopLoad()
    {
        if (m_assetRequest != null)
        {
            if (m_assetRequest.status == AssetStatus.Loaded)
            {
                Loaded(m_assetRequest.asset.asset);
                m_assetRequest = null;
            }
            else if (m_assetRequest.status == AssetStatus.Failed)
            {
                mLoadingStatus = eInitProcess.loaded_fail;
                m_assetRequest = null;
            }
        }
    }

    void Loaded(Object assert)
    {
        mAsset = assert;
        mLoadingStatus = assert != null ? eInitProcess.loaded_success : eInitProcess.loaded_fail;
    }

    void Init()
    {
        GameObject tGO = CUtil.AddChild(
            gameObject, mAsset);
        if (tGO != null)
        {
            CUtil.SetLayerRecursively(tGO, tGO.layer);

            mRichText = tGO.GetComponent<IcRichText>();
            if (mRichText != null)
            {
                mRichText.enableClick = false;
                mRichText.pivot = UIWidget.Pivot.Bottom;
                mRichText.BPerfect = true;
                mRichText.ClearSprites();
                mRichText.text = tempStr;

                Transform trans = tGO.transform;
                // Divides out the font size and the parent's x scale, then applies fontScale.
                // Example: fontSize 20 with lossy scale 1 gives 1/20 × 0.3 = 0.015. A zero or
                // negative product falls back to 1 × fontScale.
                Vector3 sc = mCachedTransform.lossyScale;
                float tSc = mRichText.fontSize * sc.x;
                tSc = tSc > 0 ? 1.0f / tSc : 1.0f;
                tSc *= fontScale;
                Vector3 scale = new Vector3(tSc, tSc, 1);
                trans.localScale = scale;
            }
        }

        mainCamera = CGameWorld.GetCameraManager().mainCamera;

        mLoadingStatus = eInitProcess.Initialized;
    }

}
