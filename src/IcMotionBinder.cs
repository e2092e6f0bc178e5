/*
 * Runs coroutines on this component that move another object's Transform along parabolic arcs,
 * spirals that then home in, a spinning ballistic throw, straight chases or a spline path. Each
 * public Bind method only hands the matching coroutine to StartCoroutine, so the motion belongs to
 * this behaviour and stops if it is destroyed or its GameObject deactivated. Each coroutine
 * computes a position, yields one frame and repeats until its time is used up, then invokes the
 * OnMotionEnded callback and, when autoDestroy is set, passes the object to CUtil.Destroy.
 * Parabola, Spiral, Emit and Spline do nothing, callback included, for a null object or a time at
 * or below 0.01, while both Chase versions still call back.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// 封装的运动轨迹，挂载到物体上，直接绑定就可以，请根据实际的需求调整参数
/// </summary>
public class IcMotionBinder : MonoBehaviour
{
    /// <summary>
    /// 抛物线运动
    /// 参数： a影响曲度
    ///       time表示运动总时间
    ///      
    /// </summary>
    public void BindParabola(Transform objectTrans, Vector3 source, Vector3 target, float time, float a, bool autoDestroy, OnMotionEnded callback)
    {
        // The coroutine runs on this binder, not on objectTrans, so the binder must stay alive for
        // the whole flight.
        StartCoroutine(Parabola(objectTrans, source, target, time, a, autoDestroy, callback));
    }

    /// <summary>
    /// 绑定
    /// </summary>
    public void BindParabola(Transform objectTrans, Vector3 source, Transform target, float time, float a, bool autoDestroy, OnMotionEnded callback)
    {
        StartCoroutine(Parabola(objectTrans, source, target, time, a, autoDestroy, callback));
    }

    /// <summary>
    /// 绑定
    /// </summary>
    public void BindSpiral(Transform objectTrans, Vector3 center, Vector3 startDir, float verticalSpeed, float angle, float a, float b, float time, bool autoDestroy, OnMotionEnded callback)
    {
        StartCoroutine(Spiral(objectTrans, center, startDir, verticalSpeed, angle, a, b, time, autoDestroy, callback));
    }

    public void BindSpiral(Transform objectTrans, Vector3 target, Vector3 center, Vector3 startDir, float verticalSpeed, float angle, float a, float b, float time, bool autoDestroy, OnMotionEnded callback)
    {
        StartCoroutine(Spiral(objectTrans, target, center, startDir, verticalSpeed, angle, a, b, time, autoDestroy, callback));
    }

    public void BindSpiral(Transform objectTrans, Transform target, Vector3 center, Vector3 startDir, float verticalSpeed, float angle, float a, float b, float time, bool autoDestroy, OnMotionEnded callback)
    {
        StartCoroutine(Spiral(objectTrans, target, center, startDir, verticalSpeed, angle, a, b, time, autoDestroy, callback));
    }

    public void BindEmit(Transform objectTrans, Vector3 startPt, Vector3 targetPt, float height, float rotateAngle, float time, bool autoDestroy, OnMotionEnded callback = null)
    {
        StartCoroutine(Emit(objectTrans, startPt, targetPt, height, rotateAngle, time, autoDestroy, callback));
    }

    /// <summary>
    /// path holds the points to pass through; the coroutine starts the object at path[0] and ends
    /// it at the last point.
    /// </summary>
    public void BindSpline(Transform objectTrans, Vector3[] path, float time, bool autoDestroy, OnMotionEnded callback)
    {
        StartCoroutine(Spline(objectTrans, path, time, autoDestroy, callback));
    }

    public void BindChase(Transform objectTrans, Vector3 target, float time, bool autoDestroy, OnMotionEnded callback)
    {
        StartCoroutine(Chase(objectTrans, target, time, autoDestroy, callback));
    }

    public void BindChase(Transform objectTrans, Transform targetTrans, float time, bool autoDestroy, OnMotionEnded callback)
    {
        StartCoroutine(Chase(objectTrans, targetTrans, time, autoDestroy, callback));
    }
    /// <summary>
    /// 抛物线轨迹
    /// 
    /// </summary>
    /// <param name="objectTrans"></param>
    /// <param name="target">目标位置</param>
    /// <param name="time"></param>
    /// <param name="a"></param>
    IEnumerator Parabola(Transform objectTrans, Vector3 source, Vector3 target, float time, float a, bool autoDestroy, OnMotionEnded callback)
    {
        if (objectTrans != null && time > 0.01f)
        {
            // 二次方程式系数
            Vector3 moveDir = target - source;
            moveDir.y = 0;
            // Only horizontal distance drives the curve; the height change is folded into b below.
            float distance = moveDir.magnitude;
            // With no horizontal distance the coroutine ends at once: no callback, no snap and no
            // destroy.
            if (Mathf.Approximately(distance, 0))
            {
                yield break;
            }
            moveDir.Normalize();
            // b makes y = x(a·x + b) reach the height difference at x = distance; with a = -0.1,
            // distance 10 and a rise of 2, b = 1.2 and 10·(-1 + 1.2) = 2.
            float b = (target.y - source.y) / distance - a * distance;

            float startTime = Time.time;
            float deltaTime = 0f;

            // Horizontal speed is constant, so the curve parameter grows linearly with elapsed
            // time.
            float moveSpeed = distance / time;

            // 时间未完
            while (deltaTime < time)
            {
                // 计算下时刻的位置

                // 当前移动的距离
                float moveLength = deltaTime * moveSpeed;

                // 当前高度
                float curveY = moveLength * (a * moveLength + b);

                Vector3 position = source + moveDir * moveLength;
                position.y = source.y + curveY;

                objectTrans.position = position;

                // 下一帧
                yield return null;

                // Elapsed time is measured from the start rather than summed per frame, so the
                // loop ends the first frame at or past time.
                deltaTime = Time.time - startTime;
            }

            // The callback runs before the final snap and destroy, so it sees the object at the
            // last frame's position.
            if (callback != null)
            {
                callback();
            }

            // The loop never reaches the full time, so the end point is set explicitly.
            objectTrans.position = target;
            if (autoDestroy)
            {
                CUtil.Destroy(objectTrans.gameObject);
            }
        }
    }

    /// <summary>
    /// 抛物线轨迹
    /// 
    /// </summary>
    /// <param name="objectTrans"></param>
    /// <param name="target">目标位置</param>
    /// <param name="time"></param>
    /// <param name="a"></param>
    IEnumerator Parabola(Transform objectTrans, Vector3 source, Transform target, float time, float a, bool autoDestroy, OnMotionEnded callback)
    {
        // Same arc as the fixed-point version, but the target is read every frame so the arc
        // follows it; distance and b come from the target's position at the start.
        if (objectTrans != null && target != null && time > 0.01f)
        {
            // 二次方程式系数
            Vector3 moveDir = target.position - source;
            moveDir.y = 0;
            float distance = moveDir.magnitude;
            if (Mathf.Approximately(distance, 0))
            {
                yield break;
            }
            moveDir.Normalize();
            // b makes the curve return to the start height at x = distance; the current height
            // difference is blended in separately as deltaY.
            float b = -a * distance;

            float startTime = Time.time;
            float deltaTime = 0f;
            // 时间未完
            while (deltaTime < time)
            {
                // 计算下时刻的位置
                Vector3 direction = target.position - source;
                direction.y = 0;

                // 当前移动距离百分比
                float ratio = deltaTime / time;
                // Example: halfway through a 2 second flight ratio is 0.5, so the object is half
                // the current horizontal offset from source.
                Vector3 position = source + ratio * direction;

                // 当前移动的距离
                float moveLength = ratio * distance;

                // 当前高度
                float curveY = moveLength * (a * moveLength + b);

                // 需要修正高度差额
                float deltaY = ratio * (target.position.y - source.y);

                // The curve gives the arc, and deltaY blends in the current height difference.
                position.y = source.y + curveY + deltaY;

                // 移动目标
                objectTrans.position = position;

                // 下一帧
                yield return null;

                deltaTime = Time.time - startTime;
            }

            if (callback != null)
            {
                callback();
            }

            // The end point is the target's position at this frame, not its position at the start.
            objectTrans.position = target.position;
            if (autoDestroy)
            {              
                CUtil.Destroy(objectTrans.gameObject);
            }
        }
    }

    /// <summary>
    /// 螺旋线
    /// </summary>
    /// <param name="objectTrans">移动的物体</param>
    /// <param name="center">螺旋线轨迹中心坐标</param>
    /// <param name="startDir">起始位置相对与中心的方向</param>
    /// <param name="verticalSpeed">垂直速度</param>
    /// <param name="angle">进行的角度限制</param>
    /// <param name="a">螺旋线结束时的半径</param>
    /// <param name="b">螺距</param>
    /// <param name="time">进行时间</param>
    /// <param name="autoDestroy">运动结束后是否自动销毁物体</param>
    /// <param name="callback">运动结束后的回调函数</param>
    /// <returns></returns>
    IEnumerator Spiral(Transform objectTrans, Vector3 center, Vector3 startDir, float verticalSpeed, float angle, float a, float b, float time, bool autoDestroy, OnMotionEnded callback)
    {
        // The object orbits center in the horizontal plane, sweeping angle degrees over time,
        // while its radius grows and it rises at verticalSpeed.
        if (objectTrans != null && time > 0.01f)
        {
            startDir.Normalize();

            // 角速度
            float angular = angle / time;

            float startTime = Time.time;

            float deltaTime = 0f;

            // 时间未完
            while (deltaTime < time)
            {
                // 相对起始位置移动的角度
                float currentAngle = angular * deltaTime;

                // 沿垂直于相对位置的方向运动（直线运动）
                Vector3 direction = Quaternion.Euler(0, currentAngle, 0) * startDir;

                // 半径 采用线性增加的方式
                float offset = a + b * Mathf.Deg2Rad * currentAngle;

                Vector3 position = center + offset * direction + Vector3.up * verticalSpeed * deltaTime;
				
				// There is no final snap; the object stays where the last frame put it.
				objectTrans.position = position;
				
                // 下一帧
                yield return null;

                deltaTime = Time.time - startTime;
            }

            if (callback != null)
            {
                callback();
            }

            if (autoDestroy)
            {
                CUtil.Destroy(objectTrans.gameObject);
            }

        }

    }


    /// <summary>
    /// Spirals as above while facing along each frame's step, then flies toward the fixed target
    /// until within 0.5 units of it.
    /// </summary>
    IEnumerator Spiral(Transform objectTrans, Vector3 target, Vector3 center, Vector3 startDir, float verticalSpeed, float angle, float a, float b, float time, bool autoDestroy, OnMotionEnded callback)
    {
        if (objectTrans != null && time > 0.01f)
        {
            // Flattening startDir keeps the orbit horizontal even for a tilted input.
            startDir.y = 0;
            startDir.Normalize();

            // 角速度
            float angular = angle / time;

            float startTime = Time.time;

            float deltaTime = 0f;

            // move a position
            Vector3 lastPos = objectTrans.position;

            // 时间未完
            while (deltaTime < time)
            {
                // 相对起始位置移动的角度
                float currentAngle = angular * deltaTime;


                // 沿垂直于相对位置的方向运动（直线运动）
                Vector3 direction = Quaternion.Euler(0, currentAngle, 0) * startDir;

                // 半径 采用线性增加的方式
                float offset = a + b * Mathf.Deg2Rad * currentAngle;

                Vector3 position = center + offset * direction + Vector3.up * verticalSpeed * deltaTime;

                // adjust obj pos and dir
                objectTrans.position = position;
                // Facing follows the step between frames, so the object points along the spiral as
                // it moves.
                Vector3 dir = position - lastPos;
                Vector3 fwd = dir.normalized;
                objectTrans.forward = fwd;
                lastPos = position;

                // 下一帧
                yield return null;

                deltaTime = Time.time - startTime;
            }

            // 2dot increment, change to linear effect
            float speed = angular * Mathf.Deg2Rad * (a + b * Mathf.Deg2Rad * angular * time);
            speed = Mathf.Sqrt(speed * speed + verticalSpeed * verticalSpeed);
            // Zero so the first homing step only turns; later steps use the previous frame's
            // Time.deltaTime.
            deltaTime = 0f;
            // A unit-vector dot product cannot be below -1, so the first homing frame takes the
            // turning branch.
            float dot = -1f;
            float remainDist = 0f;
            while ((remainDist = Vector3.Distance(objectTrans.position, target)) > 0.5f)
            {
                Vector3 dir = target - objectTrans.position;
                dir = dir.normalized;
                float curDot = Vector3.Dot(dir, objectTrans.forward);
                // When the target lines up worse than last frame, the object faces it outright and
                // steps by at most the remaining distance.
                if (curDot < dot)
                {
                    objectTrans.forward = dir;
                    objectTrans.position = objectTrans.position + objectTrans.forward * Mathf.Min(remainDist, speed * deltaTime);
                }
                else
                {
                    // 旋转
                    Quaternion rot = objectTrans.rotation;
                    Quaternion toTarget = Quaternion.LookRotation(dir);
                    // The blend factor 10·deltaTime turns about a sixth of the remaining angle per
                    // frame at 60 fps.
                    rot = Quaternion.Slerp(rot, toTarget, 10.0f * Time.deltaTime);
					// 角度必须规范化，否则可能会变成 逆向旋转了
					Vector3 eulers = rot.eulerAngles;
					rot = Quaternion.Euler(eulers);
					objectTrans.rotation = rot;
					
                    // 直线飞行                   
                    objectTrans.position = objectTrans.position + objectTrans.forward * speed * deltaTime;
                }
                // dot keeps this frame's alignment for the comparison on the next frame.
                dot = curDot;
                yield return null;
                deltaTime = Time.deltaTime;
            }

            if (callback != null)
            {
                callback();
            }

            if (autoDestroy)
            {
                CUtil.Destroy(objectTrans.gameObject);
            }

        }

    }

    /// <summary>
    /// Same spiral and homing as the fixed-point version, but homing chases the target's current
    /// position each frame.
    /// </summary>
    IEnumerator Spiral(Transform objectTrans, Transform target, Vector3 center, Vector3 startDir, float verticalSpeed,
    float angle, float a, float b, float time, bool autoDestroy, OnMotionEnded callback)
    {
        if (objectTrans != null && time > 0.01f)
        {
            startDir.y = 0;
            startDir.Normalize();

            // 角速度
            float angular = angle / time;

            float startTime = Time.time;

            float deltaTime = 0f;

            // move a position
            Vector3 lastPos = objectTrans.position;

            // 时间未完
            while (deltaTime < time)
            {
                // 相对起始位置移动的角度
                float currentAngle = angular * deltaTime;


                // 沿垂直于相对位置的方向运动（直线运动）
                Vector3 direction = Quaternion.Euler(0, currentAngle, 0) * startDir;

                // 半径 采用线性增加的方式
                float offset = a + b * Mathf.Deg2Rad * currentAngle;

                Vector3 position = center + offset * direction + Vector3.up * verticalSpeed * deltaTime;

                // adjust obj pos and dir
                objectTrans.position = position;
                Vector3 dir = position - lastPos;
                Vector3 fwd = dir.normalized;
                objectTrans.forward = fwd;
                lastPos = position;

                // 下一帧
                yield return null;

                deltaTime = Time.time - startTime;
            }

            // 2dot increment, change to linear effect
            float speed = angular * Mathf.Deg2Rad * (a + b * Mathf.Deg2Rad * angular * time);
            speed = Mathf.Sqrt(speed * speed + verticalSpeed * verticalSpeed);
            deltaTime = 0f;
            float dot = -1f;
            float remainDist = 0f;
            // The target transform is read every frame; homing ends if it is destroyed.
            while (target != null && (remainDist = Vector3.Distance(objectTrans.position, target.position)) > 0.5f)
            {
                // Direction is taken from the target's current position, so the turn tracks a
                // moving target.
                Vector3 dir = target.position - objectTrans.position;
                dir = dir.normalized;
                float curDot = Vector3.Dot(dir, objectTrans.forward);
                if (curDot < dot)
                {
                    objectTrans.forward = dir;
                    objectTrans.position = objectTrans.position + objectTrans.forward * Mathf.Min(remainDist, speed * deltaTime);
                }
                else
                {
                    // 旋转
                    Quaternion rot = objectTrans.rotation;
                    Quaternion toTarget = Quaternion.LookRotation(dir);
                    rot = Quaternion.Slerp(rot, toTarget, 10.0f * Time.deltaTime);
					// 角度必须规范化，否则可能会变成 逆向旋转了
					Vector3 eulers = rot.eulerAngles;

					rot = Quaternion.Euler(eulers);
					objectTrans.rotation = rot;
					
                    // 直线飞行
                    objectTrans.position = objectTrans.position + objectTrans.forward * speed * deltaTime;
                }
                dot = curDot;
                yield return null;
                deltaTime = Time.deltaTime;
            }

            if (callback != null)
            {
                callback();
            }

            if (autoDestroy)
            {
                CUtil.Destroy(objectTrans.gameObject);
            }

        }
    }

    #region emit track

    /// <summary>
    /// 模拟抛物线会产生喷射效果，向一个目标发射一个可以旋转的物体
    /// </summary>
    /// <param name="objectTrans"></param>
    /// <param name="target"></param>
    IEnumerator Emit(Transform objectTrans, Vector3 startPt, Vector3 targetPt,
        float height, float rotateAngle, float time, bool autoDestroy, OnMotionEnded callback)
    {
        if (objectTrans != null && time > 0.01f)
        {
            // 设置起始位置
            objectTrans.position = startPt;
                        
            // The height follows a throw that peaks at half time: height 2 and time 1 give gravity
            // 16 and launch speed 8, so the height is 2 at 0.5 s and back to 0 at 1 s.
            float halfTime = time * 0.5f;
            float sqHalf = halfTime * halfTime;

            // 重力加速度
            float gravity = 2 * height / sqHalf;
            // 初速度
            float speed = gravity * halfTime;

            // 角速度
            float angular = rotateAngle / time;

            // 获取这个物体当前的朝向
            Quaternion rot = objectTrans.rotation;

            // 获取相机的朝向
            Vector3 cameraDir = CGameWorld.GetCameraManager().mainCamera.transform.forward;
            cameraDir.y = 0;
            // The flattened camera direction is turned into the object's local space because
            // Rotate spins about a local axis by default.
            cameraDir = objectTrans.InverseTransformDirection(cameraDir);
            // 计算出每次期望向前的位移
            Vector3 offset = targetPt - startPt;
            offset.y = 0;
            // Horizontal offset per second, so after acTime seconds the object has covered
            // acTime/time of the way.
            offset /= time;

            // 开始为累计的时间
            float acTime = 0f;
            while (acTime < time && objectTrans != null)
            {
                // Yielding first keeps the object at startPt for one frame and lets the null
                // checks below catch a destroy during the wait.
                yield return null;

                if (objectTrans != null)
                {                    
                    // acTime may overshoot time on the last frame, so the object can briefly pass
                    // targetPt before the snap.
                    acTime += Time.deltaTime;
                    objectTrans.Rotate(cameraDir, Time.deltaTime * angular);

                    // 竖直方向移动
                    float currentHight = (speed - 0.5f * gravity * acTime) * acTime;

                    // 更新位置

                    objectTrans.position = startPt + Vector3.up * currentHight + offset * acTime;

                }
            }

            if (objectTrans != null)
            {
                // The arc starts and ends at startPt's height, so a different targetPt height is
                // reached only through this snap; the rotation from before the spin is restored.
                objectTrans.rotation = rot;
                objectTrans.position = targetPt;
                if (callback != null)
                {
                    callback();
                }

                if (autoDestroy)
                {
                    CUtil.Destroy(objectTrans.gameObject);
                }
            }

        }

    }

    #endregion

    #region chase track

    IEnumerator Chase(Transform objectTrans, Vector3 target, float time, bool autoDestroy, OnMotionEnded callback)
    {
        if (objectTrans != null && time > float.Epsilon)
        {
            // The start point is fixed; only the end point matters for the straight path.
            Vector3 source = objectTrans.position;

            Vector3 dir = target - source;
            objectTrans.forward = dir.normalized;

            float acTime = 0f;
            while (acTime < time && objectTrans != null)
            {
                // Linear from source to target over time; the facing is set once before the loop.
                objectTrans.position = source + dir * acTime / time;
                yield return null;

                acTime += Time.deltaTime;
            }
        }

        // The callback runs even when the object was null or the time too small, and before the
        // final snap.
        if (callback != null)
        {
            callback();
        }

        if (objectTrans != null)
        {
            objectTrans.position = target;
            if (autoDestroy)
            {
                CUtil.Destroy(objectTrans.gameObject);
            }
        }

    }

    /// <summary>
    /// 追踪
    /// </summary>
    /// <param name="objectTrans"></param>
    /// <param name="target"></param>
    IEnumerator Chase(Transform objectTrans, Transform targetTrans, float time, bool autoDestroy, OnMotionEnded callback)
    {
        // Each frame the object sits at a fraction of the way from its fixed start toward the
        // target's current position, facing that position.
        if (objectTrans != null && time > float.Epsilon)
        {
            Vector3 source = objectTrans.position;

            float acTime = 0f;
            while (acTime < time && objectTrans != null && targetTrans != null)
            {
                Vector3 dir = targetTrans.position - source;
                objectTrans.position = source + dir * acTime / time;
                objectTrans.forward = dir.normalized;

                yield return null;

                acTime += Time.deltaTime;
            }
        }

        // The object snaps onto the target only if it still exists; a destroyed target leaves the
        // object where the last frame put it.
        if (objectTrans != null)
        {
            if (targetTrans != null)
            {
                objectTrans.position = targetTrans.position;
            }
            if (autoDestroy)
            {
                CUtil.Destroy(objectTrans.gameObject);
            }
        }

        // The callback runs last, after any CUtil.Destroy, and even when no motion took place.
        if (callback != null)
        {
            callback();
        }
    }

    #endregion

    #region spline track

    /// <summary>
    /// 沿着这条路径飞行，取有一个固定点为目标点，不用包含起点和终点
    /// </summary>
    IEnumerator Spline(Transform objectTrans, Vector3[] path, float time, bool autoDestroy, OnMotionEnded callback)
    {
        if (objectTrans != null && time > 0.01f && path != null && path.Length > 0)
        {   
            // Time is summed from per-frame deltas, starting from zero.
            float acTime = 0f;

            // 记录上一点
            Vector3 prevPt = path[0];

            // 记录末尾点
            Vector3 endPt = path[path.Length - 1];

            // 为这个路径补充控制点
            path = IcMathUtil.PathControlPointGenerator(path);

            // 移动目标
            objectTrans.position = prevPt;
            // 开始为累计的时间
            while (acTime < time)
            {
                // 下一帧
                yield return null;

                acTime += Time.deltaTime;

                // acTime / time is the progress fraction; the last frame can pass slightly beyond
                // 1.
                Vector3 position = IcMathUtil.Interp(path, acTime / time);

                // 移动目标
                objectTrans.position = position;

                // 调整前进方向

                Vector3 dir = position - prevPt;
                // Facing follows the step from the previous sample; prevPt starts at path[0].
                dir.Normalize();
                objectTrans.forward = dir;

                prevPt = position;
            }

            // 强制设置成路点的最后位置
            objectTrans.position = endPt;

            // The object is handed to CUtil.Destroy before the callback runs.
            if (autoDestroy)
            {
                CUtil.Destroy(objectTrans.gameObject);
            }
          
            if (callback != null)
            {
                callback();
            }
        }

    }
    #endregion

    /// <summary>
    /// Callback type taken by every Bind method, invoked with no arguments when a trajectory
    /// finishes.
    /// </summary>
    public delegate void OnMotionEnded();

    public delegate void OnMotionEndedParam(object param);
}
