/*
 * Loads the trial floor table and the expedition award table on first request and answers lookups
 * from them. GetTrialInfo, GetMonsters and GetYuanZhengMonsters all trigger the matching load,
 * because the monster waves are filled during the same parse. The tables are read as a flat run of
 * ints and floats, so one count that is off shifts every later field. Separately, the class keeps
 * two lists that server messages fill during a sweep: display text and per-wave rewards, which
 * callers clear between sweeps.
 */
using System.Collections.Generic;

/// <summary>
/// 试炼（锦标赛楼层）与远征数据。楼层表 otherdata/config/trial：一行为 层、需要等级、推荐战力、奖励数、各奖励(键,值)、
/// 地图、该层的一波怪；远征奖励表 otherdata/config/yuanzheng_award：一行为 关、需要等级、奖励数、5组(类型,值)、地图、该关的一波怪。
/// 一波怪：团数，每团 x、y、z、怪物种数、各(角色类型,数量)。一张试炼地图的各波按表中的行序。
/// 扫荡结果的文字与奖励由服务器消息填入。
/// </summary>
public class IcTrialManager
{
	const string TrialFile = "otherdata/config/trial";
	const string YuanZhengAwardFile = "otherdata/config/yuanzheng_award";

	/// <summary>
	/// Null until the first GetTrialInfo.
	/// </summary>
	stTrialLvl[] m_oTrial = null;
	Dictionary<int, stYuanZhengAward> m_oYuanZhengAward = null;
	Dictionary<int, stYuanZhengMonster> m_oYuanZhengMonster = new Dictionary<int, stYuanZhengMonster>();
	/// <summary>
	/// Trial waves for each map id, in table row order.
	/// </summary>
	Dictionary<int, stMapMonster> m_oMapMonster = new Dictionary<int, stMapMonster>();

	List<string> m_oDisplay = new List<string>();
	List<stSaoDangAwardInfo> m_oAward = new List<stSaoDangAwardInfo>();

	void LoadTrial()
	{
		List<stTrialLvl> list = new List<stTrialLvl>();
		// An empty array is published first, so a missing or broken file is not reread on every
		// call and GetTrialInfo never returns null.
		m_oTrial = list.ToArray();
		IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(TrialFile);
		int count;
		// The row count is the word after the "yinku" keyword, and reading then continues on the
		// next line.
		if (csv == null || !csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD) || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
		{
			return;
		}
		for (int i = 0; i < count; ++i)
		{
			stTrialLvl lvl = new stTrialLvl();
			int awardCount;
			if (!csv.TextGetInt(out lvl.level) || !csv.TextGetInt(out lvl.minLvl) || !csv.TextGetInt(out lvl.recommand) || !csv.TextGetInt(out awardCount))
			{
				// Any field that fails to read ends the load, and m_oTrial keeps the empty array
				// set above, so rows already read are not published.
				return;
			}
			lvl.m_award = new KeyValuePair<int, int>[awardCount];
			for (int j = 0; j < awardCount; ++j)
			{
				int key, value;
				if (!csv.TextGetInt(out key) || !csv.TextGetInt(out value))
				{
					return;
				}
				lvl.m_award[j] = new KeyValuePair<int, int>(key, value);
			}
			int mapId;
			stMonsterWave wave;
			if (!csv.TextGetInt(out mapId) || !ReadWave(csv, out wave))
			{
				return;
			}
			stMapMonster monsters;
			if (!m_oMapMonster.TryGetValue(mapId, out monsters))
			{
				// A map seen for the first time starts with no waves.
				monsters = new stMapMonster { m_monterWaves = new stMonsterWave[0] };
				m_oMapMonster[mapId] = monsters;
			}
			// Appending rebuilds the array; a map that appears on three rows ends with waves 0, 1
			// and 2 in row order.
			List<stMonsterWave> waves = new List<stMonsterWave>(monsters.m_monterWaves);
			waves.Add(wave);
			monsters.m_monterWaves = waves.ToArray();
			list.Add(lvl);
			csv.NextLine();
		}
		m_oTrial = list.ToArray();
	}

	/// <summary>
	/// Reads one wave: a cluster count, then for each cluster x, y, z, a monster kind count, and
	/// that many type id and count pairs. Example: 1 0 0 5 2 101 3 102 1 gives one cluster at
	/// (0,0,5) with 3 of type 101 and 1 of type 102. Returns false on the first unreadable field,
	/// leaving the wave partly filled.
	/// </summary>
	static bool ReadWave(IcCSVFile csv, out stMonsterWave wave)
	{
		wave = new stMonsterWave();
		int clusterCount;
		if (!csv.TextGetInt(out clusterCount))
		{
			return false;
		}
		wave.clusters = new stMonsterCluster[clusterCount];
		for (int i = 0; i < clusterCount; ++i)
		{
			stMonsterCluster cluster = new stMonsterCluster();
			float x, y, z;
			int dataCount;
			if (!csv.TextGetFloat(out x) || !csv.TextGetFloat(out y) || !csv.TextGetFloat(out z) || !csv.TextGetInt(out dataCount))
			{
				return false;
			}
			cluster.coordinate = new UnityEngine.Vector3(x, y, z);
			cluster.datas = new stMonsterData[dataCount];
			for (int j = 0; j < dataCount; ++j)
			{
				cluster.datas[j] = new stMonsterData();
				if (!csv.TextGetInt(out cluster.datas[j].typeId) || !csv.TextGetInt(out cluster.datas[j].count))
				{
					return false;
				}
			}
			wave.clusters[i] = cluster;
		}
		return true;
	}

