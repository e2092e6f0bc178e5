/*
 * Bakes a scene's static walkability into the byte format IcGridGraph loads. PreBuild finds the
 * single scene root, sizes the grid from ground mesh colliders and takes the seed tile from the
 * bornpoint0 object. Build then sphere-casts down at each tile to find ground height and
 * flood-fills breadth first from the seed over the eight neighbours. A neighbour becomes walkable
 * when it is no more than m_maxClimb above the current node and a horizontal sphere sweep toward
 * it hits no obstacle. The output is one byte per tile, 0 for free and 1 for blocked, followed by
 * width and depth as int16.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class IcGridGraphBuilder
{
	private IcGridGraphBuilderNode[,] m_nodes;

	private int m_seedX;

	private int m_seedZ;

	/// <summary>
	/// Agent shape: m_maxClimb limits an upward step between neighbours, and m_radius sizes both
	/// the ground cast and the obstacle sweep. Half of m_height, or m_maxClimb if that is larger,
	/// sets the sweep elevation.
	/// </summary>
	private float m_maxClimb = 0.7f;

	private float m_maxSlope = 90f;

	private float m_radius = 0.6f;

	private float m_height = 2f;

	private int m_groundLayer = CUtil.GroundLayer;

	private int m_obstacleLayer = CUtil.ObstaclesLayer;

	private string m_sceneName;

	private GameObject m_sceneGo;

	/// <summary>
	/// These start values are overwritten by CalcGraphSize before any use.
	/// </summary>
	private int m_maxX = 100;

	private int m_maxZ = 100;

	private Queue<IcGridGraphBuilderNode> m_openQueue = new Queue<IcGridGraphBuilderNode>();

	public byte[] Build(string sceneName)
	{
		this.m_sceneName = sceneName;
		if (!this.PreBuild())
		{
			return null;
		}
		// Nodes are indexed [x,z], and each stores its own x, z and a world position half a unit
		// per tile.
		this.m_nodes = new IcGridGraphBuilderNode[this.m_maxX, this.m_maxZ];
		for (int i = 0; i < this.m_maxZ; i++)
		{
			for (int j = 0; j < this.m_maxX; j++)
			{
				IcGridGraphBuilderNode node = new IcGridGraphBuilderNode();
				this.m_nodes[j, i] = node;
				node.x = j;
				node.z = i;
				node.position.x = j * 0.5f;
				node.position.z = i * 0.5f;
				node.position.y = 100f;
				RaycastHit raycastHit;
				float maxDistance = 200f;
				Ray ray = new Ray(node.position, -Vector3.up);
				// A sphere cast of radius m_radius from height 100 over 200 units finds the
				// ground; a node with no hit is written as blocked whatever the flood fill
				// decides.
				if (Physics.SphereCast(ray, this.m_radius, out raycastHit, maxDistance, CUtil.GroundLayer))
				{
					node.position.y = raycastHit.point.y;
					node.rayCastHit = true;
				}
				else
				{
					node.rayCastHit = false;
				}
			}
		}
		// The seed is marked walkable without any check, and is the only node entered without
		// CheckNeighbor.
		this.m_nodes[this.m_seedX, this.m_seedZ].walkable = true;
		this.Enqueue(this.m_nodes[this.m_seedX, this.m_seedZ]);
		for (;;)
		{
			IcGridGraphBuilderNode node = this.Dequeue();
			if (node == null)
			{
				break;
			}
			this.FilterByMaxClimb(node);
		}
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		// Writing z outer and x inner gives index z*maxX+x, which matches IcGridGraph.TileNum.
		for (int k = 0; k < this.m_maxZ; k++)
		{
			for (int l = 0; l < this.m_maxX; l++)
			{
				IcGridGraphBuilderNode node = this.m_nodes[l, k];
				if (node == null || !node.rayCastHit || !node.walkable)
				{
					binaryWriter.Write((byte)1);
				}
				else
				{
					binaryWriter.Write((byte)0);
				}
			}
		}
		// This trailer is what IcGridGraph.LoadGridGraph reads back from the last four bytes.
		binaryWriter.Write((short)this.m_maxX);
		binaryWriter.Write((short)this.m_maxZ);
		binaryWriter.Close();
		return memoryStream.ToArray();
	}

	private void Enqueue(IcGridGraphBuilderNode node)
	{
		if (node == null)
		{
			return;
		}
		// inOpen keeps a node from being queued twice while it is waiting.
		if (node.inOpen)
		{
			return;
		}
		this.m_openQueue.Enqueue(node);
		node.inOpen = true;
	}

	private IcGridGraphBuilderNode Dequeue()
	{
		if (this.m_openQueue == null)
		{
			return null;
		}
		if (this.m_openQueue.Count < 1)
		{
			return null;
		}
		IcGridGraphBuilderNode node = this.m_openQueue.Dequeue();
		node.inOpen = false;
		return node;
	}

	/// <summary>
	/// Returns the neighbour only if it has just become walkable. isChecked is set before the
	/// tests, so a neighbour rejected from one side is never retried from another.
	/// </summary>
	private IcGridGraphBuilderNode CheckNeighbor(IcGridGraphBuilderNode myNode, int x, int y)
	{
		if (x < 0 || x >= this.m_maxX || y < 0 || y >= this.m_maxZ)
		{
			return null;
		}
		IcGridGraphBuilderNode neighbor = this.m_nodes[x, y];
		if (neighbor.isChecked)
		{
			return null;
		}
		neighbor.isChecked = true;
		// Only climbing is limited; a neighbour lower by any amount passes.
		if (neighbor.position.y - myNode.position.y > this.m_maxClimb)
		{
			return null;
		}
		Vector3 origin = myNode.position;
		// With the defaults the sweep starts max(1, 0.7) = 1 unit above the node and runs level to
		// above the neighbour.
		origin.y += Math.Max(this.m_height / 2f, this.m_maxClimb);
		Vector3 position = neighbor.position;
		position.y = origin.y;
		Vector3 dir = position - origin;
		float magnitude = dir.magnitude;
		Ray ray = new Ray(origin, dir);
		if (!Physics.SphereCast(ray, this.m_radius, magnitude, CUtil.ObstaclesLayer))
		{
			neighbor.walkable = true;
			return neighbor;
		}
		return null;
	}

	/// <summary>
	/// Visits the eight neighbours with the same one-tile ring walk IcGridGraph uses, and queues
	/// each one that CheckNeighbor accepts.
	/// </summary>
	private void FilterByMaxClimb(IcGridGraphBuilderNode node)
	{
		int x = node.x;
		int z = node.z;
		int step = 1;
		int nz = z - step;
		int i = x - step;
		while (i < x + step)
		{
			IcGridGraphBuilderNode neighbor = this.CheckNeighbor(node, i, nz);
			if (neighbor != null)
			{
				this.Enqueue(neighbor);
			}
			i++;
		}
		int nx = x + step;
		nz = z - step;
		while (nz < z + step)
		{
			IcGridGraphBuilderNode neighbor = this.CheckNeighbor(node, nx, nz);
			if (neighbor != null)
			{
				this.Enqueue(neighbor);
			}
			nz++;
		}
		nz = z + step;
		nx = x + step;
		while (nx > x - step)
		{
			IcGridGraphBuilderNode neighbor = this.CheckNeighbor(node, nx, nz);
			if (neighbor != null)
			{
				this.Enqueue(neighbor);
			}
			nx--;
		}
		nx = x - step;
		nz = z + step;
		while (nz > z - step)
		{
			IcGridGraphBuilderNode neighbor = this.CheckNeighbor(node, nx, nz);
			if (neighbor != null)
			{
				this.Enqueue(neighbor);
			}
			nz--;
		}
	}

	private void GetGridPosition(Vector3 position, out int serverX, out int serverZ)
	{
		serverX = (int)(position.x * 2f);
		serverZ = (int)(position.z * 2f);
	}

	private bool PreBuild()
	{
		this.m_sceneGo = this.GetSceneRoot();
		if (this.m_sceneGo == null)
		{
			IcLog.LogError(string.Format("BuildGridGraph {0} failed, sceneRoot not found.", this.m_sceneName), null);
			return false;
		}
		if (!this.CalcGraphSize())
		{
			return false;
		}
		if (!this.InitBornpoint())
		{
			return false;
		}
		return true;
	}

	private bool InitBornpoint()
	{
		if (this.m_sceneGo == null)
		{
			return false;
		}
		GameObject bornpoint = CUtil.FindInChildren(this.m_sceneGo, "bornpoint0", true);
		if (bornpoint != null)
		{
			Vector3 position = bornpoint.transform.position;
			this.GetGridPosition(position, out this.m_seedX, out this.m_seedZ);
			return true;
		}
		IcLog.LogError(string.Format("bornpoint0 not found in map {0}.", this.m_sceneName), null);
		return false;
	}

	/// <summary>
	/// Counts root transforms that are not hidden in the hierarchy, and returns one only when there
	/// is exactly one.
	/// </summary>
	private GameObject GetSceneRoot()
	{
		GameObject result = null;
		int rootCount = 0;
		Transform[] transforms = UnityEngine.Object.FindObjectsOfType(typeof(Transform)) as Transform[];
		if (transforms != null && transforms.Length > 0)
		{
			for (int i = 0; i < transforms.Length; i++)
			{
				Transform transform = transforms[i];
				if (!(transform == null))
				{
					if (!(transform.parent != null))
					{
						if (transform.hideFlags == HideFlags.HideInHierarchy)
						{
							continue;
						}
						rootCount++;
						result = transform.gameObject;
					}
				}
			}
		}
		if (rootCount == 1)
		{
			if (result != null)
			{
				return result;
			}
		}
		return null;
	}

	/// <summary>
	/// The grid starts at world origin and extends to the largest max corner of any ground-layer
	/// mesh collider. For max x 49.8, ceil(99.6) = 100 tiles. It fails when either size stays 0.
	/// </summary>
	private bool CalcGraphSize()
	{
		this.m_maxX = 0;
		this.m_maxZ = 0;
		int maxX = 0;
		int maxZ = 0;
		MeshCollider[] colliders = UnityEngine.Object.FindObjectsOfType(typeof(MeshCollider)) as MeshCollider[];
		if (colliders != null && colliders.Length > 0)
		{
			for (int i = 0; i < colliders.Length; i++)
			{
				MeshCollider meshCollider = colliders[i];
				if (meshCollider != null)
				{
					if (meshCollider.gameObject.layer == CUtil.GroundLayer_0_31)
					{
						maxX = Mathf.CeilToInt(meshCollider.bounds.max.x * 2f);
						maxZ = Mathf.CeilToInt(meshCollider.bounds.max.z * 2f);
						if (maxX > this.m_maxX)
						{
							this.m_maxX = maxX;
						}
						if (maxZ > this.m_maxZ)
						{
							this.m_maxZ = maxZ;
						}
					}
				}
			}
		}
		if (this.m_maxX == 0 || this.m_maxZ == 0)
		{
			IcLog.LogError(string.Format("CalcGraphSize {0} failed.", this.m_sceneName), null);
			return false;
		}
		return true;
	}
}
