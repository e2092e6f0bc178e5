/// <summary>
/// One lottery result: a creature template (IcRoleInfo) or an item (CIsItem), and its count.
/// </summary>
public class stRandJiangResult
{
    public System.Object m_pObject;
    public int m_iNum;
}
