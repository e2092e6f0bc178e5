/*
 * Moves this object from where it starts toward a fixed point or a followed Transform over a set
 * duration, which is derived from speed when the speed constraint is chosen. Start records the
 * start point, the first destination and their horizontal distance, and settles the duration. Each
 * Update refreshes the destination, asks the virtual CalculatePosition for the next position,
 * optionally faces along the step, then calls CheckArrive. Arrival is latched in mArrive, which
 * halts later Updates, and RaiseEvent notifies subscribers added through AddEvent and swaps the
 * flight effect for a hit effect.
 */
using UnityEngine;

/// <summary>
/// 模拟各种轨迹
/// </summary>
public class IcMotion : MonoBehaviour 
{   
    public Transform    target  = null;     // 目标位置
    public Vector3      destination = Vector3.zero;
	public delegate void TriggerOnArrive();
    protected event TriggerOnArrive OnArrive;
    public bool         autoDestory = false; // 移动结束后销毁，爽一点！

    
    public int          targetEffect = 0;   // 击中目标发出的特效
    public long         flyEffectId = 0;    // 这个特效必须配置为飞行时的特效，然后当达到目标1地时，这个效果会被移除掉

    public float  threshold = 0.5f; // 判定是否已经飞到目的地

    /// <summary>
    /// 飞行速度、或者飞行时间限制条件
    /// </summary>
    public enum eMotionConstraint
    {
        ConstraintSpeed = 0,
        ConstraintTime,
    }
    public eMotionConstraint constraint = eMotionConstraint.ConstraintTime;
    public float time = 1;             // 飞行时间
    public float speed = 15;        // 飞行速度

    public bool traceForward = true; // 使运动物体永远朝向力的发生方向：用于炮弹飞行方向

    protected Transform mTrans;
    protected float     mStartTime;  // start move time it's record in seconds
    protected Vector3   mSource;     // source position
    protected Vector3   mSourceDest; // destination position at the beginning
    protected Vector3   mPreviousPos;// position recorded in last frame.
    protected Vector3   mTarPreviousPos;//!目标的上一帧位置
    protected bool      mArrive;     // 是否已经到达目的地
    protected float     mSourceDist; // 起点和终点的水平距离
 
    public Vector3 GetPosition()
    {
        return mTrans.position;
    }

	protected virtual void Start () 
    {
        mTrans = transform;
        mStartTime = Time.time;		
        mSource = mTrans.position;
        // mSourceDest is captured once and stays fixed while destination follows a moving target;
        // subclasses measure vertical drift against it.
        mSourceDest = target != null ? target.position : destination;
        mPreviousPos = mTrans.position;
        mTarPreviousPos = mSourceDest;
        Vector2 sourcePt = new Vector2(mSource.x, mSource.z);
        Vector2 dest = new Vector2(mSourceDest.x, mSourceDest.z);
        // Only the horizontal XZ distance counts: from (0,0,0) to (3,5,4) it is 5, so speed 10
        // gives a time of 0.5 seconds.
        mSourceDist = Vector2.Distance(sourcePt, dest);


        if (constraint == eMotionConstraint.ConstraintSpeed)
        {
            // A zero or negative speed would divide into an infinite or negative time, so the
            // motion arrives on the first update.
            if (speed < float.Epsilon)
            {
                time = 0;
                return;
            }

            time = mSourceDist / speed;
        }

        // A near-zero time would make the progress ratio divide by almost nothing, so the motion
        // arrives on the first update.
        if (time < float.Epsilon)
        {
            time = 0;
            return;
        }
    }

    protected void Update()
    {
        if (mArrive)
        {
            return;
        }

        Vector3 dest = Vector3.zero;
        if (target != null)
        {
            // destination is overwritten every frame while a target exists, so it keeps the last
            // seen position once Unity's null check reports the target gone.
            destination = target.position;
        }
        dest = destination;

        // 根据输入的时间（speed/acceleration）来计算下一个位置
        Vector3 newPosition = CalculatePosition(dest);
        // 位置改变
		mTrans.position = newPosition;

        mTarPreviousPos = dest;
        // 当目标位置改变了，那么自己的朝向需要自动调整
        if (traceForward)
        {
            mTrans.forward = newPosition - mPreviousPos;
        }
        mPreviousPos = newPosition;

        // If CalculatePosition already latched mArrive when time ran out, CheckArrive sees it and
        // raises the event; either way a true result halts later Updates.
        mArrive = CheckArrive(dest);
        if (mArrive)
        {
            if (autoDestory)
            {
                CUtil.Destroy(gameObject);
            }
        }    
	}

    /// <summary>
    /// 计算下一个位置
    /// </summary>
    protected virtual Vector3 CalculatePosition(Vector3 dest)
    {
        float time = Time.time - mStartTime;
        Vector3 newPosition = dest;
        // Past the duration the exact current destination is returned, so a time of 0 arrives on
        // the first Update.
        if (time >= this.time)
        {
            mArrive = true;
            return newPosition;
        }

        // 计算方向
        Vector3 dir = dest - mSource;
        // 已经走过的时间占总时间的百分比
        float delta = time / this.time;
        // With time 2 and 0.5 s elapsed, delta is 0.25 and the object sits a quarter of the way
        // from the fixed start to the current destination.
        Vector3 moveDist = delta * dir;

        newPosition = mSource + moveDist;    
        return newPosition;
    }

    /// <summary>
    /// 目标是否到达
    /// </summary>
    protected virtual bool CheckArrive(Vector3 dest)
    {   
        if (mArrive)
        {
            RaiseEvent();
            return true;
        }

        // Being within threshold units also counts as arrival, even before the duration ends.
        float distance = Vector3.Distance(mTrans.position, dest);
        if (distance < threshold)
        {
            RaiseEvent();
            return true;
        }

        return false;
    }

    public virtual void AddEvent(TriggerOnArrive e)
    {
        if (e != null)
        {
            OnArrive += e;
        }
    }

    public virtual void RemoveEvent(TriggerOnArrive e)
    {
        if (e != null)
        {
            OnArrive -= e;
        }
    }

    protected virtual void RaiseEvent()
    {
        if (OnArrive != null)
        {
            OnArrive();
        }

        // The flight effect is removed by id on every arrival; a hit effect is spawned only for a
        // positive targetEffect.
        CGameWorld.GetEffectManager().RemoveEffect(flyEffectId);
        if (targetEffect > 0)
        {
            CGameWorld.GetEffectManager().AddEffectPosition(targetEffect, mTrans.position);
        }
    }
}
