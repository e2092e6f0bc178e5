/*
 * Carries one asset load request: its path, load status, resulting asset objects and a callback
 * that receives the request itself.
 */
using UnityEngine;

public class IcAssetRequest {
    public delegate void OnRequestFinish(IcAssetRequest assetRequest);
    // 加载完成事件
    public OnRequestFinish onRequestFinish;
    // 资源相对路径
    public string relativePath;
    // asset加载状态
    public AssetStatus status;
    // Asset对象
    public IcAsset asset;
    // Asset内部使用的对象
    public IcAsset assetInternal;
}
