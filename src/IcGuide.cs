/*
 * Loads the new-player guide table and the function guide table from CSV resources. Rows are
 * grouped by id into lists, so within a group the row order of the file becomes the key index. The
 * current step is the pair of m_iId and m_ikeyId. StGuide resolves that pair to a row, and
 * SetNextStep advances it. When a group runs out, SetNextStep moves to the next id, skipping rows
 * marked as skippable, and sends the new id to the main role. A fixed 3×3 table of screen
 * positions is also filled once the new guide table has loaded.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


/// <summary>
/// One row of a guide table. Fields are read from the CSV columns in declaration order.
/// </summary>
public class stGuide
{
    public int m_iId = 0; 
    public int m_iKeyFrame = 0;
    public int m_isButtonGuideIndex = -1;  //button索引,通用
    public int m_iSkip = 0;                   //0,不能跳过;1,可跳过
    public int m_iBeginStep = 0;         //0,新手引导起始;1,任务引导起始;2,系统引导起始;3,不存储key;4,点击步骤引导起始;3,5,保存Key?
    public int m_iHandDir = 0;  //手指指向0:上;1:下;2:左；3：右;-1:为特出情况，注释里有写       
    /// <summary>
    /// Only the function guide table has columns for m_iPosX and m_iposY. Rows from the new guide
    /// table keep 0.
    /// </summary>
    public int m_iPosX = 0;         //特出情况时:手指X坐标
    public int m_iposY = 0;         //特出情况时:手指Y坐标
    public int m_iWidth = 0;  //宽度,用于地图点击区域
    public int m_iHeight = 0; //高度,用于地图点击区域
    public int m_iSidePos = -1;  //-1:没有人物对话  0,1,2,3:己方上下左右  4,5,6,7:敌方上下左右 
    public int m_iSiderDir = 0;  //0,右侧对话;1，左侧对话
    public bool m_bIsDone = false;  //记录是否完成
    public string m_strDialog = string.Empty;  //对话内容
    public string m_qiangZhiDialog = string.Empty; //强制引导对话
    public string m_strMusic = string.Empty;
}

/// <summary>
/// 客户端引导管理类
/// </summary>
public class IcGuideManager
{
    /// <summary>
    /// IsExistFunctionGuide accepts function guide ids from 0 to 39 only.
    /// </summary>
    private const int MAX_FUNCTION_GUIDE_NUM = 40;
    /// <summary>
    /// The pathfinding guide is the first row of group 0.
    /// </summary>
    private const int PATHFIND_ID = 0;
    private const int PATHFIND_KEY_ID = 0;
    private const int GUIDE_NONE_SKIP_STEP = 0;       // 不能跳过的
    private const int GUIDE_SKIP_STEP = 1;            // 能跳过
    private stGuide[] m_oGuideData;   // 新手引导
    private stGuide[] m_oFunctionGuideData; // 功能引导
    private int m_iId;               // 服务端索引
    private int m_ikeyId;//客户端索引
    /// <summary>
    /// Maps each id to its rows in file order. A key id is an index into that list.
    /// </summary>
    private Dictionary<int, List<stGuide>> m_oAllGuide = new Dictionary<int, List<stGuide>>();
    private Dictionary<int, List<stGuide>> m_oAllFunctionGuide = new Dictionary<int, List<stGuide>>();

    private EGuideStep m_guideStep = EGuideStep.EGS_Click_Task_Pathfinding;
    private stGuide m_stGuide;
    /// <summary>
    /// Set to the last loaded row's id plus one. This equals the highest id plus one only when the
    /// file is sorted by id.
    /// </summary>
    private int m_iMaxIndex;
    /// <summary>
    /// Nine positions arranged as three rows by three columns. Index 0 is the top left and index 8
    /// the bottom right.
    /// </summary>
    private Vector3[] m_goddessPoss = new Vector3[9];
    private const int MAX_GODDESS_POS_INDEX = 9;
    public IcGuideManager()
    { 
    }
    public bool Load()
    {
        // The function guide table is loaded only after the new guide table succeeds, and Load
        // reports success only if both succeed.
        if (NewGuideLoad() == true)
        {
            return FunctionGuideLoad();
        }

        return false;
    }

    /// <summary>
    /// 新手引导信息
    /// </summary>
    public bool NewGuideLoad()
    {
        string strFile = "otherdata/attrres/new_guide";
        IcCSVFile kCSVFile = CGameWorld.GetResources().GetCSVFile(strFile);
        if (kCSVFile == null)
        {
            return false;
        }

        // Both tables start after the marker word. The next value gives the row count and sizes
        // the array.
        if (kCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD) == false)
        {
            return false;
        }

        Int32 iVal = 0;
        if (kCSVFile.TextGetInt(out iVal, IcCSVFile.NEXTLINE) == false)
        {
            return false;
        }

        m_oGuideData = new stGuide[iVal];
        int i = 0;
        stGuide pstGuide = null;
        // Each row reads, in order: id, key frame, button index, skip flag, begin step, hand
        // direction, width, height, side position and side direction, then three strings for the
        // dialog, the forced-guide dialog and the music.
        for (i = 0; i < iVal; ++i)
        {
            pstGuide = new stGuide();
            if (kCSVFile.TextGetInt(out pstGuide.m_iId, IcCSVFile.NEXTWORD) == false)
            {
                // Any failed read returns at once. The array stays partly filled and the rows are
                // never grouped.
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_iKeyFrame, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_isButtonGuideIndex, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_iSkip, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_iBeginStep, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_iHandDir, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_iWidth, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_iHeight, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_iSidePos, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_iSiderDir, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetString(out pstGuide.m_strDialog, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetString(out pstGuide.m_qiangZhiDialog, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetString(out pstGuide.m_strMusic, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            m_oGuideData[i] = pstGuide;
            m_iMaxIndex = pstGuide.m_iId + 1;
            // Moves to the next line after each row, so any extra columns are ignored.
            kCSVFile.NextLine();
        }

        // Grouping runs only after every row has been read.
        HandleGuideData();

        // Reaching this point means the loop finished, so i equals iVal and the method returns
        // true.
        return i == iVal ? true : false;
    }
    /// <summary>
    /// 处理引导数据
    /// </summary>
    private void HandleGuideData()
    {
        // The dictionary is not cleared first, so loading again appends duplicate rows to each
        // group.
        for(int i = 0; i < m_oGuideData.Length; ++i)
        {
            stGuide guide = m_oGuideData[i];
            if(!m_oAllGuide.ContainsKey(guide.m_iId))
            {
                List<stGuide> list = new List<stGuide>();
                m_oAllGuide.Add(guide.m_iId, list);
            }
            m_oAllGuide[guide.m_iId].Add(guide);
        }
        // Until this runs, GetGoddessPos returns zero vectors.
        InitGoddessPos();
    }
    /// <summary>
    /// 功能引导数据
    /// </summary>
    public bool FunctionGuideLoad()
    {
        string strFile = "otherdata/attrres/function_guide";
        IcCSVFile kCSVFile = CGameWorld.GetResources().GetCSVFile(strFile);
        if (kCSVFile == null)
        {
            return false;
        }

        if (kCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD) == false)
        {
            return false;
        }

        Int32 iVal = 0;
        if (kCSVFile.TextGetInt(out iVal, IcCSVFile.NEXTLINE) == false)
        {
            return false;
        }

        m_oFunctionGuideData = new stGuide[iVal];
        int i = 0;
        stGuide pstGuide = null;
        for (i = 0; i < iVal; ++i)
        {
            pstGuide = new stGuide();
            if (kCSVFile.TextGetInt(out pstGuide.m_iId, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_iKeyFrame, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_isButtonGuideIndex, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_iSkip, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_iBeginStep, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_iHandDir, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            // The function guide table carries extra finger X and Y columns before width and
            // height.
            if (kCSVFile.TextGetInt(out pstGuide.m_iPosX, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_iposY, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_iWidth, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_iHeight, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_iSidePos, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetInt(out pstGuide.m_iSiderDir, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetString(out pstGuide.m_strDialog, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetString(out pstGuide.m_qiangZhiDialog, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            if (kCSVFile.TextGetString(out pstGuide.m_strMusic, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            m_oFunctionGuideData[i] = pstGuide;
            kCSVFile.NextLine();
        }

        HandleFunctionGuideData();

        return i == iVal ? true : false;
    }
    private void HandleFunctionGuideData()
    {
        for (int i = 0; i < m_oFunctionGuideData.Length; ++i)
        {
            stGuide guide = m_oFunctionGuideData[i];
            if (!m_oAllFunctionGuide.ContainsKey(guide.m_iId))
            {
                List<stGuide> list = new List<stGuide>();
                m_oAllFunctionGuide.Add(guide.m_iId, list);
            }
            m_oAllFunctionGuide[guide.m_iId].Add(guide);
        }
    }

    /// <summary>
    /// 功能引导是否存在
    /// </summary>
    public bool IsExistFunctionGuide(int iId, int iKeyId, out stGuide pGuide)
    {
        // pGuide is null on every failure path, and BExistFunctionGuide always matches the return
        // value.
        pGuide = null;
        if (iId < 0 || iId >= MAX_FUNCTION_GUIDE_NUM)
        {
            BExistFunctionGuide = false;
            return false;
        }

        List<stGuide> pstGuides = new List<stGuide>();
        // TryGetValue replaces the list created above.
        if (!m_oAllFunctionGuide.TryGetValue(iId, out pstGuides))
        {
            BExistFunctionGuide = false;
            return false;
        }
        int iNum = pstGuides.Count;
        // The key id must index into the group. A group of 3 rows accepts 0 to 2.
        if (iKeyId < 0 || iKeyId >= iNum)
        {
            BExistFunctionGuide = false;
            return false;
        }
       
        pGuide = pstGuides[iKeyId];
        BExistFunctionGuide = true;
        return true;
    }
    /// <summary>
    /// 功能引导是否存在
    /// </summary>
    public bool BExistFunctionGuide
    {
        get;
        set;
    }
    /// <summary>
    /// 获取寻路引导
    /// </summary>
    public stGuide GetPathfindGuide()
    {
        if (m_oAllGuide.ContainsKey(PATHFIND_ID))
        {
            if (m_oAllGuide[PATHFIND_ID].Count > 0)
            {
                // Returns null when group 0 is missing or empty.
                return m_oAllGuide[PATHFIND_ID][PATHFIND_KEY_ID];
            }
        }
        return null;
    }

    /// <summary>
    /// 获取引导ID
    /// </summary>
    public stGuide GetGuideById(int id)
    {
        if (m_oAllGuide.ContainsKey(id))
        {
            // Returns the first row of the group.
            return m_oAllGuide[id][0];
        }
        return null;
    }

    /// <summary>
    /// 设置引导索引
    /// </summary>
    public void SetId(int id = 0)
    {
        // An id of zero or less loads the saved guide progress from the main role's attribute.
        if (id <= 0)
        {
            m_iId = CGameWorld.MainRole().GetSaveAttr((int)ERoleYinDao.ERY_YinDao);
        }
        else
        {
            m_iId = id;
        }
    }
    public int KeyId
    {
        set { m_ikeyId = value; }
    }
    public EGuideStep GuideStep
    {
        get { return m_guideStep; }
        set { m_guideStep = value; }
    }
    public stGuide StGuide
    {
        get {
            // Without a stored guide, this returns the row at the current id and key id when the
            // key id is in range. For example, after SetId(3) and KeyId = 1 it returns row 1 of
            // group 3. A stored guide whose id differs from m_iId is overridden the same way. In
            // every other case the stored guide is returned, which may be null.
            if (m_stGuide == null && m_oAllGuide.ContainsKey(m_iId) && m_ikeyId < m_oAllGuide[m_iId].Count)
            {
                return m_oAllGuide[m_iId][m_ikeyId];
            }
            else if (m_stGuide != null && m_iId != m_stGuide.m_iId && m_oAllGuide.ContainsKey(m_iId) && m_ikeyId < m_oAllGuide[m_iId].Count)
            {
                return m_oAllGuide[m_iId][m_ikeyId];
            }
            else
            {
                return m_stGuide;
            }
        }
        set { m_stGuide = value; }
    }

    public void SetGuideId(int id)
    {
    }

    /// <summary>
    /// Always returns true; the new step is passed back through guide.
    /// </summary>
    public bool SetNextStep(out stGuide guide)
    {
        bool bFind = false;
        if (m_oAllGuide.ContainsKey(m_iId))
        { 
            // 同步本地引导进度
            m_ikeyId++;
            // First tries the next row in the same group. For a group of 3 rows with key id 2, the
            // key id becomes 3, which fails this test, so control moves on to the next group.
            if (m_ikeyId < m_oAllGuide[m_iId].Count)
            {
                StGuide = m_oAllGuide[m_iId][m_ikeyId];
                // The begin step column is cast directly to EGuideStep.
                GuideStep = (EGuideStep)StGuide.m_iBeginStep;
                bFind = true;
            }
        }

        if (!bFind)
        {
            m_iId++;
            //第一个引导已在OnYinDaoRet中确定
            m_ikeyId = 0;
            if (m_oAllGuide.ContainsKey(m_iId))
            {
                // Takes the first row whose skip flag is not 1. If every row can be skipped, the
                // last row stays current and GuideStep is unchanged.
                for (int i = 0; i < m_oAllGuide[m_iId].Count; i++)
                {
                    m_ikeyId = i;
                    StGuide = m_oAllGuide[m_iId][m_ikeyId];
                    if (StGuide.m_iSkip == GUIDE_SKIP_STEP)
                    {
                        continue;
                    }
                    else
                    {
                        GuideStep = (EGuideStep)StGuide.m_iBeginStep;
                        bFind = true;
                        break;
                    }
                }
            }
            // The new id is sent whenever the group changes, even when no group exists for that
            // id.
            CGameWorld.MainRole().SendYinDaoData(m_iId);
        }
        // Reading through the getter returns the stored row when its id matches m_iId.
        guide = StGuide;

        return true;
    }

    private List<stGuide> GetAllGuide(int iId)
    {
        List<stGuide> pstGuides = null;
        if (!m_oAllGuide.TryGetValue(iId, out pstGuides))
        {
            pstGuides = new List<stGuide>();
            m_oAllGuide.Add(iId, pstGuides);
        }
        return pstGuides;
    }

    private void InitGoddessPos()
    {
        m_goddessPoss[0] = new Vector3(-300f,70f,0);
        m_goddessPoss[1] = new Vector3(0f,70f,0);
        m_goddessPoss[2] = new Vector3(340f,70f,0);
        m_goddessPoss[3] = new Vector3(-300f,0f,0);
        m_goddessPoss[4] = new Vector3(0f,0f,0);
        m_goddessPoss[5] = new Vector3(340f,0f,0);
        m_goddessPoss[6] = new Vector3(-300f,-210f,0);
        m_goddessPoss[7] = new Vector3(0f,-210f,0);
        m_goddessPoss[8] = new Vector3(340f,-210f,0);
    }

    public Vector3 GetGoddessPos(int pos)
    {
        Vector3 v3 = Vector3.zero;
        // Valid indices are 0 to 8. Any other value gives a zero vector.
        if (pos < 0 || pos > MAX_GODDESS_POS_INDEX - 1)
        {
            return v3;
        }
        else
        {
            return m_goddessPoss[pos];
        }
    }
}
