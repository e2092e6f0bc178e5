/*
 * Times code sections with realtimeSinceStartup and logs a warning when a span exceeds
 * m_fWarnTime, which is 0.1 s by default. Named sections use a dictionary keyed by name, while
 * fast sections use an array indexed by the enum.
 */
using System.Collections.Generic;
using UnityEngine;

public enum eFastProfileType
{
	UnloadUnusedAssets,
	GC_Collect,
	Max
}

/// <summary>
/// 性能分析：按名字计时，超过阈值的段落写入日志
/// </summary>
public class IcProfiler
{
	public static float m_fWarnTime = 0.1f;

	static Dictionary<string, float> m_oStart = new Dictionary<string, float>();
	static float[] m_oFastStart = new float[(int)eFastProfileType.Max];

	public static void StartProfile(string name)
	{
		m_oStart[name] = Time.realtimeSinceStartup;
	}

	public static void EndProfile(string name)
	{
		float start;
		if (m_oStart.TryGetValue(name, out start))
		{
			// The start entry is removed. An End call with no matching Start does nothing.
			m_oStart.Remove(name);
			Check(name, Time.realtimeSinceStartup - start);
		}
	}

	public static void StartFastProfile(eFastProfileType eType)
	{
		m_oFastStart[(int)eType] = Time.realtimeSinceStartup;
	}

	public static void EndFastProfile(eFastProfileType eType)
	{
		// The span is measured from the last StartFastProfile of that type, and that start time is
		// never cleared.
		Check(eType.ToString(), Time.realtimeSinceStartup - m_oFastStart[(int)eType]);
	}

	static void Check(string name, float span)
	{
		if (span > m_fWarnTime)
		{
			// A span of 0.25 s is logged as "profile name: 0.250s".
			IcLog.LogWarning(string.Format("profile {0}: {1:F3}s", name, span));
		}
	}
}
