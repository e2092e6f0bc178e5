/*
 * Shows an item set as four piece slots in a 2x2 grid, drawn grey by default. Pieces are lit in
 * normal colours: either the given item alone, or the pieces the given role actually wears. Three
 * set-bonus lines are shown below, with as many turned blue as the worn piece count activates. On
 * enable, grey atlases are built by cloning the two normal atlases with a grey shader material,
 * and they are destroyed with the component. Without both normal atlases assigned, every atlas
 * swap is skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcTaoZhuangItemUI : MonoBehaviour
{
    [SerializeField]
    GameObject m_templateSlot;
    [SerializeField]
    GameObject m_items;
    [SerializeField]
    UILabel m_taozhuangName;
    [SerializeField]
    UILabel[] m_taozhuangPro = new UILabel[3];

    [SerializeField]
    UIAtlas normalItemAtlas;

    [SerializeField]
    UIAtlas normalShareAtlas;

    /// <summary>
    /// Runtime clones made by UpdateGrayAtlas and owned by this component; OnDestroy destroys them.
    /// </summary>
    UIAtlas grayItemAtlas;
    UIAtlas grayShareAtlas;

    /// <summary>
    /// Runs on every enable, but the grey atlases are only built while they are still null.
    /// </summary>
    private void OnEnable()
    {
        Cache();
    }

    string TaoZhuangName
    {
        set
        {
            if (null != m_taozhuangName)
            {
                m_taozhuangName.text = value;
            }
        }
    }

    public void UpdateTaoZhuang(CIsItem pItem, IcRole role = null)
    {
        if (null == pItem)
            return;
        CUtil.DeleteAllChildren(m_items);
        // Holds one list of items per piece. The loops index lists 0 to 3, so four piece lists are
        // expected, and the first item of each list is shown as that piece's placeholder.
        List<List<CIsItem>> pTaoZhuang = CGameWorld.GetItemManager().GetTaoZhuangItem((short)(pItem.m_pTaoZhuang.m_iId));
        IcSlot[] icSlots = new IcSlot[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject go = CUtil.AddChild(m_items, m_templateSlot);
            if (null != go)
            {
                // Places the slots on a grid: i=0 at (-70,100), 1 at (70,100), 2 at (-70,5), 3 at
                // (70,5).
                go.transform.localPosition = new Vector3(-70 + i % 2 * 140, 100 - i / 2 * 95, 0);
                IcSlot icslot = go.GetComponent<IcSlot>();
                if (null != icslot)
                {
                    if (pTaoZhuang[i].Count > 0)
                    {
                        icslot.ServedObj = pTaoZhuang[i][0];
                    }
                    SetGrayAtlas(go);
                    icslot.ShowEffect = false;
                    icSlots[i] = icslot;
                }
            }
        }
        // Without a role, only the given item is lit, in the slot given by its own set index.
        if (null == role)
        {
            int index = pItem.GetTaoZhuangIndex();
            icSlots[index].ServedObj = pItem;
            icSlots[index].ShowEffect = true;
            SetNormalAtlas(icSlots[index].gameObject);
        }
        else
        {
            CIsObject cIsObject = null;
            for (int i = 0; i < 4; i++)
            {
                if (pTaoZhuang[i].Count > 0)
                {
                    // Looks up what the role wears in the part of the piece's first item. The slot
                    // is lit when that worn item's id matches any item in the piece's list.
                    cIsObject = role.GetEquipBox().FindPetItemByPort(pTaoZhuang[i][0].m_ePart);
                    if (null == cIsObject)
                    {
                        continue;
                    }
                    for (int j = 0; j < pTaoZhuang[i].Count; j++)
                    {
                        if (cIsObject.QueryItem().m_iItemID == pTaoZhuang[i][j].m_iItemID)
                        {
                            icSlots[i].ServedObj = cIsObject.QueryItem();
                            icSlots[i].ShowEffect = true;
                            SetNormalAtlas(icSlots[i].gameObject);
                        }
                    }
                }
            }
        }

        int count = 0;
        // Each bonus line i needs i+2 pieces, so count is the worn piece total minus 1. Wearing 3
        // pieces gives 2, which lights the 2- and 3-piece lines. Without a role, count stays 0.
        if (null != role)
            count = role.GetEquipBox().UpTaoZhuang(pItem.m_pTaoZhuang) - 2 + 1;
        if (count < 0 || count > 3)   //最多3件
            count = 0;
        for (int i = 0; i < 3; i++)
        {
            if (null != m_taozhuangPro[i])
            {
                // Active lines get RGB (24,157,241); the others are mid grey.
                if (i < count)
                    m_taozhuangPro[i].color = new Color(24f / 255, 157f / 255, 241f / 255);
                else
                    m_taozhuangPro[i].color = new Color(0.5f, 0.5f, 0.5f);
            }
        }

        stTaoZhuang cur = pItem.m_pTaoZhuang;
        TaoZhuangName = cur.m_strName;
        for (int i = 0; i < 3; i++)
        {
            if (null != m_taozhuangPro[i])
            {
                // The format receives the piece count (i+2), the attribute name and the bonus
                // value.
                m_taozhuangPro[i].text = string.Format(Language.Get("FormatTaoZhuangAttr"), i + 2, CRoleDefine.GetRoleAttrString(cur.m_pInfo[i].m_iIndex), cur.m_pInfo[i].m_iValid);
            }
        }
    }

    /// <summary>
    /// Swaps each child sprite from a normal atlas to its grey clone. It does nothing unless all
    /// four atlases exist.
    /// </summary>
    void SetGrayAtlas(GameObject go)
    {
        if (null == normalItemAtlas || null == normalShareAtlas || null == grayItemAtlas || null == grayShareAtlas)
            return;
        UISprite[] uiss = go.GetComponentsInChildren<UISprite>();
        foreach (UISprite us in uiss)
        {
            if (us.atlas == normalItemAtlas)
            {
                us.atlas = grayItemAtlas;
            }
            if (us.atlas == normalShareAtlas)
            {
                us.atlas = grayShareAtlas;
            }
        }
    }

    void SetNormalAtlas(GameObject go)
    {
        if (null == normalItemAtlas || null == normalShareAtlas || null == grayItemAtlas || null == grayShareAtlas)
            return;
        UISprite[] uiss = go.GetComponentsInChildren<UISprite>();
        foreach (UISprite us in uiss)
        {
            if (us.atlas == grayItemAtlas)
            {
                us.atlas = normalItemAtlas;
            }
            if (us.atlas == grayShareAtlas)
            {
                us.atlas = normalShareAtlas;
            }
        }
    }

    void Cache()
    {
        if (null != normalItemAtlas && null != normalShareAtlas)
            UpdateGrayAtlas();
    }

    /// <summary>
    /// Each clone copies its normal atlas and gets a new material, which takes the normal
    /// material's properties and then the grey shader. The share atlas is only checked in the same
    /// pass that builds the item atlas.
    /// </summary>
    void UpdateGrayAtlas()
    {
        Shader grayShader = Shader.Find("Unlit/Transparent Colored (Gray)");
        if (null == grayItemAtlas)
        {
            if (null != grayShader)
            {
                Material material = new Material(grayShader);
                material.CopyPropertiesFromMaterial(normalItemAtlas.spriteMaterial);
                material.shader = grayShader;
                grayItemAtlas = Instantiate(normalItemAtlas) as UIAtlas;
                grayItemAtlas.spriteMaterial = material;
            }
            else
            {
                IcLog.LogError("Custom/Transparent Colored (Gray) shader not found!");
            }
            if (null == grayShareAtlas)
            {
                if (null != grayShader)
                {
                    Material material = new Material(grayShader);
                    material.CopyPropertiesFromMaterial(normalShareAtlas.spriteMaterial);
                    material.shader = grayShader;
                    grayShareAtlas = Instantiate(normalShareAtlas) as UIAtlas;
                    grayShareAtlas.spriteMaterial = material;
                }
                else
                {
                    IcLog.LogError("Custom/Transparent Colored (Gray) shader not found!");
                }
            }
        }
    }

    /// <summary>
    /// Puts every bonus line back to grey, so a later enable starts from the inactive colour.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < 3; i++)
        {
            if (null != m_taozhuangPro[i])
            {
                m_taozhuangPro[i].color = new Color(0.5f, 0.5f, 0.5f);
            }
        }
    }

    /// <summary>
    /// Destroys only the cloned atlas objects, never the serialized normal atlases.
    /// </summary>
    void OnDestroy()
    {
        if (null != grayItemAtlas)
        {
            CUtil.Destroy(grayItemAtlas.gameObject);
        }
        if (null != grayShareAtlas)
        {
            CUtil.Destroy(grayShareAtlas.gameObject);
        }
    }
}
