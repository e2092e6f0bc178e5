/*
 * Sets up the login display scene. The constructor creates a child object named LoginShow under
 * the given root. Load attaches an IcLoader that fetches the asset at IcConfig.PathLoginShow, and
 * EntityLoaded instantiates that asset under the child, applies layer and lightmap settings, and
 * keeps its renwu node for HideRenWu. Three role slots are kept in parallel arrays indexed 0 to 2:
 * SetRoleShow only fills the pending slot, while RemoveRole and Clear destroy both current and
 * pending roles through the role manager. Load does nothing unless the constructor received both a
 * root and a camera.
 */
#region Usings

using System;
using UnityEngine;

#endregion

public class CLoginShow
{
    /// <summary>
    /// 角色进入后，隐藏整个场景节点，避免有背景时出现，像背景本身闪出来会很难看
    /// </summary>
    private GameObject _mHideRoot;

    /// <summary>
    /// 角色展示位，共3个。
    /// </summary>
    private readonly Transform[] _mShowNodes = new Transform[3];

    /// <summary>
    /// 本地客户端缓存上次主角。
    /// </summary>
    private readonly IcRole[] _mCurrentRole = new IcRole[3];

    /// <summary>
    /// Pending role for each slot, filled by SetRoleShow; RemoveRole destroys it together with the
    /// current role.
    /// </summary>
    private readonly IcRole[] _mNextRole = new IcRole[3];

    private readonly Transform[] _mRoleShow = new Transform[3];

    /// <summary>
    /// If either argument is null, only an error is logged, so root, camera and gameObject stay
    /// null and later Load calls do nothing.
    /// </summary>
    public CLoginShow(GameObject go, Camera cam)
    {
        if (go == null || cam == null)
        {
            IcLog.LogError("either login show root or camera is unavailable!");
        }
        else
        {
            root = go;
            camera = cam;

            gameObject = CUtil.AddChild(go);
            gameObject.name = "LoginShow";
        }

        Array.Clear(_mShowNodes, 0, _mShowNodes.Length);
        Array.Clear(_mCurrentRole, 0, _mCurrentRole.Length);
        Array.Clear(_mNextRole, 0, _mNextRole.Length);
        Array.Clear(_mRoleShow, 0, _mRoleShow.Length);
    }

    public void SetRoleShow(int index, IcRole role)
    {
        // Indexes outside 0 to 2 are ignored without a log, and a role already pending in the slot
        // is overwritten, not destroyed.
        if (index < 0
            || index >= 3)
        {
            return;
        }

        _mNextRole[index] = role;
    }

    /// <summary>
    /// 上层最好传递游戏场景节点本身及相机
    /// </summary>
    public GameObject root;

    private Camera camera;

    public GameObject gameObject { get; private set; }

    /// <summary>
    /// 逻辑层清除所有展示用角色。
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < 3; ++i)
        {
            RemoveRole(i);
        }
    }

    /// <summary>
    /// 滑动操作，显示和隐藏角色信息。
    /// </summary>
    /// <param name="hide"></param>
    public void HideRenWu(bool hide)
    {
        // This stays null until EntityLoaded has run and found a node named renwu, so calls before
        // then have no effect; hide true deactivates the node.
        if (_mHideRoot != null)
        {
            _mHideRoot.SetActive(!hide);
        }
    }

    /// <summary>
    /// 角色示意，丢弃角色节点。
    /// </summary>
    /// <param name="index"></param>
    private void RemoveRole(int index)
    {
        if (index < 0
            || index >= 3)
        {
            return;
        }

        //逻辑层当前角色
        IcRole role = _mCurrentRole[index];
        // Each role is destroyed by its m_iId and its slot is nulled, so calling RemoveRole or
        // Clear twice does not destroy the same id again.
        if (role != null)
        {
            CGameWorld.GetRoleManager().DestroyRole(role.m_iId);
            _mCurrentRole[index] = null;
        }

        //清空展示角色节点
        if (_mShowNodes[index] != null)
            CUtil.DeleteAllChildren(_mShowNodes[index].gameObject);

        role = _mNextRole[index];
        if (role != null)
        {
            CGameWorld.GetRoleManager().DestroyRole(role.m_iId);
            _mNextRole[index] = null;
        }

        _mRoleShow[index] = null;
    }

    /// <summary>
    /// 加载
    /// </summary>
    public void Load()
    {
        if (gameObject != null)
        {
            // EntityLoaded runs only when the loader invokes the registered callback, so the
            // scene, lightmaps and renwu node are not ready when Load returns.
            var loader = gameObject.AddComponent<IcLoader>();
            loader.SetAssetPath(GetRelativeResourcePath());
            loader.SetLoadedCallback(this.EntityLoaded);
        }
    }

    /// <summary>
    /// 登录展示资源路径。
    /// </summary>
    /// <returns></returns>
    private string GetRelativeResourcePath()
    {
        return IcConfig.PathLoginShow;
    }

    private void SetLightmap(IcLightmap lm)
    {
        if (lm == null)
        {
            return;
        }

        var lightmaps = lm.GetLightmapData();
        // Lightmap mode and data are replaced together, and only when GetLightmapData returns
        // data; otherwise the current global settings stay.
        if (lightmaps != null)
        {
            LightmapSettings.lightmapsMode = lm.mode;
            LightmapSettings.lightmaps = lightmaps;
        }
    }

    private void EntityLoaded(UnityEngine.Object asset)
    {
        // The method stops quietly if the asset is missing, if the container is gone, or if the
        // asset does not instantiate as a GameObject.
        if (asset == null)
        {
            return;
        }

        if (gameObject == null)
        {
            return;
        }

        var entity = UnityEngine.Object.Instantiate(asset) as GameObject;
        if (entity == null)
        {
            return;
        }
        CUtil.AddChild(gameObject.transform, entity.transform, true);

        // The layer is set on the whole container after the entity is attached, so the new
        // instance gets it too.
        CUtil.SetLayerRecursively(gameObject, CUtil.CameraBarrierLayer_0_31);

        // Only the first IcLightmap under the container is used, and it also receives the camera
        // passed to the constructor.
        IcLightmap lightmap = gameObject.GetComponentInChildren<IcLightmap>();
        if (lightmap != null)
        {
            this.SetLightmap(lightmap);
            lightmap.SetRenderSettings();
            lightmap.SetCameraSettings(this.camera, true);
        }

        //然后逻辑层显示包含背景时可以隐藏。
        _mHideRoot = CUtil.FindInChildren(gameObject, "renwu", true);
    }
}
