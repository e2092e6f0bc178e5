/*
 * Builds a one-line award label under the UI manager's root, fills it with an award's name and
 * count, and after a timed wait destroys or hides it. Callers create the label with
 * CreateInstance, then call SetAward, then call PlayAnimation.
 */
using System.Collections;
using UnityEngine;

public class IcGetSingerAward : MonoBehaviour
{
	[SerializeField]
	UILabel m_text;

	public static IcGetSingerAward CreateInstance()
	{
		IcUIManager ui = CGameWorld.GetUIManager();
		if (ui == null)
		{
			// There is no UI manager to parent the label to, so callers get null and must check
			// for it.
			return null;
		}
		GameObject go = new GameObject("getsingeraward");
		CUtil.AddChild(ui.transform, go.transform, false);
		IcGetSingerAward award = go.AddComponent<IcGetSingerAward>();
		award.m_text = go.AddComponent<UILabel>();
		return award;
	}

	//awardType 为 EAwardType；物品时 value 为负的物品编号
	public void SetAward(int index, int value, int num)
	{
		string name;
		// A negative value holds an item id: -1203 looks up item 1203 and shows its QualityName,
		// or "1203" if no such item is found. Zero and above build the language key, for example
		// "AwardType_3".
		if (value < 0)
		{
			CIsItem item = CGameWorld.GetItemManager().Search(-value);
			name = item != null ? item.QualityName : (-value).ToString();
		}
		else
		{
			name = Language.Get(string.Format("AwardType_{0}", value));
		}
		if (m_text != null)
		{
			m_text.text = string.Format("{0} X{1}", name, num);
		}
	}

	public void PlayAnimation(float fadeIn, float stay, float move, float fadeOut, bool autoDestroy = true)
	{
		// The four durations are only summed into one wait, for example 0.2 + 1 + 0.5 + 0.3 gives
		// 2 seconds before the label is removed.
		StartCoroutine(Play(fadeIn + stay + move + fadeOut, autoDestroy));
	}

	IEnumerator Play(float time, bool autoDestroy)
	{
		yield return new WaitForSeconds(time);
		if (autoDestroy)
		{
			Destroy(gameObject);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
