/*
 * Builds and positions a floating display for one role: a description, a health bar, a title and
 * an optional indicator, stacked upward under a root object that sits under the scene's HUD root.
 * SetOwner must run before Start, because it stores the role and creates root and hudTrans, which
 * Start, the Show methods and UpdatePosition use. Start picks the actor's centre node as the
 * target, adds a static UIPanel, builds the parts and registers with IcHudRoot. Each frame
 * IcHudRoot turns hudTrans toward the camera and calls UpdatePosition. Text, HP ratio and colour
 * set before a part exists are held here and copied into it when it is created.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcHud : MonoBehaviour
{
    public bool showTitle = true;
    public bool showHP = true;
    /// <summary>
    /// 设置
    /// </summary>
    public GameObject target;
    /// <summary>
    /// Hud 的名称
    /// </summary>
    public IcTitle discription;
    /// <summary>
    /// 血量控件
    /// </summary>
    public IcHealthBar healthBar;
    /// <summary>
    /// Hud 的名称
    /// </summary>
    public IcTitle title;
    /// <summary>
    /// 指示符
    /// </summary>
    public IcIndictor indictor;
    
    /// <summary>
    /// tital血量比
    /// </summary>
    private float hpRatio = 1.0f;

    private Color hpCol = IcColorDB.green;
    
    /// <summary>
    /// 是否显示描述
    /// </summary>
    public bool showDiscription;
    /// <summary>
    /// Hud 关联的位置偏移
    /// </summary>
    public Vector3 offset = Vector3.zero;
    
    /// <summary>
    /// Transform 的缓存
    /// </summary>
    private Transform mTrans;
    /// <summary>
    /// Transform 的缓存
    /// </summary>
    private Transform mTarTrans;

    /// <summary>
    /// Last target position seen by targetMoved. It starts at zero, so the first check reports
    /// movement unless the target is at the origin.
    /// </summary>
    private Vector3 mLastTargetPos;

    private string mText;
    private string mDisc;

    /// <summary>
    /// 归属的Role
    /// </summary>
    private IcRole mOwner;
    /// <summary>
    /// 对应的GameObject
    /// </summary>
    public GameObject root{ get; private set; }

    public Transform cachedTrans
    {
        get
        {
            if (mTrans == null){
                mTrans = transform;
            }
            return mTrans;
        }
    }

    /// <summary>
    /// Hud 
    /// </summary>
    public Transform hudTrans { get; set; }

    /// <summary>
    /// 目标对象的Transform 组件
    /// </summary>
    public Transform targetTrans
    {
        // While the owner rides a loaded mount, this follows the owner's moveTransform without
        // caching it. Otherwise it caches target's transform once that is non-null.
        get
        {
            if (mOwner != null && mOwner.GetRide() != null && mOwner.GetRide().loaded)
            {
                return mOwner.moveTransform;
            }

            if (mTarTrans == null)
            {
                mTarTrans = (target != null) ? target.transform : null;
            }
            return mTarTrans;
        }
    }

    private UIPanel panel;
    
    /// <summary>
    /// root is parented under the scene HUD root, not under this object, so it is destroyed here
    /// explicitly, after the HUD is taken out of the per-frame update.
    /// </summary>
    void OnDestroy()
    {
        IcHudRoot tmpInstance = IcHudRoot.GetInstance();
        if (tmpInstance != null)
        {
            tmpInstance.RemoveHud(this);
        }
        CUtil.Destroy(root);
    }

    /// <summary>
    /// Reading this has a side effect: it records the current position, so it returns true only
    /// once per change. IcHudRoot reads it once per HUD each frame.
    /// </summary>
    public bool targetMoved
    {
        get{
            if (mLastTargetPos != targetTrans.position)
            {
                mLastTargetPos = targetTrans.position;
                return true;
            }
            return false;
        }
    }

    void Start()
    {
        IcActor actor = gameObject.GetComponent<IcActor>();
        // Needs an IcActor on this object and an owner from SetOwner. Without either, nothing is
        // built and the HUD is not registered.
        if (actor == null || mOwner == null)
        {
            IcLog.LogError("IcHud component need Role Data support.");
            return;
        }
        float height = (mOwner == null) ? 0 : mOwner.GetRoleHeight();
        offset = new Vector3(0, height, 0);

        mTrans = transform;
        GameObject go = actor.GetNode(eActorNode.center);
        if (go != null)
        {
            target = go;
            // With static widgets the panel does not recheck widget movement each frame.
            // PanelCoroutine clears the flag for one frame whenever parts are restacked.
            panel = root.AddComponent<UIPanel>();
            panel.widgetsAreStatic = true;
            UpdatePosition();

            ShowDiscription(showDiscription);
            ShowHealthBar(showHP);
            ShowTitle(showTitle);
            UpdateIndictorPosition();

            // Registration comes last, after target and parts are set, because IcHudRoot starts
            // reading targetTrans every frame from then on.
            IcHudRoot.GetInstance().AddHud(this);
        }
    }

    public float hpValue
    {
        get
        {
            return healthBar != null ? healthBar.fillRate :hpRatio;
        }
        // With a health bar, the value is passed on unclamped and only when it differs. Without
        // one, it is clamped into 0..1 (e.g. 1.3 is stored as 1), and ShowHealthBar later seeds
        // the new bar with it.
        set
        {
            if (healthBar != null){
                if (healthBar.fillRate != value){
                    healthBar.fillRate = value;
                }
            }else{
                hpRatio = Mathf.Clamp01(value);
            }
        }
    }

    public Color hpColor
    {
        get
        {
            return healthBar != null ? healthBar.hpColor : hpCol;
        }
        set
        {
            if (healthBar != null){
                healthBar.hpColor = value;
            }else{
                hpCol = value;
            }
        }
    }

    /// <summary>
    /// Writes go to the description widget if it exists, else to mDisc, which ShowDiscription
    /// copies in on creation. titleContent works the same way with mText.
    /// </summary>
    public string discContent
    {
        get
        {
            return (discription != null) ? discription.text: mDisc;
        }
        set
        {
            if (discription != null){
                discription.text = value;
            }else{
                mDisc = value;
            }
        }
    }

    public string titleContent
    {
        get
        {
            return (title != null) ? title.text: mText;
        }
        set
        {
            if (title != null){
                title.text = value;
            }else{
                mText = value;
            }
        }
    }

    public bool IsDiscVisible()
    {
        return discription != null && discription.gameObject.activeSelf;
    }

    public bool IsHpVisable()
    {
        return healthBar != null && healthBar.gameObject.activeSelf;
    }

    public bool IsTitleVisible()
    {
        return title != null && title.gameObject.activeSelf;
    }
    /// <summary>
    ///  显示/隐藏Discription
    /// </summary>
    public void ShowDiscription(bool bShow)
    {
        // On first show, the description is created under hudTrans on root's layer and seeded from
        // mDisc. It draws topmost only when the owner is the current fight role. Hiding a
        // description that was never created does nothing.
        if (bShow){
            if (discription == null) {
                GameObject go = new GameObject("discription");
                CUtil.AddChild(hudTrans, go.transform, false);
                go.layer = root.layer;
                discription = go.AddComponent<IcTitle>();
                discription.assetPath = "ui/hudTitle.prefab";
                discription.text = mDisc;
                discription.topmost = (mOwner == CGameWorld.FightRole());

                UpdateHealthBarPosition();
            }
        }else{
            if (discription == null){
                return;
            }
        }
        // Visibility and the stack change only when the active state actually flips. A new object
        // starts active, so a first show relies on the restack call inside the creation block.
        GameObject gTitle = discription.gameObject;
        if (gTitle.activeSelf != bShow){
            gTitle.SetActive(bShow);
            UpdateHealthBarPosition();
        }
    }

    /// <summary>
    /// 显示/隐藏 血条
    /// </summary>
    public void ShowHealthBar(bool bShow)
    {
        if (bShow){
            if (healthBar == null){
                GameObject go = new GameObject("hpBar");
                CUtil.AddChild(hudTrans, go.transform, false);
                go.layer = root.layer;
                healthBar = go.AddComponent<IcHealthBar>();
                healthBar.assetPath = "ui/HpBar.prefab";
                healthBar.fillRate = hpRatio;
                healthBar.hpColor = hpCol;

                // Owners for which IsControllSkillImm is true get a wider 1.6 bar. This takes
                // effect because the bar reads width only in its Init after loading. mOwner must
                // be set here.
                if(mOwner.IsControllSkillImm())
                {
                    healthBar.width = 1.6f;
                }

                UpdateHealthBarPosition();
            }
        }else{
            if (healthBar == null){
                return;
            }
        }
        GameObject gTitle = healthBar.gameObject;
        if (gTitle.activeSelf != bShow){
            gTitle.SetActive(bShow);
            UpdateHealthBarPosition();
        }
    }

    /// <summary>
    /// 显示/隐藏称号
    /// </summary>
    public void ShowTitle(bool bShow)
    {
        if (bShow){
            if (title == null) {
                GameObject go = new GameObject("title");
                CUtil.AddChild(hudTrans, go.transform, false);
                go.layer = root.layer;
                title = go.AddComponent<IcTitle>();
                title.assetPath = "ui/hudTitle.prefab";
                title.text = mText;
                // Unlike the description, the title always draws topmost.
                title.topmost = true;
                UpdateTitlePosition();
            }
        }else{
            if (title == null){
                return;
            }
        }
        GameObject gTitle = title.gameObject;
        if (gTitle.activeSelf != bShow){
            gTitle.SetActive(bShow);
            UpdateTitlePosition();
        }
    }

    /// <summary>
    /// 设置新的偏移值
    /// </summary>
    public void SetOffset(Vector3 newOffset)
    {
        // Only a changed offset moves the HUD. It is placed at the target position plus the
        // offset, and the parts are then restacked.
        if (newOffset != offset)
        {
            offset = newOffset;
            if (target != null)
            {
                hudTrans.position = targetTrans.position + offset;
                UpdateHealthBarPosition();
            }
        }
    }

    public bool shouldAdjustHeight { get; set; }

    /// <summary>
    /// 更新的位置
    /// </summary>
    public void UpdatePosition(bool updateY = true)
    {
        // Skipped when the owner is dead or a transform or owner is missing, so the HUD stays at
        // its last place. shouldAdjustHeight is cleared only when the update runs.
        if (hudTrans != null && targetTrans != null && mOwner != null && mOwner.GetAnimatorState() != eAnimatorState.die)
        {
            bool ride = (mOwner.GetRide() != null && mOwner.GetRide().loaded);
            if (ride)
            {
                IcActor actor = mOwner.m_actor;
                Transform head = (actor == null) ? null : actor.GetNodeTrans(eActorNode.head);
                // Without a head node, this falls back to role height, as in the unmounted case.
                if (head == null)
                {
                    float height = (mOwner == null) ? 0 : mOwner.GetRoleHeight();
                    offset = new Vector3(0, height, 0);
                    hudTrans.position = targetTrans.position + offset;
                }else{
                    // The offset becomes the vertical gap from target to head plus 0.3, e.g.
                    // target y 1.0 and head y 2.2 give offset y 1.5 and the HUD at y 2.5. With
                    // updateY false, the previous offset.y is reused.
                    Vector3 pos = targetTrans.position;
                    if (updateY){
                        offset = head.position - pos;
                        offset.y += 0.3f;
                        offset.x = 0;
                        offset.z = 0;
                    }
                    pos.y += offset.y;
                    hudTrans.position = pos;
                }
            }
            else
            {
                float height = (mOwner == null) ? 0 : mOwner.GetRoleHeight();
                offset = new Vector3(0, height, 0);
                hudTrans.position = targetTrans.position + offset;
            }
            shouldAdjustHeight = false;
        }
    }
    
    /// <summary>
    /// 更新血量控件的位置
    /// </summary>
    private void UpdateHealthBarPosition()
    {
        if (healthBar == null || target == null){
            return;
        }
        if (healthBar.gameObject.activeSelf){
            // The flag is false exactly when a description exists and is visible. The bar is then
            // lifted 1.5 × the description's fontScale; otherwise it sits at the origin of
            // hudTrans.
            bool discActive = true;
            if (discription != null){
                GameObject gTitle = discription.gameObject;
                if (gTitle.activeSelf){
                    discActive = false;
                }
            }
            Vector3 pos = Vector3.zero;
            if (!discActive) {
                pos += new Vector3(0, discription.fontScale * 1.5f, 0);
            }
            healthBar.cachedTransform.localPosition = pos;
        }
        // Restacking cascades upward: bar, then title, then indicator.
        UpdateTitlePosition();
    }

    /// <summary>
    /// 更新Title的位置
    /// </summary>
    private void UpdateTitlePosition()
    {
        if (title == null || target == null){
            return;
        }
        if (title.gameObject.activeSelf){
            // The title goes 1.5 × the bar height above a visible bar (e.g. 0.15 for the default
            // height of 0.1). Otherwise it goes 1.5 × fontScale above a visible description, or
            // else sits at the origin.
            Vector3 pos = Vector3.zero;
            if (healthBar != null && healthBar.gameObject.activeSelf){
                pos = healthBar.cachedTransform.localPosition;
                pos += new Vector3(0, healthBar.height * 1.5f, 0);
            }else if (discription != null && discription.gameObject.activeSelf){
                pos = discription.cachedTransform.localPosition;
                pos += new Vector3(0, discription.fontScale * 1.5f, 0);
            }
            title.cachedTransform.localPosition = pos;
        }
        UpdateIndictorPosition();
    }

    public void ShowIndictor(eIndictor eType)
    {
        // None destroys any existing indicator. Any other type changes the sprite of the existing
        // indicator, or creates one under hudTrans.
        if (eType == eIndictor.None)
        {
            if (indictor != null)
            {
                CUtil.Destroy(indictor.gameObject);
                indictor = null;
            }
            return;
        }
        if (indictor != null)
        {
            indictor.type = eType;
        }
        else
        {
            GameObject go = new GameObject("inGo");
            CUtil.AddChild(hudTrans, go.transform, false);
            if (root != null){
                go.layer = root.layer;
            }
            indictor = go.AddComponent<IcIndictor>();
            indictor.assetPath = "ui/indictor.prefab";
            indictor.type = eType;

            UpdateIndictorPosition();
        }
    }

    private void UpdateIndictorPosition()
    {
        // Runs even when there is no indicator, because every restack ends here and the static
        // panel must pick up the moved widgets.
        StartCoroutine(PanelCoroutine());
        if (indictor == null){
            return;
        }
        // Checks only whether parts exist, not whether they are visible. The indicator stacks
        // above the title if there is one, else above the bar, else above the description.
        Vector3 pos = Vector3.zero;
        if (title != null){
            pos = title.cachedTransform.localPosition;
            pos += new Vector3(0, title.fontScale * 1.5f, 0);
        }else if (healthBar != null){
            pos = healthBar.cachedTransform.localPosition;
            pos += new Vector3(0, healthBar.height * 1.5f, 0);
        }else if (discription != null){
            pos = discription.cachedTransform.localPosition;
            pos += new Vector3(0, discription.fontScale * 1.5f, 0);
        }
        indictor.cachedTransform.localPosition = pos;
    }

    /// <summary>
    /// IcHud 设置Owner
    /// </summary>
    public void SetOwner(IcRole role)
    {
        // Creates root, named by the owner's log name, under the scene HUD root and on that root's
        // layer. Without a HUD root, root and hudTrans stay null.
        mOwner = role;

        Transform hudRoot = CGameWorld.GetSceneManager().GetHudRoot();
        if (hudRoot != null)
        {
            string name = mOwner.GetLogName();
            root = new GameObject(name);
            hudTrans = root.transform;
            CUtil.AddChild(hudRoot, hudTrans, false);
            root.layer = hudRoot.gameObject.layer;
        }
    }

    /// <summary>
    /// Clears widgetsAreStatic for one frame so the panel registers widgets moved this frame, then
    /// sets it back.
    /// </summary>
    private IEnumerator PanelCoroutine()
    {
        if (panel != null){
            panel.widgetsAreStatic = false;
        }
        yield return null;
        if (panel != null){
            panel.widgetsAreStatic = true;
        }
    }

}
