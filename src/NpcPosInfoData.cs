using System.Collections.Generic;

public class NpcPosInfoData
{
	public Dictionary<int, NPCPOSINFO> npcPosInfoDict = new Dictionary<int, NPCPOSINFO>();

	/// <summary>
	/// With bReplace an entry for the same id is overwritten; otherwise the first one stays.
	/// </summary>
	public void Add(NPCPOSINFO info, bool bReplace)
	{
		if (npcPosInfoDict.ContainsKey(info.id) && !bReplace)
		{
			return;
		}
		npcPosInfoDict[info.id] = info;
	}

	public bool Get(int npcId, out NPCPOSINFO info)
	{
		return npcPosInfoDict.TryGetValue(npcId, out info);
	}
}
