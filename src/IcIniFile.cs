/*
 * Parses INI text into named sections of string key/value pairs. Lines are trimmed of spaces, tabs
 * and carriage returns and cut at the first ';'; '[name]' lines open a section and 'key=value'
 * lines fill the latest one. Any format error is logged and stops parsing, keeping what was read
 * so far.
 */
using UnityEngine;
using System.Collections.Generic;

public class CIniSection {
    public string tag;
    public Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();

    public CIniSection(string name) {
        tag = name;
    }
    /// <summary>
    /// Keys are unique per section; a repeated key keeps its first value and only logs an error.
    /// </summary>
    public void AddPair(string key, string val) {
        if (!keyValuePairs.ContainsKey(key)) {
            keyValuePairs.Add(key, val);
        }
        else 
        {
            IcLog.LogError(string.Format("Ini section {0} already contains keyword {1}.", tag, key));
        }
    }
    public string GetValue(string key) {
        string ret;
        if (keyValuePairs.TryGetValue(key, out ret)) {
            return ret;
        }
        // A missing key and a key with an empty value both return the empty string.
        return string.Empty;
    }
    public bool IsEmpty() {
        return keyValuePairs.Count == 0;
    }
}

public class IcIniFile {

    public Dictionary<string, CIniSection> sections = new Dictionary<string, CIniSection>();

    private string iniFilePath = string.Empty;

    public IcIniFile(string text, string filePath) {

        if (string.IsNullOrEmpty(text) == false)
        {
            string comment = ";";

            char[] trimChars = new char[] { ' ', '\r', '\t' };
            // Splitting on both '\n' and '\r' with empty entries removed handles LF and CRLF alike
            // and drops blank lines, so i counts non-empty lines only.
            string[] lines = text.Split(new string[] { "\n", "\r" }, System.StringSplitOptions.RemoveEmptyEntries);
            CIniSection currSection = null;

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                line = line.TrimStart(trimChars);
                line = line.TrimEnd(trimChars);

                // Everything from the first ';' is dropped, even inside a value: 'url=a;b' stores
                // 'a'.
                int c = line.IndexOf(comment);
                if (c != -1)
                {
                    line = line.Remove(c);
                    line = line.TrimEnd(trimChars);
                }

                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }

                if (line[0] == '[')
                {
                    //这一行为Section行   
                    int closeBracePos = line.LastIndexOf(']');
                    // The name must be non-empty: '[]' gives 1 and a '[' line with no ']' gives
                    // -1, and both are skipped without an error.
                    if (closeBracePos > 1)
                    {
                        string sectionName = line.Substring(1, closeBracePos - 1);
                        // Text after the last ']' is an error: '[a] b' reports ' b' and stops
                        // parsing.
                        if (line.Length > (closeBracePos + 1))
                        {
                            string unexpectedString = line.Substring(closeBracePos + 1);
                            if (unexpectedString.StartsWith(comment) == false)
                            {
                                string errStr = string.Format("IniFile {0} format error : section [{1}] followed by string: {2}", filePath, sectionName, unexpectedString);
                                IcLog.LogError(errStr);
                                break;
                            }
                        }

                        currSection = new CIniSection(sectionName);

                        // A duplicate name is never added, so the first section of that name keeps
                        // its pairs.
                        if (sections.ContainsKey(sectionName))
                        {
                            string errStr = string.Format("IniFile {0} format error : section [{1}] already exsists", filePath, sectionName);
                            IcLog.LogError(errStr);
                            break;
                        }

                        sections.Add(sectionName, currSection);
                    }
                }
                else if (i > 0)
                {
                    //这一行为key=value行
                    int splitPos = line.IndexOf('=');
                    if (-1 == splitPos)
                    {
                        string errStr = string.Format("IniFile {0} format error: {1}", filePath, lines[i]);
                        IcLog.LogError(errStr);
                        break;
                    }

                    // Only the first '=' splits, so 'a=b=c' gives key 'a' and value 'b=c'; either
                    // side may end up empty.
                    string key = line.Substring(0, splitPos);
                    key = key.TrimStart(trimChars);
                    key = key.TrimEnd(trimChars);

                    string value = line.Substring(splitPos + 1);
                    value = value.TrimStart(trimChars);
                    value = value.TrimEnd(trimChars);

                    // currSection is still null when no valid section came before, e.g. after a
                    // skipped '[]' line.
                    if (currSection != null)
                    {
                        currSection.AddPair(key, value);
                    }
                    else
                    {
                        IcLog.LogError(string.Format("IniFile {0} parse error", filePath));
                        break;
                    }

                }
                else
                {
                    // Reached only when the first non-empty line is not a '[' line; the message
                    // quotes it untrimmed.
                    string errStr = string.Format("IniFile {0} format error : unexpected string ({1}) was found before first section.", filePath, lines[0]);
                    IcLog.LogError(errStr);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns null when absent; names match exactly as written between the brackets, case and
    /// inner spaces included.
    /// </summary>
    public CIniSection GetSection(string key) {
        CIniSection ret = null;
        sections.TryGetValue(key, out ret);
        return ret;
    }

    /// <summary>
    /// With bRemove the section is dropped from this file, so a second call with the same key
    /// returns null.
    /// </summary>
    public CIniSection GetSection(string key, bool bRemove) {
        CIniSection ret = GetSection(key);
        if (bRemove)
        {
            sections.Remove(key);
        }
        return ret;
    }
}
