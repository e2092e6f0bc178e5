/// <summary>
/// Progress states of a path request: init, processing, then failed or OK.
/// </summary>
public enum IcPathStatus
{
    init = 0,
    processing,
    failed,
    OK,
}
