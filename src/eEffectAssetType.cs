/// <summary>
/// Asset kind of an effect, taken from the extension of its asset path (.prefab or .mat).
/// </summary>
public enum eEffectAssetType
{
    none = 0,
    prefab,
    mat,
}
