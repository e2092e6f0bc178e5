/// <summary>
/// Pairs a loaded Unity object with the relative path it came from.
/// </summary>
public class IcAsset
{
	public string relativePath;
	public UnityEngine.Object asset;

	public IcAsset(string path, UnityEngine.Object obj)
	{
		relativePath = path;
		asset = obj;
	}
}
