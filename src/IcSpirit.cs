/*
 * Defines a combo count and effect id pair, with a zeroed default. Also defines a spirit equipment
 * that, after each frame's updates, resets its world rotation and cancels the scale it inherits
 * from its parents.
 */
using UnityEngine;

public struct stComboHitEffect
{
	public int comboNum;
	public int effectId;
	
	public static stComboHitEffect Default
	{
		get
		{
			stComboHitEffect stHit = new stComboHitEffect();
			stHit.comboNum = 0;
			stHit.effectId = 0;
			
			return stHit;
		}
	}
}

//----------------------------------------------------------------

public class IcSpirit : IcEquipment
{
    /// <summary>
    /// Dividing local scale by lossy scale cancels parent scaling. For example, a local x of 1
    /// under a parent scaled 2 has a lossy x of 2, so it becomes 0.5.
    /// </summary>
    void LateUpdate()
    {
        Transform trans = this.cachedTransform;
        trans.rotation = Quaternion.identity;

        Vector3 scale = trans.localScale;
        Vector3 lossyScale = trans.lossyScale;
        scale.x /= lossyScale.x;
        scale.y /= lossyScale.y;
        scale.z /= lossyScale.z;
        trans.localScale = scale;
    }
}
