/*
 * A MonoBehaviour that holds one IcGridGraph, draws it through OnDrawGizmos while m_draw is set,
 * and returns true from LoadGridGraph whatever the load result.
 */
using UnityEngine;

public class IcGridGraphShow : MonoBehaviour
{
	private IcGridGraph m_graph;

	public bool m_draw = true;

	public bool LoadGridGraph(byte[] bytes)
	{
		this.m_graph = new IcGridGraph();
		this.m_graph.LoadGridGraph(bytes);
		return true;
	}

	public void OnDrawGizmos()
	{
		if (!this.m_draw)
		{
			return;
		}
		if (this.m_graph == null)
		{
			return;
		}
		this.m_graph.OnDrawGizmos();
	}

	public IcGridGraph GetGraph()
	{
		return this.m_graph;
	}
}
