/*
 * Describes obstacle colliders for the grid graph. LoadData rebuilds an obstacle's transform and
 * collider from serialized IcDynamicObstacleData. AddDynamicBlock then hands that collider, with
 * its world-to-local matrix, to an IcGridGraph under the obstacle's group. The data type stores
 * the collider kind as the type's full name, packs the shape dimensions into one size vector, and
 * derives an object name from both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcDynamicObstacle : MonoBehaviour
{
    /// <summary>
    /// Group tag from 1 to 6 under which the block is registered in the grid graph.
    /// </summary>
    [Range(1, 6)]
    public int m_group = 1;

    public void AddDynamicBlock(IcGridGraph gridGraph)
    {
        if (gridGraph == null)
        {
            IcLog.LogError("GridGraph is null.");
            return;
        }

        //旋转和缩放在Collider之前，不用额外计算Transform
        var transform = this.transform.worldToLocalMatrix;
        var collider = this.GetComponent<Collider>();

        gridGraph.AddDynamicBlock(m_group, collider, transform);
    }

    public void LoadData(IcDynamicObstacleData data)
    {
        if (data == null)
        {
            return;
        }

        // The transform is set before any collider is added, so the collider's center and size are
        // taken in this transformed local space.
        m_group = data.group;
        var trans = this.transform;
        trans.position = data.position;
        trans.rotation = data.rotation;
        trans.localScale = data.scale;

        //最好保持一致
        Collider collider = null;
        // Type strings are compared with full type names such as UnityEngine.BoxCollider, and any
        // other string adds no collider. A sphere uses size.x as its radius; a capsule uses size.x
        // as its radius and size.y as its height.
        if (data.type == typeof(BoxCollider).ToString())
        {
            var col = this.gameObject.AddComponent<BoxCollider>();
            col.center = data.center;
            col.size = data.size;
            collider = col;
        }
        else if (data.type == typeof(SphereCollider).ToString())
        {
            var col = this.gameObject.AddComponent<SphereCollider>();
            col.center = data.center;
            col.radius = data.size.x;
            collider = col;
        }
        else if (data.type == typeof(CapsuleCollider).ToString())
        {
            var col = this.gameObject.AddComponent<CapsuleCollider>();
            col.center = data.center;
            col.radius = data.size.x;
            col.height = data.size.y;
            collider = col;
        }
        
    }
}

[Serializable]
public class IcDynamicObstacleData
{
    //在GridGraph的标签
    public int group;

    public Vector3 position = Vector3.zero;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 scale = Vector3.one;
    public string type;

    public Vector3 center;
    public Vector3 size;

    public string GetGoName()
    {
        if (type == typeof(BoxCollider).ToString())
        {
            return "box_" + group;
        }
        if (type == typeof(SphereCollider).ToString())
        {
            return "sphere_" + group;
        }
        if (type == typeof(CapsuleCollider).ToString())
        {
            return "capsule_" + group;
        }

        // For example, a sphere in group 3 gives sphere_3, and an unknown type gives do_ with no
        // group.
        return "do_";
    }
}

[Serializable]
public class IcDynamicObstacleDataList
{
    public List<IcDynamicObstacleData> entitys;
}
