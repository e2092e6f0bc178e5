/*
 * Holds one announcement menu entry: page URL and display name, both empty by default.
 */
using UnityEngine;

public class stWebFig {
    public string strUrl = string.Empty;   //url
    public string szName = string.Empty;   //名字
}
