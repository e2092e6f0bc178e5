/*
 * Runs Lua script assets in one shared UniLua state and buffers the arguments that registered C#
 * functions read from Lua. InitLuaEngine must run before ExecLuaFile, which does nothing while the
 * state is null. Library functions call GetLuaNum to check the argument count and copy the numbers
 * into a static buffer, then read slots by index through the typed getters. Table arguments go
 * through GetLuaArray into two static lists, and each read replaces whatever the previous call
 * stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniLua;

public static class IcLuaEngine
{
	const int MAX_LUA_NUM = 32;		//读入Lua传递的参数上限，即不能超过32个

	static ILuaState g_state = null;
	/// <summary>
	/// Slot i holds Lua argument i+1 from the last successful GetLuaNum; a failed call can still
	/// have overwritten earlier slots.
	/// </summary>
	static double[] g_LuaGetNum = new double[MAX_LUA_NUM];
	static List<float> g_luaNumArray = new List<float>();
    static List<string> g_luaStringArray = new List<string>();

	public static void ExecLuaFile(string relativePath)
	{
		TextAsset asset = CGameWorld.GetResources().GetLuaFile(relativePath);
		if (asset != null)
		{
			ExecLuaFile(asset, relativePath);
		}
		else
		{
			IcLog.LogDevelop(string.Format("{0} not found.", relativePath));
		}
	}

	public static void ExecLuaFile(TextAsset asset, string logFilePath)
	{
		try
		{
			if (g_state != null && asset != null)
			{
				// On failure the error message is left on top of the stack, which is where the
				// next line reads it.
				ThreadStatus rc = g_state.L_DoString(asset.text);
				if (rc != ThreadStatus.LUA_OK)
				{
					string errMsg = g_state.ToString(-1);
					IcLog.LogWarning(string.Format("{0} exec errCode: {1}, errMsg: {2}", logFilePath, rc, errMsg));
				}
			}
		}
		catch (Exception e)
		{
			IcLog.LogException(e);
		}
	}

	public static void InitLuaEngine()
	{
		try
		{
			if (g_state == null)
			{
				g_state = LuaAPI.NewState();
				g_state.L_OpenLibs();
				// The true flag also stores each library table in a global named by LIB_NAME, so
				// scripts call IcLua.Name(...).
				g_state.L_RequireF(IcLuaLib.LIB_NAME, IcLuaLib.OpenLib, true);
				g_state.L_RequireF(IcLuaUILib.LIB_NAME, IcLuaUILib.OpenLib, true);
			}
		}
		catch (Exception e)
		{
			IcLog.LogException(e);
		}
	}

	/// <summary>
	/// Succeeds only when the argument count equals iMax exactly and every argument converts to a
	/// number; iMax must not exceed MAX_LUA_NUM, the buffer size.
	/// </summary>
	public static bool GetLuaNum(ILuaState lua, int iMax)
	{
		if (lua.GetTop() == iMax)
		{
			for (int i = 0; i < iMax; ++i)
			{
				bool isNum = false;
				double rv = lua.ToNumberX(i + 1, out isNum);
				if (!isNum)
				{
					return false;
				}

				g_LuaGetNum[i] = rv;
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Out-of-range indices yield 0; the cast truncates toward zero, so 3.7 gives 3 and -2.5 gives
	/// -2.
	/// </summary>
	public static int GetLuaIntNum(int idx)
	{
		if (0 <= idx && idx < MAX_LUA_NUM)
		{
			return (int)g_LuaGetNum[idx];
		}

		return 0;
	}

	public static long GetLuaLongNum(int idx)
	{
		if (0 <= idx && idx < MAX_LUA_NUM)
		{
			return (long)g_LuaGetNum[idx];
		}

		return 0;
	}

	public static float GetLuaFloatNum(int idx)
	{
		if (0 <= idx && idx < MAX_LUA_NUM)
		{
			return (float)g_LuaGetNum[idx];
		}
		
		return 0f;
	}

	public static List<float> GetLuaNumArray(ILuaState lua, int idx)
	{
		GetLuaArray(lua, idx);
		
		return g_luaNumArray;
	}

    public static List<string> GetLuaStringArray(ILuaState lua, int idx)
    {
        GetLuaArray(lua, idx);

        return g_luaStringArray;
    }

    /// <summary>
    /// Numbers go into both lists, as float and as text, while other non-null values go only into
    /// the string list, so positions differ for mixed tables: {1, "a", 2} gives [1, 2] and ["1",
    /// "a", "2"].
    /// </summary>
    private static void GetLuaArray(ILuaState lua, int idx)
    {
        g_luaNumArray.Clear();
        g_luaStringArray.Clear();
        if (lua.GetTop() >= idx && lua.IsTable(idx))
        {
            LuaTable tab = lua.ToObject(idx) as LuaTable;
            for (int i = 1; i <= tab.Length; ++i)
            {
				StkId stkId = tab.GetInt(i);
                if (stkId != null)
                {
                    TValue value = stkId.V;
                    if (value.TtIsNumber())
                    {
                        double n = value.NValue;
                        g_luaNumArray.Add((float)n);
                        g_luaStringArray.Add(n.ToString());
                    }
                    else
                    {
                        object obj = stkId.V.OValue;
                        if (obj != null)
                        {
                            g_luaStringArray.Add(obj.ToString());
                        }
                    }
                }
            }
        }
    }

	public static string StackDump(ILuaState lua)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();

		return sb.ToString();
	}
}
