using System.Collections.Generic;
using UnityEngine;

public class AccountManager
{
    public List<AccountData> m_account = new List<AccountData>();

    /// <summary>
    /// Reads the list from its text when bText is set, else from the resource at that path.
    /// The list is the table of serverlist.txt, which IcUpdateAssistant reads too: a head line
    /// "yinku, cells per line, server lines, inner copy", then one line a server: id, name, ip,
    /// port, flag. Returns false when no server could be read.
    /// </summary>
    public bool InitServerList(string str, bool bText)
    {
        if (!bText)
        {
            TextAsset asset = CGameWorld.GetResources().GetJsonFile(str);
            str = (asset != null) ? asset.text : null;
        }
        m_account.Clear();
        IcCSVFile csv = new IcCSVFile(str);
        int iCount, iLines, iInnerCopy;
        if (!csv.SkipToKeyWord("yinku") || !csv.TextGetInt(out iCount) || !csv.TextGetInt(out iLines) || !csv.TextGetInt(out iInnerCopy))
        {
            return false;
        }
        for (int i = 0; i < iLines; i++)
        {
            csv.NextLine();
            AccountData data = new AccountData();
            if (!csv.TextGetInt(out data.Id) || !csv.TextGetString(out data.servername) || !csv.TextGetString(out data.serverIp)
                || !csv.TextGetInt(out data.serverPort) || !csv.TextGetInt(out data.flag))
            {
                return false;
            }
            m_account.Add(data);
        }
        return m_account.Count > 0;
    }

    public AccountData GetDataByServerId(int id, out int index)
    {
        index = m_account.FindIndex(data => data.Id == id);
        if (index < 0)
        {
            index = 0;
            return null;
        }
        return m_account[index];
    }

    public string GetServerIpByserverId(int id)
    {
        int index;
        AccountData data = GetDataByServerId(id, out index);
        return (data != null) ? data.serverIp : string.Empty;
    }

    public string GetServerNameByserverId(int id, out int flag)
    {
        int index;
        return GetName(GetDataByServerId(id, out index), out flag);
    }

    public string GetServerNameByserverIp(string ip, out int flag)
    {
        return GetName(m_account.Find(data => data.serverIp == ip), out flag);
    }

    private string GetName(AccountData data, out int flag)
    {
        flag = (data != null) ? data.flag : 0;
        return (data != null) ? data.servername : string.Empty;
    }
}
