/// <summary>
/// Events of the secret realm.
/// </summary>
public enum eMiJingState
{
	ELastFightAll = 0,
}
