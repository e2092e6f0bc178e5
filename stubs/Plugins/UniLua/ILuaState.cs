// Stand-in for UniLua (the Lua engine plug-in): the ILuaState API that the game calls, handed on to
// the Lua 5.4 engine of the KeraLua package.
namespace UniLua
{
	public delegate int CSharpFunctionDelegate(ILuaState lua);

	public enum ThreadStatus
	{
		LUA_OK = 0,
		LUA_YIELD = 1,
		LUA_ERRRUN = 2,
		LUA_ERRSYNTAX = 3,
		LUA_ERRMEM = 4,
		LUA_ERRERR = 5,
	}

	public struct NameFuncPair
	{
		public string Name;
		public CSharpFunctionDelegate Func;

		public NameFuncPair(string name, CSharpFunctionDelegate func)
		{
			Name = name;
			Func = func;
		}
	}

	public interface ILuaState
	{
		void L_OpenLibs();
		ThreadStatus L_DoString(string s);
		void L_RequireF(string moduleName, CSharpFunctionDelegate openFunc, bool global);
		void L_NewLib(NameFuncPair[] define);
		int GetTop();
		bool IsString(int index);
		bool IsTable(int index);
		string ToString(int index);
		int ToInteger(int index);
		double ToNumberX(int index, out bool isNum);
		object ToObject(int index);
		void PushString(string s);
		void PushNumber(double n);
		void PushInteger(int n);
		void PushBoolean(bool b);
		int Yield(int nResults);
	}
}
