/// <summary>
/// An invitation award: given when an invited player reaches the level the text names.
/// </summary>
public class stInviteAwardA
{
    public int iId;
    public string strContent = string.Empty;
    public int iItemId;
    public PromotionTakeState eFinishState;
}
