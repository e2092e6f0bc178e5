using System.Collections.Generic;

/// <summary>
/// Where each npc stands (map and position), keyed by npc id, as read from the npc position table.
/// </summary>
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
