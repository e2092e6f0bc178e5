/*
 * Fills five labels with the main role's name, attributes and saved value. The role is fetched
 * once when the component is constructed.
 */
using UnityEngine;

public class IcHeroBaseMessage : MonoBehaviour {

	public UILabel m_heroName;

	public UILabel hp;

	public UILabel recovery;

	public UILabel money;

	public UILabel level;

    IcPlayer mainRole;

    public IcHeroBaseMessage()
    {
        mainRole = CGameWorld.MainRole();
    }

    /// <summary>
    /// 得到主角
    /// </summary>
    /// <returns></returns>
    public IcPlayer GetMainRole()
    {
        // Returns mainRole whether or not it is null.
        if (mainRole != null)
            return mainRole;
        return null;
    }

	/// <summary>
	/// 封装设置  名称血量 回复 金钱
	/// </summary>
	public void SetHeroBaseMsg(IcPlayer m_role)
	{
		// All five labels must be assigned, or nothing is written.
		if((m_heroName==null||hp==null)||(level == null||recovery ==null ||money == null))
		{
			return;
		}
		m_heroName.text 	= 		m_role.GetName();//英雄名 
		hp.text		   		= 		m_role.GetAttr(14).ToString();//血量
		// Attribute 22 is put into the localized "LvlFormat" string.
		level.text			= 		string.Format(Language.Get("LvlFormat"),m_role.GetAttr(22)).ToString();
		recovery.text 		= 		m_role.GetAttr(4).ToString();//回复
		money.text 			= 		m_role.GetSaveAttr(0).ToString();//金钱
    }

}
