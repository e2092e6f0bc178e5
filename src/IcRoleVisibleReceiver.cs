/*
 * Forwards Unity's renderer visibility callbacks for this GameObject to onVisible. It passes true
 * when any camera starts to see the object and false once none does.
 */
using UnityEngine;

public class IcRoleVisibleReceiver : MonoBehaviour
{

	#region Field

	// when show or hide
	public delegate void OnVisibleDelegate(bool visible);
	public OnVisibleDelegate onVisible;
	#endregion


	#region Function

	private void OnBecameVisible()
	{
		if (onVisible != null)
		{
			onVisible(true);
		}
	}

	private void OnBecameInvisible()
	{
		if (onVisible != null)
		{
			onVisible(false);
		}
	}

	#endregion

}
