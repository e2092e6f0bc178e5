/*
 * Shows one monster affix entry. SetLevel and SetDescription write text into whichever labels are
 * assigned, and setting trigger recolours the background, picture, level and description together
 * for the active or inactive look.
 */
using UnityEngine;


// 小怪词条的显示,无代码对应文件
public class IcAffectDisplay : MonoBehaviour {
	// 小怪词条背景
	[SerializeField]
	private UISprite m_background = null;
	
	// 小怪词条图片
	[SerializeField]
	private UISprite m_picture = null;
	
	// 小怪词条等级
	[SerializeField]
	private UILabel m_level = null;
	
	// 小怪词条描述
	[SerializeField]
	private UILabel m_description = null;
	
	// 蒙板
	private bool m_trigger = false;
	
	// 小怪词条等级
	public void SetLevel(int level) {
		if (m_level != null) {
			m_level.text = level.ToString();
		}
	}
	
	// 小怪词条的具体描述
	public void SetDescription(string strDesc) {
		if (m_description != null) {
			m_description.text = strDesc;
		}
	}
	
	// 设置小怪词条是激活状态还是非激活状态
	public bool trigger {
		get
		{ 
			return m_trigger; 
		}
		set { 
			// The setter recolours on every assignment, even when the value is unchanged. Until
			// trigger is first set, the widgets keep their own colours, because the false default
			// in m_trigger applies nothing.
			m_trigger = value;
			
			if (m_background != null) {
				Color color = m_trigger ? IcColorDB.GetColor(10, 120, 115, 255) : IcColorDB.GetColor(75, 23, 7, 255);
				m_background.color = color;
			}
			
			if (m_picture != null) {
				Color color = m_trigger ? Color.white : Color.gray;
				m_picture.color = color;
			}
			
			if (m_level != null) {
				Color color = m_trigger ? Color.red : IcColorDB.GetColor(163, 142, 142, 255);
				m_level.color = color;
			}
			
			if (m_description != null) {
				Color color = m_trigger ? IcColorDB.GetColor(255, 217, 4, 255) : IcColorDB.GetColor(163, 142, 142, 255);
				m_description.color = color;
			}
		}
	}
}
