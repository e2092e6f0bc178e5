// Stand-in game server (not the real one): the log that the linked client packet classes write to.
using System;

public static class IcLog
{
    public static void AddLogText(string text)
    {
    }

    public static void LogWarning(object message)
    {
        Console.WriteLine("warning: {0}", message);
    }

    public static void LogError(object message)
    {
        Console.Error.WriteLine("error: {0}", message);
    }
}
