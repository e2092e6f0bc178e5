/*
 * Holds one mail entry's fields and picks its button text and removal message by item id, treating
 * id 10000 apart from every other item.
 */
using UnityEngine;

public class stMailInfo
{
	public int m_iId;
	public string m_szInfo = string.Empty;
	public int m_iItemId;
	public int m_iNum;
	public int m_iTime;
	
	public stMailInfo()
	{
		
	}
	
	public void Remove()
	{
		switch(m_iItemId)
		{
		case 10000:
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("FormatMailSucces"), GetButtonString()));
			}
			break;
		}
	}
	
	public string GetButtonString()
	{
		switch(m_iItemId)
		{
		case 10000:
			return Language.Get("TextDelete");
		}
		
		return Language.Get("Btn_MailGet");
	}
}
