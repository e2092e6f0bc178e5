/*
 * Shows a skill's name, the rank it requires, its level and its description. The rank id is the
 * skill's level info (1, 0) plus a quarter of the current level, capped at 16. For example, a base
 * of 3 at level 10 gives 5. When showing the next level, the rank text is green if the player's
 * rank id reaches it and red otherwise.
 */
using UnityEngine;

public class IcJunXianSkillInfo : MonoBehaviour {

	[SerializeField]
	UILabel m_name;
	[SerializeField]
	UILabel m_needJunXian;
	[SerializeField]
	UILabel m_level;
	[SerializeField]
	UILabel m_info;
	
	void Clear() {
		m_name.text = string.Empty;
		m_needJunXian.text = string.Empty;
		m_level.text = string.Empty;
		m_info.text = string.Empty;
	}

	public void UpdateInfo(CBaseSkill pSkill, int iNowLvl, bool bNow) {
		if (null == pSkill) {
			return;
		}

		int iNextLvl = pSkill.GetSkillInfo().GetLevelInfo(1, 0) + iNowLvl / 4;
		if (iNextLvl >= 17) {
			iNextLvl = 16;
		}
		// name
		if (bNow) {
			m_name.text = pSkill.m_pAttrInfo.GetName();
		} else {
			m_name.text = string.Format(Language.Get("FormatNextJunXianLvl"), pSkill.m_pAttrInfo.GetName());
			m_needJunXian.color = CGameWorld.MainRole().m_iJunXianId >= iNextLvl ? Color.green : Color.red;
		}
		stJunXianInfo pJunXian = CGameWorld.GetRoleManager().FindJunXian(iNextLvl);
		if (null != pJunXian) {
			m_needJunXian.text = string.Format(Language.Get("FormatNeedJunXian"), pJunXian.strName);
		}
		// Levels above 85 show the full-skill text with no description.
		if (iNowLvl > 85) {
			m_level.text = Language.Get("Text_SkillIsFull");
			m_info.text = string.Empty;
		} else {
			m_level.text = string.Format(Language.Get("FormatJunXianSkill"), iNowLvl);
			m_info.text = pSkill.GetSkillCurInfoByLvl(iNowLvl);
		}
	}
}
