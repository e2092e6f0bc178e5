/*
 * Maps wave numbers, kept as decimal string keys, to integer commands stored as strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcMapConfig
{
    public Dictionary<string, string> _waveCommand = new Dictionary<string, string>();

    /// <summary>
    /// Returns -1 for a wave with no entry; otherwise the stored string goes through
    /// CUtil.ParseInt.
    /// </summary>
    public int GetCommandOfWave(int wave)
    {
        string command;
        if (_waveCommand.TryGetValue(wave.ToString(), out command))
        {
            return CUtil.ParseInt(command);
        }

        return -1;
    }

    public void SetCommandOfWave(int wave, int command)
    {
        string key = wave.ToString();
        if (!_waveCommand.ContainsKey(key))
        {
            _waveCommand.Add(key, command.ToString());
        }
        else
        {
            _waveCommand[key] = command.ToString();
        }
    }
}
