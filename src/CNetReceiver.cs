/*
 * Decodes server replies for the game client. Each public static net_* method takes a command id
 * and a CG_CmdPacket and returns false at once when the packet is null; most then read a leading
 * signed byte as a sub-command and switch on it. Every branch reads fields in the exact order the
 * server wrote them, so adding or dropping one Read shifts every later field of that packet.
 * Results go into shared objects reached through CGameWorld (app, main role, managers) and into UI
 * managers on IcCommonUIManager.Instance, which are null-checked because a panel may be closed.
 * Many branches call WaitClose before testing a result code, so the pending wait ends on failure
 * as well as on success.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 网络协议处理程序类
/// </summary>
class CNetReceiver
{
    /// <summary>
    /// Every handler is static, so this empty constructor sets up nothing and an instance carries
    /// no state.
    /// </summary>
    public CNetReceiver() { }

    /// <summary>
    /// Handles the login server's answer to a login request. Both success codes save preferences,
    /// mark the login connection as logged in and read the role list; the list either enters its
    /// first role or leads to role creation. eLogin_toSceneSvr hands the session over to a scene
    /// server. Every other code closes the login connection and the login wait, then shows a
    /// message chosen by a nested switch.
    /// </summary>
    public static bool net_r2c_login_chat(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        // The result code comes first; which fields follow, and how many, depends entirely on this
        // value.
        sbyte backcmd = pPacket.ReadSByte();
        switch (backcmd)
        {
            // The two success codes share one path and differ only in whether the int and two
            // bytes below are present.
            case (sbyte)eStaticR2CLogin.eLOGIN_OK:
            case (sbyte)eStaticR2CLogin.eLOGIN_OK_NO_FIRST:
                // The login panel may already be gone, so preferences are saved only while it
                // still exists.
                if (IcCommonUIManager.Instance.LoginPanelManage != null)
                {
                    IcCommonUIManager.Instance.LoginPanelManage.SavePlayerPref();
                }

                // OnLogin runs before any further field is read, so the login connection is marked
                // as logged in whatever the role list holds.
                CGameWorld.GetApp().LoginNet.OnLogin();

                // Only eLOGIN_OK carries the int and the two bytes; for eLOGIN_OK_NO_FIRST the
                // role list follows the code byte directly, and skipping these reads keeps the
                // role list at the right offset.
                if (backcmd != (sbyte)eStaticR2CLogin.eLOGIN_OK_NO_FIRST)
                {
                    // The int goes to MapNet.NewPwd and is kept there for the map connection.
                    int pwd = pPacket.ReadInt();
                    CGameWorld.GetApp().MapNet.NewPwd = pwd;

                    // bMark is read to move past its byte; the byte after it becomes the app's
                    // GMPower.
                    sbyte bMark = pPacket.ReadSByte();
                    CGameWorld.GetApp().GMPower = pPacket.ReadSByte();
                }

                // The reply ends with the role list. A first role id of 0 or less means the account
                // has no role yet, so the client goes to role creation.
                CGameWorld.GetGameHandler().ReadAllRoleInfo(pPacket);
                // GetLoginRoleInfo fills this list from what ReadAllRoleInfo just parsed; reading
                // element 0 needs the list to hold at least one entry.
                List<IcLoginRoleInfo> roleList = new List<IcLoginRoleInfo>();
                CGameWorld.GetGameHandler().GetLoginRoleInfo(roleList);
                long nRoleId = roleList[0].m_iDataId;
                if (nRoleId > 0)
                {
                    // Index 0 selects the first role in the list just read.
                    CGameWorld.GetGameHandler().SelectRole(0);
                }
                else
                {
                    // On the role-creation path the login wait is closed here, and NextGameStatus,
                    // not the current status, is set to EGameStatusCreateRole.
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLogin);
                    CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusCreateRole;
					// The saved user name, when the key exists, becomes the label of the
					// onRegister SDK event; with no saved key the label is an empty string.
					string logMsg3 = string.Empty;
					bool hasUserName3 = PlayerPrefs.HasKey("userName");
					if(hasUserName3)
					{
						logMsg3 = PlayerPrefs.GetString("userName");
						
					}
                    CGameWorld.GetSDKManager().TalkingDataEvent("onRegister", logMsg3);

                }
                break;
            // Moves the session to a scene server. The fields are a host string, a port short and
            // a data id int, in that order.
            case (sbyte)eStaticR2CLogin.eLogin_toSceneSvr:
                string sceneSrvrIp = pPacket.ReadString();
                // The host read from the packet is replaced by the app's ServerIp, so the
                // connection goes to ServerIp on the port from the reply. The string read is still
                // needed to reach the port and data id that follow it.
                sceneSrvrIp = CGameWorld.GetApp().ServerIp;
                short nPort = pPacket.ReadShort();

                int nDataId = pPacket.ReadInt();
                // DataId is stored on MapNet before ConnectSceneServer runs, so it is already in
                // place when the scene connection starts.
                CGameWorld.GetApp().MapNet.DataId = nDataId;
                CGameWorld.GetApp().ConnectSceneServer(sceneSrvrIp, nPort);
                break;
            default:
                // Any code other than the three above lands here: the login connection and its
                // wait close first, then the inner switch picks the message. Codes with no inner
                // case are only logged.
                CGameWorld.GetApp().LoginNet.OnClose();
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLogin);
                switch (backcmd)
                {
                    case (sbyte)eStaticR2CLogin.eError_Login_Name:
                        IcMessageQueue.PushMessage(Language.Get("error_login_name"));
                        break;
                    case (sbyte)eStaticR2CLogin.eError_Create_UserName:
                        IcMessageQueue.PushMessage(Language.Get("error_login_create_user"));
                        break;
                    case (sbyte)eStaticR2CLogin.eError_Login_Disable:
                        IcMessageQueue.PushMessage(Language.Get("error_login_user"));
                        break;
                    case (sbyte)eStaticR2CLogin.eError_Login_Pwd:
                        IcMessageQueue.PushMessage(Language.Get("error_login_pwd"));
                        break;
                    case (sbyte)eStaticR2CLogin.eError_UserHasExist:
                        IcMessageQueue.PushMessage(Language.Get("error_user_have"));
                        break;
                    case (sbyte)eStaticR2CLogin.eError_ClientVer:
                        IcMessageQueue.PushMessage(Language.Get("error_game_ver"));
                        // A client version mismatch shows its message and then calls NewBundle on
                        // the app.
                        CGameWorld.GetApp().NewBundle();
                        break;
                    case (sbyte)eStaticR2CLogin.eError_Login_KickNull:
                        // The kick notice opens a dialog only while the game is in
                        // EGameStatusLoading; its button runs ClickLoginAgain. In any other state
                        // nothing is shown.
                        if (CGameWorld.GetApp().CurrentGameStatus == EGameStatusType.EGameStatusLoading)
                        {
                            IcMessageBox.ShowMessage(Language.Get("error_login_again"), ClickLoginAgain);
                        }
                        break;
                    // The quota-full and queue-time codes show nothing; the connection and wait
                    // were already closed before this switch.
                    case (sbyte)eStaticR2CLogin.eError_LoginQuota_Full:
                        break;
                    case (sbyte)eStaticR2CLogin.eError_LoginQueueTime:
                        break;
                    case (sbyte)eStaticR2CLogin.eLOGIN_REPEAT:
                        IcMessageQueue.PushMessage(Language.Get("Text_ZhangHaoIsNotPermit"));
                        break;
                    default:
                        IcLog.LogError(string.Format("Unhandled r2c_login_chat cmd = {0}", backcmd));
                        break;
                }
                break;
        }
        // true is returned for every non-null packet, including codes that were only logged.
        return true;
    }

    /// <summary>
    /// Callback with the params object[] shape that IcMessageBox buttons take; it quits the Unity
    /// application and ignores its arguments.
    /// </summary>
    private static void ApplicationQuit(params object[] ps)
    {
        Application.Quit();
    }

    /// <summary>
    /// Button callback for the kick dialog above; it asks the login connection to log in again and
    /// ignores its arguments.
    /// </summary>
    private static void ClickLoginAgain(params object[] args)
    {
        CGameWorld.GetApp().LoginNet.LoginAgain();
    }

    /// <summary>
    /// Handles role-management replies from the login server: a deleted role, a created role, and
    /// the create and role-id errors. Create results close the create wait before anything is
    /// parsed; the error codes also close the login wait.
    /// </summary>
    public static bool net_l2c_login_server(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        sbyte back = pPacket.ReadSByte();

        switch (back)
        {
            case (sbyte)eStaticL2CLoginserver.eL2C_RetDeleteRole:
                // DeletePlayerRole parses the rest of the packet; the role-select panel is
                // refreshed only when that parse reports success and the panel is open.
                if (CGameWorld.GetGameHandler().DeletePlayerRole(pPacket))
                {
                    IcRoleSelected pRoleSelectedManage = IcCommonUIManager.Instance.RoleSelectedManage;
                    if (pRoleSelectedManage != null)
                    {
                        pRoleSelectedManage.Refresh();
                    }
                }
                // LoginAgain runs after every delete reply, whether or not DeletePlayerRole
                // succeeded.
                CGameWorld.GetGameHandler().LoginAgain();
                break;
            case (sbyte)eStaticL2CLoginserver.eL2C_RetCreateRole:
                // The create wait closes before parsing, so it ends even when AddPlayerRole fails.
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeCreate);
                byte slot;
                // AddPlayerRole reads the new role and returns its slot through the out parameter;
                // slot is used only when the call returns true.
                if (CGameWorld.GetGameHandler().AddPlayerRole(pPacket, out slot))
                {
                    // The new role enters from the slot that the reply gave it.
                    CGameWorld.GetGameHandler().SelectRole(slot);
                }
				// The onCreateRole SDK event is sent after every create reply, whether or not the
				// role was added, with the name held in IcCreateRoleUI.roleName.
				CGameWorld.GetSDKManager().TalkingDataEvent("onCreateRole", IcCreateRoleUI.roleName);
                break;
            case (sbyte)eStaticL2CLoginserver.eError_CreateRole_NO_NAME:
            case (sbyte)eStaticL2CLoginserver.eError_CreateRole_NAME_REPEAT:
            case (sbyte)eStaticL2CLoginserver.eError_CreateRole_ProhibitForWord:
            case (sbyte)eStaticL2CLoginserver.eError_CreateRole_ProhibitForAccount:
            case (sbyte)eStaticL2CLoginserver.eError_CreateRole_ProhibitForProfession:
            case (sbyte)eStaticL2CLoginserver.eError_CreateRole_ServerPlayerCounts:
            case (sbyte)eStaticL2CLoginserver.eError_PlayerRoleIdError:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeCreate);
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLogin);
                // eError_PlayerRoleIdError closes both waits and shows nothing. The other codes
                // show a localized text whose key is LoginInError_ followed by the numeric code,
                // so a code of 5 looks up LoginInError_5.
                if (back != (sbyte)eStaticL2CLoginserver.eError_PlayerRoleIdError)
                {
                    IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", back)));
                }
                break;
            default:
                IcLog.LogError(string.Format("Unhandled l2c_login_server cmd = {0}", back));
                break;
        }
        return true;
    }

    /// <summary>
    /// Handles the scene server's login result and related notices. eLOGIN_OK reads the main role's
    /// init data; on a first login it sets the play status, enters a map and reports to the SDK,
    /// while on a reconnect it only calls MapNet.OnLogin and checks for lost payment orders.
    /// eLogin_ReplaceServant decides from the map to leave and the reconnect flag whether to leave
    /// a dungeon, reset the main city or change map, and then sets m_bReconnect.
    /// </summary>
    public static bool net_r2c_login_ret(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        sbyte backcmd = pPacket.ReadSByte();
        switch (backcmd)
        {
            case (sbyte)eStaticR2CLogin.eLOGIN_OK:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLogin);

                // Any message box still open is closed once this login succeeds.
                IcMessageBox.CloseMessageBox();

                // Here bMark is a short, read before the main role data; it chooses the map below
                // on a first login.
                int bMark = pPacket.ReadShort();

                // A failed ReadMainRoleInitInfo is only logged; the rest of the login flow still
                // runs.
                bool bRet = CGameWorld.MainRole().ReadMainRoleInitInfo(pPacket);
                if (!bRet)
                {
                    IcLog.LogError("LOGIN_IN_OK, ReadInitInfo failed");
                }

                // m_bReconnect is set true by the eLogin_ReplaceServant case of this method, so an
                // eLOGIN_OK that comes after one is taken as a reconnect.
                if (CGameWorld.GetApp().m_bReconnect)
                {
                    CGameWorld.GetApp().MapNet.OnLogin();

                    // 重新连上服务器,检查是否有漏单
                    if (IOSIAPCallback.Instance)
                    {
                        // PayLostOrder runs only on the reconnect path and only when the iOS
                        // purchase callback object is present.
                        IOSIAPCallback.Instance.PayLostOrder();
                    }
                }
                else
                {
                    // On a first login NextGameStatus is set before OnLogin and before the map
                    // change are requested.
                    CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusPlay;
                    CGameWorld.GetApp().MapNet.OnLogin();
                    // A non-zero bMark sends the role to map server 2001; zero enters the map id
                    // stored on the main role by the init read above.
                    if (bMark != 0)
                    {
                        CGameWorld.GetSceneManager().ChangeToMapServer(2001);
                    }
                    else
                    {
                        CGameWorld.GetSceneManager().ChangeToMap(CGameWorld.MainRole().m_iMapId);
                    }

                    // The enterServer SDK submit, the user-data gathering and the onLogin event
                    // happen only on a first login, never on reconnect.
                    CGameWorld.GetSDKManager().SubmitDate("enterServer");
                    CGameWorld.GetApp().GatherUserDataEnterGame();
					string logMsg3 = string.Empty;
					bool hasUserName3 = PlayerPrefs.HasKey("userName");
					if(hasUserName3)
					{
						logMsg3 = PlayerPrefs.GetString("userName");
						
					}
                    CGameWorld.GetSDKManager().TalkingDataEvent("onLogin", logMsg3);

                }
                // DuanXianReLogin runs on both the first-login and reconnect paths of eLOGIN_OK.
                CGameWorld.GetSDKManager().DuanXianReLogin();
                break;
            case (sbyte)eStaticR2CLogin.eLogin_ReplaceServant:
                // The flag is set true first and cleared below only in the cases that keep the
                // role where it is.
                CGameWorld.GetGameHandler().m_bReplaceServant = true;
                // Two shorts follow: the target map id, then the map to leave, where 0 means there
                // is no map to leave.
                int mapid = pPacket.ReadShort();
                int leaveMapId = pPacket.ReadShort();
                CBaseMap pMap = CGameWorld.GetMap();
                // With a map to leave: a reconnect while the current map already has that id keeps
                // the role in place and clears the flag; any other state sends a dungeon leave.
                if (leaveMapId != 0)
                {
                    if (CGameWorld.GetApp().m_bReconnect && pMap != null && pMap.m_iId == leaveMapId)
                    {
                        CGameWorld.GetGameHandler().m_bReplaceServant = false;
                    }
                    else
                    {
                        CGameWorld.GetSceneManager().SendDungeonLeave();
                    }
                }
                else if (pMap != null && CGameWorld.GetApp().m_bReconnect)
                {
                    // Reached with no map to leave, on a reconnect with a loaded map. A main city
                    // map and the UI are cleared for the reconnect; a map that is neither main
                    // city nor Lou is changed to mapid; a Lou map is left alone.
                    CGameWorld.GetGameHandler().m_bReplaceServant = false;
                    if (pMap.IsMainCityMap())
                    {
                        pMap.ClearMapForReconnect();
                        IcCommonUIManager.Instance.ClearUIForReconnect();
                    }
                    else if (!pMap.IsLouMap())
                    {
                        CGameWorld.GetSceneManager().ChangeToMap(mapid, true, false);
                    }
                }
                // Set after every eLogin_ReplaceServant, so later eLOGIN_OK packets on this client
                // take the reconnect path.
                CGameWorld.GetApp().m_bReconnect = true;
                break;
            case (sbyte)eStaticR2CLogin.eUnbinding_ReplaceServant:
                // No fields are read here; the flag is set and the equip and make-item panels are
                // refreshed when open.
                CGameWorld.GetGameHandler().m_bReplaceServant = true;
                if (IcCommonUIManager.Instance.HeroEquipManage != null)
                {
                    IcCommonUIManager.Instance.HeroEquipManage.ShowBackItem(0, false);
                }
                if (IcCommonUIManager.Instance.MakeItemManage != null)
                {
                    IcCommonUIManager.Instance.MakeItemManage.UpdateMakeItem();
                }
                break;
            case (sbyte)eStaticR2CLogin.eLOGIN_REPEAT:
                IcMessageQueue.PushMessage(Language.Get("Text_ZhangHaoIsNotPermit"));
                break;
            default:
                IcLog.LogError(string.Format("Unhandled r2c_login_ret cmd = {0}", backcmd));
                break;
        }
        return true;
    }

    /// <summary>
    /// Rejects a null packet and otherwise returns true without reading anything.
    /// </summary>
    public static bool net_r2c_chat(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Applies attribute updates to the main role or one of its servants, chosen by the first byte.
    /// Servant cases read a data id first and skip the rest of their fields when no servant
    /// matches. The star cases rebuild or extend the main role's star list and recheck chapter
    /// boxes; unknown sub-commands fall to the default and are ignored without a log.
    /// </summary>
    public static bool net_r2c_update_attr(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        // The sub-command is widened to int so it matches the int-cast enum cases.
        int bMark = pPacket.ReadSByte();
        switch (bMark)
        {
            case (int)eStaticR2CSnapShotType.eS2CSA_UpdarteLevel:
                {
                    IcPlayer role = CGameWorld.MainRole();
                    // Five fields of mixed width go to fixed attribute slots 14, 22, 23, 24 and 25
                    // in this order: int, short, int, sbyte, short.
                    role.SetAttr(14, pPacket.ReadInt());
                    role.SetAttr(22, pPacket.ReadShort());
                    role.SetAttr(23, pPacket.ReadInt());
                    role.SetAttr(24, pPacket.ReadSByte());
                    role.SetAttr(25, pPacket.ReadShort());
                }
                break;
            case (int)eStaticR2CSnapShotType.eS2CSA_UpdateExAttr:
                {
                    IcPlayer role = CGameWorld.MainRole();

                    // One int for every attribute index from 0 to eOA_Max minus one, so the server
                    // must send exactly eOA_Max ints here.
                    for (int i = 0; i < (int)eObjectAttr.eOA_Max; ++i)
                    {
                        role.SetSaveAttr(i, pPacket.ReadInt());
                    }
                }
                break;					
            case (int)eStaticR2CSnapShotType.eS2CSA_UPDATE_PET_ATTR:
                {
                    int nDataId = pPacket.ReadInt();

                    IcRole role = CGameWorld.MainRole().GetServantByDataId(nDataId);
                    if (role != null)
                    {
                        // A type byte then an int value; the type byte is the attribute slot that
                        // SetAttr writes.
                        int nType = pPacket.ReadSByte();
                        role.SetAttr(nType, pPacket.ReadInt());

                        // A change to eOD_HeadId or eOD_MingKeEffect makes the servant recount its
                        // attributes. When it is attached to a hoster (m_pHoster set and
                        // m_iHelpIndex of 0 or more) it is detached before CountAttr and attached
                        // again after it, so the recount happens while it is detached.
                        if (nType == (int)eObjectAttr.eOD_HeadId ||
                             nType == (int)eObjectAttr.eOD_MingKeEffect)
                        {
                            if (role.m_pHoster != null && role.m_iHelpIndex >= 0)
                            {
                                role.m_pHoster.AttachOrDetachServant(false, role);
                                role.CountAttr();
                                role.m_pHoster.AttachOrDetachServant(true, role);
                            }
                            else
                            {
                                role.CountAttr();
                            }
                        }
                    }
                }
                break;
            case (int)eStaticR2CSnapShotType.eS2CSA_UPDATE_PET_ATTR_TMP:
                {
                    int nDataId = pPacket.ReadInt();

                    IcRole role = CGameWorld.MainRole().GetServantByDataId(nDataId);
                    if (role != null)
                    {
                        int nType = pPacket.ReadSByte();
                        // Same layout as eS2CSA_UPDATE_PET_ATTR, but the value goes through
                        // SetTmpAttr and no recount follows.
                        role.SetTmpAttr(nType, pPacket.ReadInt());
                    }
                }
                break;
            case (int)eStaticR2CSnapShotType.eS2CSA_UPDATE_STATE_ATTR:
                {
                    int nDataId = pPacket.ReadInt();

                    // Unlike the two cases above, this one finds the servant with GetServant
                    // rather than GetServantByDataId.
                    IcRole role = CGameWorld.MainRole().GetServant(nDataId);
                    if (role != null)
                    {
                        int nType = pPacket.ReadSByte();
                        role.SetAttr(nType, pPacket.ReadInt());
                    }
                }
                break;
            case (int)eStaticR2CSnapShotType.eS2CSA_UPDATE_STAR_NUM:
                {
                    int Guan_mapid = 0;
                    int star = 0;
                    int flag = 0;

                    // A whole star list: a short count, then per entry a map id short, a star byte
                    // and a flag byte. The old list is cleared first, so entries missing from the
                    // packet are dropped; a count of 0 leaves the list empty.
                    int length = pPacket.ReadShort();
                    IcPlayer role = CGameWorld.MainRole();
                    role.ClearGuanInfo();

                    for (int i = 0; i < length; i++)
                    {
                        Guan_mapid = pPacket.ReadShort();
                        star = pPacket.ReadSByte();
                        flag = pPacket.ReadSByte();

                        role.AddGuanKaStar(Guan_mapid, star, flag);
                    }

                    // Chapter boxes are rechecked once, after every entry has been added.
                    role.CleckChapterBox();
                }
                break;
            case (int)eStaticR2CSnapShotType.eS2CSA_RE_BIRTH_STAR:
                {
                    // Adds a single entry without clearing the list, then rechecks chapter boxes.
                    int guandi = pPacket.ReadShort();
                    int star = pPacket.ReadSByte();
                    int flag = pPacket.ReadSByte();

                    IcPlayer role = CGameWorld.MainRole();

                    role.AddGuanKaStar(guandi, star, flag);
                    role.CleckChapterBox();
                }
                break;
            case (int)eStaticR2CSnapShotType.eS2CSA_StrengthTime:
                {
                    // The make panel reads this packet itself; when the panel is closed the packet
                    // is left unread.
                    if (null != IcCommonUIManager.Instance.MakePanelManage)
                    {
                        IcCommonUIManager.Instance.MakePanelManage.ReturnAdvance(pPacket);
                    }
                }
                break;
            case (int)eStaticR2CSnapShotType.eS2CSA_UPDATE_NAIJIU:
                {
                    // All three fields are read before the servant lookup, so they are consumed
                    // even when the servant is missing.
                    int petId = pPacket.ReadInt();
                    int attrType = pPacket.ReadSByte();
                    int hp = pPacket.ReadInt();
                    IcRole role = CGameWorld.MainRole().GetServantByDataId(petId);
                    if (role != null)
                    {
                        role.SetAttr(attrType, hp);
                    }
                }
                break;
            case (int)eStaticR2CSnapShotType.eS2CSA_PetExp:
                {
                    int petId = pPacket.ReadInt();
                    int exp = pPacket.ReadInt();
                    // The stored experience is set to the absolute exp value; Addexp is used only
                    // for the on-screen gain.
                    int Addexp = pPacket.ReadInt();

                    IcRole role = CGameWorld.MainRole().GetServantByDataId(petId);
                    if (role != null)
                    {
                        role.SetAttr((int)eObjectAttr.eOD_Exp, exp);
                        IcCommonUIManager.Instance.ShowExpAdd(Addexp, role.GetName());
                    }
                }
                break;
            default:
                break;
        }

        return true;
    }

    /// <summary>
    /// Updates item containers of the main role. The first byte names the container: debris and
    /// gems are handed to their managers, and every other container reads a second command byte.
    /// That command chooses between full-list updates via the container's ReadUpdate, single-item
    /// updates for a servant or a container, and results for strengthening, polishing, MingKe,
    /// count changes and item use.
    /// </summary>
    public static bool net_r2c_update_item(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        // The container byte is widened to int so it can be compared with the int-cast
        // EItemContainer values.
        int Type = pPacket.ReadSByte();
        if (Type == (int)EItemContainer.EIC_DEBRIS)
        {
            return CGameWorld.GetDebrisManage().ReceAllDebris(pPacket);
        }
        if (Type == (int)EItemContainer.EIC_GEMS)
        {
            // Gems carry their own command byte, read here before the gems manager takes the rest.
            int cmdId = pPacket.ReadSByte();
            return CGameWorld.GetGemsManage().ReceAllGems(cmdId, pPacket);
        }
        // For every other container a command byte follows, and Type is later cast back to
        // EItemContainer to find the container.
        int Cmd = pPacket.ReadSByte();
        switch (Cmd)
        {
            case (int)eStaticR2CItem.er2c_item_all:
            case (int)eStaticR2CItem.er2c_item_update_all_end:
                {
                    CIsContainer container = CGameWorld.MainRole().GetItemContainer((EItemContainer)Type);
                    if (container != null)
                    {
                        // A failed ReadUpdate makes the whole handler return false; a missing
                        // container is skipped and the handler returns true.
                        if (!container.ReadUpdate(Cmd, pPacket))
                        {
                            return false;
                        }
                    }
                }
                break;
            case (int)eStaticR2CItem.er2c_item_update_one:
                {
                    int petId = pPacket.ReadInt();
                    // A positive pet id means the item is equipped on that servant; 0 or less
                    // means the update is for the container named by Type.
                    if (petId > 0)
                    {
                        IcRole role = CGameWorld.MainRole().GetServantByDataId(petId);
                        if (role != null)
                        {
                            int itemId = pPacket.ReadInt();

                            // 共用
                            CIsObject equip = role.GetEquipBox().FindPetItemById(itemId);
                            if (equip != null)
                            {
                                // The equip is detached from the servant, its data cleared and
                                // read again from the packet, then attached again, so the attach
                                // works with the new data only.
                                role.PetDetachItem(equip);

                                equip.QueryData().Clear();
                                equip.ReadDataInfo(pPacket, 0);

                                role.PetAttachItem(equip);
                            }
                        }
                    }
                    else
                    {
                        CIsContainer container = CGameWorld.MainRole().GetItemContainer((EItemContainer)Type);
                        if (container != null)
                        {
                            if (!container.ReadUpdate(Cmd, pPacket))
                            {
                                return false;
                            }
                        }
                    }
                }
                break;
            case (int)eStaticR2CItem.er2c_item_intensify_equip:
                {
                    // Fields: item data id int, owner role id int, strengthen count byte, then a
                    // trailing byte read further down.
                    int nDataId = pPacket.ReadInt();
                    int nRoleId = pPacket.ReadInt();
                    sbyte count = pPacket.ReadSByte();
                    // A count below 1 shows the failure text and returns before the trailing byte
                    // is read.
                    if (count < 1)
                    {
                        IcMessageQueue.PushMessage(Language.Get("TextStrengthItemFail"));
                        return true;
                    }
                    CIsObject equip = null;
                    IcRole role = null;
                    // An owner id below 1 means the item is in the main role's backpack and role
                    // stays null; otherwise it is searched in that servant's equip box.
                    if (nRoleId < 1)
                    {
                        // 0身上
                        equip = CGameWorld.MainRole().GetBackPack().QueryItemId(nDataId);
                    }
                    else
                    {
                        // 英雄身上
                        role = CGameWorld.MainRole().GetServantByDataId(nRoleId);
                        if (role != null)
                        {
                            equip = role.GetEquipBox().FindPetItemById(nDataId);
                        }
                    }
                    if (equip != null)
                    {
                        // QianghuaItem gets the servant, or null for a backpack item; the make
                        // panel is then refreshed with the same count.
                        equip.QianghuaItem(count, role);

                        if (null != IcCommonUIManager.Instance.MakePanelManage)
                        {
                            IcCommonUIManager.Instance.MakePanelManage.UpdateStrength(equip, count);
                        }
                    }

                    // The trailing byte is read even when the item was not found. A positive value
                    // is shown next to count in one message, so a count of 3 and a value of 2 fill
                    // FormatStrengthRet with 3 and 2.
                    sbyte strengthNum = pPacket.ReadSByte();
                    if (strengthNum > 0)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatStrengthRet"), count, strengthNum));
                    }
                }
                break;
            case (int)eStaticR2CItem.er2c_item_update_polished:
                {
                    if (null != IcCommonUIManager.Instance.MakePanelManage)
                    {
                        IcCommonUIManager.Instance.MakePanelManage.UpdatePolished(pPacket);
                    }
                }
                break;
            case (int)eStaticR2CItem.er2c_item_update_mingke_ret:
                {
                    if (null != IcCommonUIManager.Instance.MakePanelManage)
                    {
                        IcCommonUIManager.Instance.MakePanelManage.UpdateMingKe(pPacket);
                    }
                }
                break;
            case (int)eStaticR2CItem.er2c_item_remove_info:
                {
                    CIsContainer container = CGameWorld.MainRole().GetItemContainer((EItemContainer)Type);
                    if (container != null)
                    {
                        int nDataId = pPacket.ReadInt();
                        CIsObject item = container.QueryItemId(nDataId);
                        short useCnt = pPacket.ReadShort();
                    }
                }
                break;
            case (int)eStaticR2CItem.eR2C_ITEM_UPDATE_NUM:
                {
                    CIsContainer container = CGameWorld.MainRole().GetItemContainer((EItemContainer)Type);
                    if (container != null)
                    {
                        int nDataId = pPacket.ReadInt();
                        CIsObject item = container.QueryItemId(nDataId);
                        // Both the item and its data must exist; otherwise the count short is not
                        // read at all.
                        if (item != null && item.QueryData() != null)
                        {
                            int oldCount = item.QueryData().GetAttr((int)eObjectAttr.eOA_Count);
                            short useCnt = pPacket.ReadShort();

                            // The new count replaces the old one and the shown change is their
                            // difference: an old count of 10 and a new one of 7 shows -3.
                            item.QueryData().SetAttr((int)eObjectAttr.eOA_Count, useCnt);
                            // 获得金钱，军令...提示
                            IcCommonUIManager.Instance.ShowItemNumChange(item, useCnt - oldCount);

                            if (null != IcCommonUIManager.Instance.HeroEquipManage)
                            {
                                IcCommonUIManager.Instance.HeroEquipManage.RefreshItemBackNum(item);
                            }
                        }
                    }
                }
                break;
            case (int)eStaticR2CItem.er2c_eitem_use_ret:
                {
                    // The use-item wait closes first; the reply then carries the item type id and
                    // the number used, both shorts.
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUseItem);
                    int typeId = pPacket.ReadShort();
                    int itemCnt = pPacket.ReadShort();
                    CIsItem itemTemplate = CGameWorld.GetItemManager().Search(typeId);
                    if (itemTemplate != null)
                    {
                        if (null != IcCommonUIManager.Instance.HeroEquipManage)
                        {
                            IcCommonUIManager.Instance.HeroEquipManage.RefreshItemBackNum(null);
                        }
                        // The amount in the message is the template's m_iVNum0 times the used
                        // count, so 50 per item with 3 used shows 150.
                        int vNum0 = itemTemplate.m_iVNum0 * itemCnt;
                        string useMsg = string.Empty;
                        switch (itemTemplate.m_eType)
                        {
                            case EIsType.EIS_USE_EXP:
                                // EIS_USE_EXP builds no text; it refreshes the special-item panel
                                // when one is found, and the empty useMsg is still pushed below.
                                if (null != IcCommonUIManager.Instance.GetComponentInChildren<IcSpecialItemUseUI>())
                                {
                                    IcCommonUIManager.Instance.GetComponentInChildren<IcSpecialItemUseUI>().UpdateServantExp();
                                }
                                break;
                            case EIsType.EIS_USE_TILI:
                                useMsg = string.Format(Language.Get("AddTiLi"), vNum0);
                                break;
                            case EIsType.EIS_USE_VIP_MONEY:
                                useMsg = string.Format(Language.Get("AddVipMoney"), vNum0);
                                break;
                            case EIsType.EIS_USE_SKILL_POINT:
                                useMsg = string.Format(Language.Get("AddSkillPoint"), vNum0);
                                break;
                            case EIsType.EIS_USE_GUILD_GONGXIAN:
                                useMsg = string.Format(Language.Get("AddGuildGongXian"), vNum0);
                                break;
                            case EIsType.EIS_USE_SHENGWANG:
                                useMsg = string.Format(Language.Get("AddShengWang"), vNum0);
                                break;
                            case EIsType.EIS_USE_NAILI:
                                useMsg = string.Format(Language.Get("AddNaiLi"), vNum0);
                                break;
                            case EIsType.EIS_USE_RONGYU:
                                useMsg = string.Format(Language.Get("AddRongYu"), vNum0);
                                break;
                            case EIsType.EIS_USE_FENGMOSHI:
                                useMsg = string.Format(Language.Get("AddFengMoShi"), vNum0);
                                break;
                            // Any other item type returns false, before the message push and the
                            // AddSelectionUI refresh.
                            default:
                                return false;
                        }
                        IcMessageQueue.PushMessage(useMsg);
                    }

                    // Runs whether or not the item template was found.
                    IcCommonUIManager.Instance.AddSelectionUI.RefreshInfo();
                }
                break;
            default:
                IcLog.LogError(string.Format("Unhandled r2c_update_item cmd = {0}", Cmd));
                break;
        }
        return true;
    }

    /// <summary>
    /// Applies task state sent by the server to the task manager. The full-list case clears all
    /// tasks and then reads the mask, the task list and the daily tasks; the other cases update one
    /// task's count, the daily tasks or the online-gift timing.
    /// </summary>
    public static bool net_r2c_update_task(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        // Only the er2c_task_notify_give_up case reads past this byte among the three notify
        // cases.
        int Cmd = pPacket.ReadSByte();
        switch (Cmd)
        {
            case (int)eStaticR2CTask.er2c_task_notify_give_up:
                {
                    //告诉客户端已经不能领取
                    short taskId = pPacket.ReadShort();
                }
                break;
            case (int)eStaticR2CTask.er2c_task_notify_have:
                {
                    //告诉客户端必须领取
                }
                break;
            case (int)eStaticR2CTask.er2c_task_notify_have_over_time:
                {
                    //时间限制
                }
                break;
            case (int)eStaticR2CTask.er2c_task_all:
                {
                    // Clearing first makes the task list a copy of this packet; the three reads
                    // below must stay in this order to match the packet layout.
                    CGameWorld.GetTaskManager().ClearAllTask();
                    CGameWorld.GetTaskManager().ReadTaskMask(pPacket);
                    CGameWorld.GetTaskManager().UpdateTaskFromServer(pPacket);
                    CGameWorld.GetTaskManager().ReadDailyTask(pPacket);
                }
                break;
            case (int)eStaticR2CTask.er2c_task_num:
                {
                    short taskId = pPacket.ReadShort();
                    CGameWorld.GetTaskManager().UpdateTaskNum(taskId);
                }
                break;
            case (int)eStaticR2CTask.er2c_task_ret_normal_task:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUpdateDailyTask);
                    // Daily task data follows only when the code is Msg_OK; any other code is
                    // shown and the rest stays unread.
                    EToClientMsg msgCode = (EToClientMsg)pPacket.ReadSByte();
                    if (msgCode != EToClientMsg.Msg_OK)
                    {
                        Language.ShowToClientMsg(msgCode);
                    }
                    else
                    {
                        //刷新日常奖励
                        CGameWorld.GetTaskManager().ReadDailyTask(pPacket);
                    }
                }
                break;
            case (int)eStaticR2CTask.eR2C_TASK_DAILY_AUTO_ADD:
                {
                    //reset 日常任务
                    CGameWorld.GetTaskManager().ResetDailyTask();
                }
                break;
            // The int and byte are stored in static fields of IcOpActivityData, which the
            // eR2C_ONLINEGIFT case of net_r2c_even reads and replaces when a gift is claimed.
            case (int)eStaticR2CTask.eR2C_TASK_LOGIN_TIME:
                {
                    //在线领取相对时间
                    IcOpActivityData.onlineGiftGetTime = pPacket.ReadInt();
                    //已领取计数(-1时,初始化奖励)
                    IcOpActivityData.onlineGiftIndex = pPacket.ReadSByte();
                }
                break;
            default:
                IcLog.LogError(string.Format("Unhandled r2c_update_task cmd = {0}", Cmd));
                break;
        }
        return true;
    }


    /// <summary>
    /// Handles only the purchase check result, which closes the SDK pay wait and gives the packet
    /// to AndroidSDKHandle; other sub-commands are ignored without a log.
    /// </summary>
    public static bool net_r2c_city_even(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        sbyte back = pPacket.ReadSByte();
        switch (back)
        {
            // The pay wait closes before the check result is parsed.
            case (sbyte)eStaticR2CCityEven.eR2C_PURCHASECHECK: //android check result
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeSDKPay);
                AndroidSDKHandle.purchaseCheckResult(pPacket);
                break;
        }
        return true;
    }

    /// <summary>
    /// Dispatches general game events: the end of the login sequence, server time, saved values,
    /// lottery results, messages, activity gift claims, red envelope events, charge gifts, renames
    /// and titles. Most cases pass the packet to one manager. The gift-claim cases share one
    /// pattern: a status byte, where only 1 means claimed, then a panel update, the wait closing
    /// and an award popup filled from an item-manager table.
    /// </summary>
    public static bool net_r2c_even(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        sbyte back = pPacket.ReadSByte();
        switch (back)
        {

            case (sbyte)eStaticR2CEven.eR2C_TEAMFIGHTEND:
                CGameWorld.GetSceneManager().TeamFightEnd(pPacket);
                break;
            case (sbyte)eStaticR2CEven.eR2C_LOOK_PlAYER:
                CGameWorld.GetLookPlayerData().LoadData(pPacket);
                break;
            case (sbyte)eStaticR2CEven.eR2C_UP_LINE_HP:
                CGameWorld.MainRole().UpLineHp(pPacket);
                break;
            case (sbyte)eStaticR2CEven.eR2C_LOGIN_INIT:
                // LoginAllOk is set before the city UI, guide, SDK and guild steps that follow.
                CGameWorld.GetApp().LoginAllOk = true;
                
                
                if (IcCommonUIManager.Instance.GetCityUIManager() != null)
                {
                    IcCommonUIManager.Instance.GetCityUIManager().OnCityUiEnable();
                }
                if (IcCommonUIManager.Instance.CityHandUIManage != null)
                {
                    IcCommonUIManager.Instance.CityHandUIManage.OnCityHandleEnable();
                    IcCommonUIManager.Instance.CityHandUIManage.SetStrengthTip();
                }			

                // The guide object is activated before SetGuildId is called on it.
                if (IcNewGuideManagerUI.Instance != null)
                {
                    IcNewGuideManagerUI.Instance.gameObject.SetActive(true);
                    IcNewGuideManagerUI.Instance.SetGuildId();
                }


                if (CGameWorld.GetSDKManager() != null)
                {
                	CGameWorld.GetSDKManager().SendTMLoginMsg();
                }
                // The level at this point is stored in UI data and BLvlUp is cleared, so the UI
                // data starts from the current level with no level-up pending.
                CGameWorld.GetUIDataManager().CurrentLvl = CGameWorld.MainRole().GetLevel();
                CGameWorld.GetUIDataManager().BLvlUp = false;
                if (CGameWorld.MainRole() != null)
                {
                    int currentLvl = CGameWorld.MainRole().GetLevel();
                    CGameWorld.GetRoleManager().SetInitButtonGuide(currentLvl);
                }

                // Guild data is requested only when the main role's guild id is above 0; the four
                // requests go out one after another.
                if (CGameWorld.MainRole().m_iGuildId > 0)
                {                    
                    // 查看我的仙盟，更新军令值。
                    CGameWorld.GetGuildDataManage().LookMyGuild();

                    CGameWorld.GetGuildDataManage().SendShowAllMecenary();

                    CGameWorld.GetGuildDataManage().LookAllMember();

                    CGameWorld.GetGuildDataManage().LookXinYangCityInfo();

                }
                break;
            case (sbyte)eStaticR2CEven.eR2C_ServerTime:
                // serverTime is kept on the app as an int; the guild local-time case later
                // subtracts it from a target time.
                CGameWorld.GetApp().serverTime = pPacket.ReadInt();
                break;
            case (sbyte)eStaticR2CEven.eR2C_SAVE_VALUE:
                CGameWorld.MainRole().ReadValue(pPacket);
                break;
            case (sbyte)eStaticR2CEven.eR2C_CLEAR_VALUE:
                CGameWorld.MainRole().ReadClearValue(pPacket);
                break;
            case (sbyte)eStaticR2CEven.eR2C_CLEAR_SERVANT_DATE:
                CGameWorld.MainRole().ClearAllServantDayState();
                break;
            case (sbyte)eStaticR2CEven.eR2C_UPDATE_SAVE_VALUE:
                CGameWorld.MainRole().UpdateValue(pPacket);
                break;
            case (sbyte)eStaticR2CEven.eR2C_UPDATE_EXSAVE_VALUE:
                CGameWorld.MainRole().UpdateSaveAttr(pPacket);
                break;
            case (sbyte)eStaticR2CEven.eR2C_UPDATE_DOWNTIME_VALUE:
                CGameWorld.MainRole().UpdateDownTime(pPacket);
                break;
            case (sbyte)eStaticR2CEven.eR2C_RAND_JIANG:
                if(IcCommonUIManager.Instance.LotteryUIManage)
                {
                    IcCommonUIManager.Instance.LotteryUIManage.ReadRandJiang(pPacket);
                }
                break;
            case (sbyte)eStaticR2CEven.eR2C_SOUL_HOST:
                if (IcCommonUIManager.Instance.LotteryUIManage)
                {
                    IcCommonUIManager.Instance.LotteryUIManage.ReadRandItem(pPacket);
                }
                break;
            case (sbyte)eStaticR2CEven.eR2C_GET_LIPIN:
                CGameWorld.GetMailDataManage().ReceGetLiPin(pPacket);
                break;
            case (sbyte)eStaticR2CEven.eR2C_LIGHT_LEVEL:
                // The light byte is read only when the role id is positive and the role is known
                // locally; otherwise it stays unread.
                int nDataId = pPacket.ReadInt();
                if (nDataId > 0)
                {
                    IcRole pPlayer = CGameWorld.GetRoleManager().GetRole(nDataId);
                    if (pPlayer != null)
                    {
                        sbyte nLight = pPacket.ReadSByte();
                        pPlayer.SetJunXian(nLight);

                        // 刷新 军线值
                        if (pPlayer == CGameWorld.FightRole())
                        {
                            // When the updated role is the fight role, the main role receives the
                            // same value.
                            CGameWorld.MainRole().SetJunXian(nLight);
                        }
                    }
                }
                break;
            case (sbyte)eStaticR2CEven.eR2C_MSGBOX:
                // The text is read before the type byte, and both are read even when the text
                // turns out empty.
                string strMsg = pPacket.ReadString();
                sbyte nMsgType = pPacket.ReadSByte();

                if (string.IsNullOrEmpty(strMsg))
                {
                    break;
                }

                // Type 0 opens a message box, 1 queues a floating message, 2 goes to chat data,
                // and 3 goes to the billboard and the system chat channel. Any other type shows
                // nothing.
                if (nMsgType == 0)
                {
                    IcMessageBox.PushMessage(strMsg);
                }
                else if (nMsgType == 1)
                {
                    IcMessageQueue.PushMessage(strMsg);
                }
                else if (nMsgType == 2)
                {
                    IcChatUIData.PushMessage(strMsg);
                }
                else if (nMsgType == 3)
                {
                    IcBillboard.PushMessage(strMsg, IcBillboard.Priority.System);
                    CGameWorld.GetUIManager().GetChatUIData().SendSystem(strMsg);
                }

                break;
            case (sbyte)eStaticR2CEven.eR2C_Relive:
                // Only type 0 opens the resurrection panel; other values do nothing.
                short nType = pPacket.ReadShort();
                switch (nType)
                {
                    case 0:    // 复活
                        IcCommonUIManager.Instance.ShowResurrePanel();
                        break;
                }
                break;
            case (sbyte)eStaticR2CEven.eR2C_ARENA_FAIL:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLueDuoFight);
                // The plunder-fight wait closes, then the error byte is shown through
                // ShowToClientMsg.
                sbyte eMsgErrCode = pPacket.ReadSByte();

				Language.ShowToClientMsg((EToClientMsg)eMsgErrCode);
                break;
            case (sbyte)eStaticR2CEven.eR2C_ARENA_RESULT:
                CGameWorld.GetArenaDataManage().ReadPlunderAward(pPacket);

                break;
            case (sbyte)eStaticR2CEven.eR2C_Duihuan:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLottery);
                // The lottery wait closes first. On Msg_OK a one-byte flag follows and
                // UpdateDuiHuan receives true plus whether that flag equals 1.
                EToClientMsg Dcode = (EToClientMsg)pPacket.ReadSByte();
                if (Dcode != EToClientMsg.Msg_OK)
                {
                    Language.ShowToClientMsg(Dcode);
                }
                else
                {
                    sbyte time = pPacket.ReadSByte();
                    if (null != IcCommonUIManager.Instance.LotteryUIManage)
                    {
                        IcCommonUIManager.Instance.LotteryUIManage.UpdateDuiHuan(true, 1 == time);
                    }
                }
                break;
            case (sbyte)eStaticR2CEven.eR2C_UPDATE_XINGART_QIYUAN:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeActivity);
                if (null != IcCommonUIManager.Instance.ActivityManage)
                {
                    IcCommonUIManager.Instance.ActivityManage.ReadQiYuan(pPacket);
                }
                break;
            case (sbyte)eStaticR2CEven.eR2C_UPDATE_BLACK_SHOP:
                // The shop data is read before the black-shop wait is closed.
                CGameWorld.GetYZShopDataManage().ReadUpdateYZShop(pPacket);
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLookHeiShi);
                break;            
            case (sbyte)eStaticR2CEven.eR2C_REFRESH_BLACK_SHOP:
                // This reply uses ReadByte, unlike the sbyte reads elsewhere; any non-zero value
                // counts as success.
                int retRf = pPacket.ReadByte();//0失败，1成功
                if (retRf != 0)
                {
                    IcMessageQueue.PushMessage(Language.Get("Text_FreshSuccessful"));
                }
                break;
            case (sbyte)eStaticR2CEven.eR2C_BUY_BLACK_SHOP:
                CGameWorld.GetYZShopDataManage().ReadBuySuccess(pPacket);
                break;
            case (sbyte)eStaticR2CEven.eR2C_ONLINEGIFT:
                sbyte isReceive = pPacket.ReadSByte();
                // Only a flag of 1 carries the new time and index. The old index is saved before
                // they are replaced, so the panel and the reward table use the gift just claimed:
                // with a stored index of 2, gift 2 is shown even after the packet writes the next
                // index.
                if (1 == isReceive)
                {
                    //领取成功
                    int lastIndex = IcOpActivityData.onlineGiftIndex;
                    IcOpActivityData.onlineGiftGetTime = pPacket.ReadInt();
                    IcOpActivityData.onlineGiftIndex = pPacket.ReadSByte();


                    IcOpActivityManager m = IcCommonUIManager.Instance.OpActivityManage;
                    if (m != null)
                    {
                        m.UpdateOnlineGift(lastIndex);
                        // The online-gift wait is closed inside the panel check, so it is closed
                        // only when the activity panel exists.
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeOnlineGift);

                        stOnlineGift stGift = CGameWorld.GetItemManager().GetOnlineGift(lastIndex);
                        if (stGift != null)
                        {
                            IcGetAward award = IcGetAward.CreateInstance();
                            if (award != null)
                            {
                                // 播放获得物品ui
                                for (int index = 0; index < IcOpActivityData.maxGiftNum; index++)
                                {
                                    // Slots 0 to maxGiftNum minus one are filled from the gift's
                                    // parallel id and count arrays, which must each hold at least
                                    // maxGiftNum entries.
                                    award.SetAward(index, stGift.iAwardId[index], stGift.iAwardNum[index]);
                                }
                                // Every award popup in this file passes these same four float
                                // arguments to PlayAnimation.
                                award.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                            }
                        }
                    }
                }
                break;
            case (sbyte)eStaticR2CEven.eR2C_CONSUMEGIFT:
                sbyte iReceive = pPacket.ReadSByte();
                if (1 == iReceive)
                {
                    // Same flow as the online gift, except that the award index comes from the
                    // packet and the table is the daily consume data.
                    int awardIndex = pPacket.ReadSByte();
                    //领取成功
                    IcOpActivityManager m = IcCommonUIManager.Instance.OpActivityManage;
                    if (m != null)
                    {
                        m.UpdateDailyConsumeAward(awardIndex);
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDailyConsume);

                        stConsumeAwardData stAward = CGameWorld.GetItemManager().GetDayConsumeData(awardIndex);
                        if (stAward != null)
                        {
                            IcGetAward award = IcGetAward.CreateInstance();
                            if (award != null)
                            {
                                // 播放获得物品ui
                                for (int index = 0; index < IcOpActivityData.maxGiftNum; index++)
                                {
                                    award.SetAward(index, stAward.iAwardId[index], stAward.iAwardNum[index]);
                                }
                                award.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                            }
                        }
                    }
                }
                break;
            case (sbyte)eStaticR2CEven.eR2C_GROWTHPLANGIFT:
                sbyte receive = pPacket.ReadSByte();
                if (1 == receive)
                {
                    // The growth plan claim fills only slot 0, with the entry's first iAwardNum
                    // value and its iNeedConsumeVipMoney as the two SetAward arguments.
                    int awardIndex = pPacket.ReadSByte();
                    //领取成功
                    IcOpActivityManager m = IcCommonUIManager.Instance.OpActivityManage;
                    if (m != null)
                    {
                        m.UpdateGrowthPlanAward(awardIndex);
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGrowthPlanAward);

                        stConsumeAwardData stAward = CGameWorld.GetItemManager().GetGrowthPlanData(awardIndex);
                        if (stAward != null)
                        {
                            IcGetAward award = IcGetAward.CreateInstance();
                            if (award != null)
                            {
                                // 播放获得物品ui
                                for (int index = 0; index < 1; index++)
                                {
                                    award.SetAward(index, stAward.iAwardNum[index], stAward.iNeedConsumeVipMoney);
                                }
                                award.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                            }
                        }
                    }
                }
                break;
            case (sbyte)eStaticR2CEven.eR2C_7DAYCONSUMEGIFT:
                sbyte st = pPacket.ReadSByte();
                if (1 == st)
                {
                    // The seven-day consume claim updates the QiRi activity panel rather than the
                    // op-activity panel, and reads from the seven-day table.
                    int awardIndex = pPacket.ReadSByte();
                    //领取成功
                    IcQiRiActivityPanel m = IcCommonUIManager.Instance.QiRiActivityManage;
                    if (m != null)
                    {
                        m.UpdateConsumeAward(awardIndex);
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitType7DayConsume);

                        stConsumeAwardData stAward = CGameWorld.GetItemManager().Get7DayConsumeData(awardIndex);
                        if (stAward != null)
                        {
                            IcGetAward award = IcGetAward.CreateInstance();
                            if (award != null)
                            {
                                // 播放获得物品ui
                                for (int index = 0; index < IcOpActivityData.maxGiftNum; index++)
                                {
                                    award.SetAward(index, stAward.iAwardId[index], stAward.iAwardNum[index]);
                                }
                                award.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                            }
                        }
                    }
                }
                break;
            case (sbyte)eStaticR2CEven.eR2C_DAILYCHARGE:
                sbyte back1 = pPacket.ReadSByte();
                if (1 == back1)
                {
                    // The daily charge claim follows the same pattern with the daily charge table.
                    int awardIndex = pPacket.ReadSByte();
                    //领取成功
                    IcOpActivityManager m = IcCommonUIManager.Instance.OpActivityManage;
                    if (m != null)
                    {
                        m.UpdateDailyChargeAward(awardIndex);
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDailyCharge);

                        stConsumeAwardData stAward = CGameWorld.GetItemManager().GetDailyChargeData(awardIndex);
                        if (stAward != null)
                        {
                            IcGetAward award = IcGetAward.CreateInstance();
                            if (award != null)
                            {
                                // 播放获得物品ui
                                for (int index = 0; index < IcOpActivityData.maxGiftNum; index++)
                                {
                                    award.SetAward(index, stAward.iAwardId[index], stAward.iAwardNum[index]);
                                }
                                award.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                            }
                        }
                    }
                }
                break;
            case (sbyte)eStaticR2CEven.eR2C_UPDATE_MONTH_CARD:
                {
                    // Reads nothing and only refreshes the month card button when the charge panel
                    // is open; the lifeskill handler has an identical case.
                    IcChargePanelManager pPannel = IcCommonUIManager.Instance.ChargeManage;
                    if (pPannel != null)
                    {
                        pPannel.UpdateMonthCardButton();
                    }
                }
                break;
            case (sbyte)eStaticR2CEven.eR2C_FORTUNE_RET:
                // The fortune wait closes before the panel check; the panel, when open, reads the
                // result from the packet.
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeFortuneWheel);
                IcOpActivityManager pFortunePanel = IcCommonUIManager.Instance.OpActivityManage;
                if (pFortunePanel != null)
                {
                    pFortunePanel.OnReceivePlayFortuneResult(pPacket);
                }
                break;

            case (sbyte)eStaticR2CEven.eR2C_CONGRATULATE_AWARD_MONEY_OR_DIAMOND:
                // The result byte is read, and the same invite text is queued whatever its value.
                int inviteResult = pPacket.ReadSByte();
                IcMessageQueue.PushMessage(Language.Get("Text_OnePersonIsInvitedByYou"));
                break;

            case (sbyte)eStaticR2CEven.eR2C_INVITE_FRIEND:
                // The left count is the total from the packet times the activity UI state for
                // ERedEnvelope_Probability, so a total of 20 with a state of 5 stores 100.
                int singlePq = IcOpActivityManager.GetActivityUIState(EActivityUIType.ERedEnvelope_Probability);
                int totalMoney0 = pPacket.ReadInt();
                CGameWorld.GetUIDataManager().RedEnvelopeLeftNum = totalMoney0 * singlePq;
                string talkMessage0 = Language.Get("TextRedEnvelopeStart");
                IcBillboard.PushMessage(talkMessage0, IcBillboard.Priority.System);

                if (null != IcCommonUIManager.Instance.RedEnvelopePanelmanage)
                {
                    // Player var 32 goes in the same argument position that the update case below
                    // fills with receivedMoneyNum.
                    IcCommonUIManager.Instance.RedEnvelopePanelmanage.SetMoneyInfo(totalMoney0,
                        CGameWorld.MainRole().GetPlayerVar(32));
                }
                break;

            case (sbyte)eStaticR2CEven.eR2C_RED_ENVELOPE:
                if (null != IcCommonUIManager.Instance.RedEnvelopePanelmanage)
                {
                    IcCommonUIManager.Instance.RedEnvelopePanelmanage.ReceiveHongBao(pPacket);
                }

                break;

            case (sbyte)eStaticR2CEven.eR2C_CONGRATULATE_AWARD_MONEY:
                string invitedName0 = pPacket.ReadString();
                int awardValue0 = pPacket.ReadInt();
                HongBao_Type hongbao_type0 = CGameWorld.GetUIDataManager().GetHongBaoType();
                // Every type except HB_Diamond treats the value as hundredths and shows two
                // decimals, so 1234 is shown as 12.34; diamonds show the raw int.
                if (hongbao_type0 != HongBao_Type.HB_Diamond)
                {
                    string strMoneyMsg
                        = string.Format(Language.Get("FormatCongratulateAwardMoney"),
                        invitedName0, ((float)awardValue0 / 100f).ToString("f2"));

                    IcBillboard.PushMessage(strMoneyMsg, IcBillboard.Priority.System, 2);
                }
                else
                {
                    string strDiamondMsg
                        = string.Format(Language.Get("FormatCongratulateAwardDiamond"), invitedName0, awardValue0);

                    IcBillboard.PushMessage(strDiamondMsg, IcBillboard.Priority.System, 2);
                }
                break;

            case (sbyte)eStaticR2CEven.eR2C_UPDATE_RED_ENVELOPE_INFO:
                int singlePq1 = IcOpActivityManager.GetActivityUIState(EActivityUIType.ERedEnvelope_Probability);
                int totalMoney = pPacket.ReadInt();
                // Same product as in the invite case, recomputed from the new total.
                CGameWorld.GetUIDataManager().RedEnvelopeLeftNum = totalMoney * singlePq1;
                int receivedMoneyNum = pPacket.ReadInt();
                if (null != IcCommonUIManager.Instance.RedEnvelopePanelmanage)
                {
                    IcCommonUIManager.Instance.RedEnvelopePanelmanage.SetMoneyInfo(totalMoney, receivedMoneyNum);
                }

                break;

            case (sbyte)eStaticR2CEven.eR2C_TIXIAN_RESULT:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeRedEnvelope);

                // Four fields in order: a first string, a result text, a diamond int and a state
                // byte; the wait closes before any of them is read.
                string moneyZhifubao = pPacket.ReadString();
                string retTxt = pPacket.ReadString();
                int diamond = pPacket.ReadInt();

                int code_state = pPacket.ReadSByte();
                // State 2 always reports success to the panel. Any other state shows retTxt when
                // the first string is empty and reports success to the panel otherwise.
                if (code_state != 2)
                {
                    if (string.IsNullOrEmpty(moneyZhifubao))
                    {
                        IcMessageQueue.PushMessage(retTxt);
                    }
                    else
                    {
                        if (null != IcCommonUIManager.Instance.RedEnvelopePanelmanage)
                        {
                            IcCommonUIManager.Instance.RedEnvelopePanelmanage.TiXianSuccess(moneyZhifubao, diamond);
                        }
                    }
                }
                else
                {
                    if (null != IcCommonUIManager.Instance.RedEnvelopePanelmanage)
                    {
                        IcCommonUIManager.Instance.RedEnvelopePanelmanage.TiXianSuccess(moneyZhifubao, diamond);
                    }
                }
                
                break;
            case (sbyte)eStaticR2CEven.eR2C_CHARGE_GIFT:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGemBuy);
                EToClientMsg code = (EToClientMsg)pPacket.ReadSByte();
                // A failed code returns at once, leaving the buy type and count unread.
                if (code != EToClientMsg.Msg_OK)
                {
                    Language.ShowToClientMsg(code);
                    return true;
                }
                int buyType = pPacket.ReadSByte();
                int count4 = pPacket.ReadInt();
                stGemBuyInfo buyInfo = CGameWorld.GetItemManager().FindGemBuyInfo((EGemBuyType)buyType);
                if (buyInfo != null)
                {
                    // The message combines the award name for the buy type's m_iAwardType with the
                    // count from the packet.
                    IcMessageQueue.PushMessage(string.Format(Language.Get("Activity_BaoXiang_Award"), IcSlot.GetAwardName(buyInfo.m_iAwardType), count4));
                }


                if (null != IcBuyTypeUI.Instance)
                {
                    IcBuyTypeUI.Instance.UpdateInfo((EGemBuyType)buyType);
                }
                break;
            case (sbyte)eStaticR2CEven.eR2C_CHANGE_NAME:
                // Only a result of 1 carries the new name string; other results only show the
                // failure text.
                sbyte bRet = pPacket.ReadSByte();
                if (bRet == 1)
                {
                    IcMessageQueue.PushMessage(Language.Get("TextChangeNameSucess"));
                    string newName = pPacket.ReadString();
                    // The main role is renamed first; the born servant then gets the same name and
                    // a title refresh.
                    CGameWorld.MainRole().SetName(newName);
                    // The city shows the born servant's name (over the role, the city's m_heroName).
                    IcRole bornServant = CGameWorld.MainRole().GetBornServant();
                    if (bornServant != null)
                    {
                        bornServant.SetName(newName);
                        bornServant.UpdateTitle();
                    }
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("TextChangeNameFail"));
                }
                break;
            case (sbyte)eStaticR2CEven.eR2C_TITLECHANGE:
                int titleRoleId = pPacket.ReadInt();
                // Fields in order: role id int, title id short, then a choice byte.
                int chenghaoId = pPacket.ReadShort();
                sbyte choice = pPacket.ReadSByte();
                IcRole role = CGameWorld.GetRoleManager().GetRole(titleRoleId);
                if (role != null)
                {
                    role.m_iChengHaoId = chenghaoId;
                    role.UpdateTitle();
                }
                // Title attributes are recomputed and the title UI refreshed even when the role is
                // not known locally.
                CGameWorld.GetChengHaoManage().AddChengHaoAttr();
                if (null != IcCommonUIManager.Instance.ChengHaoUI)
                {
                    IcCommonUIManager.Instance.ChengHaoUI.SetInfo();
                }
                break;
            case (sbyte)eStaticR2CEven.eR2C_ADD_TITLE:
                int addChenghaoId = pPacket.ReadShort();
                // Unknown title ids are ignored; a known one is added to the owned titles and
                // announced with the first entry of its m_strNameNew.
                stChengHaoInfo chengHao = CGameWorld.GetChengHaoManage().FindChengHao(addChenghaoId);
                if (chengHao != null)
                {
                    CGameWorld.GetChengHaoManage().AddOwnChengHao(chengHao);
                    IcMessageQueue.PushMessage(string.Format(Language.Get("Text_ConObtainChengHao"), chengHao.m_strNameNew[0]));
                }
                break;
            default:
                IcLog.LogError(string.Format("Unhandled r2c_even cmd = {0}", back));
                break;
        }

        return true;
    }

    /// <summary>
    /// Handles VIP money, VIP level, the first-charge broadcast and payment results. Unknown
    /// sub-commands are ignored without a log.
    /// </summary>
    public static bool net_r2c_vip(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        sbyte back = pPacket.ReadSByte();
        switch (back)
        {
            case (sbyte)eStaticR2CVip.eR2C_UD_VipMoney:
                // Two ints: the money total, then the first-charge state, both stored on the main
                // role.
                int nMoney = pPacket.ReadInt();
                int nFirstState = pPacket.ReadInt();
                int nOldMoney = CGameWorld.MainRole().GetVipMoney();
                CGameWorld.MainRole().SetVipMoney(nMoney);
                CGameWorld.MainRole().SetFirstState(nFirstState);
                // A gain is announced only when the old value was above 0, so the first load from
                // 0 shows nothing; an old value of 100 and a new one of 160 shows 60.
                if (nOldMoney < nMoney && nOldMoney > 0)  // 初次加载vip累计值不飘字
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("AddVipMoney"), nMoney - nOldMoney));
                }
                if (IcCommonUIManager.Instance.HeroEquipManage)
                {
                    IcCommonUIManager.Instance.HeroEquipManage.UpdateMoney();
                }
                break;

            case (sbyte)eStaticR2CVip.eR2C_UD_VipLvl:            // 更新vip等级
                int petDataId = pPacket.ReadInt();
                sbyte nVipLvl = pPacket.ReadSByte();
                // The id is tried as a servant first, and when one is found the main role's level
                // is set too; otherwise any role known to the role manager is used.
                IcRole pRole = CGameWorld.MainRole().GetServant(petDataId);
                if (pRole == null)
                {
                    pRole = CGameWorld.GetRoleManager().GetRole(petDataId);
                }
                else
                {
                    CGameWorld.MainRole().m_iVipLvl = nVipLvl;
                }
                if (pRole != null)
                {
                    pRole.m_iVipLvl = nVipLvl;
                    pRole.UpdateTitle();

                    // The title and the VIP effect are refreshed on whichever role was found.
                    pRole.SetVipEffect((int)nVipLvl);
                }

                break;
            case (sbyte)eStaticR2CVip.eR2C_ShouFirstCharge:            // 分享首充信息
                {
                    string strName = pPacket.ReadString();
                    int nItemId = pPacket.ReadShort();
                    string strTemp = string.Empty;
                    // Each id from GetChargeItems is passed through Mathf.Abs before the lookup,
                    // so a negative id finds the same template as its positive value.
                    List<int> idList = CGameWorld.GetItemManager().GetChargeItems(nItemId);
                    for (int index = 0; index < idList.Count; index++)
                    {
                        string strJiangPaiName = CGameWorld.GetItemManager().Search(Mathf.Abs(idList[index])).Name;
                        // Each name is wrapped in a colour tag and joined with a separator, with
                        // none after the last one; three ids give three tagged names with two
                        // separators.
                        if (index != idList.Count - 1)
                        {
                            strTemp += "[e100e1]" + strJiangPaiName + "[-]、";
                        }
                        else
                        {
                            strTemp += "[e100e1]" + strJiangPaiName + "[-]";
                        }
                    }
                    string strMsg = string.Format(Language.Get("TextShouChongTip"), strName, strTemp);
                    IcBillboard.PushMessage(strMsg, IcBillboard.Priority.System);
                }
                break;
            case (sbyte)eStaticR2CVip.eR2C_BuyCallBack:
                // The pay wait closes before the pay code is examined.
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeSDKPay);

                int nPay_code = pPacket.ReadSByte();

                string order_id = pPacket.ReadString();
                int nMallId = pPacket.ReadInt();

                // EPAY_DONE removes the stored order and sends an onPay SDK event; EPAY_PARAMERR
                // also removes the order but sends nothing; any other code only adds a log line.
                if (nPay_code == (int)EPayResult.EPAY_DONE)
                {
                    IcLog.AddLogText(Language.Get("Text_FuWuQiIsSuccess"));
                    // 视为支付成功
                    if (null != IOSIAPCallback.Instance)
                    {
                        IOSIAPCallback.Instance.RemoveOrder();

                        string user = string.Empty;
                        bool hasUserName = PlayerPrefs.HasKey("userName");
                        if (hasUserName)
                        {
                            user = PlayerPrefs.GetString("userName");

                        }
                        // The event label joins the user name, order id, mall id and the text CNY
                        // with underscores, such as name_order_12_CNY.
                        string logMsg = string.Format("{0}_{1}_{2}_{3}", user, order_id, nMallId, "CNY", "1");
                        CGameWorld.GetSDKManager().TalkingDataEvent("onPay", logMsg);
                    }
                }
                else if (nPay_code == (int)EPayResult.EPAY_PARAMERR)
                {
                    IcLog.AddLogText(Language.Get("Text_GaiDingDanIsAlreadyChongZhi"));
                    // 存在相关订单
                    if (null != IOSIAPCallback.Instance)
                    {
                        IOSIAPCallback.Instance.RemoveOrder();
                    }
                }
                else
                {
                    // 充值失败
                    IcLog.AddLogText(Language.Get("Text_FuWuQiChongZhiIsFail"));
                }
                break;

        }

        return true;
    }


    /// <summary>
    /// Handles task action replies. Every packet starts with a command byte and a task id short,
    /// both read before the switch so every case can use taskId. The cases close the task wait,
    /// start, remove, finish or reward tasks, or change a current task's state.
    /// </summary>
    public static bool net_r2c_task(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int Cmd = pPacket.ReadSByte();
        int taskId = pPacket.ReadShort();
        string strError = string.Empty;
        switch (Cmd)
        {
            case (int)eStaticR2CTask.er2c_task_access_enough:
                //关闭等待状态
                CGameWorld.GetTaskManager().CloseWait();
                // A full bag is shown as a message box, then the NPC task panel refreshes its
                // state.
                strError = Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag);
                IcMessageBox.ShowMessage(strError);
                CGameWorld.GetUIManager().GetNpcTaskManage().UpdateTaskOtherState();
                break;
            case (int)eStaticR2CTask.er2c_task_reject:
                //关闭等待状态
                CGameWorld.GetTaskManager().CloseWait();
                IcNewGuideManagerUI.Instance.HandleGuild();
                // Only ids from 1 to 1024 are started, with false as StartTask's second argument;
                // the take state is refreshed only when StartTask succeeds.
                if (taskId > 0 && taskId <= 1024 && CGameWorld.GetTaskManager().StartTask(taskId, false))
                {
                    CGameWorld.GetUIManager().GetNpcTaskManage().UpdateTaskTakeState(taskId);
                }

                break;
            case (int)eStaticR2CTask.er2c_task_cancel:
                CGameWorld.GetTaskManager().RemoveTask(taskId, true);
                break;
            case (int)eStaticR2CTask.er2c_task_finish:
                {
                    sbyte finishAll = pPacket.ReadSByte();
                    sbyte showPage = pPacket.ReadSByte();
                    // Two flag bytes become bools, and any non-zero value counts as true.
                    CGameWorld.GetTaskManager().FinishTask((int)taskId, (0 != finishAll), (0 != showPage));
                }
                break;
            case (int)eStaticR2CTask.er2c_task_full_reference_exp:
                //关闭等待状态
                CGameWorld.GetTaskManager().CloseWait();
                IcNewGuideManagerUI.Instance.HandleGuild();
                CGameWorld.GetTaskManager().OnTaskAward(taskId, pPacket);
                break;
            case (int)eStaticR2CTask.er2c_task_rand_status:
                {
                    // GetNowTask returns a slot index; only 0 to TASK_TAKE_COUNT minus one is used
                    // to index m_nowTasks, and any other value is skipped.
                    int currtask = CGameWorld.GetTaskManager().GetNowTask(taskId);
                    if (currtask >= 0 && currtask < (int)IcTask.TASK_TAKE_COUNT)
                    {
                        CGameWorld.GetTaskManager().m_nowTasks[currtask].ChangeState();
                    }
                }
                break;
            case (int)eStaticR2CTask.er2c_task_retury_ready:
                {
                    // Same 1 to 1024 range as the reject case, but StartTask receives true.
                    if (taskId > 0 && taskId <= 1024)
                    {
                        if (CGameWorld.GetTaskManager().StartTask(taskId, true))
                        {
                            CGameWorld.GetUIManager().GetNpcTaskManage().UpdateTaskTakeState(taskId);
                        }
                    }
                }
                break;
            default:
                IcLog.LogError(string.Format("Unhandled r2c_task cmd = {0}", Cmd));
                break;
        }
        return true;
    }

    /// <summary>
    /// Adds one item to the main role. Debris and gems go to their managers; every other container
    /// gets a new CIsObject read from the packet, shows the gain, stores it and tells the task
    /// manager its item id.
    /// </summary>
    public static bool net_r2c_add_item(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int Type = pPacket.ReadSByte();
        if (Type == (int)EItemContainer.EIC_DEBRIS)
        {
            return CGameWorld.GetDebrisManage().UpdateOneDebris(pPacket);
        }
        if (Type == (int)EItemContainer.EIC_GEMS)
        {
            return CGameWorld.GetGemsManage().UpdateOneGems(pPacket);
        }
        CIsObject pItem = new CIsObject();
        // The data id comes before the item data. m_oId is set only after ReadDataInfo succeeds; a
        // failed read returns false and nothing is added.
        int itemDataId = pPacket.ReadInt();
        if (!pItem.ReadDataInfo(pPacket, 0))
        {
            return false;
        }
        pItem.m_oId = itemDataId;

        // The gain shown is the item's own count attribute, and it is shown before the container
        // check, so it appears even when no container matches the type.
        IcCommonUIManager.Instance.ShowItemNumChange(pItem, pItem.QueryData().GetAttr((int)eObjectAttr.eOA_Count));
        CIsContainer container = CGameWorld.MainRole().GetItemContainer((EItemContainer)Type);
        if (container != null)
        {
            CGameWorld.MainRole().AddItem(pItem, (EItemContainer)Type);

            // Item tasks are updated with the template's item id only after the item is stored.
            CGameWorld.GetTaskManager().UpdateItemTask(pItem.QueryItem().m_iItemID);
        }
        if (null != IcCommonUIManager.Instance.HeroEquipManage)
        {
            IcCommonUIManager.Instance.HeroEquipManage.UpdateBackCompulsive();
        }
        return true;
    }

    /// <summary>
    /// Removes one item by data id. Gems go to the gems manager; any other type, debris included,
    /// takes the container path. Returns false when the container or the item is missing.
    /// </summary>
    public static bool net_r2c_remove_item(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int Type = pPacket.ReadSByte();
        if (Type == (int)EItemContainer.EIC_GEMS)
        {
            return CGameWorld.GetGemsManage().RemoveItem(pPacket);
        }
        int nItemDataId = pPacket.ReadInt();
        CIsContainer container = CGameWorld.MainRole().GetItemContainer((EItemContainer)Type);
        if (container != null)
        {
            // RemoveItem returns the removed object or null; only a real removal refreshes the
            // equip panel and shows the loss.
            CIsObject item = container.RemoveItem(nItemDataId);
            if (item != null)
            {
                if (null != IcCommonUIManager.Instance.HeroEquipManage)
                {
                    IcCommonUIManager.Instance.HeroEquipManage.UpdateBackItem(nItemDataId,true);
                }
                // The loss shown is the negated count of the removed item, so a stack of 5 shows
                // -5.
                IcCommonUIManager.Instance.ShowItemNumChange(item, -item.QueryData().GetAttr((int)eObjectAttr.eOA_Count));
                return true;

            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Handles VIP gifts, HP granted by the server, the month card, quality refresh results and gem
    /// socket results. The four gem cases read an error code first; on success they change the
    /// servant's gear and refresh the equip panel, and all four end by hiding the waiting
    /// indicator.
    /// </summary>
    public static bool net_r2c_lifeskill(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int Cmd = pPacket.ReadSByte();
        switch (Cmd)
        {
            case (int)eStaticR2CLifeSkill.eTGSC_VIP_GIFT:
                {
                    sbyte vipLvl = pPacket.ReadSByte();
                    // The VIP gift level byte is recorded on the main role through AddVipBao.
                    CGameWorld.MainRole().AddVipBao(vipLvl);

                    if (vipLvl == 1)
                    {
                        // VIP1

                    }
                    else if (vipLvl == 2)
                    {

                    }
                }
                break;
            case (int)eStaticR2CLifeSkill.eTGSC_HEROTEACH_TIME:
                {
                    int nHp = pPacket.ReadInt();
                    IcRole pRole = CGameWorld.FightRole();
                    if (pRole != null)
                    {
                        // The HP is added to the fight role; on an HP skill map the fight UI's
                        // add-HP timer is reset as well.
                        pRole.AddHp(nHp);

                        if (CGameWorld.GetMap().IsHpSkillMap())
                        {
                            IcCommonUIManager.Instance.FightUIMessageManage.ResetAddHpTime();
                        }
                    }
                }
                break;
            case (int)eStaticR2CLifeSkill.eTGSC_RE_MONTH_CARD:
                {
                    IcChargePanelManager pPannel = IcCommonUIManager.Instance.ChargeManage;
                    if (pPannel != null)
                    {
                        pPannel.UpdateMonthCardButton();
                    }
                }
                break;
            case (int)eStaticR2CLifeSkill.eTGSC_REFRESH_JUELU:
                {
                    int type = pPacket.ReadShort();
                    // -1 ends silently and -2 reports an unchanged quality. Values 0 to 3 pick a
                    // coloured quality name; any other value leaves the name empty but still shows
                    // the award message.
                    if (type == -1)
                    {
                        break;
                    }
                    if (type == -2)
                    {
                        IcMessageQueue.PushMessage(Language.Get("TextQualityUnchanged"));
                        break;
                    }
                    else
                    {
                        string qulityText = string.Empty;
                        if (type == 0)
                        {
                            qulityText = IcColorDB.GetColorFormatStr(Color.white, Language.Get("TextWhite"));
                        }
                        else if (type == 1)
                        {
                            qulityText = IcColorDB.GetColorFormatStr(Color.green, Language.Get("TextGreen"));
                        }
                        else if (type == 2)
                        {
                            qulityText = IcColorDB.GetColorFormatStr(Color.blue, Language.Get("TextBlue"));
                        }
                        else if (type == 3)
                        {
                            qulityText = IcColorDB.GetColorFormatStr(Color.magenta, Language.Get("TextPurple"));
                        }
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Text_AwardCrystal"), qulityText));
                    }
                }
                break;
            case (int)eStaticR2CLifeSkill.eTGSC_INSERT_GEMS_ON_EQUIP:
                {
                    int errorCode = pPacket.ReadSByte();
                    if (errorCode == (int)EToClientMsg.Msg_OK) //成功
                    {
                        int roleDataId = pPacket.ReadInt();
                        int equipPart = pPacket.ReadByte();
                        int holeIndex = pPacket.ReadByte();
                        int gemsTypeId = pPacket.ReadShort();

                        //FindEquipmentByRoleDataId
                        IcRole role = CGameWorld.MainRole().GetServantByDataId(roleDataId);
                        if (role != null)
                        {
                            // Fighting power is sampled before and after EquipGem. The difference
                            // is shown in green when positive and red when negative, so going from
                            // 1200 to 1250 shows the label followed by 50 in green.
                            int oldZhanlI = role.GetZhanLi();
                            role.EquipGem((EEquipPart)equipPart, holeIndex, gemsTypeId);
                            int zhanliChg = role.GetZhanLi();

                            // Abs of the difference being non-zero just means the power changed;
                            // with no change no text effect is shown.
                            if (Mathf.Abs(zhanliChg - oldZhanlI) != 0)
                            {
                                List<string> valueList = new List<string>();

                                if ((zhanliChg - oldZhanlI) > 0)
                                {
                                    valueList.Add(IcColorDB.GetColorFormatStr(Color.green, Language.Get("TextFriendZhanLi") + (zhanliChg - oldZhanlI)));
                                }
                                else
                                {
                                    valueList.Add(IcColorDB.GetColorFormatStr(Color.red, Language.Get("TextFriendZhanLi") + (zhanliChg - oldZhanlI)));
                                }
                                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                                {
                                    IcCommonUIManager.Instance.TextEffectUIManage.SetEffectZhanLi(valueList,0);
                                }
                            }
                            // 刷新装备信息界面
                            if (null != IcCommonUIManager.Instance.HeroEquipManage)
                            {
                                IcCommonUIManager.Instance.HeroEquipManage.updateHeroGem();
                            }
                        }

                    }
                    else
                    {
                        // On failure the code's message is shown and the equip panel's pending gem
                        // action is stopped.
                        Language.ShowToClientMsg((EToClientMsg)errorCode);
                        IcCommonUIManager.Instance.HeroEquipManage.stopEquipOrUnEquipGem();
                    }

                    // The waiting indicator is hidden on both success and failure.
                    CGameWorld.GetUIManager().ShowWaiting(false);
                }
                break;
            case (int)eStaticR2CLifeSkill.eTGSC_UNLOAD_GEMS_ON_EQUIP:
                {
                    int errorCode = pPacket.ReadSByte();
                    if (errorCode == (int)EToClientMsg.Msg_OK) //成功
                    {
                        int roleDataId = pPacket.ReadInt();
                        int equipPart = pPacket.ReadByte();
                        int holeIndex = pPacket.ReadByte();

                        //FindEquipmentByRoleDataId
                        IcRole role = CGameWorld.MainRole().GetServantByDataId(roleDataId);
                        if (role != null)
                        {
                            int oldZhanlI = role.GetZhanLi();
                            // Unloading is EquipGem with gem type 0 in the same hole, followed by
                            // the same power comparison as inserting.
                            role.EquipGem((EEquipPart)equipPart, holeIndex, 0);
                            int zhanliChg = role.GetZhanLi();

                            if (Mathf.Abs(zhanliChg - oldZhanlI) != 0)
                            {
                                List<string> valueList = new List<string>();

                                if ((zhanliChg - oldZhanlI) > 0)
                                {
                                    valueList.Add(IcColorDB.GetColorFormatStr(Color.green, Language.Get("TextFriendZhanLi") + (zhanliChg - oldZhanlI)));
                                }
                                else
                                {
                                    valueList.Add(IcColorDB.GetColorFormatStr(Color.red, Language.Get("TextFriendZhanLi") + (zhanliChg - oldZhanlI)));
                                }
                                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                                {
                                    IcCommonUIManager.Instance.TextEffectUIManage.SetEffectZhanLi(valueList,0);
                                }
                            }
                            // 刷新装备信息界面
                            if (null != IcCommonUIManager.Instance.HeroEquipManage)
                            {
                                IcCommonUIManager.Instance.HeroEquipManage.updateHeroGem();
                            }
                        }

                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)errorCode);
                        IcCommonUIManager.Instance.HeroEquipManage.stopEquipOrUnEquipGem();
                    }

                    CGameWorld.GetUIManager().ShowWaiting(false);
                }
                break;
            case (int)eStaticR2CLifeSkill.eTGSC_OPEN_GEMSLOT_ON_EQUIP:
                {
                    int errorCode = pPacket.ReadSByte();
                    if (errorCode == (int)EToClientMsg.Msg_OK) //成功
                    {
                        int roleDataId = pPacket.ReadInt();
                        int equipPart = pPacket.ReadByte();
                        int holeIndex = pPacket.ReadByte();

                        //FindEquipmentByRoleDataId
                        IcRole role = CGameWorld.MainRole().GetServantByDataId(roleDataId);
                        if (role != null)
                        {
                            // Opening a slot shows no power change; only the equip panel is
                            // refreshed.
                            role.OpenGemSlot((EEquipPart)equipPart, holeIndex);

                            // 刷新装备信息界面
                            if (null != IcCommonUIManager.Instance.HeroEquipManage)
                            {
                                IcCommonUIManager.Instance.HeroEquipManage.updateHeroGem();
                            }
                        }

                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)errorCode);
                    }

                    CGameWorld.GetUIManager().ShowWaiting(false);
                }
                break;
            case (int)eStaticR2CLifeSkill.eTGSC_EQUIP_UPGRADE_GEMS_ON_EQUIP:
                {
                    int errorCode = pPacket.ReadSByte();
                    // An upgrade reads nothing after the code; success only refreshes the equip
                    // panel.
                    if (errorCode == (int)EToClientMsg.Msg_OK) //成功
                    {
                        // 刷新装备信息界面
                        if (null != IcCommonUIManager.Instance.HeroEquipManage)
                        {
                            IcCommonUIManager.Instance.HeroEquipManage.updateHeroGem();
                        }
                    }
                    CGameWorld.GetUIManager().ShowWaiting(false);
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled r2c_lifeskill commond = {0}", Cmd));
                break;
        }
        return true;
    }

    /// <summary>
    /// Reads nothing and logs every packet as unhandled with the number 0.
    /// </summary>
    public static bool net_r2c_update_skill(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        IcLog.LogError(string.Format("Unhandled r2c_update_skill cmd = {0}", 0));

        return true;
    }

    /// <summary>
    /// Handles an item-use result whose command byte is matched against an EToClientMsg value; only
    /// Msg_ItemUSe_HeChengDaShi has a case, and other values are logged.
    /// </summary>
    public static bool net_r2c_use_item(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        sbyte Cmd = pPacket.ReadSByte();
        switch (Cmd)
        {
            case (int)EToClientMsg.Msg_ItemUSe_HeChengDaShi:
                {
                    int itemId = pPacket.ReadShort();
                    {
                        CIsItem item = CGameWorld.GetItemManager().Search(itemId);
                        if (item != null)
                        {
                            IcGetSingerAward get = IcGetSingerAward.CreateInstance();
                            if (get != null)
                            {
                                // The template id is passed negated with a count of 1, as the
                                // ShenZhouZhu and hero HuoYue award popups also pass their ids.
                                get.SetAward(0, -itemId, 1);
                                get.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f, false);
                            }
                        }

                        if (null != IcCommonUIManager.Instance.HeroEquipManage)
                        {
                            // Each of the three panels that can show this compound result is
                            // refreshed when open.
                            IcCommonUIManager.Instance.HeroEquipManage.CompoundPanel();
                        }
                        if (null != IcCommonUIManager.Instance.ActivityManage)
                        {
                            IcCommonUIManager.Instance.ActivityManage.CompoundPanel();
                        }
                        if (null != IcCommonUIManager.Instance.LotteryUIManage)
                        {
                            IcCommonUIManager.Instance.LotteryUIManage.UpdateDuiHuan(true, false);
                        }
                    }
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled r2c_use_item commond = {0}", Cmd));
                break;
        }

        return true;
    }

    /// <summary>
    /// Applies a snapshot: the main role's data first, then a short count of nearby roles, each one
    /// preceded by its data id.
    /// </summary>
    public static bool net_r2c_snapshot(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        // The main role's id is read and then replaced inside the loop; the main role's data
        // follows it directly.
        int nDataId = pPacket.ReadInt();
        CGameWorld.MainRole().ReadSnapShotAsMainRole(pPacket);
        int nSurroundRoleCount = pPacket.ReadShort(); ;
        for (int i = 0; i < nSurroundRoleCount; i++)
        {
            nDataId = pPacket.ReadInt();
            IcRole pRole = CGameWorld.GetRoleManager().GetRole(nDataId);
            if (pRole != null)
            {
                pRole.ReadSnapShot(pPacket);
            }
            else
            {
                // A role missing locally is only logged.
                IcLog.LogError(string.Format("net_r2c_snapshot failed, role={0} not found.", nDataId));
            }
        }

        return true;
    }

    public static bool net_r2c_teleport(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int nDataId = pPacket.ReadInt();
        // Only fight roles are looked up; for an unknown id the coordinates are not read.
        IcRole pRole = CGameWorld.GetRoleManager().GetFightRole(nDataId);
        if (pRole != null)
        {
            int x = pPacket.ReadShort();
            int z = pPacket.ReadShort();

            // The raw server x and z are kept on the role, while the world position comes from the
            // scene manager with raycast height.
            pRole.m_serverPositionX = x;
            pRole.m_serverPositionZ = z;

            Vector3 vPos = CGameWorld.GetSceneManager().GetPosition(x, z, eMapHeightType.raycast);
            pRole.TelePort(vPos);

            // For the local fight role under auto control, sensory memory and fight AI are cleared
            // after the jump, and on a task map its fight data as well.
            if (pRole == CGameWorld.FightRole())
            {
                IcAutoSystem subSystem = CGameWorld.GetAutoSystem();
                if (subSystem != null && subSystem.GetData(pRole) != null)
                {
                    IcRole_SensoryMemory pSensoryMem = pRole.GetSensoryMem();
                    if (pSensoryMem != null)
                    {
                        pSensoryMem.Clear();
                    }

                    pRole.ClearFightAI();

                    CBaseMap pMap = CGameWorld.GetMap();
                    if (pMap != null && pMap.IsTaskMap())
                    {
                        pRole.ClearFightData();
                    }
                }
            }
        }
        return true;
    }

    public static bool net_r2c_leave_game(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        // 3 does nothing, 4 closes the map connection, and any other value is logged.
        short bMark = pPacket.ReadSByte();
        switch (bMark)
        {
            case 3:
                break;

            case 4:
                CGameWorld.GetApp().MapNet.OnClose();
                break;

            default:
                IcLog.LogError(string.Format("unhandled r2c_leave_game command = {0}", bMark));
                break;
        }
        return true;
    }

    /// <summary>
    /// Handles servant replies: equipping and removing items, changing servants, learning skills,
    /// fight slots, FenJie, chests, Jiang assignments, death, Jinjie, stars, summons and removal.
    /// Most cases read an EToClientMsg first and show it when it is not Msg_OK.
    /// </summary>
    public static bool net_r2c_pet_command(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        short bMark = pPacket.ReadSByte();
        switch (bMark)
        {
            // 放入装备
            case (int)eStaticR2CInteractiveType.eD2C_GiveItem_Ret:
                {
                    // GivePetItemNum is decremented for every reply, and the give wait closes only
                    // when it drops below 1, so with 3 requests sent the third reply closes it.
                    --CGameWorld.MainRole().GivePetItemNum;
                    if (CGameWorld.MainRole().GivePetItemNum < 1)
                    {
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGiveItem);
                    }
                    // The counter is updated before the result code is read, so failed replies
                    // count as well.
                    EToClientMsg msgCode = (EToClientMsg)pPacket.ReadSByte();
                    if (msgCode == EToClientMsg.Msg_OK)
                    {
                        int nItemDataId = pPacket.ReadInt();
                        int nPetDataId = pPacket.ReadInt();
                        IcRole pRole = CGameWorld.MainRole().GetServantByDataId(nPetDataId);
                        if (pRole != null)
                        {
                            CIsObject pEquip = CGameWorld.MainRole().GetBackPack().QueryItemId(nItemDataId);
                            if (pEquip != null)
                            {
                                //其它英雄装备要通知任务系统检查是否自动隐藏任务状态栏
                                if (pRole.GetPlayerType() == ERoleType.EROLE_SERVANT)
                                {
                                    CGameWorld.GetTaskManager().CheckFinishedUITask();
                                }
                                // The backpack item is handed to the servant's equip box, with
                                // false as GivePetItem's second argument.
                                pRole.GetEquipBox().GivePetItem(pEquip, false, pRole);

                                // The visible model changes only for items the servant can show,
                                // using the item's MingKe effect level.
                                if (pRole.IsCanShowItem(pEquip.QueryItem()))
                                {
                                    pRole.SetShowItemType(pEquip.QueryItem(), pEquip.GetMingKeEffectLvl());
                                }

                                // OnRoleEquip is set to the equipped part, cast to int, before the
                                // equip panel refresh.
                                IcCommonUIManager.Instance.OnRoleEquip = (int)pEquip.m_pItem.m_ePart;
                                IcHeroEquipManage pEquipManage = IcCommonUIManager.Instance.HeroEquipManage;
                                if (null != pEquipManage)
                                {
                                    pEquipManage.UpdateRoleInfo(pRole);
                                    pEquipManage.ShowBackItem(0, false);
                                }

                                if (IcCommonUIManager.Instance.CityHandUIManage != null)
                                {
                                    IcCommonUIManager.Instance.CityHandUIManage.UpdateCheckNewItem();
                                }
                            }
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg(msgCode);
                    }
                }
                break;
            case (int)eStaticR2CInteractiveType.eD2C_CancelItem_Ret:
                {
                    // The get-item wait closes before the code is read.
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGetItem);
                    EToClientMsg msgCode = (EToClientMsg)pPacket.ReadSByte();
                    if ((int)EToClientMsg.Msg_OK == msgCode)
                    {
                        int nPetDataId = pPacket.ReadInt();
                        IcRole pRole = CGameWorld.MainRole().GetServantByDataId(nPetDataId);
                        if (pRole != null)
                        {
                            int nItemPort = pPacket.ReadSByte();
                            CIsObject pEquip = pRole.GetEquipBox().GetPetItem((EEquipPart)nItemPort);
                            if (pEquip != null)
                            {
                                if (pRole.IsCanShowItem(pEquip.QueryItem()))
                                {
                                    // When the removed item is of type EIS_SZ_Armor and an
                                    // EEP_Armor item is still found, the model shows that armor;
                                    // otherwise SetShowItemType is called for the removed item
                                    // with level 0 and true.
                                    CIsObject pArmor = pRole.GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Armor);
                                    if (pEquip.QueryItem().m_eType == EIsType.EIS_SZ_Armor && pArmor != null)
                                    {
                                        pRole.SetShowItemType(pArmor.QueryItem(), pArmor.GetMingKeEffectLvl());
                                    }
                                    else
                                    {
                                        pRole.SetShowItemType(pEquip.QueryItem(), 0, true);
                                    }

                                }
                                IcHeroEquipManage pEquipManage = IcCommonUIManager.Instance.HeroEquipManage;
                                if (null != pEquipManage)
                                {
                                    pEquipManage.UpdateRoleInfo(pRole);
                                    pEquipManage.ShowBackItem(0, false);
                                }
                            }
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)msgCode);
                    }
                }
                break;
            case (int)eStaticR2CInteractiveType.eD2C_DestroyMap_Ret:
			    {
				    // On client dungeon, YuanZheng or ShiLian and born maps the change is ignored
				    // and the handler returns true with the packet unread.
				    CBaseMap pMap = CGameWorld.GetMap();
				    if (pMap != null)
				    {
					    if (pMap.IsClientDungeonMap() 
                            || pMap.IsYuanZhengOrShiLianMap()
						    || pMap.IsBornMap())
					    {
						    return true;
					    }
				    }
				    CGameWorld.GetRoleManager().ChangeServant(pPacket);
			    }
                break;
            case (int)eStaticR2CInteractiveType.eD2C_DestroyMap_User_Ret:
                // WaitCloseNow is used here rather than a typed WaitClose.
                CGameWorld.GetApp().WaitCloseNow();
                EToClientMsg msgCodeLearn = (EToClientMsg)pPacket.ReadSByte();
                if (msgCodeLearn != EToClientMsg.Msg_OK)
                {
                    Language.ShowToClientMsg(msgCodeLearn);
                    return true;
                }
                int nDataId = pPacket.ReadInt();
                int nSkillId = pPacket.ReadShort();
                // Skill id short, then level byte; the sound plays and the skill is learned only
                // when the servant is found.
                int nSkillLevel = pPacket.ReadByte();
                IcRole pSkillRole = CGameWorld.MainRole().GetServantByDataId(nDataId);
                if (pSkillRole != null)
                {
                    IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang01"), 1f, false, eAudioType.SoundUI);
                    pSkillRole.LearnSkill(nSkillId, nSkillLevel);
                }
                else
                {
                    IcLog.LogWarning(string.Format("servant dataId={0} not found.", nDataId));
                }
                break;
            case (int)eStaticR2CInteractiveType.eD2C_Favor_Ret:
                {
                    int nDataId1 = pPacket.ReadInt();
                    int nShowSkill = pPacket.ReadInt();

                    IcRole pRole1 = CGameWorld.MainRole().GetServantByDataId(nDataId1);
                    if (pRole1 != null)
                    {
                        IcHeroUiManage pHeroUi = IcCommonUIManager.Instance.HeroUiManage;
                        if (null != pHeroUi)
                        {
                            pHeroUi.UpdateRole(pRole1);
                        }
                    }
                }
                break;
            case (int)eStaticR2CInteractiveType.eD2C_SetFight_Ret:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeServant);
                int nDataId0 = pPacket.ReadInt();
                // The zhen index byte places the servant in that slot of the main role, and the
                // panel refreshes that slot.
                int nZhenIndex = pPacket.ReadSByte();
                IcRole pRole0 = CGameWorld.MainRole().GetServant(nDataId0);
                if (pRole0 != null)
                {
                    CGameWorld.MainRole().SetZhenServant(nZhenIndex, pRole0);
                    if (IcCommonUIManager.Instance.ZhenPanelManage)
                    {
                        IcCommonUIManager.Instance.ZhenPanelManage.UpdateServant(nZhenIndex);
                    }
                }
                break;
            case (int)eStaticR2CInteractiveType.eD2C_CancelFight_Ret:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeServant);
                EToClientMsg msgCode92 = (EToClientMsg)pPacket.ReadSByte();
                if ((int)EToClientMsg.Msg_OK == msgCode92)
                {
                    sbyte nZhenIndex1 = pPacket.ReadSByte();
                    // The panel refreshes the slot only when RemoveZhenServant actually returned a
                    // servant.
                    if (CGameWorld.MainRole().RemoveZhenServant(nZhenIndex1) != null)
                    {
                        if (IcCommonUIManager.Instance.ZhenPanelManage)
                        {
                            IcCommonUIManager.Instance.ZhenPanelManage.UpdateServant(nZhenIndex1);
                        }
                    }
                }
                else
                {
                    Language.ShowToClientMsg(msgCode92);
                }
                break;
            case (int)eStaticR2CInteractiveType.eD2C_FenJie_Ret:
                EToClientMsg msgCode93 = (EToClientMsg)pPacket.ReadSByte();
                if ((int)EToClientMsg.Msg_OK == msgCode93)
                {
                        if (IcCommonUIManager.Instance.PreparingPanelManager != null)
                        {
                            IcCommonUIManager.Instance.PreparingPanelManager.UpdateFenJiePanel();
                        }
                }
                else
                {
                    Language.ShowToClientMsg(msgCode93);
                }
                break;
            case (int)eStaticR2CInteractiveType.eD2C_SuccinctChest_Ret:
                EToClientMsg msgCode94 = (EToClientMsg)pPacket.ReadSByte();
                if ((int)EToClientMsg.Msg_OK == msgCode94)
                {
                    short nAddMallPoint = pPacket.ReadShort();

                    IcGetSingerAward get = IcGetSingerAward.CreateInstance();
                    if (get != null)
                    {
                        // SetAward gets the literal 5 as its id argument and the point count from
                        // the packet as its count.
                        get.SetAward(0, 5, nAddMallPoint);
                        get.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f, false);
                    }

                }
                else
                {
                    Language.ShowToClientMsg(msgCode94);
                }
                break;
            case (int)eStaticR2CInteractiveType.eD2C_GiveServantJiang_Ret:
                {
                    int nServantDataId = pPacket.ReadInt();
                    sbyte nJiangIndex = pPacket.ReadSByte();
                    // GiveServantJiang and GetServantJiang are called with false; the preparation
                    // panel refreshes only when the call returns true and the panel exists.
                    if (CGameWorld.MainRole().GiveServantJiang(nServantDataId, nJiangIndex, false)
                        && null != IcCommonUIManager.Instance.GetPreParManager())
                    {
                        IcCommonUIManager.Instance.GetPreParManager().UpdateAllServant();
                    }
                }
                break;
            case (int)eStaticR2CInteractiveType.eD2C_GetServantJiang_Ret:
                {
                    sbyte nJiangIndex = pPacket.ReadSByte();
                    if (CGameWorld.MainRole().GetServantJiang(nJiangIndex, false)
                        && null != IcCommonUIManager.Instance.GetPreParManager())
                    {
                        IcCommonUIManager.Instance.GetPreParManager().UpdateAllServant();
                    }
                }
                break;
            case (int)eStaticR2CInteractiveType.eD2C_RoleDead:
                {
                    int nDeadDataId = pPacket.ReadInt();
                    int nKillerDataId = pPacket.ReadInt();
                    IcRole pDeadRole = CGameWorld.GetRoleManager().GetRole(nDeadDataId);
                    if (pDeadRole != null)
                    {
                        // Only m_bDeadAni is set on the dead role; a positive killer id is looked
                        // up as well.
                        pDeadRole.m_bDeadAni = true;
                        IcRole pKiller = null;
                        if (nKillerDataId > 0)
                        {
                            pKiller = CGameWorld.GetRoleManager().GetRole(nKillerDataId);
                        }
                        string strKiller = pKiller != null ? "by " + pKiller.GetLogName() : string.Empty;
                    }
                }
                break;
            case (int)eStaticR2CInteractiveType.eD2C_Jinjie_Ret:
                {
                    if (null != IcCommonUIManager.Instance.AttributePanelManage)
                    {
                        IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang01"), 1f, false, eAudioType.SoundUI);
                        IcCommonUIManager.Instance.AttributePanelManage.JinjieReturn(pPacket);
                    }
                }
                break;
            case (int)eStaticR2CInteractiveType.eD2C_AddStar_Ret:
                {
                    // The up-star wait closes first; each open panel then plays the sound and
                    // calls its own AddStarReturn with the packet.
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUpStar);
                    if (null != IcCommonUIManager.Instance.ZhaoHuanPanelManage)
                    {
                        IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang01"), 1f, false, eAudioType.SoundUI);
                        IcCommonUIManager.Instance.ZhaoHuanPanelManage.AddStarReturn(pPacket);
                    }
                    if (IcCommonUIManager.Instance.AttributePanelManage != null)
                    {
                        IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang01"), 1f, false, eAudioType.SoundUI);
                        IcCommonUIManager.Instance.AttributePanelManage.AddStarReturn(pPacket);
                    }
                }
                break;
            case (int)eStaticR2CInteractiveType.eD2C_RoleRelive:
                break;
            case (int)eStaticR2CInteractiveType.eD2C_ZhaoHuan_Ret:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHero);
                    EToClientMsg msgCode = (EToClientMsg)pPacket.ReadSByte();
                    if (msgCode == EToClientMsg.Msg_OK)
                    {
                        int nServantDataId = pPacket.ReadInt();
                        // The second summon screen opens only when the servant exists and the
                        // summon panel is open.
                        IcRole pServant = CGameWorld.MainRole().GetServantByDataId(nServantDataId);
                        if (pServant != null && IcCommonUIManager.Instance.ZhaoHuanPanelManage != null)
                        {
                            IcCommonUIManager.Instance.ZhaoHuanPanelManage.ShowZhaoHuanSecond(pServant, true);
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg(msgCode);
                    }
                }
                break;
            case (int)eStaticR2CInteractiveType.eD2C_RemoveServant_Ret:
                {
                    EToClientMsg msgCode = (EToClientMsg)pPacket.ReadSByte();
                    if (msgCode == EToClientMsg.Msg_OK)
                    {
                        int nServantDataId = pPacket.ReadInt();
                        // A servant that was actually removed has GetServantAllItem called on its
                        // equip box when it has one.
                        CBaseCreature pRemoved = CGameWorld.MainRole().RemoveServant(nServantDataId);
                        if (pRemoved != null)
                        {
                            if (pRemoved.GetEquipBox() != null)
                            {
                                pRemoved.GetEquipBox().GetServantAllItem();
                            }
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg(msgCode);
                    }
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled r2c_pet_command command = {0}", bMark));
                break;
        }

        return true;
    }

    public static bool net_r2c_change_scene(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        // WaitCloseNow runs before the sub-command byte is read, so every scene reply ends the
        // pending wait.
        CGameWorld.GetApp().WaitCloseNow();
        short bMark = pPacket.ReadSByte();
        switch (bMark)
        {
            case (int)eStaticR2CChangeScene.E_GotoWildMap:               // 进入下一个场景
                int mapId = pPacket.ReadShort();
                int nMapX = pPacket.ReadShort();
                int nMapZ = pPacket.ReadShort();
                // The spawn position is stored on the main role before ChangeToMap is called.
                CGameWorld.MainRole().m_initPosition = CGameWorld.GetSceneManager().GetPosition(nMapX, nMapZ);
                CGameWorld.GetSceneManager().ChangeToMap(mapId, true, false);  // 切入相应场景
                break;
            // The full-dungeon reply is logged and shown as a queued message.
            case (int)eStaticR2CChangeScene.E_GotoDungeon_Full:
                IcLog.LogError("team dungeon is full, please wait...");
                string strMsg1 = Language.Get("No_CopyMap");
                IcMessageQueue.PushMessage(strMsg1);
                break;
            default:
                IcLog.LogError(string.Format("unhandled r2c_change_scene command = {0}", bMark));
                break;
        }

        return true;
    }

    public static bool net_r2c_dungeon(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        short bMark = pPacket.ReadSByte();
        switch (bMark)
        {
            case (int)eStaticR2CDungeon.E_Dungeon_Enter:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeEnterMap);
                    int nMapId = pPacket.ReadShort();
                    // ChangeToMap runs before ReadFightBaseInfo reads the rest of the packet.
                    CGameWorld.GetSceneManager().ChangeToMap(nMapId);

                    CGameWorld.GetSceneManager().ReadFightBaseInfo(pPacket);

                    // The guide is handled on every entered map except EMap_New_Battle_1.
                    if (nMapId != (int)EMapSpecialID.EMap_New_Battle_1)
                    {
                        IcNewGuideManagerUI.Instance.HandleGuild();
                    }

                }
                break;
            case (int)eStaticR2CDungeon.E_Dungeon_Client_Open_Map:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeEnterMap);
                    int nMapId = pPacket.ReadShort();
                    CGameWorld.GetSceneManager().ChangeToClientMap(nMapId, false, true);
                    // Fight base info follows only when this flag equals 1.
                    sbyte bMark2 = pPacket.ReadSByte();
                    if (bMark2 == 1)
                    {
                        CGameWorld.GetSceneManager().ReadFightBaseInfo(pPacket);
                    }
                    IcNewGuideManagerUI.Instance.HandleGuild(); 
                }

                break;
            case (int)eStaticR2CDungeon.E_Dungeon_Update_Arena:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
                if (IcCommonUIManager.Instance.ArenaPanelManage)
                {
                    IcCommonUIManager.Instance.ArenaPanelManage.UpdateInfo();
                }
                break;
            case (int)eStaticR2CDungeon.E_Dungeon_EnterFail:
                int nResault0 = pPacket.ReadSByte();
                Language.ShowToClientMsg((EToClientMsg)nResault0);
                break;
            case (int)eStaticR2CDungeon.E_GrabDrop:
                CIsObject pOnDrop0 = new CIsObject();
                // A drop whose see-info does not parse makes the handler return false; a parsed
                // drop is added only when a map is loaded.
                if (!pOnDrop0.ReadSeeInfo(pPacket))
                {
                    return false;
                }
                if (CGameWorld.GetMap() != null)
                {
                    CGameWorld.GetMap().AddDropItem(pOnDrop0,true);
                }
                break;
            // The dungeon-clear sending stops first, then the scene manager reads the clear result
            // from the packet.
            case (int)eStaticR2CDungeon.E_Dungeon_Close:  // 副本结束
                // 关闭关卡界面
                CGameWorld.GetGameHandler().StopSendDungeonClear();
                CGameWorld.GetSceneManager().RecvDungeonClear(pPacket);
                break;
            
            case (int)eStaticR2CDungeon.E_Dungeon_GetCourageCard:
                CGameWorld.MainRole().ReadInitShowCard(pPacket);
                break;
            case (int)eStaticR2CDungeon.E_Dungeon_GetCourageCardRet:
                {
                    IcCombatSettlementUI pCombatSmt = IcCommonUIManager.Instance.CombatSettlementManage;
                    if (pCombatSmt != null)
                    {
                        pCombatSmt.ReadCourageCardEnd(pPacket);
                    }
                }
                break;
            // The dungeon-clear sending stops before the return to the city, as in the close case
            // above.
            case (int)eStaticR2CDungeon.E_Dungeon_ReturnToCity: // 副本返回到主城内
                // 关闭关卡界面
                CGameWorld.GetGameHandler().StopSendDungeonClear();
                CGameWorld.GetSceneManager().ReturnToCity();
                break;

            case (int)eStaticR2CDungeon.E_Dungeon_UpdateCard:
                {
                    IcCombatSettlementUI pCombatSmt = IcCommonUIManager.Instance.CombatSettlementManage;
                    if (pCombatSmt != null)
                    {
                        pCombatSmt.RecvDungeonCard(pPacket);
                    }
                }
                break;
            case (int)eStaticR2CDungeon.E_ReportProcess:
                break;
            case (int)eStaticR2CDungeon.E_Dungeon_Update_WorldMap:
                if (null != IcCommonUIManager.Instance.WorldMapUIManage)
                {
                    IcCommonUIManager.Instance.WorldMapUIManage.CloseWait();
                    IcCommonUIManager.Instance.WorldMapUIManage.ReadQuickFight(pPacket);
                }
                break;
            case (int)eStaticR2CDungeon.E_Pvp_Result:// 竞技场结算
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
                    CBaseMap pMap = CGameWorld.GetMap();
                    // The PvP result is read only while the current map is an arena map; elsewhere
                    // the packet stays unread.
                    if (pMap != null && pMap.IsArenaMap())
                    {
                        CGameWorld.GetArenaDataManage().ReadPvpResultData(pPacket);
                    }
                }
                break;
            case (int)eStaticR2CDungeon.E_Dungeon_Update_CopyMap:
                {
                    EToClientMsg msgCode = (EToClientMsg)pPacket.ReadSByte();
                    // Success refreshes the world map from the server data and rechecks chapter
                    // boxes.
                    if ((int)msgCode == (int)EToClientMsg.Msg_OK)
                    {
						if (IcCommonUIManager.Instance.WorldMapUIManage != null)
						{
							IcCommonUIManager.Instance.WorldMapUIManage.UpdateFromServer();
						}
                        CGameWorld.MainRole().CleckChapterBox();
                    }
                    else
                    {
                        Language.ShowToClientMsg(msgCode);
                    }
                }
                break;
            case (int)eStaticR2CDungeon.E_Dungeon_UpgradeJunXianResult:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUpJunXianSkill);
                    EToClientMsg msgCode = (EToClientMsg)pPacket.ReadSByte();
                    // The skill index is read before the code is tested, so it is consumed on
                    // failure as well.
                    sbyte skillIndex = pPacket.ReadSByte();
                    if ((int)msgCode == (int)EToClientMsg.Msg_OK)
                    {
                        IcJunXianPanel pUpLight = IcCommonUIManager.Instance.GetJunXianPanel();
                        if (null != pUpLight)
                        {
                            pUpLight.UpdateReturn(skillIndex);
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg(msgCode);
                    }
                }
                break;

            default:
                IcLog.LogError(string.Format("unhandled r2c_dungeon command = {0}", bMark));
                break;
        }

        return true;
    }

    public static bool net_l2c_friend_command(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        // Passes the whole packet to the sociality data and returns its result.
        return CGameWorld.GetSocialityData().ReceFriendData(pPacket);
    }

    public static bool net_r2c_shop_item(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int nCmd = pPacket.ReadSByte();
        switch (nCmd)
        {
            case (int)eStaticMallAc.eS2C_RetSellItem:        // 出售物品返回
            case (int)eStaticMallAc.eS2C_RetSellAllItem:  // 物品出售全部返回
                {
                    sbyte nErrCode = pPacket.ReadSByte();
                    // A successful sell does nothing here; any error marks the sell-or-FenJie
                    // panel's items as done.
                    if (nErrCode == (int)EToClientMsg.Msg_OK)
                    {
                    }
                    else
                    {
                        IcEquipSellOrFenJieUI pFenJieSellUI =
                            ((IcEquipSellOrFenJieUI)IcCommonUIManager.Instance.GetComponentInChildren<IcEquipSellOrFenJieUI>());
                        if (pFenJieSellUI != null)
                        {
                            pFenJieSellUI.SetItemsDone();
                        }
                    }
                }
                break;

            case (int)eStaticMallAc.eR2C_BuyItemRet://vip商店购买
                {
                    short nId = pPacket.ReadShort();
                    // An id of -1 asks for the mall quota data again and returns false, leaving
                    // the rest unread.
                    if (nId == -1)
                    {
                        CGameWorld.GetItemManager().SendGetMallQuotaData();
                        return false;
                    }
                    sbyte nErr = pPacket.ReadSByte();
                    // Only an error byte of 1 means the purchase succeeded.
                    if (nErr == 1)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Text_BuySuccessful"));
                        stVipShopData stItem = CGameWorld.GetItemManager().GetVipShopItem(nId);
                        if (stItem != null)
                        {
                            // With the shop panel open only it is refreshed; otherwise the text
                            // effect and add-stuff panels are refreshed.
                            if (null != IcCommonUIManager.Instance.GetShopManage())
                            {
                                IcCommonUIManager.Instance.GetShopManage().UpdateNowShopItem();
                            }
                            else
                            {
                                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                                {
                                    IcCommonUIManager.Instance.TextEffectUIManage.UpdateAddStuff();
                                }
                                if (IcCommonUIManager.Instance.AddStuffUIManage != null)
                                {
                                    IcCommonUIManager.Instance.AddStuffUIManage.UpdateInfo();
                                }
                            }
                        }
                        // The op-activity shop and the backpack capacity are refreshed after every
                        // successful purchase.
                        if (IcCommonUIManager.Instance.OpActivityManage != null)
                        {
                            IcCommonUIManager.Instance.OpActivityManage.ClearinfoParent();
                            IcCommonUIManager.Instance.OpActivityManage.UpdateShop();
                        }
                        if(null != IcCommonUIManager.Instance.HeroEquipManage)
                        {
                            IcCommonUIManager.Instance.HeroEquipManage.UpdateBackCapacity();
                        }
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(Language.Get("Text_BuyFail"));
                    }
                }
                break;
            case (int)eStaticMallAc.eR2C_LimitActivityInfo:
                CGameWorld.GetItemManager().ReadLimitShopData(pPacket);
                break;
        }

        return true;
    }

    public static bool net_r2c_chengjiu(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int nCmd = pPacket.ReadSByte();
        switch (nCmd)
        {
            case (int)eStaticR2CChengJiu.eR2C_UpdateOneChengJiu:
                {
                    if (CGameWorld.GetChengJiuData() != null)
                    {
                        // A pushed single update calls ReadOneChengJiuInfo with false; the award
                        // reply below calls it with true.
                        CGameWorld.GetChengJiuData().ReadOneChengJiuInfo(pPacket, false);
                    }
                }
                break;
            case (int)eStaticR2CChengJiu.eR2C_GetChengJiuAwardRet:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGetCJAward);
                    // The ChengJiu and hero HuoYue replies read their code with ReadByte rather
                    // than ReadSByte.
                    EToClientMsg msgCode = (EToClientMsg)pPacket.ReadByte();
                    if (msgCode == EToClientMsg.Msg_OK)
                    {
                        if (CGameWorld.GetChengJiuData() != null)
                        {
                            // Success reads the updated entry, then refreshes three panels when
                            // they are open.
                            CGameWorld.GetChengJiuData().ReadOneChengJiuInfo(pPacket, true);
                        }
                        if (null != IcCommonUIManager.Instance.AchievementPanelManage)
                        {
                            IcCommonUIManager.Instance.AchievementPanelManage.TriggerFromServer();
                        }
                        if (null != IcCommonUIManager.Instance.LiBaoManage)
                        {
                            IcCommonUIManager.Instance.LiBaoManage.TriggerFromServer();
                        }
                        if (null != IcCommonUIManager.Instance.CityHandUIManage)
                        {
                            IcCommonUIManager.Instance.CityHandUIManage.SetHuoYueTip(true);
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg(msgCode);
                    }
                }
                break;
            case (int)eStaticR2CChengJiu.eR2C_AllChengJiu:
                {
                    if (CGameWorld.GetChengJiuData() != null)
                    {
                        CGameWorld.GetChengJiuData().ReadAllChengJiuInfo(pPacket);
                    }
                }
                break;
            case (int)eStaticR2CChengJiu.eR2C_UpdateHuoYue:
                {
                    if (CGameWorld.GetHuoYueData() != null)
                    {
                        CGameWorld.GetHuoYueData().UpdateHuoYueInfo(pPacket);
                    }
                }
                break;
            case (int)eStaticR2CChengJiu.eR2C_AllHuoYue:
                {
                    if (CGameWorld.GetHuoYueData() != null)
                    {
                        CGameWorld.GetHuoYueData().ReadAllHuoYueInfo(pPacket);
                    }
                }
                break;
            case (int)eStaticR2CChengJiu.eR2C_UpdateHuoYueState:
                {
                    if (CGameWorld.GetHuoYueData() != null)
                    {
                        CGameWorld.GetHuoYueData().UpdateState(pPacket);
                    }
                }
                break;
            case (int)eStaticR2CChengJiu.eR2C_AllHeroHuoYue:
                {
                    if (CGameWorld.GetHuoYueData() != null)
                    {
                        CGameWorld.GetHuoYueData().ReadHeroHuoYueAll(pPacket);
                    }
                }
                break;
            case (int)eStaticR2CChengJiu.eR2C_AddHeroHuoYue:
                {
                    // The HuoYue type byte is read before the data check, so it is consumed even
                    // when no HuoYue data exists.
                    EHeroHuoYueType huoYueType = (EHeroHuoYueType)pPacket.ReadByte();
                    if (CGameWorld.GetHuoYueData() != null)
                    {
                        CGameWorld.GetHuoYueData().AddHeroHuoYue(huoYueType);
                    }
                }
                break;
            case (int)eStaticR2CChengJiu.eR2C_FinishHeroHuoYueRet:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHeroHuoYue);
                    EToClientMsg msgCode = (EToClientMsg)pPacket.ReadByte();
                    // A failed code returns at once after showing the message.
                    if (msgCode != EToClientMsg.Msg_OK)
                    {
                        Language.ShowToClientMsg(msgCode);
                        return true;
                    }
                    EHeroHuoYueType huoYueType = (EHeroHuoYueType)pPacket.ReadByte();
                    CGameWorld.GetHuoYueData().FinishedHeroHuoYue(huoYueType);
                    stHeroHuoYue stHuoYue = CGameWorld.GetHuoYueData().FindHeroHuoYue(huoYueType);
                    if (stHuoYue != null)
                    {
                        IcRoleInfo pNowHero = CGameWorld.GetHuoYueData().m_pNowHero;
                        IcGetAward award = IcGetAward.CreateInstance();
                        if (award != null)
                        {
                            // The popup shows the current hero's debris type id negated, with the
                            // HuoYue entry's award count.
                            award.SetAward(0, -pNowHero.GetNeedDebrisTypeId(), stHuoYue.m_iAwardCount);
                            award.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                        }
                    }
                    if (null != IcCommonUIManager.Instance.OpActivityManage)
                    {
                        IcCommonUIManager.Instance.OpActivityManage.UpdateHeroHuoYue();
                    }
                }
                break;
            case (int)eStaticR2CChengJiu.eR2C_HeroHuoYueZhaoHuanRet:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHeroHuoYue);
                    EToClientMsg msgCode = (EToClientMsg)pPacket.ReadByte();
                    if (msgCode != EToClientMsg.Msg_OK)
                    {
                        Language.ShowToClientMsg(msgCode);
                        return true;
                    }
                    // Two shorts set the summon type id and count before the lottery panel is
                    // refreshed or opened.
                    CGameWorld.GetHuoYueData().NowZhaoHuanTypeId = pPacket.ReadShort();
                    CGameWorld.GetHuoYueData().NowZhaoHuanCount = pPacket.ReadShort();
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_HeroHuoYue;
                    if (null != IcCommonUIManager.Instance.LotteryUIManage)
                    {
                        IcCommonUIManager.Instance.LotteryUIManage.ShowHeroHuoYue();
                    }
                    else
                    {
                        // With no lottery panel open, the opActivity window is deleted and the
                        // lotterypanel window shown.
                        IcCommonUIManager.Instance.DeleteWindow("opActivity");
                        IcCommonUIManager.Instance.ShowWindow("lotterypanel", EWindowOpenType.EWT_None);
                    }
                }
                break;
            case (int)eStaticR2CChengJiu.eR2C_EquipHeChengRet:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHeCheng);
                    EToClientMsg msgCode = (EToClientMsg)pPacket.ReadByte();
                    if (msgCode != EToClientMsg.Msg_OK)
                    {
                        Language.ShowToClientMsg(msgCode);
                        return true;
                    }
                    int typeId = pPacket.ReadShort();
                    int strengthCount = pPacket.ReadShort();
                    // Strengthening is applied to the backpack item of that type only when the
                    // count is above 0.
                    if (strengthCount > 0)
                    {
                        CIsObject equip = CGameWorld.MainRole().GetBackPack().QueryItemByTypeId(typeId);
                        if (equip != null)
                        {
                            equip.QianghuaItem(strengthCount, null);
                        }
                    }
                    if (IcCommonUIManager.Instance.EquipHeChengPanel != null)
                    {
                        IcCommonUIManager.Instance.EquipHeChengPanel.UpdateEquipHeCheng(typeId);
                    }
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled r2c_chengjiu command = {0}", nCmd));
                break;
        }

        return true;
    }

    public static bool net_l2c_chat(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        // Chat is handled only once the ChengJiu data object exists; before that false is returned
        // and the packet stays unread.
        IcChengJiuDataManage pAch = CGameWorld.GetChengJiuData();
        if (pAch == null)
        {
            return false;
        }
        CGameWorld.GetUIManager().GetChatUIData().SetChatInfo(pPacket);

        return true;
    }

    public static bool net_r2c_use_skill(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        // This handler and the one-line handlers after it null-check the packet and hand it to one
        // reader; those whose reader returns nothing report true.
        CGameWorld.GetFightManager().RecvUseSkill(pPacket);
        return true;
    }

    public static bool net_r2c_effect_list(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        CGameWorld.GetFightManager().RecvEffectList(pPacket);
        return true;
    }

    public static bool net_r2c_show_other_type(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        CGameWorld.GetFightManager().RecvShowOtherType(pPacket);
        return true;
    }

    public static bool net_r2c_relive(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        CGameWorld.GetFightManager().RecvRelive(pPacket);
        return true;
    }

    public static bool net_r2c_update_state_attr(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }

        CGameWorld.GetFightManager().RecvUpdateStateAttr(pPacket);

        return true;
    }

    public static bool net_r2c_skill_hp(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        CGameWorld.GetFightManager().RecvSkillHp(pPacket);
        return true;
    }

    public static bool net_r2c_skill_att(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        CGameWorld.GetFightManager().RecvSkillAtt(pPacket);
        return true;
    }

    public static bool net_r2c_dixiao_hp(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        CGameWorld.GetFightManager().RecvDixiaoHp(pPacket);
        return true;
    }

    public static bool net_r2c_teshu_hp(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        CGameWorld.GetFightManager().RecvTeshuHp(pPacket);
        return true;
    }

    public static bool net_r2c_fanshan_hp(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        CGameWorld.GetFightManager().RecvFanshanHp(pPacket);
        return true;
    }

    public static bool net_r2c_fight_hp(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        CGameWorld.GetFightManager().RecvFightHp(pPacket);
        return true;
    }

    public static bool net_r2c_level_up(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        CGameWorld.GetRoleManager().ReadRoleUp(pPacket);
        return true;
    }

    public static bool net_r2c_killed(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        CGameWorld.GetFightManager().RecvKilled(pPacket);
        return true;
    }

    public static bool net_r2c_begin_see(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        // This one and the two after it return the fight manager's own result instead of a fixed
        // true.
        return CGameWorld.GetFightManager().RecvBeginSee(pPacket);
    }

    public static bool net_r2c_end_see(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        return CGameWorld.GetFightManager().RecvEndSee(pPacket);
    }

    public static bool net_r2c_show_type(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        return CGameWorld.GetFightManager().RecvShowType(pPacket);
    }

    public static bool net_r2c_team(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
		// Team packets from this server go to RecvR2CTeam; net_l2c_team sends its packets to
		// RecvL2CTeam.
		CGameWorld.GetTeamManager().RecvR2CTeam(pPacket);
		return true;
    }

    /// <summary>
    /// Dispatches a second group of events: favor, trial reset, trial floors, adventure awards,
    /// training, YuanZheng, MiJing, ShiLian, crystal carrying, deep sea and arena tower notices.
    /// Most cases read a result where 0 means success and show any other value as an EToClientMsg;
    /// unknown sub-commands are ignored.
    /// </summary>
    public static bool net_r2c_new_2_even(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case (int)eStaticR2CNew2Even.eR2C_Favor_Ret:
                {
                    int code = pPacket.ReadSByte();
                    // Success here is code 0 rather than a comparison with Msg_OK; the value is
                    // read only on success.
                    if (code == 0)
                    {
                        int nValue = pPacket.ReadInt();
                        if (null != IcCommonUIManager.Instance.HeroUiManage)
                        {
                            IcCommonUIManager.Instance.HeroUiManage.FavorReturn(nValue);
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)code);
                    }
                }
                break;
            case (int)eStaticR2CNew2Even.eR2C_ResetPvpChance:
                {
                    int code = pPacket.ReadSByte();
                    if (code == 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("ResetTrialSuccess"));
                        if (null != IcTrialMain.instance)
                        {
                            IcTrialMain.instance.UpdateRemainChance(true);
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)code);
                    }
                    // The activity panel's wait is closed on both outcomes.
                    IcActivityPanelManager m = IcCommonUIManager.Instance.ActivityManage;
                    if(null != m)
                    {
                        m.CloseWait();
                    }
                }
                break;

            case (int)eStaticR2CNew2Even.eR2C_GetNewTempleAward:    // 继续进入下一层

                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLouEnd);
                int nRetCode = pPacket.ReadSByte();
                // The next floor loads only when the server's wave equals the map's current wave;
                // a mismatch ends silently.
                if (nRetCode == 0)
                {
                    CBaseMap pMap = CGameWorld.GetMap();
                    if (pMap != null && pMap.IsLouMap())
                    {
                        int nCurWave = pPacket.ReadShort();
                        int nTempWave = pMap.currentWave;
                        if (nCurWave == nTempWave)
                        {
                            // Waves above 99 open the IsTrialMax dialog, whose button calls
                            // ReturnToCity.
                            if (nCurWave > 99)
                            {
                                IcMessageBox.ShowMessage(Language.Get("IsTrialMax"), Language.Get("OK"), string.Empty, ReturnToCity);
                                return true;
                            }
                            stTrialLvl trialLvl;
                            // A wave with no trial level data ends the case without any change.
                            if (!CGameWorld.GetTrialManager().GetTrialLevel(nCurWave, out trialLvl))
                            {
                                return true;
                            }
                            // The main role's level must reach the wave's minLvl; a lower level
                            // opens a dialog whose button returns to the city.
                            if (CGameWorld.MainRole().GetLevel() < trialLvl.minLvl)
                            {
                                IcMessageBox.ShowMessage(string.Format(Language.Get("FormatShiLianNeed"),trialLvl.minLvl), Language.Get("OK"), string.Empty, ReturnToCity);
                                return true;
                            }
                            // GetAwardCount(-1) is compared with empty bag slots, so 3 needed with
                            // 2 empty blocks the floor and opens the bag dialog.
                            int nCost = trialLvl.GetAwardCount(-1);
                            if (CGameWorld.MainRole().GetEmptyItemCount() < nCost)
                            {
                                IcMessageBox.ShowMessage(Language.Get("TrialPackNotEnough"), Language.Get("OK"), string.Empty, ReturnToCity);
                                return true;
                            }
                            // The level UI is hidden, then the wave after the current one is
                            // loaded.
                            pMap.HideLevel();
                            pMap.LoadWave(pMap.currentWave + 1);
                        }
                    }
                }
                else
                {
                    Language.ShowToClientMsg((EToClientMsg)nRetCode);
                }
                break;
            case (int)eStaticR2CNew2Even.eR2C_ChangeAdventureAward://改变副本奖励
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeActivity);
                // The display list is cleared before the code is checked, so a failure leaves it
                // empty.
                CGameWorld.GetTrialManager().ClearDisplay();
                int nCode = pPacket.ReadSByte();
                if (nCode == 0)
                {
                    sbyte nCount = pPacket.ReadSByte();
                    int nWave = pPacket.ReadShort();
                    stGetAward stAward = new stGetAward();
                    StringBuilder strTem = new StringBuilder(128);
                    CGameWorld.GetTrialManager().ClearAwardList();
                    int index = 0;
                    // Up to nCount awards, one per wave from nWave upward; a type byte of 0 ends
                    // the list early. A count of 3 from wave 10 labels waves 10, 11 and 12.
                    while (index < nCount)
                    {
                        sbyte nType = pPacket.ReadSByte();
                        if (nType == 0)
                        {
                            break;
                        }
                        // Setting Length to 0 reuses one builder for every award line.
                        strTem.Length = 0;
                        // An award whose ReadCmd fails is skipped, but the index and the wave
                        // still advance.
                        if (stAward.ReadCmd(pPacket))
                        {
                            // Each line is the level label for the current wave, a yellow colour
                            // tag, then the award's own text.
                            strTem.AppendFormat(string.Format(Language.Get("AwardLevel"), nWave));
                            strTem.Append(IcRichTextUtil.ColorFormat(IcColorDB.YELLOW));
                            stAward.AppendStringBuilder(strTem);
                            CGameWorld.GetTrialManager().AddDisplay(strTem.ToString());
                            CGameWorld.GetTrialManager().AddAwardItem(stAward);
                        }

                        index++;
                        nWave++;
                    }
                    stAward = null;
                    if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsLouMap())
                    {
                        IcCommonUIManager.Instance.DeleteWindow("shiLianSuccessPanel");
                    }

                    if (null != IcCommonUIManager.Instance.ActivityManage)
                    {
                        IcCommonUIManager.Instance.ActivityManage.QuickShiLian(nCount);
                    }
                }
                else
                {
                    Language.ShowToClientMsg((EToClientMsg)nCode);
                }
                break;
            case (int)eStaticR2CNew2Even.eR2C_Machinate_Machinate_Ret:  //培养
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHero);
                int nCode17 = pPacket.ReadSByte();
                if (nCode17 == 0)
                {
                    int nDataId60 = pPacket.ReadInt();
                    int nValue = pPacket.ReadSByte();
                    // Success fields: servant id int, value byte, a Zhui flag byte where 1 means
                    // true, then a fail count byte.
                    bool bZhui = 1 == pPacket.ReadSByte();
                    sbyte nFailValue = pPacket.ReadSByte();
                    CBaseCreature pServant = CGameWorld.MainRole().GetServantByDataId(nDataId60);
                    if (pServant != null)
                    {
                        pServant.m_iZhuHunFail = nFailValue;
                        // m_iZhuHunFail is updated whenever the servant exists; the eOD_Zhui
                        // attribute and the recount happen only when the flag is set.
                        if (bZhui)
                        {
                            pServant.SetAttr((int)eObjectAttr.eOD_Zhui, nValue);
                            pServant.CountAttr();
                        }
                    }
                    if (null != IcCommonUIManager.Instance.AttributePanelManage)
                    {
                        IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang02"), 1f, false, eAudioType.SoundUI);
                        IcCommonUIManager.Instance.AttributePanelManage.ZhuHunReturn(bZhui);
                    }
                }
                else
                {
                    Language.ShowToClientMsg((EToClientMsg)nCode17);
                }
                break;
            case (int)eStaticR2CNew2Even.eR2C_ResetColorFightAttr:  //重置元征属性 
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeYuanZhengReset);
                int nCode22 = pPacket.ReadSByte();
                if (nCode22 == 0)
                {
                    IcMessageQueue.PushMessage(Language.Get("UpdateOk"));
                    if (IcCommonUIManager.Instance.ActivityManage)
                    {
                        IcCommonUIManager.Instance.ActivityManage.UpdateYuanZhengInfo();
                    }
                }
                else
                {
                    Language.ShowToClientMsg((EToClientMsg)nCode22);
                }
                break;
            case (int)eStaticR2CNew2Even.eR2C_SyncColorFightAttr:  //主角&&武将&&奇遇【同步元征基础属性】
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeYuanZhengBegin);
                int nCode23 = pPacket.ReadSByte();
                if (nCode23 == 0)
                {
                    // Servant HP and then monster HP are read, in that order, before the select
                    // screen opens.
                    CGameWorld.MainRole().ReadAllServantYuanZhengHp(pPacket);
                    CGameWorld.MainRole().ReadYuanZhengMonsterHp(pPacket);
                    if (null != IcCommonUIManager.Instance.ActivityManage)
                    {
                        IcCommonUIManager.Instance.ActivityManage.ShowYuanZhengSelect();
                    }
                }
                else
                {
                    Language.ShowToClientMsg((EToClientMsg)nCode23);
                }
                break;
            case (int)eStaticR2CNew2Even.eR2C_Update_Color_Hp:  //「增量更新」返回元征当前血量
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeYuanZhengEnd);
                int nCode24 = pPacket.ReadSByte();
                if (nCode24 == 0)
                {
                    sbyte nValue24 = pPacket.ReadSByte();
                    // A value of 1 hides the level on a YuanZheng map, reads monster HP and opens
                    // the success panel; any other value opens the resurrection panel.
                    if (nValue24 == 1)
                    {
                        CBaseMap pMap = CGameWorld.GetMap();
                        if (pMap != null && pMap.IsYuanZhengMap())
                        {
                            pMap.HideLevel();
                        }
                        CGameWorld.MainRole().ReadYuanZhengMonsterHp(pPacket);
                        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_YuanZhengAward;
                        // The current map-type window is deleted before the success window is
                        // shown.
                        IcCommonUIManager.Instance.DeleteWindow(IcCommonUIManager.Instance.GetMapType());
                        IcCommonUIManager.Instance.ShowWindow("fightSuccessPanel", EWindowOpenType.EWT_None);
                    }
                    else
                    {
                        //短线重连处理，接收到直接复活
                        IcCommonUIManager.Instance.ShowResurrePanel();
                    }
                }
                else
                {
                    Language.ShowToClientMsg((EToClientMsg)nCode24);
                }
                break;
            case (int)eStaticR2CNew2Even.eR2C_ColorFightAdventureInfo://元征活动澡房奖励
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeYuanZhengEnd);
                int nCode25 = pPacket.ReadSByte();
                if (nCode25 == 0)
                {
                    CGameWorld.GetArenaDataManage().ReadYuanZhengAwardData(pPacket);
                    if (IcCommonUIManager.Instance.ActivityManage)
                    {
                        IcCommonUIManager.Instance.ActivityManage.UpdateYuanZhengInfo();
                    }
                }
                else
                {
                    Language.ShowToClientMsg((EToClientMsg)nCode25);
                }
                break;
            case (int)eStaticR2CNew2Even.eR2C_GetColorFightAward: // 直接领取
                // The box award id is stored, then the activity window is replaced by the lottery
                // window.
                CGameWorld.MainRole().m_iYuanZhengBoxJiangId = pPacket.ReadShort();
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_YuanZhengAward;
                IcCommonUIManager.Instance.DeleteWindow("activitypanel");
                IcCommonUIManager.Instance.ShowWindow("lotterypanel", EWindowOpenType.EWT_None);
                break;
            case (int)eStaticR2CNew2Even.eR2C_SyncMiJingInfo: // 同步秘境信息
                CGameWorld.MainRole().ReadUpdateMijng(pPacket);
                break;
            case (int)eStaticR2CNew2Even.eR2C_MiJing_Ret: // 秘境Ret
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMiJing);
        		sbyte bRetF = pPacket.ReadSByte();

				int errCode = 0;
				// Sub-codes 1, 3 and 5 carry an error code and 4 carries award data; any other
				// value reads nothing more.
				switch (bRetF)
				{
					case 1:
						errCode = pPacket.ReadSByte();
						if (errCode == (int)EToClientMsg.Msg_OK)
						{
							// On success a MiJing id byte selects the fight entry on the world map
							// when that panel is open.
							int mijingID = pPacket.ReadSByte();
							if ( null != IcCommonUIManager.Instance.WorldMapUIManage)
							{
								IcCommonUIManager.Instance.WorldMapUIManage.SetFightMiJing(mijingID);
							}
						}
						else
						{
							Language.ShowToClientMsg((EToClientMsg)errCode);
						}
						break;
					case 3:
						errCode = pPacket.ReadSByte();
						if (errCode == (int)EToClientMsg.Msg_OK)
						{
							// On success the main role reads one MiJing entry update from the
							// packet.
							CGameWorld.MainRole().UpdateMijingOne(pPacket);
						}
						else
						{
							Language.ShowToClientMsg((EToClientMsg)errCode);
						}
						break;
					case 4:
						CGameWorld.GetArenaDataManage().ReadMiJingAward(pPacket);
						break;
					case 5:
						errCode = pPacket.ReadSByte();
						if (errCode != (int)EToClientMsg.Msg_OK)
						{
							Language.ShowToClientMsg((EToClientMsg)errCode);
						}
						break;
				}
                break;
            case (int)eStaticR2CNew2Even.eR2C_GetAward_ShiLian: // 领取试炼成就
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeShiLian);
                EToClientMsg code107 = (EToClientMsg)pPacket.ReadSByte();
                if (code107 == EToClientMsg.Msg_OK)
                {
                    CGameWorld.GetArenaDataManage().ReadShiLianAward(pPacket);
                }
                else
                {
                    Language.ShowToClientMsg(code107);
                }
                break;
            case (int)eStaticR2CNew2Even.eR2C_NOTICE_CARRY_GUILD_CRYSTAL://提出送仙晶石
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                int nResult = pPacket.ReadSByte();
                int nPlayerId = pPacket.ReadInt();
                // With result 1, the main role gets a removal message when it is the player named;
                // any other player id goes to the UI data callback.
                if (nResult == 1)
                {
                    if (nPlayerId == CGameWorld.MainRole().m_iDataId)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Text_YouBeiTiChuDuoChengHuoDong"));
                    }
                    else
                    {
                        CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal, nPlayerId);
                    }
                }
                break;
            case (int)eStaticR2CNew2Even.eR2C_NOTIFY_MEMBER_CARRY_CRYSTAL://通知其他队员开始送宝耐暗
                int nPlayerId1 = pPacket.ReadInt();
                int nGuidlId = pPacket.ReadInt();
                string strMemberName = pPacket.ReadString();
                IcRole pRole = CGameWorld.GetRoleManager().GetRole(nPlayerId1);
                if (pRole != null)
                {
                    // The role is renamed to a prefix, a colon and the member name, and its guild
                    // fields are set before its title refresh.
                    pRole.SetName(string.Format("{0}:{1}", Language.Get("GuildDuoChengShuiJing"), strMemberName));
                    pRole.guildName = strMemberName;
                    pRole.m_iGuildId = nGuidlId;

                    pRole.UpdateTitle();
                }
                IcMessageQueue.PushMessage(string.Format(Language.Get("Text_ShuiJingBeiQiangZhan"),strMemberName));

                break;
            case (int)eStaticR2CNew2Even.eR2C_ENTER_DEEP_SEA_RET:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeCourageSea);
                EToClientMsg code121 = (EToClientMsg)pPacket.ReadSByte();
                // A failed code returns early after showing the message.
                if (code121 != EToClientMsg.Msg_OK)
                {
                    Language.ShowToClientMsg(code121);
                    return true;
                }
                if (null != IcCommonUIManager.Instance.CourageSea)
                {
                    IcCommonUIManager.Instance.CourageSea.RestartCourateSeaOk();
                }
                break;
            case (int)eStaticR2CNew2Even.eR2C_NOTICE_ARENA_ERROR://竞技场出错
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
                EToClientMsg code124 = (EToClientMsg)pPacket.ReadSByte();
                Language.ShowToClientMsg(code124);
                break;
            case (int)eStaticR2CNew2Even.eR2C_NOTICE_PASS_TOWER://过关斩将失败
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
                EToClientMsg code126 = (EToClientMsg)pPacket.ReadSByte();
                Language.ShowToClientMsg(code126);
                // On a tower failure the role returns to the city and the current challenge role
                // is cleared.
                CGameWorld.GetSceneManager().ReturnToCity();
                IcArenaTower.Instance.ClearNowChallengeRole();
                break;
            case (int)eStaticR2CNew2Even.eR2C_NOTICE_TOWER_TILE://过关斩将战力
                IcArenaTower.Instance.ChallengeAwardTowerAward(pPacket);
                break;
			default:
				break;
        }
        return true;
    }

    /// <summary>
    /// Button callback for the trial dialogs in net_r2c_new_2_even; it returns the role to the
    /// city.
    /// </summary>
    private static void ReturnToCity(object[] ps)
    {
        CGameWorld.GetSceneManager().ReturnToCity();
    }

    public static bool net_l2c_team(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
		// Team packets from the login server go to RecvL2CTeam.
		CGameWorld.GetTeamManager().RecvL2CTeam(pPacket);
        return true;
    }

    /// <summary>
    /// Handles login-server events: big boss signups, LiPin gifts, rankings, another login, arena
    /// and plunder data, promotion results, red envelope card results and title info. Sub-commands
    /// without a case fall out of the switch with no log.
    /// </summary>
    public static bool net_l2c_even(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int nCmd = pPacket.ReadSByte();
        switch (nCmd)
        {
            // The big boss cases each hand the packet to one team manager reader.
            case (int)eStaticL2CTeam.eL2C_BIGBOSS_BAOMING_RET:
                CGameWorld.GetTeamManager().ReadAllBaoMingBigBoss(pPacket);
                break;
            case (int)eStaticL2CTeam.eL2C_P_BIGBOSS_ADD_RET:
                CGameWorld.GetTeamManager().ReadPlayerAddToBigBoss(pPacket);
                break;
            case (int)eStaticL2CTeam.eL2C_P_BIGBOSS_REMOVE_RET:
                CGameWorld.GetTeamManager().ReadPlayerRemoveForBigBoss(pPacket);
                break;
            case (int)eStaticL2CTeam.eL2C_CREATE_BIGBOSS_FRIEND:
                CGameWorld.GetTeamManager().CreateBigBossFriend(pPacket);
                break;
            case (int)eStaticL2CTeam.eL2C_BIGBOSS_BEGIN_RET:
                CGameWorld.GetTeamManager().ReadStartFightBigBoss(pPacket);
                break;
            case (int)eStaticL2CTeam.eL2C_BIGBOSS_LOCK_RET:
                CGameWorld.GetTeamManager().ReadLockBigBoss(pPacket);
                break;
            case (int)eStaticL2CTeam.eL2C_SEND_LIPIN:
                CGameWorld.GetMailDataManage().UpLiPin(pPacket);
                break;
            case (int)eStaticL2CTeam.eL2C_RECE_LIPIN:
                CGameWorld.GetMailDataManage().ReceLiPin(pPacket);
                break;
            case (int)eStaticL2CTeam.eRetPaiHang:
                CGameWorld.GetApp().RecePaiHang(pPacket);
                break;
            case (int)eStaticL2CTeam.eOtherLogin:// 顶号 
                // Another login took the account: the error flag is set, the message shown and a
                // new login started.
                CGameWorld.m_isLoginError = true;
                IcMessageBox.ShowMessage(Language.Get("error_login_repeat"));
                CGameWorld.GetGameHandler().LoginAgain();
                break;
            case (int)eStaticL2CTeam.eR2C_QUERY_PLAYER_INFO_RET://查看竞技场玩家信息【竞技场】
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
                CGameWorld.GetArenaDataManage().ReadUpdateCanPvpPlayer(pPacket);
                break;
            case (int)eStaticL2CTeam.eL2C_Check_Jifen_Ret:
                CGameWorld.GetArenaDataManage().ReadFightInfo(pPacket);
                break;
            case (int)eStaticL2CTeam.eR2C_PvpChengDan_Info_Ret:
                CGameWorld.GetArenaDataManage().ReadAddOnePvpJiLu(pPacket);
                break;
            case (int)eStaticL2CTeam.eR2C_All_PvpChengDan_Info_Ret:
                CGameWorld.GetArenaDataManage().ReadAllPvpJiLu(pPacket);
                break;
            case (int)eStaticL2CTeam.eR2C_PvpBreakIn_Ret:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
                int nRank = pPacket.ReadInt();
                string strPlayerName = pPacket.ReadString();
                int nDataId = pPacket.ReadInt();
                // The message is filled with the name, rank and data id in that order.
                IcMessageBox.ShowMessage(string.Format(Language.Get("FormatTiaoZhanChange"), strPlayerName, nRank, nDataId));
                break;
            case (int)eStaticL2CTeam.eR2C_PvpBreakIn_ErrorRet:
                EToClientMsg msgCode94 = (EToClientMsg)pPacket.ReadSByte();
                // A rank-change error refreshes the arena panel instead of showing a message.
                if (msgCode94 == EToClientMsg.Msg_Err_PvpRankChange)
                {
                    if (null != IcCommonUIManager.Instance.ArenaPanelManage)
                    {
                        IcCommonUIManager.Instance.ArenaPanelManage.UpdatePvpRankByAwardUI();
                    }
                }
                else
                {
                    Language.ShowToClientMsg(msgCode94);
                }
                break;
            case (int)eStaticL2CTeam.eR2C_PvpPlayerInfo_Ret://查看竞技场对手信息
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
                EToClientMsg ShowError = (EToClientMsg)pPacket.ReadSByte();
                if (ShowError == EToClientMsg.Msg_OK)
                {
                    CGameWorld.MainRole().ReadLookPlayerInfo(pPacket);
                }
                else
                {
                    Language.ShowToClientMsg(ShowError);
                }
                break;
            case (int)eStaticL2CTeam.eL2C_NOTICE_PLUNDER_LIST_RET:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLueDuoUpdate);
                EToClientMsg code11 = (EToClientMsg)pPacket.ReadSByte();
                if (code11 == EToClientMsg.Msg_OK)
                {
                    CGameWorld.GetArenaDataManage().ReadPlunderList(pPacket);
                }
                else
                {
                    Language.ShowToClientMsg(code11);
                }
                break;
            case (int)eStaticL2CTeam.eL2C_NOTICE_PLUNDER_INFO_RET:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLueDuoFight);

                EToClientMsg code114 = (EToClientMsg)pPacket.ReadSByte();
                if (code114 == EToClientMsg.Msg_OK)
                {
                    CGameWorld.GetArenaDataManage().ReadPlunderPlayerInfo(pPacket);
                }
                else
                {
                    Language.ShowToClientMsg(code114);
                }
                break;
            case (int)eStaticL2CTeam.eR2C_Recevier_Promot://建立推广活动
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypePromotion);
                int result1 = pPacket.ReadSByte();
                // 1 shows success and sets the main role's invited flag; -1 and -2 show their own
                // messages; any other value shows nothing.
                if (result1 == 1)
                {
                    IcMessageQueue.PushMessage(Language.Get("EXCHANGE_MSG_1"));
                    CGameWorld.MainRole().m_bInvitedByPromotion = true;
                }
                else if (result1 == -1)
                {
                    IcMessageQueue.PushMessage(Language.Get("Text_TuiGuangYuanIDIsNotMatch"));
                }
                else if (result1 == -2)
                {
                    IcMessageQueue.PushMessage(Language.Get("Text_AlreadyBangDing"));
                }
                break;
            case (int)eStaticL2CTeam.eR2C_Take_Award_A://推广：领取奖励
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypePromotion);
                // The promotion wait closes before the promotion manager reads the award data.
                CGameWorld.GetPromotionManage().GetCanTakeAwardB(pPacket);
                
                break;
            case (int)eStaticL2CTeam.eR2C_PROMOTE_A_EXCEPTION: // 推广A 异常
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypePromotion);
                int result0 = pPacket.ReadSByte();
                IcMessageQueue.PushMessage("wrong");
                break;
            case (int)eStaticL2CTeam.eR2C_PROMOTE_EXCEPTION: // 推广B 异常
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypePromotion);
                int result = pPacket.ReadSByte();
                IcMessageQueue.PushMessage("wrong");
                break;

            case (int)eStaticL2CTeam.eR2C_RedEnvelope_Use_CollectCard:
                // Both red envelope card cases pass 6 and their own command value to RaadPkInfo.
                CGameWorld.GetPkDataManage().RaadPkInfo(pPacket, 6, (int)eStaticL2CTeam.eR2C_RedEnvelope_Use_CollectCard);
                break;
            case (int)eStaticL2CTeam.eR2C_RedEnvelope_Steal_Card:
                CGameWorld.GetPkDataManage().RaadPkInfo(pPacket, 6, (int)eStaticL2CTeam.eR2C_RedEnvelope_Steal_Card);
                break;
            case (int)eStaticL2CTeam.eL2C_UPDATE_TITLE_INFO:
                CGameWorld.GetChengHaoManage().ReadOwnChengHao(pPacket);
                break;
        }

        return true;
    }

    public static bool net_r2c_info(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int nCmd = pPacket.ReadSByte();
        switch (nCmd)
        {
            // Boss DPS rank data is read only when the rank panel is open.
            case (int)eStaticR2CInfo.eS2C_RetBossDpsRankListUpdate:
                IcBossDpsRankUI pBoss = IcCommonUIManager.Instance.BossDpsRankUIManage;
                if (null != pBoss)
                {
                    pBoss.ReadRankInfo(pPacket);
                }
                break;
            case (int)eStaticR2CInfo.eS2C_RetBossDpsMyDpsValue:
                IcBossDpsRankUI pBoss1 = IcCommonUIManager.Instance.BossDpsRankUIManage;
                if (null != pBoss1)
                {
                    pBoss1.ReadMyDps(pPacket);
                }
                break;
            case (int)eStaticR2CInfo.eS2C_RefreshBossValue:
                int nMapId = pPacket.ReadShort();
                CBaseMap pMap = CGameWorld.GetSceneManager().GetCurrentMap();
                if (pMap != null)
                {
                    // Boss refresh data applies only on a world boss map whose id matches the
                    // packet's map id.
                    if (pMap.IsWorldBossMap() && pMap.m_iId == nMapId)
                    {
                        CGameWorld.GetItemCollection().ReadData(pPacket);
                        IcMessageQueue.PushMessage(Language.Get("TextKillBoss"));
                    }
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled r2c_info command = {0}", nCmd));
                break;
        }
        return true;
    }

    public static bool net_r2c_runscript(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        
        // The packet is passed to the game handler's ClientRunScript.
        CGameWorld.GetGameHandler().ClientRunScript(pPacket);
        return true;
    }

    /// <summary>
    /// Handles guild replies from the login server: creation, lists and searches, requests,
    /// membership changes, logs, kicks, leader changes, mercenaries, guild battles and invitations.
    /// Most cases close the DuoCheng wait and either show a message or hand the packet to the guild
    /// data manager; unknown sub-commands are logged.
    /// </summary>
    public static bool net_l2c_guild_command(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int nCmd = pPacket.ReadSByte();
        switch (nCmd)
        {
            case (int)eStaticL2CGuild.eL2C_CreateGuildRet:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                int rest = pPacket.ReadSByte();
                if (rest == 0)//不可以创建
                {
                    IcMessageQueue.PushMessage(Language.Get("GuildNameHasExist"));
                }
                else//创建仙盟
                {
                    stGuildCreateInfo stInfo = CGameWorld.GetUIDataManager().GuildCreateInfo;
                    // Creation uses the name, declaration and flag stored in the UI data's
                    // GuildCreateInfo.
                    CGameWorld.GetGuildDataManage().CreateGuild(stInfo.strName, stInfo.strXuanYan, stInfo.iQiZhi);
                }
                break;
            case (int)eStaticL2CGuild.eR2C_JuanXian_Not_Enough:
                IcMessageQueue.PushMessage(Language.Get("Text_ZhiWeiIsNotEnough"));
                break;
            case (int)eStaticL2CGuild.eL2C_GuildListRet:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                IcCommonUIManager.Instance.DeleteWindow("guildpanel");
                IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None);
                break;
            case (int)eStaticL2CGuild.eL2C_YongHuRet:
                break;
            case (int)eStaticL2CGuild.eL2C_SearchResultRet:
                CGameWorld.GetGuildDataManage().ReadAllGuildList(pPacket);
                break;
            case (int)eStaticL2CGuild.eL2C_MyGuildRet:
                CGameWorld.GetGuildDataManage().ReadMyGuild(pPacket);
                break;
            case (int)eStaticL2CGuild.eR2C_NOTICE_NEW_REQUIST:
                // A new join request only raises the flag in UI data; no fields are read.
                CGameWorld.GetUIDataManager().IsHasGuildRequestMsg = true;
                break;
            case (int)eStaticL2CGuild.eL2C_RequestListRet:
                CGameWorld.GetGuildDataManage().ReadRequistList(pPacket);
                break;
            case (int)eStaticL2CGuild.eL2C_JujueRet:
                // The int is shown through the request panel as the refused entry.
                int DaycCnt = pPacket.ReadInt();
                IcMessageQueue.PushMessage(Language.Get("Text_DeclineSomeBody"));

                if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateRequestFormAllowOrRefuse(DaycCnt);
                }

                break;
            case (int)eStaticL2CGuild.eL2C_AddRet:
                int nId = pPacket.ReadInt();
                IcMessageQueue.PushMessage(Language.Get("Text_SuccessJoin"));

                if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateRequestFormAllowOrRefuse(nId);
                }
                break;
            case (int)eStaticL2CGuild.eL2C_TeshuTongZhi:
                string strGuildName = pPacket.ReadString();
                int iPlayerId = pPacket.ReadInt();
                string strPlayerName = pPacket.ReadString();
                // For the main role, the join is announced; when the guild list panel is open it
                // is closed, the map window hidden and the my-guild panel shown.
                if (iPlayerId == CGameWorld.MainRole().m_iDataId)
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("Text_JoinGuildTip"), strGuildName));
                    if (IcCommonUIManager.Instance.GetGuildPanel() != null)
                    {
                        IcCommonUIManager.Instance.GetGuildPanel().Close();
                        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                        IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None);
                        
                    }
                }
                break;
            case (int)eStaticL2CGuild.eL2C_LocalTime:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                int iNowTime = CGameWorld.GetApp().serverTime;
                int nextTime = pPacket.ReadInt();
                // The time left is the target time minus the stored server time, so a target 1800
                // above serverTime is formatted from 1800 by GetChineseTime.
                IcMessageQueue.PushMessage(string.Format(Language.Get("Text_CanOperation"), CUtil.GetChineseTime(nextTime - iNowTime)));
                break;
            case (int)eStaticL2CGuild.eR2C_ALREADY_HAS_GUILD:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
				IcMessageQueue.PushMessage(Language.Get("Text_AlreadyHasGuild"));
                break;
            case (int)eStaticL2CGuild.eR2C_NOTICE_NEW_REQUIST_FAIL:
                IcMessageQueue.PushMessage(Language.Get("GuildHasBeGuildMember"));
                break;
            case (int)eStaticL2CGuild.eL2C_RetMemberList:
                CGameWorld.GetGuildDataManage().ReadAllGuildMemberList(pPacket);
                break;
            case (int)eStaticL2CGuild.eL2C_KickBackRet:
                int iTid = pPacket.ReadInt();
                break;
            case (int)eStaticL2CGuild.eL2C_HistoryRenew:
                int nType = pPacket.ReadSByte();
                int nPlayerId1 = pPacket.ReadInt();
                int nJuanXian = pPacket.ReadShort();
                if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateJuanXianInfo(nType, nPlayerId1);
                }

                break;
            case (int)eStaticL2CGuild.eL2C_XuanyanRet:
                int nResult2 = pPacket.ReadSByte();
                if (nResult2 == 0)
                {
                    IcMessageQueue.PushMessage(Language.Get("GuildChangeXuanyanFailt"));
                }
                else
                {
                    if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                    {
                        IcCommonUIManager.Instance.MyGuildPanelManage.UpdateXuanYan();
                    }
                }
                break;
            case (int)eStaticL2CGuild.eL2C_UpdateGonggao:
                int nRoleId = pPacket.ReadInt();
                string gonggao = pPacket.ReadString();
                if (nRoleId == CGameWorld.MainRole().m_iDataId && null != IcCommonUIManager.Instance.MyGuildPanelManage)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateGongGaoInfo();
                }
                CGameWorld.GetGuildDataManage().LookMyGuild();
                break;
            case (int)eStaticL2CGuild.eL2C_UpdateOpLog:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                // A byte is read before the entry count; each entry is a time int followed by a
                // string.
                int nNum = pPacket.ReadSByte();
                int logCount = pPacket.ReadSByte();
                StringBuilder logString = new StringBuilder();
                for (int i = 0; i < logCount; i++)
                {
                    int logTime = pPacket.ReadInt();
					string log = pPacket.ReadString();
                    // Entries are joined with newlines, with none after the last one.
                    if (i != logCount - 1)
	                {
						logString.AppendFormat("{0}\n", log);
	                }
                    else
                    {
                        logString.Append(log);
                    }
                }
                if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateRiZhiInfo(logString.ToString());
                }
                break;
            case (int)eStaticL2CGuild.eL2C_KickBack:
                IcPlayer mainPlayer = CGameWorld.MainRole();
                int nId3 = pPacket.ReadInt();
                // Only when the kicked id is the main role are its guild fields cleared and the
                // my-guild window replaced by the map window.
                if (nId3 == mainPlayer.m_iDataId)
                {
                    mainPlayer.m_iGuildId = 0;
                    mainPlayer.m_iGuildZhiWei = 0;
                    mainPlayer.guildName = string.Empty;
                    mainPlayer.m_iGuildQiZhi = 0;
                    if (CGameWorld.GetUIManager().IsHasWindow("myguildpanel"))
                    {
                        IcCommonUIManager.Instance.DeleteWindow("myguildpanel");
                        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                    }
                }

                break;
            case (int)eStaticL2CGuild.eL2C_ForceOutRet:
                // A forced removal of the main role shows a message and closes the my-guild
                // window; the member list is refreshed in every case.
                int nId2 = pPacket.ReadInt();
                string strName = pPacket.ReadString();
                if (CGameWorld.MainRole().m_iDataId == nId2)
                {
                    IcMessageQueue.PushMessage(Language.Get("GuildBeShotOffGuild"));
                    if (CGameWorld.GetUIManager().IsHasWindow("myguildpanel"))
                    {
                        IcCommonUIManager.Instance.DeleteWindow("myguildpanel");
                        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                    }
                }
                if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateOperateMemberList();
                }
                break;
            case (int)eStaticL2CGuild.eL2C_LevelUpRet:
                IcMessageQueue.PushMessage(Language.Get("Text_ZhiWeiIsEnough"));
                break;
            case (int)eStaticL2CGuild.eR2C_LEADER_CHANGE:
                // The new leader id and rank byte are read, then the member list panel is
                // refreshed.
                int newLeaderId = pPacket.ReadInt();
                int zhiWeiType = pPacket.ReadSByte();
                if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateOperateMemberList();
                }
                break;
            case (int)eStaticL2CGuild.eL2C_RetAllMecenaryList://更新军令界面
                CGameWorld.GetGuildDataManage().ReadAllMecenary(pPacket);
                break;
            case (int)eStaticL2CGuild.eL2C_RetShowMe:
                break;
            case (int)eStaticL2CGuild.eL2C_RetBuyMecenaryRet://购买军令回应
                CGameWorld.GetGuildDataManage().ReadAddMecenary(pPacket);
                break;
            case (int)eStaticL2CGuild.eL2C_RetUseMecenaryRet://使用军令回应
            	CGameWorld.GetGuildDataManage().ReadGetMecenary(pPacket);
                break;
            case (int)eStaticL2CGuild.eL2C_RefreshMecernaryRet:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
                EToClientMsg refreshRet = (EToClientMsg)pPacket.ReadSByte();
                Language.ShowToClientMsg(refreshRet);
                break;
            case (int)eStaticL2CGuild.eR2C_MecenaryPlayerInfo_Ret:
                CGameWorld.GetGuildDataManage().ReadMecenaryFightInfo(pPacket);
                break;
            case (int)eStaticL2CGuild.eR2C_enemy_guild_ranklist: // 仙盟排行榜
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                CGameWorld.GetGuildDataManage().ReadLuanZhanPaiHang(pPacket);
                break;
            case (int)eStaticL2CGuild.eR2C_NEW_ENEMY_GUILD:  // 查看对手盟（信息）
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                CGameWorld.GetGuildDataManage().ReadGuildLuanZhanTarInfo(pPacket);
                break;
            case (int)eStaticL2CGuild.eR2C_NOTICE_ENEMY_GUIID_INFO://查看帮派玩家信息
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                CGameWorld.GetGuildDataManage().ReadGuildFightInfo(pPacket);
                break;
            case (int)eStaticL2CGuild.eR2C_NOTICE_DISCOVER_ENMEY_PLAYER://查看玩家信息
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                CGameWorld.GetArenaDataManage().ReadFightInfo(pPacket);
                break;
            case (int)eStaticL2CGuild.eR2C_NOTICE_ENTER_SUCCESS:
                break;
            case (int)eStaticL2CGuild.eR2C_NOTICE_MEMBER_CAN_DRAG_PLUNDERGOODS:
                break;
            case (int)eStaticL2CGuild.eR2C_NOTICE_MEMBER_FULL://帮派副本已满
				IcMessageQueue.PushMessage(Language.Get("GuildMemberHasFull"));
                break;
            case (int)eStaticL2CGuild.eR2C_CAPTURE_GUILD_FLAG: //攻打旗子
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                int iResult = pPacket.ReadSByte();
                int iJunLingCount = pPacket.ReadSByte();
                // Result 1 stores the byte count in UI data and opens the single settle panel; any
                // other result opens the resurrection panel.
                if (iResult == 1)
                {
                    CGameWorld.GetUIDataManager().LuanZhangGongXianNum = iJunLingCount;
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("singlesettlePanel", EWindowOpenType.EWT_None);
                }
                else
                {
                    IcCommonUIManager.Instance.ShowResurrePanel();
                }

                break;

            case (int)eStaticL2CGuild.eR2C_Notice_ErrorRet:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGuild);
                EToClientMsg code119 = (EToClientMsg)pPacket.ReadSByte();
                Language.ShowToClientMsg(code119);
                break;

            case (int)eStaticL2CGuild.eL2C_UpdateXiangyingCD:

                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGuild);
                EToClientMsg msgCode = (EToClientMsg)pPacket.ReadSByte();
                if (msgCode != EToClientMsg.Msg_OK)
                {
                    Language.ShowToClientMsg(msgCode);
                }
                break;

            case (int)eStaticL2CGuild.eR2C_Worship: // 膜拜
                {
                    int nWorshipPlayerId = pPacket.ReadInt();
                    int ChengHaoId = pPacket.ReadShort();
                }
                break;
            case (int)eStaticL2CGuild.eL2C_NOTICE_MEMBER_DROP:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                IcMessageQueue.PushMessage(Language.Get("Text_TheMemberIsDrop"));
                break;
            case (int)eStaticL2CGuild.eL2C_CrystalInput:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                }
                break;
            case (int)eStaticL2CGuild.eL2C_NOTICE_FRIEND_WEIXIN_KOULING:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);

                // Starts from Default, fills the four fields in packet order and stores the copy
                // in UI data.
                stGuildYaoQingData yaoq = stGuildYaoQingData.Default;
                yaoq.iGuildId = pPacket.ReadInt();
                yaoq.strGuildName = pPacket.ReadString();
                yaoq.iHuiZhangId = pPacket.ReadInt();
                yaoq.strHuiZhangName = pPacket.ReadString();
                CGameWorld.GetUIDataManager().GuildYaoQingData = yaoq;
                
                break;
            case (int)eStaticL2CGuild.eL2C_ACCEPT_YAOQING:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);

                int iAcceptGuildId = pPacket.ReadInt();
                string strAcceptHuizhang = pPacket.ReadString();
                // Accepting an invitation sets the main role's guild id directly from the packet.
                CGameWorld.MainRole().m_iGuildId = iAcceptGuildId;
                IcMessageQueue.PushMessage(string.Format(Language.Get("GuildYaoQingAllowText"), strAcceptHuizhang));
                break;
            case (int)eStaticL2CGuild.eL2C_REFUSE_YAOQING:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);

                string strRefushuizhang = pPacket.ReadString();
                IcMessageQueue.PushMessage(string.Format(Language.Get("GuildYaoQingRefuseText"), strRefushuizhang));

                break;
            case (int)eStaticL2CGuild.eR2C_NOTICE_LEVEL_NOT_ENOUGH:
				IcMessageQueue.PushMessage(Language.Get("GuildYaoQingLvlNotEnough"));
                break;
            case (int)eStaticL2CGuild.eL2C_NOTICE_GUILD_CHANGE_MASTER:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                int iPlayerID = pPacket.ReadInt();
                int iDestPlayerID = pPacket.ReadInt();
                string szPlayerName = pPacket.ReadString();
                string szDestPlayerName = pPacket.ReadString();
                // The transfer text is shown only when the main role gave up the master role.
                if (iPlayerID == CGameWorld.MainRole().m_iDataId)
                {
                    // 转让成功提示
                    IcMessageQueue.PushMessage(Language.Get("Msg_ZhuanRangSucces"));
                }

                //刷新操作界面
                if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateOperateMemberList();
                }
                
                // m_iGuildZhiWei is set to 1 for every master change notice, after which the guild
                // is requested again.
                CGameWorld.MainRole().m_iGuildZhiWei = 1;
                CGameWorld.GetGuildDataManage().LookMyGuild();

                break;
            case (int)eStaticL2CGuild.eL2C_CrystalRankList:
                CGameWorld.GetGuildDataManage().ReadCrystalRank(pPacket);
                break;
			default:
				IcLog.LogError(string.Format("unhandled l2c_guild_command command = {0}", nCmd));
				break;
        }
        return true;
    }

    /// <summary>
    /// Handles guild replies from the scene server: guild id updates, donation time notices,
    /// mercenary results, worship cooldown and worship gold.
    /// </summary>
    public static bool net_r2c_guild_command(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int nCmd = pPacket.ReadSByte();
        switch (nCmd)
        {
            case (int)eStaticR2CGuild.eR2C_UpdateGuildId:
                int nPlayerId = pPacket.ReadInt();
                if (nPlayerId == CGameWorld.MainRole().m_iDataId)
                {
                    // Guild id and rank are read only for the main role; the name and flag follow
                    // only when the rank is above 0.
                    CGameWorld.MainRole().m_iGuildId = pPacket.ReadInt();
                    CGameWorld.MainRole().m_iGuildZhiWei = pPacket.ReadSByte();
                    if (CGameWorld.MainRole().m_iGuildZhiWei > 0)
                    {
                        CGameWorld.MainRole().guildName = pPacket.ReadString();
                        CGameWorld.MainRole().m_iGuildQiZhi = pPacket.ReadSByte();
                    }

                    if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                    {
                        IcCommonUIManager.Instance.MyGuildPanelManage.SetInfo();
                    }
                }
                break;
            case (int)eStaticR2CGuild.eR2C_NOTICE_JUANXIAN_TIME:
                int retTime = pPacket.ReadInt();
                // -1 ends the handler, -2 shows the daily limit message, and any other value does
                // nothing.
                if (retTime == -1)
                {
                    return true;
                }
                else if (retTime == -2)
                {
                    IcMessageQueue.PushMessage(Language.Get("Text_TheDayJuanXianIsEnough"));
                }


                break;
            case (int)eStaticR2CGuild.eR2C_UseMecenaryRet:
            // Both mercenary results close the mercenary wait and show the code, whatever it is.
            case (int)eStaticR2CGuild.eR2C_RefreshMecenaryRet:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
                    EToClientMsg refreshRet = (EToClientMsg)pPacket.ReadSByte();
                    Language.ShowToClientMsg(refreshRet);
                }
                break;
            case (int)eStaticR2CGuild.eR2C_UpdateXiangyingCD:

                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGuild);
                EToClientMsg msgCode = (EToClientMsg)pPacket.ReadSByte();
                if (msgCode != EToClientMsg.Msg_OK)
                {
                    Language.ShowToClientMsg(msgCode);
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("Text_MoBaiSuccess"));
                }
                break;
            case (int)eStaticR2CGuild.eR2C_Worship: // 膜拜
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGuild);
                int nGetGold = pPacket.ReadInt();
                IcMessageQueue.PushMessage(string.Format(Language.Get("Text_SuccessToObtainMoBaiGold"), nGetGold));
                
                if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateMemberList();
                }

               
                break;
			default:
				IcLog.LogError(string.Format("unhandled r2c_guild_command command = {0}", nCmd));
				break;
        }
        return true;
    }

    /// <summary>
    /// Handles guild battle and arena tower events from the login server. Some reply layouts depend
    /// on the main role's guild rank; unknown sub-commands are logged.
    /// </summary>
    public static bool net_l2c_new_2_even(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int nCmd = pPacket.ReadSByte();
        switch (nCmd)
        {
            case (int)eStaticL2CNew2Even.eL2C_ALL_GUILD_DUOCHENG_INFO:
                CGameWorld.GetGuildDataManage().ReadXinYangCityInfo(pPacket);
                break;
            case (int)eStaticL2CNew2Even.eL2C_Can_Tiaozhan_Gulid:
                CGameWorld.GetGuildDataManage().ReadXinYangCityXuanZhanInfo(pPacket);
                break;
            case (int)eStaticL2CNew2Even.eL2C_Crystal_Yuanbao_Result:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                // Two bytes: the focus index, then the result code.
                int FocusIndex = pPacket.ReadSByte();
                int nCode = pPacket.ReadSByte();
                // Code 0 announces the support and clears the UI callback; any other code hands
                // the focus index to the guild manager.
                if (nCode == 0)
                {
                    IcMessageQueue.PushMessage(Language.Get("GuildDuoChengSupportDone"));
                    CGameWorld.GetUIDataManager().ClearCallBack();
                }
                else
                {
                    CGameWorld.GetGuildDataManage().ReadXinYangCitySupport(FocusIndex);
                }
                break;
            case (int)eStaticL2CNew2Even.eL2C_Queren_Promotion_Rst:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                CGameWorld.GetGuildDataManage().ReadXinYangCityMember(pPacket);
                break;
            case (int)eStaticL2CNew2Even.eL2C_Yaoqing_Back:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                // The layout depends on the main role's rank: GUILD_GROUPER receives an id and a
                // group index, every other rank receives an id and a name.
                if (CGameWorld.MainRole().m_iGuildZhiWei == (int)eGuildRank.GUILD_GROUPER)
                {
                    int nPlayerId = pPacket.ReadInt();
                    int nGroupIndex = pPacket.ReadSByte();
                }
                else
                {
                    int nPlayerId = pPacket.ReadInt();
                    string playerName = pPacket.ReadString();
                    CGameWorld.GetUIDataManager().InviteHuiZhangName = playerName;
                }
                break;
            case (int)eStaticL2CNew2Even.eL2C_Yaoqing_And_Queren_Back:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                // For GUILD_GROUPER, an accepted reply marks the member list for refresh and a
                // refused one names who declined; other ranks get a map id and the accept flag.
                if (CGameWorld.MainRole().m_iGuildZhiWei == (int)eGuildRank.GUILD_GROUPER)
                {
                    int acceptPlayerId = pPacket.ReadInt();
                    string acceptPlayerName = pPacket.ReadString();
                    int nAccept = pPacket.ReadSByte();
                    if (nAccept == 1)
                    {
                        CGameWorld.GetUIDataManager().IsRefreshDuoChengMember = true;
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Text_SBDeclineYouInvite"), acceptPlayerName));
                    }
                }
                else
                {
                    int nMapId = pPacket.ReadInt();
                    int nAccept = pPacket.ReadSByte();
                    if (nAccept == 1)
                    {
                        // Field map 102 must pass both the UI data challenge-time check and the
                        // scene's TuanZhan time window before the role enters.
                        int nFieldMapId = 102;

                        if (!CGameWorld.GetUIDataManager().IsInTiaoZhanTime(nFieldMapId))
                        {
                            IcMessageQueue.PushMessage(Language.Get("GuildDuoChengTimeUnreach"));
                            break;
                        }

                        stTuanZhanInfo stInfo = CGameWorld.GetSceneManager().FindTuanZhanInfo(nFieldMapId);
                        if (stInfo != null)
                        {
                            int iLeftTime = 0;
                            // Inside the window the role enters; outside it the time left is
                            // shown.
                            if (CUtil.IsInLimitTime(stInfo.iBeginTime, stInfo.iEndTime, out iLeftTime))
                            {
                                CGameWorld.GetSceneManager().IntoTuanZhan(nFieldMapId);
                            }
                            else
                            {
                                IcMessageQueue.PushMessage(string.Format(Language.Get("TextLeftTime"), CUtil.GetChineseTime(iLeftTime)));
                            }
                        }
                    }
                    else 
                    {
                        //默认不接受
                        IcMessageQueue.PushMessage(Language.Get("Text_DelclineInvite"));
                    }
                }

                break;
            case (int)eStaticL2CNew2Even.eL2C_Other_Guild_Occupy:
                {
                    int nPlayerId = pPacket.ReadInt();
                    string strGuildName = pPacket.ReadString();
                    IcMessageQueue.PushMessage(string.Format(Language.Get("Text_XinYangAlreadyDuoQu"), strGuildName));
                }
                break;
            case (int)eStaticL2CNew2Even.eR2C_NOTICE_CARRY_GUILD_CRYSTAL://通知 提出 送宝耐暗 广播
                {
                    int _iPlayerId = pPacket.ReadInt();
                    int guildId = pPacket.ReadInt();
                    string strGuildName = pPacket.ReadString();

                    // The carrier's guild fields are set and it is renamed to a prefix, a colon
                    // and the guild name before its title refresh.
                    IcRole pRole = CGameWorld.GetRoleManager().GetRole(_iPlayerId);
                    if (pRole != null)
                    {
                        pRole.guildName = strGuildName;
                        pRole.m_iGuildId = guildId;
                        pRole.SetName(string.Format("{0}:{1}", Language.Get("GuildDuoChengShuiJing"),strGuildName));
                        pRole.UpdateTitle();
                    }
                    IcMessageQueue.PushMessage(string.Format(Language.Get("Text_ShuiJingBeiQiangZhan"), strGuildName));
                }
                break;
            case (int)eStaticL2CNew2Even.eR2C_PassTower_Base_Info:
                IcArenaTower.Instance.OpenArenaTowerRet(pPacket);
                break;
            case (int)eStaticL2CNew2Even.eR2C_PassTower_Support_Ret:
                IcArenaTower.Instance.ZhuShouArenaTowerRet(pPacket);
                break;
            case (int)eStaticL2CNew2Even.eR2C_PassTower_BoShi_Ret:
                IcArenaTower.Instance.ChallengeArenaTowerRet(pPacket);
                break;
            case (int)eStaticL2CNew2Even.eR2C_PassTower_Modify_Info:
                IcArenaTower.Instance.NoticeUpdateArenaTower();
                break;
            case (int)eStaticL2CNew2Even.eR2C_PassTower_Action_Result:
                IcArenaTower.Instance.ChallengeArenaTowerEndRet(pPacket);
                break;
            default:
				IcLog.LogError(string.Format("unhandled l2c_guild_command command = {0}", nCmd));
                break;

        }
        return true;
    }

    public static bool net_r2c_challenge(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        // The whole packet goes to the challenge manager, and its result is returned.
        return CGameWorld.GetChallengeManage().ReadCmd(pPacket);
    }


    /// <summary>
    /// 礼包相关返回
    /// </summary>
    public static bool net_r2c_libao(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        // The QiRi activity wait closes for every sub-command, before the command byte is read.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeQiRiActivity);
        int nCmd = pPacket.ReadSByte();
        switch (nCmd)
        {
            case (int)eStaticR2CLibao.eR2C_RetReceiveGift1:
                {
                    // Every case here reads an EToClientMsg first and shows it when it is not
                    // Msg_OK.
                    EToClientMsg msgCode35 = (EToClientMsg)pPacket.ReadSByte();
                    if (msgCode35 != EToClientMsg.Msg_OK)
                    {
                        Language.ShowToClientMsg(msgCode35);
                    }
                    else
                    {
                        sbyte iStatus = pPacket.ReadSByte();
                        IcQiRiActivityPanel pAchFrm = IcCommonUIManager.Instance.QiRiActivityManage;
                        if (null != pAchFrm)
                        {
                            pAchFrm.UpdateLiBaoUI(iStatus);
                        }

                    }
                }
                break;
            case (int)eStaticR2CLibao.eR2C_RetReceiveGift2:
                {
                    EToClientMsg msgCode36 = (EToClientMsg)pPacket.ReadSByte();
                    if (msgCode36 != EToClientMsg.Msg_OK)
                    {
                        Language.ShowToClientMsg(msgCode36);
                    }
                    else
                    {
                        IcQiRiActivityPanel pAchFrm = IcCommonUIManager.Instance.QiRiActivityManage;
                        if (null != pAchFrm)
                        {
                            pAchFrm.UpdateHuoYue();
                        }

                    }
                }
                break;
            case (int)eStaticR2CLibao.eR2C_RetReceiveGift3:
            case (int)eStaticR2CLibao.eR2C_RetReceiveGift4:
                {
                    EToClientMsg msgCode0 = (EToClientMsg)pPacket.ReadSByte();
                    if (msgCode0 != EToClientMsg.Msg_OK)
                    {
                        Language.ShowToClientMsg(msgCode0);
                    }
                    else
                    {
                        // On success a total byte follows for both QianDao replies.
                        int total = pPacket.ReadSByte();
                        IcQiRiActivityPanel pAchFrm = IcCommonUIManager.Instance.QiRiActivityManage;
                        if (null != pAchFrm)
                        {
                            // UpdateQianDao gets true when nCmd equals 3 and false otherwise, plus
                            // the total.
                            pAchFrm.UpdateQianDao(3 == nCmd, total);
                        }

                    }
                }
                break;
            case (int)eStaticR2CLibao.eR2C_RetReceiveBuy:
                {
                    EToClientMsg msgCode0 = (EToClientMsg)pPacket.ReadSByte();
                    if (msgCode0 != EToClientMsg.Msg_OK)
                    {
                        Language.ShowToClientMsg(msgCode0);
                    }
                    else
                    {
                        sbyte status = pPacket.ReadSByte();
                        IcOpActivityManager pAchFrm = IcCommonUIManager.Instance.OpActivityManage;
                        if (null != pAchFrm)
                        {
                            pAchFrm.UpdateConBuy(status);
                        }

                    }
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled net_r2c_libao command = {0}", nCmd));
                break;
        }

        return true;
    }

    public static bool net_r2c_do_item(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int nCmd = pPacket.ReadSByte();
        switch (nCmd)
        {
            case (int)eStaticDoitem.eR2C_ItemShenZhouZhu_Result:
                {
                    EToClientMsg msgCode = (EToClientMsg)pPacket.ReadSByte();
                    if (msgCode != EToClientMsg.Msg_OK)
                    {
                        Language.ShowToClientMsg(msgCode);
                    }
                    else
                    {
                        int dataId = pPacket.ReadInt();
                        // A data id of 0, or an item missing from the backpack, ends the case with
                        // no popup and no panel refresh.
                        if(dataId == 0)
                        {
                            break;
                        }

                        CIsObject pEquipment = CGameWorld.MainRole().GetBackPack().QueryItemId(dataId);
                        if (pEquipment == null)
                        {
                            break;
                        }

                        CIsItem pItem = pEquipment.m_pItem;
                        if (null != pItem)
                        {
                            IcGetSingerAward get = IcGetSingerAward.CreateInstance();
                            if (get != null)
                            {
                                get.SetAward(0, -pItem.m_iItemID, 1);
                                get.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f, false);
                            }
                        }
                        if (null != IcCommonUIManager.Instance.OpActivityManage)
                        {
                            IcCommonUIManager.Instance.OpActivityManage.ShowCollExchangeItems();
                        }
                    }
                }
                break;
            case (int)eStaticDoitem.eR2C_UseMakeItem_Ret:
                // The make-item wait closes first; a failure returns before the make panel reads
                // the fusion result.
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMakeItem);
                EToClientMsg code298 = (EToClientMsg)pPacket.ReadSByte();
                if (code298 != EToClientMsg.Msg_OK)
                {
                    Language.ShowToClientMsg(code298);
                    return true;
                }

                if (null != IcCommonUIManager.Instance.MakePanelManage)
                {
                    IcCommonUIManager.Instance.MakePanelManage.ReturnFuse(pPacket);
                }
                
                break;
			default:
				IcLog.LogError(string.Format("unhandled net_r2c_do_item command = {0}", nCmd));
                break;
        }
        return true;
	}
}
