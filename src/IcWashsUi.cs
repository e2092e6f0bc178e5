using UnityEngine;

// 洗炼
public class IcWashsUi : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}
    /// <summary>
    /// Takes the item to refine but does nothing with it, so the panel shows nothing.
    /// </summary>
    public void UpdateItem(CIsObject pItem)
    {
    }
}
