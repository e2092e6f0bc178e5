/// <summary>
/// GLOBAL is 0 and FRIENDS 1, the reverse of GK_CollectionType's values.
/// </summary>
public enum GPCollectionType {
    GLOBAL,
    FRIENDS
};
