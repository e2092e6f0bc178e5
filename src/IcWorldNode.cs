using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the world map's tappable nodes (IcWorldLand, IcWorldLevel). A node carries its
/// CWorldNode data and the marker effects (wnEffect) put on it; the effects of all nodes are kept
/// in one static list so the world map can show, hide or clear them together.
/// </summary>
public class IcWorldNode : MonoBehaviour
{
    /// <value> 节点数据 </value>
    public CWorldNode data;
    /// <value> 节点编号 (陆地编号或关卡序号) </value>
    public int serialId = 0;
    /// <value> 是否响应点击 </value>
    public bool enable = true;

    private Dictionary<wnEffect, GameObject> mEffects = new Dictionary<wnEffect, GameObject>();

    private static List<IcWorldNode> mEffectNodes = new List<IcWorldNode>();
    private static bool mEffectHidden = false;

    public virtual void Update()
    {
    }

    public virtual void OnTap()
    {
    }

    void OnClick()
    {
        OnTap();
    }

    /// <summary>
    /// Puts the effect prefab at path on this node; one effect per type, a second add keeps the
    /// first. Returns false when the prefab cannot be loaded.
    /// </summary>
    public bool AddEffect(wnEffect type, string path)
    {
        if (mEffects.ContainsKey(type))
        {
            return true;
        }

        GameObject prefab = Resources.Load(path) as GameObject;
        if (prefab == null)
        {
            IcLog.LogWarning(string.Format("world node effect {0} not found", path));
            return false;
        }

        GameObject go = CUtil.AddChild(gameObject, prefab);
        if (go == null)
        {
            return false;
        }

        mEffects.Add(type, go);
        if (!mEffectNodes.Contains(this))
        {
            mEffectNodes.Add(this);
        }
        go.SetActive(!mEffectHidden);
        return true;
    }

    public void RemoveEffect(wnEffect type, bool destroy)
    {
        GameObject go;
        if (!mEffects.TryGetValue(type, out go))
        {
            return;
        }

        if (destroy)
        {
            mEffects.Remove(type);
            if (go != null)
            {
                CUtil.Destroy(go);
            }
            if (mEffects.Count == 0)
            {
                mEffectNodes.Remove(this);
            }
        }
        else if (go != null)
        {
            go.SetActive(false);
        }
    }

    private void ShowEffects(bool show)
    {
        foreach (GameObject go in mEffects.Values)
        {
            if (go != null)
            {
                go.SetActive(show);
            }
        }
    }

    protected virtual void OnDestroy()
    {
        mEffectNodes.Remove(this);
    }

    public static void UpdateEffectShow()
    {
        mEffectHidden = false;
        RefreshEffects();
    }

    public static void HideEffect(bool hide)
    {
        mEffectHidden = hide;
        RefreshEffects();
    }

    private static void RefreshEffects()
    {
        mEffectNodes.RemoveAll(node => node == null);
        foreach (IcWorldNode node in mEffectNodes)
        {
            node.ShowEffects(!mEffectHidden && node.gameObject.activeInHierarchy);
        }
    }

    public static void RemoveEffectByType(wnEffect type, bool destroy)
    {
        mEffectNodes.RemoveAll(node => node == null);
        foreach (IcWorldNode node in mEffectNodes.ToArray())
        {
            node.RemoveEffect(type, destroy);
        }
    }

    public static void ClearEffect()
    {
        mEffectNodes.RemoveAll(node => node == null);
        foreach (IcWorldNode node in mEffectNodes.ToArray())
        {
            foreach (wnEffect type in new List<wnEffect>(node.mEffects.Keys))
            {
                node.RemoveEffect(type, true);
            }
        }
        mEffectNodes.Clear();
    }
}
