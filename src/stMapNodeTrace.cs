using System.Collections.Generic;

/// <summary>
/// One trace (chapter) of the world map: its levels in order and the packed icon position of
/// each (x * 1000 + y), read from the world map table.
/// </summary>
public class stMapNodeTrace
{
	public string name;
	public int id;
	public int preId;
	public string strMapIcon;
	public int num;
	public List<int> nodeList = new List<int>();
	public List<int> nodePos = new List<int>();
}
