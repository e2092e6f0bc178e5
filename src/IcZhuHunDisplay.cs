/*
 * Renders one infusion level row. Its status, set by the panel, picks which widget group is shown,
 * colours the ball and the level label, and enables the click collider only for the next level to
 * infuse (InActivated). UpdateInfo fills the group for that status from the affect tables, showing
 * per-level gains and the cost, with costs in red when the player cannot afford them. Clicking the
 * InActivated row checks debris, gold and the level cap, then sends an infusion request to the map
 * server and starts a hero wait state.
 */
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// 注魂显示信息
/// </summary>
public class IcZhuHunDisplay : MonoBehaviour
{
    [SerializeField]
    private UISprite m_magicBall;
    public Transform m_activeEffect;
    [SerializeField]
    private UISprite m_tagBack;
    [SerializeField]
    private GameObject m_activeRoot;
    [SerializeField]
    private UILabel m_addAttr;
    [SerializeField]
    private UILabel m_level;
    [SerializeField]
    private GameObject m_inactiveRoot;
    [SerializeField]
    private GameObject m_toEffect;
    [SerializeField]
    private UILabel m_toAddAttr;
    [SerializeField]
    private UILabel m_toNeedStar;
    [SerializeField]
    private UILabel m_toNeedGold;
    [SerializeField]
    private GameObject m_lockRoot;
    [SerializeField]
    private UILabel m_lockAttr;
    [SerializeField]
    private UILabel m_lockDesc;
    [SerializeField]
    private GameObject m_activeTrigger;
    [SerializeField]
    private BoxCollider m_activeCollider;

    private Transform m_transform;

    public IcRole role { get; set; }
    /// <summary>
    /// Looks up the transform on first use and keeps it, because the panel moves rows every frame
    /// while scrolling.
    /// </summary>
    public Transform cachedTransform { get { if (m_transform == null) m_transform = transform; return m_transform; } }
    public int level { get; set; }
    /// <summary>
    /// Click debounce flag: true after Awake, cleared for half a second by each accepted click.
    /// </summary>
    public bool isReady { get; set; }
    private eDisplayStatus m_status;
    /// <summary>
    /// Setting the status updates the collider, colours and blink object at once; UpdateInfo must
    /// still be called to switch the widget groups and texts.
    /// </summary>
    public eDisplayStatus status
    {
        get
        {
            return m_status;
        }
        set
        {
            m_status = value;
            if (m_activeCollider != null) { m_activeCollider.enabled = m_status == eDisplayStatus.InActivated; }
            if (m_magicBall != null) { m_magicBall.color = m_status == eDisplayStatus.Activated ? IcColorDB.white : IcColorDB.gray; }
            if (m_level != null) { m_level.color = m_status == eDisplayStatus.Activated ? IcColorDB.yellow : IcColorDB.gray; }
            if (m_toEffect != null) { m_toEffect.gameObject.SetActive(m_status == eDisplayStatus.InActivated); }
        }
    }

    private StringBuilder affectBuilder = new StringBuilder(32);

