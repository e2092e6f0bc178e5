/*
 * Loads a list of regular-expression patterns from a resource text file, then masks every match of
 * those patterns in chat text with a fixed replacement string. InitAll must run first, because
 * until it succeeds CheckForbidChat returns its input unchanged.
 */
using System.Text.RegularExpressions;

public class CForbidChat
{
	private static string[] m_oForbidChat = null;
	
	public static bool InitAll()
	{
		string strForbidFileName = "otherdata/attrres/forbid_chat";
		IcCSVFile forbidFile = CGameWorld.GetResources().GetCSVFile(strForbidFileName);
		if (null == forbidFile) 
			return false;
		
		int nForbidCount = 0;
		// The file's first value is the pattern count, and each following line holds one pattern.
		if( !forbidFile.TextGetInt(out nForbidCount, IcCSVFile.NEXTLINE) )
			return false;
			
		m_oForbidChat = new string[nForbidCount];
		
		int idx;
		for(idx=0; idx<nForbidCount; idx++)
		{
			// Each entry is used as a regular-expression pattern, not as a literal word.
			if (!forbidFile.TextGetString(out m_oForbidChat[idx], IcCSVFile.NEXTLINE))
				return false;
		}
		
		return (idx == nForbidCount)? true : false;
	}
	
    //通过正则匹配去除敏感词汇
	public static string CheckForbidChat(string strSrc)
	{// 查找不合法 
		// Null and empty input both yield an empty string rather than null.
		if(string.IsNullOrEmpty(strSrc))
		{
			return string.Empty;
		}
		
		string strTemp = strSrc;

		if(null == m_oForbidChat)
		{
			return strTemp;
		}
		
		for(int i=0; i<m_oForbidChat.Length; i++)
		{
			string str = m_oForbidChat[i];
			// Every matching pattern is replaced; each pattern is applied to the result of the
			// previous ones.
			if(Regex.IsMatch(strTemp, str, RegexOptions.IgnoreCase))// 忽略大小写
			{// 存在非法字符,替换字符
				strTemp = Regex.Replace(strTemp, str, "$%^!^@?", RegexOptions.IgnoreCase);
			}
		}
		
		return strTemp;
	}
}
