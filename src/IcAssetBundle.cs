/*
 * Looks up per-control resource paths recorded on a prefab, keyed by the control's object name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 界面预制件上的资源记录：各控件（按名字）所用图集与字体的路径
/// </summary>
public class IcAssetBundle : MonoBehaviour
{
	public Dictionary<string, string> m_spriteAtlas = new Dictionary<string, string>();
	public Dictionary<string, string> m_labelFont = new Dictionary<string, string>();
	public Dictionary<string, PopupData> m_popupData = new Dictionary<string, PopupData>();

	public string GetSripteAtlas(UISprite sprite)
	{
		string path;
		// Unknown names give null, since TryGetValue leaves the out value at its default.
		m_spriteAtlas.TryGetValue(sprite.name, out path);
		return path;
	}

	public string GetLabelFont(UILabel label)
	{
		string path;
		m_labelFont.TryGetValue(label.name, out path);
		return path;
	}

	public PopupData GetPopupData(UIPopupList popup)
	{
		PopupData data;
		if (!m_popupData.TryGetValue(popup.name, out data))
		{
			// Popups without a record get PopupData.Default instead of null.
			data = PopupData.Default;
		}
		return data;
	}
}
