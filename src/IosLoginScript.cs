using UnityEngine;

/// <summary>
/// iOS 登录界面组件。Stand-in for the iOS sign-in panel: there is no sign-in service here.
/// </summary>
public class IosLoginScript : MonoBehaviour
{
	public static IosLoginScript instance;
}
