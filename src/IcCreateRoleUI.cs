/*
 * Role creation screen: clicking one of three role buttons records its index, and the create
 * button sends the trimmed name with that index to the game handler. roleName is updated only when
 * CreateRole accepts the request.
 */
using UnityEngine;

/// <summary>
/// 创建角色界面（createrole）：选职业、输入名字、创建
/// </summary>
public class IcCreateRoleUI : MonoBehaviour
{
	public static string roleName = string.Empty;      //最近一次提交创建的名字

	[SerializeField]
	UIInput m_nameInput;
	[SerializeField]
	GameObject m_createButton;
	[SerializeField]
	GameObject m_role0;
	[SerializeField]
	GameObject m_role1;
	[SerializeField]
	GameObject m_role2;
	[SerializeField]
	UILabel m_tip;

	/// <summary>
	/// Defaults to 0, so the first role is sent when no role button was clicked.
	/// </summary>
	sbyte m_typeIndex = 0;

	void Awake()
	{
		if (m_createButton != null)
		{
			UIEventListener.Get(m_createButton).onClick = OnCreate;
		}
		BindType(m_role0, 0);
		BindType(m_role1, 1);
		BindType(m_role2, 2);
		if (m_tip != null)
		{
			m_tip.text = Language.Get("LOGIN_INPUT_ROLENAME");
		}
	}

	void BindType(GameObject go, sbyte index)
	{
		if (go != null)
		{
			// Each call captures its own index, so each button sets a different value.
			UIEventListener.Get(go).onClick = delegate (GameObject g) { m_typeIndex = index; };
		}
	}

	void OnCreate(GameObject go)
	{
		string name = m_nameInput != null ? m_nameInput.text.Trim() : string.Empty;
		if (CGameWorld.GetGameHandler().CreateRole(name, m_typeIndex, 0))
		{
			roleName = name;
		}
	}
}
