/*
 * Holds one role model's animator states and derives their timing. SetAnimatorModelInfo parses an
 * exported IcAnimatorModelInfo into one IcAnimatorStateInfo per state, and AddAnimatorTimerEvent
 * then attaches events only to states that already exist. SortAndCheckEvent sorts and validates
 * each state's events and numbers its OnHit events, and InitTimeSpan turns event times into the
 * normalized spans that the state info multiplies by clip length. m_stateInfos and m_states are
 * filled together, and m_lastAtk tracks the highest attack state seen. IcRoleShowData carries
 * display settings and runtime speeds and may reference an IcRoleModel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//暂时去掉action的概念，为了和MMO工程一致
//暂时去掉attribute的概念 可能以后还会有攻速等属性

public class IcRoleShowData
{
    public int id = 0;//对应icRoleModel的id
    public IcRoleModel model = null;//自己row找不到，方便上层使用，模型数据可复制

    //表中的数据
    public float modelScale = 0;
    public float modelViewScale = 0;
    public bool bShowTitle = true;
    public bool bShowHP = true;
    public bool bShowShadow = true;
    /// <summary>
    /// The explicit size must match the seven initial zeros, so this compiles only while
    /// eEquipType.Total is 7.
    /// </summary>
    public int[] showEquipTable = new int[(int)eEquipType.Total] { 0, 0, 0, 0, 0, 0, 0, };

    //以下都是逻辑控制的临时数据
    public float animationSpeedRate = 1;	//动画速度
    public float runTurnTime = 0.2f;		//跑动转向的时间
    public float attackTurnTime = 0.1f;	    //一般攻击时转向的时间
}

public class IcRoleModel
{
    public int id = 0;                  //从表中读取的，并不是runtime的（ 从1000开始为怪编号,代表怪的资源id）

    //动画参数
    public string icon = null;          //map npc svr icon

    //以下数据上层得到
    public string modelName;            // icRoleDefine中的Name
    public string path;                 // icRoleDefine中的Asset

    //代码中使用的
    public bool m_animatorExist = false;//表示当前roleModel数据来自代码 并不是proto文件

    //动画数据，根据icRoleModel自动取得，如果以后动画分别配置到每个技能，这部分可以删除
    //控制动画节点 没有默认状态 节点值 名称与动作名称一致
    private Dictionary<eAnimatorState, IcAnimatorStateInfo> m_stateInfos = new Dictionary<eAnimatorState, IcAnimatorStateInfo>();
    
    /// <summary>
    /// Keeps states in creation order and is appended together with m_stateInfos; GetStates returns
    /// this same list.
    /// </summary>
    private List<eAnimatorState> m_states = new List<eAnimatorState>();

    /// <summary>
    /// Highest attack state by enum order created so far. Because it starts at atk0,
    /// IsLastAtk(atk0) is true until a later attack state is added.
    /// </summary>
    private eAnimatorState m_lastAtk = eAnimatorState.atk0;

    /*可用于redefine the animator-state*/
    public List<eAnimatorState> GetStates()
    {
        return m_states;
    }

    public IcAnimatorStateInfo GetAnimatorStateInfo(eAnimatorState eState)
    {
        return GetAnimatorStateInfo(eState, false);
    }

    /// <summary>
    /// With bCreate, a missing state gets a new info registered in both m_stateInfos and m_states;
    /// without it, a missing state returns null.
    /// </summary>
    IcAnimatorStateInfo GetAnimatorStateInfo(eAnimatorState eState, bool bCreate)
    {
        IcAnimatorStateInfo info = null;
        if (!m_stateInfos.TryGetValue(eState, out info) && bCreate)
        {
            info = new IcAnimatorStateInfo();
            info.eState = eState;
            m_stateInfos.Add(eState, info);

            m_states.Add(eState);

            if ((IcAnimatorState.IsAtkState(eState)) && eState > m_lastAtk)
            {
                m_lastAtk = eState;
            }
        }
        return info;
    }



    /// <summary>
    /// Enum.Parse on stateTagName and on the AtkSkl lists is not caught, so an unknown name throws
    /// out of this method. For transitionsTo, a bad name or a duplicate target (Dictionary.Add
    /// throws) is logged and skipped. Applying info again for an existing state reuses that state
    /// and appends to its lists.
    /// </summary>
    public void SetAnimatorModelInfo(IcAnimatorModelInfo modelInfo)
    {
        if ((null == modelInfo) || (null == modelInfo.states))
        {
            return;
        }

        m_animatorExist = true;
        foreach (IcAnimatorInfoEntry entry in modelInfo.states)
        {
            if (null != entry)
            {
                eAnimatorState eState = (eAnimatorState)System.Enum.Parse(typeof(eAnimatorState), entry.stateTagName);
                IcAnimatorStateInfo info = GetAnimatorStateInfo(eState, true);
                info.animationLength = entry.animationClipLength;

                foreach (string state in entry.transitionsTo)
                {
                    try
                    {
                        eAnimatorState toState = (eAnimatorState)System.Enum.Parse(typeof(eAnimatorState), state);
                        info.transitionsTo.Add(toState, entry.GetTransitionTime(state));
                    }
                    catch (Exception e)
                    {
                        IcLog.LogWarning(string.Format("SetAnimatorModelInfo, Enum.Parse error, mode={3}, state={4}, toState={0}, type={1}, exception={2}, ",state, typeof(eAnimatorState), e, entry.modelName, entry.stateTagName));
                    }
                }

                foreach (string state in entry.transitionsToAtkSkl)
                {
                    eAnimatorState toState = (eAnimatorState)System.Enum.Parse(typeof(eAnimatorState), state);
                    info.transitionsToAtkSkl.Add(toState);
                }

                foreach (string state in entry.transitionsFromAtkSkl)
                {
                    eAnimatorState fromState = (eAnimatorState)System.Enum.Parse(typeof(eAnimatorState), state);
                    info.transitionsFromAtkSkl.Add(fromState);
                }
            }
        }
    }



    // about timer event in animator

    public List<IcAnimatorTimerEvent> GetAnimatorTimerEventList(eAnimatorState eState)
    {
        // The state must already be registered; an unknown state gives null here.
        IcAnimatorStateInfo info = GetAnimatorStateInfo(eState);
        return info.GetAnimatorTimerEventList();
    }

    public void AddAnimatorTimerEvent(IcAnimatorTimerEvent e)
    {
        if (null != e)
        {
            // Uses the non-creating lookup, so events for states that SetAnimatorModelInfo did not
            // add are logged and dropped. This must therefore run after the model info is applied.
            IcAnimatorStateInfo info = GetAnimatorStateInfo(e.state);
            if (info != null)
            {
                info.AddAnimatorTimerEvent(e);
            }
            else
            {
                IcLog.LogWarning(string.Format("{0}, state={1} not found.", modelName, e.state));
            }
        }
    }

    // 动画模型数据，本应通过模型数据解析得到
    // 为了编辑方便，这里按照编辑需求，通过IcAnimatorInfo类，
    // 把很多动画数据存储到一起
    public bool SortAndCheckEvent()
    {

        // For each state, sorts the AtkSkl lists by enum value and the events by time, then
        // requires OnExit as the last event and a non-zero animationLength. The first failing
        // state returns false at once, leaving later states unchecked and their OnHit events
        // unnumbered. An empty event list only produces a warning.
        foreach (KeyValuePair<eAnimatorState, IcAnimatorStateInfo> kv in m_stateInfos)
        {
            eAnimatorState eState = kv.Key;
            IcAnimatorStateInfo info = kv.Value;

            // 排序，防止时间不升序
            info.transitionsToAtkSkl.Sort();
            info.transitionsFromAtkSkl.Sort();
            List<IcAnimatorTimerEvent> list = info.GetAnimatorTimerEventList();
            list.Sort();

            // 检查
            if (list.Count == 0)
            {
                IcLog.LogWarning(string.Format("roleModel {0}-{1} : <{2}> AnimatorTimerEventList count is 0. ", id, modelName, info.eState));
            }
            else if (list[list.Count - 1].eventType != "OnExit")
            {
                IcLog.LogWarning(string.Format("roleModel {0}-{1} : <{2}> don't have OnExit event with biggest normalizedTime.", id, modelName, list[list.Count - 1].state));
                return false;
            }

            if (Mathf.Approximately(info.animationLength, 0))
            {
                IcLog.LogWarning(string.Format("roleModel {0}-{1} : <{2}> animationLength == 0, please exec [Customize/AnimatorExporter]. ", id, modelName, info.eState));
                return false;
            }

            // Runs after the sort, so hitIndex follows ascending normalizedTime.
            info.ProcessOnHitEventData(id, modelName);
        }

        List<eAnimatorState> stateInfos = GetStates();
        if (null != stateInfos)
        {
            foreach (eAnimatorState eState in stateInfos)
            {
                if (!m_stateInfos.ContainsKey(eState))
                {
                    IcLog.LogWarning(string.Format("roleModel {0}-{1} : <{2}> don't have any event, need OnExit event at least.", id, modelName, eState));
                    return false;
                }
            }
        }
        return true;
    }

    // 检查runSpeed数据是否有误
    public bool CheckRunSpeed()
    {
        bool bresult = true;
        // Only arun and run are checked; a state the model lacks comes back null and is skipped. A
        // runSpeed below 0.1 is logged, overwritten with 5 and makes the result false, and the
        // other state is still checked.
        IcAnimatorStateInfo[] stateInfos = new IcAnimatorStateInfo[] { GetAnimatorStateInfo(eAnimatorState.arun), GetAnimatorStateInfo(eAnimatorState.run) };
        for (int i = 0; i < stateInfos.Length; ++i)
        {
            IcAnimatorStateInfo info = stateInfos[i];
            if ((null != info) && (info.runSpeed < 0.1f))
            {
                IcLog.LogError(string.Format("runSpeed not found or too small, model = {0}-{1}, runSpeed = {2}.", id, modelName, info.runSpeed));
                info.runSpeed = 5;
                bresult = false;
            }
        }
        return bresult;
    }


    public void InitTimeSpan()
    {
        // Apart from OnMoveStart, where the last one met wins, event order does not matter. The
        // move span is the earliest OnMoveEnd or OnExit minus that OnMoveStart, the time span is
        // the earliest OnExit, and the hit time is the latest OnHit. Example: OnMoveStart 0.2,
        // OnHit 0.4, OnMoveEnd 0.7 and OnExit 0.9 give 0.5, 0.9 and 0.4, which on a 2 s clip is 1
        // s, 1.8 s and 0.8 s.
        foreach (KeyValuePair<eAnimatorState, IcAnimatorStateInfo> kv in m_stateInfos)
        {
            eAnimatorState eState = kv.Key;
            IcAnimatorStateInfo info = kv.Value;
            List<IcAnimatorTimerEvent> list = info.GetAnimatorTimerEventList();

            if (null == list)
            {
                continue;
            }

            // beginTime stays 0, so the time span is endTime itself and the hit time is hitTime
            // itself.
            float beginTime = 0;
            // With no OnExit or OnMoveEnd the spans default to the whole clip; with no OnHit the
            // hit time is 0.
            float endTime = 1;
            float hitTime = 0;
            float moveBeginTime = 0;
            float moveEndTime = 1;

            foreach (IcAnimatorTimerEvent evt in list)
            {
                if (null == evt)
                {
                    continue;
                }

                if ("OnMoveStart" == evt.eventType)
                {
                    moveBeginTime = evt.normalizedTime;
                }
                else if (("OnMoveEnd" == evt.eventType) || ("OnExit" == evt.eventType))
                {
                    if (moveEndTime > evt.normalizedTime)
                    {
                        moveEndTime = evt.normalizedTime;
                    }

                    if (("OnExit" == evt.eventType) && (endTime > evt.normalizedTime))
                    {
                        endTime = evt.normalizedTime;
                    }
                }
                else if (("OnHit" == evt.eventType) && (hitTime < evt.normalizedTime))
                {
                    hitTime = evt.normalizedTime;
                }
            }

            float moveTimeSpan = moveEndTime - moveBeginTime;
            // A zero or negative span, such as OnMoveStart at 0.8 with OnMoveEnd at 0.5, falls
            // back to 1 with a warning.
            if (moveTimeSpan <= 0)
            {
                moveTimeSpan = 1;
                IcLog.LogWarning(string.Format("roleModel Id = {0} , {1} moveTimeSpan error.", id, eState));
            }
            info.SetMoveNormalizedTimeSpan(moveTimeSpan);

            float timeSpan = endTime - beginTime;
            if (timeSpan <= 0)
            {
                timeSpan = 1;
                IcLog.LogWarning(string.Format("roleModel Id = {0} , {1} timeSpan error.", id, eState));
            }
            info.SetNormalizedTimeSpan(timeSpan);

            float eventTimeSpan = hitTime - beginTime;
            // Only values above 1 are clamped. hitTime starts at 0 and only grows, so it is never
            // negative.
            if (eventTimeSpan > 1)
            {
                eventTimeSpan = 1;
                IcLog.LogWarning(string.Format("roleModel Id = {0} , {1} hitTime error.", id, eState));
            }
            info.SetNormalizedOnHitTime(eventTimeSpan);
        }
    }

    /// <summary>
    /// True only for m_lastAtk, the highest attack state created so far.
    /// </summary>
    public bool IsLastAtk(eAnimatorState eState)
    {
        return (eState == m_lastAtk);
    }
}
