/// <summary>
/// What a debug gizmo shows. The value is packed into the gizmo id as type * 10, so it stays
/// below 100.
/// </summary>
public enum eDebugGizmosType
{
    general = 0,
    role,
    serverRolePosition,
    clientRolePosition,
    sendRolePosition,
    rolePath,
}
