/// <summary>
/// Nodes of an actor's model; IcActor.sNodeName holds their names in this order.
/// </summary>
public enum eActorNode
{
	head = 0,
	blood,
	center,
	rhand,
	lhand,
	missile,
	damage,
	max,
}
