/*
 * Drives the tower-climb view: two stacked cameras scroll upward together and leapfrog past each
 * other, while the hero model on the start anchor walks along z between its stand point and a
 * fight point. Callers place the hero with SetMainNpc or SetMainMonstor, which clear placed
 * monsters and reset the cameras to the current floor, then place monsters with SetMonstorNpc.
 * MoveToFight walks the hero right and fires the stored callback at the fight point. MoveToUp
 * walks it back and, when asked, MoveNextCen starts the climb that Update advances each frame.
 * Floors map onto anchor slots 1 to 7 through GetModeCeng.
 */
using UnityEngine;

/// <summary>
/// 爬塔镜头移动
/// </summary>
public class CStairsCen : MonoBehaviour 
{
    public delegate void OnMoveOk();
    
    /// <summary>
    /// Camera y above which MoveCameras wraps a camera to below the other one.
    /// </summary>
    const    int            MAX_Y_SIXE            = 17;
    const    int            INIT_SHOW_NUM         = 3;
    /// <summary>
    /// Vertical spacing kept between the two cameras; InitCameras puts camera 2 this far above
    /// camera 1.
    /// </summary>
    public const float      m_fCameraSize         = 34.133f;
    public const float      m_moveSpeed           = 0.1f;
    public const int        MAX_ARENA_CEN         = 50;
    public const int        MAX_TEMP_GEN_NUM      = 8;

    /// <summary>
    /// Set in Awake; a newer instance destroys the older one.
    /// </summary>
    private static CStairsCen     mInstance;

    #region params
    private float               m_initCameraY;      //初始镜头Y
    private float               m_initStarPosCamerY;//初始星座Y减去镜头
    
    [SerializeField]
    private Camera              m_pCamera1;
    
    [SerializeField]
    private Camera              m_pCamera2;     
    
    [SerializeField]
    private UnityEngine.Animator      m_pStairsGear;

    //宠物集合
    [SerializeField]
    private GameObject[]        m_pNpcEndPos = new GameObject[MAX_TEMP_GEN_NUM];

    [SerializeField]
    private GameObject          m_pStartPos;    //开始星座
    
    private bool                m_bUpMove           = false;   //镜头上下移动起始显示
    /// <summary>
    /// Climb target and distance climbed so far; MoveNextCen sets them and Update consumes them.
    /// </summary>
    private float               m_maxUpMove;
    private float               m_nowUpMove;

    private bool                m_bFightMove        = false;   //镜头战斗移动起始显示
    private bool                m_bRightMove        = true;    //镜头战斗移动方向
    private float               m_fMoveFightTime    = 1.25f;   //镜头战斗移动时间
    /// <summary>
    /// Called once the hero reaches the fight point after MoveToFight.
    /// </summary>
    private OnMoveOk            mCallBack;

    private bool                m_bUp;
    private int                 m_iNowCenNum        = 1;       //当前镜头层数
    private IcRole              m_pMainRole;
    private IcModelView         m_pMainNpc;
    private float               m_initMainZ = 2.0f;         //Main主角站位
    private bool                m_bFightEnd;                //是否在战斗最后镜头位置

    /// <summary>
    /// Running DoEndBattle coroutine, kept so that a new InitMainMove can stop the old one.
    /// </summary>
    private IcCoroutine         m_loadModelEnd;

    private System.Collections.Generic.List<IcRole> m_pAllRoles = new System.Collections.Generic.List<IcRole>();
    /// <summary>
    /// Counts frames since the last ClearAllMonstor; UpdateRole stops once it passes 60.
    /// </summary>
    private float               m_iUpdateCount = 0;
    #endregion

    public static CStairsCen Instance
    {
        get { return mInstance; }
    }
    
    #region functions
    void Awake()
    {
        if (null != mInstance)
        {
            CUtil.Destroy(mInstance);
        }
        mInstance = this;
        // Capture the editor-placed positions before any movement: the hero's stand z and the
        // camera-to-hero y offset that MoveCameras keeps.
        m_initMainZ = m_pStartPos.transform.localPosition.z;
        m_initCameraY = m_pCamera1.transform.localPosition.y;
        m_initStarPosCamerY = m_initCameraY - m_pStartPos.transform.localPosition.y;
    }

