/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_r2c_update_attr.
/// </summary>
public enum eStaticR2CSnapShotType
{
    eS2CSA_UpdarteLevel,
    eS2CSA_UpdateExAttr,
    eS2CSA_UPDATE_PET_ATTR,
    eS2CSA_UPDATE_PET_ATTR_TMP,
    eS2CSA_UPDATE_STATE_ATTR,
    eS2CSA_UPDATE_STAR_NUM,
    eS2CSA_RE_BIRTH_STAR,
    eS2CSA_StrengthTime,
    eS2CSA_UPDATE_NAIJIU,
    eS2CSA_PetExp,
}
