/*
 * Pairs a type id with an effect id; Default returns both as zero.
 */
using UnityEngine;

public struct FollowEffect
{
    public int typeId;
    public long effectId;

    public FollowEffect(int tId, long eId)
    {
        typeId = tId;
        effectId = eId;
    }

    public static FollowEffect Default
    {
        get
        {
            return new FollowEffect();
        }
    }
}
