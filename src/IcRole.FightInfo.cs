/*
 * Loads a role's combat state from server packets and reads each field strictly in the order the
 * sender writes it. ReadDbFightInfo reads the name and five byte attributes, then passes the same
 * packet to ReadDbSkillInfo and to the equip box. ReadBaseFightData reads attribute pairs from its
 * own packet.
 */
using UnityEngine;

public partial class IcRole : CBaseCreature
{
    public void ReadDbFightInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;
        
        // The name and five signed bytes come first, so adding or removing a read here shifts
        // every later read, including the skill and equipment blocks.
        SetName(pPacket.ReadString());
        SetAttr(eAttributeType.MiLV, pPacket.ReadSByte());
        SetAttr(eAttributeType.MiAttPoint, pPacket.ReadSByte());
        SetAttr(eAttributeType.Agility, pPacket.ReadSByte());
        SetAttr(eAttributeType.Wit, pPacket.ReadSByte());
        SetAttr(eAttributeType.MaxAgi, pPacket.ReadSByte());
        
        CountAttr();
        
        ReadDbSkillInfo(pPacket);
        GetEquipBox().ReadDBEquipInfo(pPacket, this);
        
        // 外观技能导致装备无效化..所以先清空一次
        GetEquipBox().ClearAllItem(false);
        
        SetAttr(eAttributeType.MaPower, GetValidAttr(eAttributeType.MiPower));
    }
    
    public void ReadDbSkillInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;
        
        // The count is a signed byte, so there are at most 127 entries, and a negative count skips
        // the loop. Each entry is a short id followed by a signed-byte level.
        int num = pPacket.ReadSByte();
        for(int i=0; i<num; ++i)
        {
            short id = pPacket.ReadShort();
            int lv	= pPacket.ReadSByte();
            LearnSkill(id, lv);
            
            // A skill goes into m_oUseSkill only if the pack can find it after LearnSkill; an id
            // that is not found is learned but not added.
            CBaseSkill pSkill = m_pSkillpack.FindSkill(id);
            if (pSkill != null)
            {
                m_oUseSkill.Add(pSkill);
            }
        }
        
        IcServant servant = this as IcServant;
        if (servant != null)
            servant.SortActiveSkill();
    }
    
    public virtual bool ChangeType(int iType, bool changeBack)
    {
        m_iChangeType = iType;
        
        return true;
    }
    
    public string GetTopInfo()
    {
        if (m_newTopInfo != null)
            return m_newTopInfo;
        
        return base.GetTopInfo();
    }
    
    public void ReadBaseFightData(CG_CmdPacket pPacket)
    {
        // Six attributes are read, each as two ints: the first goes to SetAttr and the second to
        // SetTmpAttr. This reader has no null check, unlike the others.
        SetAttr(eAttributeType.MaxHp, pPacket.ReadInt());
        SetTmpAttr(eAttributeType.MaxHp, pPacket.ReadInt());
        
        SetAttr(eAttributeType.MaxMp, pPacket.ReadInt());
        SetTmpAttr(eAttributeType.MaxMp, pPacket.ReadInt());
        
        SetAttr(eAttributeType.MaxPhysicDamage, pPacket.ReadInt());
        SetTmpAttr(eAttributeType.MaxPhysicDamage, pPacket.ReadInt());
        
        SetAttr(eAttributeType.MaxMagicDamage, pPacket.ReadInt());
        SetTmpAttr(eAttributeType.MaxMagicDamage, pPacket.ReadInt());
        
        SetAttr(eAttributeType.MiPower, pPacket.ReadInt());
        SetTmpAttr(eAttributeType.MiPower, pPacket.ReadInt());
        
        SetAttr(eAttributeType.Dodge, pPacket.ReadInt());
        SetTmpAttr(eAttributeType.Dodge, pPacket.ReadInt());
    }
    
    public void SetLiveTime(float liveTime)
    {
        // Stores an absolute deadline in Time.time seconds: a call with 5 at Time.time 100 stores
        // 105.
        m_iLiveTime = Time.time + liveTime;
    }

}
