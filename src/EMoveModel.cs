public enum EMoveModel
{
    /// <summary>
    /// The stored value is 0 or 1 only.
    /// </summary>
    EMoveModel_Able = 0,				// 可以移动
    EMoveModel_Unable = 1,				// 不可移动
}
