/*
 * On click, sends the named message to the target, passing this object.
 */
using UnityEngine;

public class IcAnimationStateOption : MonoBehaviour
{
	public GameObject target;
	public eAnimatorState state = eAnimatorState.none;
	public string functionName;

	void OnClick()
	{
		if (target != null && !string.IsNullOrEmpty(functionName))
		{
			target.SendMessage(functionName, gameObject);
		}
	}
}
