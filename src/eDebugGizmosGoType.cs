/// <summary>
/// Shape of a debug gizmo object; packed into the gizmo id as its last digit.
/// </summary>
public enum eDebugGizmosGoType
{
    sphere = 0,
    cube,
    line,
}
