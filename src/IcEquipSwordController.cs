/*
 * Coordinates every IcEquipSword found under this object as one group: most public methods pass a
 * call such as an asset path, an offset, visibility, owner or an effect on to each sword, and
 * LaunchAttack runs a timed attack with them. LaunchAttack checks its arguments with couldLaunch,
 * then starts a SwordAttack coroutine. That coroutine either detaches each sword, adds a temp
 * effect and hands it to the motion binder's BindChase, or starts the RotateAround coroutine for
 * the orbit style. The launched flag blocks a new attack until ResetSwords runs, either as a
 * BindChase end callback or on an early exit from RotateAround. mLaunchCount grows by one per
 * launch, serves as the attack id and is reported by GetLaunchStatus along with sword positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcEquipSwordController : MonoBehaviour
{
    /// <summary>
    /// Collected once in Awake, so swords added as children later are not part of the group.
    /// </summary>
    IcEquipSword [] mSwords;
    Transform mTrans;
    /// <summary>
    /// Counts started attacks; LaunchAttack returns it as the id of the attack it just started.
    /// </summary>
    System.Int64 mLaunchCount;
    IcRole mOwner;
    /// <summary>
    /// Set to true when a SwordAttack starts and cleared only by ResetSwords, so it stays true
    /// while any sword is still flying.
    /// </summary>
    public bool launched
    {
        get;
        private set;
    }
    public IcRole owner
    {
        get { return mOwner; }
        // Only a real change is passed on, so assigning the current owner again does not touch the
        // swords.
        set 
        {
            if (mOwner != value)
            {
                mOwner = value;
                if (mSwords != null)
                {
                    for (int i = 0; i < mSwords.Length; ++i)
                    {
                        IcEquipSword sword = mSwords[i];
                        if (sword != null)
                            sword.owner = mOwner;
                    }
                }
            }
        }
    }
    // Use this for initialization
    void Awake()
    {
        mTrans = gameObject.transform;
        mSwords = gameObject.GetComponentsInChildren<IcEquipSword>();
        // With no swords the component disables itself.
        if (mSwords == null || mSwords.Length < 1)
            enabled = false;
    }

    /// <summary>
    /// True only when there is at least one sword and every entry is non-null and reports loaded.
    /// </summary>
    public bool SwordLoaded()
    {
        if (mSwords == null || mSwords.Length < 1)
            return false;
        for (int i = 0; i < mSwords.Length; ++i)
        {
            IcEquipSword sword = mSwords[i];
            if (sword == null || !sword.loaded)
                return false;
        }
        return true;
    }

    public int GetSwordsCount() 
    {
        return mSwords != null ? mSwords.Length : 0;   
    }

    /// <summary>
    /// Each sword loads its asset in a coroutine, so a true result only means loading has started;
    /// poll SwordLoaded to know when every sword is ready.
    /// </summary>
    public bool SetSwords(string assetPath)
    {
        if (mSwords != null)
        {
            for (int i = 0; i < mSwords.Length; ++i)
            {
                mSwords[i].Set(assetPath);
            }
            return true;
        }
        return false;
    }

    public void ApplyOffset(Vector3 offset)
    {
        if (mSwords != null)
        {
            for (int i = 0; i < mSwords.Length; ++i)
            {
                mSwords[i].ApplyOffset(offset);
            }
        }
    }

    public void ReverseSwordOffset()
    {
        if (mSwords != null)
        {
            for (int i = 0; i < mSwords.Length; ++i)
            {
                mSwords[i].ReverseSwordOffset();
            }
        }
    }

    public void HideSword(bool hide)
    {
        if (mSwords != null)
        {
            for (int i = 0; i < mSwords.Length; ++i)
            {
                mSwords[i].visible = !hide;
            }
        }
    }

    /// <summary>
    /// Ids of zero or below are ignored here and in SetTempEffect, while RemoveEffect passes any id
    /// through.
    /// </summary>
    public void SetEffect(int effectId)
    {
        if (effectId > 0 && mSwords != null)
        {
            for (int i = 0; i < mSwords.Length; ++i)
            {
                mSwords[i].SetEffect(effectId);
            }
        }
    }

    public void RemoveEffect(int effectId)
    {
        if (mSwords != null)
        {
            for (int i = 0; i < mSwords.Length; ++i)
            {
                mSwords[i].RemoveEffect(effectId);
            }
        }
    }

    public void HideEffect(bool hide)
    {
        if (mSwords != null)
        {
            for (int i = 0; i < mSwords.Length; ++i)
            {
                mSwords[i].HideEffect(hide);
            }
        }
    }

    public void ClearEffect()
    {
        if (mSwords != null)
        {
            for (int i = 0; i < mSwords.Length; ++i)
            {
                mSwords[i].ClearEffect();
            }
        }
    }

    public void SetTempEffect(int effectId)
    {
        if (effectId > 0 && mSwords != null)
        {
            for (int i = 0; i < mSwords.Length; ++i)
            {
                mSwords[i].AddTempEffect(effectId);
            }
        }
    }

    public void RemoveTempEffect()
    {
        if (mSwords != null)
        {
            for (int i = 0; i < mSwords.Length; ++i)
            {
                mSwords[i].RemoveTempEffect();
            }
        }
    }

    public enum AttackStyle
    { 
        ///split intor several beams, then fly away 
        SplitShot,
        ///from back of the actor, towards to the target 
        LinearChase,
        ///rotate around role
        RotateAround,
    };

    /// <summary>
    /// Returns -1 when an attack is still running or couldLaunch rejects the arguments, otherwise
    /// the new launch count, so the first successful launch returns 1.
    /// </summary>
    public long LaunchAttack(AttackStyle style, Vector3 [] target, params float [] args)
    {
        if (launched)
            return -1;
        if (!couldLaunch(style, target, args))
            return -1;
        StartCoroutine(SwordAttack(style, target, args));
        // StartCoroutine runs SwordAttack up to its first yield before returning, so launched is
        // already true and mLaunchCount already incremented when this value is read.
        return mLaunchCount;
    }

    /// <summary>
    /// Same as the Vector3 overload, but the swords chase moving transforms instead of fixed
    /// points.
    /// </summary>
    public long LaunchAttack(AttackStyle style, Transform[] target, params float[] args)
    {
        if (launched)
            return -1;
        if (!couldLaunch(style, target, args))
            return -1;
        StartCoroutine(SwordAttack(style, target, args));
        return mLaunchCount;
    }


    /// <summary>
    /// args[0] is the chase speed value passed to BindChase, args[1] the temp effect id, args[2]
    /// the spread angle and args[3] the travel distance. SplitShot needs all four, the other styles
    /// need two. LinearChase and RotateAround also require at least one target.
    /// </summary>
    bool couldLaunch(AttackStyle style, Vector3[] target, params float[] args)
    {
        if (args == null || args.Length < 2)
            return false;
        switch (style)
        {
            // RotateAround indexes target just like LinearChase, so it needs the same check.
            case AttackStyle.RotateAround:
            case AttackStyle.LinearChase:
                if (target == null || target.Length < 1)
                    return false;
                break;
            case AttackStyle.SplitShot:
                if (args.Length < 4)
                    return false;
                break;
            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// Same checks as the Vector3 overload, applied to transform targets.
    /// </summary>
    bool couldLaunch(AttackStyle style,  Transform[] target, params float[] args)
    {
        if (args == null || args.Length < 2)
            return false;
        switch (style)
        {
            case AttackStyle.RotateAround:
            case AttackStyle.LinearChase:
                if (target == null || target.Length < 1)
                    return false;
                break;
            case AttackStyle.SplitShot:
                if (args.Length < 4)
                    return false;
                break;
            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// Runs one attack of the given style with the swords that are not yet launched; couldLaunch
    /// has already checked the args and target lengths this code indexes.
    /// </summary>
    IEnumerator SwordAttack(AttackStyle style, Vector3[] target, params float[] args)
    {
        launched = true;
        ++mLaunchCount;
        IcMotionBinder.OnMotionEnded callback = null;
        switch (style)
        {
            case AttackStyle.LinearChase:
                for (int i = 0; i < mSwords.Length; ++i)
                {
                    IcEquipSword sword = mSwords[i];
                    if (sword != null && !sword.launched)
                    {
                        // The temp effect id is carried in a float, and the cast drops any
                        // fractional part.
                        sword.AddTempEffect((int)args[1]);
                        Transform trans = sword.cachedTransform;
                        // Sword i chases target i. Once the swords outnumber the targets, a random
                        // target is picked instead.
                        int n = i;
                        if (target.Length - 1 < i)
                            n = Random.Range(0, target.Length);

                        // Detaching lets the sword move in world space instead of following this
                        // object.
                        trans.parent = null;
                        // Only the last sword's chase gets ResetSwords, so the whole group is
                        // reset when that chase ends.
                        if (i == mSwords.Length - 1)
                            callback = ResetSwords;

                        CGameWorld.GetApp().motionBinder.BindChase(trans, target[n], args[0], false, callback);
                        sword.launched = true;
                    }
                    // Swords leave 0.05 s apart, and the wait also happens for skipped swords, so
                    // four swords take about 0.2 s to all be sent.
                    yield return new WaitForSeconds(0.05f);
                } break;
            case AttackStyle.SplitShot:
                Vector3 forward = mTrans.forward;
                // In this style every sword's chase is given ResetSwords as its end callback.
                callback = ResetSwords;
                int emitCount = mSwords.Length;
                float emitAngle = args[2];
                float startAngle = 0.0f, offsetAngle = 0.0f;
                emitAngle = Mathf.Clamp(emitAngle, 0.0f, 360.0f);
                // Spreads the swords evenly over emitAngle degrees: three swords at 90 give -45, 0
                // and 45, a single sword flies straight ahead, and at exactly 360 the step is
                // 360/count (four swords give 0, 90, 180, 270) so the first and last do not
                // overlap.
                if (emitCount < 2)
                {
                    startAngle = 0.0f;
                    offsetAngle = 0.0f;
                }
                else if (emitAngle == 360.0f)
                {
                    startAngle = 0.0f;
                    offsetAngle = emitAngle / emitCount;
                }
                else 
                {
                    startAngle = emitAngle * -0.5f;
                    offsetAngle = emitAngle / (emitCount - 1);
                }
                for (int i = 0; i < mSwords.Length; ++i )
                {
                    IcEquipSword sword = mSwords[i];
                    if (sword != null && !sword.launched)
                    {
                        sword.AddTempEffect((int)args[1]);
                        Transform trans = sword.cachedTransform;
                        trans.parent = null;
                        float rot = startAngle + offsetAngle * i;
                        // Turns this object's forward about the world Y axis by rot degrees.
                        Vector3 dir = Quaternion.Euler(0.0f, rot, 0.0f) * forward;
                        // The destination is a fixed point args[3] units from the sword's current
                        // position along that direction.
                        Vector3 dest = trans.position + dir * args[3];
                        CGameWorld.GetApp().motionBinder.BindChase(trans, dest, args[0], false, callback);
                        sword.launched = true;
                    }
                } break;
            case AttackStyle.RotateAround:
                // SwordAttack ends right after starting this nested coroutine, which then does the
                // work and the reset.
                StartCoroutine(RotateAround(target, args)); break;
            default:
                break;
        }
    }

    /// <summary>
    /// Transform-target twin of the Vector3 SwordAttack, with the same styles, stagger and angle
    /// spread.
    /// </summary>
    IEnumerator SwordAttack(AttackStyle style, Transform[] target, params float[] args)
    {
        launched = true;
        ++mLaunchCount;
        IcMotionBinder.OnMotionEnded callback = null;
        switch (style)
        {
            case AttackStyle.LinearChase:
                for (int i = 0; i < mSwords.Length; ++i)
                {
                    IcEquipSword sword = mSwords[i];
                    if (sword != null && !sword.launched)
                    {
                        sword.AddTempEffect((int)args[1]);
                        Transform trans = sword.cachedTransform;
                        int n = i;
                        if (target.Length - 1 < i)
                            n = Random.Range(0, target.Length);

                        trans.parent = null;
                        if (i == mSwords.Length - 1)
                            callback = ResetSwords;

                        CGameWorld.GetApp().motionBinder.BindChase(trans, target[n], args[0], false, callback);
                        sword.launched = true;
                    }
                    yield return new WaitForSeconds(0.05f);
                }
                break;
            case AttackStyle.SplitShot:
                Vector3 forward = mTrans.forward;
                callback = ResetSwords;
                int emitCount = mSwords.Length;
                float emitAngle = args[2];
                float startAngle = 0.0f, offsetAngle = 0.0f;
                emitAngle = Mathf.Clamp(emitAngle, 0.0f, 360.0f);
                if (emitCount < 2)
                {
                    startAngle = 0.0f;
                    offsetAngle = 0.0f;
                }
                else if (emitAngle == 360.0f)
                {
                    startAngle = 0.0f;
                    offsetAngle = emitAngle / emitCount;
                }
                else
                {
                    startAngle = emitAngle * -0.5f;
                    offsetAngle = emitAngle / (emitCount - 1);
                }
                for (int i = 0; i < mSwords.Length; ++i)
                {
                    IcEquipSword sword = mSwords[i];
                    if (sword != null && !sword.launched)
                    {
                        sword.AddTempEffect((int)args[1]);
                        Transform trans = sword.cachedTransform;
                        trans.parent = null;
                        float rot = startAngle + offsetAngle * i;
                        Vector3 dir = Quaternion.Euler(0.0f, rot, 0.0f) * forward;
                        Vector3 dest = trans.position + dir * args[3];
                        CGameWorld.GetApp().motionBinder.BindChase(trans, dest, args[0], false, callback);
                        sword.launched = true;
                    }
                }
                break;
            case AttackStyle.RotateAround:
                StartCoroutine(RotateAround(target, args)); break;
            default:
                break;
        }
    }

    /// <summary>
    /// Calls Reset on every non-null sword and clears launched, which allows the next LaunchAttack.
    /// </summary>
    void ResetSwords()
    {
        for (int i = 0; i < mSwords.Length; ++i)
        {
            IcEquipSword sword = mSwords[i];
            if (sword != null)
                sword.Reset();
        }
        launched = false;
    }

    /// <summary>
    /// Does not check launched, so it can run while an attack is in progress.
    /// </summary>
    public void RotateTowards(Transform target, float time)
    {
        StartCoroutine(RotateCroutine(target, time));
    }

    /// <summary>
    /// Samples the target position once, then each frame slerps every sword's current rotation
    /// toward that point by acTime/time. Because the factor is applied to the already-turned
    /// rotation, the turn speeds up, for example half the remaining turn at acTime 0.25 of a 0.5 s
    /// run. Each sword is reset at the end. It does nothing when target is null or time is not
    /// above float.Epsilon.
    /// </summary>
    IEnumerator RotateCroutine(Transform target, float time)
    {
        if (target != null && time > float.Epsilon)
        {
            float acTime = 0.0f;
            Vector3 targetPt = target.transform.position;
            while (acTime < time)
            {
                // The first pass uses acTime 0, so the swords start turning one frame later.
                yield return null;
                for (int i = 0; i < mSwords.Length; ++i)
                {
                    IcEquipSword sw = mSwords[i];
                    if (sw != null)
                    {
                        Transform trans = sw.cachedTransform;
                        Vector3 dir = targetPt - trans.position;
                        dir.Normalize();
                        Quaternion rot = trans.rotation;
                        Quaternion toTarget = Quaternion.LookRotation(dir);
                        rot = Quaternion.Slerp(rot, toTarget, acTime / time);
                        trans.rotation = rot;
                    }
                }
                acTime += Time.deltaTime;
            }
            for (int i = 0; i < mSwords.Length; ++i )
            {
                mSwords[i].Reset();
            }
        }
    }

    /// <summary>
    /// Works in two phases within 0.4 s. During the first 0.1 s each sword moves from where it was
    /// to a point at distance one from the owner's blood node, fanned by its index, and turns to
    /// point up. After that it orbits the node at 720 degrees per second. Then each sword chases a
    /// target, and the last one resets the group.
    /// </summary>
    IEnumerator RotateAround(Vector3[] target, params float[] args)
    {
        // An attack that leaves here or at any early yield break calls ResetSwords first, so
        // launched is cleared.
        if (mOwner == null || !mOwner.IsExist() || mSwords.Length < 1)
        {
            ResetSwords();
            yield break;
        }
        GameObject go = mOwner.GetNode(eActorNode.blood);
        if (go == null)
        {
            ResetSwords();
            yield break;
        }
        Transform trans = mOwner.GetGameObject().transform;
        Vector3 forward = trans.forward;

        Vector3 center = go.transform.position;

        int count = mSwords.Length;
        Vector3[] srcPos = new Vector3[count];
        Vector3[] srcLook = new Vector3[count];
        float angular = 720.0f;
        // Fan step between swords, for example 90 degrees for four swords.
        float deltaAngle = 360.0f / count;
        float adjustTime = 0.1f;
        float acTime = 0.0f;
        for (int i = 0; i < mSwords.Length; ++i )
        {
            IcEquipSword sw = mSwords[i];
            if (sw != null)
            {
                // Swords handled earlier in this loop are already detached and marked launched, so
                // ResetSwords resets them as well.
                if (sw.launched)
                {
                    ResetSwords();
                    yield break;
                }
                sw.cachedTransform.parent = null;
                sw.launched = true;
                srcPos[i] = sw.cachedTransform.position;
                srcLook[i] = sw.cachedTransform.forward;
                sw.AddTempEffect((int)args[1]);
            }
        }

        float time = 0.4f;
        while (acTime < time)
        {
            yield return null;
            acTime += Time.deltaTime;
            if (!mOwner.IsExist())
            {
                ResetSwords();
                yield break;
            }
            for (int i = 0; i < mSwords.Length; ++i)
            {
                IcEquipSword sw = mSwords[i];
                if (sw != null)
                {
                    if (acTime < adjustTime)
                    {
                        // t runs from 0 to 1 over adjustTime.
                        float t = acTime / adjustTime;
                        float angle = Mathf.Lerp(0, i * deltaAngle, t);
                        sw.cachedTransform.forward = Vector3.Lerp(srcLook[i], Vector3.up, t);
                        Vector3 dir = srcPos[i] - center;
                        dir.y = 0.0f;
                        dir.Normalize();
                        dir = Quaternion.Euler(0, angle, 0) * dir;
                        Vector3 position = Vector3.Lerp(srcPos[i], center + dir, t);
                        // The path is worked out around the starting center and then shifted to
                        // the node's current position, so the swords follow the owner if it moves
                        // during this phase.
                        sw.cachedTransform.position = position - center + go.transform.position;
                    }
                    else 
                    {
                        Vector3 pos = sw.cachedTransform.position;
                        // The center is re-read every frame so the orbit tracks the owner.
                        center = go.transform.position;
                        Vector3 dir = pos - center;
                        dir.y = 0.0f;
                        dir.Normalize();
                        // Rotates by angular times the frame time, for example 12 degrees per
                        // frame at 60 fps, or about 216 degrees over the remaining 0.3 s.
                        dir = Quaternion.Euler(0, angular * Time.deltaTime, 0) * dir;
                        // Radius stays one unit and height equals the node's height, since dir is
                        // flattened and normalized.
                        sw.cachedTransform.position = center + dir;
                    }
                }
            }
        }

        for (int i = 0; i < mSwords.Length; ++i)
        {
            IcEquipSword sword = mSwords[i];
            if (sword != null)
            {
                int n = i;
                // Same target choice as LinearChase: sword i takes target i, and extra swords take
                // a random one.
                if (target.Length - 1 < i)
                    n = Random.Range(0, target.Length);
                IcMotionBinder.OnMotionEnded callback = null;
                if (i == mSwords.Length - 1)
                    callback = ResetSwords;
                CGameWorld.GetApp().motionBinder.BindChase(sword.cachedTransform, target[n], args[0], false, callback);
            }  
        }
    }

    /// <summary>
    /// Transform-target twin of the Vector3 RotateAround, with identical phases and timings.
    /// </summary>
    IEnumerator RotateAround(Transform[] target, params float[] args)
    {
        if (mOwner == null || !mOwner.IsExist() || mSwords.Length < 1)
        {
            ResetSwords();
            yield break;
        }
        GameObject go = mOwner.GetNode(eActorNode.blood);
        if (go == null)
        {
            ResetSwords();
            yield break;
        }
        Transform trans = mOwner.GetGameObject().transform;
        Vector3 forward = trans.forward;

        Vector3 center = go.transform.position;

        int count = mSwords.Length;
        Vector3[] srcPos = new Vector3[count];
        Vector3[] srcLook = new Vector3[count];
        float angular = 720.0f;
        float deltaAngle = 360.0f / count;
        float adjustTime = 0.1f;
        float acTime = 0.0f;
        for (int i = 0; i < mSwords.Length; ++i)
        {
            IcEquipSword sw = mSwords[i];
            if (sw != null)
            {
                if (sw.launched)
                {
                    ResetSwords();
                    yield break;
                }
                sw.cachedTransform.parent = null;
                sw.launched = true;
                srcPos[i] = sw.cachedTransform.position;
                srcLook[i] = sw.cachedTransform.forward;
                sw.AddTempEffect((int)args[1]);
            }
        }

        float time = 0.4f;
        while (acTime < time)
        {
            yield return null;
            acTime += Time.deltaTime;
            if (!mOwner.IsExist())
            {
                ResetSwords();
                yield break;
            }
            for (int i = 0; i < mSwords.Length; ++i)
            {
                IcEquipSword sw = mSwords[i];
                if (sw != null)
                {
                    if (acTime < adjustTime)
                    {
                        float t = acTime / adjustTime;
                        float angle = Mathf.Lerp(0, i * deltaAngle, t);
                        sw.cachedTransform.forward = Vector3.Lerp(srcLook[i], Vector3.up, t);
                        Vector3 dir = srcPos[i] - center;
                        dir.y = 0.0f;
                        dir.Normalize();
                        dir = Quaternion.Euler(0, angle, 0) * dir;
                        Vector3 position = Vector3.Lerp(srcPos[i], center + dir, t);
                        sw.cachedTransform.position = position - center + go.transform.position;
                    }
                    else
                    {
                        Vector3 pos = sw.cachedTransform.position;
                        center = go.transform.position;
                        Vector3 dir = pos - center;
                        dir.y = 0.0f;
                        dir.Normalize();
                        dir = Quaternion.Euler(0, angular * Time.deltaTime, 0) * dir;
                        sw.cachedTransform.position = center + dir;
                    }
                }
            }
        }

        for (int i = 0; i < mSwords.Length; ++i)
        {
            IcEquipSword sword = mSwords[i];
            if (sword != null)
            {
                int n = i;
                if (target.Length - 1 < i)
                    n = Random.Range(0, target.Length);
                IcMotionBinder.OnMotionEnded callback = null;
                if (i == mSwords.Length - 1)
                    callback = ResetSwords;
                CGameWorld.GetApp().motionBinder.BindChase(sword.cachedTransform, target[n], args[0], false, callback);
            }
        }
    }

    /// <summary>
    /// The caller supplies the list, which is always cleared and is filled only while an attack
    /// runs. A sword's hitTransform position is used when it has one, otherwise the sword's own
    /// position.
    /// </summary>
    public void GetLaunchStatus(out System.Int64 count, out bool finish, List<Vector3> position)
    {
        count = mLaunchCount;
        finish = !launched;
        position.Clear();
        if (!finish)
        {
            for (int i = 0; i < mSwords.Length; ++i)
            {
                IcEquipSword sw = mSwords[i];
                if (sw != null)
                {
                    Vector3 pt = (sw.hitTransform != null) ? sw.hitTransform.position : sw.cachedTransform.position;
                    position.Add(pt);
                }
            }
        }
    }
}
