/*
 * Plain containers: an NPCVector holds a list of PDate, and each PDate maps a string key to a list
 * of points with ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPCVector
{
    public List<PDate> vector = new List<PDate>();
}

public class PDate
{
    public Dictionary<string, List<PointDate>> point = new Dictionary<string, List<PointDate>>();
}

public class PointDate
{
    public Vector3 pointV3;
    public int pointId;
}
