/*
 * Controls the in-game camera. While following is on, a separate follow component places the
 * camera behind the player. Scripted moves (move to or by a point, pivot to a ground point, focus
 * on a role, Bezier path, glide back) run as coroutines that turn following off. When a move
 * finishes, ResetCamera restores the cached view and turns following back on. Field-of-view and
 * rotation changes run on the global coroutine manager and start from the same cached snapshot.
 * The class also rejects touches that hit the UI layer, adds shake and grayscale components to the
 * main camera on demand, and turns grayscale on or off each frame from the state of the player's
 * servants.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// OnLateUpdate is a plain public method, not a Unity message, so the follow component only
/// advances when something calls it; Start and Update are the Unity callbacks here.
/// </summary>
public class IcCameraManager : MonoBehaviour
{
    //
    // public public
    //

    /// <summary>
    /// in-game camera
    /// </summary>
    public Camera mainCamera;

    /// <summary>
    /// screen camera
    /// </summary>
    public Camera uiCamera;

    /// <summary>
    /// parent root used to hold all camera path
    /// </summary>
    public GameObject cameraPathRoot;

    /// <summary>
    /// UI layer
    /// </summary>
    public LayerMask UILayer;

    //
    // private
    //

    /// <summary>
    /// 相机是否跟随主角
    /// </summary>
    bool isCameraFollow = true;

    /// <summary>
    /// <see cref="isCameraMoveFollow"/>
    /// </summary>
    bool isCameraMoveFollow = false;

    // Camera
    IcCameraFollow m_follow = new IcCameraFollow();
    // Follow camera rotation
    public float relativeXAngle = 45.0f;
    public float relativeYAngle = 45.0f;
    public float relativeZAngle;
    // Follow camera distance
    public float followDistance = 20.0f;
    public float cityFollowDistance = 13.0f;
    // Follow camera target height
    public float targetHeight = 2.0f;
    // Editor camera offsets
    public float m_editorCamDistance = 30.0f;
    /// <summary>
    /// ProcessMouseInput multiplies scroll-wheel units by this value and subtracts the result from
    /// m_editorCamDistance.
    /// </summary>
    public float m_editorCamZoomSpeed = 10.0f;

    /// <summary>
    /// UICamera component taken from uiCamera in Start; it stays null when uiCamera is unset or has
    /// no such component.
    /// </summary>
    UICamera currentUIcamera = null;

    /// <summary>
    /// Copies of the UICamera mouse and touch flags, read once in Start and left at false when
    /// there is no UICamera.
    /// </summary>
    bool uiUseMouse;

    bool uiUseTouch;

    /// <summary>
    /// 缓存 <see cref="mainCamera"/> 的 Transform 组件，提高运行效率
    /// </summary>
    Transform mMainCamTrans = null;

    /// <summary>
    /// 当前正在播放的相机路径动画
    /// </summary>
    CameraPathBezierAnimator currentCpba = null;

    /// <summary>
    /// 相机初始属性，用于复位摄像机相关信息
    /// </summary>
    CameraInfo cameraInfo = new CameraInfo(false, Quaternion.identity, 45.0f);

    /// <summary>
    /// 相机震动组件
    /// </summary>
    IcCameraShake m_shake = null;

    /// <summary>
    /// 是否正在移动相机，场景中同时只能控制视镜移动一次
    /// </summary>
    bool isMovingCamera = false;

    //
    // Camera effect components
    //

    GrayscaleEffect m_grayScale = null;

    // Because camera containing transform component may be changed,
    // it is necessary to keep the camera transform component obtained at last time.
    public Transform mainCamTrans
    {
        get
        {
            // Unity's null test also treats a destroyed Transform as null, so the cache is fetched
            // again from mainCamera once the old object is gone; with no mainCamera it stays null,
            // which is why callers check it.
            if (mMainCamTrans == null)
            {
                mMainCamTrans = mainCamera != null ? mainCamera.transform : null;
            }

            return mMainCamTrans;
        }
    }

    #region common

    /// <summary>
    /// Always reports success; the only setup is preparing the follow component.
    /// </summary>
    public bool Init()
    {
        m_follow.Init();

        return true;
    }

    /// <summary>
    /// Stores the rect as the follow component's boundary; nothing happens when no follow component
    /// is set.
    /// </summary>
    public void SetFollowCamConstrain(IcRectBoundary boundary)
    {
        if (m_follow != null)
        {
            m_follow.boundary = boundary;
        }
    }

    /// <summary>
    /// Sets the rotation at once with no blending, and does nothing when there is no main camera.
    /// </summary>
    public void SetCameraRotation(float xAngle, float yAngle, float zAngle)
    {
        if(mainCamTrans != null)
        {
            mainCamTrans.rotation = Quaternion.Euler(xAngle, yAngle, zAngle);
        }
    }

    public void SetCameraRotation(Quaternion rot)
    {
        if (mainCamTrans != null)
        {
            mainCamTrans.rotation = rot;
        }
    }

    void Start()
    {
        // From here on, FingerGestures asks ShouldProcessTouch whether to handle each touch, so
        // touches over UI can be filtered out before gesture handling.
        FingerGestures.GlobalTouchFilter = new FingerGestures.GlobalTouchFilterDelegate(ShouldProcessTouch);

        // The mouse and touch flags are copied only when the UI camera carries a UICamera
        // component.
        currentUIcamera = uiCamera != null ? uiCamera.GetComponent<UICamera>() : null;
        if (currentUIcamera != null)
        {
            uiUseMouse = currentUIcamera.useMouse;
            uiUseTouch = currentUIcamera.useTouch;    
        }
    }

    public void Update()
    {
        UpdateCameraGrayScaleEffect();
    }

    /// <summary>
    /// Returns true when the touch should reach the game world. It returns false when the app
    /// vetoes touches or when the point lies over a collider on UILayer as seen from the UI camera.
    /// </summary>
    private bool ShouldProcessTouch(int fingerIndex, Vector2 position)
    {
        // Ignore touches on objects behind UI
        if (uiCamera != null)
        {
            // The app can veto every touch before any raycast is made.
            if (!CGameWorld.GetApp().ShouldProcessTouch())
                return false;
            
            // The ray starts at the touch point on the UI camera and has no length limit; any hit
            // on UILayer means the touch landed on UI, so ret becomes false.
            Ray ray = uiCamera.ScreenPointToRay(position);
            bool ret = !Physics.Raycast(ray, float.PositiveInfinity, UILayer);
            
            // 点击的是UI, 如果在自动跑步的时候处理
            if (!ret && IcNavigationSystem.IsInNavgation() && !IcNewGuideManagerUI.Instance.IsInNewGuild)
            {
                // Touching UI while auto-navigating, outside the new-player guide, cancels
                // navigation and also stops the fighting role's movement.
                IcNavigationSystem.Stop();

                IcRole mainRole = CGameWorld.FightRole();
                if( mainRole != null )
                {
                    mainRole.StopMove();
                }
            }
            return ret;
        }

        // With no UI camera set, every touch is processed.
        return true;
    }
#endregion public methods

    #region Camera Status Query

    /// <summary>
    /// Gets current location of in-game camera.
    /// </summary>
    /// <returns></returns>
    public Vector3 GetMainCameraPosition()
    {
        // Without a main camera this reports the world origin rather than failing.
        return mainCamera != null ? mainCamera.transform.position : Vector3.zero;
    }
    #endregion

    #region Camera Parameter setters
    /// <summary>
    /// Turning following off always succeeds; turning it on is ignored while a scripted move holds
    /// isMovingCamera.
    /// </summary>
    public void SetCameraFollow(bool bFollow)
    {
        // When camera being moved, it should be in not being followed.
        if (bFollow) {
            // ResetCamera clears isMovingCamera before calling here for exactly this check.
            if (isMovingCamera) {
                return;
            }
        }

        isCameraFollow = bFollow;
    }

    public IcCameraFollow GetFollowCamera()
    {
        return m_follow;
    }
    public bool IsCameraFollow()
    {
        return isCameraFollow;
    }
    /// <summary>
    /// This overload replaces the follow component instead of toggling following; OnLateUpdate,
    /// AdjustCamera and the move coroutines all use whichever component is set last.
    /// </summary>
    public void SetCameraFollow(IcCameraFollow script)
    {
        m_follow = script;
    }
    #endregion

    #region Camera Shake

    /// <summary>
    /// Default shake is 0.6 units along the camera's forward axis for 0.3 seconds.
    /// </summary>
    public void ShakeCamera()
    {
        ShakeCamera( Forward() * 0.6f, 0.3f );
    }
    public void ShakeCamera(Vector3 amount)
    {
        ShakeCamera(amount, 0.3f);
    }
    public void ShakeCamera(Vector3 amount, float time)
    {
        ShakeCamera(amount, time, null);
    }
    public void ShakeCamera(Vector3 amount, float time, IcEventHandler.Handler callback)
    {
        if (mainCamera != null)
        {
            if (m_shake == null)
            {
                // IcCameraShake destroys itself when a shake ends, after which Unity's null test
                // treats m_shake as null, so a fresh component is added for the next shake; a
                // shake still running is restarted by Shake instead.
                m_shake = mainCamera.gameObject.AddComponent< IcCameraShake >();
            }

            if (m_shake != null)
            {
                m_shake.Shake(amount, time, callback);
            }
        }
    }

    #endregion

    /// <summary>
    /// Does nothing outside the follow state; otherwise it asks the follow component to place the
    /// camera again.
    /// </summary>
    public void AdjustCamera()
    {
        // Stop if the camera is not in follow-state.
        if (!isCameraFollow)
        {
            return;
        }
        if (m_follow != null)
        {
            float bodyHeight = CGameWorld.FightRole().GetHeight();

            m_follow.Adjust();
        }
    }

   
    /// <summary>
    /// A specified direction in the world space which is origined from current pivot of in-game camera.
    /// The direction specifies the positive Y-axis of local camera.
    /// </summary>
    /// <returns></returns>
    public Vector3 Up()
    {
        // Without a camera transform, Up, Forward and Right fall back to the world axes.
        return mainCamTrans != null ?
            mainCamTrans.up : 
            Vector3.up;
    }

    /// <summary>
    /// A specified direction in the world space which is origined from current pivot of in-game camera.
    /// The direction specifies the positive Z-axis of local camera.
    /// </summary>
    /// <returns></returns>
    public Vector3 Forward()
    {
        return mainCamTrans != null ?
            mainCamTrans.forward : 
            Vector3.forward;
    }

    /// <summary>
    /// A specified direction in the world space which is origined from current pivot of in-game camera.
    /// The direction specifies the positive X-axis of local camera.
    /// </summary>
    /// <returns></returns>
    public Vector3 Right()
    {
        return mainCamTrans != null ?
            mainCamTrans.right :
            Vector3.right;
    }

    /// <summary>
    /// Zooms by changing m_editorCamDistance, then refreshes the camera through AdjustCamera.
    /// </summary>
    private void ProcessMouseInput()
    {
        float scroll = Input.GetAxis("Mouse ScrollWheel");

        if (!Mathf.Approximately(scroll, 0.0f))
        {
            // Scrolling up shrinks the distance. For example, scroll 0.1 with speed 10 turns 30
            // into 29; any result below 5 is raised to 5.
            float dist = m_editorCamDistance + scroll * m_editorCamZoomSpeed * -1.0f;

            if (dist < 5.0f)
            {
                dist = 5.0f;
            }

            m_editorCamDistance = dist;

            AdjustCamera();
        }
    }

    /// <summary>
    /// Following is delegated to the follow component only while isCameraFollow is set; during
    /// scripted moves the coroutines position the camera instead.
    /// </summary>
    public void OnLateUpdate()
    {
        // Give follow process to camera follow component to process.
        if (isCameraFollow)
        {
            m_follow.LateUpdate();
        }
    }

    #region Camera movement coroutines

    /// <summary>
    /// Takes the snapshot that moves and fov/rotation changes glide back from or start from.
    /// </summary>
    private void CacheCameraInfo()
    {
        Transform camTrans = mainCamTrans;

        // A snapshot is taken only when none is held, so a move started during another keeps the
        // first rotation and fov; both reset methods clear valid so the next move takes a fresh
        // one.
        if (camTrans != null && !cameraInfo.valid)
        {
            cameraInfo.rotation = camTrans.rotation;
            cameraInfo.fieldOfView = mainCamera.fieldOfView;
            cameraInfo.valid = true;
        }
    }

    /// <summary>
    /// Puts the camera at cameraInfo.location, leaves rotation and fov unchanged, re-enables
    /// following and removes any path instance.
    /// </summary>
    public void ResetCamera()
    {
        mainCamTrans.position = cameraInfo.location;
        cameraInfo.valid = false;
        isCameraMoveFollow = false;
        // This must be cleared before SetCameraFollow(true), which refuses while a move is
        // flagged.
        isMovingCamera = false;
        
        SetCameraFollow(true);
        
        if (currentCpba != null)
        {
            CUtil.Destroy(currentCpba.gameObject);
        }

        // Releases one running command on the parser; reaching a reset is how a scripted move
        // reports that it is done.
        IcCmdParser.instance.DecreaseRunningCount();
    }

    /// <summary>
    /// Like ResetCamera, but also restores the cached rotation and fov; it is the handler attached
    /// to Bezier paths when they finish.
    /// </summary>
    public void ResetCameraIncludeFov()
    {
        mainCamTrans.position = cameraInfo.location;
        mainCamTrans.rotation = cameraInfo.rotation;
        mainCamera.fieldOfView = cameraInfo.fieldOfView;
        cameraInfo.valid = false;
        isCameraMoveFollow = false;
        isMovingCamera  = false;
        
        SetCameraFollow(true);
        
        if (currentCpba != null)
        {
            CUtil.Destroy(currentCpba.gameObject);
        }

        IcCmdParser.instance.DecreaseRunningCount();
    }

    /// <summary>
    /// Entry point for all scripted camera changes. args must match the layout expected by the
    /// chosen style in CamMoveCoroutine or SetParamCoroutine.
    /// </summary>
    public void MoveCamera(CameraMoveStyle style, params object[] args)
    {
        CacheCameraInfo();

        // Fov and rotation changes run on the global coroutine manager, so StopAllCoroutines here
        // cannot cancel them. CamMoveCoroutine still starts for them and leaves right away.
        if (style != CameraMoveStyle.SetFov && style != CameraMoveStyle.SetRotation)
        {
            SetCameraFollow(false);
            // This stops only coroutines on this component, such as an earlier CamMoveCoroutine,
            // which then never reaches its own ResetCamera.
            StopAllCoroutines();
            if (currentCpba != null)
            {
                // The old path's finish handler is detached from this manager before the instance
                // is destroyed.
                currentCpba.AnimationFinished -= ResetCameraIncludeFov;
                CUtil.Destroy(currentCpba.gameObject);
            }
        }
        else
        {
            // SetParamCoroutine does the actual fov or rotation change on the global coroutine
            // manager.
            CGameWorld.GetCoroutineManager().StartCoroutine(
                SetParamCoroutine(style, args));
        }
        // when the camera is being moved, release the interrupted command.
        if (isMovingCamera && style != CameraMoveStyle.SetFov && style != CameraMoveStyle.SetRotation)
        {
            // The stopped move will never reset, so its running count is released here instead of
            // by ResetCamera.
            IcCmdParser.instance.DecreaseRunningCount();
        }

        // When args is empty, even an fov or rotation request ends in ResetCamera inside this
        // coroutine.
        StartCoroutine(CamMoveCoroutine(style, args));
    }

    /// <summary>
    /// Every argument list is checked by exact count and boxed type, so a boxed int or double where
    /// a float is expected fails the check and the camera is simply reset.
    /// </summary>
    private System.Collections.IEnumerator CamMoveCoroutine(CameraMoveStyle style, params object[] args)
    {
        // With no args the camera is reset at once, which also releases the running count.
        if (args == null || args.Length < 1)
        {
            ResetCamera();
            yield break;
        }

        // Setting both fov and rotation don't move the camera itself.
        if( style != CameraMoveStyle.SetFov && style != CameraMoveStyle.SetRotation )
        {
            // Set only for real movement, so SetCameraFollow(true) stays blocked for the whole
            // move until ResetCamera clears the flag.
            isMovingCamera = true;
        }

        switch (style)
        {
            ///
            /// Camera moving in fixed distance/relative to world coordinate.
            ///
            case CameraMoveStyle.MoveTo:
            case CameraMoveStyle.MoveBy:
                {
                    // Expected arguments: x, y, z of the point, then the move, stay and return
                    // times in seconds.
                    if (args.Length == 6 &&
                        args[0] is float && args[1] is float && args[2] is float &&
                        args[3] is float && args[4] is float && args[5] is float)
                    {
                        float posX = (float)args[0];
                        float posY = (float)args[1];
                        float posZ = (float)args[2];

                        float moveTime = (float)args[3];
                        float stayTime = (float)args[4];
                        float returnTime = (float)args[5];

                        float acTime = 0.0f;
						
                        // caculate the coordinate depends on the movement style
                        Vector3 srcPos = mainCamTrans.position;
                        Vector3 targetPos;
                        // MoveTo treats the point as a world position; MoveBy adds it to the
                        // camera's current position.
                        if( style == CameraMoveStyle.MoveTo )
                        {
                            targetPos = new Vector3( posX, posY, posZ );
                        }
                        else
                        {
                            targetPos = srcPos + new Vector3( posX, posY, posZ );
                        }
                        // On the way back, MoveTo heads for cameraInfo.location and MoveBy heads
                        // for where the move started.
                        Vector3 returnPos = style == CameraMoveStyle.MoveTo ? cameraInfo.location : srcPos;

                        if (moveTime > 0.0f)
                        {
                            while (acTime < moveTime)
                            {
                                yield return null;

                                acTime += Time.deltaTime;

                                // Lerp clamps t to 1, so a last frame that overshoots moveTime
                                // lands exactly on targetPos. For example, moveTime 2 s and a 0.5
                                // s frame give t = 0.25, a quarter of the way.
                                Vector3 pos = Vector3.Lerp(srcPos, targetPos, acTime / moveTime);

                                mainCamTrans.position = pos;
                            }
                        }

                        // The snap also covers a moveTime of 0 or less, where the loop above never
                        // runs.
                        mainCamTrans.position = targetPos;

                        yield return new WaitForSeconds(stayTime);

                        // A negative returnTime leaves the camera at the target with no reset, so
                        // isMovingCamera and the running count stay held until another MoveCamera
                        // call; a returnTime of 0 skips the glide and resets at once.
                        if (returnTime >= 0.0f)
                        {
                            acTime = 0.0f;

                            while (acTime < returnTime)
                            {
                                yield return null;

                                acTime += Time.deltaTime;

                                Vector3 pos = Vector3.Lerp(targetPos, returnPos, acTime / returnTime);

                                mainCamTrans.position = pos;
                            }
                            ResetCamera();
                        }
                    }
                    else
                    {
                        // A malformed argument list does not move the camera; it only resets.
                        ResetCamera();
                    }                
                }
                break;

            ///
            /// Camera movig to the specific point on the ground.
            ///
            case CameraMoveStyle.PivotTo:
                {
                    if (m_follow != null &&
                        args.Length == 5 && args[0] is float && args[1] is float &&
                        args[2] is float && args[3] is float && args[4] is float)
                    {
                        // Arguments: x and z of a ground point, then the move, stay and return
                        // times; the height comes from WorldToGroundPosition.
                        float posX = (float)args[0];
                        float posZ = (float)args[1];

                        float moveTime = (float)args[2];
                        float stayTime = (float)args[3];
                        float returnTime = (float)args[4];

                        float acTime = 0.0f;
						
                        // caculate the coordinate depends on the movement style
                        Vector3 srcPos = mainCamTrans.position;

                        // Transforms target position to follow camera coordinate.
                        Vector3 targetPos;

                        // Only camera pivot standing on a valid tile, camera can move to specific point.
                        if(CGameWorld.GetSceneManager().WorldToGroundPosition(new Vector3(posX, 0, posZ), out targetPos))
                        {
                            // Convert target point to camera point
                            targetPos = m_follow.CalculateCamPosition(targetPos);

                            // targetPos now holds the camera position the follow component derives
                            // for that ground point, not the ground point itself.
                            if (moveTime > 0.0f)
                            {
                                while (acTime < moveTime)
                                {
                                    yield return null;

                                    acTime += Time.deltaTime;

                                    Vector3 pos = Vector3.Lerp(srcPos, targetPos, acTime / moveTime);

                                    mainCamTrans.position = pos;
                                }
                            }

                            mainCamTrans.position = targetPos;

                            yield return new WaitForSeconds( stayTime );

                            // The return and negative-returnTime rules match MoveTo, and the glide
                            // back always ends at cameraInfo.location.
                            if (returnTime >= 0.0f)
                            {
                                acTime = 0.0f;

                                while (acTime < returnTime)
                                {
                                    yield return null;

                                    acTime += Time.deltaTime;

                                    Vector3 pos = Vector3.Lerp(targetPos, cameraInfo.location, acTime / returnTime);

                                    mainCamTrans.position = pos;
                                }
                                ResetCamera();
                            }
                        }
                        else
                        {
                            // An x, z pair with no ground below it is logged and treated like bad
                            // arguments.
                            string err = string.Format("Can't calculate ground position for x = {0}, z = {1}", posX, posZ);
                            IcLog.LogError(err);

                            // It is invalid to move camera to this point, at least reset camera props.
                            ResetCamera();
                        }
                    }
                    else
                    {
                        ResetCamera();
                    }
                }
                break;

            ///
            /// Focusing on the specific object in the scene.
            ///
            case CameraMoveStyle.FocusOn:
                {
                    if (m_follow != null && args.Length == 5
                        && args[0] is int && args[1] is float && args[2] is float && args[3] is float && args[4] is bool)
                    {
                        // Arguments: role handle as an int, then the move, stay and return times
                        // as floats, then a bool that says whether to track the role while it
                        // moves.
                        int roleHandle = (int)args[0];

                        float moveTime = (float)args[1];
                        float stayTime = (float)args[2];
                        float returnTime = (float)args[3];

                        bool follow = (bool)args[4];
                        IcRole role = CGameWorld.GetRoleManager().GetRoleByHandleId(roleHandle);
                        // A missing role is logged and the camera is reset.
                        if (role != null && role.IsExist())
                        {
                            Transform targetTrans = role.GetGameObject().transform;
                            // Computed once here; when follow is false the move glides to this
                            // fixed position even if the role walks away.
                            Vector3 targetPos = m_follow.CalculateCamPosition(targetTrans.position);
                            float acTime = 0.0f;

                            if (moveTime > 0.0f)
                            {
                                Vector3 srcPos = mainCamTrans.position;
                                // With follow on, the target is recomputed every frame, so the
                                // glide chases a moving role while t still runs from 0 to 1 over
                                // moveTime.
                                if (follow)
                                {
                                    while (acTime < moveTime)
                                    {
                                        yield return null;
                                        // In case of the target is destroyed.                                        
                                        if (targetTrans == null)
                                        {
                                            // Unity's null test catches a destroyed role object;
                                            // the loop ends and the camera keeps the last computed
                                            // target.
                                            break;
                                        }

                                        acTime += Time.deltaTime;

                                        targetPos = m_follow.CalculateCamPosition(targetTrans.position);
                                        Vector3 pos = Vector3.Lerp(srcPos, targetPos, acTime / moveTime);

                                        mainCamTrans.position = pos;
                                    }
                                }
                                else
                                {
                                    while (acTime < moveTime)
                                    {
                                        yield return null;

                                        acTime += Time.deltaTime;

                                        Vector3 pos = Vector3.Lerp(srcPos, targetPos, acTime / moveTime);

                                        mainCamTrans.position = pos;
                                    }
                                }
                            }

                            // Always follow in stay
                            mainCamTrans.position = targetPos;
                            // A stayTime of 0 or less skips the stay entirely.
                            if (stayTime > 0)
                            {
                                if (follow)
                                {
                                    acTime = 0.0f;
                                    while (acTime < stayTime) {
                                        yield return null;
                                        // In case of the target is destroyed.                                        
                                        if (targetTrans == null)
                                        {
                                            break;
                                        }

                                        acTime += Time.deltaTime;

                                        targetPos = m_follow.CalculateCamPosition(targetTrans.position);
                                        mainCamTrans.position = targetPos;
                                    }
                                }
                                else
                                {
                                    yield return new WaitForSeconds(stayTime);
                                }
                            }

                            // The glide back starts from the last computed targetPos and ends at
                            // cameraInfo.location.
                            if (returnTime >= 0.0f)
                            {
                                acTime = 0.0f;
                                while (acTime < returnTime)
                                {
                                    yield return null;

                                    acTime += Time.deltaTime;
                                    Vector3 pos = Vector3.Lerp(targetPos, cameraInfo.location, acTime / returnTime);
                                    mainCamTrans.position = pos;
                                }
                                ResetCamera();
                            }
                            else
                            {
                                // Follows until reset manually.
                                isCameraMoveFollow = true;
                                // Runs until ResetCamera clears isCameraMoveFollow or the role's
                                // object is destroyed, and a newer MoveCamera ends it through
                                // StopAllCoroutines; leaving the loop through target loss does not
                                // reset the camera.
                                while (isCameraMoveFollow && targetTrans != null) //follow in stay
                                {
                                    targetPos = m_follow.CalculateCamPosition(targetTrans.position);

                                    mainCamTrans.position = targetPos;

                                    yield return null;
                                }
                            }
                        }
                        else
                        {
                            // A handle that does not resolve, or a role that no longer exists, is
                            // logged and the camera is reset.
                            IcLog.LogError(string.Format("The role whose handle id = {0} does not exist or has not been loaded yet!", roleHandle));
                            ResetCamera();
                        }
                    }
                    else
                    {
                        ResetCamera();
                    }                
                }
                break;

            ///
            /// Bezier Path animation by Unity Animation Editor.
            ///
            case CameraMoveStyle.BezierPath:
                {
                    // Expected argument: a single string naming the path prefab.
                    if (args.Length == 1 && args[0] is string)
                    {
                        string pathFile = (string)args[0];
                        bool played = false;
                        // played stays false unless an animator actually starts, so any missing
                        // piece falls through to the reset below.
                        Object obj = CGameWorld.GetResources().GetPrefab(pathFile);
                        if (obj != null)
                        {
                            // The instance is parented under cameraPathRoot; MoveCamera and both
                            // reset methods destroy it through currentCpba.
                            GameObject go = CUtil.AddChild(cameraPathRoot, obj);

                            if (go != null)
                            {
                                CameraPathBezierAnimator cpba = go.GetComponentInChildren<CameraPathBezierAnimator>();

                                if (cpba != null)
                                {
                                    currentCpba = cpba;

                                    // The path animator now drives the camera transform directly,
                                    // while following is off.
                                    cpba.animationTarget = mainCamTrans;

                                    // The handler is added to a freshly made instance, so it fires
                                    // once when that path finishes. A missing prefab or animator
                                    // resets the camera below.
                                    cpba.AnimationFinished += ResetCameraIncludeFov;

                                    cpba.Play();
                                    played = true;
                                }
                            }
                        }

                        // Nothing was started, so the command is released at once instead of
                        // waiting for AnimationFinished.
                        if (!played)
                        {
                            ResetCamera();
                        }
                    }
                    else
                    {
                        ResetCamera();
                    }
                }
                break;

                ///
                /// Manually move camera back to origin position
                ///
            case CameraMoveStyle.Reset:
                {
                    // Expected argument: one float giving the glide time back to
                    // cameraInfo.location.
                    if (args.Length == 1 && args[0] is float)
                    {
                        float returnTime = (float)args[0];

                        // A time of 0 or less, or malformed arguments, skips the glide and resets
                        // at once.
                        if (returnTime > 0.0f)
                        {
                            float acTime = 0.0f;

                            Vector3 currentPos = mainCamTrans.position;

                            while (acTime < returnTime)
                            {
                                yield return null;

                                acTime += Time.deltaTime;

                                Vector3 pos = Vector3.Lerp(currentPos, cameraInfo.location, acTime / returnTime);

                                mainCamTrans.position = pos;
                            }
                        }
                    }

                    // This style always finishes with a reset, whatever its arguments.
                    ResetCamera();
                }
                break;

            // Run by SetParamCoroutine: the camera is not moved, so nothing is reset here.
            case CameraMoveStyle.SetFov:
            case CameraMoveStyle.SetRotation:
                break;

            default:
                {
                    // Styles without a case are treated as finished and reset immediately.
                    ResetCamera();
                }
                break;
        }
    }
   
    /// <summary>
    /// Changes camera parameters without touching position. It is never stopped by
    /// StopAllCoroutines on this component and never releases a running count.
    /// </summary>
    private System.Collections.IEnumerator SetParamCoroutine(CameraMoveStyle style, params object[] args)
    {
        switch (style)
        {
            ///
            /// Modify field of view of camera in a specific seconds.
            /// 
            case CameraMoveStyle.SetFov:
                {
                    // Expected arguments: target fov, then duration in seconds.
                    if (args.Length == 2 &&
                        args[0] is float && args[1] is float)
                    {
                        float fov = (float)args[0];
                        float time = (float)args[1];

                        float acTime = 0.0f;

                        while (acTime < time)
                        {
                            yield return null;

                            acTime += Time.deltaTime;

                            // The change starts from the snapshot fov, not the current one. With
                            // 45 cached, target 30 and duration 1 s, half a second in gives 37.5;
                            // a duration of 0 or less skips the loop and snaps.
                            float f = Mathf.Lerp(cameraInfo.fieldOfView, fov, acTime / time);

                            mainCamera.fieldOfView = f;
                        }

                        mainCamera.fieldOfView = fov;
                    }
                }
                break;
            ///
            /// Modify the pitch,yaw,roll rotation of the camera in a specific seconds.(relative to world)
            ///
            case CameraMoveStyle.SetRotation:
                {
                    if (args.Length == 4 &&
                        args[0] is float && args[1] is float &&
                        args[2] is float && args[3] is float)
                    {
                        // Expected arguments: Euler angles x, y, z in degrees, then duration in
                        // seconds.
                        float xAngle = (float)args[0];
                        float yAngle = (float)args[1];
                        float zAngle = (float)args[2];

                        float time = (float)args[3];

                        Quaternion tarRot = Quaternion.Euler(xAngle, yAngle, zAngle);

                        float acTime = 0.0f;
                        while (acTime < time)
                        {
                            yield return null;

                            acTime += Time.deltaTime;

                            // The blend starts from the snapshot rotation, so a second request
                            // before any reset starts from that same starting rotation.
                            Quaternion mid = Quaternion.Lerp(cameraInfo.rotation, tarRot, acTime / time);

                            SetCameraRotation(mid);
                        }

                        // The final value is assigned directly so the camera lands exactly on
                        // tarRot, including when time is 0 or less.
                        mainCamTrans.rotation = tarRot;
                    }
                    
                }
                break;
        }
    }  
    #endregion  
    #region camera Effect

    /// <summary>
    /// 每帧检测相机灰度效果
    /// </summary>
    private void UpdateCameraGrayScaleEffect()
    {
        // Nothing is recomputed until the app is initialised, a map exists and the main role has a
        // born servant; after that the state is checked every frame.
        if (!CGameWorld.GetApp().init)
        {
            return;
        }

        if (CGameWorld.GetMap() == null)
        {
            return;
        }

        // On the born map, this servant's life decides grayscale.
        IcRole mainRole = CGameWorld.MainRole().GetBornServant();
        if (mainRole == null)
        {
            return;
        }

        // 出生岛
        bool bBornMap = CGameWorld.GetMap().IsBornMap();
        // On the born map, grayscale is on exactly while the born servant is dead.
        if (bBornMap)
        {
            // 出生岛上的主角是否死亡
            if (mainRole.IsAlive())
            {
                // 出生岛上的主角未死亡，但是相机灰度还在，则去掉相机灰度
                if (m_grayScale != null && m_grayScale.enabled)
                {
                    RemoveCameraEffect(eCameraEffect.grayScale);
                }
            }
            else
            {
                // 出生岛上的主角死亡，但是相机灰度不在，则加上相机灰度
                if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsBornMap())
                {
                    if (m_grayScale == null || !m_grayScale.enabled)
                    {
                        AddCameraEffect(eCameraEffect.grayScale);
                    }
                }
            }
        
        }
        else
        {
            //检测主角所有助战是否有都死亡，有一个则去除灰度,0个也去除灰度
            bool isAllFightDead = CGameWorld.MainRole().GetFightServantCount() > 0 && !CGameWorld.MainRole().IsHaveFightServantAlive();
            // Elsewhere, grayscale is on only when the main role has at least one fight servant
            // and none is alive. For example, 3 servants all dead turns it on, 1 of 3 alive turns
            // it off, and 0 servants keeps it off.
            if (isAllFightDead)
            {
                // The enabled checks mean Add or Remove is called only when the state actually has
                // to change, not every frame.
                if (m_grayScale == null || !m_grayScale.enabled)
                {
                    AddCameraEffect(eCameraEffect.grayScale);
                }
            }
            else
            {
                if (m_grayScale != null && m_grayScale.enabled)
                {
                    RemoveCameraEffect(eCameraEffect.grayScale);
                }
            }
        }
    }

    /// <summary>
    /// Only grayScale is handled. The first call adds a GrayscaleEffect to the main camera object;
    /// later calls re-enable that same component.
    /// </summary>
    public void AddCameraEffect(eCameraEffect eEffect)
    {
        if (mainCamera == null)
        {
            return;
        }

        if(eEffect == eCameraEffect.grayScale)
        {
            if (m_grayScale == null)
            {
                m_grayScale = mainCamera.gameObject.AddComponent<GrayscaleEffect>();
                if (m_grayScale != null)
                {
                    // The shader is looked up by name at the moment the component is added.
                    m_grayScale.shader = Shader.Find("Hidden/Grayscale Effect");
                }
            }
            if (m_grayScale != null)
            {
                m_grayScale.enabled = true;
            }
        }
    }

    /// <summary>
    /// The component is only disabled and kept, so AddCameraEffect can re-enable it without adding
    /// another.
    /// </summary>
    public void RemoveCameraEffect(eCameraEffect eEffect)
    {
        if (eEffect == eCameraEffect.grayScale)
        {
            if (m_grayScale != null)
            {
                m_grayScale.enabled = false;
            }
        }
    }
    #endregion
}
