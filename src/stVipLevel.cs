using UnityEngine;

/// <summary>
/// One row of the VIP power table (vippower), one per VIP level 0 to 15.
/// </summary>
public class stVipLevel
{
    public int m_iMoney;                    //升到该级需要的充值
    public int m_iAttr1;
    public int m_iAttr2;
    public int m_iAddDayNum;                //每日次数，每位十进制数字一个计数
    public int m_iAddHuoDongNum;            //每日活动次数
    public int m_iAddAuthorityNum;          //战域权限次数
    public int m_iAddTongBang;
    public int m_iGuild_GongXian;
    public int m_iItemTypeId;
    public int m_iEffectCount;
    public Color m_effectColor;
    public int m_iAddCityNum;
    public int m_iZhuanPanNum;              //转盘次数
    public int[] m_iMaxUseNum = new int[4];
}
