/*
 * Drives the map panel. Two tab buttons switch between a player list and an NPC list built from a
 * shared item prefab. Clicking the map texture or the full-map button sends the fight role running
 * to the clicked spot, and Update keeps a player arrow on the minimap. InitMapInfo computes
 * m_scaleWdith and m_scaleHeight, the ratios between the map collider's size and the scene's
 * ground bounds. The same ratios convert both ways: world x/z are multiplied into map coordinates
 * for the arrow, and map coordinates are divided back into world x/z for movement.
 */
using UnityEngine;
using System.Collections.Generic;


public class IcMapPanelManager : MonoBehaviour
{
    private const int INDEX_PLAYER_NUM = 0;
    private const int INDEX_NPC_NUM = 1;
    private const int MAX_BUTTON_NUM = 2;
    [SerializeField]
    private UISprite[] m_buttonSprites = new UISprite[MAX_BUTTON_NUM];
	[SerializeField]
	private GameObject m_playerButton;
	[SerializeField]
	private GameObject m_npcButton;
	[SerializeField]
	private GameObject m_refreshButton;
	//显示地图数据
	[SerializeField]
	private UITexture m_mapTex;
	//地图全屏按钮
	[SerializeField]
	private GameObject m_mapButton;
	//关闭按钮
	[SerializeField]
	private GameObject m_closeButton;
	//人物类别
	[SerializeField]
	private GameObject m_playerCategory;
	//npc类别
	[SerializeField]
	private GameObject m_npcCategory;
    //以下为npc信息
    public GameObject m_npcPrefab;
    public UISprite m_sprite;          // 点击类表
	private UICheckbox m_checkBox;
	[SerializeField]
	private Transform m_npcItems;
	private eIndictor m_indictor = eIndictor.None;
    //以下为player信息
    [SerializeField]
    private Transform m_playerItems;
    
    [SerializeField]
	private BoxCollider m_mapCollider101;
	//计算资源和缩放的关系
	[SerializeField]
	private Transform  m_canZhao;
	//小地图箭头
	[SerializeField]
	private Transform m_miniPlayer;
	private CBaseMap m_currentMap = null;//获取当前地图
	private LayerMask m_mask;
	private Bounds m_bound;
	private Vector3 m_mapSize;//大地图size值，假设大地图长宽为1
	private float m_scaleWdith;
	private float m_scaleHeight;
    private Color m_selectColor = new Color(0.95f,0.44f,0.043f);
    private Color m_unSelectColor = new Color(0.435f,0.227f,0.007f);
	/// <summary>
	/// m_selectIndex is the requested tab and m_currectIndex the tab already shown; both start at
	/// -1, so the first tab click always applies.
	/// </summary>
	private int m_selectIndex = -1;
	private int m_currectIndex = -1;
	/// <summary>
	/// Built once per panel: GetNpcList returns early while this list is non-empty, so switching
	/// back to the NPC tab does not rebuild it.
	/// </summary>
	private List<IcNpcListData> m_npcList = new List<IcNpcListData>();
	private List<IcRole> m_playerList = new List<IcRole>();
	 //计算小地图的位置，以左下角为0,0
    private Vector3 benchmark = new Vector3(-256f, -256f, -10f);
	private Dictionary<int, eIndictor> m_roleIndictor = new Dictionary<int, eIndictor>();
	void Start()
	{
		InitButtons();
		InitMapInfo();		
	}

	private void InitButtons()
	{
		if (m_playerButton != null)
		{
			UIEventListener.Get(m_playerButton).onClick = this.OnTriggerPlayerButton;
		}
		if (m_npcButton  != null)
		{
			UIEventListener.Get(m_npcButton).onClick = this.OnTriggerNpcButton;
		}
		if (m_refreshButton != null)
		{
			UIEventListener.Get(m_refreshButton).onClick = this.OnTriggerRefreshButton;
		}
		if (m_mapTex != null)
		{
			UIEventListener.Get(m_mapTex.gameObject).onClick = this.ScreenToWorldPosition;
		}
		if (m_closeButton != null)
		{
			UIEventListener.Get(m_closeButton).onClick = this.OnTriggerCloseButton;
		}
		if (m_mapButton != null)
		{
			UIEventListener.Get(m_mapButton).onClick = this.ScreenToWorldPosition;
		}
	}
	
	void OnTriggerCloseButton(GameObject go)
	{
		CUtil.Destroy(gameObject);
	}

	void OnTriggerPlayerButton(GameObject go)
	{
		m_selectIndex = INDEX_PLAYER_NUM;
		TriggerButtonEffect();
	}

