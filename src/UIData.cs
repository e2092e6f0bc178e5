/*
 * Plain data records for UI content: player names, NPC dialogue with music lists, level guides and
 * button guides. None of them holds any logic.
 */
using UnityEngine;
using System.Collections.Generic;

//姓名
public class IcPlayerName
{
	public string lastname;
	public string firstname;
}

// NPC 对话内容
public class IcNPCDialog
{
	public int iId;
	public string iDialog;
	public int iMusicCount;
	public List<string> iMusicList;
}

// 等级引导
public class IcGradeGuild
{
	public int iLvl; //等级
	public int iPanel; //面板
	public string iName; //面板名字
	public int iChildIndex; //子节点
	public int iCount; //数量
	public int[] iContents; //前置关卡
}

//按钮引导
public class IcButtonGuide
{
	public int m_iLvl;
	public int m_iGuideId;
	public int m_iButtonIndex;
	public bool m_iShow;
    /// <summary>
    /// Starts every field at zero or false.
    /// </summary>
    public IcButtonGuide()
    {
        m_iLvl = 0;
        m_iGuideId = 0;
        m_iButtonIndex = 0;
        m_iShow = false;
    }
}
