/*
 * Thin static wrappers over Unity's Debug logging. The develop, run-record and message variants
 * all just write an ordinary log line.
 */
using System;
using UnityEngine;

public class IcLog
{
	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void Log(object message, UnityEngine.Object context)
	{
		Debug.Log(message, context);
	}

	public static void LogWarning(object message)
	{
		Debug.LogWarning(message);
	}

	public static void LogWarning(object message, UnityEngine.Object context)
	{
		Debug.LogWarning(message, context);
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}

	public static void LogError(object message, UnityEngine.Object context)
	{
		Debug.LogError(message, context);
	}

	public static void LogException(Exception e)
	{
		Debug.LogException(e);
	}

	//开发期日志
	public static void LogDevelop(object message)
	{
		Debug.Log(message);
	}

	//运行记录（更新、网络等流程）
	public static void AddLogText(string text)
	{
		Debug.Log(text);
	}

	//提示信息
	public static void PushMessage(string text)
	{
		// This only writes to the log. It shows nothing to the player, unlike
		// IcMessageQueue.PushMessage.
		Debug.Log(text);
	}
}
