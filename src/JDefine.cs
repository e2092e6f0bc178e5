/// <summary>
/// Holds a shared constant for equipment suit activation.
/// </summary>
public static class JDefine
{
    //套装激活需要的件数，之后每多一件升一级，最多3级
    public const int EQUIPMENTSUIT_ACTIVETY_NUM = 2;
}
