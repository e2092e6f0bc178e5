/*
 * Shows one skill slot of the JunXian window as locked or open, and reports clicks on it.
 * UpdateInfo clears the slot, records its index and fills it from the skill manager; OnClick
 * passes that index and this object to IcCommonUIManager.onRole, which the panel handles.
 */
using System;
using UnityEngine;

/// <summary>
/// 军衔技能脚本
/// </summary>
public class IcJunXianSkill : MonoBehaviour 
{
    [SerializeField]
    private UISprite m_bg;                  //技能框

    [SerializeField]
    private UISprite m_icon;                //技能图标

    [SerializeField]
    private GameObject m_openObj;           //技能信息面板（军衔到达）

    [SerializeField]
    private GameObject m_lockObj;           //技能未开时面板

    [SerializeField]
    private UILabel m_name;                 //技能名称

    [SerializeField]
    private UILabel m_info;                 //技能效果的介绍

    [SerializeField]
    private UILabel m_needInfo;             //技能所需的信息

    private int Index
    {
        get;
        set;
    }

    /// <summary>
    /// 清理所有信息
    /// </summary>
    private void Clear()
    {
        // Clear resets texts, panels and Index but not m_bg's color or m_icon, so those keep
        // earlier values when the skill is not found.
        Index = -1;
        m_openObj.SetActive(false);
        m_lockObj.SetActive(false);
        m_name.text = string.Empty;
        m_info.text = string.Empty;
        m_needInfo.text = string.Empty;
    }

    /// <summary>
    /// 更新技能信息
    /// </summary>
    /// <param name="iSkillId">技能ID</param>
    public void UpdateInfo(int iIndex, int iSkillId, bool bOpen)
    {
        Clear();

        Index = iIndex;

        if (bOpen)
        {
            m_openObj.SetActive(true);
        }
        else
        {
            m_lockObj.SetActive(true);
        }


        CBaseSkill pSkill = CGameWorld.GetSkillManager().FindSkill(iSkillId);
        if (pSkill != null && pSkill.m_pAttrInfo != null)
        {
            // A locked slot gets a gray frame, its name in the not-open format and the JunXian
            // needed to open it; an open one gets a red frame, its icon, name and description.
            if (!bOpen)
            {
                //未开
                //置成灰色
                m_bg.color = Color.gray;

                //显示未开描述和信息
                m_name.text = string.Format(Language.Get("FormatJunXianNoOpen"), pSkill.m_pAttrInfo.GetName());

                stJunXianInfo pInfo = CGameWorld.GetRoleManager().FindSkillOpenJunXian(iSkillId);

                if (pInfo != null)
                {
                    m_needInfo.text = string.Format(Language.Get("FormatJunXianOpen"), pInfo.strName);
                }
            }
            else
            {
                //已开
                //置成红色
                m_bg.color = Color.red;

                m_icon.spriteName = pSkill.m_pAttrInfo.m_szIcon;

                m_name.text = pSkill.m_pAttrInfo.GetName();

                m_info.text = pSkill.m_pAttrInfo.m_szSkillInfo;
            }
        }
    }

    /// <summary>
    /// 监听按键
    /// </summary>
    private void OnClick()
    {
        // NGUI sends OnClick to this object; the delegate is checked first because nothing may be
        // subscribed to it.
        if (null != IcCommonUIManager.Instance.onRole)
        {
            IcCommonUIManager.Instance.onRole(Index, gameObject);
        }
    }
}
