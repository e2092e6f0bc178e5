using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the grid path searches (IcGridPath) over the frames: a search started here is advanced
/// each Update until it reports its result through its OnPathComplete callback. It also pools the
/// NODE and STACK objects that the searches use. The object is made on first use.
/// </summary>
public class IcAstarPath : MonoBehaviour
{
	/// <summary>
	/// bFailed is true when no path was found; an A* search hands its path and the smoothed path,
	/// a Dijkstra search the target it reached.
	/// </summary>
	public delegate void OnPathComplete(bool bFailed, List<Vector2> originalPath, List<Vector2> smoothPath, stDijPathTarget target);

	/// <summary>
	/// Searches advanced in one frame at most; each advances up to 500 nodes.
	/// </summary>
	public const int MAX_PATHS_PER_FRAME = 4;

	private static IcAstarPath s_instance = null;

	private List<IcGridPath> m_paths = new List<IcGridPath>();
	private Stack<IcGridPath> m_freePaths = new Stack<IcGridPath>();
	private Stack<NODE> m_freeNodes = new Stack<NODE>();
	private Stack<STACK> m_freeStacks = new Stack<STACK>();

	public static IcAstarPath Instance()
	{
		if (s_instance == null)
		{
			GameObject go = new GameObject("IcAstarPath");
			DontDestroyOnLoad(go);
			s_instance = go.AddComponent<IcAstarPath>();
		}
		return s_instance;
	}

	public bool StartPath(int sx, int sy, int dx, int dy, IcGridGraph gridGraph, OnPathComplete callback)
	{
		IcGridPath path = GetNewPath(gridGraph);
		if (path == null || !path.StartPath(sx, sy, dx, dy, callback))
		{
			DeletePath(path);
			return false;
		}
		m_paths.Add(path);
		return true;
	}

	public bool StartDijPath(int sx, int sy, List<stDijPathTarget> targets, IcGridGraph gridGraph, OnPathComplete callback)
	{
		IcGridPath path = GetNewPath(gridGraph);
		if (path == null || !path.StartDijPath(sx, sy, targets, callback))
		{
			DeletePath(path);
			return false;
		}
		m_paths.Add(path);
		return true;
	}

	void Update()
	{
		int count = 0;
		while (m_paths.Count > 0 && count < MAX_PATHS_PER_FRAME)
		{
			IcGridPath path = m_paths[0];
			m_paths.RemoveAt(0);
			++count;
			if (path.PorcessCalculation())
			{
				DeletePath(path);
			}
			else
			{
				m_paths.Add(path);
			}
		}
	}

	private IcGridPath GetNewPath(IcGridGraph gridGraph)
	{
		IcGridPath path = m_freePaths.Count > 0 ? m_freePaths.Pop() : new IcGridPath();
		path.Init();
		if (!path.InitAstarTileMap(gridGraph))
		{
			DeletePath(path);
			return null;
		}
		return path;
	}

	private void DeletePath(IcGridPath path)
	{
		if (path == null)
		{
			return;
		}
		path.FreePath();
		m_freePaths.Push(path);
	}

	public NODE GetNewNode()
	{
		NODE node = m_freeNodes.Count > 0 ? m_freeNodes.Pop() : new NODE();
		node.Reset();
		return node;
	}

	public void DeleteNode(NODE node)
	{
		if (node != null)
		{
			node.Reset();
			m_freeNodes.Push(node);
		}
	}

	public STACK GetNewStack()
	{
		STACK stack = m_freeStacks.Count > 0 ? m_freeStacks.Pop() : new STACK();
		stack.Reset();
		return stack;
	}

	public void DeleteStack(STACK stack)
	{
		if (stack != null)
		{
			stack.Reset();
			m_freeStacks.Push(stack);
		}
	}
}
