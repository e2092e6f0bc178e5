using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An event trigger of the map's entities: when the fight role enters its region (a box of the
/// entity's position, rotation and size times scale, or a sphere whose diameter is the size's x),
/// it runs its statement once through IcCmdParser.
/// The statement is the entity's "semantic" data (an IcStatement.Semantic value) with the
/// comma-separated "parameters" data.
/// </summary>
public class IcTrigger_Command : IcTrigger
{
    public IcStatement.Semantic semantic;
    public string[] parameters = new string[0];

    private eTriggerRegionType mRegion;
    private Vector3 mPosition;
    private Quaternion mRotation;
    private Vector3 mHalfSize;

    public IcTrigger_Command(IcEntityData data)
    {
        mRegion = data.eRegionType;
        mPosition = data.position;
        mRotation = data.rotation;
        mHalfSize = data.size * data.scale * 0.5f;
        semantic = (IcStatement.Semantic)data.GetInt("semantic");
        string param = data.GetData("parameters");
        if (!string.IsNullOrEmpty(param))
        {
            parameters = param.Split(',');
        }
    }

    public bool Contains(Vector3 point)
    {
        if (mRegion == eTriggerRegionType.sphere)
        {
            return (point - mPosition).sqrMagnitude <= mHalfSize.x * mHalfSize.x;
        }
        Vector3 local = Quaternion.Inverse(mRotation) * (point - mPosition);
        return Mathf.Abs(local.x) <= mHalfSize.x
            && Mathf.Abs(local.y) <= mHalfSize.y
            && Mathf.Abs(local.z) <= mHalfSize.z;
    }

    public override bool Update(List<IcRole> roles)
    {
        IcRole fighter = CGameWorld.FightRole();
        if (fighter == null || !Contains(fighter.GetPosition()))
        {
            return true;
        }

        IcCmdParser.instance.Excecute(semantic, parameters);
        return false;
    }
}
