/// <summary>
/// Equipment parts shown on the model, on the SHOW_ numbers of CRoleDefine (also the EquipNode keys).
/// </summary>
public enum EquipId
{
    EQUIP_HAND_R = CRoleDefine.SHOW_Weapon,
    EQUIP_BODY = CRoleDefine.SHOW_Cloth,
    EQUIP_RIDE = CRoleDefine.SHOW_Ride,
    EQUIP_COUNT = CRoleDefine.SHOW_MAX,
}
