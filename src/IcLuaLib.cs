/*
 * Exposes game actions to Lua as the IcLua library: OpenLib builds the table from s_FuncLib, and
 * each entry reads stack arguments and returns how many results it pushed. Numeric arguments go
 * through IcLuaEngine.GetLuaNum, which demands an exact count, and are then read back by slot
 * index; table arguments use its shared array lists. Most functions act on CGameWorld.g_ScriptRole
 * and do nothing when it is null or the count is wrong. ChangeAppearance hands its work to a
 * coroutine that blocks input until the change ends.
 */
using UnityEngine;
using UniLua;
using System;
using System.Collections;
using System.Collections.Generic;



public static class IcLuaLib
{
	public const string LIB_NAME = "IcLua";
	/// <summary>
	/// Each pair binds a Lua-visible name to its C# function; a function not listed here cannot be
	/// called from scripts.
	/// </summary>
	private static NameFuncPair[] s_FuncLib = new NameFuncPair[]
	{
		new NameFuncPair("Delay", Delay),
		new NameFuncPair("GetLuaParams", GetLuaParams),
		new NameFuncPair("GetPlayerName", GetPlayerName),
		new NameFuncPair("GetPlayerVar", GetPlayerVar),
		new NameFuncPair("IsFightRole", IsFightRole),
		new NameFuncPair("AddRole", AddRole),
		new NameFuncPair("RemoveRole", RemoveRole),
		new NameFuncPair("SetRolePath", SetRolePath),
		new NameFuncPair("AddServant", AddServant),
		new NameFuncPair("SetServant", SetServant),
		new NameFuncPair("SetFightRole", SetFightRole),
		new NameFuncPair("LearnSkill", LearnSkill),
		new NameFuncPair("SetSkill", SetSkill),
		new NameFuncPair("UseSkill", UseSkill),
		new NameFuncPair("AddImpact", AddImpact),
		new NameFuncPair("AddDropItem", AddDropItem),
		new NameFuncPair("ActivateTrap", ActivateTrap),
		new NameFuncPair("DeactivateTrap", DeactivateTrap),
		new NameFuncPair("ServerRunScript", ServerRunScript),
		new NameFuncPair("AddMapEffect", AddMapEffect),
		new NameFuncPair("ChangeRoleState", ChangeRoleState),
		new NameFuncPair("ShowAccumulation", ShowAccumulation),
		new NameFuncPair("ChangeAppearance", ChangeAppearance),
		new NameFuncPair("GetRoleTypeId", GetRoleTypeId),
		new NameFuncPair("SetRoleAttr", SetRoleAttr),
		new NameFuncPair("PlayRoleAnimatorState", PlayRoleAnimatorState),
		new NameFuncPair("SetRoleShowItemType", SetRoleShowItemType),
	};

	/// <summary>
	/// Leaves the new function table on the stack and reports it as the single result, which
	/// L_RequireF then registers.
	/// </summary>
	public static int OpenLib(ILuaState lua)
	{
		lua.L_NewLib(s_FuncLib);
		return 1;
	}

	//lua函数Delay的具体实现
	public static int Delay(ILuaState lua)
	{
		// Suspends the running Lua coroutine with no values passed to the resumer; the script
		// continues only when it is resumed.
		return lua.Yield(0);
	}

	public static int GetLuaParams(ILuaState lua)
	{
		lua.PushString(CGameWorld.g_ScriptParams);
		return 1;
	}

	public static int GetPlayerName(ILuaState lua)
	{
		lua.PushString(CGameWorld.MainRole().GetName());
		return 1;
	}
	
	/// <summary>
	/// Takes one numeric variable index and pushes its value, or -1 when the argument count or type
	/// is wrong.
	/// </summary>
	public static int GetPlayerVar(ILuaState lua)
	{
		if (IcLuaEngine.GetLuaNum(lua, 1))
		{
			int playerVar = IcLuaEngine.GetLuaIntNum(0);
			int varValue = -1;

			varValue = CGameWorld.MainRole().GetPlayerVar(playerVar);

			lua.PushNumber(varValue);
			return 1;
		}

		lua.PushInteger(-1);
		return 1;
	}

	public static int IsFightRole(ILuaState lua)
	{
		// A reference comparison: true only when the script role is the very object that is the
		// current fight role.
		bool bRole = (CGameWorld.g_ScriptRole == CGameWorld.FightRole()) ? true : false;
		
		lua.PushBoolean(bRole);
		return 1;
	}
	
