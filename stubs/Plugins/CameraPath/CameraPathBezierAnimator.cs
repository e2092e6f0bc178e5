// Stand-in for the Camera Path plug-in's animator: the path's control points come with a prefab that is
// missing, so a played path is empty; it ends on the next frame and raises AnimationFinished.
using UnityEngine;

public class CameraPathBezierAnimator : MonoBehaviour
{
	public delegate void AnimationFinishedEventHandler();

	public event AnimationFinishedEventHandler AnimationFinished;
	public Transform animationTarget;
	bool m_playing;

	public void Play()
	{
		m_playing = true;
	}

	void Update()
	{
		if (m_playing)
		{
			m_playing = false;
			if (AnimationFinished != null)
			{
				AnimationFinished();
			}
		}
	}
}
