/*
 * Overrides the base position step so height follows y = x(a·x + b) over horizontal distance x
 * while horizontal progress stays linear in time.
 */
using UnityEngine;

/// <summary>
/// 抛物线移动
/// </summary>
public class IcMotionParabola : IcMotion
{
    private float b;
    public float a = -0.1f;

    protected override void Start()
    {
        base.Start();
        if (Mathf.Approximately(mSourceDest.y, mSource.y))
        {
            b = -1 * a * mSourceDist;
        }
        else
        {
            // b makes the curve meet the height difference at the full horizontal distance; equal
            // heights give b = -a·distance, ending at the start height.
            b = (mSourceDest.y - mSource.y) / mSourceDist - a * mSourceDist;
        }
    }

    protected override Vector3 CalculatePosition(Vector3 dest)
    {
        float time = Time.time - mStartTime;
        Vector3 newPosition = dest;
        if (time >= this.time)
        {
            mArrive = true;
            return newPosition;
        }

        // 计算方向
        // 计算方向整理
        Vector3 dir = dest - mSource;
        dir.y = 0;
        // 已经走过的时间占总时间的百分比
        float delta = time / this.time;
        Vector3 moveDist = delta * dir;

        newPosition = mSource + moveDist;


        // 某一刻的高度
        float curDistance = delta * mSourceDist;

        float nheight = (a * curDistance + b) * curDistance + mSource.y;

        // 让抛物线描述的抛物线基于dest的位置
		float deltaY = dest.y - mSourceDest.y;

        // The arc is shifted by how far the destination moved vertically since Start.
        newPosition.y = nheight + deltaY;
        return newPosition;
    }
}
