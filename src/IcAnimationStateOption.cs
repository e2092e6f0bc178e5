using UnityEngine;

/// <summary>
/// A skill-choice button of the fight: keeps the animation state it stands for and, when clicked,
/// sends functionName to target with the button's object.
/// </summary>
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
