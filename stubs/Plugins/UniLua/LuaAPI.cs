// Stand-in for UniLua's LuaAPI and Lua state: each ILuaState call is handed on to KeraLua (Lua 5.4).
// Strings cross as UTF-8, as UniLua's own strings keep every character.
// C# functions reach Lua through a small Lua wrapper, so that an exception or a yield in them never
// unwinds through the native frames: the function returns a mark and the wrapper raises or yields.
using System;
using System.Collections.Generic;
using KeraLua;

namespace UniLua
{
	public static class LuaAPI
	{
		public static ILuaState NewState()
		{
			return new LuaState(new Lua() { Encoding = System.Text.Encoding.UTF8 });
		}
	}

	public class LuaState : ILuaState
	{
		const string ERR_MARK = "UniLua.err", YIELD_MARK = "UniLua.yield", WRAP = "UniLua.wrap";
		const string WRAPPER = @"local err, yld, rawequal, error, yield = {}, {}, rawequal, error, coroutine.yield
local function check(r, ...)
	if rawequal(r, err) then error(..., 2) end
	if rawequal(r, yld) then return yield(...) end
	return r, ...
end
return err, yld, function(f) return function(...) return check(f(...)) end end";

		// The delegates handed to the native side must outlive every call.
		static List<LuaFunction> s_keep = new List<LuaFunction>();
		Lua m_lua;

		public LuaState(Lua lua)
		{
			m_lua = lua;
		}

		static LuaFunction Bind(CSharpFunctionDelegate func)
		{
			LuaFunction fn = p =>
			{
				Lua l = Lua.FromIntPtr(p);
				try
				{
					return func(new LuaState(l));
				}
				catch (Exception e)
				{
					l.GetField(LuaRegistry.Index, ERR_MARK);
					l.PushString(e.ToString());
					return 2;
				}
			};
			s_keep.Add(fn);
			return fn;
		}

		public void L_OpenLibs()
		{
			m_lua.OpenLibs();
		}

		public ThreadStatus L_DoString(string s)
		{
			LuaStatus rc = m_lua.LoadString(s);
			if (rc == LuaStatus.OK)
			{
				rc = m_lua.PCall(0, -1, 0);
			}
			return (ThreadStatus)rc;
		}

		public void L_RequireF(string moduleName, CSharpFunctionDelegate openFunc, bool global)
		{
			m_lua.RequireF(moduleName, Bind(openFunc), global);
			m_lua.Pop(1);
		}

		public void L_NewLib(NameFuncPair[] define)
		{
			if (m_lua.GetField(LuaRegistry.Index, WRAP) != LuaType.Function)
			{
				m_lua.Pop(1);
				if (m_lua.LoadString(WRAPPER, "UniLua") != LuaStatus.OK || m_lua.PCall(0, 3, 0) != LuaStatus.OK)
				{
					throw new InvalidOperationException(m_lua.ToString(-1, false));
				}
				m_lua.PushCopy(-1);
				m_lua.SetField((int)LuaRegistry.Index, WRAP);
				m_lua.Insert(-3);
				m_lua.SetField((int)LuaRegistry.Index, YIELD_MARK);
				m_lua.SetField((int)LuaRegistry.Index, ERR_MARK);
			}
			m_lua.NewTable();
			foreach (NameFuncPair pair in define)
			{
				m_lua.PushCopy(-2);
				m_lua.PushCFunction(Bind(pair.Func));
				m_lua.Call(1, 1);
				m_lua.SetField(-2, pair.Name);
			}
			m_lua.Remove(-2);
		}

		public int GetTop()
		{
			return m_lua.GetTop();
		}

		public bool IsString(int index)
		{
			return m_lua.IsString(index);
		}

		public bool IsTable(int index)
		{
			return m_lua.IsTable(index);
		}

		public string ToString(int index)
		{
			return m_lua.IsString(index) ? m_lua.ToString(index, false) : null;
		}

		// Lua 5.2's integers are numbers cut toward zero, whatever their 5.4 subtype.
		public int ToInteger(int index)
		{
			return (int)m_lua.ToNumber(index);
		}

		public double ToNumberX(int index, out bool isNum)
		{
			double? n = m_lua.ToNumberX(index);
			isNum = n.HasValue;
			return n ?? 0;
		}

		public object ToObject(int index)
		{
			switch (m_lua.Type(index))
			{
				case LuaType.Number: return m_lua.ToNumber(index);
				case LuaType.String: return m_lua.ToString(index, false);
				case LuaType.Boolean: return m_lua.ToBoolean(index);
				case LuaType.Table:
					LuaTable tab = new LuaTable();
					int len = m_lua.RawLen(index);
					for (int i = 1; i <= len; ++i)
					{
						m_lua.RawGetInteger(index, i);
						StkId slot = new StkId();
						slot.V.IsNumber = m_lua.Type(-1) == LuaType.Number;
						slot.V.NValue = slot.V.IsNumber ? m_lua.ToNumber(-1) : 0;
						slot.V.OValue = slot.V.IsNumber ? null : ToObject(-1);
						tab.m_array.Add(slot);
						m_lua.Pop(1);
					}
					return tab;
			}
			return null;
		}

		public void PushString(string s)
		{
			m_lua.PushString(s);
		}

		public void PushNumber(double n)
		{
			m_lua.PushNumber(n);
		}

		public void PushInteger(int n)
		{
			m_lua.PushInteger(n);
		}

		public void PushBoolean(bool b)
		{
			m_lua.PushBoolean(b);
		}

		// Yields from a C# function: the wrapper around it yields the top nResults values.
		public int Yield(int nResults)
		{
			m_lua.GetField(LuaRegistry.Index, YIELD_MARK);
			m_lua.Insert(-(nResults + 1));
			return nResults + 1;
		}
	}
}
