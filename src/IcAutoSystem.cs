/*
 * Runs auto-fight for roles. Each automated role gets an AutoData entry in a linked list, and on
 * the first qualifying frame Update switches that role to AI control once. Stop restores the AI
 * flag saved at that moment and removes the entry. On top of this the class tracks one current
 * servant and its fight-slot index: SetCurrentServant moves automation from the previous servant
 * to the new one, and UpdateCurrentServant, called from Update, replaces a servant whose HP rate
 * falls to 20 or below. Pause and Update also drive the application's global role-AI flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutoData
{
    public IcRole role;
    public int sightRange;
    public bool updateAI;
    public float fov;
    public int sightAngle;
    public bool losCheck;
    public bool isMoving;
    public Vector3 moveTarget;
    public float moveThreshold;
    /// <summary>
    /// True until Set has run for this entry; Restore skips entries still marked, since no AI flag
    /// was saved for them.
    /// </summary>
    public bool needSet;
}

public class IcAutoSystem
{
	#region 变量
	private bool mPause = false;
    private LinkedList<AutoData> m_data = new LinkedList<AutoData>();
	#endregion
	
	#region 公共方法
	
	public AutoData GetData(IcRole role)
	{
		if(role == null || m_data.Count == 0)
		{
			return null;
		}

        for (LinkedListNode<AutoData> node = m_data.First; node != null; node = node.Next)
        {
           AutoData rd = node.Value;
           // Roles are matched by m_iId rather than by reference.
           if(rd != null && rd.role != null && rd.role.m_iId == role.m_iId)
               return rd;
        }
		
		return null;
	}
	
	public bool IsEmpty()
	{
		return m_data.Count == 0;
	}
	
	public bool Start(IcRole role)
	{
		// Stopping first keeps at most one entry per role id, so starting the same role twice does
		// not add a duplicate.
		Stop(role);
		
        AutoData data = new AutoData();
        data.role = role;
        data.needSet = true;
		m_data.AddLast(data);

		return true;
	}
	
	public void Stop(IcRole role)
	{
		AutoData data = GetData(role);
		if(data != null)
		{
			Restore(data);
			m_data.Remove(data);
			
			// Stopping the current servant also clears the tracked slot, so UpdateCurrentServant
			// no longer acts on a role that has left automation.
			if((object)role == (object)curServant)
			{
				curServant = null;
				curServantIndex = -1;
			}
			
			role.StopMove();
            role.SetAutoFight(false);
		}
	}

    public bool Pause
    {
        get
        {
            return mPause;
        }
        set
        {
            if (mPause != value)
            {
                // Pausing turns off the application's role-AI updates and unpausing turns them
                // back on; the flag is written only when the value actually changes.
                CGameWorld.GetApp().m_updateRoleAI = !value;
                mPause = value;
            }
        }
    }

	public void StopAll()
	{
		SetCurrentServant(null);
		
        LinkedListNode<AutoData> node = m_data.First;
        while (node != null)
        {
            // Next is captured before Stop, because Stop removes the current node from the list.
            LinkedListNode<AutoData> next = node.Next;
            AutoData rd = node.Value;
            if (rd != null)
            {
                Stop(rd.role);
            }
            node = next;
        }

        m_data.Clear();
	}
	
	#endregion
	
	#region 私有方法

    private void Set(AutoData data)
	{
		if(data == null || data.role == null)
		{
			return;
		}
		
		IcRole role = data.role;
		
		// Saves the role's previous AI flag for Restore before AI control is forced on below.
		data.updateAI = role.IsControlledByAI();
		
		IcRole_SensoryMemory sensoryMem = role.GetSensoryMem();
		
		data.isMoving = false;
		data.moveTarget = Vector3.zero;
		data.moveThreshold = 25f;
		
		role.SetControlledByAI(true);
		
		if((object)role is IcServant)
		{
			(role as IcServant).SortActiveSkill();
		}
	}
	
	private void Restore(AutoData data)
	{
		if(data == null || data.needSet)
		{
			return;
		}
		
		IcRole role = data.role;
		if(role != null)
		{
			role.SetControlledByAI(data.updateAI);
		}
	}
	
	private bool AutoStatusCheck()
	{
		CBaseMap baseMap = CGameWorld.GetMap();
		if(baseMap != null && baseMap.IsRandomMap())
		{
			IcMessageQueue.PushMessage(Language.Get("NoAutoFightRandom"));
			
			return false;
		}
			
		return true;
	}
	
	public void Update()
	{
		if(m_data.Count > 0 && !Pause)
		{
			CBaseMap baseMap = CGameWorld.GetMap();
			
			// 主城自动战斗状态不允许
			if(baseMap == null || baseMap.IsMainCityMap())
			{
				return;
			}
			
			// Both branches write the global AI flag every frame, so a drama frame leaves it false
			// and the next non-drama frame sets it back to true.
			CGameWorld.GetApp().m_updateRoleAI = true;
			
			// 剧情地图自动战斗状态不允许
			if(CGameWorld.GetApp().IsDrama())
			{
				CGameWorld.GetApp().m_updateRoleAI = false;
				return;
			}
			
			CGameWorld.GetApp().m_updateRoleAI = true;
			
			// 闯关战斗类型的地图触发怪物刷新时再根据条件判断是否要切换角色
			if(!baseMap.IsClientDungeonMap() || baseMap.IsRandomMap())
			{
				// Servant switching runs here only outside client dungeon maps, or on random maps.
				UpdateCurrentServant();
			}
			
			// 设置成AI行为
            LinkedListNode<AutoData> dataNode = m_data.First;
            while (dataNode != null)
            {
                AutoData rd = dataNode.Value;
                if (rd != null)
                {
                    IcRole role = rd.role;
                    // Entries whose role is missing or no longer exists are kept but skipped, so
                    // Set runs for them once the role exists.
                    if (role == null || !role.IsExist())
                    {
                        dataNode = dataNode.Next;
                        continue;
                    }

                    if (rd.needSet)
                    {// 记录状态（包括当前位置），然后设置为自动战斗
                        Set(rd);
                        rd.needSet = false;
                    }
                }

                dataNode = dataNode.Next;
            }
		}
	}

	private IcRole curServant;
	private int curServantIndex = -1;
	public bool SetCurrentServant(IcRole servant, bool sendMsg = false)
	{
		if(servant == null)
		{// 关闭自动战斗状态
			Stop(curServant);
			
			return false;
		}

		if(!AutoStatusCheck())
		{
			return false;
		}
		
		IcPlayer player = CGameWorld.MainRole();
		if(player != null)
		{
			int searchBegin = -1;
			// GetFightServantIndex both decides whether the role is in the player's fight lineup
			// and reports its slot; a role outside the lineup leaves automation unchanged.
			if(player.GetFightServantIndex(servant, out searchBegin))
			{// 只有前进战的角色才能自动攻击
				Stop(curServant);
				
				Start(servant);
				curServant = servant;
				
				if(searchBegin >= 0)
				{
					curServantIndex = searchBegin;
					
					if(sendMsg)
					{
						IcFightUIMessage fuim = IcCommonUIManager.Instance.FightUIMessageManage;
						if(fuim != null)
						{
							fuim.TriggerServantButton(curServantIndex);
						}
					}
				}
				
				return true;
			}
		}

		return false;
	}
	
	private IcRole GetServant(int searchBegin)
	{
		IcPlayer player = CGameWorld.MainRole();
		if(player == null)
		{
			return null;
		}
		
		IcRole fight = CGameWorld.FightRole();
		int count = player.GetFightServantCount();
		// With no servants or an out-of-range start index, the fight role is returned.
		if(count < 1 || searchBegin < 0 || searchBegin >= count)
		{// 没有奴仆或起始索引无效
			// 战场角色保留
			return fight;
		}
		
		IcFightUIMessage fuim = IcCommonUIManager.Instance.FightUIMessageManage;
		
		for(int i= 1; i<count; i++){
			// 0为战场角色, 1开始为黑名单中的奴仆
			int next = (searchBegin + i)%count;
			// Slots for which CanClickServant returns true are skipped in both passes.
			if(fuim != null && fuim.CanClickServant(next)){
				// 不在黑名单中
				continue;
			}
			IcRole servant = player.m_fightServants[next];
			if(servant!= null && servant.GetHpRate() > 20){// 血量不足20%，换下一个
				return servant;
			}
		}
		
		// Only when the fight role is missing or dead does a second pass accept any living
		// servant, whatever its HP rate.
		if(fight == null || !fight.IsAlive())
		{
			for(int i = 1; i<count; i++){
				int next = (searchBegin + i)%count;
				if(fuim != null && fuim.CanClickServant(next)){
					continue;
				}
				IcRole whoCare = player.GetFightServant(next);
				if(whoCare != null && whoCare.IsAlive()){
					return whoCare;
				}
			}

			// 战场角色保留
			return fight;
		}
		
		return fight;
	}

	private IcRole UpdateCurrentServant()
	{
		IcRole fight = CGameWorld.FightRole();
		if(fight != null && !fight.IsAlive())
		{// 战队角色死亡后，扔奴仆上去保命
			// Once the fight role has died, SetCurrentServant is asked to make it current unless
			// it already is, and servant swapping is skipped this frame.
			if(curServant != fight)
			{
				SetCurrentServant(fight);
			}
			
			return null;
		}

		if(curServant != null && curServant.GetHpRate() <= 20)
		{
			// A dead servant that the main role reports through IsBornServant is left in place
			// instead of being swapped.
			if(!curServant.IsAlive()
				&& CGameWorld.MainRole() != null && CGameWorld.MainRole().IsBornServant(curServant))
			{
				return null;
			}
			
			IcRole servant = GetServant(curServantIndex);
			if(servant != null && servant != curServant)
			{
				SetCurrentServant(servant);
			}
		}
		
		return null;
	}

	//--------------------------------------------------------------
	// 测试
	//---------------------------------------------------------------
    private void TestAutoFight()
    {
        // Ctrl+4 toggles auto-fight on the fight role; Space loads the map's next wave.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyUp(KeyCode.Alpha4))
        {
            IcRole fight = CGameWorld.FightRole();
            if(fight != null)
            {
				if(GetData(fight) != null)
                    SetCurrentServant(null);
				else
					SetCurrentServant(fight);
            }
        }
		else if(Input.GetKeyUp(KeyCode.Space))
		{
			CGameWorld.GetMap().LoadWave(CGameWorld.GetMap().currentWave + 1);
		}
    }
	#endregion
}