    void Start()
    {
        SetMoveUp(false);
    }

    void Update()
    {
        if (m_bUpMove)
        {
            // Climb 0.1 per frame, cutting the last step so the total equals m_maxUpMove exactly.
            // For example, a target of 0.25 gives 0.1, 0.1, then 0.1 minus the 0.05 overshoot.
            float fMove = m_moveSpeed;
            m_nowUpMove += fMove;
            if (m_nowUpMove > m_maxUpMove)
            {
                fMove -= m_nowUpMove - m_maxUpMove;
                SetMoveUp(false);
            }
            MoveCameras(fMove);
        }

        if (m_bFightMove)
        {
            // Walk 0.225 per frame. On crossing the end, the hero stays at its last in-range
            // position rather than the overshot one.
            float speed = 0.225f;
            Vector3 tPos = m_pStartPos.transform.localPosition;
            if (m_bRightMove)
            {
                // The rightward walk ends past z -24 and hands over to the fight callback.
                tPos.z -= speed;
                if (tPos.z < -24.0f)
                {
                    m_bFightMove = false;
                    MoveToFightEnd();
                }
                else
                {
                    m_pStartPos.transform.localPosition = tPos;
                }
            }
            else
            {
                // The leftward walk ends past the stand z. The hero then faces -forward and climbs
                // only if MoveToUp asked for it.
                tPos.z += speed;
                if (tPos.z > m_initMainZ)
                {
                    m_bFightMove = false;
                    Transform tMainTrans = m_pMainNpc.ModelTrans;
                    if(null != tMainTrans) tMainTrans.forward = -Vector3.forward;
                    if (m_bUp)
                    {
                        MoveNextCen();
                    }
                }
                else
                {
                    m_pStartPos.transform.localPosition = tPos;
                }
            }
        }
        // Runs every frame, but UpdateRole itself stops after 61 calls per clear.
        UpdateRole();
    }
    //是否镜头往上移动
    private void SetMoveUp(bool bMove)
    {
        // The gear animator plays walk while climbing and await otherwise.
        m_bUpMove = bMove;
        if (null != m_pStairsGear)
        {

            m_pStairsGear.SetInteger(IcAnimatorState.state, bMove ? (int)eAnimatorState.walk : (int)eAnimatorState.await);
        }
    }

    //移动到下一层
    private void MoveNextCen()
    {
        // Ignored while a climb is running or before a hero exists; otherwise snaps the hero back
        // to its stand z.
        if (m_bUpMove || null == m_pMainNpc) return;
        m_bUp = false;
        m_pMainNpc.PlayAnimation(eAnimatorState.await);
        m_pStartPos.transform.localPosition = new Vector3(m_pStartPos.transform.localPosition.x, m_pStartPos.transform.localPosition.y, m_initMainZ);
        // Climb distance is the y gap from this floor's slot to the next. Slot 7 wraps to 1 so the
        // upper index stays at most 7: floor 6 gives slot 7, wrapped to 1, so the gap is slot 2
        // minus slot 1.
        int iMode = GetModeCeng(m_iNowCenNum);
        if (iMode >= MAX_TEMP_GEN_NUM - 1)
        {
            iMode = 1;
        }
        m_maxUpMove = m_pNpcEndPos[iMode + 1].transform.localPosition.y - m_pNpcEndPos[iMode].transform.localPosition.y;
        m_nowUpMove = 0;
        m_iNowCenNum++;
        SetMoveUp(true);
    }

    //设置相机
    private void InitCameras(int iCeng)
    {
        // Reset both cameras to the start stack, then scroll by the height of this floor's slot
        // above slot 1. For example, floor 1 maps to slot 2 and scrolls by slot 2's y minus slot
        // 1's.
        int imode = GetModeCeng(iCeng);
        GameObject model = m_pNpcEndPos[imode];
        if (null != model)
        {
            m_pCamera1.transform.localPosition = new Vector3(m_pCamera1.transform.localPosition.x, m_initCameraY, m_pCamera1.transform.localPosition.z);
            m_pCamera2.transform.localPosition = new Vector3(m_pCamera2.transform.localPosition.x, m_initCameraY + m_fCameraSize, m_pCamera2.transform.localPosition.z);
            float ff = m_pNpcEndPos[imode].transform.localPosition.y - m_pNpcEndPos[1].transform.localPosition.y;
            MoveCameras(ff);
        }
    }

