using UnityEngine;

/// <summary>
/// A stopwatch on game time (Time.time) that can be paused: GetTime gives the seconds run since
/// Start, not counting the paused spans.
/// </summary>
public class IcTimer
{
    private float mStartTime = 0f;
    private float mPauseTime = 0f;
    private float mPausedTotal = 0f;
    private bool mPaused = false;

    public void Start()
    {
        mStartTime = Time.time;
        mPausedTotal = 0f;
        mPaused = false;
    }

    public void Pause()
    {
        if (!mPaused)
        {
            mPaused = true;
            mPauseTime = Time.time;
        }
    }

    public void Resume()
    {
        if (mPaused)
        {
            mPaused = false;
            mPausedTotal += Time.time - mPauseTime;
        }
    }

    public float GetTime()
    {
        float now = mPaused ? mPauseTime : Time.time;
        return now - mStartTime - mPausedTotal;
    }
}
