/*
 * Holds an empty manager whose InitAll always succeeds, and a timer record that raises
 * OnTimerEvent with its stored payload e.
 */
using UnityEngine;

public class IcAnimatorManager
{
	public IcAnimatorManager()
	{
	}
	public bool InitAll()
	{
		return true;
	}
}


public class IcAnimatorTimerEventData
{
	public delegate void TimerEventHandler(IcAnimatorTimerEvent e);
	public event TimerEventHandler OnTimerEvent;
	public IcAnimatorTimerEvent e;
	public int fired=-1;
	public void CallTimerEvent()
	{
		OnTimerEvent(e);
	}
};
