/*
 * Shows the hero advancement (jinjie) screen for the hero given to SetRole. It displays current
 * stats beside a preview of the next quality step, the star row, and the required material with
 * owned and needed counts. The advance button checks star, level, maximum-quality and material
 * rules locally before the role manager sends the request. JinJieReturn applies the server reply
 * to the hero, refreshes the screen through SetRole and runs SetAnimationEffect. That coroutine
 * slides the panels apart, shows the stat gains, and then either hands over to the skill display
 * or slides the panels back. m_addAttrs carries the previewed gains from SetRoleAttr to the gain
 * text shown after success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// @brief 英雄属性面板 - 英雄进阶界面
/// </summary>
public class IcAttributeJinjieUI : MonoBehaviour 
{
	private enum Button_Type
	{
		BT_Jinjie = 0,
		BT_Close = 1,
		
		BT_Max,
	}

	/// <summary>
	/// Number of wired buttons; index 0 is advance and 1 is close, matching Button_Type.
	/// </summary>
	private const  int MAX_BUTTON_NUM = 2;
	private const  int MAX_STAR_NUM = 5;
	
	[SerializeField]
	private UIAtlas 		m_shareUIAtlas 			= null;
	[SerializeField]
	private GameObject 		m_materialDefaultParent = null;
	[SerializeField]
	private GameObject 		m_materialDefaultPrefab = null;
	[SerializeField]
	private GameObject[]    m_allButtons 			= new GameObject[MAX_BUTTON_NUM]; 

	//当前选中的英雄
	private IcRole 			m_selRole 				= null;
	//当前英雄 进阶前 品质描述
	[SerializeField]
	private UILabel 		m_bJinjieName 			= null; 
	//当前英雄 进阶后 品质描述
	[SerializeField]
	private UILabel 		m_aJinjieName 			= null; 
	//英雄进阶次数是否已满
	private bool 			m_iFull 				= false; 
	
	//进阶材料道具对象
	private CIsItem 		m_matItem 				= null;
	//进阶所需材料数
	private int				m_matNeedNum 			= 0;
	//当前拥有材料数
	private int				m_matHaveNum			= 0;
	
	[SerializeField]
	private UILabel[]		m_beforAttrLable 		= new UILabel[4];
	[SerializeField]
	private UILabel[]		m_afterAttrLabl 		= new UILabel[4];
	[SerializeField]
	private IcModelView		m_modeView				= null;
	/// <summary>
	/// Type id of the hero last shown in the model view; SetRoleModeView skips rebuilding the model
	/// while it matches.
	/// </summary>
	private int				m_roleTypeId			= 0;

	[SerializeField]
	private UILabel			m_matNum				= null;
	[SerializeField]
	private UISlider		m_matSlider 			= null;
	[SerializeField]
	private GameObject		m_slotParent			= null;
	[SerializeField]
	private GameObject		m_slotPrefab			= null;

	/// <summary>
	/// Per-stat gain of the next quality step, filled by SetRoleAttr and shown as gain text after a
	/// successful advance.
	/// </summary>
	private int[]			m_addAttrs				= new int[4];
	/// <summary>
	/// Quality table row for the hero's current quality, set as a side effect of GetNeedMatNum. The
	/// advance button does nothing while it is null.
	/// </summary>
	private stQualityLvlInfo m_pAdvanceInfo			= null;

	[SerializeField]
	private GameObject		m_leftPart				= null;
	[SerializeField]
	private GameObject		m_rightPart				= null;
	[SerializeField]
	private GameObject		m_downPart				= null;
	[SerializeField]
	private UISprite		m_jinjieSuccess			= null;
	[SerializeField]
	private GameObject		m_yanhua				= null;
	private GameObject 		m_yanhuaClone			= null;
	
	[SerializeField]
	private IcGetSkillEffectUI skillEffectUI		= null;

	/// <summary>
	/// Horizontal distance in local units between neighbouring star sprites.
	/// </summary>
	private int				star_space				= 30;

	/// <summary>
	/// Duration in seconds of each panel slide; the skill panel slide takes twice as long.
	/// </summary>
	private float			m_durTime				= 0.2f;

	[SerializeField]
	private UISprite[]		m_roleStars				= new UISprite[MAX_STAR_NUM];

	/// <summary>
	/// @缓存资源
	/// </summary>
	private void CacheAtlas()
	{
		if (m_shareUIAtlas != null)
			CGameWorld.GetUIDataManager().SetAtlas (m_shareUIAtlas);
	}

	void Start()
	{
		InitButtons();
	}

	private void InitButtons()
	{
		for(int i=0; i<MAX_BUTTON_NUM; ++i)
		{
			if(m_allButtons[i] != null)
			{
				UIEventListener.Get(m_allButtons[i],i).onClickIndex += OnTriggerButton;
			}
		}
	}

	/// <summary>
	/// Refreshes the material slot each time the panel becomes active; it returns at once until
	/// SetRole has supplied a hero.
	/// </summary>
	void OnEnable()
	{
		SetRoleJinjieMat ();
	}

	void OnDestroy()
	{
		for(int i=0; i<MAX_BUTTON_NUM; ++i)
		{
			if(m_allButtons[i] != null)
			{
				UIEventListener.Get(m_allButtons[i],i).onClickIndex -= OnTriggerButton;
			}
		}
		
		// On close, asks the attribute panel, if one exists, to refresh player info after any
		// advance made here.
		if(IcCommonUIManager.Instance.AttributePanelManage != null)
			IcCommonUIManager.Instance.AttributePanelManage.RefreshPlayerInfo ();
	}
	
	void OnTriggerButton(GameObject go, int index)
	{
		Button_Type type = (Button_Type)index;
		switch(type)
		{
		case Button_Type.BT_Jinjie:
		{
			TriggerJinjieButton ();
			break;
		}
		case Button_Type.BT_Close:
		// Any index other than advance closes the panel by destroying this object.
		default:
		{
			CUtil.Destroy (gameObject);
			break;
		}
		}
	}

	// @进阶
	private void TriggerJinjieButton()
	{
		if(!CGameWorld.CanClick)
		{
			return ;
		}

		if(m_selRole == null || m_matItem == null || m_pAdvanceInfo == null)
		{
			return ;
		}

		//星级不够
		int addStar = m_selRole.GetAttr(eCreatureAttr.AddStar);
		// Quality is capped by stars at (AddStar + 1) * 10. For example, AddStar 1 allows quality
		// up to 19, so quality 20 needs a third star, which is the addStar + 2 shown in the
		// message.
		if(m_selRole.GetAttr(eCreatureAttr.Quality) >= (addStar + 1) * 10)
		{
			IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNeedStarHave"), addStar + 2));
			return ;
		}

		//等级不够
		int lastQuality = m_selRole.GetAttr(eCreatureAttr.Quality);
		if(m_selRole.GetAttr(eCreatureAttr.Level) < m_pAdvanceInfo.m_iOpenLvl)
		{
			// The message shows (quality + 1) % 10 as the step within the current ten; quality 23,
			// for example, shows 4.
			IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNeedHeroHave"), (lastQuality + 1) % 10, m_pAdvanceInfo.m_iOpenLvl));
			return ;
		}

		// Quality of 50 or more counts as full; SetRoleAttr sets this flag.
		if (m_iFull) 
		{
			Language.ShowToClientMsg (EToClientMsg.Msg_Err_MaxLvl);
			return;
		}

		//材料不足
		bool bMatEnough = m_matHaveNum >= m_matNeedNum ? true:false; 
		if (!bMatEnough) 
		{
			int iItemId = m_matItem.m_iItemID;
			// If the material has a source entry (id above 0), its source window opens under
			// m_materialDefaultParent; otherwise an item error message is shown.
			if (CGameWorld.GetItemManager().GetMaterialDefault(iItemId).m_iId > 0) 
			{
				if (m_materialDefaultParent != null && m_materialDefaultPrefab != null) 
				{
					GameObject clone = CUtil.AddChild (m_materialDefaultParent, m_materialDefaultPrefab);
					IcMaterialDefaultUI matDefaultUI = clone.GetComponent<IcMaterialDefaultUI> ();
					if (matDefaultUI != null) 
					{
						matDefaultUI.SetMaterialDeafault (iItemId,"attributepanel");
					}
				}
			} 
			else 
			{
				Language.ShowToClientMsg (EToClientMsg.Msg_Err_Item);
			}
			return;
		}

		// Only the request is sent here; the hero changes when JinJieReturn handles the reply.
		CGameWorld.GetRoleManager().SendHeroLvlQuality (m_selRole);

		if(IcNewGuideManagerUI.Instance != null)
			IcNewGuideManagerUI.Instance.HandleGuild();
	}
	
	/// <summary>
	/// @设置英雄
	/// </summary>
	public void SetRole(IcRole role)
	{
		// A null role is stored and the method stops, so later button presses and OnEnable do
		// nothing.
		CacheAtlas ();

		m_selRole = role;
		if(role == null)
			return;
		
		SetRoleAttr ();
		SetRoleBaseInfo ();
	}

	//当前英雄 进阶前 品质描述
	private string BJinJieName { set { if (m_bJinjieName != null) m_bJinjieName.text = value; } }

	//当前英雄 进阶后 品质描述
	private string AJinjieName { set { if (m_aJinjieName != null) m_aJinjieName.text = value; } }
	
	/// <summary>
	/// @设置英雄属性
	/// </summary>
	private void SetRoleAttr()
	{
		if(m_selRole == null)
			return;

		int iQuality = m_selRole.GetAttr(eCreatureAttr.Quality);
		m_iFull = true;
		// Below 50 the hero can still advance; at 50 or more, both the name and the stat preview
		// repeat the current values.
		if (iQuality < 50) 
		{
			m_iFull = false;
		}

		if (iQuality > 0) 
		{
			BJinJieName = string.Format ("{0} +{1}", m_selRole.QualityName, m_selRole.GetShowQuality ());
		} 
		else 
		{
			BJinJieName = m_selRole.QualityName;
		}

		//进阶受等级的限制(上一进阶 满级可进阶)
		bool bLessThanLvl = iQuality < (m_selRole.GetAttr(eCreatureAttr.AddStar) + 1) * 10;

		int nIndex = -1;
		int beforValue = 0;
		//英雄基本属性
		for (int i = 0; i < 4; i++) 
		{
			nIndex =  CRoleDefine.g_iCountAttrIndex[i];
			beforValue = m_selRole.GetValidAttr(nIndex);
			m_beforAttrLable[i].text = beforValue.ToString();
		}

		//英雄进阶后属性
		if (!m_iFull) 
		{
			//没满级 克隆一个英雄 计算下一进阶属性
			CBaseCreature selRole = new CBaseCreature();
			selRole.Init(m_selRole.GetRoleInfo());
			selRole.CopyAttr(m_selRole);
			if (bLessThanLvl) 
			{
				selRole.SetAttr(eCreatureAttr.Quality, iQuality + 1);
			}
			selRole.CountAttr();

			AJinjieName = string.Format ("{0} +{1}", m_selRole.QualityName, selRole.GetShowQuality ());

			//下一进阶属性预览
			int afterValue = 0;
			for (int i = 0; i < 4; i++) 
			{
				nIndex =  CRoleDefine.g_iCountAttrIndex[i];
				beforValue = m_selRole.GetValidAttr(nIndex);
				afterValue = selRole.GetValidAttr(nIndex);
				// Only a positive difference is recorded as a gain; otherwise the current value is
				// shown.
				if(afterValue > beforValue)
				{
					m_addAttrs[i] = afterValue - beforValue;
					m_afterAttrLabl[i].text = afterValue.ToString();
				}
				else
				{
					m_afterAttrLabl[i].text = beforValue.ToString();
				}
			}

			selRole = null;
		} 
		else 
		{
			//满级 展示当前英雄信息即可
			for (int i = 0; i < 4; i++) 
			{
				m_addAttrs[i] = 0;
				m_afterAttrLabl[i].text = m_beforAttrLable[i].text;
			}
			if (m_bJinjieName != null)
			{
				AJinjieName = m_bJinjieName.text;
			}
		}
	}

	/// <summary>
	/// @英雄基础信息
	/// </summary>
	private void SetRoleBaseInfo()
	{
		SetRoleModeView(m_selRole);
		SetRoleStar ();
		SetRoleJinjieMat ();
	}

	/// <summary>
	/// @设定英雄3D模型
	/// </summary>
	private void SetRoleModeView(IcRole pRole)
	{
		if(m_modeView != null && pRole != null)
		{
			// Rebuilding the 3D model is skipped when the type id has not changed.
			if(m_roleTypeId == pRole.GetTypeId())
				return ;
			else
				m_roleTypeId = pRole.GetTypeId();

			pRole.DestroyShow();
			pRole.CreateShow(pRole == CGameWorld.FightRole());
			m_modeView.role = pRole;
			m_modeView.RefreshView();
		}
	}

	/// <summary>
	/// @设置当前英雄星级
	/// </summary>
	private void SetRoleStar()
	{
		if(m_selRole == null)
			return ;

		//当前进阶星数
		int iStar = m_selRole.GetAttr(eCreatureAttr.AddStar) + 1;
		
		for(int i=0; i<MAX_STAR_NUM; ++i)
		{
			if(m_roleStars[i] == null)
				break;

			if(i >= iStar)
			{
				m_roleStars[i].enabled = false;
			}
			else
			{
				m_roleStars[i].enabled = true;
				// Stars are centred on zero. With 3 stars, half is 1 and the positions are -30, 0
				// and 30; with 4 stars, half is 2 and the 0.5 shift gives -45, -15, 15 and 45.
				if(iStar % 2 != 0)
				{
					int half = iStar / 2;
					m_roleStars[i].cachedTransform.localPosition = new Vector3((i - half)*star_space, 0, 0); 
				}
				else
				{
					int half = iStar / 2;
					m_roleStars[i].cachedTransform.localPosition = new Vector3((i - half + 0.5f)*star_space, 0, 0);
				}
			}
		}
	}

	//进阶材料数量/需求数量
	private string MatNum { set{ if(m_matNum != null) m_matNum.text = value; } }

	//材料数量进度条
	private float MatSlider { set{ if(m_matSlider != null) m_matSlider.sliderValue = value; } }

	/// <summary>
	/// @设置英雄进阶材料
	/// </summary>
	private void SetRoleJinjieMat()
	{
		if(m_selRole == null)
			return ;

		if(m_slotParent == null || m_slotPrefab == null)
			return;

		// GetNeedMatNum also fills m_pAdvanceInfo. A negative result means full quality, a missing
		// table row or no usable material.
		m_matNeedNum = GetNeedMatNum (out m_matItem);
		if(m_matNeedNum < 0 || m_matItem == null)
			return ;

		// Fragment items are counted through the debris manager, and all other items through the
		// backpack.
		if (m_matItem.m_eType == EIsType.EIS_ITEM_DEBRIS || m_matItem.m_eType == EIsType.EIS_SEVANT_DEBRIS) 
		{
			m_matHaveNum = CGameWorld.GetDebrisManage ().GetDebrisCount (m_matItem.m_iItemID);
		}
		else
		{
			m_matHaveNum = CGameWorld.MainRole ().GetBackPack ().Count (m_matItem.m_iItemID);
		}

		// Each call adds a new slot object at a fixed local position.
		GameObject slotClone = CUtil.AddChild(m_slotParent, m_slotPrefab);
		slotClone.transform.localPosition = new Vector3 (-210, -240, 0);
		IcSlot slotScript = slotClone.GetComponent<IcSlot>();
		if(null != slotScript)
		{
			slotScript.ServedObj = m_matItem;
			slotScript.Name = m_matItem.QualityName;
		}

		MatNum = string.Format ("{0}/{1}", m_matHaveNum, m_matNeedNum);
		// The slider is set only when at least one item is needed, which avoids dividing by zero;
		// 3 of 10, for example, gives 0.3.
		if (m_matNeedNum > 0) 
		{
			MatSlider = (float)m_matHaveNum / (float)m_matNeedNum;
		}
	}

	/// <summary>
	/// @获得英雄进阶所需材料数
	/// </summary>
	private int GetNeedMatNum(out CIsItem item)
	{
		item = null;
		if(m_selRole == null)
			return -1;
		
		int iTypeId  = m_selRole.GetTypeId();
		int iQuality = m_selRole.GetAttr(eCreatureAttr.Quality);

		//满级
		if( iQuality >= 50 )
			return -1;

		//查表错误						
		m_pAdvanceInfo = CGameWorld.GetRoleManager().GetQualityLvl(iQuality);
		if (m_pAdvanceInfo == null)
		{
			IcLog.LogError(string.Format("Can't Find RoleQuality Info, iTypeId={0},iQuailty={1}", iTypeId, iQuality));
			return -1;
		}
		
		//进阶所需材料
		for (int i = 0; i < 2; ++i)
		{
			// Of the two material columns, the first with a positive id and count whose item
			// exists is used; the second serves only as a fallback.
			if (m_pAdvanceInfo.m_iItemId[i] >= 1 && m_pAdvanceInfo.m_iItemNum[i] >= 1)
			{
				CIsItem pItem = CGameWorld.GetItemManager().Search(m_pAdvanceInfo.m_iItemId[i]);
				if (pItem == null)
					continue;
				
				item = pItem;
				return m_pAdvanceInfo.m_iItemNum[i];
			}
		}
		
		return -1;
	}

	/// <summary>
	/// @进阶返回结果
	/// </summary>
	public void JinJieReturn(CG_CmdPacket pPacket)
	{
		if (m_selRole == null) 
		{
			return;
		}

		// The reply is read as a result byte, then on success the servant data id, the new quality
		// byte and the opened skill id as a short. The reads must follow this packet order.
		EToClientMsg result = (EToClientMsg)pPacket.ReadSByte();
		if (result == EToClientMsg.Msg_OK) 
		{
			//进阶数据相应
			int iServantDataId = pPacket.ReadInt();
			// A reply for another servant is ignored, and its remaining fields are left unread.
			if(iServantDataId != m_selRole.m_iDataId)
				return;

			// A servant attached to a host is detached before the quality change and reattached
			// after recounting, so the host's totals are rebuilt from the new stats.
			if(m_selRole.m_pHoster != null && m_selRole.m_iHelpIndex >= 0)
			{
				m_selRole.m_pHoster.AttachOrDetachServant(false, m_selRole);
				m_selRole.SetAttr(eCreatureAttr.Quality, pPacket.ReadSByte());
				m_selRole.CountAttr();
				m_selRole.m_pHoster.AttachOrDetachServant(true, m_selRole);
			}
			else
			{
				m_selRole.SetAttr (eCreatureAttr.Quality, pPacket.ReadSByte ());
				m_selRole.CountAttr ();
			}

			int iOpenSkillId = pPacket.ReadShort();
			// The coroutine starts before SetRole, so its first step clones m_addAttrs while it
			// still holds the gains of the step just taken. SetRole then overwrites the array with
			// the next step's preview.
			StartCoroutine(SetAnimationEffect(iOpenSkillId));
			SetRole(m_selRole);
		} 
		else 
		{
			Language.ShowToClientMsg(result);
		}
	}

	private bool JinJieSuccess { set{ if(m_jinjieSuccess != null) m_jinjieSuccess.enabled = value; } }

	private IEnumerator SetAnimationEffect(int iOpenSkillId)
	{
		if (m_leftPart == null || m_rightPart == null || m_downPart == null)
			yield break;

		int[] addAttrs = (int[])m_addAttrs.Clone ();

		iTween.MoveTo (m_leftPart, iTween.Hash ("x", -630, "time", m_durTime, "islocal", true));
		iTween.MoveTo (m_rightPart, iTween.Hash ("x", 630, "time", m_durTime, "islocal", true));
		iTween.MoveTo (m_downPart, iTween.Hash ("y", -130, "time", m_durTime, "islocal", true));

		yield return new WaitForSeconds (m_durTime);

		JinJieSuccess = true;

		// The saved gains are swapped in only for SetAttrEffect, and the newer preview array is
		// then put back.
		int[] nextAttrs = m_addAttrs;
		m_addAttrs = addAttrs;
		SetAttrEffect ();
		m_addAttrs = nextAttrs;

		// Any earlier firework effect is destroyed, so only one exists at a time.
		if (m_yanhuaClone != null) 
		{
			CUtil.Destroy (m_yanhuaClone);
		}

		if (m_yanhua != null) 
		{
			m_yanhuaClone = CUtil.AddChild (gameObject, m_yanhua);
			m_yanhuaClone.transform.localPosition = new Vector3 (-200, 0, 0);
		}

		eAnimatorState eState = eAnimatorState.atk0;
		if (m_modeView != null) 
		{
			m_modeView.PlayAnimation (eState);
		}

		// If the advance opened a skill, the skill panel takes over and sliding the panels back is
		// left to SetSkillAnimation(false). Otherwise the panels slide back after the attack
		// animation plus one second.
		CBaseSkill pSkill = CGameWorld.GetSkillManager().FindSkill(iOpenSkillId);
		if (pSkill != null)
		{
			if (skillEffectUI != null) 
			{
				skillEffectUI.SetSkill(pSkill);
			}

			StartCoroutine(SetSkillAnimation(true));
		}
		else
		{
			float timeLength = m_selRole.GetTimeSpan(eState);
			yield return new WaitForSeconds(timeLength+1.0f);

			JinJieSuccess = false;
			
			iTween.MoveTo (m_leftPart, iTween.Hash ("x", -310, "time", m_durTime, "islocal", true));
			iTween.MoveTo (m_rightPart, iTween.Hash ("x", 310, "time", m_durTime, "islocal", true));
			iTween.MoveTo (m_downPart, iTween.Hash ("y", 0, "time", m_durTime, "islocal", true));
		}
	}

	/// <summary>
	/// With isStart true, the skill panel slides in from the left. With false, it slides out to the
	/// right, and after that slide the three panels return to -310, 310 and 0.
	/// </summary>
	public IEnumerator SetSkillAnimation(bool isStart)
	{
		if (skillEffectUI == null) 
		{
			yield break;
		}

		if (isStart) 
		{
			skillEffectUI.cacheTransform.localPosition = new Vector3(-750, -230, 0);
			iTween.MoveTo (skillEffectUI.gameObject, iTween.Hash ("x", 0, "time", m_durTime*2, "islocal", true));
		} 
		else 
		{
			iTween.MoveTo (skillEffectUI.gameObject, iTween.Hash ("x", 750, "time", m_durTime*2, "islocal", true));

			yield return new WaitForSeconds(m_durTime*2);

			JinJieSuccess = false;
			
			iTween.MoveTo (m_leftPart, iTween.Hash ("x", -310, "time", m_durTime, "islocal", true));
			iTween.MoveTo (m_rightPart, iTween.Hash ("x", 310, "time", m_durTime, "islocal", true));
			iTween.MoveTo (m_downPart, iTween.Hash ("y", 0, "time", m_durTime, "islocal", true));
		}
	}

	private void SetAttrEffect()
	{
		int nIndex = 0;
		List<string> list = new List<string> ();

		for (int i = 0; i < 4; i++) 
		{
			nIndex =  CRoleDefine.g_iCountAttrIndex[i];
			if (m_addAttrs[i] > 0) 
			{
				// Only positive gains are listed, each as a green line with the stat's name.
				list.Add (string.Format ("[00ff00]{0}: +{1}[-]", CRoleDefine.GetRoleAttrString (nIndex), m_addAttrs[i]));
			}
		}

		if(IcCommonUIManager.Instance.TextEffectUIManage != null)
			IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(list);
	}
}
