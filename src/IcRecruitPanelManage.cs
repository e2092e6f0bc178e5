/*
 * Builds the recruit window. On Start it prepares a grayscale copy of the normal atlas, loads
 * every servant from the role manager, sorts them by occupation in descending order and creates
 * one IcRecruitItemUI per servant under a grid. The gray atlas is created here and destroyed again
 * when the close button is pressed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class IcRecruitPanelManage : MonoBehaviour
{
    List<IcRoleInfo> m_servantList;

    [SerializeField]
    GameObject m_servantParent;
    [SerializeField]
    GameObject m_servantPrefab;
    [SerializeField]
    GameObject m_closeButton;

    [SerializeField]
    UIAtlas normalAtlas;
    UIAtlas grayAtlas;

    void Start()
    {
        Cache();
        m_servantList = CGameWorld.GetRoleManager().GetAllServantTP();

        // orderby is a stable sort, so servants with the same occupation keep the order in which
        // the role manager returned them.
        var sortList = from role in m_servantList
                       orderby (role.GetAttr((int)RoleAttributeDefine.ROLE_ATTR_OCCUPATION)) descending
                       select role;
        m_servantList = sortList.ToList<IcRoleInfo>();
        UpdateServantData();

        InitButton();
    }

    public void UpdateServantData()
    {
        if (m_servantList == null)
            return;
        if (m_servantParent == null || m_servantPrefab == null)
        {
            return;
        }
        // The old items are removed before rebuilding, so calling this again gives one item per
        // servant instead of duplicates; the grid is then repositioned to lay out the new
        // children.
        CUtil.DeleteAllChildren(m_servantParent);
        for (int i = 0; i < m_servantList.Count; i++)
        {
            GameObject servantItem = CUtil.AddChild(m_servantParent, m_servantPrefab);
            servantItem.name = m_servantList[i].GetName();
            IcRecruitItemUI item = servantItem.GetComponent<IcRecruitItemUI>();
            if (item != null)
            {
                item.InitData(m_servantList[i], grayAtlas);
            }
        }

        UIGrid grid = m_servantParent.GetComponent<UIGrid>();
        if(grid != null)
        {
            grid.Reposition();
        }
    }

    void InitButton()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }
    }




    /// <summary>
    /// Destroys the cloned gray atlas, then removes this window by its GameObject name and shows
    /// the map window again.
    /// </summary>
    void TriggerCloseButton(GameObject go)
    {
        if (grayAtlas != null)
            CUtil.Destroy(grayAtlas.gameObject);

        IcCommonUIManager.Instance.DeleteWindow(name);
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(),true);
    }

    void Cache()
    {
        if(normalAtlas != null)
        {
            UpdateGrayAtlas();
        }
    }

    /// <summary>
    /// Built only once: clones the normal atlas and gives the clone a new material that uses the
    /// gray shader with the normal material's properties. If the shader is missing, grayAtlas stays
    /// null and the items receive null.
    /// </summary>
    void UpdateGrayAtlas()
    {
        if(grayAtlas == null)
        {
            Shader shader = Shader.Find("Unlit/Transparent Colored (Gray)");
            if (shader != null)
            {
                Material mat = new Material(shader);
                mat.CopyPropertiesFromMaterial(normalAtlas.spriteMaterial);
                mat.shader = shader;
                grayAtlas = Instantiate(normalAtlas) as UIAtlas;
                grayAtlas.spriteMaterial = mat;
            }
            else
            {
                IcLog.LogError("Custom/Transparent Colored (Gray) shader not found!");
            }
        }
    }
}