	/// <summary>
	/// Arguments are npcId, x, z, y, yaw in that order, so the height comes fourth. Pushes the
	/// created role's id, or 0 when the arguments are wrong or creation fails.
	/// </summary>
	public static int AddRole(ILuaState lua)
	{
		long id = 0;
		if (IcLuaEngine.GetLuaNum(lua, 5))
		{
			int npcId = IcLuaEngine.GetLuaIntNum(0);
            Vector3 vPos;
            vPos.x = IcLuaEngine.GetLuaFloatNum(1);
            vPos.z = IcLuaEngine.GetLuaFloatNum(2);
            vPos.y = IcLuaEngine.GetLuaFloatNum(3);
            int yaw = IcLuaEngine.GetLuaIntNum(4);

            IcRole pRole = CGameWorld.GetRoleManager().CreateRole(npcId, vPos.x, vPos.z, vPos.y, yaw);
            if (pRole != null)
            {
                id = pRole.m_iId;
            }
		}

		lua.PushNumber((double)id);
		return 1;
	}
		
	public static int RemoveRole(ILuaState lua)
	{
		if (IcLuaEngine.GetLuaNum(lua, 1))
		{
			int roleNpcId = IcLuaEngine.GetLuaIntNum(0);//这个npcid还是各主流所见的
			CGameWorld.GetRoleManager().DeleteRoleByHandleId(roleNpcId);
		}
		
		return 0;
	}
	
	public static int SetRolePath(ILuaState lua)
	{
		if (IcLuaEngine.GetLuaNum(lua, 2))
		{
			int roleNpcId = IcLuaEngine.GetLuaIntNum(0);//这个npcid还是各主流所见的
			int waypointNo = IcLuaEngine.GetLuaIntNum(1);
			CGameWorld.GetRoleManager().SetRolePath(roleNpcId, waypointNo);
		}
		
		return 0;
	}
	
	/// <summary>
	/// A new unique id is allocated before the servant is created, and that id is pushed only if
	/// creation succeeds, 0 otherwise.
	/// </summary>
	public static int AddServant(ILuaState lua)
	{
		long id = 0;
		if (IcLuaEngine.GetLuaNum(lua, 1))
		{
			int npcId = IcLuaEngine.GetLuaIntNum(0);
			long uniqueId = CGameWorld.GetApp().CreateId();
			IcRole role = CGameWorld.GetRoleManager().CreateServant(npcId, uniqueId);
			if (role != null)
			{
				id = uniqueId;
			}
		}
		
		lua.PushNumber((double)id);
		return 1;
	}
	
