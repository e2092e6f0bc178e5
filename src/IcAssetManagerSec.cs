/*
 * Loads prefabs by relative path through the game's resources and caches one request per path
 * until PurgeAsset clears them all. Load fills a request synchronously, marks it Loaded or Failed
 * and stores it; GetAsset returns the object only for a cached Loaded request. LoadAsync waits on
 * each dependency in order before loading the asset itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 资源管理：按相对路径加载并缓存资源（经由 IcResources），切换地图时清掉缓存
/// </summary>
public class IcAssetManagerSec
{
	Dictionary<string, IcAssetRequest> m_oRequest = new Dictionary<string, IcAssetRequest>();

	public Object GetAsset(string relativePath)
	{
		IcAssetRequest request;
		if (m_oRequest.TryGetValue(relativePath, out request) && request.status == AssetStatus.Loaded)
		{
			return request.asset.asset;
		}
		return null;
	}

	public IcAssetRequest Load(string relativePath)
	{
		IcAssetRequest request;
		if (m_oRequest.TryGetValue(relativePath, out request))
		{
			// Failed requests are cached too, so a path stays failed until a purge.
			return request;
		}
		request = new IcAssetRequest();
		request.relativePath = relativePath;
		Object obj = CGameWorld.GetResources().GetPrefab(relativePath);
		request.asset = new IcAsset(relativePath, obj);
		request.assetInternal = request.asset;
		request.status = obj != null ? AssetStatus.Loaded : AssetStatus.Failed;
		m_oRequest[relativePath] = request;
		if (request.onRequestFinish != null)
		{
			request.onRequestFinish(request);
		}
		return request;
	}

	public void PurgeAsset()
	{
		m_oRequest.Clear();
	}

	//按步加载（先依赖后自身）
	public static IEnumerator LoadAsync(IcAssetSec sec)
	{
		if (sec.dependencies != null)
		{
			for (int i = 0; i < sec.dependencies.Count; ++i)
			{
				yield return sec.dependencies[i].Wait();
			}
		}
		sec.mainAsset = CGameWorld.GetResources().GetPrefab(sec.relativePath);
		sec.isDone = true;
		yield return null;
	}
}
