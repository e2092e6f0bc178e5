/*
 * Plain records for treasure data. stMiJingData describes one entry with fight ids, awards and
 * star cost, and stMiJingPlayer keeps bit flags in iState.
 */
using UnityEngine;
//宝藏数据
public class stMiJingData
{
	public int iId;
	public string strName=string.Empty ;
	public int iLandId;//副本类型
	public int iIndex;
	public int[] iFightId = new int[5];
	public string[] strFgtName = new string[5];
	public string strDesc=string.Empty ;
	public int[] iAwardType = new int[2]; //物品类型
	public int[] iAwardVals = new int[2]; //物品数量
	int iAwardCount;
	public int iNeedStar;//开图消耗的星星数量
	public int iExtraIdx;//额外的装备的ID


    //BOSS奖励
    public int iBossType = 0;//0:非Boss奖励关卡 1：升级Boss 2：技能Boss
	public stMiJingData()
	{
		for(int i = 0;i<5;i++)
		{
			iFightId[i] = 0;
		}
	}
	/// <summary>
	/// Recounts, on each call, the award slots whose type is non-zero and caches the count in
	/// iAwardCount; types {3, 0} give 1.
	/// </summary>
	public int GetAwardCount()
	{
		iAwardCount = 0;
		for(int i=0;i<2;i++)
		{
			if(iAwardType[i] != 0)
			{
				iAwardCount++;
			}
		}
		return iAwardCount;
	}
}

public class stMiJingPlayer
{
	public int iState;
	public stMiJingData pMiJingInfo;
	public int iNowFightIndex = -1;

	/// <summary>
	/// True when any bit of v is set in iState, while IsCheckAll needs all of them. With iState
	/// 0b101 and v 0b011 this returns true and IsCheckAll returns false.
	/// </summary>
	public bool IsCheckEven(int v)
	{
		if ((v & iState) != 0)
		{
			return true;
		}
		return false;
	}
	public void SetCheckEven(int v)
	{
		// Only adds bits; nothing here clears them.
		iState |= v;
	}
	public bool IsCheckAll(int v)
	{
		if ((iState & v) == v)
		{
			return true;
		}
		return false;
	}
}
