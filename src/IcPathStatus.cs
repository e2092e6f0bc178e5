/// <summary>
/// State of an IcGridPath search.
/// </summary>
public enum IcPathStatus
{
    init = 0,
    processing,
    failed,
    OK,
}
