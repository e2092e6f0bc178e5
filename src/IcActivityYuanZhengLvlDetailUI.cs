/*
 * Shows the details of one level index: the required level, award slots, map description, up to
 * four monster icons, the boss name and progress out of 15. It also sends the request to start
 * that level. SetInfo stores the level in NowLvl and builds the view from the trial manager's
 * award and monster data. The start button re-checks NowLvl against its range, a saved role
 * attribute, the award data and the role level before writing the packet and entering a wait
 * state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 元征等级-挑战详情
/// </summary>
public class IcActivityYuanZhengLvlDetailUI : MonoBehaviour 
{

    private int NowLvl { get; set; }

    [SerializeField]
    private GameObject m_closeButton;

    [SerializeField]
    private GameObject m_chuZhengButton;

    /// <summary>
    /// boss名称
    /// </summary>
    [SerializeField]
    private UILabel m_bossName;

    /// <summary>
    /// 地图信息
    /// </summary>
    [SerializeField]
    private UILabel m_mapInfo;

    [SerializeField]
    private UILabel m_needLvl;

    [SerializeField]
    private UILabel m_schedule;

    /// <summary>
    /// 敌人信息
    /// </summary>
    [SerializeField]
    private GameObject m_enemyParent;
    [SerializeField]
    private UISprite[] m_monsterIcons = new UISprite[4];

    [SerializeField]
    private GameObject m_awardParent;

    [SerializeField]
    private GameObject m_awardSlot;

	void Start () 
    {
        InitButtons();	
	}

    private void Update()
    {
    }

    private void InitButtons()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }

        if (m_chuZhengButton != null)
        {
            UIEventListener.Get(m_chuZhengButton).onClick = TriggerChuZhengButton;
        }
    }

    private void TriggerCloseButton(GameObject go)
    {
        gameObject.SetActive(false);
    }

    private void TriggerChuZhengButton(GameObject go)
    {
        // Valid levels are 0 through 14, matching the total of 15 shown in the progress text.
        if (NowLvl < 0 || NowLvl >= 15)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
            return;
        }

        // The selected level must equal the value the role stores under save attribute 24; any
        // other level shows an error and sends nothing.
        if (NowLvl != CGameWorld.MainRole().GetSaveAttr(24))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_YZ_LVL);
            return;
        }

        stYuanZhengAward award = CGameWorld.GetTrialManager().GetYuanZhengAward(NowLvl);
        if (award == null)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Fail);
            return;
        }

        //等级不足
        if (CGameWorld.MainRole().GetLevel() < award.m_iMinLvl)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Lvl);
            return;
        }

        CNet tNet = CGameWorld.GetApp().MapNet;
        if (tNet != null)
        {
            CG_CmdPacket packet = tNet.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(977);
                packet.WriteByte((sbyte)103);
                // The level fits in one byte because it was bounded to 0..14 above.
                packet.WriteByte((sbyte)NowLvl);

                // The wait state starts only if Send reports success.
                if (tNet.Send(packet))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeYuanZhengBegin);
                }
            }
        }
    }

    private string BossName
    {
        set
        {
            if (m_bossName != null)
            {
                m_bossName.text = value;
            }
        }
    }

    private string MapInfo
    {
        set
        {
            if (m_mapInfo != null)
            {
                m_mapInfo.text = value;
            }
        }
    }

    private string NeedLvl
    {
        set
        {
            if (m_needLvl != null)
            {
                m_needLvl.text = value;
            }
        }
    }

    private string LvlSchedule
    {
        set
        {
            if (m_schedule != null)
            {
                m_schedule.text = value;
            }
        }
    }


    public void SetInfo(int iLvl)
    {
        // Without the award parent and slot prefab nothing is updated, not even NowLvl, so the
        // start button keeps the earlier level.
        if (m_awardParent == null || m_awardSlot == null)
        {
            return;
        }

        NowLvl = iLvl;
        stYuanZhengAward tData = CGameWorld.GetTrialManager().GetYuanZhengAward(iLvl);

        int[] iAwardType = new int[5];
        int[] iAwardValue = new int[5];

        if (tData != null)
        {
            iAwardType = tData.m_iAwardType;
            iAwardValue = tData.m_iAwardValue;

            int nowLvl = CGameWorld.MainRole().GetLevel();
            // A role level at or above the minimum colours the text green and a lower one colours
            // it red, using [rrggbb]...[-] colour tags.
            if (nowLvl >= tData.m_iMinLvl)
            {
                NeedLvl = string.Format("{0} [00ff00]Lv.{1}[-]", Language.Get("FormatNeedLvl"), tData.m_iMinLvl);
            }
            else
            {
                NeedLvl = string.Format("{0} [ff0000]Lv.{1}[-]", Language.Get("FormatNeedLvl"), tData.m_iMinLvl);
            }
        }

        // Old award slots are removed first so repeated calls do not stack them.
        CUtil.DeleteAllChildren(m_awardParent);
        GameObject slotGo = null;
        IcSlot tSlot = null;

        if (tData != null)
        {
            //偏移量
            int iOffset = -tData.m_iAwardNum * 50 + 250;

            // Slots are 100 units apart, starting at 250 minus 50 times the award count; 3 awards
            // sit at 100, 200 and 300. Entries with type 0 or a value not above 0 are skipped but
            // keep their gap. m_iAwardNum must not exceed the length of the award arrays.
            for (int i = 0; i < tData.m_iAwardNum; i++)
            {
                if (iAwardType[i] != 0 && iAwardValue[i] > 0)
                {
                    slotGo = CUtil.AddChild(m_awardParent, m_awardSlot);
                    slotGo.transform.localPosition = new Vector3(iOffset + i * 100, 0, 0);
                    tSlot = slotGo.GetComponent<IcSlot>();

                    if (tSlot != null)
                    {
                        tSlot.SetAwardSlot((EAwardType)iAwardType[i], iAwardValue[i]);
                        tSlot.IsEnable = false;
                    }
                }
            }
        }

        List<int> tempList = new List<int>();
        stYuanZhengMonster tMonster = CGameWorld.GetTrialManager().GetYuanZhengMonsters(iLvl);
        if(tMonster != null)
        {
            stMonsterWave tWave = tMonster.m_Monster;
            int tMapId = tMonster.m_iMapId;
            IcMapSetting tMap = CGameWorld.GetSceneManager().GetMapSetting(tMapId);
            if(tMap != null)
            {
                MapInfo = tMap.mapDesc;
            }

            // Collects each distinct monster type id, in first-seen order, across all clusters of
            // the wave.
            for(int i=0;i<tWave.clusters.Length;++i)
            {
                stMonsterCluster tCluster = tWave.clusters[i];
                for(int j=0;j<tCluster.datas.Length;++j)
                {
                    stMonsterData tMonData = tCluster.datas[j];
                    if(!tempList.Contains(tMonData.typeId))
                    {
                        tempList.Add(tMonData.typeId);
                    }
                }
            }
        }

        //应显示的怪物id数量
        int[] showMonsterId = new int[4] { 0, 0, 0, 0 };
        int tBossId = 0;
        //填值处反向
        int t = 2;
        //怪物默认2只 找出怪名为boss的id
        for (int i = 0; i < tempList.Count; ++i)
        {
            // A boss goes to slot 3, and the last boss found wins. Other types fill slots 2, 1 and
            // 0 in that order, and any beyond three are dropped.
            if (IsMonsterBoss(tempList[i]))
            {
                showMonsterId[3] = tempList[i];
                tBossId = tempList[i];
            }
            else if (t > -1)
            {
                showMonsterId[t] = tempList[i];
                t--;
            }
        }

        //填充前面为0的空数据
        for (int i = 3; i >= 0; --i)
        {
            // Walking right to left, each empty slot copies its right neighbour, e.g. [0,0,A,B]
            // becomes [A,A,A,B]. With no boss, [0,0,A,0] becomes [A,A,A,0].
            if (showMonsterId[i] == 0 && i < 3)
            {
                showMonsterId[i] = showMonsterId[i + 1];
            }
        }

        IcRoleInfo tRole = null;
        for (int i = 0; i < 4; ++i)
        {
            tRole = CGameWorld.GetRoleManager().FindCreatureTP(showMonsterId[i]);
            // An icon changes only when the template is found; otherwise it keeps its previous
            // sprite.
            if (tRole != null && m_monsterIcons[i] != null)
            {
                m_monsterIcons[i].spriteName = tRole.IconSprite;
            }
        }

        tRole = CGameWorld.GetRoleManager().FindCreatureTP(tBossId);
        if (tRole != null)
        {
            BossName = tRole.GetName();
        }

        // Progress is shown one-based out of 15, so index 0 is formatted with 1 and 15.
        LvlSchedule = string.Format(Language.Get("FormatJinDu"), iLvl + 1, 15);        
    }

    /// <summary>
    /// True when the creature template for the id exists and its type is boss.
    /// </summary>
    private bool IsMonsterBoss(int typeId)
    {
        IcRoleInfo roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(typeId);
        if (roleInfo != null && roleInfo.GetPlayerType() == ERoleType.EROLE_BOSS)
        {
            return true;
        }

        return false;
    }
}
