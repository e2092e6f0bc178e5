/*
 * Bundles a target GameObject with a size, a Grade_Type step and a finger id.
 */
using UnityEngine;

public class GradeGuideData
{
	public GameObject go;
	public Vector3 size;
	public Grade_Type stepType;
	public int fingerId;
}
