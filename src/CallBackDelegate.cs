/// <summary>
/// Pairs a UI data callback with the argument array it is to be called with.
/// </summary>
public class CallBackDelegate
{
	public IcUIDataManager.Callback mCallback;
	public object[] mArgs;
}
