/// <summary>
/// 登记的界面回调与其参数
/// </summary>
public class CallBackDelegate
{
	public IcUIDataManager.Callback mCallback;
	public object[] mArgs;
}
