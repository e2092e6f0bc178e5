/*
 * Loads an icon prefab as a child and shows the sprite chosen through type, scaled to width by
 * height world units and anchored at its bottom. Loading follows the same steps as IcHealthBar: a
 * prefab fetch in Start when asset bundles are in use, then Update moves the status to Initialized
 * and loaded. A type set before the sprite exists is held in tempType and applied in Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcIndictor : MonoBehaviour
{
    public bool singleMaterial = true;
    public float width = 0.6f;
    public float height = 0.6f;

    private eIndictor mType = eIndictor.None;

    public string assetPath;
    
    public bool loadAsync = true;

    protected eInitProcess mLoadingStatus = eInitProcess.none;
    private bool mLoaded = false;
    protected Transform mCachedTransform;
    protected long mLoaderId = -1;
    public UISprite mSprite = null;
    protected Object mAsset;
    
    // Camera
    private Camera mainCamera;

    private eIndictor tempType = eIndictor.None;

    private static Material sharedMaterial;
    
    private IcAssetRequest m_assetRequest = null;
    
    public eIndictor type 
    {
        // Setting the current type again does nothing. Without a sprite, the value goes only to
        // tempType and mType stays unchanged, so the getter reports the old type until Init.
        set {
            if (mType != value) {
                if (mSprite != null){
                    mType = value;
                    string name = GetNameByType(mType);
                    mSprite.spriteName = name;
                }else{
                    tempType = value;
                }
            }
        }
        get
        {
            return mType;
        }
    }
    
    public bool loaded
    {
        get{ return mLoaded;}
    }

    void Start ()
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

    public string GetNameByType(eIndictor eType)
    {
        // Maps each type to a sprite name; None and any other value give null.
        switch (eType)
        {
            case eIndictor.Question:
                return "city_icon_has";
            case eIndictor.Question_Gray:
                return "city_dialog_icon_notaccess";
            case eIndictor.Exclamation:
                return "city_icon_none";
            case eIndictor.Exclamation_Gray:
                return "Exclamation_Gray";
        }
        return null;
    }

    void Update ()
    {
        if (loaded){
            return;
        }
        // Separate ifs let a finished load be built and marked loaded in one frame.
        if (mLoadingStatus == eInitProcess.loading){
            LoopLoad();
        }
        if (mLoadingStatus == eInitProcess.loaded_success){
            Init();
        }
        if (mLoadingStatus == eInitProcess.Initialized){
            mLoaded =  true;
        }
    }

    private void StartLoad()
    {
        if (string.IsNullOrEmpty(assetPath)) {
            return;
        }

        if (CGameWorld.GetResourceManager().IsLoadAssetBundle())
        {
            // Strips the last seven characters, e.g. "ui/indictor.prefab" becomes "ui/indictor".
            // Shorter paths make Remove throw.
            int testLength = assetPath.Length - 7;
            assetPath = assetPath.Remove(testLength);
            Object tmp = CGameWorld.GetResources().GetPrefab(assetPath);
            Loaded(tmp);
        }
    }

    /// <summary>
    /// 循环获取数据
    /// </summary>
    private void LoopLoad()
    {
        if (m_assetRequest != null)
        {
            if (m_assetRequest.status == AssetStatus.Loaded)
            {
                Loaded(m_assetRequest.asset.asset as Object);
                m_assetRequest = null;
            }
            else if (m_assetRequest.status == AssetStatus.Failed)
            {
                mLoadingStatus = eInitProcess.loaded_fail;
                m_assetRequest = null;
            }
        }
    }

    private void Loaded(Object assert)
    {
        mAsset = assert;
        mLoadingStatus = (assert != null) ? eInitProcess.loaded_success : eInitProcess.loaded_fail;
    }

    private void Init()
    {
        GameObject ins = CUtil.AddChild(gameObject, mAsset);
        if (ins != null)
        {
            CUtil.SetLayerRecursively(ins, ins.layer);
            if (CGameWorld.GetResourceManager().IsLoadAssetBundle()) 
            {
                CGameWorld.GetResources().ProcessUIWidget(ins);
            }

            mSprite = ins.GetComponentInChildren<UISprite>();
            if (mSprite != null)
            {
                // The bottom pivot makes the icon rise upward from the position IcHud gives it.
                // MakePixelPerfect sets the widget scale from the sprite size, and that scale is
                // compensated below.
                mSprite.pivot = UIWidget.Pivot.Bottom;
                mSprite.MakePixelPerfect();

                // Applies a type held from before the sprite existed. If it equals mType, the
                // setter skips it.
                type = tempType;

                Transform temp = ins.transform;

                // Instance scale = width / (sprite x scale × lossy x scale). For example, 64 ×
                // 0.01 = 0.64 gives 0.6 / 0.64 ≈ 0.94, so the scales multiply back to 0.6.
                // Non-positive products fall back to 1, and y uses height.
                Vector3 scale = mCachedTransform.lossyScale;
                Transform widget = mSprite.transform;

                float xval = widget.localScale.x * scale.x;
                xval = (xval > 0) ? (1.0f / xval) : (1.0f);
                xval *= width;
                float yval = widget.localScale.y * scale.y;
                yval = (yval > 0) ? (1.0f / yval) : (1.0f);
                yval *= height;
                Vector3 changed = new Vector3(xval, yval, 1.0f);
                temp.localScale = changed;
            }
        }

        mainCamera = CGameWorld.GetCameraManager().mainCamera;
        mLoadingStatus = eInitProcess.Initialized;
    }
}
