/*
 * Plain data types for NPC paths. A list holds paths, and each path has an id, a map id, a display
 * color and ordered nodes. Each node has a type, a position, chat, script, scene, task and wait
 * values, and a separate group of server fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcNPCPath
{
    public int pathId;
    public int mapId;
    public List<IcNPCPathNode> nodes = new List<IcNPCPathNode>();
    public Color pathColor = Color.blue;
}

public class IcNPCPathNode
{
    private const int SERVER_NODETYPE_MAX = 99;

    public eNPCPathNodeType nodeType;
    public Vector3 position;
    public bool sayByNpcType;
    public int npcTypeId;
    public int chatSeqId;
    public int scriptId;
    public int sceneId;
    public int sceneX;
    public int sceneY;
    public int taskCount;
    public int waitMilliSecond;

    public int serverX;
    public int serverY;
    public int serverValue;
    public int serverScript;
}

public class IcNPCPathList
{
    public List<IcNPCPath> paths;
}
