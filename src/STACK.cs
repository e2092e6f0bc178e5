/// <summary>
/// A link of IcGridPath's stack of nodes whose depth must be propagated.
/// </summary>
public class STACK
{
    public NODE NodePtr;
    public STACK NextStackPtr;

    public void Reset()
    {
        NodePtr = null;
        NextStackPtr = null;
    }
}
