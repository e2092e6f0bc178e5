/// <summary>
/// Four grades numbered 0 to 3 in declaration order.
/// </summary>
public enum EZuoJiPingZhi
{
    EZuoJiPingZhi_0 = 0,
    EZuoJiPingZhi_1,
    EZuoJiPingZhi_2,
    EZuoJiPingZhi_3,
}
