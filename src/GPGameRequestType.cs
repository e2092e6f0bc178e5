/// <summary>
/// Request kinds start at 1, gift 1 and wish 2, so no member is 0.
/// </summary>
public enum GPGameRequestType {
    TYPE_GIFT = 1,
    TYPE_WISH = 2
};
