/// <summary>
/// Called once an effect's asset is loaded, with the arguments kept in its IcEffectCallback.
/// </summary>
public delegate void OnEffectLoaded(params object[] parameters);
