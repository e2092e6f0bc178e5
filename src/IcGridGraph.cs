/*
 * Holds a grid of walkable tiles loaded from the byte array that IcGridGraphBuilder.Build
 * produces, and answers movement queries on it. Each tile is half a world unit wide, and tiles are
 * stored row by row. A byte of 0 is free; bit 0 marks a static block, and bits 1 to 7 mark dynamic
 * groups stamped from colliders and cleared later. The ring search, the line walk, both
 * line-of-sight tests and the slide target are all built on FreeTile. So they treat any set bit,
 * and any off-grid tile, as blocked. LoadGridGraph must succeed before any other call, because the
 * other calls index m_blockData directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcGridGraph
{
	/// <summary>
	/// LoadGridGraph compares against the literal 1024, not these constants, so changing them alone
	/// does not move the limit.
	/// </summary>
	private const short MAP_BLOCK_WIDTH_MAX = 1024;

	private const short MAP_BLOCK_DEPTH_MAX = 1024;

	/// <summary>
	/// A group stamps bit 1&lt;&lt;group of a tile byte, so groups 1 to 7 never touch the static
	/// bit 0. ClearDynamicBlock() with no argument clears only groups 1 to 6, which leaves the trap
	/// group set.
	/// </summary>
	public const int MIN_DYNAMIC_GROUP = 1;

	public const int MAX_DYNAMIC_GROUP = 6;

	public const int TRAP_DYNAMIC_GROUP = 7;

	private int m_width;

	private int m_depth;

	private byte[] m_blockData;

	/// <summary>
	/// GetNonBlockDir reuses this list. Each BresenhamLine call clears it, so a returned line is
	/// valid only until the next call.
	/// </summary>
	private List<Vector2> lineCache = new List<Vector2>(32);

	public int GetWidth()
	{
		return this.m_width;
	}

	public int GetDepth()
	{
		return this.m_depth;
	}

	public byte[] GetBlockData()
	{
		return this.m_blockData;
	}

	/// <summary>
	/// Width and depth are read as int16 from the last four bytes, where Build appends them. The
	/// whole array is kept, trailer included, and the tiles occupy its first width*depth bytes. On
	/// the size check failing, m_width and m_depth already hold the new values while m_blockData
	/// keeps the old array.
	/// </summary>
	public bool LoadGridGraph(byte[] bytes)
	{
		if (bytes == null)
		{
			return false;
		}
		int length = bytes.Length;
		if (length < 4)
		{
			return false;
		}
		this.m_width = BitConverter.ToInt16(bytes, bytes.Length - 4);
		this.m_depth = BitConverter.ToInt16(bytes, bytes.Length - 2);
		if (this.m_width > 1024 || this.m_depth > 1024)
		{
			return false;
		}
		this.m_blockData = bytes;
		return true;
	}

	/// <summary>
	/// Row-major index: with width 10, (3,2) gives 2*10+3 = 23. Any off-grid point returns 0, the
	/// same as tile (0,0).
	/// </summary>
	public int TileNum(int x, int y)
	{
		if (x < 0 || x >= this.m_width || y < 0 || y >= this.m_depth)
		{
			return 0;
		}
		return y * this.m_width + x;
	}

	/// <summary>
	/// A tile is free only when its whole byte is 0, so a static bit or any dynamic group bit
	/// blocks it. Off-grid counts as blocked.
	/// </summary>
	public bool FreeTile(int x, int z)
	{
		if (x < 0 || x >= this.m_width || z < 0 || z >= this.m_depth)
		{
			return false;
		}
		int tile = z * this.m_width + x;
		return this.m_blockData[tile] == 0;
	}

	public bool IsInBound(int x, int y)
	{
		return x >= 0 && x < this.m_width && y >= 0 && y < this.m_depth;
	}

	/// <summary>
	/// Returns true as soon as any of the eight surrounding tiles is free; the centre itself is
	/// skipped.
	/// </summary>
	private bool CheckNonBlockRound(int x, int y)
	{
		for (int i = x - 1; i <= x + 1; i++)
		{
			for (int j = y - 1; j <= y + 1; j++)
			{
				if (i != x || j != y)
				{
					if (this.FreeTile(i, j))
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True only for an in-grid free tile that also has at least one free neighbour.
	/// </summary>
	private bool CheckNonBlock(int x, int y)
	{
		if (x >= 0 && x < this.m_width && y >= 0 && y < this.m_depth)
		{
			int tile = y * this.m_width + x;
			if (this.m_blockData[tile] == 0 && this.CheckNonBlockRound(x, y))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns at once if the start is free. Otherwise it searches square rings of growing radius i
	/// until one holds a free tile, then writes that tile back into x and y. iRound of -1 searches
	/// out to the larger grid dimension.
	/// </summary>
	public bool GetNonBlockRound(ref int x, ref int y, int iRound = -1)
	{
		if (this.FreeTile(x, y))
		{
			return true;
		}
		if (iRound == -1)
		{
			iRound = Math.Max(this.m_depth, this.m_width);
		}
		// Each ring covers its 8*i border tiles exactly once, in four sides of 2*i tiles each. For
		// i=1 around (5,5) the order is (4,4),(5,4), then (6,4),(6,5), then (6,6),(5,6), then
		// (4,6),(4,5). x and y stay unchanged until a hit.
		for (int i = 1; i <= iRound; i++)
		{
			int top = y - i;
			for (int j = x - i; j < x + i; j++)
			{
				if (this.FreeTile(j, top))
				{
					x = j;
					y = top;
					return true;
				}
			}
			int right = x + i;
			for (int k = y - i; k < y + i; k++)
			{
				if (this.FreeTile(right, k))
				{
					x = right;
					y = k;
					return true;
				}
			}
			int bottom = y + i;
			for (int l = x + i; l > x - i; l--)
			{
				if (this.FreeTile(l, bottom))
				{
					x = l;
					y = bottom;
					return true;
				}
			}
			int left = x - i;
			for (int m = y + i; m > y - i; m--)
			{
				if (this.FreeTile(left, m))
				{
					x = left;
					y = m;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Forward mode: if the start is blocked, it walks the line from (x0,y0) toward (x1,y1) and
	/// moves x0,y0 to the first free tile on it. That line includes the blocked start itself. It
	/// returns false when no tile on the line is free.
	/// </summary>
	public bool GetNonBlockDir(ref int x0, ref int y0, int x1, int y1, bool reverseDir = false)
	{
		if (!reverseDir)
		{
			if (this.FreeTile(x0, y0))
			{
				return true;
			}
			List<Vector2> line = this.BresenhamLine(x0, y0, x1, y1, true, this.lineCache);
			if (line != null)
			{
				for (int i = 0; i < line.Count; i++)
				{
					int tx = (int)line[i].x;
					int ty = (int)line[i].y;
					if (this.FreeTile(tx, ty))
					{
						x0 = tx;
						y0 = ty;
						return true;
					}
				}
			}
		}
		else if (this.FreeTile(x1, y1))
		{
			// Reverse mode needs (x1,y1) to be free. It walks from there toward (x0,y0) and, at
			// the first blocked tile, sets x0,y0 to the last free tile before it. If every tile on
			// the line is free, it returns false and leaves x0,y0 untouched.
			List<Vector2> line = this.BresenhamLine(x1, y1, x0, y0, true, this.lineCache);
			if (line != null)
			{
				int lastFreeX = x1;
				int lastFreeY = y1;
				for (int j = 0; j < line.Count; j++)
				{
					int tx = (int)line[j].x;
					int ty = (int)line[j].y;
					if (this.FreeTile(tx, ty))
					{
						lastFreeX = tx;
						lastFreeY = ty;
					}
					else
					{
						x0 = lastFreeX;
						y0 = lastFreeY;
						return true;
					}
				}
			}
		}
		return false;
	}

	private void Swap<T>(ref T a, ref T b)
	{
		T t = a;
		a = b;
		b = t;
	}

	/// <summary>
	/// Walks the Bresenham line between the two tiles, endpoints included, and fails at the first
	/// blocked tile.
	/// </summary>
	public bool LineOfSightTest(int x0, int y0, int x1, int y1)
	{
		// Because TileNum maps off-grid points to 0, two off-grid endpoints, or one off-grid
		// endpoint and (0,0), count as the same tile here and return true.
		if (this.TileNum(x0, y0) == this.TileNum(x1, y1))
		{
			return true;
		}
		// Swapping the axes for steep lines, then ordering by x, lets one loop step along the
		// longer axis. FreeTile gets its arguments swapped back when steep.
		bool steep = Math.Abs(y1 - y0) > Math.Abs(x1 - x0);
		if (steep)
		{
			this.Swap<int>(ref x0, ref y0);
			this.Swap<int>(ref x1, ref y1);
		}
		if (x0 > x1)
		{
			this.Swap<int>(ref x0, ref x1);
			this.Swap<int>(ref y0, ref y1);
		}
		int dx = x1 - x0;
		int dy = Math.Abs(y1 - y0);
		int error = 0;
		int yStep;
		if (y0 < y1)
		{
			yStep = 1;
		}
		else
		{
			yStep = -1;
		}
		int y = y0;
		for (int i = x0; i <= x1; i++)
		{
			if (steep)
			{
				if (!this.FreeTile(y, i))
				{
					return false;
				}
			}
			else if (!this.FreeTile(i, y))
			{
				return false;
			}
			// The error grows by dy at each step; y moves one step once 2*error reaches dx, which
			// rounds to the nearest row.
			error += dy;
			if (2 * error >= dx)
			{
				y += yStep;
				error -= dx;
			}
		}
		return true;
	}

	/// <summary>
	/// Same walk as LineOfSightTest, but it tests only tiles at least two steps from both ends
	/// along the major axis. For x0=0 and x1=4, only x=2 is tested; a span shorter than four steps
	/// tests nothing and returns true.
	/// </summary>
	public bool LineOfSightTestFotSensory(int x0, int y0, int x1, int y1)
	{
		if (this.TileNum(x0, y0) == this.TileNum(x1, y1))
		{
			return true;
		}
		bool steep = Math.Abs(y1 - y0) > Math.Abs(x1 - x0);
		if (steep)
		{
			this.Swap<int>(ref x0, ref y0);
			this.Swap<int>(ref x1, ref y1);
		}
		if (x0 > x1)
		{
			this.Swap<int>(ref x0, ref x1);
			this.Swap<int>(ref y0, ref y1);
		}
		int dx = x1 - x0;
		int dy = Math.Abs(y1 - y0);
		int error = 0;
		int yStep;
		if (y0 < y1)
		{
			yStep = 1;
		}
		else
		{
			yStep = -1;
		}
		int y = y0;
		int x = x0;
		while (x <= x1)
		{
			if (x >= x0 + 2)
			{
				if (x <= x1 - 2)
				{
					if (steep)
					{
						if (!this.FreeTile(y, x))
						{
							return false;
						}
					}
					else if (!this.FreeTile(x, y))
					{
						return false;
					}
				}
			}
			error += dy;
			if (2 * error >= dx)
			{
				y += yStep;
				error -= dx;
			}
			x++;
		}
		return true;
	}

	/// <summary>
	/// Fills result (cleared if given, new if null) with every tile on the line. For example, (0,0)
	/// to (4,2) has dx=4 and dy=2 and yields (0,0),(1,1),(2,1),(3,2),(4,2).
	/// </summary>
	public List<Vector2> BresenhamLine(int x0, int y0, int x1, int y1, bool bKeepStartEndOrder, List<Vector2> result)
	{
		if (result == null)
		{
			result = new List<Vector2>();
		}
		else
		{
			result.Clear();
		}
		bool steep = Math.Abs(y1 - y0) > Math.Abs(x1 - x0);
		bool reversed = false;
		if (steep)
		{
			this.Swap<int>(ref x0, ref y0);
			this.Swap<int>(ref x1, ref y1);
		}
		if (x0 > x1)
		{
			reversed = true;
			this.Swap<int>(ref x0, ref x1);
			this.Swap<int>(ref y0, ref y1);
		}
		int dx = x1 - x0;
		int dy = Math.Abs(y1 - y0);
		int error = 0;
		int yStep;
		if (y0 < y1)
		{
			yStep = 1;
		}
		else
		{
			yStep = -1;
		}
		int y = y0;
		for (int i = x0; i <= x1; i++)
		{
			if (steep)
			{
				result.Add(new Vector2(y, i));
			}
			else
			{
				result.Add(new Vector2(i, y));
			}
			error += dy;
			if (2 * error >= dx)
			{
				y += yStep;
				error -= dx;
			}
		}
		// The points come out in increasing major-axis order. When the endpoints were swapped,
		// reversing here makes the list start at the caller's start point, but only if
		// bKeepStartEndOrder is set.
		if (reversed)
		{
			if (bKeepStartEndOrder)
			{
				result.Reverse();
			}
		}
		return result;
	}

	/// <summary>
	/// Draws each tile at ground height: a small cube for a blocked tile, and lines to free
	/// neighbours for a free tile. A free pair is drawn from both ends.
	/// </summary>
	public void OnDrawGizmos()
	{
		if (this.m_blockData == null)
		{
			return;
		}
		for (int i = 0; i < this.m_depth; i++)
		{
			for (int j = 0; j < this.m_width; j++)
			{
				bool free = this.FreeTile(j, i);
				Vector3 position = this.GetPosition(j, i);
				position.y = 100f;
				RaycastHit raycastHit;
				float maxDistance = 200f;
				Ray ray = new Ray(position, -Vector3.up);
				// Drops a ray from height 100 for 200 units onto the ground layer; with no hit,
				// the tile is drawn at height 0.
				if (Physics.Raycast(ray, out raycastHit, maxDistance, CUtil.GroundLayer))
				{
					position.y = raycastHit.point.y;
				}
				else
				{
					position.y = 0f;
				}
				if (!free)
				{
					Gizmos.color = IcDebugGizmos.UnwalkableNode;
					Gizmos.DrawCube(position, (Vector3.one * 0.3f));
				}
				else
				{
					// Uses the same one-tile ring walk as GetNonBlockRound to visit the eight
					// neighbours; neighbour ends are drawn at this tile's height.
					int step = 1;
					int nz = i - step;
					int k = j - step;
					while (k < j + step)
					{
						if (this.FreeTile(k, nz))
						{
							Vector3 neighbour = this.GetPosition(k, nz);
							neighbour.y = position.y;
							Gizmos.color = IcDebugGizmos.WalkableNode;
							Gizmos.DrawLine(position, neighbour);
						}
						k++;
					}
					int nx = j + step;
					nz = i - step;
					while (nz < i + step)
					{
						if (this.FreeTile(nx, nz))
						{
							Vector3 neighbour = this.GetPosition(nx, nz);
							neighbour.y = position.y;
							Gizmos.color = IcDebugGizmos.WalkableNode;
							Gizmos.DrawLine(position, neighbour);
						}
						nz++;
					}
					nz = i + step;
					nx = j + step;
					while (nx > j - step)
					{
						if (this.FreeTile(nx, nz))
						{
							Vector3 neighbour = this.GetPosition(nx, nz);
							neighbour.y = position.y;
							Gizmos.color = IcDebugGizmos.WalkableNode;
							Gizmos.DrawLine(position, neighbour);
						}
						nx--;
					}
					nx = j - step;
					nz = i + step;
					while (nz > i - step)
					{
						if (this.FreeTile(nx, nz))
						{
							Vector3 neighbour = this.GetPosition(nx, nz);
							neighbour.y = position.y;
							Gizmos.color = IcDebugGizmos.WalkableNode;
							Gizmos.DrawLine(position, neighbour);
						}
						nz--;
					}
				}
			}
		}
	}

	/// <summary>
	/// Tile (n,m) maps to world (n*0.5, 0, m*0.5).
	/// </summary>
	private Vector3 GetPosition(int serverX, int serverZ)
	{
		return new Vector3(
			serverX * 0.5f,
			0f,
			serverZ * 0.5f);
	}

	/// <summary>
	/// The cast truncates toward zero, so x 1.3 gives (int)2.6 = 2.
	/// </summary>
	private void GetGridPosition(Vector3 position, out int serverX, out int serverZ)
	{
		serverX = (int)(position.x * 2f);
		serverZ = (int)(position.z * 2f);
	}

	/// <summary>
	/// A box is tested against its local center and size; spheres and capsules are tested as a
	/// circle of their radius around the local center. Any other collider type only logs an error.
	/// </summary>
	public void AddDynamicBlock(int group, Collider collider, Matrix4x4 wlm)
	{
		BoxCollider boxCollider = collider as BoxCollider;
		if (boxCollider != null)
		{
			this.AddDynamicBlock(group, collider.bounds, wlm, new Bounds(boxCollider.center, boxCollider.size));
		}
		else
		{
			SphereCollider sphereCollider = collider as SphereCollider;
			if (sphereCollider != null)
			{
				this.AddDynamicBlock(group, collider.bounds, wlm, sphereCollider.center, sphereCollider.radius * sphereCollider.radius);
			}
			else
			{
				CapsuleCollider capsuleCollider = collider as CapsuleCollider;
				if (capsuleCollider != null)
				{
					this.AddDynamicBlock(group, collider.bounds, wlm, capsuleCollider.center, capsuleCollider.radius * capsuleCollider.radius);
				}
				else
				{
					IcLog.LogError("BoxCollider/SphereCollider/CapsuleCollider not found.", null);
				}
			}
		}
	}

	/// <summary>
	/// Stamps the group bit on tiles inside the world bounds whose point, mapped through wlm, falls
	/// inside localBounds on x and z. So wlm must map world points into the collider's local space,
	/// and the box height is ignored.
	/// </summary>
	private void AddDynamicBlock(int group, Bounds worldbounds, Matrix4x4 wlm, Bounds localBounds)
	{
		if (group < 1 || group > 7)
		{
			return;
		}
		int minX;
		int minZ;
		int maxX;
		int maxZ;
		this.ConvertDynamicBlockBounds(worldbounds, out minX, out minZ, out maxX, out maxZ);
		for (int i = minZ; i < maxZ; i++)
		{
			for (int j = minX; j < maxX; j++)
			{
				Vector3 point = new Vector3(j * 0.5f, 0f, i * 0.5f);
				Vector3 local = wlm.MultiplyPoint3x4(point);
				if (local.x >= localBounds.min.x)
				{
					if (local.z >= localBounds.min.z)
					{
						if (local.x <= localBounds.max.x)
						{
							if (local.z <= localBounds.max.z)
							{
								int tile = i * this.m_width + j;
								// The group range check keeps 1<<group within a byte; group 7
								// gives 128.
								byte bit = (byte)(1 << group);
								this.m_blockData[tile] |= bit;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Same stamping as the box form, but keeps tiles whose mapped point lies within sqrRadius of
	/// center.
	/// </summary>
	private void AddDynamicBlock(int group, Bounds worldbounds, Matrix4x4 wlm, Vector3 center, float sqrRadius)
	{
		if (group < 1 || group > 7)
		{
			return;
		}
		int minX;
		int minZ;
		int maxX;
		int maxZ;
		this.ConvertDynamicBlockBounds(worldbounds, out minX, out minZ, out maxX, out maxZ);
		for (int i = minZ; i < maxZ; i++)
		{
			for (int j = minX; j < maxX; j++)
			{
				Vector3 point = new Vector3(j * 0.5f, 0f, i * 0.5f);
				Vector3 local = wlm.MultiplyPoint3x4(point);
				if (IcMathUtil.SqrMagnitudeXZ(center, local) <= sqrRadius)
				{
					int tile = i * this.m_width + j;
					byte bit = (byte)(1 << group);
					this.m_blockData[tile] |= bit;
				}
			}
		}
	}

	/// <summary>
	/// Expands the bounds outward to whole tiles, with the max exclusive, and clamps to the grid.
	/// For x from 1.2 to 2.1: floor(2.4)=2 and ceil(4.2)=5, so tiles 2, 3 and 4.
	/// </summary>
	private void ConvertDynamicBlockBounds(Bounds worldbounds, out int minX, out int minZ, out int maxX, out int maxZ)
	{
		minX = Mathf.Clamp(Mathf.FloorToInt(worldbounds.min.x * 2f), 0, this.m_width);
		minZ = Mathf.Clamp(Mathf.FloorToInt(worldbounds.min.z * 2f), 0, this.m_depth);
		maxX = Mathf.Clamp(Mathf.CeilToInt(worldbounds.max.x * 2f), 0, this.m_width);
		maxZ = Mathf.Clamp(Mathf.CeilToInt(worldbounds.max.z * 2f), 0, this.m_depth);
	}

	public void ClearDynamicBlock()
	{
		for (int i = 1; i <= 6; i++)
		{
			this.ClearDynamicBlock(i);
		}
	}

	/// <summary>
	/// Clears one group bit across the tile bytes only, leaving the size trailer alone; group 2
	/// uses mask 11111011.
	/// </summary>
	public void ClearDynamicBlock(int group)
	{
		if (group < 1 || group > 7)
		{
			return;
		}
		for (int i = 0; i < this.m_width * this.m_depth; i++)
		{
			byte mask = (byte)(~(1 << group));
			this.m_blockData[i] &= mask;
		}
	}

	/// <summary>
	/// Clears the group bit over the whole tile rectangle of the bounds, with no collider shape
	/// test.
	/// </summary>
	public void ClearDynamicBlock(int group, Bounds worldbounds)
	{
		if (group < 1 || group > 7)
		{
			return;
		}
		int minX;
		int minZ;
		int maxX;
		int maxZ;
		this.ConvertDynamicBlockBounds(worldbounds, out minX, out minZ, out maxX, out maxZ);
		for (int i = minZ; i < maxZ; i++)
		{
			for (int j = minX; j < maxX; j++)
			{
				int tile = i * this.m_width + j;
				byte mask = (byte)(~(1 << group));
				this.m_blockData[tile] &= mask;
			}
		}
	}

	/// <summary>
	/// Moves curPos by dir3d*distance. A free target is returned unsnapped. If the target is
	/// blocked and the current tile is free, the result is the last free tile on the line toward
	/// the target. If the current tile is also blocked, the result is the nearest free tile in the
	/// grid. If neither search succeeds, it stays at curPos.
	/// </summary>
	public Vector3 CalcSlideColliderTarget(Vector3 curPos, Vector3 dir3d, float distance)
	{
		Vector3 target = curPos + dir3d * distance;
		int targetX;
		int targetZ;
		this.GetGridPosition(target, out targetX, out targetZ);
		if (!this.FreeTile(targetX, targetZ))
		{
			int curX;
			int curZ;
			this.GetGridPosition(curPos, out curX, out curZ);
			if (this.FreeTile(curX, curZ))
			{
				// The target tile is blocked, so the reverse walk meets a blocked tile by the end
				// of the line at the latest, and stops just before it.
				if (this.GetNonBlockDir(ref targetX, ref targetZ, curX, curZ, true))
				{
					target = CGameWorld.GetSceneManager().GetPosition(targetX, targetZ);
				}
				else
				{
					target = curPos;
				}
			}
			else
			{
				if (this.GetNonBlockRound(ref curX, ref curZ, -1))
				{
					target = CGameWorld.GetSceneManager().GetPosition(curX, curZ);
				}
				else
				{
					target = curPos;
				}
			}
		}
		return target;
	}
}
