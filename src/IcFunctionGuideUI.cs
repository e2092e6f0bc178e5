/*
 * Registers this object with the UI data manager as a function-guide entry when it starts, unless
 * BNoNeShow is set, and on click reports its guide type back to that manager. An EFT_GongMoShiLian
 * entry registers only when m_GongMo is the opposite of IsMoGongTime(). A guide entry asks for the
 * new-function guide when a function guide exists and m_keyId equals INewFunctionKeyId. Destroying
 * the object deletes the guide of m_type.
 */
using UnityEngine;

// 功能指导器的内容，点击一次就不会再次显示
public class IcFunctionGuideUI : MonoBehaviour 
{
    public int m_keyId;
    public EFunctionGuideType m_type = EFunctionGuideType.EFT_None;
    private bool m_bExecute = true;		// 是否执行功能
	public bool m_GongMo;
    private GameObject m_gameobject;
	
	private IcRegulator m_regulator;
	
	void Start()
	{
		if (BNoNeShow)
			return;
		
		Init();
	}
	
	public void Init()
	{
		if (m_type == EFunctionGuideType.EFT_GongMoShiLian)
		{
			if (CGameWorld.GetUIDataManager().IsMoGongTime())
			{
				if (m_GongMo)
				{
					return;
				}
			}
			else
			{
				if (!m_GongMo)
				{
					return;
				}
			}
		}
		CGameWorld.GetUIDataManager().AddFunctionGuide(m_type, CacheGameObject);
		m_regulator = new IcRegulator(1);
		SetFunctionGuide();
	}
	
	public bool BNoNeShow{get; set;}
	
	private GameObject CacheGameObject
	{
		get
		{
			if(m_gameobject == null)
			{
				m_gameobject = gameObject;
			}
			return m_gameobject;
		}
	}
	
    void Update() 
    {
		if (m_regulator != null && m_regulator.IsReady())
		{
		}
	}

	// 设置功能指导
	// 指导后功能开启
	void SetFunctionGuide()
	{
		if (CGameWorld.GetGuideManager() == null)
		{
			return;
		}
		
		// 如果有功能指导
		if (CGameWorld.GetGuideManager().BExistFunctionGuide)
		{
			if (CGameWorld.GetUIDataManager().INewFunctionKeyId == m_keyId)
			{
				IcNewGuideManagerUI.Instance.SetNewFunctionGuide();
			}
		}
	}

	void OnDestroy()
	{
		// Runs even when Init returned early, so DeleteFunctionGuide is also called for a type
		// that was never added.
		IcNewGuideManagerUI.Instance.DeleteFunctionGuide(false, m_type);
	}
    void OnClick()
    {
		if (BNoNeShow)
			return;
		
		CGameWorld.GetUIDataManager().SetNewGuideKeyId(m_type);
    }

}
