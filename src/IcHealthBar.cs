/*
 * Loads a slider prefab as a child and sizes it into a world-space bar of width by height units.
 * Start strips the path and fetches the prefab at once when asset bundles are in use. Update then
 * moves mLoadingStatus through Init to Initialized and sets loaded. Until Init finds the UISlider,
 * fillRate and hpColor are held in templateValue and hpCol, and Init copies them onto the slider
 * and its foreground sprite.
 */
using UnityEngine;

public class IcHealthBar : MonoBehaviour
{
    public float width = 1.0f;
    public float height = 0.1f;

    public string assetPath;

    public bool loadAsync = true;

    protected eInitProcess mLoadingStatus = eInitProcess.none;
    private bool mLoaded = false;
    protected Transform mCachedTransform;
    protected Object mAsset;
    
    private UISlider mSlider;

    // Camera
    private Camera mainCamera;

    private float templateValue = 0;

    private Color hpCol = IcColorDB.green;
    
    private IcAssetRequest m_assetRequest = null;
    
    private UISprite foreSprite;
    
    public bool loaded
    {
        get{ return mLoaded; }
    }

    /// <summary>
    /// Reads and writes go straight to the slider once it exists. Before that the value sits in
    /// templateValue, which Init hands to the slider and then resets to 0.
    /// </summary>
    public float fillRate
    {
        get 
        {
            return mSlider != null ? mSlider.sliderValue : templateValue;
        }
        set 
        {
            if (mSlider != null)
            {
                mSlider.sliderValue = value;
            }
            else
            {
                templateValue = value;
            }
        }
    }

    /// <summary>
    /// The getter returns hpCol unless both the slider and the foreground sprite exist. The setter
    /// checks only the sprite, so a colour set before Init stays in hpCol, and Init applies it
    /// there.
    /// </summary>
    public Color hpColor
    {
        get
        {
            if (mSlider == null){
                return hpCol;
            }else{
                if (foreSprite != null){
                    return foreSprite.color;
                }
                return hpCol;
            }
        }
        set
        {
            if (foreSprite != null){
                foreSprite.color = value;
            }else{
                hpCol = value;
            }
        }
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

    /// <summary>
    /// The three checks are separate ifs, not else-ifs, so a load that finishes here is built by
    /// Init and marked loaded in the same frame. After that, Update returns at once.
    /// </summary>
    void Update ()
    {
        if (loaded){
            return;
        }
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
        if (string.IsNullOrEmpty(assetPath))
        {
            return;
        }

        if (CGameWorld.GetResourceManager().IsLoadAssetBundle())
        {
            // Drops the last seven characters, e.g. "ui/HpBar.prefab" becomes "ui/HpBar". A path
            // shorter than seven characters makes Remove throw.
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
        // Polls a pending request each frame. While its status is neither Loaded nor Failed,
        // nothing changes and polling continues.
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
        // A null asset goes to loaded_fail, which Update does not act on, so the bar is not built.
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

            mSlider = ins.GetComponent<UISlider>();
            Transform temp = ins.transform;

            // Shifts the instance left by half the width, e.g. x = -0.5 for the default width of
            // 1.0.
            temp.localPosition = new Vector3(width *-0.5f, 0, 0);

            if (mSlider != null)
            {
                Transform fore = mSlider.foreground;
                float tempFX = 1.0f;
                float tempFY = 1.0f; 
                if (fore != null)
                {
                    tempFX = fore.localScale.x;
                    tempFY = fore.localScale.y;

                    foreSprite =  fore.gameObject.GetComponent<UISprite>();
                    if (foreSprite != null){
                        foreSprite.color = hpCol;
                    }
                }
                // Instance scale = width / (foreground x scale × lossy x scale). For example, a
                // foreground x of 200 and a lossy x of 0.01 give 2, so x = 0.5, and 0.5 × 200 ×
                // 0.01 multiplies back to width 1.0. A non-positive product falls back to 1, which
                // avoids division by zero. The y value is derived the same way from height.
                Vector3 scale = mCachedTransform.lossyScale;
                float xval = tempFX * scale.x;
                xval = (xval > 0) ? (1.0f / xval) : (1.0f);
                xval *= width;
                float yval = tempFY * scale.y;
                yval = (yval > 0) ? (1.0f / yval) : (1.0f);
                yval *= height;
                Vector3 changed = new Vector3(xval, yval, 1.0f);
                temp.localScale = changed;
                mSlider.sliderValue = templateValue;
                templateValue = 0;
            }
        }

        mainCamera = CGameWorld.GetCameraManager().mainCamera;
        mLoadingStatus = eInitProcess.Initialized;
    }
}
