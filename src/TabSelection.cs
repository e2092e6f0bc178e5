/*
 * Holds the current chat tab as a singleton that is created on first use. Setting Current to a
 * different value stores it and raises onTabChanged, while setting the same value does nothing.
 */
using System;
/*
     *选项卡的信息
     * */
public class TabSelection
{
    [Serializable]
    public enum State
    {
        World = 0,
        Group = 1,
        Personal = 2,
        Custom = 3,
        Update = 4,
    };


    private static TabSelection _instance;
    private TabSelection()
    {
    }

    public static TabSelection Get()
    {
        if (_instance == null)
        {
            _instance = new TabSelection();
        }
        return _instance;
    }

    /// <summary>
    /// Handlers run after the new state is stored, so reading Current inside a handler gives the
    /// new tab.
    /// </summary>
    public System.Action onTabChanged;

    private State mState = State.World;
    public State Current
    {
        get { return this.mState; }
        set
        {
            if (mState != value)
            {
                this.mState = value;
                if (onTabChanged != null)
                {
                    onTabChanged();
                }
            }
        }
    }
}
