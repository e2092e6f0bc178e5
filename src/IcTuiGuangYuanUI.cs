using UnityEngine;


// 推广员界面.

public class IcTuiGuangYuanUI : MonoBehaviour 
{

	enum Button_Type
	{
		BT_BeiYaoQingRen,		//被邀请人，绑定推广员 
		BT_TuiGuangYuan,		// 成为推广员
		BT_BindingPromotion,	//	绑定推广员面板
		BT_Close,				//	关闭绑定推广员面板
		
		BT_RegisterPromotion, 	// 注册推广员
		BT_AllTake,				//	全部领取奖励
		
		BT_YiJianTuiGuang,		//	一键推广
		BT_RegisterClose,		// 关闭推广员面板
		
		BT_ClosePlatform,		//关闭推广平台
		
		BT_PlatformQQ,			// qq
		BT_PlatformQzone,
		BT_PlatformWx,			//wx
		BT_PlatformWxQ,			//wxq
		BT_Max_Button_Num,		//最大数
	};
	
	/// <summary>
	/// Equals the number of buttons, 13, as long as BT_Max_Button_Num stays the last value.
	/// </summary>
	private const int MAX_BUTTON_NUM = (int)(Button_Type.BT_Max_Button_Num);
	private const int MAX_PANEL_BUTTON_NUM = 2;
	// Use this for initialization
	void Awake () 
	{
		
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
}