    /// <summary>
    /// Reads the role's metier, then fills the widget group for the current status; with no role,
    /// metier 0 is used.
    /// </summary>
    public void UpdateInfo()
    {
        int iJinJie = 0;
        if (role != null)
        {
            iJinJie = role.GetAttr((int)AttributeID.ATTR_METIER);
        }
        if (m_level != null)
        {
            m_level.text = level.ToString();
            // The level number shows only for Activated and InActivated rows.
            bool isShow = m_status == eDisplayStatus.Activated || m_status == eDisplayStatus.InActivated;
            m_level.gameObject.SetActive(isShow);
        }
        switch (m_status)
        {
            case eDisplayStatus.Activated:
                {
                    if (m_activeRoot != null) { m_activeRoot.SetActive(true); }
                    if (m_inactiveRoot != null) { m_inactiveRoot.SetActive(false); }
                    if (m_lockRoot != null) { m_lockRoot.SetActive(false); }
                    if (m_addAttr != null)
                    {
                        // Activated rows show the gain this level gave, in green.
                        m_addAttr.text = GetAffectImprove(iJinJie, level, true);
                    }
                    if (m_tagBack != null) { m_tagBack.gameObject.SetActive(true); }
                    StopCoroutine("BlinkCoroutine");
                } break;
            case eDisplayStatus.InActivated:
                {
                    if (m_activeRoot != null) { m_activeRoot.SetActive(false); }
                    if (m_inactiveRoot != null) { m_inactiveRoot.SetActive(true); }
                    if (m_lockRoot != null) { m_lockRoot.SetActive(false); }
                    if (m_toAddAttr != null)
                    {
                        m_toAddAttr.text = GetAffectImprove(iJinJie, level, false);
                    }
                    if (m_tagBack != null) { m_tagBack.gameObject.SetActive(true); }
                    if (m_toNeedGold != null)
                    {
                        // Gold cost is compared with the main role's stored ATTR_BINDINGYUANBAO
                        // value; the label turns red when that is not enough.
                        int iNeedMoney = CGameWorld.GetAffectManger().GetZhuHunNeedMoney(level);
                        m_toNeedGold.text = string.Format("x{0}", iNeedMoney);
                        if (CGameWorld.MainRole().GetSaveAttr((int)AttributeID.ATTR_BINDINGYUANBAO) < iNeedMoney)
                        {
                            m_toNeedGold.color = Color.red;
                        }
                        else
                        {
                            m_toNeedGold.color = Color.green;
                        }
                    }
                    if (m_toNeedStar != null)
                    {
                        int iNeedCount = CGameWorld.GetAffectManger().GetZhuHunNeedCount(level);
                        m_toNeedStar.text = string.Format("x{0}", iNeedCount);
                        // Debris cost is compared with the count of this hero's debris type.
                        if (CGameWorld.GetDebrisManage().GetDebrisCount(role.GetRoleInfo().GetNeedDebrisTypeId()) < iNeedCount)
                        {
                            m_toNeedStar.color = Color.red;
                        }
                        else
                        {
                            m_toNeedStar.color = Color.green;
                        }
                    }
                    // Starts the blink on the InActivated row's effect widgets.
                    StartCoroutine(BlinkCoroutine(2.0f));
                } break;
            case eDisplayStatus.Locked:
            case eDisplayStatus.Unopened:
                {
                    if (m_activeRoot != null) { m_activeRoot.SetActive(false); }
                    if (m_inactiveRoot != null) { m_inactiveRoot.SetActive(false); }
                    if (m_lockRoot != null) { m_lockRoot.SetActive(true); }
                    if (m_tagBack != null) { m_tagBack.gameObject.SetActive(false); }
                    // Locked rows show their future gain in gray; Unopened rows hide the gain and
                    // show only the Unopened text.
                    if (m_status == eDisplayStatus.Locked)
                    {
                        if (m_lockAttr != null)
                        {
                            m_lockAttr.gameObject.SetActive(true);
                            m_lockAttr.color = IcColorDB.gray;
                            m_lockAttr.text = GetAffectImprove(iJinJie, level, false);
                        }
                        if (m_lockDesc != null)
                        {
                            m_lockDesc.color = IcColorDB.gray;
                            m_lockDesc.text = Language.Get("Locked");
                        }
                    }
                    else if (m_status == eDisplayStatus.Unopened)
                    {
                        if (m_lockAttr != null) { m_lockAttr.gameObject.SetActive(false); }
                        if (m_lockDesc != null)
                        {
                            m_lockDesc.color = IcColorDB.gray;
                            m_lockDesc.text = Language.Get("Unopened");
                        }
                    }
                    StopCoroutine("BlinkCoroutine");
                } break;
            default:
                break;
        }
    }

    void Awake()
    {
        // Hooks the trigger's click to the activation handler.
        if (m_activeTrigger != null) { UIEventListener.Get(m_activeTrigger).onClick = OnClickActivate; }
        isReady = true;
    }

