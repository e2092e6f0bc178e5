/*
 * Counts consecutive hits and shows the running total as pooled screen text. The text is scaled up
 * on each new hit. When the count reaches a threshold that has a combo entry, a combo effect is
 * attached to the text. Update must be called regularly: once 3 seconds pass with no hit, Reset
 * clears the count and removes the text.
 */
using UnityEngine;
using System.Text;

public class IcHitCounter
{
    int m_hit;
    float m_resetTime;
    /// <summary>
    /// This is the time window, in seconds, after the last hit before the count resets.
    /// </summary>
    float m_interval = 3f;
    IcScreenText screenText;
    Transform scTextTrans;
    GameObject m_hitEffect;
    /// <summary>
    /// The builder is reused for each content update. Setting Length to 0 clears it without a new
    /// allocation.
    /// </summary>
    System.Text.StringBuilder sb = new System.Text.StringBuilder(12);
    /// <summary>
    /// Only positive counts are taken, and only while the ScreenText pool exists. Every call pushes
    /// the reset time forward and adds to the total.
    /// </summary>
    public void Increase(int num)
    {
        if (num > 0 && PathologicalGames.PoolManager.Pools.ContainsKey("ScreenText"))
        {
            m_resetTime = Time.time + m_interval;
            m_hit += num;
            // If the previous text was despawned from the pool, a new one is created with the
            // current total. Otherwise the existing text's content is rewritten.
            if (screenText == null || !PathologicalGames.PoolManager.Pools["ScreenText"].IsSpawned(scTextTrans))
            {
                screenText = IcCommonUIManager.Instance.AddScreenText(eScreenText.Continus, m_hit, UIWidget.Pivot.Center, 0.75f, 0.70F);
                if (screenText != null)
                {
                    scTextTrans = screenText.transform;
                    screenText.TweenScale(1, 1.5f, 0.1f);
                }
            }
            else
            {
                sb.Length = 0;
                sb.Append(1).Append("_0_-25_").Append(m_hit);
                screenText.content = sb.ToString();
                screenText.TweenScale(1, 1.5f, 0.1f);
            }
            IcEffectManager em = CGameWorld.GetEffectManager();
            stComboHitEffect combo;
            // The effect from the previous combo is destroyed before the new one is attached as a
            // child of the text.
            if (em != null && m_hit >= em.ComboEffectThreshold && scTextTrans != null && em.GetComboEffect(m_hit, out combo))
            {
                CUtil.Destroy(m_hitEffect);
                IcEffectParam effectParam = em.GetEffectParam(combo.effectId);
                if (effectParam != null)
                {
                    string prefabpath = effectParam.m_assetPath;
                    // The last seven characters of the asset path are dropped before the prefab is
                    // loaded.
                    prefabpath = prefabpath.Remove(prefabpath.Length - 7);
                    Object effectObj = CGameWorld.GetResources().GetPrefab(prefabpath);
                    if (effectObj != null)
                    {
                        m_hitEffect = CUtil.AddChild(scTextTrans.gameObject, effectObj);
                        CUtil.SetLayerRecursively(m_hitEffect, CUtil.UILayer_0_31); //这里必须设置 不然看不到
                    }
                }
            }
        }
    }
    public int GetHitCount()
    {
        return m_hit;
    }
    /// <summary>
    /// The counter resets only when hits exist and the reset time has passed.
    /// </summary>
    public void Update()
    {
        if (m_hit != 0 && m_resetTime < Time.time)
        {
            this.Reset();
        }
    }
    /// <summary>
    /// Clears the count and the text references, so the next Increase creates fresh text.
    /// </summary>
    public void Reset()
    {
        m_hit = 0;
        IcCommonUIManager.Instance.RemoveScreenText(screenText);
        screenText = null;
        scTextTrans = null;
    }
}
