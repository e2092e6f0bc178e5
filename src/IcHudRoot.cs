/*
 * Keeps a registry of HUDs. On each OnLateUpdate call, it turns every HUD that needs it toward the
 * main camera and repositions it. A HUD is updated only when the camera has rotated, its target
 * moved, or it asked for a height adjustment.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 在NGUI相机范畴内正确处理3D Hud的管理类。
/// </summary>
public class IcHudRoot : MonoBehaviour
{ 
    private Transform mTrans;

    private static IcHudRoot mInstance;

    private LinkedList<IcHud>   mHuds = new LinkedList<IcHud>();

    private Transform mainCamTrans;

    public Transform mainCamTransform
    {
        get
        {
            if (mainCamTrans == null)
            {
                Camera uicam = CGameWorld.GetCameraManager().mainCamera;
                if (uicam != null){
                    mainCamTrans = uicam.transform;
                }
            }
            return mainCamTrans;
        }
    }

    /// <summary>
    /// The most recently awoken instance becomes the one GetInstance returns. OnDestroy clears it
    /// only if it still points here.
    /// </summary>
    void Awake() { mInstance = this; }

    void OnDestroy() { if (mInstance == this) mInstance = null; }

    /// <summary>
    /// 返回管理类的唯一的一个实例
    /// </summary>
    public static IcHudRoot GetInstance()
    {
        return mInstance;
    }

    void Start() { mTrans = transform; }
    
    public void AddHud(IcHud hud) 
    {
        // Contains keeps each HUD registered at most once; the check is a linear scan.
        if (hud != null && !mHuds.Contains(hud))
        {
            mHuds.AddLast(hud);
        }
    }

    public void RemoveHud(IcHud hud) 
    {
        if (hud != null)
        {
            mHuds.Remove(hud);
        }
    }

    public void ShowHP(bool bShow)
    {
        foreach (IcHud hud in mHuds)
        {
            hud.ShowHealthBar(bShow);
        }
    }

    public void ShowTitle(bool bShow)
    {
        foreach (IcHud hud in mHuds)
        {
            hud.ShowTitle(bShow);
        }
    }

    private Quaternion cameraRotation;

    /// <summary>
    /// Stores the rotation it reads, so a rotation change is reported only on the first read after
    /// it happens.
    /// </summary>
    public bool cameraRotated
    {
        get
        {
            Quaternion camRot = mainCamTransform.rotation;
            if (cameraRotation != camRot)
            {
                cameraRotation = camRot;
                return true;
            }
            return false;
        }
    }

    public void OnLateUpdate()
    {
        Transform camTrans = mainCamTransform;
        if (camTrans == null)
        {
            return;
        }

        // Read once before the loop, since a second read in the same frame would return false.
        bool cameraMoved = cameraRotated;

        for (var it = mHuds.First; it!=null; it = it.Next)
        {
            IcHud hud = it.Value;

            bool shouldAdjust = hud.shouldAdjustHeight;

            if (cameraMoved || hud.targetMoved || shouldAdjust)
            {
                Transform t = hud.hudTrans;
                Transform target = hud.targetTrans;

                if (t != null && target != null)
                {
                    // Copies the camera's forward so the HUD stays parallel to the view.
                    // shouldAdjust also serves as the updateY flag.
                    t.forward = mainCamTrans.forward;
                    hud.UpdatePosition(shouldAdjust);
                }
            }
        }
    }
}
