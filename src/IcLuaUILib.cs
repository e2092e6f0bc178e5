/*
 * Exposes UI and scene actions to Lua as the IcUILua library, registered the same way as IcLua.
 * These functions read arguments straight off the stack after checking GetTop, and only GetRoleId
 * pushes a result. Window functions hide the map window before showing the requested one.
 */
using UnityEngine;
using UniLua;


public static class IcLuaUILib
{
	public const string LIB_NAME = "IcUILua";

	private static NameFuncPair[] s_FuncLib = new NameFuncPair[]
	{
		new NameFuncPair("IntoMap", IntoMap),
		new NameFuncPair("GetRoleId", GetRoleId),
		new NameFuncPair("GetMapSelection", GetMapSelection),
		new NameFuncPair("GetNpcSelection", GetNpcSelection),
		new NameFuncPair("ShowSysMessage", ShowSysMessage),
		new NameFuncPair("ExecCmd", ExecCmd),
		new NameFuncPair("ShowMessageQueue", ShowMessageQueue),
		new NameFuncPair("ChangeRolePos", ChangeRolePos),
        new NameFuncPair("CollectionCrystal", CollectionCrystal),
		new NameFuncPair("HandleCrystalNpc", HandleCrystalNpc),
	};

	public static int OpenLib(ILuaState lua)
	{
		lua.L_NewLib(s_FuncLib);
		return 1;
	}
	
	public static int GetRoleId( ILuaState lua)
	{
		int id = CGameWorld.g_ScriptRole.GetTypeId();
		lua.PushInteger(id);
		
		return 1;
	}


	/// <summary>
	/// Expects two arguments with the window name second; the first is never read.
	/// </summary>
	public static int GetMapSelection(ILuaState lua)
	{
		if (lua.GetTop() == 2 && lua.IsString(2))
		{
			string windowName = lua.ToString(2);
			IcCommonUIManager.Instance.OpenWorldMap(windowName);
		}
		return 0;
	}

	public static int IntoMap(ILuaState lua)
	{
		if (lua.GetTop() == 1)
		{
			// Online play asks the server for the scene with fixed coordinates 150 and 140, while
			// offline play switches locally.
			int sceneId = lua.ToInteger(1);
			if(CGameWorld.IsGameOnline())
				CGameWorld.GetSceneManager().ChangeToMapServer(sceneId, 150, 140);
			else
			{
				CGameWorld.GetSceneManager().ChangeToMap(sceneId, false, false);
			}
		}
		
		return 0;
	}

	public static int GetNpcSelection(ILuaState lua)
	{
        // Nothing opens while the world map window is shown.
        if (CGameWorld.GetUIManager().IsHasWindow("worldmapui"))
        {
            return 0;
        }

		if (lua.GetTop() == 2 && lua.IsString(2))
		{
			string windowName = lua.ToString(2);
			// Special names add a setting or a check before the common open path; a failed check
			// returns before the map window is hidden.
			if (windowName == "heishipanel")
			{
				CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_01;
			}

            if (windowName == "equiphechengpanel")
            {
                //检查等级
                int level = CGameWorld.MainRole().GetLevel();
                // Players below level 45 get a message and the panel stays closed.
                if (level < 45)
                {
					IcMessageQueue.PushMessage(Language.Get("Msg_ZhuangBeiHeChengOpen"));
                    return 0;
                }
            }

            if (windowName == "couragePanel" && !IcOpActivityManager.IsOpenUI(EActivityUIType.EYongQiZhiHai))
            {
                return 0;
            }
			
			IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
			IcCommonUIManager.Instance.ShowWindow(windowName);
			IcCommonUIManager.Instance.PlaySingleSound(IcAudioData.Query("mapbutton"));
		}
		return 0;
	}

	public static int ShowSysMessage(ILuaState lua)
	{
		if (lua.GetTop() == 1 && lua.IsString(1))
		{
			string sysMessage = lua.ToString(1);
			IcMessageQueue.PushMessage(sysMessage);
		}
		return 0;
	}

	public static int ExecCmd(ILuaState lua)
	{
		if (lua.GetTop() == 1 && lua.IsString(1))
		{
			string msg = lua.ToString(1);
			// The text goes out as chat on channel 5 and is also echoed to the local message
			// queue.
			CGameWorld.GetGameHandler().SendChat(5, msg);
			
			IcMessageQueue.PushMessage(msg);
		}
		return 0;
	}
	
	public static int ShowMessageQueue(ILuaState lua)
	{
		if (lua.GetTop() == 1 && lua.IsString(1))
		{
			string msg = lua.ToString(1);
			IcMessageQueue.PushMessage(msg);
		}
		return 0;
	}
	
	public static int ChangeRolePos(ILuaState lua)
	{
		if (lua.GetTop() == 2)
		{
			// Keeps z and replaces x and y with the integer arguments: (1, 2, 3) with 10 and 20
			// becomes (10, 20, 3).
			Vector3 vPos = CGameWorld.FightRole().GetPosition();
			int x = lua.ToInteger(1);
			int y = lua.ToInteger(2);
			CGameWorld.FightRole().SetPosition(new Vector3((float)x, (float)y, vPos.z));
		}

		return 0;
	}

    public static int CollectionCrystal(ILuaState lua)
    {
        if (lua.GetTop() == 1)
        {
            int type = lua.ToInteger(1);
            // Type 0 collects and any other value calls TiShengPinZhi; both do nothing when the
            // crystal UI is null.
            if (type == 0)
            {
                if (IcCommonUIManager.Instance.CrystalFightUI != null)
                {
                    IcCommonUIManager.Instance.CrystalFightUI.CollectCrystal();
                }
                
            }
            else
            {
                if (IcCommonUIManager.Instance.CrystalFightUI != null)
                {
                    IcCommonUIManager.Instance.CrystalFightUI.TiShengPinZhi();
                }                
            }
        }
        return 0;
    }

	public static int HandleCrystalNpc(ILuaState lua)
	{
		// Acts only while task 301 is current; without a crystal buffer it shows a message instead
		// of opening the dialog.
		if (CGameWorld.GetTaskManager().IsNowTask(301))
		{
			if (!CGameWorld.GetUIDataManager().IsHasCrystalBuffer())
			{
                IcMessageQueue.PushMessage(Language.Get("TextAcceptedTask"));
				return 0;
			}
			IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
			IcCommonUIManager.Instance.ShowWindow("taskdialogpanel");
			IcCommonUIManager.Instance.PlaySingleSound(IcAudioData.Query("mapbutton"));
		}
		return 0;
	}
}
