using UnityEngine;

/// <summary>
/// Plain data describing one effect: which asset to play, its scale and where on the actor.
/// </summary>
public class IcEffectParam
{
    // id
    public int m_iId;               

    // 类型
    public eEffectAssetType m_eAssetType;

    // 缩放
    public float	m_scale;

    // 路径
    public string m_assetPath;

    // 持续时间
    public float	m_duration = 0f;

    // 播放节点
    public eActorNode m_node;
}
