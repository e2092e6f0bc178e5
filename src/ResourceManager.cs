/*
 * Downloads an asset bundle in a coroutine after waiting for each dependency in turn, and marks
 * the resource as loading in the meantime. The URL is the configured URL head with the relative
 * path placed in its {0} slot. When the download reports an error, mainAsset is left untouched.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 资源包下载：先下依赖，再从更新地址（游戏配置的网址头）下载本包
/// </summary>
public static class ResourceManager
{
	public static IEnumerator LoadAsync(Resource res)
	{
		if (res.dependencies != null)
		{
			for (int i = 0; i < res.dependencies.Count; ++i)
			{
				yield return res.dependencies[i].Wait();
			}
		}
		res.IsLoading = true;
		CConfig config = CGameWorld.GetGameConfig().GetCurConfig();
		res.www = new WWW(string.Format(config.m_strUrlHead, res.RelativePath));
		yield return res.www;
		if (string.IsNullOrEmpty(res.www.error))
		{
			res.mainAsset = res.www.assetBundle;
		}
		res.IsLoading = false;
	}
}
