/*
 * Sets up a mount after its asset loads. It moves the child CharacterController onto the ride's
 * root and adds an IcAnimator. When there is an owner, it also mounts the owner with the ride's
 * animator controller, seats the owner's actor transform under the "m_sit" node and puts the ride
 * under the scene's role root. The animation methods forward to the IcAnimator and do nothing
 * while it is null. On destroy, the owner's HUD height and sword offset are adjusted back.
 */
using UnityEngine;

public class IcRide : IcEquipment
{
	private CharacterController mCharaterController;

	// 模型
	public Transform center
	{
		get;
		private set;
	}
	
	// 模型
	public Transform sit
	{
		get;
		private set;
	}

	public CharacterController charaterController
	{
		get
		{
			return mCharaterController;
		}
	}

    IcAnimator m_animator;
    IcRuntimeAnimatorControllerInfo m_controllerInfo;

	/// <summary>
	/// Runs when the ride is destroyed, and touches the owner only if one is still assigned.
	/// </summary>
	void OnDestroy()
	{
		if (owner != null)
		{
			owner.AdjustHudHeight(true);
			owner.ReverseSwordOffset();
		}
	}

	/// <summary>
	/// Replaces the first CharacterController found under the ride with a new one on the ride's own
	/// GameObject. It copies the slope limit, step offset, center, radius and height before
	/// destroying the original. If none is found, charaterController stays null.
	/// </summary>
	void ShiftCharacterController()
	{
		CharacterController characterController = gameObject.GetComponentInChildren<CharacterController>();
		if (characterController != null)
		{
			mCharaterController = gameObject.AddComponent<CharacterController>();
			mCharaterController.slopeLimit = characterController.slopeLimit;
			mCharaterController.stepOffset = characterController.stepOffset;
			mCharaterController.center = characterController.center;
			mCharaterController.radius = characterController.radius;
			mCharaterController.height = characterController.height;
			CUtil.Destroy(characterController);
		}
	}
	
	protected override void Loaded(Object asset)
	{
		base.Loaded(asset);
		
		// The controller shift and the animator setup run before the owner checks, so a ride
		// without an owner still gets both.
		ShiftCharacterController();
		
		InitAnimator();
		
		IcAssetBundle bundle = gameObject.GetComponentInChildren<IcAssetBundle>();
		CUtil.Destroy(bundle);		
			
		if(owner != null)
		{
            // Mount is called only when the controller info and its loaded controller both
            // resolve; seating still happens when they don't.
            if(InitRideAnimatorControllerInfo())
            {
               owner.Mount(m_controllerInfo.loadedController);
            }

			
			GameObject goCenter 	= CUtil.FindInChildren(gameObject, "m_center", true);
			GameObject g_sit		= CUtil.FindInChildren(gameObject, "m_sit", true);
			// Either node may be missing, and the property is then null.
			center 	= goCenter != null ? goCenter.transform : null;
			sit		= g_sit != null ? g_sit.transform : null;
			
			// The actor's world position is saved before its local pose is reset under the seat.
			// Once the ride is reparented under the role root, SetPosition puts the seated actor
			// back at that saved spot.
			Vector3 roleOldPos = owner.actorTransform.position;
			owner.actorTransform.localPosition 	= Vector3.zero;
			owner.actorTransform.localRotation 	= Quaternion.identity;
			CUtil.AddChild(sit, owner.actorTransform, true);		
			
			Transform roleRoot = CGameWorld.GetSceneManager().GetRoleRoot();
			CUtil.AddChild(roleRoot, cachedTransform, false);
			owner.SetPosition(roleOldPos);
		}		
	}
	
	/// <summary>
	/// An InitAnimator failure only logs an error: m_animator keeps the added component, so the
	/// forwarding methods still call it.
	/// </summary>
	void InitAnimator()
    {
		m_animator = gameObject.AddComponent<IcAnimator>();
        if (m_animator == null)
        {
            IcLog.LogWarning(string.Format("IcAnimator not found, ride={0}", gameObject.name));
            return;
        }

        if (!m_animator.InitAnimator())
        {
            IcLog.LogError(string.Format("InitAnimator failed, ride={0}", gameObject.name));
            return;
        }        
    }
	
	public void ChangeAnimatorState(eAnimatorState state)
    {
        if (m_animator != null)
        {
            m_animator.SetState(state);
        }
    }
	public void StopAnimation()
	{
        if (m_animator != null)
        {
            m_animator.StopAnimation();
        }
	}
	public void ResumeAnimation()
	{
        if (m_animator != null)
        {
            m_animator.ResumeAnimation();
        }
	}
    public void SetAnimationSpeed(float speed)
    {
        if (m_animator != null)
        {
            m_animator.SetAnimationSpeed(speed);
        }
    }
   
	public void SetAnimatorParam_dead(bool bDead)
    {
        if (m_animator != null)
        {
            m_animator.SetParam_dead(bDead);
        }
	}
	
	/// <summary>
	/// Resets m_controllerInfo first, so without an owner GetAnimationLength reports nothing. The
	/// info is looked up by m_equipTypeId, and the controller is loaded on first use and cached on
	/// the shared info object. For example, an assetPath of "horse" loads
	/// "syncLoad/animator/horse".
	/// </summary>
	private bool InitRideAnimatorControllerInfo()
	{
        m_controllerInfo = null;
        if (owner == null)
            return false;


        m_controllerInfo = CGameWorld.GetRoleManager().GetRideAnimatorControllerInfo(this.m_equipTypeId);
        if (m_controllerInfo == null)
        {
            IcLog.LogError(string.Format("Ride AnimatorControllerInfo not found. (ride={0})", this.m_equipTypeId));
            return false;
        }
        if (m_controllerInfo.loadedController == null)
        {
            m_controllerInfo.loadedController = CGameWorld.GetResources().GetAnimatorController("syncLoad/animator/"+m_controllerInfo.assetPath);
            if (m_controllerInfo.loadedController == null)
                return false;
        }
        return true;
	}
	
	/// <summary>
	/// Returns false with a length of 0 when there is no controller info or the state has no entry
	/// in transitionsTo.
	/// </summary>
	public bool GetAnimationLength(eAnimatorState eState, out float animationLength)
	{
		animationLength = 0;
		
		if (m_controllerInfo == null)
			return false;
		
		return m_controllerInfo.transitionsTo.TryGetValue(eState, out animationLength);
	}

    /// <summary>
    /// The defaults of -1 and negative infinity are passed through unchanged to the animator.
    /// </summary>
    public void PlayAnimatorState(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
    {
        if (m_animator != null)
        {
            m_animator.PlayAnimatorState(stateName, layer, normalizedTime);
        }
    }
    public void PlayAnimatorState(eAnimatorState state, int layer = -1, float normalizedTime = float.NegativeInfinity)
    {
        if (m_animator != null)
        {
            m_animator.PlayAnimatorState(state, layer, normalizedTime);
        }
    }
	public void ChangeGoName()
	{
	}
}