    /// <summary>
    /// Checks run in order (debris, then gold, then the infusion level against the role's level),
    /// and the first failure shows its message and stops. The debounce starts before the checks, so
    /// a failed click also blocks clicks for half a second.
    /// </summary>
    void OnClickActivate(GameObject go)
    {
        if (!isReady) { return; }
        StartCoroutine(ReadyCoroutine());
        //检查碎片数量
        int _iNeedCount = CGameWorld.GetAffectManger().GetZhuHunNeedCount(level);
        int _iDataId = role.GetRoleInfo().GetNeedDebrisTypeId();
        if (CGameWorld.GetDebrisManage().GetDebrisCount(_iDataId) < _iNeedCount)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoDebris);
            return;
        }
        //检查金币数量
        int _iNeedMoney = CGameWorld.GetAffectManger().GetZhuHunNeedMoney(level);
        if (CGameWorld.MainRole().GetSaveAttr((int)AttributeID.ATTR_BINDINGYUANBAO) < _iNeedMoney)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
            return;
        }

        if (role != null)
        {
            // The infusion level can't exceed the role's own level.
            if (role.GetAttr((int)AttributeID.ATTR_ZHUHUN) >= role.GetAttr((int)AttributeID.ATTR_LEVEL))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
                return;
            }

            CNet _Net = CGameWorld.GetApp().MapNet;
            if (_Net != null)
            {
                CG_CmdPacket packet = _Net.BeginWrite();
                if (packet != null)
                {
                    packet.WriteShort(977);
                    packet.WriteByte(96);
                    packet.WriteInt(role.m_iDataId);
                    // The wait state starts only if Send reports success.
                    if (_Net.Send(packet))
                    {
                        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHero);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Compares the affect tables at curLevel and curLevel - 1 and returns the first attribute that
    /// rose, checked in order: health, physical defence, magic defence, attack. Example: health
    /// bonus 300 at level 6 and 250 at level 5 gives the health name followed by "+50". active adds
    /// the green colour tag. The result is empty if either level has no entry or none of the four
    /// rose.
    /// </summary>
    private string GetAffectImprove(int metier, int curLevel, bool active)
    {
        stAffect _AffectA = CGameWorld.GetAffectManger().GetZhuHunAffect(metier, curLevel);
        stAffect _AffectB = CGameWorld.GetAffectManger().GetZhuHunAffect(metier, curLevel - 1);
        if (_AffectB == null || _AffectA == null) { return string.Empty; }
        affectBuilder.Length = 0;
        int iAffect = _AffectA.iHpAugm - _AffectB.iHpAugm;
        string colorStr = active ? "[00FF00]+" : "+";
        if (iAffect > 0)
        {
            affectBuilder.Append(CRoleDefine.GetRoleAttrString((int)AttributeID.ATTR_HEALTH)).Append(colorStr).Append(iAffect);
            return affectBuilder.ToString();
        }
        iAffect = _AffectA.iDefAugm - _AffectB.iDefAugm;
        if (iAffect > 0)
        {
            affectBuilder.Append(CRoleDefine.GetRoleAttrString((int)AttributeID.ATTR_PHYSIC_DEFENCE)).Append(colorStr).Append(iAffect);
            return affectBuilder.ToString();
        }
        iAffect = _AffectA.iMagicDefen - _AffectB.iMagicDefen;
        if (iAffect > 0)
        {
            affectBuilder.Append(CRoleDefine.GetRoleAttrString((int)AttributeID.ATTR_MAGIC_DEFENCE)).Append(colorStr).Append(iAffect);
            return affectBuilder.ToString();
        }
        iAffect = _AffectA.iAttackAugm - _AffectB.iAttackAugm;
        if (iAffect > 0)
        {
            affectBuilder.Append(CRoleDefine.GetRoleAttrString((int)AttributeID.ATTR_ATTACK)).Append(colorStr).Append(iAffect);
            return affectBuilder.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Clears isReady, waits half a second, then sets it again.
    /// </summary>
    private IEnumerator ReadyCoroutine()
    {
        isReady = false;
        yield return new WaitForSeconds(0.5f);
        isReady = true;
    }

    /// <summary>
    /// Collects the effect widgets once, then sets their alpha every frame until stopped. Alpha
    /// runs 0 to 1 and back, a cycle of 2 / blinkFrequency seconds; at 2.0 that is 1 s, so at
    /// Time.time 0.25 the alpha is 0.5.
    /// </summary>
    private IEnumerator BlinkCoroutine(float blinkFrequency)
    {
        if (m_toEffect != null)
        {
            UIWidget[] widgetArray = m_toEffect.GetComponentsInChildren<UIWidget>();
            if (widgetArray != null && widgetArray.Length > 0)
            {
                while (true)
                {
                    float alpha = Mathf.PingPong(Time.time * blinkFrequency, 1);
                    for (int i = 0; i < widgetArray.Length; i++)
                    {
                        if (widgetArray[i] != null)
                        {
                            widgetArray[i].alpha = alpha;
                        }
                    }
                    yield return null;
                }
            }
        }
    }
}
