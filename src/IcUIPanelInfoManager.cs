/*
 * Holds serialized labels for gold, silver, diamond, fight and fatigue counts, and closes a named
 * window by deleting it and then calling SetWindow with GetMapType() and true.
 */
using UnityEngine;


public class IcUIPanelInfoManager : MonoBehaviour
{
	//拥有金币的label
	[SerializeField]
	[HideInInspector]
	private UILabel m_gloldNum;
	//拥有银币的label
	[SerializeField]
	[HideInInspector]
	private UILabel m_silverNum;
	//拥有钻石的label
	[SerializeField]
	[HideInInspector]
	private UILabel m_diamondNum;
	//拥有战斗力的label
	[SerializeField]
	[HideInInspector]
	private UILabel m_fightNum;
	//拥有疲劳的label
	[SerializeField]
	[HideInInspector]
	private UILabel m_pilaoNum;

	public void ClosePanel(string panel)
	{
		IcCommonUIManager.Instance.DeleteWindow(panel);
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType (),true);
	}
}
