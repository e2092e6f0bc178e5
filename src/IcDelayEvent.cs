/*
 * Holds one delayed event's timing, values, position and skill, and CallDelayFunc passes the
 * stored position to the delayFunc handlers.
 */
using UnityEngine;

public struct IcDelayEvent
{
    public eDelayEventType eEventType;
    public float iStartTime;
    public float iDelayTime;
    public long iValue;
    public long iExtraValue;
    public Vector3 position;
    public string strValue;
    public CBaseSkill skill;

    public eDelayFuncType eFuncType;

    public delegate bool DelayFunc(Vector3 vValue);

    public event DelayFunc delayFunc;

    public void CallDelayFunc()
    {
        this.delayFunc(position);
    }
}
