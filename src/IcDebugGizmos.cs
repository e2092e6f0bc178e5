/*
 * Creates and tracks debug visuals during play. Spheres and cubes are cached per entity under a
 * composite key and reused on later draws, and polylines are stored as point sets under the same
 * kind of key. Titles are parented under target objects, and static helpers draw lines, circles
 * and arcs that remove themselves after a lifetime. Gizmos of role-related types are also listed
 * under their role id, so ClearByRole can remove them while ClearAll empties the object cache.
 * OnDrawGizmos hands assist drawing to the current map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

/// <summary>
/// Pairs a polyline's points with its color; the array is held by reference, so later changes the
/// caller makes to that array show through the stored entry.
/// </summary>
struct stGLline
{
    public Color color;
    public Vector3[] points;
    public stGLline(Vector3[] p, Color c)
    {
        points = p;
        color = c;
    }
}

public class IcDebugGizmos : MonoBehaviour {
    public bool m_drawAssist = true;        // 能否绘制辅助线
    public bool m_drawDebug = true;         // 能否写调试信息
    public bool m_drawSkill = true;         // 能否编辑辅助线
    public bool m_drawBuf = true;           // 能否绘制buf特效
    public bool m_drawFight = true;         // 能否绘制战斗信息
    public bool m_drawAtarPath = false;

    private List<Transform> m_titleTrans = new List<Transform>();
    /// <summary>
    /// Cached sphere, cube and plain debug objects keyed by the composite id from GetDebugGoId, so
    /// repeated draws for the same entity move one object instead of creating new ones.
    /// </summary>
    private Dictionary<long, GameObject> m_debugGos = new Dictionary<long, GameObject>();
    /// <summary>
    /// Maps a role id to the composite ids created for it, letting ClearByRole remove exactly that
    /// role's gizmos.
    /// </summary>
    private Dictionary<long, List<long>> m_roleGOs = new Dictionary<long, List<long>>();
    /// <summary>
    /// Latest point set per composite id; each new DrawLines call for the same key replaces the
    /// previous entry.
    /// </summary>
    private Dictionary<long, stGLline> m_lines = new Dictionary<long, stGLline>();

    private Material lineMaterial;

	
    public static Color UnwalkableNode = new Color(1, 0, 0, 0.5f);
    public static Color WalkableNode = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    /// <summary>
    /// Does nothing outside play mode or until both the main and fight roles exist, then lets the
    /// map draw its assist lines when m_drawAssist is on.
    /// </summary>
    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        if (CGameWorld.MainRole() == null || CGameWorld.FightRole() == null)
        {
            return;
        }

        if (m_drawAssist && CGameWorld.GetMap() != null)
        {
            CGameWorld.GetMap().DrawAssist();
        }
    }

    /// <summary>
    /// Moves and colors the cached sphere for this entity, creating it on first use; the radius is
    /// applied as a uniform scale on all three axes.
    /// </summary>
    public void DrawSphere(eDebugGizmosType eType, long id, Vector3 position, float radius, Color color)
    {
        GameObject go = this.GetDebugGo(eType, id, eDebugGizmosGoType.sphere);
        if (go != null)
        {
            go.transform.position = position;
            go.transform.localScale = new Vector3(radius, radius, radius);
            SetDebugGoColor(go, color);
        }
    }

    /// <summary>
    /// Creates a child named title under go carrying an IcTitle that loads the HUD prefab, places
    /// it at go's world position plus offset, and records it in m_titleTrans; a null go or empty
    /// text creates nothing.
    /// </summary>
    public void AddTitle(GameObject go, string text, Vector3 offset)
    {
        if (go == null || string.IsNullOrEmpty(text))
        {
            return;
        }

        GameObject titleRoot = new GameObject("title");
        Transform gotTrans = go.transform;
        Transform titleTrans = titleRoot.transform;

        CUtil.AddChild(gotTrans, titleTrans);

        titleRoot.layer = go.layer;
        IcTitle title = titleRoot.AddComponent<IcTitle>();

        title.assetPath = "ui/hudTitle.prefab";
        title.text = text;

        Vector3 vTopPos = gotTrans.position +  offset;
        titleTrans.position = vTopPos;

        m_titleTrans.Add(titleTrans);
    }

    /// <summary>
    /// Same as the offset overload, but places the title one unit above go's pivot, or one unit
    /// above the top of go's computed bounds when those bounds have a nonzero center and size.
    /// </summary>
    public void AddTitle(GameObject go, string text)
    {
        if (go == null || string.IsNullOrEmpty(text))
        {
            return;
        }

        GameObject titleRoot = new GameObject("title");
        Transform gotTrans = go.transform;
        Transform titleTrans = titleRoot.transform;

        CUtil.AddChild(gotTrans, titleTrans);

        titleRoot.layer = go.layer;
        IcTitle title = titleRoot.AddComponent<IcTitle>();
        
        title.assetPath = "ui/hudTitle.prefab";
        title.text = text;

        Vector3 vTopPos = gotTrans.position + Vector3.up;
        Bounds bounds = CUtil.CaculateBounds(go);
        // Example: bounds center (0,1,0) and size.y 2 give y = 1 + (1 + 1) = 3. Bounds centered
        // exactly at the origin fail this test and keep the pivot-based position.
        if (bounds.center != Vector3.zero && bounds.size != Vector3.zero)
        {
            vTopPos = bounds.center + (bounds.size.y * 0.5f + 1) * Vector3.up;
        }

        titleTrans.position = vTopPos;

        m_titleTrans.Add(titleTrans);
    }

    /// <summary>
    /// Like DrawSphere but for a cube, with size used directly as a per-axis scale.
    /// </summary>
    public void DrawCube(eDebugGizmosType eType, long id, Vector3 position, Vector3 size, Color color)
    {
        GameObject go = this.GetDebugGo(eType, id, eDebugGizmosGoType.cube);
        if (go != null)
        {
            go.transform.position = position;
            go.transform.localScale = size;
            SetDebugGoColor(go, color);
        }
    }

    /// <summary>
    /// Stores a polyline of at least two points under the line-type composite id and, for role
    /// types, records that id for the role; no GameObject is created here.
    /// </summary>
    public void DrawLines(eDebugGizmosType eType, long id, Vector3[] points, Color color)
    {
        if (points == null || points.Length < 2)
        {
            return;
        }

        long goId = GetDebugGoId(eType, id, eDebugGizmosGoType.line);
        this.AddLine(goId, points, color);
        this.AddToRoleGo(eType, id, goId);
    }

    private void AddLine(long goId, Vector3[] points, Color color)
    {
        stGLline line = new stGLline(points, color);
        // Removing first makes Add act as an overwrite, since Add alone throws on an existing key.
        m_lines.Remove(goId);
        m_lines.Add(goId, line);
    }

    /// <summary>
    /// Builds a standalone object whose IcDestroySelf removes it after lifeTime, drawing the points
    /// with a thin world-space LineRenderer. It is not cached, so ClearAll and ClearByRole never
    /// touch it.
    /// </summary>
    public static void DrawLines(List<Vector3> points, Color color, float lifeTime)
    {
        if (points == null || points.Count < 2)
        {
            return;
        }

        GameObject go = CUtil.CreateDebugGameObject();
        go.name = string.Format("line_{0}", lifeTime);
        if (go != null)
        {
            IcDestroySelf dt = go.AddComponent<IcDestroySelf>();
            dt.lifeTime = lifeTime;

            LineRenderer line = go.AddComponent<LineRenderer>();
            line.castShadows = false;
            line.receiveShadows = false;

            line.material = new Material(Shader.Find("Custom/Line"));
            line.SetWidth(0.03f, 0.03f);
            line.useWorldSpace = true;
            line.SetVertexCount(points.Count);
            for (int i = 0; i < points.Count; i++)
            {
                line.SetPosition(i, points[i]);
            }

            SetDebugGoColor(go, color);
        }
    }

    /// <summary>
    /// Uses purple, a lifetime of 0.5 and a line width of 1.
    /// </summary>
    public static void DrawCircle(Vector3 center, float radius)
    {
        DrawCircle(center, radius, IcColorDB.purple, 0.5f, 1);
    }

    public static void DrawCircle(Vector3 center, float radius, Color color, float lifeTime, float lineWidth)
    {
        // The 100-entry buffer sets how many points MakeCircle spreads around the circle, which
        // lies in the plane normal to world up.
        VectorLine line = new VectorLine("line",new Vector3[100], color, (Material)null, lineWidth);
        line.MakeCircle(center, Vector3.up, radius);
        line.Draw3DAuto(lifeTime);
    }

    /// <summary>
    /// Outlines a sector on the horizontal plane: from center to the edge at -angle/2 around
    /// forward, then one point per degree, then back to center, drawn purple for one second.
    /// </summary>
    public static void DrawArc(Vector3 center, Vector3 forward, float radius, float angle)
    {
        List<Vector3> points = new List<Vector3>();

        Vector3 delta = Quaternion.Euler(0, -angle / 2, 0) * forward;

        points.Add(center);
        points.Add(center + delta.normalized * radius);
        // Example: angle 90 starts at -45 degrees and steps 1 to 90 to end at +45, adding 90 arc
        // points. A fractional angle such as 45.5 runs 46 steps and ends at 23.25 instead of
        // 22.75.
        for( int i=0; i<angle; i++ )
        {
            Vector3 v = Quaternion.Euler(0, i + 1, 0) * delta;
            // Normalizing makes the radius independent of forward's length.
            points.Add(center + v.normalized * radius);
        }
        points.Add(center);
        
        DrawLines(points, IcColorDB.purple, 1);
        
    }

    /// <summary>
    /// Destroys every cached sphere, cube and plain debug object and empties that cache.
    /// </summary>
    public void ClearAll()
    {
        foreach (GameObject go in m_debugGos.Values)
        {
            CUtil.Destroy(go);
        }

        m_debugGos.Clear();
    }

    /// <summary>
    /// Destroys each object recorded for the role and drops its line entry, then forgets the role;
    /// an unknown role id does nothing. A repeated id in the list is harmless because the second
    /// lookup finds nothing.
    /// </summary>
    public void ClearByRole(long roleId)
    {
        List<long> goIds;
        m_roleGOs.TryGetValue(roleId, out goIds);
        if (goIds != null && goIds.Count > 0)
        {
            foreach (long id in goIds)
            {
                GameObject go = null;
                if (m_debugGos.TryGetValue(id, out go))
                {
                    CUtil.Destroy(go);
                }
                m_debugGos.Remove(id);
                this.m_lines.Remove(id);
            }
        }

        m_roleGOs.Remove(roleId);
    }

    /// <summary>
    /// Packs entity id, gizmo type and object type into one key: id*1000 + type*10 + object type.
    /// Example: id 7, type value 2, object type value 1 give 7021. Keys stay distinct only while
    /// the object type value is below 10 and type*10 plus it stays below 1000.
    /// </summary>
    private long GetDebugGoId(eDebugGizmosType eType, long id, eDebugGizmosGoType eGoType)
    {
        long newId = id * 1000;
        long t = (int)eType * 10;
        long gt = (int)eGoType;
        newId = newId + t + gt;
        return newId;
    }

    /// <summary>
    /// Returns the cached object for this key, or creates a sphere, cube or plain debug object,
    /// strips its collider, names it after its parts, caches it and records it for role cleanup.
    /// </summary>
    public GameObject GetDebugGo(eDebugGizmosType eType, long id, eDebugGizmosGoType eGoType)
    {
        long newId = GetDebugGoId(eType, id, eGoType);

        GameObject go = null;
        if (!m_debugGos.TryGetValue(newId, out go))
        {
            if (eGoType == eDebugGizmosGoType.sphere)
            {
                go = CUtil.CreateSphere();
            }
            else if (eGoType == eDebugGizmosGoType.cube)
            {
                go = CUtil.CreateCube();
            }
            else
            {
                go = CUtil.CreateDebugGameObject();
            }

            if (go != null)
            {
                // Removing the collider keeps the debug shape out of physics queries and raycasts.
                CUtil.Destroy(go.collider);
                go.name = string.Format("{0}_{1}_{2}", eGoType, eType, id);
                m_debugGos.Add(newId, go);
                this.AddToRoleGo(eType, id, newId);
            }
        }

        return go;
    }

    /// <summary>
    /// Only these five role-related types are tracked per role; others go only through ClearAll.
    /// DrawLines calls this on every draw, so a role's list can hold the same id many times.
    /// </summary>
    private void AddToRoleGo(eDebugGizmosType eType, long id, long goId)
    {
        if (eType == eDebugGizmosType.role ||
            eType == eDebugGizmosType.serverRolePosition ||
            eType == eDebugGizmosType.clientRolePosition ||
            eType == eDebugGizmosType.sendRolePosition ||
            eType == eDebugGizmosType.rolePath)
        {
            List<long> goIds;
            if (!m_roleGOs.TryGetValue(id, out goIds))
            {
                goIds = new List<long>();
                m_roleGOs.Add(id, goIds);
            }

            goIds.Add(goId);
        }
    }

    /// <summary>
    /// Reading Renderer.material gives the renderer its own material instance, so coloring one
    /// gizmo does not recolor others sharing the base material.
    /// </summary>
    private static void SetDebugGoColor(GameObject go, Color color)
    {
        if (go != null)
        {
            Renderer ren = go.GetComponent<Renderer>();
            if (ren != null)
            {
                ren.material.color = color;
            }
        }
    }

    /// <summary>
    /// Simply reports m_drawAssist.
    /// </summary>
    public bool ShouldLogAssist()
    {
        if (this.m_drawAssist)
        {
            return true;
        }
        return false;
    }
}
