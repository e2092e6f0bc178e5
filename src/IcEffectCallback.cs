/// <summary>
/// Holds an OnEffectLoaded callback with its optional parameter array, which defaults to null.
/// </summary>
public class IcEffectCallback
{
    public OnEffectLoaded onEffectLoad;
    public object[] parameters = null;
}