	void LoadYuanZhengAward()
	{
		// The dictionary is created before reading, so a failed load is not retried and the rows
		// read before the failure stay available.
		m_oYuanZhengAward = new Dictionary<int, stYuanZhengAward>();
		IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(YuanZhengAwardFile);
		int count;
		if (csv == null || !csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD) || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
		{
			return;
		}
		for (int i = 0; i < count; ++i)
		{
			int level;
			stYuanZhengAward award = new stYuanZhengAward();
			if (!csv.TextGetInt(out level) || !csv.TextGetInt(out award.m_iMinLvl) || !csv.TextGetInt(out award.m_iAwardNum))
			{
				return;
			}
			// Always reads m_iAwardType.Length pairs whatever m_iAwardNum says, so every row
			// carries the full set of slots.
			for (int j = 0; j < award.m_iAwardType.Length; ++j)
			{
				if (!csv.TextGetInt(out award.m_iAwardType[j]) || !csv.TextGetInt(out award.m_iAwardValue[j]))
				{
					return;
				}
			}
			stYuanZhengMonster monster = new stYuanZhengMonster();
			if (!csv.TextGetInt(out monster.m_iMapId) || !ReadWave(csv, out monster.m_Monster))
			{
				return;
			}
			// Both maps are filled only after the whole row has parsed, keyed by stage level; a
			// repeated level replaces the earlier row.
			m_oYuanZhengAward[level] = award;
			m_oYuanZhengMonster[level] = monster;
			csv.NextLine();
		}
	}

	public stTrialLvl[] GetTrialInfo()
	{
		if (m_oTrial == null)
		{
			LoadTrial();
		}
		return m_oTrial;
	}

	public bool GetTrialLevel(int level, out stTrialLvl lvl)
	{
		stTrialLvl[] all = GetTrialInfo();
		for (int i = 0; i < all.Length; ++i)
		{
			if (all[i].level == level)
			{
				lvl = all[i];
				return true;
			}
		}
		lvl = new stTrialLvl();
		return false;
	}

	public stYuanZhengAward GetYuanZhengAward(int level)
	{
		if (m_oYuanZhengAward == null)
		{
			LoadYuanZhengAward();
		}
		stYuanZhengAward award;
		// A missing level returns the default stYuanZhengAward.
		m_oYuanZhengAward.TryGetValue(level, out award);
		return award;
	}

	public stYuanZhengMonster GetYuanZhengMonsters(int level)
	{
		// Called only to make sure the expedition table is loaded, since that load also fills
		// m_oYuanZhengMonster.
		GetYuanZhengAward(level);
		stYuanZhengMonster monster;
		m_oYuanZhengMonster.TryGetValue(level, out monster);
		return monster;
	}

	public bool GetMonsters(int mapId, out stMapMonster monsters)
	{
		// Ensures the trial table is loaded, since that load fills m_oMapMonster.
		GetTrialInfo();
		return m_oMapMonster.TryGetValue(mapId, out monsters);
	}

	public List<string> GetMsgToDisplay()
	{
		return m_oDisplay;
	}

	public void AddDisplay(string text)
	{
		m_oDisplay.Add(text);
	}

	public void ClearDisplay()
	{
		m_oDisplay.Clear();
	}

	public List<stSaoDangAwardInfo> GetAwardItem()
	{
		return m_oAward;
	}

	//一波的奖励：复制铜币、经验与前4种物品（传入的对象会被复用）
	public void AddAwardItem(stGetAward award)
	{
		stSaoDangAwardInfo info = new stSaoDangAwardInfo();
		// A missing key sets the field to its default value.
		award.m_oValues.TryGetValue(EAwardType.eAward_Money, out info.m_iMoney);
		award.m_oValues.TryGetValue(EAwardType.eAward_Exp, out info.m_iExp);
		int i = 0;
		foreach (KeyValuePair<short, short> item in award.m_oItems)
		{
			// Stops once every slot of m_iItem is filled, so the dictionary's enumeration order
			// decides which items are kept.
			if (i >= info.m_iItem.Length)
			{
				break;
			}
			info.m_iItem[i++] = new stItemInfo(item.Key, item.Value);
		}
		m_oAward.Add(info);
	}

	public void ClearAwardList()
	{
		m_oAward.Clear();
	}
}
