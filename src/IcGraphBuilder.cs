/*
 * Lazily creates one shared instance. BuildGridGraph uses a fresh IcGridGraphBuilder on each call
 * and returns its serialized grid bytes, or null when the build fails.
 */
using UnityEngine;

public class IcGraphBuilder
{
    private static IcGraphBuilder m_instance;
    public static IcGraphBuilder GetInstance()
	{
		if (IcGraphBuilder.m_instance == null)
		{
			IcGraphBuilder.m_instance = new IcGraphBuilder();
			IcGraphBuilder.m_instance.Init();
		}
		return IcGraphBuilder.m_instance;
	}

	private void Init()
	{
	}

	public byte[] BuildGridGraph(string sceneName)
	{
		IcGridGraphBuilder icGridGraphBuilder = new IcGridGraphBuilder();
		return icGridGraphBuilder.Build(sceneName);
	}
}