	void OnTriggerNpcButton(GameObject go)
	{
		m_selectIndex = INDEX_NPC_NUM;
		TriggerButtonEffect();
	}

	void TriggerButtonEffect()
	{
		if(m_selectIndex < 0 || m_selectIndex > MAX_BUTTON_NUM)	// 如果越界
		{
			return;
		}
		if(m_selectIndex == m_currectIndex)	// 如果选中的按钮没有变化
		{
			return;
		}
		m_currectIndex = m_selectIndex;
		// Recolors both tab sprites so that only the selected one uses m_selectColor; null entries
		// are skipped.
		for(int i = 0; i < MAX_BUTTON_NUM; i++)
		{
			if(m_buttonSprites[i] != null)
			{
				if(i == m_selectIndex)
				{
					m_buttonSprites[i].color = m_selectColor;
				}
				else
				{
					m_buttonSprites[i].color = m_unSelectColor;
				}
			}
		}

		TriggerButtonEvent();
	}
	void TriggerButtonEvent()	// 触发按钮事件，执行什么操作
	{
		switch(m_selectIndex)
		{
		case INDEX_PLAYER_NUM:
			TriggerPlayerButtonEvent();
			break;
		case INDEX_NPC_NUM:
			TriggerNpcButtonEvent();
			break;
		default:
			break;
		}
	}

	void TriggerPlayerButtonEvent()
	{
		if (m_playerCategory != null && m_npcCategory != null)
		{
			if(! m_playerCategory.activeSelf)
			{
				m_playerCategory.SetActive (true);
			}
			if(m_npcCategory.activeSelf)
			{
				m_npcCategory.SetActive (false);
			}
            //此时调用我的人物列表
			GetPlayerList();

			
        }
	}
	void TriggerNpcButtonEvent()
	{

		if (m_playerCategory != null && m_npcCategory != null)
		{
			if(m_playerCategory.activeSelf)
			{ 
				m_playerCategory.SetActive (false);
			}
			if(!m_npcCategory.activeSelf)
			{
				m_npcCategory.SetActive (true);
			}  
			//此时调用npc列表
			GetNpcList();

            
        }

	}

	//获取当前所在地图npc
	private void GetNpc()
	{
		if (m_sprite != null)
		{
			m_sprite.enabled = false;
		}
		GetNpcList();
	}

    // player list click event
    public void SetListSelect(Transform tr)
    {
        if (m_sprite != null)
        {
            m_sprite.enabled = true;
            m_sprite.transform.parent = tr;
            m_sprite.transform.localPosition = Vector3.zero;
            // Parents the highlight under the clicked row at its local origin and scales it to the
            // outer rect of its own atlas sprite.
            Rect fRect = m_sprite.atlas.GetSprite(m_sprite.spriteName).outer;
            m_sprite.transform.localScale = new Vector3(fRect.width, fRect.height, 1);
        }
    }
	//获取npc列表
	private void GetNpcList()
	{
		if( m_npcList.Count != 0 )
			return;
		
		CBaseMap fMap	=	CGameWorld.GetSceneManager().GetCurrentMap();
		if (fMap	==	null) 
		{
			return;
		}

		m_npcList	=	fMap.GetNpcShowList();

		for (int i = 0; i < m_npcList.Count; i++)
		{
			// Entries whose role type id is 2020 are dropped; decrementing i after Remove stops
			// the loop from skipping the element that shifts into slot i.
			if (m_npcList[i].role.GetTypeId ()==2020)
			{
				m_npcList.Remove(m_npcList[i]);
				i--;
			}
		}
		if (m_npcPrefab == null || m_npcItems ==null)
		{
			return;
		}
		InitRoleTaskIndictor();
		int fCount = m_npcList.Count;

		for (int i = 0; i < fCount; i++)
		{
			GameObject fNpcItem			=	CUtil.AddChild (m_npcItems.gameObject, m_npcPrefab);
			// m_indictor is reassigned for every item and falls back to None for type ids that
			// have no entry from InitRoleTaskIndictor.
			if (m_roleIndictor.ContainsKey(m_npcList[i].role.GetTypeId()))
			{
				m_indictor = m_roleIndictor[m_npcList[i].role.GetTypeId()];
			}
			else 
			{
				m_indictor = eIndictor.None;
			}
			fNpcItem.GetComponent<IcMapNpcItemUI> ().SetRole (m_npcList[i], m_indictor);
		}

		UIGrid fGrid				=	m_npcItems.GetComponent<UIGrid> ();

		if( fGrid != null )fGrid.Reposition ();
	}

