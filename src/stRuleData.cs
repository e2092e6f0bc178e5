/*
 * A titled rule entry; m_contents stays null until a list is assigned.
 */
using System.Collections.Generic;

public struct stRuleData
{
    public string m_strTitle;
    public List<string> m_contents;
}
