/*
 * Drives the tower's main panel. Five buttons share one handler that switches on their index, and
 * UpdateInfo reads the current floor and first upcoming role from IcArenaTower, shows the fight
 * role in a disabled slot and labels the next floor. Three corner groups slide in on update and
 * out on Back, and Back closes the tower only after the slide time has passed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class IcArenaTowerMain : MonoBehaviour
{
	/// <summary>
	/// Matches the five EBtnType values before Max; each m_buttons entry's index is its EBtnType
	/// value.
	/// </summary>
	private const int	MAX_BUTTON_NUM = 5;
	private enum EBtnType
	{
		Back = 0,
		Help,
		Shop,
		Award,
		Challenge,
		
		Max,
	}
	
	[SerializeField]
	private GameObject		m_animatorTopLeftObj		= null;
	[SerializeField]
	private GameObject		m_animatorTopRightObj		= null;
	[SerializeField]
	private GameObject		m_animatorBottomRightObj	= null;
	[SerializeField]
	private GameObject		m_slot						= null;
	[SerializeField]
	private GameObject		m_templateSlot				= null;
	[SerializeField]
	private UILabel			m_label						= null;
	[SerializeField]
	private GameObject[]	m_buttons					= new GameObject[MAX_BUTTON_NUM];

	private IcRole			m_pNowRole;
	private int				m_iNowCeng;
	/// <summary>
	/// Duration of every slide, and also the delay before Back closes the tower.
	/// </summary>
	private float			m_iMoveTime					= 1.0f;
	
	void Awake()
	{
		for(int i=0;i<MAX_BUTTON_NUM; i++)
		{
			// Passing the index lets one handler serve all buttons.
			UIEventListener.Get(m_buttons[i], i).onClickIndex += OnTraggleBtn;
		}
	}
	void Start()
	{
		UpdateInfo();
	}
	private void OnTraggleBtn(GameObject go, int iIndex)
	{
		switch((EBtnType)iIndex)
		{
			case EBtnType.Back:
				ShowAnimator(false);
				StartCoroutine(AnimatorEnd());
				break;
			case EBtnType.Help:
				IcArenaTowerPanel.Instance.ShowLookUI();
				break;
			case EBtnType.Shop:
				IcArenaTowerPanel.Instance.ShowCourageShop();
				break;
			case EBtnType.Award:
				IcArenaTowerPanel.Instance.ShowAwardUI();
				break;
			case EBtnType.Challenge:
				// A floor below 1 means nothing is left to challenge, so a message is shown
				// instead.
				if(m_iNowCeng < 1)
				{
					IcMessageQueue.PushMessage(Language.Get("Msg_YoutAreWuDi"));
					return;
				}
				// The main role needs at least NEED_NAILI_BY_CHALLENGE_ARENA_TOWER of this
				// attribute before a challenge can start.
				if (CGameWorld.MainRole().GetSaveAttr((int)EPA.EPA_NaiLi) < IcArenaTower.NEED_NAILI_BY_CHALLENGE_ARENA_TOWER)
				{
					Language.ShowToClientMsg(EToClientMsg.Msg_Err_NaiLi);
					return;
				}
				// Records the upcoming role as the challenge role, then opens the formation UI
				// once the stairs move finishes.
				IcArenaTower.Instance.ClearNowChallengeRole(m_pNowRole);
				CStairsCen.Instance.MoveToFight(OpenZhenUI);
				break;
		}
	}
	private void OpenZhenUI()
	{
		IcArenaTowerPanel.Instance.ShowZhenUI(m_pNowRole);
	}
	
	//执行更新
	public void UpdateInfo()
	{
		m_pNowRole  = IcArenaTower.Instance.GetNowChallengeRole();
		m_iNowCeng = IcArenaTower.Instance.m_iNowCeng;
		
		CUtil.DeleteAllChildren(m_slot);
		IcRole pRole = CGameWorld.FightRole();
		if(pRole != null)
		{
			IcSlot pItem = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
			if(null != pItem)
			{
				pItem.ServedObj = pRole;
				pItem.IsEnable = false;
			}
		}
		// The stored floor is one below the floor shown, so 4 is labelled as 5.
		m_label.text = string.Format(Language.Get("FormatArenaTowerCeng"), (m_iNowCeng+1));
		ShowAnimator(true);
	}

	/// <summary>
	/// Waiting for m_iMoveTime lets the slide-out finish before the challenge role is cleared and
	/// the tower closes.
	/// </summary>
	IEnumerator AnimatorEnd()
	{
		yield return new WaitForSeconds(m_iMoveTime);
		IcArenaTower.Instance.ClearNowChallengeRole();
		IcCommonUIManager.Instance.ArenaTower.OnClose();
		yield return null;
	}
	
	/// <summary>
	/// Opening snaps each group to its off-screen offset and eases it to 0; closing snaps it to 0
	/// and eases it back out. Unassigned groups are skipped.
	/// </summary>
	private void ShowAnimator(bool bOpen)
	{
		//动画
		if(null != m_animatorTopLeftObj)
		{
			if(bOpen)
			{
				m_animatorTopLeftObj.transform.localPosition = new Vector3(-150f, 0f, 0f);
				iTween.MoveTo(m_animatorTopLeftObj, 
							iTween.Hash (
									"x", 0,
									"time", m_iMoveTime, 
									"islocal", true, 
									"easetype", iTween.EaseType.easeOutCubic));
			}
			else
			{
				m_animatorTopLeftObj.transform.localPosition = new Vector3(0f, 0f, 0f);
				iTween.MoveTo(m_animatorTopLeftObj, 
							iTween.Hash (
									"x", -150, 
									"time", m_iMoveTime, 
									"islocal", true, 
									"easetype", iTween.EaseType.easeInCubic));
			}
		}
		if(null != m_animatorTopRightObj)
		{
			if(bOpen)
			{
				m_animatorTopRightObj.transform.localPosition = new Vector3(0f, 500f, 0f);
				iTween.MoveTo(m_animatorTopRightObj, 
							iTween.Hash (
									"y", 0,
									"time", m_iMoveTime, 
									"islocal", true, 
									"easetype", iTween.EaseType.easeOutCubic));
			}
			else
			{
				m_animatorTopRightObj.transform.localPosition = new Vector3(0f, 0f, 0f);
				iTween.MoveTo(m_animatorTopRightObj, 
							iTween.Hash (
									"y", 500, 
									"time", m_iMoveTime, 
									"islocal", true, 
									"easetype", iTween.EaseType.easeInCubic));
			}
		}
		if(null != m_animatorBottomRightObj)
		{
			if(bOpen)
			{
				m_animatorBottomRightObj.transform.localPosition = new Vector3(120f, 0f, 0f);
				iTween.MoveTo(m_animatorBottomRightObj, 
							iTween.Hash (
									"x", 0,
									"time", m_iMoveTime, 
									"islocal", true, 
									"easetype", iTween.EaseType.easeOutCubic));
			}
			else
			{
				m_animatorBottomRightObj.transform.localPosition = new Vector3(0f, 0f, 0f);
				iTween.MoveTo(m_animatorBottomRightObj, 
							iTween.Hash (
									"x", 120, 
									"time", m_iMoveTime, 
									"islocal", true, 
									"easetype", iTween.EaseType.easeInCubic));
			}
		}
	}
}
