/// <summary>
/// Container kinds; the value is the width that CIsContainer is built with.
/// </summary>
public enum EISContainerType
{
    EICT_Equipment = (int)EItemContainer.ITEM_EQUIP,
}
