using System.Collections.Generic;

/// <summary>
/// Text of one rule window: its title and its numbered lines.
/// </summary>
public struct stRuleData
{
    public string m_strTitle;
    public List<string> m_contents;
}
