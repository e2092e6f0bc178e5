/*
 * Drives one role's movement, presentation and life cycle on the client. LoopServerWalk meters
 * server move messages along a path, and the position, node and transform getters feed the damage
 * text, shadow, trail and projectile helpers. Death runs through OnPreDead and OnDead, revival
 * through OnResurrectNew or Resurrect, and both paths reset the same death flags and attributes.
 * UseSkill either runs a skill locally, offline or in a client dungeon, or hands it to the fight
 * manager online. DamageOnUseSkill applies a buff's damage through the shield attribute before
 * health.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class IcRole : CBaseCreature
{
	/// <summary>
	/// Sends at most one server move per ready tick. It has two modes: a one-shot direct send of
	/// m_moveDestServerX/Y, or stepping further along m_serverPath.
	/// </summary>
	private void LoopServerWalk()
	{
		bool joystickMoving = IcJoystick.instance.direction != Vector2.zero;
		if (m_serverWalkRegulator == null || !m_serverWalkRegulator.IsReady())
		{
			return;
		}
		if (m_bServerMoveSendDirectly)
		{
			m_bServerMoveSendDirectly = false;
			// Skips the send when CheckRoundIn finds the new destination within range 2 of the
			// last one sent, so small changes do not flood the server.
			if (!CUtil.CheckRoundIn(m_lastSendMoveDestServerX, m_lastSendMoveDestServerY, m_moveDestServerX, m_moveDestServerY, 2))
			{
				SendServerMoveTo((short)m_moveDestServerX, (short)m_moveDestServerY);
			}
		}
		else
		{
			// A walk needs at least two path points and an index before the last point; otherwise
			// the tick does nothing.
			if (!m_bServerMove || m_serverPath == null || m_serverPath.Count < 2 || m_serverPathIdx >= m_serverPath.Count - 1)
			{
				return;
			}
			int serverPositionX = m_serverPositionX;
			int serverPositionZ = m_serverPositionZ;
			int count = m_serverPath.Count;
			Vector2 pathPoint = m_serverPath[count - 1];
			// Range 0 means the server position must equal the final point; once there, the walk
			// ends without sending.
			if (CUtil.CheckRoundIn(serverPositionX, serverPositionZ, (int)pathPoint.x, (int)pathPoint.y, 0))
			{
				m_bServerMove = false;
				return;
			}
			// The step count comes from attribute 17, in hundredths of a path point, and the
			// remainder carries over to later ticks. Example: attribute 250 with accumulator 30
			// gives total 280, 2 steps and 80 carried over.
			int stepAttr = GetValidAttr(17);
			int stepTotal = stepAttr + m_serverWalkStepDiffAccum;
			int steps = stepTotal / 100;
			m_serverWalkStepDiffAccum = stepTotal % 100;
			// Steps are clamped to 1..10, so a slow role still advances and a fast one cannot skip
			// far. Any surplus above 10 steps is dropped, because only total % 100 is kept.
			if (steps > 10)
			{
				steps = 10;
			}
			if (steps < 1)
			{
				steps = 1;
			}
			m_serverPathIdx += steps;
			// Overshooting the path lands on its last point and ends the walk, but that last point
			// is still sent below.
			if (m_serverPathIdx >= count)
			{
				m_serverPathIdx = count - 1;
				m_bServerMove = false;
			}
			pathPoint = m_serverPath[m_serverPathIdx];
			SendServerMoveTo((short)pathPoint.x, (short)pathPoint.y);
		}
	}

	public bool ShouldRoll()
	{
		return m_bRoll;
	}

	public void SetRoll(bool bRoll)
	{
		m_bRoll = bRoll;
	}

	/// <summary>
	/// 0.64 is 0.8 squared, so both branches accept a distance of up to 0.8. The default measures
	/// on the XZ plane only; with ignoreY false the full 3D distance is used.
	/// </summary>
	public bool TargetReached(Vector3 target, bool ignoreY = true)
	{
		if (ignoreY)
		{
			if (IcMathUtil.SqrMagnitudeXZ(target, GetPosition()) > 0.64f)
			{
				return false;
			}
		}
		else if (Vector3.Distance(target, GetPosition()) > 0.8f)
		{
			return false;
		}
		return true;
	}

	public void StopRushMove()
	{
		// Without a move controller nothing is stopped, not even the server move.
		if ((bool)moveController)
		{
			moveController.StopLockRotationMove();
			StopServerMove(GetPosition());
		}
	}

	/// <summary>
	/// Returns the flag that OnTargetReached sets.
	/// </summary>
	public bool TargetReached()
	{
		return m_bTargetReached;
	}

	public void OnTargetReached()
	{
		m_bTargetReached = true;
	}

	/// <summary>
	/// A clip is assigned and played only when the object has no AudioSource yet. Once one exists,
	/// later calls do nothing.
	/// </summary>
	private void PlaySound(AudioClip clip)
	{
		if (m_gameObject == null)
		{
			return;
		}
		if (!m_gameObject.audio)
		{
			m_gameObject.AddComponent<AudioSource>();
			m_gameObject.audio.clip = clip;
			m_gameObject.audio.Play();
		}
	}

	/// <summary>
	/// Falls back to the role's root object when there is no actor or the actor lacks that node.
	/// The result is null only when m_gameObject is also null.
	/// </summary>
	public GameObject GetNode(eActorNode eNode)
	{
		GameObject node = null;
		if ((bool)m_actor)
		{
			node = m_actor.GetNode(eNode);
		}
		if (node == null)
		{
			node = m_gameObject;
		}
		return node;
	}

	public Vector3 GetNodePosition(eActorNode eNode)
	{
		GameObject node = GetNode(eNode);
		if (node != null)
		{
			return node.transform.position;
		}
		return GetPosition();
	}

	/// <summary>
	/// Unlike GetNode, this falls back to the actor's center node and never to the root. The result
	/// is null when there is no actor or neither node exists.
	/// </summary>
	public Transform GetNodeTransform(eActorNode eNode)
	{
		Transform transform = null;
		if ((bool)m_actor)
		{
			transform = m_actor.GetNodeTrans(eNode);
			if (transform == null && eNode != eActorNode.center)
			{
				transform = m_actor.GetNodeTrans(eActorNode.center);
			}
		}
		return transform;
	}

	/// <summary>
	/// Defaults to 2 units. A CharacterController anywhere in the children takes priority over a
	/// CapsuleCollider.
	/// </summary>
	public float GetHeight()
	{
		float result = 2f;
		if (m_gameObject != null)
		{
			CharacterController controller = m_gameObject.GetComponentInChildren<CharacterController>();
			if (controller != null)
			{
				result = controller.height;
			}
			else
			{
				CapsuleCollider capsule = m_gameObject.GetComponentInChildren<CapsuleCollider>();
				if (capsule != null)
				{
					result = capsule.height;
				}
			}
		}
		return result;
	}

	private void AddBlobShadow()
	{
	}

	/// <summary>
	/// Spawns a pooled damage label under the scene's damage root. It returns null when the role is
	/// dead, the "Damage" pool is missing, or the prefab or root cannot be found.
	/// </summary>
	public IcDamageText AddDamageText(eDamageType type, int damage)
	{
		if (!IsAlive())
		{
			return null;
		}
		if (!PathologicalGames.PoolManager.Pools.ContainsKey("Damage"))
		{
			return null;
		}
		GameObject prefab = CGameWorld.GetResources().GetPrefab("effects/common/damagePrefab") as GameObject;
		if (prefab != null && m_gameObject != null)
		{
			Transform transform = PathologicalGames.PoolManager.Pools["Damage"].Spawn(prefab.transform);
			Transform damageRoot = CGameWorld.GetSceneManager().GetDamageRoot();
			if (transform != null && damageRoot != null)
			{
				CUtil.AddChild(damageRoot, transform);
				IcDamageText component = transform.GetComponent<IcDamageText>();
				if (component != null)
				{
					component.target = GetNode(eActorNode.center);
					component.pivot = UIWidget.Pivot.Bottom;
					GameObject node = GetNode(eActorNode.damage);
					// When a separate damage node exists, only its height above the role is used,
					// so the label tracks the center horizontally. Otherwise the label sits at 0.6
					// of the role height.
					if (node != m_gameObject)
					{
						Vector3 targetOffset = node.transform.position - GetPosition();
						targetOffset.x = 0f;
						targetOffset.z = 0f;
						component.targetOffset = targetOffset;
					}
					else
					{
						component.targetOffset = GetRoleHeight() * Vector3.up * 0.6f;
					}
					// The shared builder is cleared before reuse. Type 2 with damage 150 yields
					// "2_0_0_150".
					dmgStrBuilder.Length = 0;
					dmgStrBuilder.Append((int)type).Append("_0_0_").Append(damage);
					component.content = dmgStrBuilder.ToString();
				}
				// This can be null even when a transform was spawned, if the prefab has no
				// IcDamageText.
				return component;
			}
		}
		return null;
	}

	/// <summary>
	/// Keeps a list of live damage texts so rapid hits fan out instead of overlapping.
	/// </summary>
	public IcUIText AddDamageUIText(eDamageType type, int damage)
	{
		if (m_damageTexts == null)
		{
			m_damageTexts = new LinkedList<IcUIText>();
		}
		IcUIText icUIText = NewDamageUIText(type, damage);
		if (icUIText != null)
		{
			float time = Time.time;
			float elapsed = time - m_prevDamageTime;
			LinkedListNode<IcUIText> next;
			LinkedListNode<IcUIText> nextNode;
			// The next node is read before any Remove, so entries can be dropped while the list is
			// being walked.
			for (LinkedListNode<IcUIText> node = m_damageTexts.First; node != null; node = nextNode)
			{
				IcUIText value = node.Value;
				next = node.Next;
				nextNode = next;
				if (value != null && ((Component)value).gameObject.activeSelf)
				{
					// Only a hit arriving under 0.05 s after the previous one shifts the older
					// texts. Three hits 0.02 s apart shift the first text twice, by +44 in y and
					// +10 in x. Dead or inactive entries are pruned regardless of the timing.
					if (!(elapsed < 0.05f))
					{
						continue;
					}
					Vector3 labelOffset = value.labelOffset;
					labelOffset.y += 22f;
					labelOffset.x += 5f;
					value.labelOffset = labelOffset;
				}
				else
				{
					m_damageTexts.Remove(node);
				}
			}
			m_damageTexts.AddLast(icUIText);
			// The time is recorded only when a text was actually created, so failed attempts do
			// not reset the stacking window.
			m_prevDamageTime = time;
		}
		return icUIText;
	}

	private IcUIText NewDamageUIText(eDamageType type, int damage)
	{
		if (!IsAlive())
		{
			return null;
		}
		int typeIndex = (int)type;
		// The damage type doubles as an index into dmgEffect; an out-of-range type shows nothing.
		if (typeIndex < 0 || typeIndex >= dmgEffect.Length)
		{
			return null;
		}
		if (damage < 0)
		{
			damage = -damage;
		}
		Transform nodeTransform = GetNodeTransform(eActorNode.blood);
		Vector3 textPosition = Vector3.zero;
		// The blood node is used only when it exists and is not the actor transform itself.
		// Otherwise the text goes at head height above the position.
		if (nodeTransform != null && nodeTransform != actorTransform)
		{
			textPosition = nodeTransform.position;
		}
		else
		{
			textPosition = GetPosition() + GetRoleHeight() * Vector3.up;
		}
		DamageEffect damageEffect = dmgEffect[typeIndex];
		string content = string.Empty;
		// An empty format shows the bare number. After the sign flip above, damage <= 0 only
		// happens for 0, which shows the format string unformatted. A format like "+{0}" with
		// damage -35 shows "+35".
		content = ((!string.IsNullOrEmpty(damageEffect._format)) ? ((damage <= 0) ? damageEffect._format : string.Format(damageEffect._format, damage)) : damage.ToString());
		IcUIText icUIText = IcCommonUIManager.Instance.AddUIText(content, textPosition, damageEffect._effect);
		if (icUIText != null)
		{
			icUIText.SetColor(damageEffect._colorUp, damageEffect._colorDown);
			icUIText.SetLabelEffect(damageEffect._labelEffect);
		}
		return icUIText;
	}

	/// <summary>
	/// Runs only when easy shadows are enabled, the role object exists, no shadow exists yet, and
	/// the show data allows a shadow. This makes repeated calls harmless.
	/// </summary>
	public void AddEasyShadow()
	{
		if (!IcSystemConfig.shadowSystem.easyShadowEnabled || !(m_gameObject != null) || !(m_shadow == null) || GetRoleShowData() == null || !GetRoleShowData().bShowShadow)
		{
			return;
		}
		Transform shadowRoot = CGameWorld.GetSceneManager().GetShadowRoot();
		IcEffectManager effectManager = CGameWorld.GetEffectManager();
		if (effectManager != null && shadowRoot != null)
		{
			// The effect id is kept even if the cast below fails, because RemoveEasyShadow removes
			// the effect by this id.
			m_shadowEffectId = effectManager.AddEffectDecal(48, shadowRoot.gameObject, false, 0f);
			m_shadow = CGameWorld.GetEffectManager().GetEffect(m_shadowEffectId) as IcEffectDecal;
			if (!(m_shadow != null))
			{
				return;
			}
			m_shadow.transform.parent = shadowRoot;
			m_shadow.name = GetLogName();
			m_shadow.target = m_gameObject;
			// The decal never expires by time; it lives until RemoveEasyShadow runs.
			m_shadow.duration = float.MaxValue;
			m_shadow.width = 1.6f;
			m_shadow.height = 1.6f;
			m_shadow.refreshInterval = 0.04f;
			m_shadow.offset = new Vector3(0f, 0.2f, 0f);
		}
	}

	/// <summary>
	/// Builds the trail on the first call only and later returns the cached one. It follows equip
	/// actor node 0 and is parented under the effect root, not the role.
	/// </summary>
	public IcWeaponTrail ToggleWeaponTrail()
	{
		if (m_weaponTrail == null)
		{
			GameObject actorNode = ((m_equipManager == null) ? null : m_equipManager.GetActorNode(0));
			if (actorNode != null)
			{
				Transform effectRoot = CGameWorld.GetSceneManager().GetEffectRoot();
				UnityEngine.Object weaponTrailPrefab = CGameWorld.GetResources().WeaponTrailPrefab;
				if (weaponTrailPrefab != null && m_gameObject != null)
				{
					GameObject trail = UnityEngine.Object.Instantiate(weaponTrailPrefab) as GameObject;
					if (trail != null)
					{
						trail.name = GetLogName() + "(weaponTrail)";
						CUtil.AddChild(effectRoot, trail.transform);
						m_weaponTrail = trail.GetComponent<IcWeaponTrail>();
						if (m_weaponTrail != null)
						{
							m_weaponTrail.target = actorNode.transform;
						}
					}
				}
			}
		}
		return m_weaponTrail;
	}

	/// <summary>
	/// Destroying the trail and clearing the field lets the next ToggleWeaponTrail call build a
	/// fresh one.
	/// </summary>
	public void DisableWeaponTrail()
	{
		if (m_weaponTrail != null)
		{
			CUtil.Destroy(m_weaponTrail.gameObject);
			m_weaponTrail = null;
		}
	}

	/// <summary>
	/// Same as ToggleWeaponTrail but bound to equip actor node 1, using the same trail prefab.
	/// </summary>
	public IcWeaponTrail ToggleShieldTrail()
	{
		if (m_shieldTrail == null)
		{
			GameObject actorNode = ((m_equipManager == null) ? null : m_equipManager.GetActorNode(1));
			if (actorNode != null)
			{
				Transform effectRoot = CGameWorld.GetSceneManager().GetEffectRoot();
				UnityEngine.Object weaponTrailPrefab = CGameWorld.GetResources().WeaponTrailPrefab;
				if (weaponTrailPrefab != null && m_gameObject != null)
				{
					GameObject trail = UnityEngine.Object.Instantiate(weaponTrailPrefab) as GameObject;
					if (trail != null)
					{
						trail.name = GetLogName() + "(shieldTrail)";
						CUtil.AddChild(effectRoot, trail.transform);
						m_shieldTrail = trail.GetComponent<IcWeaponTrail>();
						if (m_shieldTrail != null)
						{
							m_shieldTrail.target = actorNode.transform;
						}
					}
				}
			}
		}
		return m_shieldTrail;
	}

	public void DisableShieldTrail()
	{
		if (m_shieldTrail != null)
		{
			CUtil.Destroy(m_shieldTrail.gameObject);
			m_shieldTrail = null;
		}
	}

	/// <summary>
	/// Resets the id to 0 so AddEasyShadow's null check allows a new shadow later.
	/// </summary>
	public void RemoveEasyShadow()
	{
		if (m_shadow != null)
		{
			CGameWorld.GetEffectManager().RemoveEffect(m_shadowEffectId);
			CUtil.Destroy(m_shadow.gameObject);
			m_shadow = null;
			m_shadowEffectId = 0L;
		}
	}

	protected void ChangeEasyShadowTarget(GameObject node)
	{
		if (m_shadow != null)
		{
			m_shadow.target = node;
		}
	}

	/// <summary>
	/// Tears down visuals, movement and looping skills, and disables the collider. It then casts
	/// the death skill and, if a passive revive skill is off cooldown, casts that immediately.
	/// </summary>
	public virtual void OnPreDead()
	{
		RemoveEasyShadow();
		ShowHud(false);
		StopMove();
		if (IsOutLine())
		{
			SetOutline(false, Color.red);
		}
		RemoveAllEffect();
		if (m_pSkillpack != null)
		{
			m_pSkillpack.ClearLoopSkill();
		}
		if (m_characterController != null)
		{
			((Collider)m_characterController).enabled = false;
		}
		UseDeadSkill();
		CBaseSkill cBaseSkill = SearchReliveSkill(true);
		if (cBaseSkill != null)
		{
			// Attribute 17 of the revive skill is an effect id played at the role's position and
			// scaled to the original model scale. A value of 0 or less plays nothing.
			int reliveEffect = cBaseSkill.GetAttr(17);
			if (reliveEffect > 0)
			{
				long effectId = CGameWorld.GetEffectManager().AddEffectPosition(reliveEffect, GetPosition());
				CGameWorld.GetEffectManager().SetEffectScale(effectId, m_origiModelScale);
			}
			float intervalTime = cBaseSkill.GetIntervalTime();
			cBaseSkill.SetHost(this);
			List<IcRole> targets = cBaseSkill.CalcTargets();
			UseSkillImmediate(cBaseSkill, targets, intervalTime);
		}
	}

	public virtual void OnDead()
	{
		CGameWorld.GetTaskManager().CheckTaskKill(GetTypeId(), 1);
		// The revive panel and the servant reset apply only to a role that has a damage counter.
		if (m_damageCounter != null)
		{
			IcCommonUIManager.Instance.ShowResurrePanel();
			CGameWorld.GetAutoSystem().SetCurrentServant(null, false);
		}
	}

	/// <summary>
	/// Each hit on a role with a damage counter increments it and interrupts movement.
	/// </summary>
	private void OnDamage()
	{
		if (m_damageCounter != null)
		{
			m_damageCounter.Increase(1);
			StopMove();
		}
	}

	public virtual void OnResurrect(int type)
	{
	}

	/// <summary>
	/// Clears every death flag and pushes the force-delete timers to float.MaxValue so the role is
	/// not removed after reviving. It also restores the shadow, HUD and collider.
	/// </summary>
	public void OnResurrectNew()
	{
		m_bAlreadyDead = false;
		m_bDeadAni = false;
		m_bHitStateDead = false;
		m_endseeForceDeleteTime = float.MaxValue;
		m_hitStateDeadForceDeleteTime = float.MaxValue;
		m_bServerDead = false;
		m_killedBy = null;
		// A change of state asked before the revival (the die state waiting for its clip) does not land after it.
		if (m_changeStateHandler != null)
		{
			m_changeStateHandler.Stop();
		}
		ResetStateMachine(false);
		// A death leaves the fight AI idle (StopUseExtSkill) with no time set: a revival starts it again.
		ResetAiPhase();
		AddEasyShadow();
		ShowHud(true);
		AdjustHudHeight(true);
		if (m_characterController != null)
		{
			((Collider)m_characterController).enabled = true;
		}
		// Sets attribute 14, which DamageOnUseSkill compares against damage, from the valid value
		// of attribute 1. It also zeroes temporary attribute 27 and clears the five script flags,
		// as LeaveMap does.
		SetAttr(14, GetValidAttr(1));
		SetTmpAttr(27, 0);
		for (int i = 0; i < 5; i++)
		{
			m_bNewScriptValid[i] = false;
		}
	}

	/// <summary>
	/// Matches OnResurrectNew, but also clears m_bDelete and does not stop a pending state change.
	/// </summary>
	public virtual void Resurrect()
	{
		m_bAlreadyDead = false;
		m_bDeadAni = false;
		m_bHitStateDead = false;
		m_endseeForceDeleteTime = float.MaxValue;
		m_hitStateDeadForceDeleteTime = float.MaxValue;
		m_bServerDead = false;
		m_bDelete = false;
		m_killedBy = null;
		ResetStateMachine(false);
		ResetAiPhase();
		AddEasyShadow();
		ShowHud(true);
		AdjustHudHeight(true);
		if (m_characterController != null)
		{
			((Collider)m_characterController).enabled = true;
		}
		SetAttr(14, GetValidAttr(1));
		SetTmpAttr(27, 0);
		for (int i = 0; i < 5; i++)
		{
			m_bNewScriptValid[i] = false;
		}
	}

	/// <summary>
	/// Except for born type 3, projects the spawn point onto the ground when the scene can resolve
	/// it. It then places the role there.
	/// </summary>
	protected void AdjustPosition()
	{
		if (null == m_gameObject)
		{
			return;
		}
		Vector3 groundPosition;
		if (GetBornType() != 3 && CGameWorld.GetSceneManager().WorldToGroundPosition(m_initPosition, out groundPosition))
		{
			m_initPosition = groundPosition;
		}
		moveTransform.position = m_initPosition;
		// A spawn point within 1 unit of the world origin is logged as an error, but the role is
		// still placed there.
		if ((m_initPosition - Vector3.zero).sqrMagnitude < 1f)
		{
			IcLog.LogError(string.Format("role {0} initPosition = {1}, in adjustPosition 2.", GetLogName(), m_initPosition), null);
		}
	}

	/// <summary>
	/// Checks passive slots 0..2 in order, skipping ids below 1. A slot whose id cannot be found
	/// ends the whole search rather than moving to the next slot.
	/// </summary>
	private CBaseSkill SearchReliveSkill(bool notCoolDown)
	{
		if (m_pSkillpack == null)
		{
			return null;
		}
		for (int i = 0; i < 3; i++)
		{
			if (GetPassiveSkill(i) < 1)
			{
				continue;
			}
			CBaseSkill cBaseSkill = m_pSkillpack.FindSkill(GetPassiveSkill(i));
			if (cBaseSkill == null)
			{
				break;
			}
			// A revive skill must be at least level 1 and pass IsOtherEven(35). With notCoolDown
			// set, any for which GetCoolDownState returns true is passed over.
			if (cBaseSkill.m_iLevel >= 1 && cBaseSkill.IsOtherEven(35))
			{
				float passedTime;
				float leftTime;
				if (notCoolDown && cBaseSkill.GetCoolDownState(out passedTime, out leftTime))
				{
					continue;
				}
				return cBaseSkill;
			}
		}
		return null;
	}

	public bool CanReliveViaSkill()
	{
		CBaseSkill cBaseSkill = SearchReliveSkill(true);
		return !(cBaseSkill == null);
	}

	/// <summary>
	/// The death skill is aimed from the role's own host context and cast with zero interval.
	/// </summary>
	private void UseDeadSkill()
	{
		if (m_pDeadSkill != null)
		{
			m_pDeadSkill.SetHost(this);
			List<IcRole> targets = m_pDeadSkill.CalcTargets();
			UseSkillImmediate(m_pDeadSkill, targets, 0f);
		}
	}

	/// <summary>
	/// Adds s_dropProtect to the target point. Only the transform moves; mPosition is left as it
	/// was.
	/// </summary>
	public void TelePort(Vector3 groundPos)
	{
		if (m_gameObject != null)
		{
			groundPos += s_dropProtect;
			moveTransform.position = groundPos;
		}
	}

	/// <summary>
	/// Only the fight role changes maps. The stored spawn point is what AdjustPosition later
	/// grounds and applies.
	/// </summary>
	public void ChangeToMap(int mapId, Vector3 initPosition)
	{
		if (this == CGameWorld.FightRole())
		{
			m_initPosition = initPosition;
			CGameWorld.GetSceneManager().ChangeToMap(mapId, false, false);
		}
	}

	public void ChangeRoleGoName()
	{
	}

	public CBaseMap GetMap()
	{
		return m_NowMap;
	}

	/// <summary>
	/// A null map resets the id to 0.
	/// </summary>
	public void SetMap(CBaseMap map)
	{
		m_iMapId = 0;
		m_NowMap = map;
		if (m_NowMap != null)
		{
			m_iMapId = m_NowMap.m_iId;
		}
	}

	public int GetMapId()
	{
		return m_iMapId;
	}

	/// <summary>
	/// Leaving a client dungeon map wipes looping skills, cooldowns, temporary attribute 27 and the
	/// script flags. Leaving other maps changes nothing.
	/// </summary>
	public void LeaveMap(CBaseMap map)
	{
		if (map != null && map.IsClientDungeonMap())
		{
			if (m_pSkillpack != null)
			{
				m_pSkillpack.ClearLoopSkill();
			}
			ClearSkillCoolDown();
			SetTmpAttr(27, 0);
			for (int i = 0; i < 5; i++)
			{
				m_bNewScriptValid[i] = false;
			}
		}
	}

	private void OnDestroy()
	{
		RemoveEasyShadow();
	}

	/// <summary>
	/// The move transform wins. mPosition is only a fallback for when there is no transform, which
	/// is why SetPosition writes both.
	/// </summary>
	public Vector3 GetPosition()
	{
		Transform transform = moveTransform;
		if (transform != null)
		{
			return transform.position;
		}
		return mPosition;
	}

	public void SetPosition(Vector3 pos)
	{
		Transform transform = moveTransform;
		if (transform != null)
		{
			transform.position = pos;
		}
		mPosition = pos;
	}

	public Vector3 GetLocalPosition()
	{
		Transform transform = moveTransform;
		if (transform != null)
		{
			return transform.localPosition;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Reads m_cachedTrans but guards on m_gameObject; it returns a zero vector with no object.
	/// </summary>
	public Vector3 GetForward()
	{
		if (m_gameObject != null)
		{
			return m_cachedTrans.forward;
		}
		return Vector3.zero;
	}

	public Vector3 GetRight()
	{
		if (m_gameObject != null)
		{
			return m_cachedTrans.right;
		}
		return Vector3.zero;
	}

	public Quaternion GetRotation()
	{
		if (m_gameObject != null)
		{
			return m_cachedTrans.rotation;
		}
		return Quaternion.identity;
	}

	public float GetOrigiModelScale()
	{
		return m_origiModelScale;
	}

	/// <summary>
	/// GetFov is compared with the dot of forward and the flat direction, acting as a cosine
	/// threshold. Inside the cone, sight range is attribute 19; outside, it is temporary attribute
	/// 19. Example: range 10 and radius 1 accept squared distances under 121.
	/// </summary>
	public bool IsInsideSightFOVRange(Vector3 pos, float radius = 0f)
	{
		float sightRange = 0f;
		Vector3 offset = pos - GetPosition();
		offset.y = 0f;
		// A point at the role's own XZ normalizes to zero, giving a dot of 0, so the side it falls
		// on depends on GetFov.
		if (Vector3.Dot(GetForward(), offset.normalized) >= GetFov())
		{
			sightRange = GetAttr(19);
		}
		else
		{
			sightRange = GetTmpAttr(19);
		}
		sightRange += radius;
		return offset.sqrMagnitude < sightRange * sightRange;
	}

	public float GetBRadius()
	{
		return m_fBRadius;
	}

	/// <summary>
	/// Without a character controller, this assumes a 2x2x2 box around the position.
	/// </summary>
	public Bounds GetBounds()
	{
		if (m_characterController != null)
		{
			return ((Collider)m_characterController).bounds;
		}
		return new Bounds(GetPosition(), new Vector3(2f, 2f, 2f));
	}

	public CharacterController GetCharacterController()
	{
		return m_characterController;
	}

	public override bool HandleMessage(IcTelegram msg)
	{
		if (m_pStateMachine != null)
		{
			return m_pStateMachine.HandleMessage(msg);
		}
		return false;
	}

	/// <summary>
	/// Launches a temporary "throw object" from the node, with the fly effect attached. Near-zero
	/// maxHeight gives a straight IcMotion; otherwise an IcMotionSpline arc. The motion is flagged
	/// autoDestory.
	/// </summary>
	public IcMotion ThrowAt(eActorNode actorNode, Vector3 pt, int flyEffect, float maxHeight, float rotateSpeed, float time, int targetEffect)
	{
		IcMotion icMotion = null;
		GameObject node = GetNode(actorNode);
		if (node != null)
		{
			Transform transform = node.transform;
			GameObject throwObject = new GameObject("throw object");
			throwObject.transform.position = transform.position;
			long flyEffectId = CGameWorld.GetEffectManager().AddEffectFollow(flyEffect, throwObject, null, 0f, true, false, 1f);
			if (maxHeight < float.Epsilon)
			{
				icMotion = throwObject.AddComponent<IcMotion>();
				icMotion.time = time;
				icMotion.destination = pt;
				icMotion.autoDestory = true;
				icMotion.targetEffect = targetEffect;
				icMotion.flyEffectId = flyEffectId;
			}
			else
			{
				IcMotionSpline icMotionSpline = throwObject.AddComponent<IcMotionSpline>();
				icMotionSpline.maxHeight = maxHeight;
				icMotion = icMotionSpline;
				icMotion.time = time;
				icMotion.destination = pt;
				icMotion.autoDestory = true;
				icMotion.targetEffect = targetEffect;
				icMotion.flyEffectId = flyEffectId;
				// Spin is added only on arcs. The axis is the flat flight direction turned 90°
				// about Y, so the object tumbles end over end along its path.
				if (Mathf.Abs(rotateSpeed) > 0f)
				{
					IcRotation icRotation = throwObject.AddComponent<IcRotation>();
					icRotation.rotateSpeed = rotateSpeed;
					icRotation.space = Space.Self;
					icRotation.point = Vector3.zero;
					Vector3 direction = pt - transform.position;
					direction.y = 0f;
					direction.Normalize();
					icRotation.axis = Quaternion.Euler(0f, 90f, 0f) * direction;
				}
			}
		}
		return icMotion;
	}

	/// <summary>
	/// Same as the point overload, but the motion homes on a transform. A null target returns null
	/// before anything is created.
	/// </summary>
	public IcMotion ThrowAt(eActorNode actorNode, Transform target, int flyEffect, float maxHeight, float rotateSpeed, float time, int targetEffect)
	{
		if (target == null)
		{
			return null;
		}
		IcMotion icMotion = null;
		GameObject node = GetNode(actorNode);
		if (node != null)
		{
			Transform transform = node.transform;
			GameObject throwObject = new GameObject("throw object");
			throwObject.transform.position = transform.position;
			long flyEffectId = CGameWorld.GetEffectManager().AddEffectFollow(flyEffect, throwObject, null, 0f, true, false, 1f);
			if (maxHeight < float.Epsilon)
			{
				icMotion = throwObject.AddComponent<IcMotion>();
				icMotion.time = time;
				icMotion.target = target;
				icMotion.autoDestory = true;
				icMotion.targetEffect = targetEffect;
				icMotion.flyEffectId = flyEffectId;
			}
			else
			{
				IcMotionSpline icMotionSpline = throwObject.AddComponent<IcMotionSpline>();
				icMotionSpline.maxHeight = maxHeight;
				icMotion = icMotionSpline;
				icMotion.time = time;
				icMotion.target = target;
				icMotion.autoDestory = true;
				icMotion.targetEffect = targetEffect;
				icMotion.flyEffectId = flyEffectId;
				if (Mathf.Abs(rotateSpeed) > 0f)
				{
					IcRotation icRotation = throwObject.AddComponent<IcRotation>();
					icRotation.rotateSpeed = rotateSpeed;
					icRotation.space = Space.Self;
					icRotation.point = Vector3.zero;
					Vector3 direction = target.position - transform.position;
					direction.y = 0f;
					direction.Normalize();
					icRotation.axis = Quaternion.Euler(0f, 90f, 0f) * direction;
				}
			}
		}
		return icMotion;
	}

	/// <summary>
	/// Runs only with state bit 134217728 set and a buff found by FindBufByOtherEven(42). Damage is
	/// base plus per-level growth: base 100, growth 20 at level 3 gives 140.
	/// </summary>
	private void DamageOnUseSkill()
	{
		if (!IsStateAttr(134217728L))
		{
			return;
		}
		CBaseSkill cBaseSkill = FindBufByOtherEven(42);
		if (cBaseSkill == null)
		{
			return;
		}
		int baseDamage = cBaseSkill.GetAttr(9);
		int damagePerLevel = cBaseSkill.GetAttr(45);
		int damage = baseDamage + damagePerLevel * (cBaseSkill.m_iLevel - 1);
		int hitType = 1;
		int shield = GetAttr(47);
		// The shield in attribute 47 absorbs damage first. With shield 200 and damage 140, 60
		// remains, damage becomes 0 and the hit type is 20. With shield 50, the shield breaks at
		// -90 and 90 damage goes through.
		if (shield > 0)
		{
			shield -= damage;
			if (shield < 1)
			{
				CBaseSkill burstSkill = FindBufByTypeId(704);
				if (burstSkill != null)
				{
					int shieldBase = GetTmpAttr(47);
					int burstEffect = burstSkill.GetAttr(19);
					if (burstEffect > 0)
					{
						CGameWorld.GetEffectManager().AddEffectPosition(burstEffect, GetPosition());
					}
					eEffectObject effectObject = burstSkill.GetEffectObject();
					eSkillEffectType effectType = burstSkill.GetEffectType();
					// The buff's effect object and type are swapped to center and damage only for
					// CalcTargets, then restored, so the buff's stored info is unchanged
					// afterwards.
					burstSkill.GetSkillInfo().m_eEffectObject = eEffectObject.EFFECT_CENTER;
					burstSkill.GetSkillInfo().m_eSkillEffectType = eSkillEffectType.Damage;
					List<IcRole> list = burstSkill.CalcTargets();
					burstSkill.GetSkillInfo().m_eEffectObject = effectObject;
					burstSkill.GetSkillInfo().m_eSkillEffectType = effectType;
					if (list != null && list.Count > 0)
					{
						int validAttr = burstSkill.GetValidAttr(10);
						// Burst damage scales valid attribute 10 by the temporary shield value in
						// thousandths: 500 and 300 give 150.
						int burstDamage = (int)(validAttr * shieldBase / 1000f);
						int hitEffect = burstSkill.GetAttr(18);
						for (int i = 0; i < list.Count; i++)
						{
							IcRole icRole = list[i];
							if (icRole != null)
							{
								if (hitEffect > 0)
								{
									CGameWorld.GetEffectManager().AddEffectFollow(hitEffect, icRole.GetNode(eActorNode.blood), icRole, 0f, true, true, 1f);
								}
								icRole.AddHpEvent(eHpEventType.fangshang, 1, -burstDamage, 0f, this, burstSkill);
							}
						}
					}
					// The burst buff is consumed whether or not any targets were hit.
					DeleteBuf(burstSkill.m_oId);
				}
				damage = -shield;
				// Hit type 3 is chosen when the damage that passes through reaches attribute 14.
				if (GetAttr(14) <= damage)
				{
					hitType = 3;
				}
			}
			else
			{
				damage = 0;
				hitType = 20;
			}
			// The stored shield goes below 1 once broken.
			SetAttr(47, shield);
		}
		AddHpEvent(eHpEventType.main, hitType, -damage, 0f, cBaseSkill.GetCaster(), cBaseSkill);
	}

	/// <summary>
	/// Returns -1 when nothing ran, 1 when the skill is missing, 2 when the state change is
	/// refused, and 0 for an extended skill. Otherwise it returns the inner UseSkill result. Online
	/// outside a client dungeon, only the fight role sends the skill, through the fight manager.
	/// </summary>
	public int UseSkill(int skillId)
	{
		int result = -1;
		if (!CGameWorld.IsGameOnline() || (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap()))
		{
			CBaseSkill cBaseSkill = null;
			if (GetPSkill() != null)
			{
				cBaseSkill = GetPSkill().FindSkill(skillId);
			}
			if ((bool)cBaseSkill)
			{
				eAnimatorState actionState = cBaseSkill.GetActionState();
				// The role must enter the skill's action state first; only a return of 1 lets the
				// skill run.
				if (TryChangeState(actionState, true) == 1)
				{
					if (cBaseSkill.IsExtSkill())
					{
						UseExtSkill(cBaseSkill, GetAttackTarget());
						result = 0;
					}
					else
					{
						result = UseSkill(cBaseSkill, Vector3.zero, GetForward(), null);
					}
				}
				else
				{
					result = 2;
				}
			}
			else
			{
				result = 1;
				IcLog.LogWarning(string.Format("skill {0} not found", skillId), null);
			}
		}
		else if (this == CGameWorld.FightRole())
		{
			result = CGameWorld.GetFightManager().UseSkill(skillId, -1, -1);
		}
		return result;
	}
}
