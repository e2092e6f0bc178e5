/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_l2c_even.
/// </summary>
public enum eStaticL2CTeam
{
    /// <summary>
    /// Members take implicit values from 0 in declaration order, eL2C_BIGBOSS_BAOMING_RET 0 to
    /// eL2C_UPDATE_TITLE_INFO 25, so inserting or reordering members changes the byte value each
    /// one stands for.
    /// </summary>
    eL2C_BIGBOSS_BAOMING_RET,
    eL2C_P_BIGBOSS_ADD_RET,
    eL2C_P_BIGBOSS_REMOVE_RET,
    eL2C_CREATE_BIGBOSS_FRIEND,
    eL2C_BIGBOSS_BEGIN_RET,
    eL2C_BIGBOSS_LOCK_RET,
    eL2C_SEND_LIPIN,
    eL2C_RECE_LIPIN,
    eRetPaiHang,
    eOtherLogin,
    eR2C_QUERY_PLAYER_INFO_RET,
    eL2C_Check_Jifen_Ret,
    eR2C_PvpChengDan_Info_Ret,
    eR2C_All_PvpChengDan_Info_Ret,
    eR2C_PvpBreakIn_Ret,
    eR2C_PvpBreakIn_ErrorRet,
    eR2C_PvpPlayerInfo_Ret,
    eL2C_NOTICE_PLUNDER_LIST_RET,
    eL2C_NOTICE_PLUNDER_INFO_RET,
    eR2C_Recevier_Promot,
    eR2C_Take_Award_A,
    eR2C_PROMOTE_A_EXCEPTION,
    eR2C_PROMOTE_EXCEPTION,
    eR2C_RedEnvelope_Use_CollectCard,
    eR2C_RedEnvelope_Steal_Card,
    eL2C_UPDATE_TITLE_INFO,
}