    private void MoveCameras(float fY)
    {
        float x = m_pCamera1.transform.localPosition.x;
        float y = m_pCamera1.transform.localPosition.y;
        float gy = y + fY;
        float z = m_pCamera1.transform.localPosition.z;
        // Leapfrog: a camera passing y 17 is moved one camera size below the other. With camera 1
        // at -17.1, camera 2 at 17.033 and a step of 0.1, camera 1 goes to -17.0 and camera 2
        // wraps to -17.0 - 34.133 = -51.133.
        if (gy > MAX_Y_SIXE)
        {
            gy = m_pCamera2.transform.localPosition.y - m_fCameraSize;
        }
        m_pCamera1.transform.localPosition = new Vector3(x, gy, z);

        // The hero's y tracks camera 1's new y at the offset taken in Awake, including after a
        // wrap.
        Vector3 zzp = m_pStartPos.gameObject.transform.localPosition;
        zzp.y = gy - m_initStarPosCamerY; 
        m_pStartPos.gameObject.transform.localPosition = zzp;
        x = m_pCamera2.transform.localPosition.x;
        gy = m_pCamera2.transform.localPosition.y + fY;
        z = m_pCamera2.transform.localPosition.z;
        if (gy > MAX_Y_SIXE)
        {
            gy = m_pCamera1.transform.localPosition.y - m_fCameraSize;
        }
        m_pCamera2.transform.localPosition = new Vector3(x, gy, z);
    }
    #endregion

    #region  FightMove
    public void MoveToFight(OnMoveOk onCellBack)
    {
        // Both public movers are ignored while any climb or walk is running, so a second request
        // is dropped rather than queued.
        if (m_bUpMove || m_bFightMove)
            return;
        mCallBack = onCellBack;
        MoveToFight(true);
    }

    public void MoveToUp(bool bUp)
    {
        if (m_bUpMove || m_bFightMove)
            return;
        m_bUp = bUp;
        MoveToFight(false);
    }

    //主角向右移动战斗
    //情况1 战斗，向左退出
    //情况2 战斗结束移动到下一层，向右进入下一层
    private void MoveToFight(bool bRight)
    {
        if (null == m_pMainNpc) return;
        m_bFightMove = true;
        m_bRightMove = bRight;

        Transform tMainTrans = m_pMainNpc.ModelTrans;
        
        // Moving right faces -forward and moving left faces +forward; the run animation uses
        // m_fMoveFightTime.
        if (null != tMainTrans)tMainTrans.forward = bRight ? -Vector3.forward : Vector3.forward;

        m_pMainNpc.PlayAnimation(eAnimatorState.arun, m_fMoveFightTime);
    }

    //向左退出くか(战斗完成)
    private void MoveToFightEnd()
    {
        IcLog.Log("<color=green>MoveToFightEnd</color>");
        if (mCallBack != null)
        {
            mCallBack();
        }
    }

    public void SetMainNpc(IcRole pRole, int cennum, bool bFightEnd)
    {
        if (pRole == null)
        {
            return;        
        }
        m_pMainRole = pRole;
        // Incoming numbers count down from the top: cennum 50 gives floor 1, and cennum 1 gives
        // floor 50.
        m_iNowCenNum = MAX_ARENA_CEN - cennum + 1;
        // The view component is added once; later calls reuse it and only swap the shown role.
        if (null == m_pMainNpc)
        {
            CUtil.DeleteAllChildren(m_pStartPos);
            m_pMainNpc = m_pStartPos.AddComponent<IcModelView>();
        }
        if (null != m_pMainNpc && null != pRole)
        {
            pRole.DestroyShow();
            pRole.CreateShow(true);
            m_pMainNpc.role = pRole;
            m_pMainNpc.mUILayer = CUtil.WorldMapLayer_0_31;
            m_pMainNpc.RefreshView();
        }
        m_bFightEnd = bFightEnd;
        // The hero is placed anew, so a walk left from the last visit (Back on the way to a
        // fight) ends here and does not call its old callback.
        m_bFightMove = false;
        // A finished fight puts the hero at the fight point (z -24). A cennum below 1 still places
        // it there but clears the flag, so InitMainMove then does nothing.
        m_pStartPos.transform.localPosition = new Vector3(m_pStartPos.transform.localPosition.x, m_pStartPos.transform.localPosition.y, m_bFightEnd ? -24.0f : m_initMainZ);
        if (cennum < 1)
            m_bFightEnd = false;
        // Clearing also resets the cameras to the floor just computed.
        ClearAllMonstor();
    }

