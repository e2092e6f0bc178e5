// Stand-in for the Facebook sign-in plug-in: no network, nothing is signed in.
public class FacebookSNS
{
	static FacebookSNS s_instance = new FacebookSNS();

	public static FacebookSNS Instance()
	{
		return s_instance;
	}

	public void Init(string appId, string appSecret, params object[] options) { }
}
