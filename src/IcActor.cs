/*
 * Caches named attachment points found in a model's hierarchy, one slot for each eActorNode value,
 * by looking up child names from a fixed table indexed by the enum. UpdateNode with one argument
 * clears and refills every slot, while the overload refreshes a single slot. The getters return
 * null for max or for nodes that were not found.
 */
using UnityEngine;

public class IcActor : MonoBehaviour
{
    /// <summary>
    /// Entries are read by casting eActorNode to an index, so their order must match the enum.
    /// </summary>
    private static string[] sNodeName = {
                                            "m_head","m_blood","m_center","m_rhand","m_lhand","m_missile", "m_damage"
                                        };

    public static string GetNodeName(eActorNode eNode)
    {
        if(eNode == eActorNode.max)
        {
            return null;
        }
        return sNodeName[(int)eNode];
    }
    /// <summary>
    /// A name not in the table maps to center rather than to an error value.
    /// </summary>
    public static eActorNode GetActorNode(string name)
    {
        for(int i = 0;i<sNodeName.Length;i++)
        {
            if(sNodeName[i] == name)
            {
                return (eActorNode)i;
            }
        }
        return eActorNode.center;
    }

    private GameObject[] m_node = new GameObject[(int)eActorNode.max];
    private Transform[] m_nodeTrans = new Transform[(int)eActorNode.max];

    public GameObject GetNode(eActorNode eNode)
    {
        if (eNode == eActorNode.max)
        {
            return null;
        }

        return m_node[(int)eNode];
    }

    public Transform GetNodeTrans(eActorNode eNode)
    {
        if(eNode == eActorNode.max)
        {
            return null;
        }

        return m_nodeTrans[(int)eNode];
    }

    /// <summary>
    /// Clears all slots first, so a node that the new model lacks reads as null rather than keeping
    /// the old model's object.
    /// </summary>
    public bool UpdateNode(GameObject go)
    {
        ClearNode();

        for (int i = 0; i < (int)eActorNode.max; ++i)
        {
            eActorNode eNode = (eActorNode)i;
            string nodeName = GetNodeName(eNode);
            if (string.IsNullOrEmpty(nodeName))
            {
                continue;
            }

            GameObject node = CUtil.FindInChildren(go, nodeName, true);
            if (node)
            {
                m_node[i] = node;
                m_nodeTrans[i] = node.transform;
            }
        }

        return true;
    }

    /// <summary>
    /// Clears the slot before searching, so a missing child leaves it null, and always returns
    /// true.
    /// </summary>
    public bool UpdateNode(GameObject go, eActorNode eNode)
    {
        int index = (int)eNode;
        m_node[index] = null;
        m_nodeTrans[index] = null;

        string sNodeName = GetNodeName(eNode);
        if (string.IsNullOrEmpty(sNodeName))
        {
            return true;
        }
        GameObject node = CUtil.FindInChildren(go, sNodeName, true);
        if (node)
        {
            m_node[index] = node;
            m_nodeTrans[index] = node.transform;

        }
        return true;
    }

    private void ClearNode()
    {
        for (int i = 0; i < m_node.Length; ++i)
        {
            m_node[i] = null;
            m_nodeTrans[i] = null;
        }
    }
}
