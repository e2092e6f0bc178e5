// Stand-in for UniLua's table, stack slot and value types: a copy of a Lua table's array part, as
// ILuaState.ToObject hands it to the game.
using System.Collections.Generic;

namespace UniLua
{
	public struct TValue
	{
		public double NValue;
		public object OValue;
		public bool IsNumber;

		public bool TtIsNumber()
		{
			return IsNumber;
		}
	}

	public class StkId
	{
		public TValue V;
	}

	public class LuaTable
	{
		internal List<StkId> m_array = new List<StkId>();

		public int Length
		{
			get { return m_array.Count; }
		}

		// 1-based like Lua; null past the array part.
		public StkId GetInt(int key)
		{
			return (key >= 1 && key <= m_array.Count) ? m_array[key - 1] : null;
		}
	}
}
