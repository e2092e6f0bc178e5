/*
 * Loads a prefab by path once, hands it to a callback, and then removes itself. The path must be
 * set before the callback, because a synchronous loader loads as soon as the callback is set. An
 * asynchronous loader waits until Start, so its callback must be set before then. A guard flag
 * keeps a second trigger from loading again.
 */
using UnityEngine;

/// <summary>
/// 资源加载组件：加载 SetAssetPath 给出的资源，完成后回调并移除自身。
/// loadAsync 为真时在下一帧（Start）加载，否则设置回调时立即加载。
/// </summary>
public class IcLoader : MonoBehaviour
{
	public delegate void LoadedCB(Object asset);

	public bool loadAsync = true;

	string m_assetPath = string.Empty;
	LoadedCB m_loadedCB;
	/// <summary>
	/// Set as soon as Load starts, so only the first of SetLoadedCallback and Start does any work.
	/// </summary>
	bool m_bDone = false;

	public void SetAssetPath(string path)
	{
		m_assetPath = path;
	}

	public void SetLoadedCallback(LoadedCB cb)
	{
		m_loadedCB = cb;
		if (!loadAsync)
		{
			Load();
		}
	}

	void Start()
	{
		Load();
	}

	void Load()
	{
		if (m_bDone)
		{
			return;
		}
		m_bDone = true;
		Object asset = null;
		// An empty path skips the lookup and its warning, and the callback receives null.
		if (!string.IsNullOrEmpty(m_assetPath))
		{
			asset = CGameWorld.GetResources().GetPrefab(m_assetPath);
			if (asset == null)
			{
				IcLog.LogWarning(string.Format("load {0} failed.", m_assetPath));
			}
		}
		if (m_loadedCB != null)
		{
			m_loadedCB(asset);
		}
		// Only this component is removed; its GameObject and the loaded asset stay.
		Destroy(this);
	}
}
