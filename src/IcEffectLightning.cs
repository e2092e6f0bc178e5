/*
 * Draws a flat lightning strip between two transforms as a mesh. It rebuilds the strip with fresh
 * random jitter whenever at least threshold seconds have passed since the last rebuild, and the
 * effect lives for duration seconds. Init finds or adds the mesh filter and renderer, applies the
 * loaded asset when it is a Material, and records the start times. Each UpdatePosition then moves
 * the object to the source and picks a sideways direction that faces the camera. It fills the
 * vertex, uv and triangle lists and copies them into the mesh. The shape value controls how far
 * each inner point may swing sideways.
 */
using UnityEngine;

/// <summary>
/// 闪电链造型,和连接类型
/// </summary>
public enum LightningShape
{
    /// <summary>
    /// With Peak the swing multiplier stays at 1, so every inner point swings within the same
    /// range.
    /// </summary>
    Peak = 0, // 锯齿型
    /// <summary>
    /// Shuttle swings most at the middle point. With pointCount 5, centerIndex is 3 and the
    /// multipliers are 1, 2, 3, 2, 1.
    /// </summary>
    Shuttle, // 橄榄球型
    /// <summary>
    /// Cone uses i &gt;&gt; 1. With 5 points the multipliers are 0, 1, 1, 2, 2, so the first point
    /// stays on the line and the swing grows toward the target.
    /// </summary>
    Cone, // 圆锥型
}

/// <summary>
/// 发光弧线(闪电)
/// </summary>
public class IcEffectLightning : IcEffectBase
{
    public float duration = 5;
    public float width = 0.5F;
    /// <summary>
    /// Minimum number of seconds between mesh rebuilds; the first rebuild ignores it.
    /// </summary>
    public float threshold = 0.1F;
    /// <summary>
    /// Number of random inner points. The mesh holds pointCount + 2 vertex pairs: the start pair,
    /// the inner pairs and the end pair.
    /// </summary>
    public int pointCount = 5;
    /// <summary>
    /// minFactor and maxFactor scale the average spacing to give the range of each random step
    /// along the line.
    /// </summary>
    public float minFactor = 0.5F;
    public float maxFactor = 1.5F;
    /// <summary>
    /// Sideways swing range per unit of the shape multiplier, measured along the facing direction.
    /// </summary>
    public float minSwingFactor = -0.2F;
    public float maxSwingFactor = 0.2F;
    public Transform sourceObject;
    public Transform targetObject;
    public LightningShape shape = LightningShape.Peak;
    public int uvSegments = 1;
    public bool faceToCamera = true;
    float halfWidth;
    float lastUpdate;
    MeshFilter meshFilter;
    Renderer mRenderer;
    Mesh mesh;
    Camera mainCamera;
    Material material;
    /// <summary>
    /// Stays 0 until the first rebuild, which lets that rebuild skip the threshold check.
    /// </summary>
    int updateCount;

    BetterList<Vector3> mVerts = new BetterList<Vector3>();
    BetterList<int> mTris = new BetterList<int>();
    BetterList<Vector2> mUvs = new BetterList<Vector2>();

    protected override void Init()
    {
        meshFilter = gameObject.GetComponent<MeshFilter>();
        if (meshFilter == null)
        {
            meshFilter = gameObject.AddComponent<MeshFilter>();
        }
        mesh = meshFilter.mesh;
        mRenderer = gameObject.GetComponent<Renderer>();
        if (mRenderer == null)
        {
            mRenderer = gameObject.AddComponent<MeshRenderer>();
        }
        material = mAsset as Material;
        if (material != null)
        {
            mRenderer.material = material;
        }
        mainCamera = CGameWorld.GetCameraManager().mainCamera;

        halfWidth = width * 0.5F;
        mLoadingStatus = eInitProcess.Initialized;
        mStartTime = Time.time;
        lastUpdate = Time.time;
    }

    public override bool IsAlive()
    {
        float delt = Time.time - mStartTime;
        return delt < duration;
    }

