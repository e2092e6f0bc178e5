/// <summary>
/// Role creation errors found by the client itself, shown as the "LoginInError_{n}" texts.
/// </summary>
public enum RegRoleResult
{
    REG_ROLE_ERROR_TYPE_INVALID,
    REG_ROLE_ERROR_NAME_TOO_SHORT,
    REG_ROLE_ERROR_NAME_INVALID,
}
