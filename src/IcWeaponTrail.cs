/*
 * Draws a weapon trail as a ribbon mesh on this object. Each frame it samples the world position
 * of the inner trail node under target. It stores timed sections newest first and drops those
 * older than time seconds. It then rebuilds the mesh from each section's point, extended by height
 * along the section's up direction. U and vertex colour fade with each section's age. Height is
 * measured once, as the distance between the inner and outer nodes. Large moves within one frame
 * are filled with interpolated sections.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 轨迹Node
/// </summary>
class TrailSection
{
    public Vector3 point; //世界坐标
    public Vector3 upDir; //向上向量
    public float time; //时间
    public TrailSection() { }
    public TrailSection(Vector3 p, float t)
    {
        point = p;
        time = t;
    }
}

/// <summary>
/// 攻击轨迹
/// </summary>
public class IcWeaponTrail : MonoBehaviour
{
    /// <summary>
    /// 获取武器
    /// </summary>
    public Transform target;
    /// <summary>
    /// Names of the child nodes searched for under target, which mark the two edges of the trail.
    /// </summary>
    private static string trailOuter = "m_trailOuter";
    private static string trailInner = "m_trailInner";
    /// <summary>
    /// Looked up lazily. While the node is missing, every access searches the children of target
    /// again.
    /// </summary>
    private Transform transOut
    {
        get
        {
            if (trailTransOut == null)
            {
                DetectTrailNode(out trailTransOut, trailOuter);
            }
            return trailTransOut;
        }
    }
    private Transform transIn
    {
        get
        {
            if (trailTransIn == null)
            {
                DetectTrailNode(out trailTransIn, trailInner);
            }
            return trailTransIn;
        }
    }
    private Transform trailTransOut;
    private Transform trailTransIn;
    /// <summary>
    /// 轨迹采样点数
    /// </summary>
    public int sample = 20;
    /// <summary>
    /// 时间
    /// </summary>
    public float time = 0.5f;
    /// <summary>
    /// 最小绘制距离(此值越大，轨迹效果越不明显，此值越小，轨迹效果越圆滑)
    /// </summary>
    public float minDistance = 0.1f;

    /// <summary>
    /// 轨迹颜色
    /// </summary>
    public Color startColor = Color.white;
    /// <summary>
    /// 轨迹颜色
    /// </summary>
    public Color endColor = new Color(1, 1, 1, 0);
    /// <summary>
    /// A negative value means the height has not been measured yet. It is set on the first Update
    /// that finds both nodes and then stays fixed.
    /// </summary>
    private float height = -1;
    /// <summary>
    /// The newest section is First and the oldest is Last. Times decrease from First to Last.
    /// </summary>
    LinkedList<TrailSection> sections = new LinkedList<TrailSection>();
    Mesh mesh;
    Material material;
    Vector3 lastPosition = new Vector3();
    BetterList<Vector3> mVerts = new BetterList<Vector3>();
    BetterList<int> mTris = new BetterList<int>();
    BetterList<Vector2> mUvs = new BetterList<Vector2>();
    BetterList<Color> mCols = new BetterList<Color>();
    /// <summary>
    /// Because times are ordered, removal from the oldest end can stop at the first section that is
    /// young enough. Returns true when something was removed, so the mesh gets rebuilt.
    /// </summary>
    bool LifeCircle()
    {
        int prevCount = sections.Count;

        var curTime = Time.time;
        LinkedListNode<TrailSection> last = sections.Last;
        while (last != null)
        {
            TrailSection s = last.Value;
            if (curTime - s.time > time)
            {
                sections.RemoveLast();
                last = sections.Last;
            }
            else
            {
                break;
            }
        }
        int newCount = sections.Count;
        return newCount < prevCount;
    }
    void Start()
    {
        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
        if (meshFilter == null)
        {
            meshFilter = gameObject.AddComponent<MeshFilter>();
        }
        mesh = meshFilter.mesh;
        MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
        if (mr == null)
        {
            mr = gameObject.AddComponent<MeshRenderer>();
        }
        material = mr.material;
    }
    bool DetectTrailNode(out Transform trans, string nodeStr)
    {
        GameObject go = CUtil.FindInChildren(target.gameObject, nodeStr, true);
        if (go == null)
        {
            trans = null;
            return false;
        }
        trans = go.transform;
        return true;
    }
    void Update()
    {
        if (transIn == null || transOut == null)
        {
            return;
        }
        if (height < 0)
        {
            height = Vector3.Distance(trailTransIn.position, trailTransOut.position);
        }

        bool isDirty = LifeCircle();

        float time = Time.time;

        Vector3 tempColumnPos = trailTransIn.position;
        // Distance is measured from the newest section's point.
        lastPosition = sections.Count == 0 ? tempColumnPos : sections.First.Value.point;

        float distance = 0;
        if (sections.Count == 0)
        {
            AddSection(tempColumnPos, time);
            isDirty = true;
        }
        else if ((distance = Vector3.Distance(lastPosition, tempColumnPos)) > minDistance)
        {
            //插值
            float deltaTime = Time.deltaTime;
            float lastTime = time - deltaTime;
            int n = sample;
            // The number of sub-steps is distance divided by minDistance, capped at sample. For
            // example, 0.35 / 0.1 gives 3, adding sections at 1/3 and 2/3 and then the current
            // point. This branch requires distance > minDistance, so n is at least 1 whenever
            // minDistance is positive. A zero minDistance uses sample.
            if (!Mathf.Approximately(minDistance, 0)) n = Mathf.Min((int)(distance / minDistance), sample);
            // Interpolated times are spread evenly across the last frame, which keeps the list
            // ordered by time.
            float stepTime = deltaTime / n;

            for (int i = 1; i < n; i++)
            {
                float process = (float)i / (float)n;
                Vector3 interPos = Vector3.Lerp(lastPosition, tempColumnPos, process);
                float interTime = lastTime + stepTime * i;
                AddSection(interPos, interTime);
            }
            AddSection(tempColumnPos, time);
            isDirty = true;
        }
        // The mesh is rebuilt only when sections were added or removed.
        if (isDirty) RecreateMesh();
    }
    //节点放向
    public bool alwaysUp = false;
    void AddSection(Vector3 position, float fTime)
    {
        //求节点放向
        TrailSection section = new TrailSection();
        section.point = position;
        if (alwaysUp)
        {
            section.upDir = Vector3.up;
        }
        else
        {
            // Every section added in this frame, interpolated ones included, takes the current
            // inner-to-outer direction.
            Vector3 dir = trailTransOut.position - trailTransIn.position;
            section.upDir = dir.normalized;
        }
        section.time = fTime;

        sections.AddFirst(section);
    }

    void RecreateMesh()
    {
        mesh.Clear();
        mVerts.Clear();
        mUvs.Clear();
        mTris.Clear();
        mCols.Clear();
        // Need atleast 2 sections
        int sectionCount = sections.Count;
        // With fewer than two sections, the mesh stays empty after Clear.
        if (sectionCount < 2) return;

        TrailSection lastSection = null;
        LinkedListNode<TrailSection> node = sections.First;
        int idx = 0;

        float currTime = Time.time;
        while (node != null)
        {
            lastSection = node.Value;
            float u = 0f;
            if (idx != 0)
            {
                // The newest section gets u = 0. Others get age / time clamped to 0–1. An age of
                // 0.25 with time 0.5 gives 0.5, with colour halfway from startColor to endColor.
                u = Mathf.Clamp01((currTime - lastSection.time) / time);
            }
            Vector3 upDir = lastSection.upDir;
            mVerts.Add(lastSection.point);
            mVerts.Add(lastSection.point + upDir * height);
            mUvs.Add(new Vector2(u, 0));
            mUvs.Add(new Vector2(u, 1));
            Color lerpColor = Color.Lerp(startColor, endColor, u);
            mCols.Add(lerpColor);
            mCols.Add(lerpColor);

            node = node.Next;
            ++idx;
        }

        // Builds sectionCount - 1 quads. Each quad joins the vertex pair of one section to the
        // next with two triangles.
        for (int i = 0; i < sectionCount - 1; ++i)
        {
            mTris.Add(i * 2);
            mTris.Add(i * 2 + 1);
            mTris.Add(i * 2 + 2);
            mTris.Add(i * 2 + 2);
            mTris.Add(i * 2 + 1);
            mTris.Add(i * 2 + 3);
        }

        mesh.vertices = mVerts.ToArray();
        mesh.uv = mUvs.ToArray();
        mesh.triangles = mTris.ToArray();
        mesh.colors = mCols.ToArray();
    }
}