    //获取玩家列表
    private void GetPlayerList()
    {
        if (m_npcPrefab == null || m_playerItems == null)
        {
            return;
        }
        // Unlike the NPC list, players are rebuilt on every call: old rows are deleted,
        // GetPlayerRole fills m_playerList, and one row is created per entry.
        CUtil.DeleteAllChildren(m_playerItems.gameObject);
        CGameWorld.GetRoleManager().GetPlayerRole(m_playerList);
        for (int i = 0; i < m_playerList.Count; i++)
        {
            GameObject fPlayerItem = CUtil.AddChild(m_playerItems.gameObject, m_npcPrefab);
            if (fPlayerItem.GetComponent<IcMapNpcItemUI>() != null)
            {
                fPlayerItem.GetComponent<IcMapNpcItemUI>().SetPlayerData(m_playerList[i]);
            }
        }

        UIGrid fGrid = m_playerItems.GetComponent<UIGrid>();

        if (fGrid != null) fGrid.Reposition();
    }


	//刷新按钮方法
	void OnTriggerRefreshButton(GameObject go)
	{
		GetPlayerList();		
	}

	void ClosePanel()
	{
		IcCommonUIManager.Instance.DeleteWindow("mappanel");
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType (),true);
	}

    void Update()
    {
        SetMiniMap();
    }
	private void SetMiniMap()
	{
        if (CGameWorld.FightRole() != null 
            && CGameWorld.FightRole().GetGameObject() != null
            && m_miniPlayer.gameObject != null)
		{
			Vector3 fPlayerPos			=	CGameWorld.FightRole().GetLocalPosition();
			// Maps world x and z to the arrow's local x and y; e.g. with m_scaleWdith 2, a role at
			// world x 10 puts the arrow 20 right of the corner.
			m_miniPlayer.localPosition	=	new Vector3(fPlayerPos.x*m_scaleWdith,fPlayerPos.z*m_scaleHeight,0);
		}
	}

	void ScreenToWorldPosition(GameObject go)
	{
		GoToSelectPosition();
	}
	
	void GoToSelectPosition()
	{
		Camera fCamera	=	CGameWorld.GetCameraManager().uiCamera;  
		Vector3 fPos	= 	Input.mousePosition; 
		fPos			=	fCamera.ScreenToWorldPoint(fPos);
		// Converts the mouse from screen space to UI world space, then into m_canZhao's local
		// space, giving an offset from the map's lower-left corner.
		fPos			=	m_canZhao.InverseTransformPoint(fPos);
		

		// Divides by the scale factors to get world x and z, the inverse of SetMiniMap; e.g. a map
		// offset of 20 with scale 2 gives world x 10.
		Vector3 fRunPos	=	new Vector3(fPos.x/m_scaleWdith,0,fPos.y/m_scaleHeight);
		// The probe point starts at height 100 and WorldToGroundPosition supplies the ground
		// position; when it returns false the role does not move.
		fRunPos.y		=	100;
		Vector3 fRunPos2;
		
		if (CGameWorld.GetSceneManager().WorldToGroundPosition(fRunPos, out fRunPos2))
		{
			CGameWorld.FightRole().RunTo(fRunPos2, true, false);
		}
	}
	
	private Vector3 MapCollider101Size
	{
		get
		{
			if (null != m_mapCollider101)
			{
				return m_mapCollider101.size;
			}
			return Vector3.zero;
		}
	}
	private void InitMapInfo()
	{
		m_currentMap = CGameWorld.GetSceneManager ().GetCurrentMap ();
		m_canZhao.localPosition = benchmark;//记录最大地图的左下角
		m_miniPlayer.parent.localPosition = benchmark;//小地图箭头的缩放基准
		
		UpdateMapInfo (m_mapTex, MapCollider101Size);
	}
	
	private void UpdateMapInfo(UITexture tex, Vector3 colliderSize)
	{
		// Adds the ground layer to the mask that is passed to GetSceneBounds.
		m_mask = (int)m_mask |	CUtil.GroundLayer;
		m_bound	= IcHeightMapUtil.GetSceneBounds(m_mask);
		m_mapSize = Vector3.one;
		//缩放比列，用于长宽的缩放
		m_scaleWdith = (m_mapSize.x * colliderSize.x)/m_bound.size.x;
		m_scaleHeight = (m_mapSize.y * colliderSize.y)/m_bound.size.z;
	}

	private void InitRoleTaskIndictor()
	{
		IcTaskForNpc fTask = CGameWorld.GetUIManager().GetNpcTaskManage();
		m_roleIndictor = fTask.GetRoleTaskIndictor();
	}
}
