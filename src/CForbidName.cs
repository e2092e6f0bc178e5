/*
 * Validates character names in two independent ways. CheckForbidName tests the name against
 * regular-expression patterns that InitAll loads from a resource file laid out as a count followed
 * by one pattern per line. CheckNameOk rejects names that contain any of a fixed set of
 * characters.
 */
using System.Text.RegularExpressions;

public class CForbidName
{
	private static string[] m_oForbidName = null;
	
	public static bool InitAll()
	{
		string strForbidFileName = "otherdata/attrres/forbid_name";
		IcCSVFile forbidFile = CGameWorld.GetResources().GetCSVFile(strForbidFileName);
		if (null == forbidFile) 
			return false;
		
		int nForbidCount = 0;
		if( !forbidFile.TextGetInt(out nForbidCount, IcCSVFile.NEXTLINE) )
			return false;
			
		m_oForbidName = new string[nForbidCount];
		
		int idx;
		for(idx=0; idx<nForbidCount; idx++)
		{
			if (!forbidFile.TextGetString(out m_oForbidName[idx], IcCSVFile.NEXTLINE))
				return false;
		}
		
		return (idx == nForbidCount)? true : false;
	}
	
	//证名字合法性
	public static bool CheckForbidName(string strSrc)
	{// 查找不合法
		if(string.IsNullOrEmpty(strSrc))
		{
			return false;
		}
		
		if(null == m_oForbidName)
		{
			// Until InitAll has loaded the list, every non-empty name passes this check.
			return true;
		}
		
		for (int i = 0; i < m_oForbidName.Length; i++) 
		{
			string str = m_oForbidName[i];
			if(Regex.IsMatch(strSrc, str, RegexOptions.IgnoreCase))
			{// 存在非法字符
				// The first matching pattern rejects the name, and no later patterns are tested.
				return false;
			}
		}
		
		return true;
	}
	
	//创角时检查名字字符合法性
	public static bool CheckNameOk(string strCreName)
	{
		if(string.IsNullOrEmpty(strCreName))
		{
			return false;
		}
		
		int nLength = strCreName.Length;
		for(int i=0; i<nLength; i++)
		{
			// Rejected characters are apostrophe, NUL, space, both slashes, CR, LF, tab, '#' and
			// the full-width ideographic space, so a name such as "a b" fails on its space.
			if(strCreName[i] == '\'' || 
				strCreName[i] == 0x00 || 
				strCreName[i] == ' ' || 
				strCreName[i] == '/' || 
				strCreName[i] == '\\' || 
				strCreName[i] == '\r' || 
				strCreName[i] == '\n' ||
				strCreName[i] == '\t' || 
				strCreName[i] == '#' ||
				strCreName[i] == '　')
			{
				return false;
			}
		}
		
		return true;
	}

}
