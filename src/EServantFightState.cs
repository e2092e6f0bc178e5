enum EServantFightState
{
    /// <summary>
    /// None is 0 by default, so all three values are distinct.
    /// </summary>
    None,
    Zhen = 1,
    Mecenary = 2,
}