	/// <summary>
	/// Arguments are slot, then role id; the id is read as long so values past the int range
	/// survive, and an unknown id changes nothing.
	/// </summary>
	public static int SetServant(ILuaState lua)
	{
		if (IcLuaEngine.GetLuaNum(lua, 2))
		{
			int pos = IcLuaEngine.GetLuaIntNum(0);
			long id = IcLuaEngine.GetLuaLongNum(1);
			IcRole role = CGameWorld.GetRoleManager().GetRole(id);
			if (role != null)
			{
				CGameWorld.MainRole().SetZhenServant(pos, role, false);
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Slot -1 picks the born servant and any other value a formation slot; the switch happens only
	/// if TrySetFightRole accepts the role.
	/// </summary>
	public static int SetFightRole(ILuaState lua)
	{
		if (IcLuaEngine.GetLuaNum(lua, 1))
		{
			int pos = IcLuaEngine.GetLuaIntNum(0);
			IcRole role = null;
			if (pos == -1)
			{
				role = CGameWorld.MainRole().GetBornServant();
			}
			else
			{
				role = CGameWorld.MainRole().GetZhenServant(pos);
			}
			
			if (role != null && CGameWorld.TrySetFightRole(role))
			{
				CGameWorld.SetFightRole(role);
			}
		}
		
		return 0;
	}
	
	public static int LearnSkill(ILuaState lua)
	{
		
		return 1;
	}
	
	/// <summary>
	/// Pushes 1 whenever both arguments are valid, even when no script role exists to take the
	/// skill, and -1 on a wrong count.
	/// </summary>
	public static int SetSkill(ILuaState lua)
	{
		if (IcLuaEngine.GetLuaNum(lua, 2))
		{
			int gestureId = IcLuaEngine.GetLuaIntNum(0);
			int skillId = IcLuaEngine.GetLuaIntNum(1);
			if (CGameWorld.g_ScriptRole != null)
			{
				CGameWorld.g_ScriptRole.SetGestureSkill(gestureId, skillId);
			}

            lua.PushNumber((double)1);
            return 1;
		}

        lua.PushNumber((double)-1);
        return 1;
    }
	
	public static int UseSkill(ILuaState lua)
	{
		if (IcLuaEngine.GetLuaNum(lua, 1))
		{
			int gestureId = IcLuaEngine.GetLuaIntNum(0);
			if (CGameWorld.g_ScriptRole != null)
			{
				CGameWorld.g_ScriptRole.UseSkill(gestureId);
			}
			lua.PushNumber((double)1);
			return 1;
		}
		lua.PushNumber((double)-1);

		return 1;
	}

    /// <summary>
    /// The script role is the caster; with none, no result is pushed and the arguments are not
    /// read.
    /// </summary>
    public static int AddImpact(ILuaState lua)
	{	
		if (CGameWorld.g_ScriptRole == null)	
		{	    
			return 0;	    
		}

		if (IcLuaEngine.GetLuaNum(lua, 4))
		{	
			int roleNpcId = IcLuaEngine.GetLuaIntNum(0);
			int skillId = IcLuaEngine.GetLuaIntNum(1);
			int level = IcLuaEngine.GetLuaIntNum(2);
			int index = IcLuaEngine.GetLuaIntNum(3);
			IcRole role = null;
			// Ids 0 and 1 both target the current fight role instead of going through a handle
			// lookup.
			if (roleNpcId == 0 || roleNpcId == 1)
			{
				role = CGameWorld.FightRole();
			}
			else
			{
				role = CGameWorld.GetRoleManager().GetRoleByHandleId(roleNpcId);
			}
			
			if (role != null)
			{
				CBaseSkill skill = CGameWorld.GetSkillManager().FindSkill(skillId);
				if (skill != null)
				{
					// The found skill is levelled and given the script role as host before being
					// applied at once, with zero delay, to the target.
					skill.LevelUp(level);
					skill.SetHost(CGameWorld.g_ScriptRole);
					CGameWorld.g_ScriptRole.UseSkillImmediate(skill, role, 0f);
				}
			}

		}
		
		return 0;
	}
	
	public static int AddDropItem(ILuaState lua)
	{
		if (IcLuaEngine.GetLuaNum(lua, 1))
		{
			int itemId = IcLuaEngine.GetLuaIntNum(0);
			if (CGameWorld.GetMap() != null)
			{
				Vector3 vOrigin = CGameWorld.FightRole().GetPosition();
				Vector3 vPos = vOrigin;
				// A random point in a 5-unit sphere flattened to y=0, so the drop lands within 5
				// units horizontally of the fight role; (2, -3, 1) becomes (2, 0, 1).
				Vector3 vRange = UnityEngine.Random.insideUnitSphere * 5f;
				vRange.y = 0f;
				vPos += vRange;
				CIsObject item = CGameWorld.GetItemManager().CreateItemObject(itemId, 0);
				CGameWorld.GetMap().AddDropItem(item, vOrigin, vPos);
			}
			// Pushes 1 for valid arguments even when no map exists and nothing drops.
			lua.PushNumber((double)1);
			return 1;
		}
		lua.PushNumber((double)-1);
		
		return 1;
	}

	/// <summary>
	/// Accepts a handle id and an optional table of numbers; with one argument the trap gets a null
	/// timer sequence. ToInteger turns a non-number into 0.
	/// </summary>
	public static int ActivateTrap(ILuaState lua)
	{
		int iParams = lua.GetTop();
		if (iParams == 2 || iParams == 1)
		{
			int roleNpcId = lua.ToInteger(1);
            List<float> timerSequence = null;
            if (iParams == 2)
            {
                // This returns IcLuaEngine's shared list, which any later array read clears and
                // refills.
                timerSequence = IcLuaEngine.GetLuaNumArray(lua, 2);
            }

			IcRole role = CGameWorld.GetRoleManager().GetRoleByHandleId(roleNpcId);
			if (role != null)
			{
				IcTrap trap = role as IcTrap;
				if (trap != null)
                {
                    trap.SetTimerSequence(timerSequence);
					trap.ActivateTrap();
				}
				else
				{
					IcLog.LogWarning(string.Format("role npcId={0} is not trap.", roleNpcId));
				}
			}
			else
			{
				IcLog.LogWarning(string.Format("role npcId={0} not found.", roleNpcId));
			}
		}
		
		return 0;
	}

    /// <summary>
    /// Only a call with exactly one argument is handled; lookup and warnings match ActivateTrap.
    /// </summary>
    public static int DeactivateTrap(ILuaState lua)
    {
        if (lua.GetTop() == 1)
		{
			int roleNpcId = lua.ToInteger(1);
			IcRole role = CGameWorld.GetRoleManager().GetRoleByHandleId(roleNpcId);
			if (role != null)
			{
				IcTrap trap = role as IcTrap;
				if (trap != null)
				{
					trap.DeactivateTrap();
				}
				else
				{
					IcLog.LogWarning(string.Format("role npcId={0} is not trap.", roleNpcId));
				}
			}
			else
			{
				IcLog.LogWarning(string.Format("role npcId={0} not found.", roleNpcId));
			}
			
		}
		
        return 0;
    }

	/// <summary>
	/// Pushes 1 only when both arguments are valid and the handler reports success, otherwise 0.
	/// </summary>
	public static int ServerRunScript(ILuaState lua)
	{
		if (IcLuaEngine.GetLuaNum(lua, 2))
		{
			int roleType = IcLuaEngine.GetLuaIntNum(0);
			int scriptId = IcLuaEngine.GetLuaIntNum(1);
			int npcId = 0;
			// With roleType 2 the script role's id, truncated to int, is sent as the npc id; every
			// other case sends 0.
			if (roleType == 2 && CGameWorld.g_ScriptRole != null)
			{
				npcId = (int)CGameWorld.g_ScriptRole.m_iId;
			}
			if (CGameWorld.GetGameHandler().ServerRunScript(roleType, scriptId, npcId) == true)
			{
				lua.PushNumber((double)1);
				return 1;
			}
		}
		lua.PushNumber((double)0);

		return 1;
	}
	/// <summary>
	/// 添加地面特效
	/// </summary>
	/// <param name="lua">effectId, gridX, gridY, range_cm, ttl_ms</param>
	/// <returns></returns>
	public static int AddMapEffect(ILuaState lua)
	{
		if (IcLuaEngine.GetLuaNum(lua , 5))
		{
			int effectId = IcLuaEngine.GetLuaIntNum(0);
			int gridX = IcLuaEngine.GetLuaIntNum(1);
			int gridY = IcLuaEngine.GetLuaIntNum(2);
			int range = IcLuaEngine.GetLuaIntNum(3);
			int ttl = IcLuaEngine.GetLuaIntNum(4);
			// The range is doubled and divided by 100, and ttl milliseconds become seconds: range
			// 250 and ttl 1500 give scale 5 and 1.5 seconds.
			float scale = (float)range*2f/100f;
			float timerLen = (float)ttl/1000f;
			// 将地图网格坐标转为世界坐标
			Vector3 vPos = CGameWorld.GetSceneManager().GetPosition(gridX, gridY, eMapHeightType.heightMap);
			// 解决高度问题
			vPos.y += 0.5f;

			CGameWorld.GetEffectManager().AddEffectDecal(effectId, vPos, true, 3600f, scale, scale, timerLen);
		}

		return 0;
	}

	/// <summary>
	/// 改变角色的动作状态
	/// </summary>
	/// <param name="lua">roleNpcId, gestureId:动作ID(参见eAnimatorState中的定义)</param>
	/// <returns></returns>
	public static int ChangeRoleState(ILuaState lua)
	{
		if (IcLuaEngine.GetLuaNum(lua, 2))
		{
			int roleNpcId = IcLuaEngine.GetLuaIntNum(0);
			int gestureId = IcLuaEngine.GetLuaIntNum(1);
			IcRole role = CGameWorld.GetRoleManager().GetRoleByHandleId(roleNpcId);
			eAnimatorState animState = (eAnimatorState)gestureId;

			// Values none and global are skipped, as is an unknown handle id.
			if (role != null && animState != eAnimatorState.none && animState != eAnimatorState.global)
			{
				role.ChangeStateAsync(animState);
			}
		}

		return 0;
	}

	/// <summary>
	/// Five arguments: first state, follow-up state, warning effect, scale times 100, duration in
	/// ms. The warning lands on the attack target if the script role has one, else on the role
	/// itself.
	/// </summary>
	public static int ShowAccumulation(ILuaState lua)
	{
		if (IcLuaEngine.GetLuaNum(lua, 5))
		{
			IcRole pRole = CGameWorld.g_ScriptRole;
			if (pRole == null)
			{
				return 0;
			}

			Vector3 position = pRole.GetPosition();
			IcRole pTarget = pRole.GetAttackTarget();
			if (pTarget != null)
			{
				position = pTarget.GetPosition();
			}

			//播放自己动作
			int gestureId = IcLuaEngine.GetLuaIntNum(0);
			int gestureId1 = IcLuaEngine.GetLuaIntNum(1);
			int effectId = IcLuaEngine.GetLuaIntNum(2);
			int scale2 = IcLuaEngine.GetLuaIntNum(3);//半径放大为真实战斗范围的2倍
			int ttl = IcLuaEngine.GetLuaIntNum(4);
			// scale2 150 and ttl 2000 give scale 1.5 and a 2-second timer, so the AI stops for 2.1
			// seconds.
			float scale = (float)scale2/100f;
			float scaleDecal = scale*2f;
			float timerLen = (float)ttl/1000f;
			
			//暂停自己的AI行为
			pRole.StopAI(timerLen+0.1f);
			
			//播放表示攻击警告的地面特效
			IcEffectParam effectParam = CGameWorld.GetEffectManager().GetEffectParam(effectId);
			if (effectParam != null)
            {
                CGameWorld.GetEffectManager().AddEffectPosition(effectId, position, effectParam.m_duration);
			}
			
			//播放自己的动作
			eAnimatorState animState = (eAnimatorState)gestureId;
			eAnimatorState animState1 = (eAnimatorState)gestureId1;
			// Both states must be playable; the first starts now, and a delayed event plays the
			// second after timerLen, carrying scale as text and the warning position.
			if (animState != eAnimatorState.none && animState != eAnimatorState.global && animState1 != eAnimatorState.none && animState1 != eAnimatorState.global)
			{
				pRole.ChangeStateAsync(animState);
				//播放攻击范围指示型地底效果最后要自动播放连续型攻击动作1：
				CGameWorld.GetGameHandler().AddDelayEvent(eDelayEventType.eDelayAccumulation, timerLen, pRole.m_iId, (int)animState1, scale.ToString(), position);
			}
		}
		return 0;
	}

    /// <summary>
    /// Eight arguments: command id, shake time, fade time, out effect, gap, in effect, new role
    /// type, HP fraction. Returns no result; the change itself runs in ChangeCoroutine.
    /// </summary>
    public static int ChangeAppearance(ILuaState lua)
    {
        if (IcLuaEngine.GetLuaNum(lua, 8))
        {
            IcRole pRole = CGameWorld.g_ScriptRole;
			if (pRole == null)
			{
				return 0;
			}
			
			int commandId = IcLuaEngine.GetLuaIntNum(0);
			float cameraShakeTime = IcLuaEngine.GetLuaFloatNum(1);
            float fadeOutTime = IcLuaEngine.GetLuaFloatNum(2);
            int outEffect = IcLuaEngine.GetLuaIntNum(3);
            float timeInterval = IcLuaEngine.GetLuaFloatNum(4);
            int inEffect = IcLuaEngine.GetLuaIntNum(5);
            int roleTypeId = IcLuaEngine.GetLuaIntNum(6);
            float hpPercent = IcLuaEngine.GetLuaFloatNum(7);
			CGameWorld.GetCoroutineManager().StartCoroutine(ChangeCoroutine(commandId,
                cameraShakeTime, fadeOutTime, outEffect, timeInterval, inEffect, roleTypeId, hpPercent));
        }

        return 0;
    }

    /// <summary>
    /// Runs the transformation over several frames; g_ScriptRole is read again here, and its
    /// position is captured once so both effects play at the starting point.
    /// </summary>
    private static IEnumerator ChangeCoroutine(int commandId, float cameraShakeTime, float fadeOutTime,
        int outEffect, float timeInterval, int inEffect, int roleTypeId, float hpPercent)
    {
        IcRole pRole = CGameWorld.g_ScriptRole;
        if (pRole == null)
        {
            yield break;
        }
        Vector3 position = pRole.GetPosition();
		
		// AI halts for 3600 seconds and movement stops; state flag 3072 stays set until it is
		// cleared near the end.
		pRole.StopAI(3600f);
		pRole.StopMove();
        pRole.SetStateAttr(3072L, true);
		
		if (commandId > 0)
		{
            CBaseMap bm = CGameWorld.GetMap();
            // The command runs only when the map has a setting whose dungeon gives a GetGuanStar
            // result of 0; the loop then waits frame by frame until IsDrama turns false.
            if (bm != null && bm.m_setting != null && CGameWorld.MainRole().GetGuanStar((short)bm.m_setting.dungeonId) == 0)
            {
                IcCmdParser.instance.Excecute(commandId);
                while (CGameWorld.GetApp().IsDrama())
                {
                    yield return null;
                }
            }
		}
		// The map window and touch input stay off from here to the last lines, through the fade
		// and the gap.
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
		CGameWorld.GetApp().enableProcessTouch = false;
		
        pRole.ShowHud(false);
		if (cameraShakeTime > 0f)
		{
			CGameWorld.GetCameraManager().ShakeCamera(Vector3.one * 0.3f, cameraShakeTime);
		}
		if (outEffect > 0)
		{
			CGameWorld.GetEffectManager().AddEffectPosition(outEffect, position);
		}
		// The fade and gap waits add up: fadeOutTime 1 and timeInterval 0.5 delay the in-effect by
		// 1.5 seconds.
		if (fadeOutTime > 0f)
		{
			pRole.m_roleEffect.Fade(1f, 0f, fadeOutTime);
			yield return new WaitForSeconds(fadeOutTime);
		}
		if (timeInterval > 0f)
		{
			yield return new WaitForSeconds(timeInterval);
		}
		if (inEffect > 0)
		{
			CGameWorld.GetEffectManager().AddEffectPosition(inEffect, position);
		}
		
		pRole.ChangeRoleType(roleTypeId);
		int maxHp = pRole.GetAttr(1);
		// hpPercent is a fraction of attribute 1: 0.5 with 8000 gives 4000, and the int cast drops
		// any remainder.
		int hp = (int)(hpPercent*maxHp);
		pRole.SetAttr(14, hp);
		
		pRole.SetStateAttr(3072L, false);
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
		CGameWorld.GetApp().enableProcessTouch = true;
    }

    public static int GetRoleTypeId(ILuaState lua)
    {
        // Pushes 0 when no script role exists.
        int id = 0;
        IcRole pRole = CGameWorld.g_ScriptRole;
        if (pRole != null)
        {
            id = pRole.GetTypeId();
        }

        lua.PushInteger(id);
        return 1;
    }

    public static int SetRoleAttr(ILuaState lua)
    {
        if (IcLuaEngine.GetLuaNum(lua, 2))
        {
            IcRole pRole = CGameWorld.g_ScriptRole;
            if (pRole == null)
            {
                return 0;
            }
            int attrId = IcLuaEngine.GetLuaIntNum(0);
            int addValue = IcLuaEngine.GetLuaIntNum(1);

            // The second argument is passed straight to SetAttr for the given attribute id.
            pRole.SetAttr(attrId, addValue);
        }

        return 0;
    }

    public static int PlayRoleAnimatorState(ILuaState lua)
    {
        IcRole pRole = CGameWorld.g_ScriptRole;
        if (pRole == null)
        {
            return 0;
        }
        // Reads a table argument of name, optional layer and optional normalized time; numbers
        // come back as text and are parsed again, so {"Attack", 0, 0.5} plays "Attack" on layer 0
        // at 0.5.
        List<string> luaStringArray = IcLuaEngine.GetLuaStringArray(lua, 1);
        if (luaStringArray != null && luaStringArray.Count >= 1)
        {
            string stateName = luaStringArray[0];
            // Defaults used when the table is shorter: layer -1 and negative infinity for the
            // time.
            int layerIndex = -1;
            float normalizedTime = float.NegativeInfinity;
            if (luaStringArray.Count >= 2)
            {
                layerIndex = CUtil.ParseInt(luaStringArray[1]);
            }
            if (luaStringArray.Count >= 3)
            {
                normalizedTime = CUtil.ParseFloat(luaStringArray[2]);
            }

            pRole.PlayAnimatorState(stateName, layerIndex, normalizedTime);
        }

        return 0;
    }

	public static int SetRoleShowItemType(ILuaState lua)
	{
		if (IcLuaEngine.GetLuaNum(lua, 2))
		{
			IcRole pRole = CGameWorld.g_ScriptRole;
			if (pRole == null)
			{
				return 0;
			}
			
			int itemTypeId = IcLuaEngine.GetLuaIntNum(0);
			int itemType = IcLuaEngine.GetLuaIntNum(1);

            // The item is looked up by type id and passed on together with the type and a false
            // flag.
            CIsItem item = CGameWorld.GetItemManager().Search(itemTypeId);
			pRole.SetShowItemType(item, itemType, false);
		}
		
		return 0;
	}
}
