/*
 * Per-tile scratch state for IcGridGraphBuilder's height sampling and flood fill.
 */
using UnityEngine;

public class IcGridGraphBuilderNode
{
	public int x;

	public int z;

	public Vector3 position;

	public bool rayCastHit;

	public bool walkable;

	public bool inOpen;

	public bool isChecked;
}
