/*
 * Abstract base for grids of IcSlot built from a template prefab. Subclasses build the elements
 * and provide slot access and replacement by index. Start only logs an error when the template has
 * no IcSlot.
 */
using UnityEngine;

public abstract class IcSlotContainer : MonoBehaviour{
	
	public int maxRows;
	public int maxColumns;
	public int maxCount;
	
	public int count;
	//水平间距
    public int spacing = 64;
	//连位置
    public int padding =2;
	
	
	void Start()
    {
        if (template == null || template.GetComponent<IcSlot>() == null)
        {
            IcLog.LogError("must offer a template of IcSlot to build container.");
        }
    }
	
	#region IcSlot
	
	public GameObject template;
	public UIWidget background;
    public abstract IcSlotObject GetObject(int iSlot);

    public abstract IcSlotObject Replace(int slot,IcSlotObject item);
	#endregion
	
	public abstract void InitElements();
	
}