    protected override void UpdatePosition()
    {
        if (sourceObject != null && targetObject != null)
        {
            float delt = Time.time - lastUpdate;
            if (delt < threshold && updateCount > 0)
            {
                return;
            }
            lastUpdate = Time.time;
            ++updateCount;

            Vector3 sourcePos = sourceObject.position;
            Vector3 targetPos = targetObject.position;
            Vector3 diff = targetPos - sourcePos;
            // Placing the object at the source makes the local matrix below map the source to the
            // local origin.
            mCachedTransform.position = sourceObject.position;

            Vector3 dir = Vector3.up;
            if (faceToCamera && mainCamera != null)
            {
                Vector3 cameraPostion = mainCamera.transform.position;
                Vector3 cameraDir = cameraPostion - sourcePos;
                // The cross product of the line and the direction to the camera is perpendicular
                // to both, so the strip's width faces the camera. Without a camera the width runs
                // along world up.
                dir = Vector3.Cross(diff, cameraDir);
                dir.Normalize();
            }
            mVerts.Clear();
            mUvs.Clear();
            mTris.Clear();
            float magnitude = diff.magnitude;
            float dis = 0;
            // Two vertices per point. For example, pointCount 5 gives 2 + 10 + 2 = 14 vertices.
            int vSize = (pointCount << 1) + 4; // 两点一组,首末两点各一组
            Matrix4x4 localMatrix = mCachedTransform.worldToLocalMatrix;
            Vector3 localSource = localMatrix.MultiplyPoint(sourcePos);
            mVerts.Add(localSource - halfWidth * dir); // 起点第一个点
            // The end pairs span from -width/2 to +width/4, which is 0.75 of the width, while
            // inner pairs span the full width.
            mVerts.Add(localSource + (halfWidth * 0.5F) * dir); // 起点第二个点
            // The length is already stored in magnitude. After normalising, diff * dis below moves
            // dis world units along the line.
            diff.Normalize(); // 注意一定得在这里用原始的diff做向导
            // The line is split into pointCount + 1 gaps. A length of 6 with 5 points gives 1, so
            // with the default factors each step is 0.5 to 1.5.
            float averageDis = magnitude / (pointCount + 1);
            // 每个随机点的最大和最小移动距离
            float minMoveDis = averageDis * minFactor;
            float maxMoveDis = averageDis * maxFactor;
            // 造型
            int centerIndex = Mathf.CeilToInt(pointCount * 0.5F);
            int diffValue = 1;
            for (int i = 1, imax = pointCount; i <= imax; ++i)
            {
                float randomDis = Random.Range(minMoveDis, maxMoveDis);
                if (shape == LightningShape.Shuttle)
                {
                    diffValue = centerIndex - Mathf.Abs(i - centerIndex);
                }
                else if (shape == LightningShape.Cone)
                {
                    diffValue = i >> 1;
                }
                float swingDis = Random.Range(minSwingFactor * diffValue, maxSwingFactor * diffValue); 
                // 防止悬浮,avoid over target
                dis += randomDis;
                // The running distance is clamped so no point passes the target; later points may
                // pile up at the target.
                dis = Mathf.Min(dis, magnitude);
                // Each inner pair starts at the swing offset minus half the width and spans the
                // full width along dir.
                Vector3 midPos = sourcePos + diff * dis + (swingDis - halfWidth) * dir;
                mVerts.Add(localMatrix.MultiplyPoint(midPos)); // 中间每个随机点
                mVerts.Add(localMatrix.MultiplyPoint(midPos + width * dir));
            }
            Vector3 localTarget = localMatrix.MultiplyPoint(targetPos);
            mVerts.Add(localTarget - halfWidth * dir); // 终点最后一个点
            mVerts.Add(localTarget + (halfWidth * 0.5F) * dir);

            uvSegments = Mathf.Max(1, uvSegments);
            float uvDelt = 1.0F / (float)uvSegments;
            float startUV = 0;
            // 渲染路线
            for (int i = 0, imax = pointCount + 2; i < imax; ++i)
            {
                // V runs from 1 at the source to 0 at the target. With 7 pairs, v drops by 1/6 per
                // pair.
                float y = 1.0F - (float)i / (float)(imax - 1);
                mUvs.Add(new Vector2(0, y));
                mUvs.Add(new Vector2(1, y));
            }
            // Builds pointCount + 1 quads. Each quad joins pair i to pair i + 1 with two
            // triangles.
            for (int i = 0, imax = (vSize - 2) >> 1; i < imax; ++i)
            {
                mTris.Add((i << 1));
                mTris.Add((i << 1) + 1);
                mTris.Add((i << 1) + 2);
                mTris.Add((i << 1) + 2);
                mTris.Add((i << 1) + 1);
                mTris.Add((i << 1) + 3);
            }
            // Clearing first lets the new vertex array differ in size from the old triangle
            // indices.
            mesh.Clear();
            mesh.vertices = mVerts.ToArray();
            mesh.uv = mUvs.ToArray();
            mesh.triangles = mTris.ToArray();
        }
    }
}
