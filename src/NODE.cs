/// <summary>
/// A search node of IcGridPath: tile, costs (f = g + h), parent towards the search start, the
/// next node of the OPEN or CLOSED list, and up to eight children.
/// </summary>
public class NODE
{
    public int f;
    public int h;
    public int g;
    public int x;
    public int y;
    public int NodeNum;
    public NODE Parent;
    public NODE[] Child = new NODE[8];
    public NODE NextNode;

    public void Reset()
    {
        f = h = g = x = y = NodeNum = 0;
        Parent = null;
        NextNode = null;
        for (int i = 0; i < Child.Length; i++)
        {
            Child[i] = null;
        }
    }
}
