/*
 * Plain record pairing a death effect id with an actor node and a follow flag.
 */
using UnityEngine;

public class stRoleEffectData
{
    public int deathEffectId;
    public eActorNode actorNode;
    public bool bFollow;
}
