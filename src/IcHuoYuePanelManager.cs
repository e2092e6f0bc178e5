using UnityEngine;

/// <summary>
/// 日常活跃度界面（huoyuepanel）
/// </summary>
public class IcHuoYuePanelManager : MonoBehaviour
{
}
