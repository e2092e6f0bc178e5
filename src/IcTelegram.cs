/// <summary>
/// A message between entities, handed to IcBaseEntity.HandleMessage and on to the state machine.
/// </summary>
public class IcTelegram
{
	public int Sender;
	public int Receiver;
	public int Msg;
	public float DispatchTime;
	public object ExtraInfo;

	public IcTelegram(int sender, int receiver, int msg, float dispatchTime = 0.0f, object extraInfo = null)
	{
		Sender = sender;
		Receiver = receiver;
		Msg = msg;
		DispatchTime = dispatchTime;
		ExtraInfo = extraInfo;
	}
}
