using UnityEngine;

/// <summary>
/// Parameters handed to a role state when it is entered: the skill it plays, where its effect
/// stands, and the motion (knock-back, move to a target) that goes with it.
/// </summary>
public class IcStateParam
{
	public CBaseSkill mSkill = null;
	public Quaternion mSkillEffectRotation = Quaternion.identity;
	public Vector3 mSkillEffectPosition = Vector3.zero;
	/// <summary>
	/// How long the skill's effect lasts, in seconds.
	/// </summary>
	public float duration = 0.0f;

	public bool mMoveToTarget = false;
	public Vector3 mTargetPosition = Vector3.zero;
	public float mMotionDistance = 0.0f;
	public int mBeatBackRate = 0;
	public bool mLoopFall = false;
	public bool mBeatenUpdown = false;
}
