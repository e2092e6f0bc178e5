/// <summary>
/// 剧情语句：语义加参数。命令表每行给出语义编号与 ParameterIndex.Num 个参数（文本），Parse 转成所需类型。
/// Dialog: 角色类型, 文本键 — 对白框显示并暂停命令，等点击或超时。
/// MonsterWave: 波数 — 刷出当前地图的这一波怪。
/// DelayEvent: 等待秒数 — 由 IcCmdParser 等待。
/// </summary>
public class IcStatement
{
	/// <summary>
	/// Semantic values are the ids the command table gives; Num only counts them, and neither Parse
	/// nor Excecute has a case for it.
	/// </summary>
	public enum Semantic
	{
		Dialog = 0,
		MonsterWave = 1,
		DelayEvent = 2,
		Num
	}

	public enum ParameterIndex
	{
		WaitTime = 0,
		/// <summary>
		/// Num sizes every parameter array, so a row holds at most four parameters; WaitTime is
		/// slot 0, the same slot Dialog and MonsterWave read first.
		/// </summary>
		Num = 4
	}

	public Semantic semantic = Semantic.Dialog;
	public object[] parameter = new object[(int)ParameterIndex.Num];
	public IcStatement next = null;

	//按语义把文本参数转成数值
	public bool Parse()
	{
		// Parse overwrites the text parameters in place, so it must run once before Excecute,
		// whose casts expect the converted types; a failed parse leaves the slot as text.
		switch (semantic)
		{
			case Semantic.Dialog:
				{
					int typeId;
					if (!int.TryParse(parameter[0] as string, out typeId))
					{
						return false;
					}
					parameter[0] = typeId;
					parameter[1] = (parameter[1] as string) ?? string.Empty;
				}
				return true;
			case Semantic.MonsterWave:
				{
					int wave;
					if (!int.TryParse(parameter[0] as string, out wave))
					{
						return false;
					}
					parameter[0] = wave;
				}
				return true;
			case Semantic.DelayEvent:
				{
					float time;
					// Invariant culture lets a wait written as "1.5" parse even where the device
					// uses a comma as the decimal separator.
					if (!float.TryParse(parameter[(int)ParameterIndex.WaitTime] as string, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out time))
					{
						return false;
					}
					parameter[(int)ParameterIndex.WaitTime] = time;
				}
				return true;
		}
		// Num, or any value outside the enum, fails here.
		return false;
	}

	//执行；返回真表示本句完成
	public bool Excecute()
	{
		switch (semantic)
		{
			case Semantic.Dialog:
				// The string cast cannot meet null after a successful Parse, which replaced a
				// missing text key with an empty string.
				IcDemoUIManage.Instance.OpenDemo((int)parameter[0], Language.Get((string)parameter[1]));
				if (IcCmdParser.instance != null)
				{
					IcCmdParser.instance.pause = true;
				}
				return true;
			case Semantic.MonsterWave:
				{
					CBaseMap map = CGameWorld.GetMap();
					if (map != null)
					{
						map.LoadWave((int)parameter[0]);
					}
				}
				return true;
		}
		// DelayEvent also returns true at once; no waiting happens inside this method.
		return true;
	}
}
