/*
 * Links a scene object to its IcBaseEntity owner and writes the object's current transform back
 * into the owner's extra data.
 */
#region Usings

using UnityEngine;

#endregion

public class IcEntity : MonoBehaviour
{
    private IcBaseEntity m_owner;

    private bool m_bEditable;

    public void SetOwner(IcBaseEntity owner)
    {
        m_owner = owner;
    }
    public IcBaseEntity GetOwner()
    {
        return m_owner;
    }

    public IcEntityData GetData()
    {
        if (m_owner == null)
        {
            return null;
        }

        var data = m_owner.GetExtraData();
        if (data == null)
        {
            return null;
        }

        data.position = this.transform.position;
        data.rotation = this.transform.rotation;
        // Only localScale.x is kept, and serverDir is the yaw truncated to whole degrees, so 359.7
        // becomes 359.
        data.scale = this.transform.localScale.x;
        data.serverDir = (int)data.rotation.eulerAngles.y;

        return data;
    }
}
