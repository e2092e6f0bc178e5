// Stand-in for the Android Native billing plug-in: its singleton base, its settings and its Google Play
// purchase manager. There is no store: nothing is owned, so nothing is consumed.
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T s_instance;

	public static T Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = Object.FindObjectOfType<T>();
				if (s_instance == null)
				{
					s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return s_instance;
		}
	}
}

public class AndroidNativeSettings
{
	static AndroidNativeSettings s_instance = new AndroidNativeSettings();

	public string base64EncodedPublicKey;

	public static AndroidNativeSettings Instance
	{
		get { return s_instance; }
	}
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public void Consume(string sku)
	{
	}
}
