/*
 * Runs the world map as a scene-persistent singleton with its own camera, which takes over
 * rendering from the main camera while open. It builds land and level node objects from a JSON
 * node list and draws level traces with a LineRenderer. InitAll must run first so that nodeTrace,
 * mapNodeTrace and the chapter awards are filled from CSV files. Load then creates the CWorldMap
 * and the land nodes, and Open and Close swap cameras, joystick, ray caster and music. Level
 * objects that ShowLevel hides go into the levelDatabase pool, and AddMapNode reuses them through
 * GetLevel. Progress queries read star counts from the main role to decide which lands, modes and
 * chapter boxes are open.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Only the first Awake sets the static instance; later copies leave it unchanged.
/// </summary>
public class IcWorldMap : MonoBehaviour {
    /// <value> 世界地图管理器 </value>
    public GameObject mapRoot;
    /// <value> 摄像机 </value>
    public Camera camera;
    /// <summary>
    /// Cache for cameraTrans, filled on first access.
    /// </summary>
    private Transform mCameraTrans;
    /// <value> 世界地图实例 </value>
    private static IcWorldMap mInstance = null;

    /// <value> 世界地图节点数据集 </value>
    public List<CWorldNode> nodeData = null;
    /// <value> 世界地图实例集 </value>
    public List<IcWorldNode> nodeSet = new List<IcWorldNode>();
    /// <value> 世界地图拖拽系数 </value>
    public float dragFactor = 0.1f;
    /// <value> 世界地图拖拽系数 </value>
    public float strength = 1f;
    /// <summary>
    /// Shared by Slide, which sets it from the last drag, and SmoothCoroutine, which passes it by
    /// ref to Vector3.SmoothDamp, so a smooth slide starts at the speed of the preceding drag.
    /// </summary>
    private Vector3 cameraVelocity = Vector3.zero;
    /// <value> 摄像机平滑系数 </value>
    public float cameraSmoothing = 0.5f;
    /// <value> 世界地图视野边界 </value>
    public Bounds constrain;
    /// <summary>
    /// Rectangle on the ground plane, copied from constrain in Awake; a zero size turns clamping
    /// off in Constrain.
    /// </summary>
    private IcRectBoundary boundary = new IcRectBoundary();
    /// <value> 世界地图陆地原型 </value>
    public IcWorldLand landPrefab;
    /// <value> 世界地图关卡原型 </value>
    public IcWorldLevel levelPrefab;
    /// <value> 世界地图陆地子节点 </value>
    public GameObject landsRoot;
    /// <value> 世界地图关卡子节点 </value>
    public GameObject levelRoot;
    /// <value> 线状轨迹绘制工具 </value>
    public LineRenderer lineRenderer;
    // 已激活过的游戏关卡
    public LinkedList<GameObject> levelDatabase = new LinkedList<GameObject>();
    // 两世界陆地地图轨迹的关卡id
    public Dictionary<int, List<int>> nodeTrace = new Dictionary<int, List<int>>();
    /// <summary>
    /// Full trace records keyed by trace id (preId, level list, icon positions); nodeTrace holds
    /// the same level lists under the same keys, and LoadLevelTrace is the only place that fills
    /// either.
    /// </summary>
    public Dictionary<int, stMapNodeTrace> mapNodeTrace = new Dictionary<int, stMapNodeTrace>();

    /// <value> 世界地图类 </value>
    public CWorldMap map { get; private set; }
    /// <value> 相机变换组件 </value>
    public Transform cameraTrans
    {
        // The camera field must be assigned before the first read, because the getter dereferences
        // it to fill the cache.
        get
        {
            // After the first read the cached Transform is returned without touching camera again.
            if (mCameraTrans == null)
            {
                mCameraTrans = camera.transform;
            }
            return mCameraTrans;
        }
    }

    /// <summary>
    /// Null until the first component's Awake has run.
    /// </summary>
    public static IcWorldMap instance { get { return mInstance; } }
    /// <summary>
    /// There is no separate open flag: Awake, Load, Open and Close all drive this state by toggling
    /// the world map camera.
    /// </summary>
    public bool isOpen
    {
        get
        {
            return camera.enabled;
        }
    }
        

    /// <summary>
    /// -1 means no trace is shown; the ShowTrace overloads set it, and Awake and UnLoad reset it.
    /// </summary>
    public int currentTrace { get; private set; }

    // Use this for initialization
    private void Awake()
    {
        // A later instance skips all of this, so its boundary stays unset and its camera is not
        // disabled.
        if (mInstance == null)
        {
            mInstance = this;
            // runs as persistent
            DontDestroyOnLoad(this.gameObject);

            // The 3D bounds are projected onto XZ, and Vector2.y carries z; Constrain maps the
            // clamped values back the same way.
            boundary.center = new Vector2(constrain.center.x, constrain.center.z);
            boundary.size = new Vector2(constrain.size.x, constrain.size.z);

            currentTrace = -1;

            // Starts closed, so isOpen is false until Open runs.
            camera.enabled = false;
        }

    }

    /// <summary>
    /// 初始化静态信息.
    /// </summary>
    public bool InitAll()
    {
        // 加载关卡轨迹数据
        if (!LoadLevelTrace())
        {
            // Trace data loads first; if it fails, chapter awards are not attempted and the first
            // failure is logged.
            IcLog.LogError("LoadLevelTrace error");
            return false;
        }

        // 加载章节开宝箱数据
        if (!LoadChapterAward())
        {
            IcLog.LogError("LoadChapterAward error");
            return false;
        }

        // Both CSV loaders succeeded, so the level traces and chapter awards are ready for Open
        // and the progress queries.
        return true;
    }

    /// <summary>
    /// 响应加载事件.
    /// 加载前不应存在地图对象.
    /// </summary>
    public void Load()
    {
        // Calling UnLoad first lets Load be repeated, because the previous map and its nodes are
        // cleared; UnLoad does nothing when no map exists.
        UnLoad();

        // With either reference missing nothing is loaded and map stays null.
        if (mapRoot != null && camera != null)
        {
            // 加载世界地图
            map = new CWorldMap(mapRoot, camera);
            // The map loads before the nodes; only land nodes are created here, and level nodes
            // are created later on demand by ShowLevel.
            map.Load();
            // 加载节点
            LoadMapNodes();

            // 默认处于关闭状态
            camera.enabled = false;
            // The object is active but the camera stays off, so the map counts as loaded yet
            // closed.
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 响应退出事件.
    /// 销毁前应存在地图对象.
    /// </summary>
    public void UnLoad()
    {
        // Only a loaded map is torn down, so calling UnLoad twice is harmless.
        if (map != null)
        {
            // 销毁世界地图
            CUtil.Destroy(map.gameObject);
            
            // After this, the methods that loop over nodeData need another Load before use.
            nodeData = null;
            nodeSet.Clear();
            // The pool is emptied before levelRoot's children are deleted; hidden pooled levels
            // stay parented under levelRoot, so they go with the other children.
            levelDatabase.Clear();
            CUtil.DeleteAllChildren(levelRoot);
            CUtil.DeleteAllChildren(landsRoot);
            
            map = null;

            // No trace is current once the level objects are gone.
            currentTrace = -1;

            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 打开世界地图.
    /// </summary>
    public void Open()
    {
        // Acts only when closed; Close undoes each of these steps in its own order.
        if (!isOpen)
        {
            camera.enabled = true;
            gameObject.SetActive(true);
            
            // 世界地图摄像机接管视野渲染
            CGameWorld.GetCameraManager().mainCamera.enabled = false;

            // 世界地图摄像头配置
            if (map.IsLoaded())
            {
                // Paired with RestoreMapSettings(false) in Close.
                map.ConfigureMapSettings(false);
            }

            // 关闭操纵杆
            IcJoystick.instance.enable = false;

            // 人物不可点选摇头
            CGameWorld.GetGestureHandler().ConfigRayCaster(camera, ~CUtil.WorldMapNodeLayer);

            // 改变背景音乐
            AudioClip ac = IcAudioSystem.Instance.m_worldMapClip;
            // The world map music replaces the scene music until Close restores the scene's own
            // track.
            IcAudioSystem.Instance.PlayBGMusic(ac);

            // 显示结束音效
            IcWorldNode.UpdateEffectShow();

            // 由任务请求打开世界地图
            bool openedByTask = false;
            // A task request is used once: the flag is cleared, and a nonzero TaskMapId jumps to
            // that level's land through OpenLandBaseDungeonId, which focuses on it and marks it.
            if (IcCommonUIManager.Instance.IsOpenWorldMap)
            {
                openedByTask = true;
                IcCommonUIManager.Instance.IsOpenWorldMap = false;
                if (IcCommonUIManager.Instance.TaskMapId != 0)
                {
                    instance.OpenLandBaseDungeonId(IcCommonUIManager.Instance.TaskMapId);
                }
            }

            // 在主城界面，寻找新开启的关卡
            int id = -1;
            // Outside the editor each traced land is shown or hidden by IsCanOpenLand, and id
            // keeps the largest open land id; for example, with lands 1, 2 and 3 where only 1 and
            // 2 are open, id ends at 2.
            if (!CGameWorld.GetApp().IsGameEditor())
            {
                foreach (KeyValuePair<int, List<int>> pear in nodeTrace)
                {
                    IcWorldLand land = SearchLand(pear.Key);
                    if (null != land)
                    {
                        if (IsCanOpenLand(pear.Key))
                        {
                            land.gameObject.SetActive(true);
                            // 取最大的新开启的陆地
                            id = pear.Key > id ? pear.Key : id;
                        }
                        else
                        {
                            land.gameObject.SetActive(false);
                        }
                    }
                }
            }
            // A task-driven open has already focused through OpenLandBaseDungeonId, so the
            // automatic focus below is skipped.
            if (!openedByTask)
            {
                if (id < 0)
                {
                    // In the editor, or when no land is open, id stays -1; the map remains open
                    // and only the focus is skipped.
                    return;
                }
                // The land's configured position from the JSON data is used, not the instantiated
                // object's position.
                CWorldNode node = SearchLandData(id);
                if (node != null)
                {
                    SetFocus(node.position);
                }
                // 标记目标轨迹陆地
                AddEffect(wnEffect.TargetLand, id, true);
            }
        }
    }

    /// <summary>
    /// 关闭世界地图.
    /// </summary>
    public void Close()
    {
        // Acts only while open; the main camera is switched back on before the world camera is
        // turned off.
        if (isOpen)
        {
            // 主城摄像机接管视野渲染
            CGameWorld.GetCameraManager().mainCamera.enabled = true;

            // Turning the camera off is what makes isOpen report false.
            camera.enabled = false;

            // 除去束缚
            gameObject.SetActive(false);

            // 恢复上一地图摄像头设置
            map.RestoreMapSettings(false);

            // 开启操纵杆
            IcJoystick.instance.enable = true;

            // 人物不可点选摇头
            CGameWorld.GetGestureHandler().RestoreRayCaster();
            
            // 恢复上一地图背景音乐
            CBaseMap mapp = CGameWorld.GetMap();
            // The scene music is played only when both the current map and its setting exist.
            if (mapp != null)
            {
                // The scene's own setting supplies the music track to return to.
                IcMapSetting ms = mapp.m_setting;
                if (ms != null)
                {
                    IcAudioSystem.Instance.PlayBGMusic(ms.sceneMusic);
                }
            }

            // 清空关卡实例
            ShowAllLevel(false);
            // 清空当前追踪
            if (currentTrace >= 0)
            {
                // The false overload hides every level on the current trace, erases the line and
                // resets currentTrace to -1.
                ShowTrace(currentTrace, false);
            }
            
            // 隐藏掉效果
            HideEffect(true);
        }// end of if isOpen
    }

    /// <summary>
    /// Finds a camera position that keeps the current height and viewing direction while looking at
    /// target; returns false and a zero position when there is no camera.
    /// </summary>
    private bool CalculateCamPosition(Vector3 target, out Vector3 position)
    {
        if (camera == null)
        {
            position = Vector3.zero;
            return false;
        }

        Transform camTrans = camera.transform;
        // Unit view direction; it is rescaled below so that its vertical part spans the height
        // difference.
        Vector3 frontalAxis = camTrans.forward;
        
        // Height of the camera above the target, which the resulting position keeps.
        float distY = camTrans.position.y - target.y;
        // With a horizontal view direction no scaling is possible, so the position becomes target
        // plus the unit forward vector.
        if (!Mathf.Approximately(frontalAxis.y, 0))
        {
            // Scales forward so that its y equals distY. Example: camera y 20, target y 0, forward
            // (0,-0.6,0.8) gives a scale of 20/-0.6 ≈ -33.3 and an offset of (0,20,-26.7), which
            // places the camera behind and above the target.
            frontalAxis = 1.0f / frontalAxis.y * distY * frontalAxis;
        }

        position = target + frontalAxis;
        // The result is clamped on XZ, so near the map edge the target may not end up centered.
        position = Constrain(position);
        return true;
    }

    /// <summary>
    /// View在目标世界地图坐标.
    /// </summary>
    /// <param name="target"> 世界地图坐标 </param>
    public void SetFocus(Vector3 target)
    {
        // 标准化入口点的缺省效果
        Vector3 position;
        // The jump is instant; stopping coroutines cancels any SmoothCoroutine that would
        // otherwise keep moving the camera.
        if (CalculateCamPosition(target, out position))
        {
            StopAllCoroutines();
            cameraTrans.position = position;
        }
    }

    /// <summary>
    /// Moves the camera to the same computed position, but animated by iTween over time seconds.
    /// </summary>
    public void Pivot(Vector3 dest, float time)
    {
        // 标准化入口点的缺省效果
        Vector3 position;
        if (CalculateCamPosition(dest, out position))
        {
            // StopAllCoroutines stops only this component's coroutines, such as SmoothCoroutine,
            // and does not reach tweens run by iTween.
            StopAllCoroutines();
            iTween.MoveTo(camera.gameObject, position, time);
        }
    }

    /// <summary>
    /// Clamps only x and z to the boundary rectangle; y passes through unchanged.
    /// </summary>
    private Vector3 Constrain(Vector3 target)
    {
        // A zero size, including when constrain was left empty, turns clamping off.
        if (boundary.size == Vector2.zero)
        {
            return target;
        }

        Vector2 result = new Vector2(target.x, target.z);
        // The clamp works on the ground-plane projection, with Vector2.y holding the world z.
        result = boundary.Clamp(result);
        return new Vector3(result.x, target.y, result.y);
    }

    /// <summary>
    /// View滑动.
    /// </summary>
    /// <param name="offset"> 屏幕坐标偏移量 </param>
    public void Slide(Vector2 offset)
    {
        // Pans by the screen offset scaled by dragFactor on XZ; for example, an offset of (10,-5)
        // with factor 0.1 moves by (1,0,-0.5).
        Transform camTrans = cameraTrans;
        if (camTrans != null)
        {
            Vector3 pos = camTrans.position;
            Vector3 delta = dragFactor * new Vector3(offset.x, 0, offset.y);
            pos += delta;
            // Velocity is taken from the unclamped delta; at a frame time of 0.016 s the example
            // above gives (62.5,0,-31.25) per second, which seeds SmoothCoroutine.
            cameraVelocity = delta / Time.deltaTime;
            
            // The clamp happens after the velocity is recorded, so an edge stop does not zero the
            // velocity.
            pos = Constrain(pos);

            camTrans.position = pos;
        }
    }

    /// <summary>
    /// View平滑滑动.
    /// </summary>
    /// <param name="offset"> 屏幕坐标偏移量 </param>
    public void SmoothDamp(Vector2 offset)
    {
        // Restarting keeps a single smoothing coroutine running, and the newest offset wins.
        StopAllCoroutines();
        StartCoroutine(SmoothCoroutine(offset));
    }

    /// <summary>
    /// Glides toward a target fixed at the start (position plus strength times offset) for about
    /// cameraSmoothing seconds; it does not run when cameraSmoothing is zero or less.
    /// </summary>
    private IEnumerator SmoothCoroutine(Vector2 offset)
    {
        Transform camTrans = cameraTrans;
        if (camTrans != null)
        {
            // The coroutine tracks its own copy of the position, so each frame it overwrites any
            // other change made to the camera meanwhile.
            Vector3 pos = camTrans.position;
            Vector3 target = pos + strength * new Vector3(offset.x, 0, offset.y);

            float accumTime = 0f;
            while (accumTime < cameraSmoothing)
            {
                // Yields before the first step, so movement begins on the next frame.
                yield return null;

                // Smoothly move the camera towards that target position
                pos = Vector3.SmoothDamp(pos, target, ref cameraVelocity, cameraSmoothing);
                // Keep the pos in a given area
                pos = Constrain(pos);

                camTrans.position = pos;
                // Elapsed time is counted after the move, so the last step can run slightly past
                // cameraSmoothing.
                accumTime += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Pops a pooled level object; returns null when the pool is empty or its head is null, and the
    /// caller then instantiates a new one.
    /// </summary>
    private GameObject GetLevel()
    {
        LinkedListNode<GameObject> head = levelDatabase.First;
        if (head == null)
        {
            return null;
        }

        GameObject go = head.Value;
        if (go != null)
        {
            // The entry is removed only when it is handed out.
            levelDatabase.RemoveFirst();
            return go;
        }

        return null;
    }

    /// <summary>
    /// 增加一个世界地图节点.
    /// </summary>
    /// <param name="node"> 世界地图节点数据 </param>
    public IcWorldNode AddMapNode(CWorldNode node, bool editor)
    {
        // Lands are always instantiated fresh under landsRoot; any other category is treated as a
        // level and may reuse a pooled object. Returns null when a prefab, instance or component
        // is missing.
        if (node != null)
        {
            if (node.category == CWorldNode.Category.Land)
            {
                if (landPrefab != null)
                {
                    // The copy is made from the land prefab's GameObject and parented under
                    // landsRoot.
                    GameObject nested = CUtil.AddChild(landsRoot, landPrefab.gameObject);
                    if (nested != null)
                    {
                        nested.transform.position = node.position;
                        IcWorldLand land = nested.GetComponent<IcWorldLand>();
                        if (land != null)
                        {
                            land.data = node;
                            land.name = node.name;
                            land.desc = node.description;
                            land.serialId = node.serialId;

                            // The land prefab must have label and description components, because
                            // they are written without checks.
                            land.label.text = node.name;
                            land.description.text = node.description;

                            // Registering in nodeSet is what lets SearchLand find the land later,
                            // which keeps ShowLand from instantiating it twice.
                            nodeSet.Add(land);
                            return land;
                        }
                    }
                }// end of not null
            }
            else
            {
                if (levelPrefab != null)
                {
                    // Reused objects skip instantiation; they are reparented and reactivated
                    // instead.
                    GameObject nested = GetLevel();
                    if (nested == null)
                    {
                        nested = CUtil.AddChild(levelRoot, levelPrefab.gameObject);
                    }
                    else
                    {
                        // The object is parented back under levelRoot before it is reactivated.
                        nested.transform.parent = levelRoot.transform;
                        nested.gameObject.SetActive(true);
                    }
                    if (nested != null)
                    {
                        // The pooled or new object is moved to this node's configured position.
                        nested.transform.position = node.position;
                        IcWorldLevel level = nested.GetComponent<IcWorldLevel>();
                        if (level != null)
                        {
                            level.data = node;
                            // The component is updated from the node's type right after its data
                            // is assigned.
                            level.UpdateOnType();
                            nodeSet.Add(level);

                            // 编辑模式直接使用配置信息
                            level.landId = node.landId;
                            level.serialId = node.serialId;
                            // accumulation stays one above the largest serialId added so far; for
                            // example, adding serialIds 4 and then 9 leaves it at 10 when it
                            // started lower.
                            IcWorldLevel.accumulation = Mathf.Max(level.serialId + 1, IcWorldLevel.accumulation);

                            level.dungeonId = node.dungeonId;

                            // The label prefers the scene manager's trimmed name for the dungeon
                            // and falls back to the node name.
                            IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSettingByDungeonId(level.dungeonId);
                            if (setting != null)
                            {
                                level.label.text = setting.trimName;
                            }
                            else
                            {
                                level.label.text = node.name;
                            }

                            // The new or reused level is returned to ShowLevel and the other
                            // callers.
                            return level;
                        }
                    }
                }// end of not null
            }
        }
        // Reached for a null node, a missing prefab or a missing component.
        return null;
    }

    /// <summary>
    /// 移除当前追踪.
    /// </summary>
    public void HideTrace()
    {
        // Only the line is erased; levels and lands keep their current visibility.
        DrawLineRenderer(null);
    }

    /// <summary>
    /// 显示追踪线.
    /// </summary>
    /// <param name="traceId"> 追踪编号 </param>
    /// <param name="toLevelId"> 目标关卡 </param>
    public void ShowTrace(int traceId, int toLevelId)
    {
        List<int> relevancyList;
        // Does nothing for unknown or empty traces; a toLevelId below zero hides the trace,
        // otherwise the trace is shown up to toLevelId.
        if (nodeTrace.TryGetValue(traceId, out relevancyList) && relevancyList.Count > 0)
        {
            // 清空轨迹相关数据
            if (toLevelId < 0)
            {
                // 删除当前轨迹上的所有关卡
                for (int index = 0; index < relevancyList.Count; ++index)
                {
                    // Hidden levels go into the reuse pool through ShowLevel.
                    ShowLevel(relevancyList[index], false);
                }
                // 显示陆地
                ShowLand(traceId, true);

                // 不绘制追踪轨迹
                DrawLineRenderer(null);

                // currentTrace is reset only when the trace being hidden is the current one.
                if (currentTrace == traceId)
                {
                    // 当前倒序追踪到开始
                    currentTrace = -1;
                }
            }
            else
            {
                // IndexOf gives -1 for a level not on the trace, so length becomes 0 and nothing
                // happens.
                int length = relevancyList.IndexOf(toLevelId);
                // length counts levels up to and including the target; for example, with list
                // [101,102,103,104] and target 103, length is 3, levels 101–103 are drawn and 104
                // is hidden.
                if ((length = length + 1) > 0)
                {
                    // 创建查找到目标关卡的轨迹
                    List<Vector3> idx = new List<Vector3>();

                    for (int k = 0; k < length; ++k )
                    {
                        // Levels without node data give null and are left out of the line.
                        IcWorldLevel level = ShowLevel(relevancyList[k], true);
                        if (level != null)
                        {
                            idx.Add(level.data.position);
                        }
                    }// end of for[list]
                    
                    // 其它轨迹的陆地，后续关卡不显示
                    foreach (KeyValuePair<int, List<int>> pair in nodeTrace)
                    {
                        if (pair.Key != traceId)
                        {
                            // These calls take the hide branch, which does not recurse further;
                            // each one also shows that other trace's land and erases the line.
                            ShowTrace(pair.Key, -1);
                        }
                    }

                    // 其它轨迹的陆地显示闸块
                    foreach (KeyValuePair<int, List<int>> pair in nodeTrace)
                    {
                        // Each other trace's land is shown, while this trace's own land is hidden.
                        ShowLand(pair.Key, pair.Key != traceId);
                    }

                    // Drawing must come after the hide calls above, because each of them erases
                    // the line.
                    DrawLineRenderer(idx);

                    // 目标关卡之后的大块移除，闸块显示
                    for (int index = length; index < relevancyList.Count; ++index)
                    {
                        // Levels after the target are pooled and hidden.
                        ShowLevel(relevancyList[index], false);
                    }
	                
                    // The shown trace becomes current only after its partial path is drawn.
                    currentTrace = traceId;
                }
            }
        }// end of if is exsitence
    }

    /// <summary>
    /// False hides the trace through the int overload; true shows every level on it and hides the
    /// other traces' levels.
    /// </summary>
    public void ShowTrace(int traceId, bool show)
    {
        if (show == false)
        {
            ShowTrace(traceId, -1);
        }
        else
        {
            // 其它轨迹不显示
            bool delay = true;
            // delay is a constant true, so the other traces are always hidden first.
            if (delay)
            {
                // 其它轨迹的陆地，后续关卡不显示
                foreach (KeyValuePair<int, List<int>> pair in nodeTrace)
                {
                    if (pair.Key != traceId)
                    {
                        // Each call shows that trace's land, pools its levels and erases the line.
                        ShowTrace(pair.Key, -1);
                    }
                }
            }

            // 其它轨迹的陆地显示闸块
            foreach (KeyValuePair<int, List<int>> pair in nodeTrace)
            {
                // As in the int overload, the chosen trace's land is hidden and the others are
                // shown.
                ShowLand(pair.Key, pair.Key != traceId);
            }

            // 关卡显示为大块
            List<int> relevancyList;
            // The lands are toggled even when the trace is unknown or empty, but nothing is drawn
            // in that case.
            if (nodeTrace.TryGetValue(traceId, out relevancyList) && relevancyList.Count > 0)
            {
                List<Vector3> idx = new List<Vector3>();
                for (int index = 0; index < relevancyList.Count; ++index)
                {
                    IcWorldLevel level = ShowLevel(relevancyList[index], true);
                    if (level != null)
                    {
                        idx.Add(level.data.position);
                    }
                }
                // Drawn after the other traces' hide calls, which erase the line.
                DrawLineRenderer(idx);

                // currentTrace changes only when the trace has levels.
                currentTrace = traceId;
            }
        }
    }

    /// <summary>
    /// Linear search of instantiated nodes by serialId; the first match wins.
    /// </summary>
    private IcWorldLevel SearchLevel(int levelId)
    {
        for (int index = 0; index < nodeSet.Count; ++index )
        {
            IcWorldNode node = nodeSet[index];
            // Only level components match, so a land with the same serialId is skipped.
            if (node is IcWorldLevel && node.serialId == levelId)
            {
                return node as IcWorldLevel;
            }
        }
        return null;
    }

    /// <summary>
    /// 关卡是否存在.
    /// </summary>
    /// <param name="levelId"> 关卡编号 </param>
    /// <returns> 存在返回true，否则为false </returns>
    public int CountOfLevel(int levelId)
    {
        // Counts configured level entries with this serialId; nodeData must be loaded, because it
        // is read without a null check.
        int count = 0;
        for (int index = 0; index < nodeData.Count; ++index)
        {
            CWorldNode data = nodeData[index];
            if (data.category == CWorldNode.Category.Level
                && data.serialId == levelId)
            {
                ++count;
            }
        }
        return count;
    }

    /// <summary>
    /// Finds only instantiated lands; a land that was hidden stays in nodeSet and is still found.
    /// </summary>
    public IcWorldLand SearchLand(int landId)
    {
        for (int index = 0; index < nodeSet.Count; ++index)
        {
            IcWorldNode node = nodeSet[index];
            if (node is IcWorldLand && node.serialId == landId)
            {
                return node as IcWorldLand;
            }
        }
        return null;
    }

    public int CountOfLand(int landId)
    {
        // Counts configured land entries with this serialId; nodeData must be loaded.
        int count = 0;
        for (int index = 0; index < nodeData.Count; ++index)
        {
            CWorldNode data = nodeData[index];
            if (data.category == CWorldNode.Category.Land
                && data.serialId == landId)
            {
                ++count;
            }
        }
        return count;
    }

    /// <summary>
    /// Searches configuration data rather than instances, so ShowLevel can create a level that does
    /// not exist yet.
    /// </summary>
    private CWorldNode SearchLevelData(int levelId)
    {
        for (int index = 0; index < nodeData.Count; ++index)
        {
            CWorldNode data = nodeData[index];
            if (data.category == CWorldNode.Category.Level
                && data.serialId == levelId)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first configured land with this serialId, or null.
    /// </summary>
    public CWorldNode SearchLandData(int landId)
    {
        for (int index = 0; index < nodeData.Count; ++index)
        {
            CWorldNode data = nodeData[index];
            if (data.category == CWorldNode.Category.Land
                && data.serialId == landId)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// With no instance, show creates one from the data and returns it, while hide does nothing.
    /// With an instance, hide pools and deactivates it and returns null, while show reparents,
    /// activates and returns it.
    /// </summary>
    private IcWorldLevel ShowLevel(int levelId, bool show)
    {
        IcWorldLevel levelNode = SearchLevel(levelId);
        if (levelNode == null)
        {
            if (show)
            {
                CWorldNode data = SearchLevelData(levelId);
                if (data != null)
                {
                    return AddMapNode(data, false) as IcWorldLevel;
                }
            }
        }
        else
        {
            if (!show)
            {
                // 如果隐藏添加进数据池
                GameObject go = levelNode.gameObject;
                // The Contains check keeps one pool entry per object when a level is hidden
                // repeatedly.
                if (!levelDatabase.Contains(go))
                {
                    levelDatabase.AddLast(go);
                }

                // The object stays parented under levelRoot, so UnLoad's child deletion still
                // removes it.
                go.SetActive(false);
            }
            else
            {
                // 如果显示就设置父节点
                levelNode.transform.parent = levelRoot.transform;

                // Reactivated in place; the reuse pool is not touched on this path.
                levelNode.gameObject.SetActive(true);
                return levelNode;
            }
        }
        return null;
    }

    /// <summary>
    /// Goes through the configuration rather than the instances, so show=true instantiates every
    /// level; a null nodeData does nothing.
    /// </summary>
    public void ShowAllLevel(bool show)
    {
        if (nodeData != null)
        {
            foreach (CWorldNode data in nodeData)
            {
                if (data != null
                    && data.category == CWorldNode.Category.Level)
                {
                    // Each level is looked up by its serialId, the same key ShowLevel uses.
                    ShowLevel(data.serialId, show);
                }
            }
        }
    }

    /// <summary>
    /// Same three outcomes as ShowLevel, but hidden lands are only deactivated and never pooled.
    /// </summary>
    private IcWorldLand ShowLand(int landId, bool show)
    {
        IcWorldLand landNode = SearchLand(landId);
        if (landNode == null)
        {
            if (show)
            {
                CWorldNode data = SearchLandData(landId);
                if (data != null)
                {
                    return AddMapNode(data, false) as IcWorldLand;
                }
            }
        }
        else
        {
            if (!show)
            {
                // 如果隐藏添加进数据池
                GameObject go = landNode.gameObject;
                // The land stays in nodeSet, so SearchLand still returns it while inactive.
                go.SetActive(false);
            }
            else
            {
                // 如果显示就设置父节点
                landNode.gameObject.SetActive(true);
                // Only the show path returns the land; hiding and a failed lookup return null.
                return landNode;
            }
        }
        return null;
    }

    /// <summary>
    /// In the game, the gate checks IsCanOpenLand on the node's landId, while ShowLand is called
    /// with its serialId; lands that fail the gate are left unchanged.
    /// </summary>
    public void ShowAllLand(bool show)
    {
        if (nodeData != null)
        {
            foreach (CWorldNode data in nodeData)
            {
                if (data != null
                    && data.category == CWorldNode.Category.Land)
                {
                    if (!CGameWorld.GetApp().IsGameEditor())
                    {
                        if (IsCanOpenLand(data.landId))
                        {
                            ShowLand(data.serialId, show);
                        }
                    }
                    else
                    {
                        ShowLand(data.serialId, show);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Null or fewer than two points clears the line, since a single point draws nothing.
    /// </summary>
    private void DrawLineRenderer(List<Vector3> pointSet)
    {
        // 绘制箭头要求不小于2个节点
        if (pointSet != null && pointSet.Count > 1)
        {
            if (lineRenderer != null)
            {
                int count = pointSet.Count;
                // The vertex count is set before positions are written, and positions follow list
                // order.
                lineRenderer.SetVertexCount(count);
                for (int i = 0; i < count; ++i)
                {
                    lineRenderer.SetPosition(i, pointSet[i]);
                }
            }
        }
        else
        {
            // 擦除箭头线
            lineRenderer.SetVertexCount(0);
        }
    }

    // 加载世界地图节点分布信息
    private void LoadMapNodes()
    {
        // Resource path of the JSON node list, passed to the resource loader.
        string fileName = "otherdata/map/worldMap";
        TextAsset response = CGameWorld.GetResources().GetJsonFile(fileName);
        if (response == null)
        {
            // A missing file leaves nodeData unset, and no land objects are created.
            IcLog.LogWarning(string.Format("{0} not found.", fileName));
            return;
        }

        // Every node is kept in nodeData, but only lands are instantiated here.
        nodeData = LitJson.JsonMapper.ToObject<List<CWorldNode>>(response.text);
        if (nodeData != null)
        {
            foreach (CWorldNode data in nodeData)
            {
                if (data.category == CWorldNode.Category.Land)
                {
                    // Land objects are created once per Load; levels wait for ShowLevel.
                    AddMapNode(data, false);
                }
            }
        }
    }

    /// <summary>
    /// Reads a header keyword, then the trace count on the next line, then one line per trace:
    /// name, id, preId, icon, num, num level ids and num packed icon positions; any read failure
    /// returns false.
    /// </summary>
    private bool LoadLevelTrace()
    {
        // mapNodeTrace is cleared at once, while nodeTrace is cleared only after the header reads,
        // so a header failure leaves nodeTrace's earlier contents.
        mapNodeTrace.Clear();
        // 加载轨迹配置文件
        string fileName = "otherdata/map/levelTrace";
        IcCSVFile field = CGameWorld.GetResources().GetCSVFile(fileName);
        if (null == field)
        {
            return false;
        }

        // 是否存在关卡轨迹数据
        if (field.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD) == false)
        {
            return false;
        }

        // 关卡轨迹的数量
        int length = 0;
        // The count is read before nodeTrace is cleared, so the earlier lists survive a failed
        // header.
        if (field.TextGetInt(out length, IcCSVFile.NEXTLINE) == false)
        {
            return false;
        }

        // From here on nodeTrace is rebuilt together with mapNodeTrace, one record at a time.
        nodeTrace.Clear();

        int traceId = 0, levelId = 0;
        for (traceId = 0; traceId < length; ++traceId )
        {
            stMapNodeTrace mapNode = new stMapNodeTrace();
            // 轨迹的名称
            if (field.TextGetString(out mapNode.name, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }

            // 获取轨迹的Id
            if (field.TextGetInt(out mapNode.id, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }

            if (field.TextGetInt(out mapNode.preId, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }

            if (field.TextGetString(out mapNode.strMapIcon, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }
            // 获取轨迹上写的数量
            if (field.TextGetInt(out mapNode.num, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }

            List<int> levels = new List<int>();
            // The level ids are read first, then the same number of icon positions.
            for (int index = 0; index < mapNode.num; ++index)
            {
                if (field.TextGetInt(out levelId, IcCSVFile.NEXTWORD) == false)
                {
                    return false;
                }
                levels.Add(levelId);
            }

            List<int> iconPos = new List<int>();
            for (int index = 0; index < mapNode.num; ++index)
            {
                // levelId is reused here to hold each packed icon position.
                if (field.TextGetInt(out levelId, IcCSVFile.NEXTWORD) == false)
                {
                    return false;
                }
                iconPos.Add(levelId);
            }

            // A trace with zero levels is parsed but not stored, so later lookups treat it as
            // unknown; a duplicate trace id makes Dictionary.Add throw.
            if (levels.Count > 0)
            {
                mapNode.nodeList = levels;
                mapNode.nodePos = iconPos;
                // Both dictionaries share the same level list instance.
                nodeTrace.Add(mapNode.id, levels);
                mapNodeTrace.Add(mapNode.id, mapNode);
            }

            // Any extra fields after the positions are skipped when moving to the next line.
            field.NextLine();
        }

        // Reaching this line means every record parsed, so it returns true.
        return (traceId == length);
    }

    /// <summary>
    /// Returns the stored record for the trace id, or null when unknown.
    /// </summary>
    public stMapNodeTrace FindLevelTrace(int iTraceId)
    {
        stMapNodeTrace pTrace = null;
        if (mapNodeTrace.TryGetValue(iTraceId, out pTrace))
        {
            return pTrace;
        }

        return null;
    }

    /// <summary>
    /// Returns the packed icon position of a level on a land's trace; for example, 345123 splits by
    /// integer division into (345,123,0). A land or level that is not found gives the zero vector.
    /// </summary>
    public Vector3 GetLevelUIPos(int iLandId, int iMapId)
    {
        stMapNodeTrace pTrace = null;
        if (mapNodeTrace.TryGetValue(iLandId, out pTrace))
        {
            List<int> nodeList = (mapNodeTrace[iLandId] as stMapNodeTrace).nodeList;
            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList[i] == iMapId)
                {
                    // Positions are matched by index with nodeList, so both lists must have the
                    // same length.
                    int iPosCfg = (mapNodeTrace[iLandId] as stMapNodeTrace).nodePos[i];
                    return new Vector3(iPosCfg / 1000, iPosCfg % 1000, 0);
                }
            }
        }
        return Vector3.zero;
    }
    
    /// <summary>
    /// Chapter id to its three award tiers, filled by LoadChapterAward.
    /// </summary>
    public Dictionary<int, stChapterAward[]> m_oChapterAward = new Dictionary<int, stChapterAward[]>();

    /// <summary>
    /// Tests one claimed-box bit in a saved attribute of the main role.
    /// </summary>
    public bool IsGetChapterBox(int iChapterId, int iIndex)
    {
        // The index is shifted by one, so the lowest bit of each three-bit group is never tested.
        iIndex++;
        // Every ten chapters share one saved attribute; for example, chapter 12 with index 1 uses
        // attribute 18+11/10 = 19 and bit (1*3)+2 = 5, a mask of 32.
        int iSaveAttr = 18 + (iChapterId - 1) / 10;
        int iTmpNum = 1 << (((iChapterId - 1) % 10) * 3 + iIndex);

        int iHasAward = CGameWorld.MainRole().GetSaveAttr(iSaveAttr);
        if (0 != (iHasAward & iTmpNum))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads a header keyword, a count, then per line a chapter id followed by three tiers of
    /// money, vip money and four item id/number pairs (31 integers); any read failure returns
    /// false.
    /// </summary>
    private bool LoadChapterAward()
    {
        m_oChapterAward.Clear();

        string strBox = "otherdata/map/chapter_award";
        IcCSVFile field = CGameWorld.GetResources().GetCSVFile(strBox);
        if (field == null)
        {
            return false;
        }

        if (field.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD) == false)
        {
            return false;
        }

        int num = 0;
        if (field.TextGetInt(out num, IcCSVFile.NEXTLINE) == false)
        {
            return false;
        }

        int chapterId = 0;//章节ID
        int i = 0;
        for (i = 0; i < num; i++)
        {
            if (field.TextGetInt(out chapterId, IcCSVFile.NEXTWORD) == false)
            {
                return false;
            }

            // A repeated chapter id replaces the earlier entry instead of throwing.
            m_oChapterAward[chapterId] = new stChapterAward[3];
            for (int j = 0; j < 3; j++)
            {
                // Each tier starts from stChapterAward.Default, whose m_pItems must have room for
                // four items.
                stChapterAward pAward = stChapterAward.Default;
                if (field.TextGetInt(out pAward.m_iMoney, IcCSVFile.NEXTWORD) == false)
                {
                    return false;
                }
                if (field.TextGetInt(out pAward.m_vipMoney, IcCSVFile.NEXTWORD) == false)
                {
                    return false;
                }

                for (int k = 0; k < 4; k++)
                {
                    pAward.m_pItems[k] = new stItemInfo();
                    if (field.TextGetInt(out pAward.m_pItems[k].m_iItemId, IcCSVFile.NEXTWORD) == false)
                    {
                        return false;
                    }
                    if (field.TextGetInt(out pAward.m_pItems[k].m_iItemNum, IcCSVFile.NEXTWORD) == false)
                    {
                        return false;
                    }
                }
                m_oChapterAward[chapterId][j] = pAward;
            }
            // Moves to the next chapter line; anything left on the current line is skipped.
            field.NextLine();
        }

        // Reaching this line means every chapter parsed, so it returns true.
        return i == num;
    }
    /// <summary>
    /// 标记关卡.
    /// 在打开和关闭摄像机时调用，将目标位置处添加标记.
    /// 当允许节点在未打开的情况下访问.
    /// </summary>
    /// <param name="type"> 标记类型 </param>
    /// <param name="target"> 目标陆地节点的编号 </param>
    public bool AddEffect(wnEffect type, int serialId, bool add)
    {
        // Negative ids are rejected before any search.
        if (serialId < 0)
        {
            return false;
        }
        // Stays false for a node that is not instantiated or for an effect type other than the two
        // handled below.
        bool result = false;
        switch (type)
        {
            case wnEffect.TargetLand:
                {
                    // 陆地跳板
                    IcWorldLand land = SearchLand(serialId);
                    if (land != null)
                    {
                        if (add)
                        {
                            string path = IcConfig.PathTarLandEffect;
                            // The land's own AddEffect result is passed back; removal always
                            // reports true once the land is found.
                            result = land.AddEffect(type, path);
                        }
                        else
                        {
                            land.RemoveEffect(type, false);
                            result = true;
                        }
                    }
                    
                }
                break;
            case wnEffect.TargetLevel:
                {
                    // 关卡跳板
                    IcWorldLevel level = SearchLevel(serialId);
                    if (level != null)
                    {
                        if (add)
                        {
                            string path = IcConfig.PathTarLvlEffect;
                            // Levels are found only among instantiated nodes, so a level never
                            // shown cannot be marked.
                            result = level.AddEffect(type, path);
                        }
                        else
                        {
                            level.RemoveEffect(type, false);
                            result = true;
                        }
                    }
                }
                break;
            default:
                break;
        }
        return result;
    }

    /// <summary>
    /// 隐藏世界地图的闪烁节点 .
    /// </summary>
    /// <param name="hide"> 隐藏还是显示 </param>
    public void HideEffect(bool hide)
    {
        // Passes the hide flag to IcWorldNode.HideEffect.
        IcWorldNode.HideEffect(hide);
    }

    /// <summary>
    /// 在世界地图上清除指定效果.
    /// </summary>
    /// <param name="type"> 效果类别 </param>
    /// <param name="destroy"> 是否销毁 </param>
    public void RemoveEffectByType(wnEffect type, bool destroy)
    {
        IcWorldNode.RemoveEffectByType(type, destroy);

        // Removing effects of any type also clears the pending task map id.
        TaskMapId = 0;
    }

    /// <summary>
    /// 在世界地图上清除全部效果.
    /// </summary>
    public void ClearEffect()
    {
        IcWorldNode.ClearEffect();
    }

    //计算开启类型（先检测任务，再检测世界地图）
    public int TaskMapId { get; set; }

    /// <summary>
    /// Returns which group of ten (0 or 1) holds mapId on its land's trace; a landId of 0 means it
    /// is looked up from mapId.
    /// </summary>
    public int GetGroupNum(int mapId, int landId = 0)
    {
        int groupNum = 0;
        int lv10Id = 0;

        if (0 == landId)
        {
            // An unknown mapId gives Int32.MinValue, which is not a trace key, so the group stays
            // 0.
            landId = GetLandIdByMapId(mapId);
        }

        if (nodeTrace.ContainsKey(landId))
        {
            List<int> lvlist = nodeTrace[landId];
            //分组数据 取10 10分组
            int iGroupNum = lvlist.Count / 2;
            // Halves of ten or fewer never leave the first group.
            if (iGroupNum > 10)
            {
                //三角形关卡只取正方形部分的数据
                for (int i = 0; i < iGroupNum; ++i)
                {
                    if (lvlist[i] == mapId)
                    {
                        lv10Id = i;
                        break;
                    }
                }
            }

            if (lv10Id >= 10)
            {
                groupNum = 1;//切到后面10个
            }
        }

        return groupNum;
    }
    //新手打开世界地图
    public void OpenLandBaseDungeonId(int mapId)
    {
        // 根据关卡编号获取陆地
        int landId = GetLandIdByMapId(mapId);
        // With a task active, the first current task supplies the map id unless it is of type 1 or
        // 2, in which case mapIdOld stays 0 and TaskMapId keeps its value; otherwise the requested
        // map is used and IsTask is set.
        int mapIdOld = 0;
        if (CGameWorld.GetUIDataManager().IsTask)
        {
            //从其他任务打开
            IcTask task = CGameWorld.GetTaskManager().m_pNowDoTask[0] as IcTask;
            if (task != null && !task.IsType(1)  && !task.IsType(2))
            {
                mapIdOld = task.m_mapId;
                // The task's map id becomes the pending TaskMapId as well.
                TaskMapId = task.m_mapId;
            }
        }
        else
        { 
            //从世界地图打开
            mapIdOld = mapId;
            TaskMapId = mapId;
            // Setting IsTask here means the next call takes the task branch.
            CGameWorld.GetUIDataManager().IsTask = true;
        }

        int groupNum = GetGroupNum(mapId, landId);
        int mode = 0;
        // mode is the dungeon difficulty when a setting exists, and 0 otherwise.
        IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(mapId);
        if (setting != null)
        {
            mode = (int)setting.dungeonDifficulty;
        }

        // The editor opens the land UI regardless of progress and passes false for isBundle; the
        // game opens it only for an open land, with true.
        if (CGameWorld.GetApp().IsGameEditor())
        {
            CGameWorld.GetCoroutineManager().StartCoroutine(WorldMapUICoroutine(landId, false, mapIdOld, groupNum, mode));
        }
        else
        {
            if (instance.IsCanOpenLand(landId))
            {
                CGameWorld.GetCoroutineManager().StartCoroutine(WorldMapUICoroutine(landId, true, mapIdOld, groupNum, mode));
            }
        }

        // Focusing and marking happen even when the UI was not opened because the land is locked.
        CWorldNode node = SearchLandData(landId);
        if (node != null)
        {
            SetFocus(node.position);
        }
        AddEffect(wnEffect.TargetLand, landId, true);
    }

    /// <summary>
    /// Passes the land and selection to the world land UI, waiting up to five seconds of frames for
    /// the UI manager and giving up silently after that.
    /// </summary>
    IEnumerator WorldMapUICoroutine(int landId, bool isBundle, int taskMapId, int gp = 0, int mode = 0)
    {
        IcWorldMapUI manager = IcCommonUIManager.Instance.WorldMapUIManage;
        if (manager != null)
        {
            IcworldLandUI ui = manager.WorldLandUI;
            if (ui != null)
            {
                ui.OpenLandByDir(landId, isBundle, taskMapId, gp, mode);
            }
        }
        else
        {
            // Because this runs on the coroutine manager, StopAllCoroutines in this class does not
            // cancel it.
            float timeOut = 5.0f;
            float acTime = 0.0f;
            while (manager == null && (acTime < timeOut))
            {
                yield return null;
                acTime += Time.deltaTime;
                // The manager is fetched again each frame until it appears or the time runs out.
                manager = IcCommonUIManager.Instance.WorldMapUIManage;
            }

            if (manager != null)
            {
                IcworldLandUI ui = manager.WorldLandUI;
                if (ui != null)
                {
                    ui.OpenLandByDir(landId, isBundle, taskMapId, gp, mode);
                }
            }
        }
    }

    /// <summary>
    /// A box is claimable when the chapter is 1–20, the index is 0–2, the box is not yet claimed,
    /// enough stars are earned and the bag has a free slot.
    /// </summary>
    public bool CanGetChapterBox(Int16 iChapterId, SByte iIndex)
    {
        if (iChapterId < 1 || iChapterId > 20 || iIndex < 0 || iIndex >= 3)
        {
            return false;
        }
        // 已领取
        if (IsGetChapterBox(iChapterId, iIndex))
        {
        	return false;
        }
        // 星星数量
        if (GetFinishedStar(iChapterId) < GetBaoXiangStarNum(iChapterId, iIndex))
        {
        	return false;
        }
        // 检查格子能否放下
        if (CGameWorld.MainRole().GetEmptyItemCount() < 1)
        {
            // At least one empty bag slot is required, checked last.
            return false;
        }
        return true;
    }

    // 取得宝箱星星需求数量
    public int GetBaoXiangStarNum(int landId, int iIndex)
    {
        // Star needs come in thirds of the land's maximum at three stars per level; for example,
        // 12 levels give a maximum of 36 and needs of 12, 24 and 36. Any index above 1 gets the
        // full amount.
        List<int> lvlist = nodeTrace[landId];
        int numNum = lvlist.Count * 3;
        int iRate = numNum / 3;//计算宝箱三个档位x1,x2,x3(iIndex:0,1,2)
        if (iIndex == 0)
        {
            // iRate equals the level count, since numNum was that count times three.
            return iRate;
        }
        else if (iIndex == 1)
        {
            return iRate * 2;
        }
        else 
        {
            return numNum;
            }
    }

    public int GetFinishedStar(int landId)
    {
        // Sums the main role's stars over every id on the land's trace; an unknown landId throws.
        List<int> lvlist = nodeTrace[landId];
        int iTotal = 0;
        for (int i = 0; i < lvlist.Count;++i )
        {
            iTotal += CGameWorld.MainRole().GetGuanStar((short)lvlist[i]);
        }
        return iTotal;
    }

    public void SendGetChapterAward(Int16 iChapterId, SByte iIndex)
    {
        // Shifted by one so the bit sent matches the one IsGetChapterBox tests.
        iIndex++;//外部从0开始，底层默认0位未作用"0001"
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            // Nothing is sent when there is no net or no packet.
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                // Writes the command, sub-command, chapter id and shifted box index, in that
                // order.
                pPacket.WriteShort(1112);
                pPacket.WriteByte((SByte)8);
                pPacket.WriteShort(iChapterId);
                pPacket.WriteByte(iIndex);
                pNet.Send(pPacket);
            }
        }
    }

    /// <summary>
    /// A dungeon can be swept only if its setting is of dungeon type and the role has at least one
    /// star on it.
    /// </summary>
    public bool CheckSaoDangDungeon(IcMapSetting setting)
	{
        if (setting == null)
        {
            return false;
        }

        if (setting.mapType != eMapType.eMapType_dungeon)
        {
            return false;
        }

        IcPlayer pRole = CGameWorld.MainRole();
        int _num = pRole.GetGuanStar((short)setting.id);
        if (_num < 1)
        {
            return false;
        }
		return true;
	}
	
	/// <summary>
	/// Adds checks for a sweep count of iNum in this order: base check, remaining limit, allowed
	/// count with its level gate, a free bag slot, then enough of saved attribute 1; only the
	/// limit, level-gate and bag failures show a message here.
	/// </summary>
	public bool CheckSaoDangDungeon(IcMapSetting setting, int iNum)
	{
		if (false == CheckSaoDangDungeon(setting))
        {
            return false;
        }

		IcPlayer pRole = CGameWorld.MainRole();

        // 检测关卡已扫荡次数
		if (setting.limitNum > 0)
		{
			// Example: limitNum 10, 8 already used and iNum 5 gives 13 > 10, so the message
			// reports 2 left.
			int iCount = pRole.GetGuanNum((short)setting.id);
			if(iCount + iNum > setting.limitNum)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("FormatSaoDangMap"), setting.limitNum - iCount));
				return false;
			}
		}
		
		// 检查vip等级
		if(iNum > 1)
		{
			int iVipLvl = pRole.GetVipLv();
			int iRoleLvl = pRole.GetLevel();			
			// Only counts of 1, 5 and 10 pass; any other count above 1 is rejected without a
			// message.
			if(iNum == 5)
			{
				// Five sweeps need vip level 3 or role level 45; failing both is rejected.
				if(iVipLvl < 3 && iRoleLvl < 45)
				{
                    IcMessageQueue.PushMessage(Language.Get("Text_Not_Reach_VipLvl"));
					return false;	
				}
			}
			else if(iNum == 10)
			{
				// Ten sweeps need vip level 5.
				if(iVipLvl < 5)
				{
					Language.ShowToClientMsg(EToClientMsg.Msg_Err_VipLvl);
					return false;	
				}
			}
			else
			{
                return false;
			}
		}
		
		// 检测背包空格子
		if(pRole.GetEmptyItemCount() < 1)
		{
            // The full-bag message is shown only when the text effect UI exists.
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "worldmapui", EMaterialDefault.EMD_Back);
            }
			return false;
		}
		
		// 行动力不足
		if(setting.exhaustion > 0 && CGameWorld.MainRole().GetSaveAttr(1) < setting.exhaustion * iNum)
		{
            string sDesc = string.Empty;
            // The tip is shown only when the role provides a description and the text effect UI
            // exists.
            if (CGameWorld.MainRole().GetGemBuyTypeDesc(EGemBuyType.Tili, ref sDesc))
            {
                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetSelectionTip(sDesc, 2);
                }
            }
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Sends a sweep request; the dungeon id is narrowed to short and the count to SByte.
	/// </summary>
	public void SendSaoDangDungeon(int iDungeonId, int iNum)
	{               
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1112);
                pPacket.WriteByte((SByte)7);
                pPacket.WriteShort((short)iDungeonId);
                pPacket.WriteByte((SByte)iNum);
                // Fight data is saved and the wait state begins only after the send reports
                // success.
                if (pNet.Send(pPacket))
                {
                    IcCommonUIManager.Instance.SaveOldFightData(true);
                    IcWorldMapUI mapUIManager = IcCommonUIManager.Instance.WorldMapUIManage;
                    if (null != mapUIManager)
                    {
                        mapUIManager.BeginWait();
                    }
                }
            }
        }
	}

    /// <summary>
    /// Updates the instantiated levels in the inclusive serial range; only maxSerialId gets true,
    /// and only when isexist is set. Levels not instantiated are skipped.
    /// </summary>
    public void UpdateLeveInfo(int minSerialId, int maxSerialId, bool isexist)
    {
        for (int i = minSerialId; i <= maxSerialId; ++i)
        {
            // Levels that were hidden remain in nodeSet, so they are updated too.
            IcWorldLevel level = SearchLevel(i);
            if (level != null)
            {
                // 打过最后,但未激活剩余
                if (i == maxSerialId && isexist)
                {
                    level.UpdateInfo((true));
                }
                else
                {
                    level.UpdateInfo(false);                
                }
            }
        }
    }
	
	/// <summary>
	/// Returns the first configured level node with this dungeonId, or null; nodeData must be
	/// loaded.
	/// </summary>
	private CWorldNode SearchLandBaseDungeonId(int dungeonId)
	{
        foreach (CWorldNode node in nodeData)
        {
            if (node.category == CWorldNode.Category.Level && node.dungeonId == dungeonId)
            {
                return node;
            }
        }// end of for[list]
		return null;
	}
	
	/// <summary>
	/// Returns the first trace key, in dictionary order, whose list contains mapId, or
	/// Int32.MinValue when none does.
	/// </summary>
	public int GetLandIdByMapId(int mapId)
	{
        foreach (KeyValuePair<int, List<int>> pear in nodeTrace)
        {
            List<int> list = pear.Value;
            for (int i = 0; i < list.Count; ++i)
            {
                if (mapId == list[i])
                {
                    return pear.Key;
                }
            }
        }
		return System.Int32.MinValue;
	}

    /// <summary>
    /// The first loop makes sure every level on the land is instantiated and active; the second
    /// loop then applies isShow, so false leaves them all created and pooled.
    /// </summary>
    public void ShowLandLevel(int landId, bool isShow)
    {
        List<int> relevancyList;
        if (nodeTrace.TryGetValue(landId, out relevancyList) && relevancyList.Count > 0)
        {
                List<Vector3> idx = new List<Vector3>();
                for (int index = 0; index < relevancyList.Count; ++index)
                {
                    IcWorldLevel level = ShowLevel(relevancyList[index], true);
                    if (level != null)
                    {
                        idx.Add(level.data.position);
                    }
                }
            }

        // relevancyList is null after a failed TryGetValue, which this check handles.
        if (relevancyList != null && relevancyList.Count > 0)
	    {
            for (int index = 0; index < relevancyList.Count; ++index)
            {
                ShowLevel(relevancyList[index], isShow);
	        }
        }
    }

    /// <summary>
    /// 直接计算是否开启该陆地.
    /// </summary>
    /// <param name="landId"> 陆地编号 </param>
    /// <returns> 是/否 </returns>
    public bool IsCanOpenLand(int landId)
    {
        // A land is open when it has a non-empty trace and either has no predecessor (preId below
        // 0), already has stars on its first level, or its predecessor's level at index count/2−1
        // has stars.
        if (!mapNodeTrace.ContainsKey(landId))
        {
            return false;
        }
        List<int> mapList = mapNodeTrace[landId].nodeList;
        if (mapList.Count == 0)
        {
            return false;
        }
        // preId must name a stored trace when it is not negative, because it is read with the
        // indexer.
        int preId = mapNodeTrace[landId].preId;
        if (preId < 0)
        {
            return true;
        }
        //如果陆地首关开启表示陆地开启
        if (CGameWorld.MainRole().GetGuanStar((short)mapList[0]) != 0)
        {
            return true;
        }
        List<int> preMapList = mapNodeTrace[preId].nodeList;
        if (preMapList.Count == 0)
        {
            return false;
        }
        //如果前一块陆地最终关卡开启
        int index = preMapList.Count / 2 - 1;
        if (CGameWorld.MainRole().GetGuanStar((short)preMapList[index]) != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>  /// 获取最新地图Id  /// </summary>  /// <param name="landId">  /// 陆地编号  /// </param>  /// <param name="mode">  /// 模式  /// </param>  /// <returns>  /// 最新地图Id  /// </returns>
    public int GetNewMapId(int landId, int mode = 0)
    {
        // Returns the first level without stars in the half chosen by mode, or 0 when none is
        // found.
        int newMapId = 0;
        List<int> mapList = mapNodeTrace[landId].nodeList;
        if (mapList.Count == 0)
        {
            newMapId = 0;
        }
        // Mode 0 scans the first half of the list and any other mode scans the second; for
        // example, 20 ids give halves 0–9 and 10–19.
        int index = mapList.Count / 2;

            //还没开普通模式，第一次进入时传0
        if (mode == 0)
        {
            for (int i = 0; i < index; ++i)
            {
            	if (CGameWorld.MainRole().GetGuanStar((short)mapList[i]) == 0)
                {
                    newMapId = mapList[i];
                    break;
                }
            }
        }
        //已开普通模式，传1
        else
        {
            // The second half is considered only once the last level of the first half has stars.
            if (CGameWorld.MainRole().GetGuanStar((short)mapList[index - 1]) != 0)
            {
                for (int i = index; i < mapList.Count; ++i)
                {
                    if (CGameWorld.MainRole().GetGuanStar((short)mapList[i]) == 0)
                    {
                        newMapId = mapList[i];
                        break;
                    }
                }
            }
        }
        return newMapId;
    }

    //只用来切换模式时检测,第一次进入时默认开启
    public bool IsCanOpenMode(int landId, int mode = 0)
    {
        // Mode 0 is always allowed; any other mode needs a non-empty list and stars on the last
        // level of the first half.
        if (mode == 0)
        {
            return true;
        }
        List<int> mapList = mapNodeTrace[landId].nodeList;
        if (mapList.Count == 0)
        {
            return false;
        }
        //检测当前模式下边界和超过最大关卡数量条件
        int index = mapList.Count / 2;
        //还没开普通模式，第一次进入到困难模式 出现错误提示
        if (CGameWorld.MainRole().GetGuanStar((short)mapList[index - 1]) != 0)
        {
            return true;
        }
        return false;
    }

   //左右切换箭头需要开启,该模式10个全通
    public bool IsShowChange(int landId)
    {
        // Shows the switch arrows only when the first half has more than ten levels and the first
        // ten all have stars; for example, 24 ids give a half of 12, which qualifies once indices
        // 0–9 are cleared.
        List<int> mapList = mapNodeTrace[landId].nodeList;
        int index = mapList.Count / 2;

        if (index <= 10)
        {
            return false;
        }

        for(int i = 0;i < 10; ++i)
        {
    	    if (CGameWorld.MainRole().GetGuanStar((short)mapList[i]) == 0)
            {
                 return false;
            }
        }
        return true;
    }

    //检测长度判断箭头艺术
    public bool IsNeedChange(int landId, int gp, bool right)
    {
        // Right is true while another group of ten starts after group gp; for example, a half of
        // 15 gives true for gp 0 (10 < 15) and false for gp 1 (20). Left is true whenever gp is
        // above 0.
        List<int> mapList = mapNodeTrace[landId].nodeList;
        int index = mapList.Count / 2;
        int maxId = index;
        int num;

        if (right == true)
        {
            num = (gp + 1) * 10;
            if (num < maxId)
            {
                return true;
            }
        }
        else
        {
            num = gp * 10;
            if (num > 0)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>/// 最大选关 /// </summary> /// <param name="landId"> /// </param>
    public bool GetMaxSerialId(int landId, out int serialId)
    {
        // Returns true in every case; serialId ends as the largest of 0, the current task's level
        // serial and each serial on this land whose predecessor serial has stars on its dungeon.
        serialId = 0;
        int maxId = -1;
        //主角任务
        CWorldNode node;
        IcTask task = CGameWorld.GetTaskManager().m_pNowDoTask[0] as IcTask;
        if (task != null && 
            !task.IsType(1) && 
            !task.IsType(2) &&
            CGameWorld.GetTaskManager().IsNowTask(task.m_id))
        {
            // The task's level is matched by dungeon id without checking which land it belongs to.
            node = SearchLandBaseDungeonId(task.m_mapId);
            if (node != null)
            {
                maxId = node.serialId;
                if (serialId < maxId)
                {
                    serialId = maxId;
                }
            }
        }
        //上一关已通
        for (int i = 0; i < nodeData.Count; ++i)
        {
            node = nodeData[i];
            if (node.category == CWorldNode.Category.Level && node.landId == landId)
            {
                // The predecessor is looked up only by serial minus one, so it may belong to
                // another land.
                CWorldNode preNode = SearchLevelData(node.serialId - 1);
                if (preNode != null)
                {
                    if (CGameWorld.MainRole().GetGuanStar((short)preNode.dungeonId) != 0)
                    {
                        maxId = node.serialId - 1;
                        if (serialId < maxId)
                        {
                            serialId = maxId;
                        }
                    }
                }
            }
        }

        return true;
    }

    // 最新开启陆地
    public int GetMaxLandID()
    {
        // Highest open land id, or -1 when none is open; unlike Open, the editor is not checked
        // here.
        int landId = -1;
        foreach (KeyValuePair<int, List<int>> pear in nodeTrace)
        {
            if (IsCanOpenLand(pear.Key))
            {
                landId = pear.Key > landId ? pear.Key : landId;
            }
        }
        return landId;
    }

    //陆地是否通关
    public bool IsFinishLand(int landId, out int min, out int max)
    {
        // Returns false at the first level without stars; otherwise min and max hold the smallest
        // and largest serials found, with 0 for a land with no level data.
        min = 0;
        max = 0;
        if (!nodeTrace.ContainsKey(landId))
        {
            return false;
        }
        CWorldNode node;
        for (int i = 0; i < nodeTrace[landId].Count; i++)
        {
            // Each trace entry is looked up as a level serial id, and entries without data are
            // skipped.
            node = SearchLevelData(nodeTrace[landId][i]);
            if (node != null)
            {
                if (CGameWorld.MainRole().GetGuanStar((short)node.dungeonId) == 0)
                {
                    return false;
                }
                // The bounds are seeded only at index 0; if that entry has no data, both start
                // from 0.
                if (i == 0)
                {
                    min = node.serialId;
                    max = node.serialId;
                }
                if (min > node.serialId)
                {
                    min = node.serialId;
                }
                if (max < node.serialId)
                {
                    max = node.serialId;
                }
            }
        }
        return true;
    }

    //陆地关卡Id
    public bool GetLandLevelSerialId(int landId, out int min)
    {
        // Returns true for any known land, with min the smallest serial among its levels that have
        // data.
        min = 0;
        if (!nodeTrace.ContainsKey(landId))
        {
            return false;
        }
        CWorldNode node;
        for (int i = 0; i < nodeTrace[landId].Count; i++)
        {
            node = SearchLevelData(nodeTrace[landId][i]);
            if (node != null)
            {
                // As in IsFinishLand, min is seeded only from index 0.
                if (i == 0)
                {
                    min = node.serialId;
                }
                if (min > node.serialId)
                {
                    min = node.serialId;
                }
            }
        }
        return true;
    }

    /// <summary>/// 获取下关ID /// </summary> /// <param name="landId">  /// </param>
    public int GetNextSerialId(int landId, int serId, out bool isExsit)
    {
        // Returns serId+1 with isExsit true only when that serial exists and is on the same land;
        // otherwise returns serId with isExsit false.
        int nextSerid = serId;
        CWorldNode node;
        node = SearchLevelData(nextSerid + 1);
        if (node != null && node.landId == landId)
        {
            nextSerid = serId + 1;
            isExsit = true;
            return nextSerid;
        }
        isExsit = false;
        return nextSerid;
    }
}
