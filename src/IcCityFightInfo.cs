/*
 * Drives a fight-screen panel with a scroll bar that edits the fight role's speed rate, and a hero
 * panel showing name, level, icon, experience and stamina. InitSpeedScrollBar must run before
 * ScrollBar, which reads the last two entries of m_scrollValueList. InitBaseInfo must run before
 * UpdateInfo, which otherwise does nothing. The private setters skip widgets that are not
 * assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcCityFightInfo : MonoBehaviour {
	
	[SerializeField] UIScrollBar m_bar;
	[SerializeField] UILabel m_speedText;


	float m_speed;
	float m_initSpeed;
	float m_roleSpeedRate;



	[SerializeField] UILabel m_heroName;
	[SerializeField] UILabel m_heroLevel;
	
	[SerializeField] UISprite m_heroIcon;
	[SerializeField] UISprite m_heroSlider;
	[SerializeField] UILabel m_expValue;
	
	[SerializeField] UISprite m_TiLiSlider;
	[SerializeField] UILabel m_TiLiValue;
	
	[SerializeField] IcMoneyInfoUI m_pMoneyInfo;
	
	float f;

	IcRegulator m_refreshRoleInfoTime;
	IcRole currentRole;
	

	/// <summary>
	/// History of bar values; ScrollBar compares its last two entries to see how far the bar moved
	/// since the previous call.
	/// </summary>
	List<float> m_scrollValueList = new List<float>();

	private float BarSCrollValue{ get{ if(null != m_bar){ return m_bar.scrollValue;}else{ return 0.0f;}} set{if(null != m_bar) {m_bar.scrollValue = value;}}}
	private string SpeedText{  set{if(null != m_speedText) { m_speedText.text = value;}}}
	
	public void InitSpeedScrollBar() {
		m_initSpeed = CGameWorld.FightRole ().m_roleSpeedRate;
		m_speed = m_initSpeed;

		// Maps a rate of 1 to 5 onto the bar's 0 to 1 range, e.g. rate 3 gives 0.5.
		BarSCrollValue = (m_speed - 1f)/4f;
		SpeedText = m_speed.ToString () + "(rate)";

		m_scrollValueList.Add (BarSCrollValue );

		TypeId = CGameWorld.FightRole().GetTypeId();
		RoleSpeedRate = CGameWorld.FightRole ().m_roleSpeedRate;
	
	}
	int TypeId{ get; set;}
	bool IsRoleChanged{get{	if(CGameWorld.FightRole().GetTypeId() != TypeId){ return true;}else{return false;}}}
	
	float  RoleSpeedRate{ get{ return m_roleSpeedRate;} set{m_roleSpeedRate = value;}}

	public void ScrollBar() {


		m_scrollValueList.Add (BarSCrollValue);
		float barLatest = m_scrollValueList [m_scrollValueList.Count - 1];
		float barPre = m_scrollValueList [m_scrollValueList.Count - 2];

		// Capped at 50 entries; after clearing, the current value is added back so the next call
		// still has a predecessor.
		if (m_scrollValueList.Count > 50) {
			m_scrollValueList.Clear();
			m_scrollValueList.Add (BarSCrollValue);
		}
		if (barLatest != barPre) {
			// Inverse of the mapping in InitSpeedScrollBar: moving the bar from 0.5 to 0.75 adds
			// 1.0 to the rate.
			CGameWorld.FightRole ().m_roleSpeedRate += (barLatest - barPre)*4f;

			RoleSpeedRate = CGameWorld.FightRole ().m_roleSpeedRate;
			m_speedText.text = CGameWorld.FightRole ().m_roleSpeedRate.ToString() + "(rate)";
		} else {
			// When the fight role is switched without moving the bar, the remembered rate is
			// copied onto the new role so the speed carries over.
			if(IsRoleChanged){
				TypeId = CGameWorld.FightRole().GetTypeId();
				CGameWorld.FightRole().m_roleSpeedRate = RoleSpeedRate;
			}

		}


	}
	
	
	private string HeroNameText{
		set{
			if(null != m_heroName){
				m_heroName.text = value;
			}
		}
	}
	
	private string HeroLevelText{
		set{
			if(null != m_heroLevel){
				m_heroLevel.text = value;
			}
		}
	}
	
	private string HeroIconSpriteName{
		set{
			if(null != m_heroIcon){
				m_heroIcon.spriteName = value;
			}
		}
	}
	
	private float HeroSliderNum{
		set{
			if(null != m_heroSlider){
				m_heroSlider.fillAmount = value;
			}
		}
	}
	
	private string ExpValue{
		set{
			if(null != m_expValue){
				m_expValue.text = value;
			}
		}
	}
	
	private float TiLiSliderNum{
		set{
			if(null != m_TiLiSlider){
				m_TiLiSlider.fillAmount = value;
			}
		}
	}
	
	private string TiLiValue{
		set{
			if(null != m_TiLiValue){
				m_TiLiValue.text = value;
			}
		}
	}
	
	
	public void UpdateHeroInfo(IcRole role){
		HeroNameText = role.GetName();


		int level = role.GetAttr( (int)ERoleAttr.ERA_Level);
		HeroLevelText = level.ToString();
		HeroIconSpriteName = role.GetTypeId().ToString();
		
		int curLevelExe = role.GetAttr((int)ERoleAttr.ERA_LevelExp);
		// Fraction of the level's experience, e.g. 250 of 1000 gives 0.25, shown as 25.00%.
		f = (float)curLevelExe / (float)CGameWorld.GetRoleManager().GetLevelExe(level);
		
		HeroSliderNum = f;
		ExpValue = string.Format("{0:F2}%",f*100);
		
		// Stamina is read from the main role, not from the role passed in, and scaled against a
		// fixed 100, e.g. 60 fills 0.6 and shows 60/100.
		int tiLi = CGameWorld.MainRole().GetSaveAttr((int)ERoleAttr.ERA_TiLi);
		TiLiSliderNum = tiLi / 100f;
		TiLiValue = string.Format("{0}/{1}",tiLi,100);
		
		if(null != m_pMoneyInfo){
			m_pMoneyInfo.UpdateMoney();
		}
	}
	
	public void InitBaseInfo(){
		m_refreshRoleInfoTime = new IcRegulator(0.5f);
	}
	
	public void UpdateInfo() {
		if(null != m_refreshRoleInfoTime){
			// The hero panel is refreshed only when the regulator created in InitBaseInfo reports
			// ready.
			if(m_refreshRoleInfoTime.IsReady()){
				currentRole = CGameWorld.FightRole();
				if(null != currentRole){
					UpdateHeroInfo(currentRole);
				}
			}
		}

		
		
	}
	

}
