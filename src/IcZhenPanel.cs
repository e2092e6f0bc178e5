/*
 * The formation screen: one model view for each formation slot, change buttons for slots 1 and 2,
 * and the total ZhanLi. Start draws everything, registers the panel with IcCommonUIManager and
 * subscribes to OnServantSelected; OnDestroy undoes both. A slot button click comes back through
 * OnSelectServant, which opens the shared IcServantSelect in Zhen mode. UpdateServant then redraws
 * a single slot.
 */
using UnityEngine;

public class IcZhenPanel : MonoBehaviour
{
    private const int MAX_BUTTON_NUM = 2;

	[SerializeField] private UILabel m_zhanli;            
	[SerializeField] private GameObject	m_close;                // 关闭
	[SerializeField] private IcServantSelect m_selectServant;   // 服将选择

	[SerializeField] private IcZhenServant[] m_servants = new IcZhenServant[(int)EZhenIndex.Index_Max];     // 服将
	/// <summary>
	/// Button i controls slot i + 1.
	/// </summary>
	[SerializeField] private IcZhenChange[] m_buttons = new IcZhenChange[MAX_BUTTON_NUM];                // 按钮

	void Start()
	{
		UIEventListener.Get(m_close, -1).onClick = OnClose;

		UpdateInfo();

        IcCommonUIManager.Instance.ZhenPanelManage = this;
        IcCommonUIManager.Instance.OnServantSelected += OnSelectServant;
	}

    void OnDestroy()
    {
        IcCommonUIManager.Instance.ZhenPanelManage = null;
        IcCommonUIManager.Instance.OnServantSelected -= OnSelectServant;
    }

    #region 关闭
    void OnClose(GameObject go)
    {
        // After this window is removed, the world map UI is refreshed and shown if it exists;
        // otherwise the window for the current map type is shown.
        IcCommonUIManager.Instance.DeleteWindow("zhenpanel");

        if (null != IcCommonUIManager.Instance.WorldMapUIManage)
        {
            IcCommonUIManager.Instance.WorldMapUIManage.UpdateMapInfoUI();
            IcCommonUIManager.Instance.SetWindow("worldmapui", true);
        }
        else
        {
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        }

        if (null != IcNewGuideManagerUI.Instance)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }
    #endregion

	private void UpdateInfo()
	{
		Clear();

		IcRole pRole = null;

		IcPlayer pPlayer = CGameWorld.MainRole();

		for (int i = 0; i < (int)EZhenIndex.Index_Max; ++i)
		{
            pRole = pPlayer.GetZhenServant(i);
            if (m_servants[i] != null && pRole != null)
            {
                m_servants[i].gameObject.SetActive(true);
                m_servants[i].UpdateInfo(pRole);
            }
		}

		for (int i = 0; i < MAX_BUTTON_NUM; i++)
		{
            // Empty slots pass null, which shows the button's empty state.
            pRole = pPlayer.GetZhenServant(i + 1);
            if (m_buttons[i] != null)
            {
                m_buttons[i].UpdateInfo(pRole, i + 1);
            }
		}

		UpdateZhanLi();
	}

    public void UpdateServant(int iIndex)
    {
        // Indices out of range are ignored; slot iIndex uses button iIndex - 1, which matches the
        // mapping in UpdateInfo.
        if (iIndex < (int)EZhenIndex.Left
            || iIndex >= (int)EZhenIndex.Index_Max)
        {
            return;
        }

        IcRole pRole = CGameWorld.MainRole().GetZhenServant(iIndex);
        if (pRole == null)
        {
            m_servants[iIndex].gameObject.SetActive(false);
            m_buttons[iIndex - 1].UpdateInfo(null);
        }
        else
        {
            // A filled slot means the choice is made, so the selector is hidden.
            m_selectServant.gameObject.SetActive(false);
            m_servants[iIndex].gameObject.SetActive(true);
            m_servants[iIndex].UpdateInfo(pRole);
            m_buttons[iIndex - 1].UpdateInfo(pRole, iIndex);

            string audio = pRole.GetDialogAudio();
            // A dialog audio value of "0" plays nothing.
            if (audio != "0")
            {
                IcCommonUIManager.Instance.PlaySound(audio, 1, false, eAudioType.SoundEffect);
            }
        }

        UpdateZhanLi();
    }

    private void UpdateZhanLi()
    {
        m_zhanli.text = CGameWorld.MainRole().GetAllZhanLi().ToString();
    }

    private void Clear()
    {
        m_zhanli.text = string.Empty;
        
		for (int i = 0; i < (int)EZhenIndex.Index_Max; ++i)
		{
			if (m_servants[i] != null)
				m_servants[i].gameObject.SetActive(false);
		}

        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_buttons[i] != null)
            {
                m_buttons[i].UpdateInfo(null);
            }
        }

        m_selectServant.gameObject.SetActive(false);
    }

    #region  IcCommonUIManager 委托
    /// <summary>
    /// pRole is not used. SelectType and Index are set before activation because the selector's
    /// OnEnable reads both to build its list.
    /// </summary>
    private void OnSelectServant(int iIndex, IcRole pRole)
    {
        this.m_selectServant.SelectType = EServantSelectType.Type_Zhen;
        this.m_selectServant.Index = iIndex;
        this.m_selectServant.gameObject.SetActive(true);
    }

    #endregion
}
