/// <summary>
/// Lists two map kinds with the explicit values 0 and 1.
/// </summary>
public enum Enum_VsMapType
{
    EVT_JinJiChang = 0,
    EVT_LuanZhan = 1,
}