    public void InitMainMove()
    {
        // Acts only after SetMainNpc with a finished fight; restarting stops any earlier run.
        if (!m_bFightEnd)
            return;
        if (m_loadModelEnd != null)
        {
            m_loadModelEnd.Stop();
        }
        m_loadModelEnd = new IcCoroutine(DoEndBattle(), true);
    }

    private System.Collections.IEnumerator DoEndBattle()
    {
        // Waits a single frame if the model is not ready, then walks the hero back and climbs
        // regardless.
        if (null == m_pMainNpc || null == m_pMainNpc.ModelTrans)
            yield return null;
        MoveToUp(true);
        m_bFightEnd = false;
        m_loadModelEnd.Stop();
    }

    //设置Main主角怪物
    public void SetMainMonstor(IcRole pRole)
    {
        // Floor 50 applies to the clearing on the next lines. SetMainNpc with cennum 0 then
        // computes floor 51, which the last line sets again.
        m_iNowCenNum = MAX_ARENA_CEN;
        if (null == m_pMainNpc)
        {
            CUtil.DeleteAllChildren(m_pStartPos);
        }
        ClearAllMonstor();
        SetMainNpc(pRole, 0, true);
        m_iNowCenNum = 51;
    }

    //清空所有怪物
    private void ClearAllMonstor()
    {
        m_iUpdateCount = 0;
        m_pAllRoles.Clear();
        // Empties all eight slots, including slot 0.
        for (int i = 0; i < MAX_TEMP_GEN_NUM; i++ )
        {
            CUtil.DeleteAllChildren(m_pNpcEndPos[i]);
        }
        InitCameras(m_iNowCenNum);
    }


    public void SetMonstorNpc(IcRole pRole, int iCen)
    {
        if (pRole == null)
        {
            return;        
        }
        // Uses the same floor numbering as SetMainNpc: iCen 50 gives floor 1 and slot 2. The role
        // is placed there, turned to yaw 270.
        iCen = MAX_ARENA_CEN - iCen + 1;
        GameObject model = m_pNpcEndPos[GetModeCeng(iCen)];  
        if (null != model)
        {
            GameObject g = pRole.GetGameObject();
            if (null != g)
            {
                pRole.IsLoadRide = false;
                pRole.SetOnlyShow();
                pRole.SetLayer(CUtil.WorldMapLayer_0_31);
                g.transform.position = model.transform.position;
                g.transform.forward = Quaternion.Euler(0, 270, 0) * Vector3.forward;
                m_pAllRoles.Add(pRole);
            }
        }
    }

    private int GetModeCeng(int iCeng)
    {
        // Maps a floor to slots 1 to 7, cycling every seven floors: floor 1 gives 2, floor 6 gives
        // 7, floor 7 gives 1, and floor 8 gives 2.
        return iCeng % (MAX_TEMP_GEN_NUM - 1) + 1;
    }

    private void UpdateRole()
    {
        // Reapplies the layer and HUD rotation to placed roles for 61 frames after each clear
        // (counts 0 to 60).
        if (m_iUpdateCount > 60)
            return;
        m_iUpdateCount++;
        for (int i = 0; i < m_pAllRoles.Count; i++ )
        {
            m_pAllRoles[i].SetLayer(CUtil.WorldMapLayer_0_31);
            m_pAllRoles[i].SetHudRotation(new Vector3(0, 90, 0));
        }
    }

    #endregion
}
