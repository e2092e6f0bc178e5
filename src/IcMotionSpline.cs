/*
 * Moves linearly in the horizontal plane while height follows an interpolated curve through the
 * start height, a raised midpoint and the destination height.
 */
using UnityEngine;

/// <summary>
/// 样条运动
/// </summary>
public class IcMotionSpline : IcMotion
{
    public float maxHeight = 0f;
    protected override void Start()
    {
        base.Start();

        Vector2 sourcePt = new Vector2(mSource.x, mSource.z);
        Vector2 dest = new Vector2(mSourceDest.x, mSourceDest.z);
        // The distance and duration are recomputed with this class's own lower limits of 0.05.
        mSourceDist = Vector2.Distance(sourcePt, dest);
        // With no horizontal distance heightPath stays null, so the motion arrives on the first
        // update.
        if (Mathf.Approximately(mSourceDist, 0f))
        {
            time = 0;
            return;
        }

        if (constraint == eMotionConstraint.ConstraintSpeed)
        {
            if (speed < 0.05f)
            {
                time = 0;
                return;
            }

            time = mSourceDist / speed;
        }

        if (time < 0.05f)
        {
            time = 0;
            return;
        }
        
        Vector3 mid = mSourceDest - mSource;
        mid.y = 0;

        Vector3 maxHeightPt = mid * 0.5f + mSource;
        maxHeightPt.y = mSource.y + maxHeight;
        // Three heights: the start, the start raised by maxHeight halfway along, and the
        // destination; IcMathUtil.PathControlPointGenerator then supplies the array used for
        // interpolation.
        heightPath = new float[] { mSource.y, maxHeightPt.y, mSourceDest.y };
        heightPath = IcMathUtil.PathControlPointGenerator(heightPath);

    }

    private float[] heightPath;

    protected override Vector3 CalculatePosition(Vector3 dest)
    {
        float time = Time.time - mStartTime;
       
        // 计算方向
        Vector3 dir = dest - mSource;
        dir.y = 0;

        // 已经走过的时间占总时间的百分比
        float delta = time / this.time;
        Vector3 moveDist = delta * dir;

        Vector3 newPosition = mSource + moveDist;

        // high curve
        float nheight = heightPath != null ? IcMathUtil.Interp(heightPath, delta) : dest.y;

        // 让抛物线描述的抛物线基于dest的位置
        float deltaY = dest.y - mSourceDest.y;

        newPosition.y = nheight + deltaY;

        // The arrival check comes after the height sample, so the final frame still snaps to the
        // exact destination.
        if (time >= this.time)
        {
            newPosition = dest;
            mArrive = true;
        }

        return newPosition;
    }
}
