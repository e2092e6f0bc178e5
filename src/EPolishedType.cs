enum EPolishedType
{
    /// <summary>
    /// 0 spends items and 1 spends the premium currency.
    /// </summary>
    POLISHED_COMMAN = 0,//消耗道具洗炼
    POLISHED_QUICK,		//消耗元宝洗炼
};
