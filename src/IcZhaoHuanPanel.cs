/*
 * Registers itself with IcCommonUIManager while it is alive, so summoning results can reach it,
 * and writes the servant's name into the result label.
 */
using UnityEngine;

/// <summary>
/// 召唤界面（zhaohuanpanel）：召唤与升星结果
/// </summary>
public class IcZhaoHuanPanel : MonoBehaviour
{
	[SerializeField]
	UILabel m_result;

	void Awake()
	{
		IcCommonUIManager.Instance.ZhaoHuanPanelManage = this;
	}

	void OnDestroy()
	{
		// The registration is cleared only if it still points here, so a newer panel that
		// registered in its Awake is kept.
		if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.ZhaoHuanPanelManage == this)
		{
			IcCommonUIManager.Instance.ZhaoHuanPanelManage = null;
		}
	}

	//升星结果：结果码，成功时随后是伙伴编号
	public void AddStarReturn(CG_CmdPacket pPacket)
	{
		EToClientMsg msg = (EToClientMsg)pPacket.ReadSByte();
		// On failure the servant id is not read, and the text for the result code is shown
		// instead.
		if (msg != EToClientMsg.Msg_OK)
		{
			Language.ShowToClientMsg(msg);
			return;
		}
		IcRole servant = CGameWorld.MainRole().GetServantByDataId(pPacket.ReadInt());
		if (servant != null)
		{
			ShowZhaoHuanSecond(servant, false);
		}
	}

	//显示召唤到的伙伴
	public void ShowZhaoHuanSecond(IcRole servant, bool bNew)
	{
		if (m_result != null && servant != null)
		{
			m_result.text = servant.GetName();
		}
	}
}
