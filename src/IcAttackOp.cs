/*
 * Drives repeated ordinary attacks by the fight role while the attack button is held, or for a
 * short window after a tap. OnEnable resets all flags and starts the LoopAtkSkill coroutine, and
 * OnDisable stops it by the same name. OnPressButton sets the held flag and restarts ResetState,
 * which clears the tap flag after 0.3 s. The loop waits for a living role and for either flag,
 * then uses the skills in three ordinary slots in turn. After each use it waits for the current
 * animation's time span. OnReleaseButton and OnDestroy clear the matching flag on the game
 * handler.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class IcAttackOp:MonoBehaviour
{
    /// <summary>
    /// Length in seconds of the tap window that m_bAttackButtonDownState stays true after a press.
    /// </summary>
    private const float AttackButtonDownStateTime = 0.3f;

    private int m_iActiveSkillId = 0;
    private int m_nowIndex = 0;

    private bool m_bAttackButtonPressed = false;     // 按下了攻击的按键（1）
    private bool m_bAttackButtonDownState = false;   // 点击状态（2）
    private IcRole m_fightRoleForCompare = null;

    // Use this for initialization
    void Start () {
	}
    void OnDestroy()
    {
        // Clears the handler's flag and sets the role's joystick state to -1, so neither is left
        // marked as pressed after this component is gone.
        CGameWorld.GetGameHandler().m_bAttackButtonPressed = false;
        IcRole role = CGameWorld.FightRole();
        if (role != null)
        {
            role.m_joystickState = -1;
        }
    } 

    void OnEnable()
    {
        InitData();
        // Started by name so that StopCoroutine("LoopAtkSkill") in OnDisable can find and stop it.
        StartCoroutine("LoopAtkSkill");
    }

    void OnDisable()
    {
        StopCoroutine("LoopAtkSkill");
    }

    public void OnPressButton()
    {
        m_bAttackButtonPressed = true;

        // Stopping first lets repeated taps extend the window instead of letting an older timer
        // clear it early: taps at 0 s and 0.2 s keep the flag true until 0.5 s.
        StopCoroutine("ResetState");
        m_bAttackButtonDownState = true;
        StartCoroutine("ResetState");
    }

    private IEnumerator ResetState()
    {
        yield return new WaitForSeconds(AttackButtonDownStateTime);
        m_bAttackButtonDownState = false;
    }

    private IEnumerator LoopAtkSkill()
    {
        while (true)
        {
            // FightRole() is read again on each check, and the loop polls once per frame until the
            // role exists, is alive and is not marked dead by the server.
            while (!CGameWorld.FightRole().IsExist() || !CGameWorld.FightRole().IsAlive() || CGameWorld.FightRole().m_bServerDead)
            {
                yield return null;
            }

            while (!m_bAttackButtonPressed && !m_bAttackButtonDownState)
            {
                yield return null;
            }

            // m_nowIndex always stays in 0..2, so the slots are tried in the order 0, 1, 2, 0, and
            // so on.
            int skillId = CGameWorld.FightRole().GetOrdinarySkill(m_nowIndex);
            // An empty slot moves on to the next one on the next frame. If all three slots are
            // empty, the loop keeps cycling through them one per frame.
            if (skillId == 0)
            {
                m_nowIndex++;
                if (m_nowIndex >= 3)
                {
                    m_nowIndex = 0;
                }
                yield return null;
                continue;
            }

            // A result of 2 retries the same slot on the next frame without moving on. A result of
            // 0, or any other value, waits for the animation and then moves to the next slot.
            int rt = CGameWorld.FightRole().UseSkill(skillId);

            if (rt == 0)
            {
                float time = GetWaitTime();
                yield return new WaitForSeconds(time);
                m_nowIndex += 1;
                if (m_nowIndex >= 3)
                {
                    m_nowIndex = 0;
                }
            }
            else if (rt == 2)
            {
                yield return null;
                continue;
            }
            else
            {
                float time = GetWaitTime();
                yield return new WaitForSeconds(time);
                m_nowIndex += 1;
                if (m_nowIndex >= 3)
                {
                    m_nowIndex = 0;
                }
            }
        }
    }
    /// <summary>
    /// Returns the time span of the role's current animator state minus 0.05 s, so 0.6 s gives 0.55
    /// s before the next use is attempted.
    /// </summary>
    private float GetWaitTime()
    {
        eAnimatorState state = CGameWorld.FightRole().GetState();
        float time = CGameWorld.FightRole().GetTimeSpan(state);
        time -= 0.05f;
        return time;
    }

    /// <summary>
    /// Waits the given time, then waits until the button is held or tapped, then moves to the next
    /// ordinary slot with the same 0..2 wrap.
    /// </summary>
    private IEnumerator WaitAfterUseKill(float time)
    {
        yield return new WaitForSeconds(time);
        while (!m_bAttackButtonPressed && !m_bAttackButtonDownState)
        {
            yield return null;
        }
        m_nowIndex++;
        if (m_nowIndex >= 3)
        {
            m_nowIndex = 0;
        }
    }

    public void OnReleaseButton()
    {
        m_bAttackButtonPressed = false;
        CGameWorld.GetGameHandler().m_bAttackButtonPressed = false;
    }

    /// <summary>
    /// Works only when the game is not online, and uses active skill slot 1. TriggerSkill2 uses
    /// slot 0 and TriggerSkill3 uses slot 2.
    /// </summary>
    private void TriggerSkill1()
    {
        if (!CGameWorld.IsGameOnline())
        {
            m_iActiveSkillId = CGameWorld.FightRole().GetActiveSkill(1);
            if (m_iActiveSkillId > 0)
            {
                CGameWorld.FightRole().UseSkill(m_iActiveSkillId);
            }
        }
    }

    private void TriggerSkill2()
    {
        if (!CGameWorld.IsGameOnline())
        {
            m_iActiveSkillId = CGameWorld.FightRole().GetActiveSkill(0);
            if (m_iActiveSkillId > 0)
            {
                CGameWorld.FightRole().UseSkill(m_iActiveSkillId);
            }
        }
    }

    private void TriggerSkill3()
    {
        if (!CGameWorld.IsGameOnline())
        {
            m_iActiveSkillId = CGameWorld.FightRole().GetActiveSkill(2);
            if (m_iActiveSkillId > 0)
            {
                CGameWorld.FightRole().UseSkill(m_iActiveSkillId);
            }
        }
    }

    /// <summary>
    /// Resets the local flags and the handler's pressed flag together, so a press held before a
    /// disable is not carried into the new loop.
    /// </summary>
    private void InitData()
    {
        m_iActiveSkillId = 0;
        m_nowIndex = 0;
        m_bAttackButtonPressed = false;
        m_bAttackButtonDownState = false;
        CGameWorld.GetGameHandler().m_bAttackButtonPressed = false;
    }
}
