/*
 * Wraps a button object so that its clicks call back with a fixed integer index, and lets its
 * label be set and read.
 */
using UnityEngine;

/// <summary>
/// Ui点击按钮.
/// </summary>
[AddComponentMenu("UiExtra/Click Button")]
public class UiClickButton : MonoBehaviour 
{
	[SerializeField]private GameObject m_BtnObj;		//按钮对象
	
	[SerializeField]private UILabel m_BtnLbl;			//按钮对象的UILabel
	
	private UIEventListener mListener;
	private int m_iBtnIndex = -1;
	private OnClickBtn m_OnClickBtnCall;

	/// <summary>
	/// Ui按钮点击委托.
	/// </summary>
	public delegate void OnClickBtn(int i);

	protected Transform mTrans;
	/// <summary>
	/// Cached access to the gameObject's transform.
	/// </summary>
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
	
	void OnDestroy()
	{
		if (mListener != null)
		{
			mListener.onClick -= OnUiClickBtn;
		}
		
		if (m_OnClickBtnCall != null)
		{
			m_OnClickBtnCall = null;
		}
	}

	/// <summary>
	/// Ui添加点击按钮事件.
	/// </summary>
	public void AddOnClick(OnClickBtn pOnClick, int iIndex = -1)
	{
		mListener = UIEventListener.Get(m_BtnObj);
		// Removing before adding keeps OnUiClickBtn registered once however often AddOnClick runs.
		// Callbacks, though, accumulate, and all of them receive the index from the latest call
		// that passed a callback.
		mListener.onClick -= OnUiClickBtn;
		mListener.onClick += OnUiClickBtn;
				
		if(pOnClick != null)
		{
			m_iBtnIndex = iIndex;
			m_OnClickBtnCall += pOnClick;
		}
	}

	/// <summary>
	/// 设置按钮Lbl.
	/// </summary>
	public void SetBtnLbl(string strLbl)
	{
		if (null == m_BtnLbl)
			return;
		
		m_BtnLbl.text = strLbl;
	}

	/// <summary>
	/// 获得按钮Lbl.
	/// </summary>
	public string GetBtnLbl()
	{
		// Returns an empty string instead of null when no label is assigned.
		if (null == m_BtnLbl)
			return string.Empty;
		
		return m_BtnLbl.text;
	}
	
	void OnUiClickBtn(GameObject go)
	{
		if (m_OnClickBtnCall != null)
		{
			m_OnClickBtnCall(m_iBtnIndex);
		}
	}
}
