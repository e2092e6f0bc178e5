/*
 * Creates a CAddonMap labelled Map that uses IcConfig.PathWorldMap as its asset path.
 */
using UnityEngine;
#region Using Libraries



#endregion

public class CWorldMap : CAddonMap
{
    public CWorldMap(GameObject go, Camera cam)
        : base(go, cam, "Map", IcConfig.PathWorldMap)
    {
    }
}
