using System.Collections.Generic;

/// <summary>
/// A trigger of the map's IcTriggerSystem. Update runs every frame with the map's roles and
/// returns false once the trigger is spent, which removes it.
/// </summary>
public abstract class IcTrigger
{
    public long id;

    public abstract bool Update(List<IcRole> roles);

    /// <summary>
    /// The role left the map; a trigger forgets any state it keeps about it.
    /// </summary>
    public virtual void ClearRole(IcRole role)
    {
    }

    public virtual void Destroy()
    {
    }
}
