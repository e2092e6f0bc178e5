/*
 * Plain record pairing an NPC's role info with a position.
 */
using UnityEngine;

public class IcNpcListData 
{
	public IcRoleInfo role = null;
	public Vector3 position = new Vector3 ();

}
