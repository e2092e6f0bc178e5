/*
 * Drives a hero's soul-infusion panel: current attribute values, the total bonus at the current
 * infusion level, owned debris, failure count and success rate, plus a vertical column of
 * per-level rows built from copies of an IcZhuHunDisplay template. UpdateRole stores the role and
 * refreshes both the text and the rows. After an infusion, UpdateRoleInfo(true) compares the new
 * bonus with the one recorded earlier and floats the gain, and ScrollDisplay plays an effect on
 * the newly activated row and slides the column up by one row. The rows live in a linked list
 * whose order matches their screen order, so moving a node changes which level a row shows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 怪物灵魂注入
/// </summary>
public class IcHeroZhuHunUi : MonoBehaviour
{
    /// <summary>
    /// Sizes the gain and baseline arrays and the loops over them; index k means the same attribute
    /// in m_addAttrs, m_befAttrs, m_indexToAttr and the affect array built in UpdateRoleInfo.
    /// </summary>
    private const int ATTR_COUNT = 4;

    /// <summary>
    /// One row more than this is created, so a spare row sits below the visible ones and can be
    /// revealed while the column scrolls.
    /// </summary>
    public int MAX_VISIBLE_DISPLAY = 4;
    /// <summary>
    /// Vertical distance between row origins; row n sits at y = -n * DISPLAY_HEIGHT, and the scroll
    /// moves the column by exactly this amount.
    /// </summary>
    public int DISPLAY_HEIGHT = 132;

    [SerializeField]
    private UILabel m_offence;
    [SerializeField]
    private UILabel m_hp;
    [SerializeField]
    private UILabel m_magicDef;
    [SerializeField]
    private UILabel m_physicDef;
    [SerializeField]
    private UILabel m_addOffence;
    [SerializeField]
    private UILabel m_addHp;
    [SerializeField]
    private UILabel m_addMagicDef;
    [SerializeField]
    private UILabel m_addPhysicDef;

    [SerializeField]
    private Transform m_displayStart;
    [SerializeField]
    private IcZhuHunDisplay m_displayTemplate;
    [SerializeField]
    private GameObject m_effectPrefab;

    /// <summary>
    /// Holds the latest infusion effect, so a new effect can destroy the old one if its coroutine
    /// was stopped before the one-second cleanup.
    /// </summary>
    private GameObject m_activeEffect;
    /// <summary>
    /// The row showing the next level to infuse; UpdateDisplay sets it, ScrollDisplay plays the
    /// effect on it, and it is cleared when that row is rotated to the bottom.
    /// </summary>
    private IcZhuHunDisplay m_inactiveDisplay;

    /// <summary>
    /// Gain per attribute from the last infusion, shown as floating text by SetAttrEffect.
    /// </summary>
    private int[] m_addAttrs = new int[ATTR_COUNT];
    /// <summary>
    /// Last recorded bonus per attribute, the baseline that gains are measured against.
    /// </summary>
    private int[] m_befAttrs = new int[ATTR_COUNT];
    /// <summary>
    /// Attribute id for each array index: health, physical defence, magic defence, attack, matching
    /// the order of the affect values in UpdateRoleInfo.
    /// </summary>
    private int[] m_indexToAttr = new int[] { (int)AttributeID.ATTR_HEALTH, (int)AttributeID.ATTR_PHYSIC_DEFENCE, (int)AttributeID.ATTR_MAGIC_DEFENCE, (int)AttributeID.ATTR_ATTACK };

    private LinkedList<IcZhuHunDisplay> m_displays;
    private IcRole m_selectRole;

    private IcHeroUiManage m_pHeroManage;

    [SerializeField]
    private UILabel     m_nowDebris;
    [SerializeField]
    private UILabel     m_succeedRate;
    [SerializeField]
    private UILabel     m_failCount;
    [SerializeField]
    private GameObject  m_noCanZhuHun;

    /// <summary>
    /// Seconds elapsed in the current scroll; reset to 0 once ScrollCoroutine finishes.
    /// </summary>
    private float m_ScrollTime = 0;

    /// <summary>
    /// A null role is ignored and the previous role stays shown. Passing false re-records the
    /// baseline, so switching heroes floats no gain.
    /// </summary>
    public void UpdateRole(IcRole pRole)
    {
        if (pRole == null) { return; }
        m_selectRole = pRole;
        UpdateRoleInfo(false);
        UpdateDisplay();
    }

    /// <summary>
    /// 更新固有信息
    /// </summary>
    private void UpdateHaveInfo()
    {
        // Counts owned debris of the type that this hero's role info asks for.
        m_nowDebris.text = CGameWorld.GetDebrisManage().GetDebrisCount(m_selectRole.GetRoleInfo().GetNeedDebrisTypeId()).ToString();
        m_failCount.text = string.Format("{0}/{1}", m_selectRole.m_iZhuHunFail, 10);
        int _iRate = 0;
        // After 10 or more failures the rate shows as 100; otherwise it comes from the current
        // infusion level.
        if (m_selectRole.m_iZhuHunFail >= 10)
        {
            _iRate = 100;
        }
        else
        {
            int _iCrit = m_selectRole.GetAttr((int)AttributeID.ATTR_ZHUHUN);
            _iRate = CGameWorld.GetAffectManger().GetZhuHunSucceedRate(_iCrit);
        }
        m_succeedRate.text = string.Format("{0} %", _iRate);
        int _iJiev = m_selectRole.GetAttr((int)AttributeID.ATTR_EVOLUTION);
        // Heroes whose evolution is below EVOLV_SENIOR get the "cannot infuse" object shown.
        if (_iJiev < (int)EVOLUTION_LV.EVOLV_SENIOR) { m_noCanZhuHun.SetActive(true); }
        else { m_noCanZhuHun.SetActive(false); }
    }

    /// <summary>
    /// isAddZhuHun false records the current bonus as the baseline; true measures each attribute's
    /// rise against the baseline and shows the rises as floating text.
    /// </summary>
    public void UpdateRoleInfo(bool isAddZhuHun)
    {
        UpdateHaveInfo();
        // One builder serves every label; setting Length to 0 empties it before each new text.
        StringBuilder sb = new StringBuilder(32);
        if (m_offence != null)
        {
            sb.Length = 0;
            sb.Append(CRoleDefine.GetRoleAttrString((int)AttributeID.ATTR_ATTACK)).Append(": ");
            // With no selected role, each value shows as 0.
            sb.Append(m_selectRole != null ? m_selectRole.GetValidAttr((int)AttributeID.ATTR_ATTACK) : 0);
            m_offence.text = sb.ToString();
        }
        if (m_hp != null)
        {
            sb.Length = 0;
            sb.Append(CRoleDefine.GetRoleAttrString((int)AttributeID.ATTR_HEALTH)).Append(": ");
            sb.Append(m_selectRole != null ? m_selectRole.GetValidAttr((int)AttributeID.ATTR_HEALTH) : 0);
            m_hp.text = sb.ToString();
        }
        if (m_magicDef != null)
        {
            sb.Length = 0;
            sb.Append(CRoleDefine.GetRoleAttrString((int)AttributeID.ATTR_MAGIC_DEFENCE)).Append(": ");
            sb.Append(m_selectRole != null ? m_selectRole.GetValidAttr((int)AttributeID.ATTR_MAGIC_DEFENCE) : 0);
            m_magicDef.text = sb.ToString();
        }
        if (m_physicDef != null)
        {
            sb.Length = 0;
            sb.Append(CRoleDefine.GetRoleAttrString((int)AttributeID.ATTR_PHYSIC_DEFENCE)).Append(": ");
            sb.Append(m_selectRole != null ? m_selectRole.GetValidAttr((int)AttributeID.ATTR_PHYSIC_DEFENCE) : 0);
            m_physicDef.text = sb.ToString();
        }
        // Stays null when there is no role or no affect entry for its metier and infusion level;
        // the bonus labels then show +0 and the method returns before touching the baseline.
        stAffect _Affect = null;
        if (m_selectRole != null)
        {
            int iJinJie = m_selectRole.GetAttr((int)AttributeID.ATTR_METIER);
            int iZhuHunLvl = m_selectRole.GetAttr((int)AttributeID.ATTR_ZHUHUN);
            _Affect = CGameWorld.GetAffectManger().GetZhuHunAffect(iJinJie, iZhuHunLvl);
        }
        if (m_addOffence != null)
        {
            sb.Length = 0;
            sb.Append(CRoleDefine.GetRoleAttrString((int)AttributeID.ATTR_ATTACK)).Append(": [00FF00]+");
            sb.Append(_Affect != null ? _Affect.iAttackAugm : 0);
            m_addOffence.text = sb.ToString();
        }
        if (m_addHp != null)
        {
            sb.Length = 0;
            sb.Append(CRoleDefine.GetRoleAttrString((int)AttributeID.ATTR_HEALTH)).Append(": [00FF00]+");
            sb.Append(_Affect != null ? _Affect.iHpAugm : 0);
            m_addHp.text = sb.ToString();
        }
        if (m_addMagicDef != null)
        {
            sb.Length = 0;
            sb.Append(CRoleDefine.GetRoleAttrString((int)AttributeID.ATTR_MAGIC_DEFENCE)).Append(": [00FF00]+");
            sb.Append(_Affect != null ? _Affect.iMagicDefen : 0);
            m_addMagicDef.text = sb.ToString();
        }
        if (m_addPhysicDef != null)
        {
            sb.Length = 0;
            sb.Append(CRoleDefine.GetRoleAttrString((int)AttributeID.ATTR_PHYSIC_DEFENCE)).Append(": [00FF00]+");
            sb.Append(_Affect != null ? _Affect.iDefAugm : 0);
            m_addPhysicDef.text = sb.ToString();
        }
        //计算属性加成
        if (_Affect == null) { return; }
        //记录
        int[] _ZhuHunAffectValue = new int[] { _Affect.iHpAugm, _Affect.iDefAugm, _Affect.iMagicDefen, _Affect.iAttackAugm };
        for(int k =0;k<ATTR_COUNT;k++)
        {
            if(!isAddZhuHun)
            {
                m_addAttrs[k] = _ZhuHunAffectValue[k];
                m_befAttrs[k] = _ZhuHunAffectValue[k];
            }
            else
            {
                // Example: baseline health 100, new health bonus 150 gives a gain of 50 and a new
                // baseline of 150.
                if(_ZhuHunAffectValue[k]>m_befAttrs[k])
                {
                    m_addAttrs[k] = _ZhuHunAffectValue[k] - m_befAttrs[k];
                    m_befAttrs[k] = _ZhuHunAffectValue[k];
                }
                else
                {
                    // A bonus that did not rise records no gain, and the higher baseline is kept.
                    m_addAttrs[k] = 0;
                }
            }
        }
        if(isAddZhuHun)
        {
            SetAttrEffect();
        }
    }

    /// <summary>
    /// Builds one green line per attribute whose gain is above 0, in m_indexToAttr order, and hands
    /// the list to the shared text effect manager; that manager is skipped if it is null.
    /// </summary>
    private void SetAttrEffect()
    {
        int _iKey = 0;
        List<string> _Str = new List<string>();
        for (int j = 0; j < ATTR_COUNT; j++)
        {
            _iKey = m_indexToAttr[j];
            if (m_addAttrs[j] > 0)
            {
                _Str.Add(string.Format("[00ff00]{0}: +{1}[-]", CRoleDefine.GetRoleAttrString(_iKey), m_addAttrs[j]));
            }
        }
        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(_Str);
        }
    }

    /// <summary>
    /// 跑马灯效果
    /// </summary>
    private void InitDisplay()
    {
        // Builds the rows once; without a template or a start transform nothing is created, and
        // m_displays stays null.
        if (m_displays == null)
        {
            if (m_displayTemplate == null || m_displayStart == null) { return; }

            int count = MAX_VISIBLE_DISPLAY + 1;
            m_displays = new LinkedList<IcZhuHunDisplay>();
            for (int i = 0; i < count; i++)
            {
                GameObject go = Instantiate(m_displayTemplate.gameObject) as GameObject;
                if (go != null)
                {
                    IcZhuHunDisplay display = go.GetComponent<IcZhuHunDisplay>();
  
                    Transform trans = display.cachedTransform;
                    CUtil.AddChild(m_displayStart, trans);
                    // Rows are stacked downward from the start transform, row i at y = -i *
                    // DISPLAY_HEIGHT.
                    trans.localPosition = new Vector3(0, -1 * i * DISPLAY_HEIGHT, 0);
                    m_displays.AddLast(display);
                }
            }
        }
    }

    /// <summary>
    /// Puts every row back at its resting slot in list order, the same layout InitDisplay creates.
    /// </summary>
    private void ResetDisplayPos()
    {
        if (m_displays != null)
        {
            LinkedListNode<IcZhuHunDisplay> linkNode = m_displays.First;
            int n = 0;
            while (linkNode != null)
            {
                IcZhuHunDisplay display = linkNode.Value;
                if (display != null)
                {
                    display.cachedTransform.localPosition = new Vector3(0, -1 * n * DISPLAY_HEIGHT, 0);
                }
                linkNode = linkNode.Next;
                n++;
            }
        }
    }

    /// <summary>
    /// Gives each row the current role and, when updateLvl is true, a level and a status taken from
    /// its place in the list.
    /// </summary>
    public void UpdateDisplay(bool updateLvl = true)
    {
        if (m_displays == null)
        {
            InitDisplay();
        }
        if (m_selectRole == null) { return; }
        int iZhuHunLvl = m_selectRole.GetAttr((int)AttributeID.ATTR_ZHUHUN);
        // Infusion levels 0 and 1 both start the column at level 1, so the first row never shows
        // level 0.
        int lvlStart = iZhuHunLvl < 1 ? 1 : iZhuHunLvl;
        LinkedListNode<IcZhuHunDisplay> linkNode = m_displays.First;
        int n = 0;
        while (linkNode != null)
        {
            IcZhuHunDisplay display = linkNode.Value;
            if (display != null)
            {
                display.role = m_selectRole;
                if (updateLvl)
                {
                    display.level = n + lvlStart;
                    // Example with infusion level 5: rows show 5 to 9; 5 is Activated, 6 is
                    // InActivated and stored as m_inactiveDisplay, and 7 to 9 are Locked. Any
                    // level above 90 is Unopened.
                    if (display.level <= iZhuHunLvl) { display.status = eDisplayStatus.Activated; }
                    else if (display.level > 90) { display.status = eDisplayStatus.Unopened; }
                    else if (display.level == iZhuHunLvl + 1) { m_inactiveDisplay = display; display.status = eDisplayStatus.InActivated; }
                    else { display.status = eDisplayStatus.Locked; }
                    display.UpdateInfo();
                }
            }
            linkNode = linkNode.Next;
            n++;
        }
    }

    public void ScrollDisplay()
    {
        if (m_selectRole == null) { return; }
        // Stops any scroll or effect still running before new ones start.
        StopAllCoroutines();
        if (m_inactiveDisplay != null)
        {
            StartCoroutine(EffectCoroutine(m_inactiveDisplay.m_activeEffect));
        }
        int iZhuHunLvl = m_selectRole.GetAttr((int)AttributeID.ATTR_ZHUHUN);
        // Going from level 0 to 1 leaves the first row at level 1, so the column only needs
        // refreshing; from level 2 on, each infusion moves the first level up by one, which
        // matches a one-row scroll.
        if(iZhuHunLvl<2 )
        {
            UpdateDisplay();
            return;
        }
        StartCoroutine(ScrollCoroutine(0.5f));
    }

    /// <summary>
    /// Eases the column up by one row over the given duration, then rotates the top row to the
    /// bottom, snaps every row to its slot and lets UpdateDisplay reassign levels and statuses.
    /// </summary>
    private IEnumerator ScrollCoroutine(float duration)
    {
        if (m_displays == null) { yield break; }
        LinkedListNode<IcZhuHunDisplay> linkNode = null;

        if (duration > float.Epsilon)
        {
            // With offset = H - a(d - elapsed)^2 and a = H / d^2, the offset is 0 at the start and
            // H at the end, and the motion slows toward the end.
            float halfAc = DISPLAY_HEIGHT / duration / duration;
            while (m_ScrollTime < duration)
            {
                yield return null;
                m_ScrollTime += Time.deltaTime;
                float t = duration - m_ScrollTime;
                // Example: H 132, duration 0.5 gives a = 528; after 0.25 s, t is 0.25 and the
                // offset is 132 - 528 * 0.0625 = 99.
                float fScroll = DISPLAY_HEIGHT - halfAc * t * t;

                linkNode = m_displays.First;
                int n = 0;
                while (linkNode != null)
                {
                    IcZhuHunDisplay display = linkNode.Value;
                    if (display != null)
                    {
                        Vector3 pos = new Vector3(0, fScroll - n * DISPLAY_HEIGHT, 0);
                        display.cachedTransform.localPosition = pos;
                    }
                    linkNode = linkNode.Next;
                    n++;
                }
            }
        }

        // Skips the top row, which has scrolled out of view; each later row i moves to y = (1 - i)
        // * H, one slot higher than before.
        linkNode = m_displays.First;
        if (linkNode != null)
        {
            linkNode = linkNode.Next;
        }
        int i = 1;
        while (linkNode != null)
        {
            IcZhuHunDisplay display = linkNode.Value;
            if (display != null)
            {
                float yPos = (1 - i) * DISPLAY_HEIGHT;
                display.cachedTransform.localPosition = new Vector3(0, yPos, 0);
            }
            linkNode = linkNode.Next;
            i++;
        }

        if (m_displays.Count > 0)
        {
            linkNode = m_displays.First;
            if (linkNode == null) { yield break; }

            IcZhuHunDisplay display = linkNode.Value;
            if (display != null)
            {
                // The old top row goes to the lowest slot and the end of the list, so the list
                // order again matches screen order.
                display.cachedTransform.localPosition = new Vector3(0, -1 * MAX_VISIBLE_DISPLAY * DISPLAY_HEIGHT, 0);
                int iZhuHunLvl = m_selectRole != null ? m_selectRole.GetAttr((int)AttributeID.ATTR_ZHUHUN) : 0;
                int lvlStart = iZhuHunLvl < 1 ? 1 : iZhuHunLvl;
                display.level = lvlStart + MAX_VISIBLE_DISPLAY;
                m_displays.RemoveFirst();
                m_displays.AddLast(display);
                if(display == m_inactiveDisplay)
                {
                    m_inactiveDisplay = null;
                }
            }
        }
        m_ScrollTime = 0;
        // Reassigns every row's level and status from the new order, which also picks the new
        // m_inactiveDisplay.
        UpdateDisplay();
    }

    /// <summary>
    /// Spawns the effect prefab under the given transform and destroys it after one second; with no
    /// prefab or no parent it does nothing.
    /// </summary>
    private IEnumerator EffectCoroutine(Transform effectParent)
    {
        if (m_effectPrefab == null || effectParent == null) { yield break; }
        if (m_activeEffect != null)
        {
            // Removes an effect left over when an earlier coroutine was stopped before its
            // cleanup.
            CUtil.Destroy(m_activeEffect);
        }

        GameObject go = Instantiate(m_effectPrefab) as GameObject;
        if (go != null)
        {
            m_activeEffect = go;
            Transform effectTrans = go.transform;
            CUtil.AddChild(effectParent, effectTrans);
            // Moves the effect onto its parent's layer, so it is drawn with the rest of that UI.
            CUtil.SetLayerRecursively(go, effectParent.gameObject.layer);
            yield return new WaitForSeconds(1.0f);
            CUtil.Destroy(go);
        }
    }
}
