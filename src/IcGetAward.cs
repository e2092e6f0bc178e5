/*
 * Shows a popup of up to four reward icons with name labels, slides it vertically and then
 * destroys it. CreateInstance removes any previous popup, loads the prefab under the common UI
 * manager and clears it. Awake clones the template slot into a two-by-two grid. SetAward fills one
 * slot from a type code and count, and PlayAnimation runs the slide, whose end destroys the
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcGetAward : MonoBehaviour {
    /// <summary>
    /// The popup made by the last CreateInstance; a new call stops and destroys it first, so only
    /// one is tracked.
    /// </summary>
    public static IcGetAward current;
    private const int MAX_ICON_COUNT = 4;

    [SerializeField]
    private GameObject m_slotRoot;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    UILabel[] m_names = new UILabel[MAX_ICON_COUNT];
    private IcSlot[] m_slots = new IcSlot[MAX_ICON_COUNT];

    private void Awake()
    {
        if (m_templateSlot != null && m_slotRoot != null)
        {
            for (int i = 0; i < MAX_ICON_COUNT; ++i)
            {
                GameObject slot = CUtil.AddChild(m_slotRoot, m_templateSlot);
                if ( null != slot )
                {
                    // Odd indices go in the right column and indices 2 and 3 in the lower row:
                    // index 3 lands at (98, -16.2), index 0 at (-127, 43.5).
                    float x = i % 2 == 1 ? 98 : -127;
                    float y = i / 2 == 1 ? -16.2f : 43.5f;
                    slot.transform.localPosition = new Vector3(x, y, 0);
                    m_slots[i] = slot.GetComponent<IcSlot>();
                    if (m_slots[i] != null)
                    {
                        m_slots[i].ShowNum(false);
                    }
                }
            }
        }
    }

    public static IcGetAward CreateInstance()
    {
        if (current != null)
        {
            current.StopAllCoroutines();
            CUtil.Destroy(current.gameObject);
        }

        Object entity = Resources.Load("ui/control/GetAwardPrefab");
        if (entity == null)
        {
            return null;
        }

        GameObject go = CUtil.AddChild(IcCommonUIManager.Instance.gameObject, entity);
        if (go == null)
        {
            return null;
        }

        go.name = "GetAwardInst";

        current = go.GetComponentInChildren<IcGetAward>();
        if (current != null)
        {
            current.Clear();
        }

        return current;
    }

    public void Clear()
    {
        for (int i = 0; i < MAX_ICON_COUNT; ++i)
        {
            // Type 0 with count 0 falls into the hidden case of SetAward, so every slot starts
            // hidden.
            SetAward(i, 0, 0);
        }
    }

    public void SetAward(int index, int type, int count)
    {
        if (index < 0 || index >= MAX_ICON_COUNT)
        {
            IcLog.LogError(string.Format("IcGetAward SetAward error: index = {0} is invalid.", index));
            return;
        }

        if (m_slots[index] == null  || m_names[index] == null )
        {
            IcLog.LogError(string.Format("IcGetAward SetAward error: index = {0} has no icon or name label.", index));
            return;
        }
		
		m_slots[index].gameObject.SetActive( true );
        m_slots[index].SetScale(0.625f);
        m_slots[index].Name = string.Empty;
        m_slots[index].Num = 0;
        m_names[index].gameObject.SetActive(true);

        if (type < 0) //道具
        {
            // A negative type is an item id: -1005 looks up item 1005.
            CIsItem item = CGameWorld.GetItemManager().Search(-type);
            if (item != null)
            {
                m_slots[index].ServedObj = item;
                m_slots[index].Num = count;

                string itemName = CItemDefine.GetColorFormatByQuality(item.m_eQLvl, string.Format("{0}", item.Name));
                // Name and count are joined with a literal backslash followed by n, not a newline
                // character.
                itemName = string.Format("{0}\\nx {1}", itemName, count);
                m_names[index].text = itemName;
            }
            else
            {
                IcLog.LogError(string.Format("IcGetAward SetAward error: itemId = {0} not found.", type));
				m_slots[index].gameObject.SetActive( false );
                m_names[index].gameObject.SetActive(false);
				return;
            }

			return;
        }

        EAwardType awardType = (EAwardType)type;
        // Only type codes 1 to 16 with a nonzero count are shown; anything else hides the slot and
        // its label.
        if (count == 0 || (int)awardType >= 17 || (int)awardType <= 0)
        {
			m_slots[index].gameObject.SetActive( false );
            m_names[index].gameObject.SetActive(false);
			return;
        }

        if (awardType == EAwardType.eAward_Hero && count > 0)
        {
            // For a hero award, count is used as the lookup key passed to FindCreatureTP, not as a
            // quantity.
            IcRoleInfo role = CGameWorld.GetRoleManager().FindCreatureTP(count);
            if (role != null)
            {
                m_slots[index].ServedObj = role;
                m_slots[index].ShowEffect = true;
                m_slots[index].SetScale(0.5f);
                m_names[index].text = role.QualityName;
            }
        }
        else
        {
            m_slots[index].SetAwardSlot(awardType, count, false);
            string name = IcSlot.GetAwardName(awardType);
            name = string.Format("{0}\\nx {1}", name, count);
            m_names[index].text = name;
        }
    }

    // min 动画初始位置
    // max 动画终止位置
    // delayTime 动画位置停顿时间
    // shiftTime 动画位移时间，总时间为 shiftTime*2 + delayTime
    public void PlayAnimation(float min, float max, float delayTime, float shiftTime)
    {
        StartCoroutine(AnimCoroutine(min, max, delayTime, shiftTime));
    }

    private IEnumerator AnimCoroutine(float min, float max, float delayTime, float shiftTime)
    {
        // Fractions map onto a 640-unit span centered at 0: 0 gives -320, 0.5 gives 0 and 1 gives
        // 320.
        float minY = (640.0f * min - 320.0f);
        float maxY = (640.0f * max - 320.0f);
        Transform trans = transform;

        trans.localPosition = new Vector3(0, minY, -490);
        float acTime = 0;
        while (acTime < shiftTime)
        {
            // A destroyed object compares equal to null in Unity, so the coroutine stops once the
            // popup is gone.
            if (trans == null)
            {
                yield break;
            }

            float Y = Mathf.Lerp(min, 0.5f, acTime / shiftTime);

            Y = 640.0f * Y;
            trans.localPosition = new Vector3(0, Y - 320.0f, -490);

            acTime += Time.deltaTime;
            yield return null;
        }

        if (trans == null)
        {
            yield break;
        }

        // The last frame of the loop may stop short of the center, so the position snaps to it
        // before the pause.
        trans.localPosition = new Vector3(0, 0, -490);

        yield return new WaitForSeconds(delayTime);

        acTime = 0;
        while (acTime < shiftTime)
        {
            if (trans == null)
            {
                yield break;
            }

            float Y = Mathf.Lerp(0.5f, max, acTime / shiftTime);

            Y = 640.0f * Y;
            trans.localPosition = new Vector3(0, Y - 320.0f, -490);

            acTime += Time.deltaTime;
            yield return null;
        }

        // The total run is about shiftTime twice plus delayTime, all measured in scaled time.
        CUtil.Destroy(gameObject);
    }
}
