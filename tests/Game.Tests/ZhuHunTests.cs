extern alias server;
using System;
using UnityEngine;
using Xunit;

// The zhuhun (注魂) of the servant chosen in the attribute panel, answered by the stand-in's heroes part.
public class ZhuHunTests
{
    static string Text(string path)
    {
        return GameObject.Find("GameWorld/UI Root/" + path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void BornServantsZhuhunTakesItsSoulAndARecruitWithoutDebrisIsRefused()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            CGameWorld world = MoveTests.EnterCity(gameServer, "infuser");
            IcPlayer main = CGameWorld.MainRole();
            MoveTests.Frames(() => CGameWorld.GetDebrisManage().GetDebrisCount(15001) == 30);
            CGameWorld.GetRoleManager().SendAddServant(3001);
            MoveTests.Frames(() => main.FindServantByTypeId(3001) != null);
            // A bag's 100 copper for the display's 200, then the bag's attribute panel.
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/1");
            MoveTests.Click("equippanel/m_itemOperateButtons/3");
            ViewTests.ClickGates();
            MoveTests.Click("equippanel/m_itemsParent/m_itemTemplate(Clone)#0/m_operateButton");
            MoveTests.Frames(() => main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) == 250);
            MoveTests.Click("equippanel/m_jumpButton");
            // The born servant's: one of its two souls and the display's 200 copper taken; the level
            // rose or a failure counted.
            string zhuhun = "attributepanel/m_zhuhun/";
            MoveTests.Click(zhuhun + "m_displayStart/m_displayTemplate(Clone)#0/m_activeTrigger");
            IcRole born = main.GetBornServant();
            MoveTests.Frames(() => !world.IsWaitUIOpen() && main.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) == 50 && Text(zhuhun + "m_nowDebris") == "1");
            Assert.Equal(1, born.GetAttr(CRoleDefine.ATTR_ZHUHUN) + born.m_iZhuHunFail);
            Assert.Equal(born.m_iZhuHunFail + "/10", Text(zhuhun + "m_failCount"));
            // The recruit, chosen in the panel's list, has none of its debris left: refused before a request.
            MoveTests.Click("attributepanel/m_servants/m_templateSlot(Clone)#1");
            MoveTests.Frames(() => Text(zhuhun + "m_nowDebris") == "0");
            // The display takes one click each 0.5 s.
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/" + zhuhun + "m_displayStart/m_displayTemplate(Clone)").GetComponent<IcZhuHunDisplay>().isReady);
            MoveTests.Click(zhuhun + "m_displayStart/m_displayTemplate(Clone)#0/m_activeTrigger");
            string refused = Language.GetToClientMsg(EToClientMsg.Msg_Err_NoDebris);
            MoveTests.Frames(() => Array.Exists(GameObject.Find("GameWorld/UI Root/messagequeue").GetComponentsInChildren<UILabel>(), l => l.text == refused));
            Assert.False(world.IsWaitUIOpen());
        }
    }
}
