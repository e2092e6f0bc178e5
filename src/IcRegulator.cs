using System;
using UnityEngine;

/// <summary>
/// This class is used when an update is required at a variable rate
/// (but no greater than a specified frequency).
/// </summary>
public class IcRegulator
{
    /// <summary>
    /// Upper bound of the jitter. Together with the -0.01 lower bound, each next update time shifts
    /// by up to ±0.01 s.
    /// </summary>
    private const float m_updatePeriodVariator = 0.01f;
    //this holds the time period between updates
    private float m_dUpdatePeriod;
    //the next time the object gets updated
    private float m_dwNextUpdateTime;


    //if true update will return true with a slight random variance
    //has effect to make sure different entity's update requests are not
    //in sync with each other
    private bool m_bRandomNess = true;

    //ctor creates a regulator with the given update interval (an update
    //interval of zero creates a regulator that always returns true
    public IcRegulator(float interval)
    {
        // The flag must be set before SetUpdateInterval, which reads it to decide the random start
        // offset.
        m_bRandomNess = true;
        SetUpdateInterval(interval);
    }

    public IcRegulator(float interval, bool bRandomNess)
    {
        m_bRandomNess = bRandomNess;
        SetUpdateInterval(interval);
    }

    //returns true if the current time exceeds m_dwNextUpdateTime
    public bool IsReady()
    {
        //if a regulator is instantiated with a zero freq then it goverens
        //a process that is to be called ASAP
        if (Mathf.Approximately(0, m_dUpdatePeriod))
        {
            // A zero period means the process runs every call. Negative periods fall through to
            // the next check and never run.
            return true;
        }

        //if the regulator is instantiated with a negative freq then it is
        //redundant and will always return false...
        if (m_dUpdatePeriod < 0) return false;

        //if the current time exceeds the next update time then return true
        //and calculate the next update time
        if (Time.time >= m_dwNextUpdateTime)
        {
            //define new min interval
            m_dwNextUpdateTime = Time.time + m_dUpdatePeriod;

            //the next update attempt will just have a slightly random value
            if (m_bRandomNess)
            {
                // Jitter keeps regulators created together from firing on the same frame. With
                // period 0.5 s, the next time falls between now+0.49 and now+0.51.
                m_dwNextUpdateTime += UnityEngine.Random.Range(-0.01f, m_updatePeriodVariator);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// this can be used to reset the timer so that a regulator may be used 
    /// across different entities.
    /// </summary>
    public void MakeReady()
    {
        m_dwNextUpdateTime = Time.time;
    }

    public void MakeRestartReady()
    {
        // Unlike MakeReady, this waits a full period before the next ready. Example: period 2 s at
        // time 10 gives about 12.
        m_dwNextUpdateTime = Time.time + m_dUpdatePeriod;

        //the next update attempt will just have a slightly random value
        if (m_bRandomNess)
        {
            m_dwNextUpdateTime += UnityEngine.Random.Range(-0.01f, m_updatePeriodVariator);
        }
    }

    /// <summary>
    /// This integer method will update the object at a given frequency, in
    /// updates per second.
    /// </summary>
    public void SetNumUpdatesPerSecond(float NumUpdatesPerSecondRqd)
    {
        m_dwNextUpdateTime = Time.time;

        if (m_bRandomNess)
        {
            // Random.value is in [0,1], so the first ready can be delayed by up to a second. This
            // spreads out many regulators that start at once.
            m_dwNextUpdateTime += UnityEngine.Random.value;
        }

        if (NumUpdatesPerSecondRqd > 0)
        {
            // For example, 4 updates per second gives a 0.25 s period. Any positive count takes
            // this branch, even tiny ones.
            m_dUpdatePeriod = 1f / NumUpdatesPerSecondRqd;
        }
        else if (Mathf.Approximately(NumUpdatesPerSecondRqd, 0f))
        {
            m_dUpdatePeriod = 0f;
        }
        else if (NumUpdatesPerSecondRqd < 0)
        {
            m_dUpdatePeriod = -1f;
        }
    }

    public void SetUpdateInterval(float interval)
    {
        m_dwNextUpdateTime = Time.time;

        if (m_bRandomNess)
        {
            // The start offset of up to 1 s applies only to the first ready. Later readies use the
            // ±0.01 jitter.
            m_dwNextUpdateTime += UnityEngine.Random.value;
        }

        m_dUpdatePeriod = interval;
    }
}
