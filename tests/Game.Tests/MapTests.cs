/*
 * Builds small grid graphs from a byte layout, one byte per tile with 1 for a wall, followed by
 * width and depth as shorts. It then drives IcGridPath searches to completion and checks both the
 * tile-by-tile path and the smoothed one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MapTests
{
	// width x depth tiles, a wall on column wallX from row 0 up to (not including) gapRow.
	static IcGridGraph Grid(int width, int depth, int wallX, int gapRow)
	{
		// Holds width*depth tile bytes plus four for the two shorts; for 5x5 that is 29 bytes,
		// with the sizes at offsets 25 and 27.
		byte[] bytes = new byte[width * depth + 4];
		for (int z = 0; z < Math.Min(gapRow, depth); z++)
		{
			// Tiles are stored row by row, so tile (x, z) is at z*width+x.
			bytes[z * width + wallX] = 1;
		}
		BitConverter.GetBytes((short)width).CopyTo(bytes, width * depth);
		BitConverter.GetBytes((short)depth).CopyTo(bytes, width * depth + 2);
		IcGridGraph graph = new IcGridGraph();
		Assert.True(graph.LoadGridGraph(bytes));
		return graph;
	}

	/// <summary>
	/// The callback fills the out lists. PorcessCalculation is pumped until it returns true, capped
	/// at 100 rounds so that a search which never ends fails the test.
	/// </summary>
	static bool Search(IcGridGraph graph, int sx, int sy, int dx, int dy, out List<Vector2> path, out List<Vector2> smooth)
	{
		bool failed = false;
		List<Vector2> p = null, s = null;
		IcGridPath search = new IcGridPath();
		search.Init();
		Assert.True(search.InitAstarTileMap(graph));
		Assert.True(search.StartPath(sx, sy, dx, dy, (bFailed, original, smoothed, target) => { failed = bFailed; p = original; s = smoothed; }));
		int rounds = 0;
		while (!search.PorcessCalculation())
		{
			Assert.True(++rounds < 100);
		}
		search.FreePath();
		path = p;
		smooth = s;
		return !failed;
	}

	[Fact]
	public void PathGoesAroundTheWallThroughItsGap()
	{
		// The wall sits on column 2 over rows 0 to 3, which leaves row 4 as the only crossing.
		IcGridGraph graph = Grid(5, 5, 2, 4);
		List<Vector2> path, smooth;
		Assert.True(Search(graph, 0, 0, 4, 0, out path, out smooth));

		Assert.Equal(new Vector2(0, 0), path[0]);
		Assert.Equal(new Vector2(4, 0), path[path.Count - 1]);
		for (int i = 0; i < path.Count; i++)
		{
			Assert.True(graph.FreeTile((int)path[i].x, (int)path[i].y));
			if (i > 0)
			{
				Assert.True(Math.Abs(path[i].x - path[i - 1].x) <= 1 && Math.Abs(path[i].y - path[i - 1].y) <= 1);
			}
		}
		// (2,4) is the gap, so every valid path must pass through it.
		Assert.Contains(new Vector2(2, 4), path);

		// The smoothed path keeps the ends, drops tiles, and every leg is in line of sight.
		Assert.Equal(path[0], smooth[0]);
		Assert.Equal(path[path.Count - 1], smooth[smooth.Count - 1]);
		Assert.True(smooth.Count < path.Count);
		for (int i = 1; i < smooth.Count; i++)
		{
			Assert.True(graph.LineOfSightTest((int)smooth[i - 1].x, (int)smooth[i - 1].y, (int)smooth[i].x, (int)smooth[i].y));
		}
	}

	[Fact]
	public void ClosedWallGivesNoPath()
	{
		// A gapRow of 5 equals the depth, so the wall fills the whole column and no crossing
		// exists.
		IcGridGraph graph = Grid(5, 5, 2, 5);
		List<Vector2> path, smooth;
		Assert.False(Search(graph, 0, 0, 4, 0, out path, out smooth));
		Assert.Null(path);
	}
}
