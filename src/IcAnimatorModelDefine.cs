/*
 * Holds animator data exported per model and the time arithmetic built on it. IcAnimatorInfo maps
 * model names to IcAnimatorModelInfo, whose IcAnimatorInfoEntry list keeps state names, clip
 * lengths and transition times as strings that are later parsed into eAnimatorState keys.
 * IcAnimatorStateInfo collects the timer events of one state. It turns normalized spans, set from
 * outside, into seconds by multiplying them by the clip length or by a length the caller passes
 * in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcRuntimeAnimatorControllerInfo
{
    public string assetPath;
    public RuntimeAnimatorController loadedController;
    public Dictionary<eAnimatorState, float> transitionsTo = new Dictionary<eAnimatorState, float>();
}

public class IcAnimatorTimerEvent : IComparable
{
    public string stateName;				//state的名字
    public eAnimatorState state = eAnimatorState.none;				//state的名字
    public string eventType;				//eventType的名字
    public float normalizedTime 	= 0;	//eventType的响应时间
    public string stringParamter;			//eventType的参数
    public float floatParameter 	= 0;	//eventType的参数
    public int 	intParameter 	= 0;	//eventType的参数

    //非编辑器提供
    public int hitIndex 			= 0;	//某一个动作的Hit的次序，不一定是第n下打击

    /// <summary>
    /// Sorts events by ascending normalizedTime. Equal times, or an obj that is not an
    /// IcAnimatorTimerEvent, compare as 0, and List.Sort may then reorder events that share a time.
    /// </summary>
    public int CompareTo(object obj)
    {
        int nResult = 0;
        IcAnimatorTimerEvent entry = obj as IcAnimatorTimerEvent;
        if ((null != entry) && (this.normalizedTime > entry.normalizedTime))
        {
            nResult = 1;
        }
        else if ((null != entry) && (this.normalizedTime < entry.normalizedTime))
        {
            nResult = -1;
        }
        return nResult;
    }
}

public class IcHpEvent
{
    public eHpEventType eType;
    public int hitState;
    public int num;
    public float startTime;
    public IcRole caster;
}

public class IcAnimatorStateInfo
{
    public eAnimatorState eState = eAnimatorState.none;			//动画状态
    public float runSpeed;			//移动速度，如果lostdata的数据也是走动画的，那么它失去意义
    public float motionDistance;             //0不配置，使用默认的移动速度；>0 播放完动作时移动的距离
    public float animationLength = 0;		//动画长度
    /// <summary>
    /// The three normalized spans stay 0 until IcRoleModel.InitTimeSpan sets them, so
    /// GetMoveTimeSpan, GetTimeSpan and GetOnHitTime return 0 before that.
    /// </summary>
    float moveNormalizedTimeSpan = 0;       //无移动态时为1，取移动有效时值的长度
    float normalizedTimeSpan = 0;			//切换状态时时间 value = endTime - beginTime = exitTime - playTime
    float normalizedOnHitTime = 0;			//事件击发时间 = onHitNormalizedTime - beginTime
    public bool showDamage = false;
    /// <summary>
    /// GetAnimatorTimerEventList returns this same list, and IcRoleModel.SortAndCheckEvent sorts it
    /// in place by normalizedTime.
    /// </summary>
    List<IcAnimatorTimerEvent> events = new List<IcAnimatorTimerEvent>();							//事件数组


    /// <summary>
    /// Incremented by ProcessOnHitEventData and never reset, so each call adds the OnHit count
    /// again.
    /// </summary>
    public int hitCount = 0;						//最大hit次数：如果多hit，表示hit的最大次数；如果是单hit就是1下
    public Dictionary<eAnimatorState, float> transitionsTo = new Dictionary<eAnimatorState, float>();	//到其他状态的切换信息，到了什么时间可以转换的信息

    public List<eAnimatorState> transitionsToAtkSkl = new List<eAnimatorState>();
    public List<eAnimatorState> transitionsFromAtkSkl = new List<eAnimatorState>();

    public eAnimatorState eStateTo = eAnimatorState.@await;			//默认转移的状态名字

    /// <summary>
    /// Null events are ignored. An OnBleed event turns showDamage on, and nothing here turns it
    /// off.
    /// </summary>
    public void AddAnimatorTimerEvent(IcAnimatorTimerEvent e)
    {
        if (null == e)
        {
            return;
        }

        if ("OnBleed" == e.eventType)
        {
            showDamage = true;
        }

        events.Add(e);
    }

    public List<IcAnimatorTimerEvent> GetAnimatorTimerEventList()
    {
        return events;
    }

    public void SetMoveNormalizedTimeSpan(float num)
    {
        moveNormalizedTimeSpan = num;
    }

    /// <summary>
    /// Returns the normalized span times the clip length, or times externalLength when
    /// bUseExternalLength is set. A span of 0.5 on a 2 s clip gives 1 s; with externalLength 3 it
    /// gives 1.5 s. GetTimeSpan, GetOnHitTime and GetTransitionTimeSpan follow the same rule.
    /// </summary>
    public float GetMoveTimeSpan(bool bUseExternalLength, float externalLength)
    {
        if (bUseExternalLength)
        {
            return externalLength * moveNormalizedTimeSpan;
        }
        else
        {
            return this.animationLength * moveNormalizedTimeSpan;
        }
    }

    public void SetNormalizedTimeSpan(float num)
    {
        normalizedTimeSpan = num;
    }

    public float GetTimeSpan(bool bUseExternalLength, float externalLength)
    {
        if (bUseExternalLength)
        {
            return externalLength * normalizedTimeSpan;
        }
        else
        {
            return this.animationLength * normalizedTimeSpan;
        }
    }

    public void SetNormalizedOnHitTime(float num)
    {
        normalizedOnHitTime = num;
    }

    public float GetOnHitTime(bool bUseExternalLength, float externalLength)
    {
        if (bUseExternalLength)
        {
            return externalLength * normalizedOnHitTime;
        }
        else
        {
            return this.animationLength * normalizedOnHitTime;
        }
    }

    /// <summary>
    /// Only checks that a transition to toState is configured.
    /// </summary>
    public bool TryTransitionTo(eAnimatorState toState)
    {
        return transitionsTo.ContainsKey(toState);
    }

    /// <summary>
    /// eAnimatorState.none is always accepted. Any other target must already be in transitionsTo;
    /// otherwise eStateTo keeps its old value and false is returned.
    /// </summary>
    public bool SetTransitionToDefault(eAnimatorState to)
    {
        if ((to != eAnimatorState.none) && (!transitionsTo.ContainsKey(to)))
        {
            return false;
        }

        eStateTo = to;
        return true;
    }

    public float GetTransitionTimeSpan( eAnimatorState eState, bool bUseExternalLength, float externalLength )
    {
        float time = 0.0f;
        // A missing target leaves time at 0, so the span is 0 rather than an error.
        transitionsTo.TryGetValue(eState, out time);	//可能配错了

        if (bUseExternalLength)
        {
            return externalLength * time;
        }
        else
        {
            return this.animationLength * time;
        }
    }

    public void ProcessOnHitEventData(int modelId, string modelName)
    {
        // Only attack or skill states are numbered. hitIndex follows list position, so the events
        // should be sorted first: OnHit events at 0.3 and 0.6 get 0 and 1, and hitCount becomes 2.
        // An error is logged if no OnHit exists.
        if ( IcAnimatorState.IsAtkState(this.eState) || IcAnimatorState.IsSklState(this.eState) )
		{
			//设置 hitIndex
			for ( int i = 0; i < this.events.Count; i ++ )
			{
				IcAnimatorTimerEvent kEvent = this.events[i];
				if(  null != kEvent
					&& kEvent.eventType == "OnHit"
					)
				{
					kEvent.hitIndex = this.hitCount;
					++ this.hitCount;
				}
			}
			
			if ( this.hitCount < 1 )
			{
                IcLog.LogError(string.Format("OnHit Event not found, model = {0}-{1}, state = {2}.", modelId, modelName, this.eState));
			}
		}
    }
}

/// <summary>
/// Raw string-keyed export of one state; IcRoleModel.SetAnimatorModelInfo parses the names into
/// eAnimatorState values.
/// </summary>
public class IcAnimatorInfoEntry
{
    public string modelName = null;							// Entry
    public string stateTagName = null;							// "entryName"
    public string motionName = null;                     // 动画名字，防止playState重复时不知道具体播放哪个
    public float animationClipLength = 0;				// 动画时间
    public List<string> transitionsTo = new List<string>();						// 可以通过transitions到达对应的state tag列表
    public List<string> transitionsFrom = new List<string>();					// 可以通过transitions到达对应的state tag列表
    public List<string> transitionsToAtkSkl = new List<string>();
    public List<string> transitionsFromAtkSkl = new List<string>();
    public Dictionary<string, float> transitionsToTime = new Dictionary<string, float>();	// <state tag, transition txt >，主要记录每个到state的时间是多少

    /// <summary>
    /// Returns 0 when toState has no recorded time.
    /// </summary>
    public float GetTransitionTime(string toState)
    {
        float time = 0.0f;
        transitionsToTime.TryGetValue(toState, out time);

        return time;
    }
}

public class IcAnimatorInfo
{
    public Dictionary<string, IcAnimatorModelInfo> animators = null;

    /// <summary>
    /// Returns null whenever animators is null, even with bCreate. Otherwise a missing model is
    /// created, named and registered only when bCreate is true.
    /// </summary>
    public IcAnimatorModelInfo GetAnimatorModelInfo(string modelName, bool bCreate = false)
    {
        if (null == this.animators)
        {
            return null;
        }

        IcAnimatorModelInfo info = null;
        if ((!this.animators.TryGetValue(modelName, out info)) && bCreate)
        {
            info = new IcAnimatorModelInfo();
            info.modelName = modelName;
            this.animators.Add(modelName, info);
        }
        return info;
    }
}

public class IcAnimatorModelInfo
{
    public string modelName = null;
    public List<IcAnimatorInfoEntry> states = new List<IcAnimatorInfoEntry>();

    /// <summary>
    /// Builds a new object on each call, keying each state to its clip length. Enum.Parse throws on
    /// a stateTagName that is not an eAnimatorState name, and a repeated state makes Dictionary.Add
    /// throw.
    /// </summary>
    public IcRuntimeAnimatorControllerInfo GetRuntimeAnimatorControllerInfo()
    {
        IcRuntimeAnimatorControllerInfo info = new IcRuntimeAnimatorControllerInfo();
        info.assetPath = this.modelName;
        foreach (IcAnimatorInfoEntry entry in this.states)
        {
            if (null != entry)
            {
                //IcSoldierModelInfo模型一般只用一个动画，即stand 的动画长度要非常准确
                eAnimatorState eState = (eAnimatorState)System.Enum.Parse(typeof(eAnimatorState), entry.stateTagName);

                info.transitionsTo.Add(eState, entry.animationClipLength);
            }
        }
        return info;
    }
}
