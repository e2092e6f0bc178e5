/*
 * Base component for an equipment piece that loads a model asset under its own transform and keeps
 * track of effects attached to it. Set cancels any pending load, deletes the current children and
 * starts LoadAsset. When the resource manager reports IsLoadAssetBundle, LoadAsset gets the asset
 * from the game resources for a fight servant owner or through Resources.LoadAsync otherwise, and
 * passes it to Loaded to instantiate, parent, scale and configure its renderers. Effects are
 * stored by effect id in mEffects, and whether they show depends on both the visible property and
 * HideEffect.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class IcEquipment : MonoBehaviour
{
    /// <summary>
    /// Part id that picks part-specific steps: 0 for the scale check and weapon node update, 5 for
    /// the sword offset and HUD adjustment, 6 for the AddChild flag.
    /// </summary>
    public int m_ePart;

    public int m_equipTypeId;

    private static string effectTag = "effect";

    protected string mAssetPath;

    protected Transform mCachedTransform;

    protected bool mLoaded;

    /// <summary>
    /// Maps an effect id to the instance id the effect manager returned, so each effect id is
    /// attached at most once.
    /// </summary>
    protected Dictionary<int, System.Int64> mEffects;

    /// <summary>
    /// Last state requested through HideEffect, applied again when the equipment becomes visible.
    /// </summary>
    protected bool mHideEffect;

    private Renderer[] mRenderer;

    private Coroutine mLoadRoutine;

    public float m_lossyScale = 1.0f;

    public IcRole owner
    {
        get;
        set;
    }

    protected virtual void Awake()
    {
        mCachedTransform = gameObject.transform;
    }

    protected virtual void OnDestroy()
    {
        ClearEffect();
    }

    public Transform cachedTransform
    {
        get { return mCachedTransform; }
    }

    public void Set(string assetPath)
    {
        mAssetPath = assetPath;
        // Stops the earlier load so its asset is not instantiated after this new path.
        if (mLoadRoutine != null)
            StopCoroutine(mLoadRoutine);
        CUtil.DeleteAllChildren(gameObject);
        mRenderer = null;
        mLoadRoutine = StartCoroutine(LoadAsset(assetPath));
    }

    protected virtual void Loaded(Object asset)
    {
        GameObject go = Instantiate(asset) as GameObject;
        if (go != null)
        {
            Transform trans = go.transform;
            CUtil.AddChild(cachedTransform, trans, m_ePart == 6);

            if (m_ePart == 0)
            {
                if (owner.GetModelShowData().id == 1003 || owner.GetModelShowData().id == 1213)
                {
                    float modelScale = owner.GetRoleShowData().modelScale;
                    // Cancels the role's model scale, for example modelScale 2 gives a local scale
                    // of 0.5; a zero scale falls back to 1 to avoid dividing by zero.
                    float tmp = modelScale != 0.0f ? 1.0f / modelScale : 1.0f;
                    trans.localScale = Vector3.one * tmp;
                }
            }
            CUtil.SetLayerRecursively(go, CUtil.PlayerLayer_0_31);
            if (owner != null)
            {
                if (m_ePart == 0)
                    owner.UpdateWeaponNode();
                IcHeroEquipManage hm = IcCommonUIManager.Instance.HeroEquipManage;
                // When the equipment UI is showing this owner, its preview is rebuilt so the new
                // model appears there.
                if (hm != null && hm.m_modelView != null && hm.m_modelView.role == owner)
                {
                    owner.DestroyShow();
                    owner.CreateShow(owner == CGameWorld.FightRole());
                    hm.m_modelView.RefreshView();
                }
            }
        }
        // Marked loaded even when instantiation produced no GameObject.
        mLoaded = true;
        // Renderers are collected after each load, since Set clears the cached array.
        if (mRenderer == null )
        {
            mRenderer = GetComponentsInChildren<Renderer>();
        }
        if (mRenderer != null && mRenderer.Length > 0)
        {
            for (int i = 0; i < mRenderer.Length; ++i)
            {
                Renderer render = mRenderer[i];
                if (render != null)
                {
                    render.receiveShadows = false;
                    // Renderers stay off while the owner is hidden.
                    render.enabled = !owner.isHided;
                }
            }
        }
    }

    IEnumerator LoadAsset(string assetPath)
    {
        // With an empty path the coroutine ends here, so Loaded never runs and loaded is not set.
        if (string.IsNullOrEmpty(assetPath))
            yield break;
        if (CGameWorld.GetResourceManager().IsLoadAssetBundle())
        {
            if (owner.IsFightServant)
            {
                Object asset = CGameWorld.GetResources().GetPrefab(assetPath);
                Loaded(asset);
            }
            else
            {
                ResourceRequest request = Resources.LoadAsync(assetPath, typeof(Object));
                // Suspends until the asynchronous load finishes.
                yield return request;
                Object asset = request.asset;
                Loaded(asset);
            }
        }
        // This step runs whether or not an asset was loaded above.
        if (m_ePart == 5)//sword
        {
            if (owner != null)
            {
                owner.ApplySwordOffset(Vector3.up * -1.5f);
            }
            // Waits one frame after the offset before the HUD height is adjusted.
            yield return null;
            if (owner != null)
            {
                owner.AdjustHudHeight(true);
            }
        }
    }

    public bool loaded
    {
        get { return mLoaded; }
    }

    public bool visible
    {
        // activeInHierarchy is false under an inactive parent as well, and the setter compares
        // against this value.
        get { return gameObject.activeInHierarchy; }
        set
        {
            if (visible != value)
            {
                gameObject.SetActive(value);
                if (!value)
                {
                    // Hiding forces the effects off without changing mHideEffect, so showing again
                    // restores the last requested state.
                    HideEffectInternal(true);
                }
                else
                    HideEffectInternal(mHideEffect);
                
            }
        }
    }

    /// <summary>
    /// Does nothing if the id is already attached. Otherwise it needs a child named "effect" and
    /// stores the result only if the effect manager returns an instance id above zero.
    /// </summary>
    public virtual void SetEffect(int effectId)
    {
        if (mEffects == null)
            mEffects = new Dictionary<int, System.Int64>();

        System.Int64 effInstenceId;
        if (!mEffects.TryGetValue(effectId, out effInstenceId))
        {
            GameObject effNode = CUtil.FindInChildren(gameObject, effectTag, true);
            if (effNode == null)
            {
                string str = string.Format("The node named \"effect\" to attach effect to is not found, the asset path of this equipment is {0}", mAssetPath);
                IcLog.LogError(str, null);
                return;
            }
            effInstenceId = CGameWorld.GetEffectManager().AddEffectFollow(effectId, effNode, owner);
            if (effInstenceId > 0)
            {
                mEffects.Add(effectId, effInstenceId);
                // A new effect on a hidden owner is hidden at once, which also sets mHideEffect.
                if (owner.isHided)
                    HideEffect(true);
            }
            
        }
    }

    public virtual void RemoveEffect(int effectId)
    {
        if (mEffects == null)
            return;
        System.Int64 effInstanceId;
        if (mEffects.TryGetValue(effectId, out effInstanceId))
        {
            CGameWorld.GetEffectManager().RemoveEffect(effInstanceId);
            mEffects.Remove(effectId);
        }
    }

    /// <summary>
    /// Also runs from OnDestroy, so the attached effects are removed from the effect manager with
    /// the equipment.
    /// </summary>
    public void ClearEffect()
    {
        if (mEffects == null)
            return;
        var it = mEffects.GetEnumerator();
        while (it.MoveNext())
        {
            CGameWorld.GetEffectManager().RemoveEffect(it.Current.Value);
        }
        mEffects.Clear();
    }

    void HideEffectInternal(bool hide)
    {
        if (mEffects == null)
            return;
        var it = mEffects.GetEnumerator();
        while (it.MoveNext())
        {
            // Entries whose effect is not an IcEffectFollow are left as they are.
            IcEffectFollow eff = CGameWorld.GetEffectManager().GetEffect(it.Current.Value) as IcEffectFollow;
            if (eff != null)
                eff.gameObject.SetActive(!hide);
        }
    }

    public void HideEffect(bool hide)
    {
        HideEffectInternal(hide);
        mHideEffect = hide;
    }
}
