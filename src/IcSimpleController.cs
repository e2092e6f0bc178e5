/*
 * Moves a role each frame at a set velocity and keeps it on the ground by raycasting downward.
 * Move stores the velocity, and Update applies it. AdjustHeight then samples the ground under the
 * current position and eases the transform toward the hit point. Grounding is skipped while
 * gravity is off or the owner is not visible.
 */
using UnityEngine;


public class IcSimpleController : MonoBehaviour
{
    private bool mUseCharCtrl;
    private Transform mTrans;
    private Vector3 mSpeed;
    private Vector3 mLastPosition = Vector3.zero;
    public IcRole owner;

    public float radius = 0.5f;
    public float height = 2f;
    public float stepOffset = 0.7f;
    public int layerMask = CUtil.GroundLayer;

    public float smoothDamp = 0.05f;

    private bool mGravity = true;
    private Vector3 mCurrentVelocity = Vector3.zero;

    public Vector3 rayHeight = new Vector3(0, 50, 0);

    private CharacterController mCharacterController;

    /// <summary>
    /// Returns the ride's transform when the owner has a loaded ride, so movement and grounding act
    /// on the mount. Before Start runs, mTrans is null.
    /// </summary>
    public Transform cachedTransform
    {
        get 
        {
            if(owner != null)
            {
                IcRide rRide = owner.GetRide();
                if(rRide != null && rRide.loaded)
                    return rRide.cachedTransform;
            }
            return mTrans;
        }
    }

    public bool gravity
    {
        get { return mGravity; }
        set { mGravity = value; }
    }

    public Vector3 velocity
    {
        get { return mSpeed; }
    }

	public CharacterController characterController
	{
		get
		{
			if(owner != null)
			{
				IcRide rRide = owner.GetRide();
				if(rRide != null && rRide.charaterController != null)
					return rRide.charaterController;
			}
			if (mCharacterController == null) 
				mCharacterController = GetComponent<CharacterController>();
			return mCharacterController;
		}
	}

	private void Start()
	{
		mTrans = transform;
		AdjustHeight(true);
	}

	private void Update()
    {
        if (mUseCharCtrl)
        {
            if (characterController != null)
            {
                characterController.Move(mSpeed * Time.deltaTime);
            }
        }
        else
        {
            // The translation is in world space and scaled by deltaTime, so speed is in units per
            // second.
            if (mSpeed != Vector3.zero)
            {
                cachedTransform.Translate(mSpeed * Time.deltaTime, Space.World);
            }
        }

        AdjustHeight(false);
    }

    /// <summary>
    /// Casts from rayHeight above the current position straight down against layerMask. It recasts
    /// only when x or z differs from the last hit point, or when force is set. The stored hit point
    /// is the target that SmoothDamp eases toward over roughly smoothDamp seconds.
    /// </summary>
    private void AdjustHeight(bool force)
    {
        if (!gravity) return;
        if (owner == null || !owner.isVisible) return;

        Vector3 pos = cachedTransform.position;

        if (pos.x != mLastPosition.x || pos.z != mLastPosition.z || force)
        {
            RaycastHit hit;

            if (Physics.Raycast(pos + rayHeight, Vector3.down, out hit, Mathf.Infinity, layerMask))
            {
                mLastPosition = hit.point;
            }
        }

        if (pos.y != mLastPosition.y)
        {
            pos = Vector3.SmoothDamp(pos, mLastPosition, ref mCurrentVelocity, smoothDamp);
            cachedTransform.position = pos;
        }
    }

    #region interface

    void Move(Vector3 dir, bool useCharCtrl)
    {
        mUseCharCtrl = useCharCtrl;
        mSpeed = dir;
    }

    /// <summary>
    /// Passes false, so movement goes through transform translation rather than the
    /// CharacterController.
    /// </summary>
    public void Move(Vector3 dir)
    {
        Move(dir, false);
    }


    #endregion
}
