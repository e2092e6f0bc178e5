/*
 * Shows a long list through a fixed pool of cells cloned from a template and stacked downward.
 * UpdateInfo builds the pool and fills each cell through the caller's callback. Update then tracks
 * this object's local y, and each time a cell boundary is crossed it moves one cell between the
 * ends of m_objList and has the callback refill that cell with its new data index.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(UIPanel))]
public class CAutoScrollView : MonoBehaviour {
	[HideInInspector]
	public delegate void OnDelegate(GameObject go , int iIndex , object[] args);

	[SerializeField] GameObject m_templateObject;

	[SerializeField] int m_cellHeight = 100;
	[SerializeField] int m_cellNum = 10;
	
	Vector3 m_initPosition;
	List<GameObject> m_objList = new List<GameObject>( ); 

	OnDelegate onUpdateInfo;
	object[] m_args;

	int m_iMaxObjectCount = 0;
	int m_iObjCount = 0;
	int m_iNowIndex = 0;
	Vector3 m_oldPosition;

	void Start ( )
	{
		m_initPosition = transform.localPosition;
		m_oldPosition = transform.localPosition;
	}

	public void UpdateInfo ( GameObject templateObj , int iMaxObjCount , OnDelegate onUpdate , params object[] args )
	{
		m_templateObject = templateObj;
		UpdateInfo ( iMaxObjCount , onUpdate , args );
	}

	public void UpdateInfo ( int iMaxObjCount , OnDelegate onUpdate , params object[] args )
	{
		if ( null == m_templateObject )
		{
			Debug.LogError ( "Auto Scroll View template Object is null !" );
			return;
		}

		onUpdateInfo = onUpdate;
		m_args = args;

		m_iMaxObjectCount = iMaxObjCount;
		m_iNowIndex = 0;
		// The pool never holds more than m_cellNum cells, and an iMaxObjCount of 0 builds none.
		m_iObjCount = Mathf.Min ( m_cellNum , iMaxObjCount );

		m_objList.Clear ( );
		GameObject obj = null;
		// Unity's Destroy only takes effect at the end of the frame, so counting children while
		// destroying them still visits each one.
		DeleteAllChildren ( );
		for ( int i = 0; i < m_iObjCount; ++i )
		{
			obj = AddChild (m_templateObject);

			obj.transform.localPosition = new Vector3 ( 0 , -i * m_cellHeight , 0 );

			m_objList.Add ( obj );

			if ( null != onUpdateInfo ) onUpdateInfo(obj , i , m_args);
		}
	}

	void Update ( )
	{
		if ( m_oldPosition.y < transform.localPosition.y )
		{
		    // With m_cellHeight 100 and m_iNowIndex 0, a rise of more than 100 recycles the head
		    // cell as index 0 + m_iObjCount (10 for a pool of 10) one cell below the last, and the
		    // next threshold becomes 200.
		    if ( m_cellHeight * (m_iNowIndex +1) < transform.localPosition.y - m_initPosition.y)
			{
				int iNewIndex = m_iNowIndex + m_iObjCount;
				if ( iNewIndex < m_iMaxObjectCount )
				{
					GameObject top = m_objList[0];
					Vector3 pos = m_objList[ m_iObjCount - 1].transform.localPosition - new Vector3( 0 , m_cellHeight , 0 );
					top.transform.localPosition = pos;
					m_objList.RemoveAt(0);
					m_objList.Add(top);
					
					if ( null != onUpdateInfo ) onUpdateInfo(top , iNewIndex , m_args);

					++m_iNowIndex;
				}
			}
		}
		else if ( m_oldPosition.y > transform.localPosition.y )
		{
			// At m_iNowIndex 1, the tail cell moves above the head once the offset falls to 100 or
			// less, and it is refilled as index 0.
			if ( 0 < m_iNowIndex &&  m_cellHeight * m_iNowIndex >= transform.localPosition.y - m_initPosition.y)
			{
				Vector3 pos = m_objList[0].transform.localPosition + new Vector3( 0 , m_cellHeight , 0 );
				GameObject bottom = m_objList[m_iObjCount - 1];
				bottom.transform.localPosition = pos;
				m_objList.RemoveAt( m_iObjCount -1);
				m_objList.Insert( 0 , bottom);
				--m_iNowIndex;
				if ( null != onUpdateInfo ) onUpdateInfo(bottom , m_iNowIndex , m_args);
			}
		}
		// At most one cell moves per frame, and only in a frame where y changed.
		m_oldPosition = transform.localPosition;
	}

	GameObject AddChild(Object prefab)
	{
		GameObject go = Instantiate(prefab) as GameObject;
		if (null != go)
		{
			Transform trans = go.transform;
			trans.parent = transform;
			trans.localPosition = Vector3.zero;
			trans.localRotation = Quaternion.identity;
			trans.localScale = Vector3.one;
			go.layer = gameObject.layer;
		}
		return go;
	}

	void DeleteAllChildren ( )
	{
		for ( int i = 0 ; i < transform.childCount ; ++i )
		{
			Transform child = transform.GetChild(i);
			Destroy (child.gameObject);
		}
	}
}
