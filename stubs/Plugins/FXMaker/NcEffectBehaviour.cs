// Stand-in for FX Maker's effect behaviour: no particle is drawn; it keeps its speed and paused state.
using UnityEngine;

public class NcEffectBehaviour : MonoBehaviour
{
	public float speed = 1f;
	public bool paused;

	public void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime)
	{
		speed = fSpeedRate;
	}

	public void PauseEffect()
	{
		paused = true;
	}

	public void ResumeEffect()
	{
		paused = false;
	}
}
