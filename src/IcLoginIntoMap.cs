/*
 * Forwards a click to the nearest IcRoleSelected parent, passing this slot's m_index and its own
 * GameObject.
 */
using UnityEngine;

public class IcLoginIntoMap : MonoBehaviour {
    /// <summary>
    /// 数组下标
    /// </summary>
    [SerializeField]
    private int m_index;
    private IcRoleSelected roleSelected;
	void Awake(){
		Cancle();
	}
	void Cancle()
	{
		// Looked up once in Awake, so a click does nothing if no such parent exists.
		roleSelected = CUtil.FindInParents<IcRoleSelected>(gameObject);
	}

    public int Index {
        get {
            return m_index;
        }
    }

    public void SetNum( sbyte i ) {
    }

    void OnClick() {
        if (null != roleSelected) {
            roleSelected.ClickRoleInfo(m_index, gameObject);
        }
    }
}
