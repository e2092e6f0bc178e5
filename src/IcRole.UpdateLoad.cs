#define ProfileGame

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class IcRole : CBaseCreature
{
    public virtual void Update()
	{
        IcProfiler.StartProfile("RecoverHp");
        RecoverHp();
        IcProfiler.EndProfile("RecoverHp");

		if (m_gameObject == null && !IsLoaded() && m_bEnable) {
			if (CGameWorld.GetApp().CurrentGameStatus == EGameStatusType.EGameStatusSelectRole ||
				(GetMap() != null && GetMap().IsLoaded())) {
#if ProfileGame
                IcProfiler.StartProfile("CreateRole");
#endif
				CreateRole ();
#if ProfileGame
                IcProfiler.EndProfile("CreateRole");
#endif
			}
            return;
		}
        
        if (IsLoaded() && m_bEnable) {
			m_beatenCD -= Time.deltaTime;
			if (m_beatenCD < 0) m_beatenCD = 0;

			m_fallCD -= Time.deltaTime;
			if (m_fallCD < 0) m_fallCD = 0;

            if (!m_bDelete && m_endseeForceDeleteTime < Time.time)
            {
#if ProfileGame
                IcProfiler.StartProfile("Delete");
#endif
                Delete();
#if ProfileGame
                IcProfiler.EndProfile("Delete");
#endif
				return;
			}

			if (!m_bAlreadyDead && m_hitStateDeadForceDeleteTime < Time.time)
			{
				Dead(true);
			}

#if ProfileGame
            IcProfiler.StartProfile("UpdateAstarData");
#endif
            UpdateAstarData();
#if ProfileGame
            IcProfiler.EndProfile("UpdateAstarData");
            IcProfiler.StartProfile("UpdateRoleState");
#endif
			UpdateRoleState ();
#if ProfileGame
			IcProfiler.EndProfile("UpdateRoleState");
            IcProfiler.StartProfile("UpdatePosition");
#endif
			UpdatePosition ();
#if ProfileGame
			IcProfiler.EndProfile("UpdatePosition");
			IcProfiler.StartProfile("LoopServerWalk");
#endif
			LoopServerWalk ();
#if ProfileGame
			IcProfiler.EndProfile("LoopServerWalk");
			IcProfiler.StartProfile("UpdateRoleLogic");
#endif
            if (!isHided)
            {
                UpdateRoleLogic();
            }
#if ProfileGame
            IcProfiler.EndProfile("UpdateRoleLogic");
			IcProfiler.StartProfile("UpdateAsFightRole");
#endif
			UpdateAsFightRole ();
#if ProfileGame
            IcProfiler.EndProfile("UpdateAsFightRole");
#endif
			bool showTaskIndictor = GetRoleInfo().GetRoleShowData().bShowTitle;
			
#if ProfileGame
            IcProfiler.StartProfile("UpdateRoleTaskIndictor");
#endif
            UpdateRoleTaskIndictor();
#if ProfileGame
            IcProfiler.EndProfile("UpdateRoleTaskIndictor");
#endif


#if ProfileGame
            IcProfiler.StartProfile("UpdateHud");
#endif
            UpdateHud();
#if ProfileGame
            IcProfiler.EndProfile("UpdateHud");
#endif


			bool dungeonMap = CGameWorld.GetMap() != null && !CGameWorld.GetMap().IsMainCityMap();
			if (dungeonMap)
            {
                if (m_pSensoryMem != null && m_pVisionUpdateRegulator != null && m_pVisionUpdateRegulator.IsReady())
                {
#if ProfileGame
                    IcProfiler.StartProfile("m_pSensoryMem.Update");
#endif
                    m_pSensoryMem.Update();
#if ProfileGame
                    IcProfiler.EndProfile("m_pSensoryMem.Update");
#endif
                }

#if ProfileGame
                IcProfiler.StartProfile("m_damageCounter.Update");
#endif
                if (m_damageCounter != null)
                {
                    m_damageCounter.Update();
                }
#if ProfileGame
                IcProfiler.EndProfile("m_damageCounter.Update");
                IcProfiler.StartProfile("m_pSkillpack.Update");
#endif
                if (m_pSkillpack != null)
                {
                    m_pSkillpack.Update();
                }
#if ProfileGame
                IcProfiler.EndProfile("m_pSkillpack.Update");
#endif

				if (this == CGameWorld.FightRole()) {
					IcFightUIMessage fightUIMessageManage = IcCommonUIManager.Instance.FightUIMessageManage;
					if (fightUIMessageManage != null) {
						if (IsAlive() && GetHpRate() < 10) {
							fightUIMessageManage.BlinkAlarm (false);
						} else {
							fightUIMessageManage.isBlink = false;
						}
					}
				}
            }

#if ProfileGame
            IcProfiler.StartProfile("m_pStateMachine.Update");
#endif
            if (m_pStateMachine != null)
            {
                m_pStateMachine.Update();
            }
#if ProfileGame
            IcProfiler.EndProfile("m_pStateMachine.Update");
#endif

#if ProfileGame
            IcProfiler.StartProfile("m_fight.Update");
#endif
            if (m_fight != null)
            {
                m_fight.Update();
            }
#if ProfileGame
            IcProfiler.EndProfile("m_fight.Update");
#endif

		}
    }

    private void RecoverHp()
    {
        if (CGameWorld.IsGameOnline() && (CGameWorld.GetMap() == null || !CGameWorld.GetMap().IsClientDungeonMap()))
        {
            return;
        }

        if (m_recoverHpRegulator.IsReady())
        {
            if ((int)GetPlayerType() > 2 || CGameWorld.MainRole().IsFightServant(this))
            {
                if (IsAlive())
                {
                    int hpRecover = GetValidAttr((int)EAttributeType.EATTR_HP_REGNER);
                    if (hpRecover > 0)
                    {
                        AddHp(hpRecover);
                    }
                }
            }
        }

        if (IsAlive())
        {
            int restoreThreshold = GetAttr((int)EAttributeType.EATTR_HP_RESTORE_THRESHOLD);
            if (restoreThreshold > 0)
            {
                int hpRate = GetHpRate() * 10;
                int tmpHpRateThreshold = GetTmpAttr((int)EAttributeType.EATTR_HP_RESTORE_THRESHOLD);
                CBaseSkill skill = FindSkill(1502);
                if (skill != null)
                {
                    int cureEffectId = skill.GetAttr((int)EAttributeType.EATTR_CURE_EFFECT_ID);
                    if (cureEffectId > 0)
                    {
                        if (hpRate <= tmpHpRateThreshold)
                        {
                            long ecfId = CGameWorld.GetEffectManager().AddEffectFollow(cureEffectId, GetNode(eActorNode.blood), this, 0f, true);
                            CGameWorld.GetEffectManager().SetEffectScale(ecfId, m_origiModelScale);
                        }
                        else
                        {
                            RemoveEffectByTypeId(cureEffectId);
                        }
                    }
                }
            }
        }
    }

    protected void UpdateRoleTaskIndictor()
    {
        if (m_PlayerType == ERoleType.EROLE_NPC)
        {
            CGameWorld.GetUIManager().GetNpcTaskManage().ShowFlag(this);
        }
    }

    protected void UpdateRoleState()
    {
        if(m_StateAttrShow != m_StateAttr)
        {
            long stopState  = ~m_StateAttrShow;
            long bHideState = m_StateAttr & stopState;
            if (CUtil.IsBitSet(bHideState, 1L << (int)EActorState.EAS_STATE_INVISIBLE))
            {
                if (this == CGameWorld.FightRole())
                {
					if(m_roleEffect!=null){
						m_roleEffect.SetAlpha(0.3f, 1, true);
					}

                }
                else
                {
                    m_roleEffect.SetAlpha(0f, 1, true);
					HideAllEffect(true);
                }
            }
            else if (CUtil.IsBitSet(bHideState, 1L << (int)EActorState.EAS_STATE_SLEEP))
            {
                StopAnimation();
            }

            stopState       = ~m_StateAttr;
            long bResumeState   = m_StateAttrShow & stopState;
            if (CUtil.IsBitSet(bResumeState, 1L << (int)EActorState.EAS_STATE_INVISIBLE))
            {
				if(m_roleEffect!=null){
					m_roleEffect.Restore(false);
				}
				HideAllEffect (false);
            }
            else if (CUtil.IsBitSet(bResumeState, 1L << (int)EActorState.EAS_STATE_SLEEP))
            {
                ResumeAnimation();
            }

            m_StateAttrShow = m_StateAttr;
        }

        if (m_modelScale != m_modelScaleShow)
        {
            ChangeModelScale(m_modelScale * m_origiModelScale);
            m_modelScaleShow = m_modelScale;
        }
    }

    public void ShowHud(bool show)
    {
        if (m_hud != null)
        {
            m_hud.ShowHud(show);
        }
    }

	public void AdjustHudHeight(bool bAdjust){
		if (m_hud != null) {
			m_hud.AdjustHudHeight(bAdjust);
		}
	}

    public void ShowShadow(bool show)
    {
        if (m_shadow != null)
        {
            m_shadow.gameObject.SetActive(show);
        }
        else if (show)
        {
            AddEasyShadow();
        }
    }

    //This is a callback function that should match with System.Action<object>
    public void OnRoleAppear(object appearEnd)
    {
		if (appearEnd is bool) {
			bool end = (bool)appearEnd;
			ShowHud (end);
			useGravity = end;
			ShowShadow (end);
		}
    }

    public bool IsLoaded()
    {
        return m_bRoleLoaded;
    }

    protected virtual void EntityLoaded(UnityEngine.Object asset)
    {
        m_bRoleLoaded = true;

        if (asset == null)
        {
            return;
        }

        if (m_gameObject == null)
        {
            return;
        }

        GameObject loadedObj = UnityEngine.Object.Instantiate(asset) as GameObject;
        if (loadedObj == null)
        {
            return;
        }

        CUtil.AddChild(m_gameObject.transform, loadedObj.transform);
        CUtil.SetLayerRecursively(m_gameObject, CUtil.PlayerLayer_0_31);

        //This performs several basic initializations
        //to make the entity functional
        IcEntity icEntity = m_gameObject.AddComponent<IcEntity>();
        icEntity.SetOwner(this);

        m_joystickState = -1;

        m_pVisionUpdateRegulator = new IcRegulator(1);
        m_pGoalArbitrationRegulator = new IcRegulator(1);

        if (GetAccumulationSkillInterval() > 0)
        {
            m_skillScriptRegulator = new IcRegulator(GetAccumulationSkillInterval());
        }

        m_pSensoryMem = new IcRole_SensoryMemory(this, GetValidAttr((int)EAttributeType.EATTR_AI));
        m_pTargSys = new IcRole_TargetingSystem(this);

        m_fight = new IcRoleFight();
        m_fight.SetOwner(this);

        if (GetRoleShowData() != null && GetRoleShowData().model != null)
        {
            m_skinnedMeshRenderer = m_gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            if (m_skinnedMeshRenderer != null)
            {
                //The shadow for character will be controlled by project shadow anyway. So don't receive shadow from project.
                m_skinnedMeshRenderer.receiveShadows = false;
                m_initialSize = m_skinnedMeshRenderer.bounds.size;
            }

            m_origiModelScale = GetRoleShowData().modelScale;
            m_cachedTrans.localScale = Vector3.one * m_origiModelScale;
            moveTransform.rotation = m_initRotation; AdjustPosition();
        }

        //Set up the character controller variables according to modelInfo.array
        //For all kinds of roles at different locations in this world, such as main role, remote role, monster, npc.
        //Has shiftCharacterControllerOrCollider to be fully functional.
        ShiftCharacterControllerOrCollider();

        //Set up the visibleReceiver to hook the animation process
        //This is needed for dynamic shadow
        if (m_skinnedMeshRenderer != null)
        {
            IcRoleVisibleReceiver visibleReceiver = m_skinnedMeshRenderer.gameObject.AddComponent<IcRoleVisibleReceiver>();
            if (visibleReceiver != null)
            {
                visibleReceiver.onVisible = this.OnVisible;
            }
        }

        //Initialize a node data structure within the gameobject to keep track of different parts of the role.
        InitActorNode();
        
        InitStateMachine();
        InitAnimator();

        //IcRoleAction and IcMoveController
        if (DoseRoleTypeCanMove())
        {
            m_roleAction = m_gameObject.AddComponent<IcRoleAction>();
            m_roleAction.owner = this;
            IcMoveController icMoveController = m_gameObject.AddComponent<IcMoveController>();
            if (icMoveController != null)
            {
                icMoveController.SetOwner(this);
            }

            if (CGameWorld.GetApp().IsUseNavMesh())
            {
                //AddComponplent navmeshagent
                InitNavmeshAgent();
            }
            else
            {
                InitMoveController();
            }
        }

        if (this == CGameWorld.FightRole())
        {
            CGameWorld.GetCameraManager().AdjustCamera();
            CGameWorld.GetMap().CompleteCameraAdjust = true;
            m_serverWalkRegulator = new IcRegulator(0.5f, false);
        }

        if (GetMap() != null)
            m_pathFinder = GetMap().GetGridGraph();

        //Display a hud attached to a node within the role
        InitHud();

        //Equipments must be after animator
        InitEquipment();

        m_roleEffect = m_gameObject.AddComponent<IcRoleEffect>();
        m_roleEffect.owner = this;

        //Lighting and effect (such as shader, shadow) for role entity
        if (this == CGameWorld.FightRole())
        {
            InitLight();

            IcNavigationSystem.Continue();

            IcCommonUIManager.Instance.GoToNpcFromDungeon();
        }

        //Initial appearance
        Appear();

        //Set up the walking path for some special monsters.
        //Initialize TriggerCommand.
        InitNPCPathAndTriggerCommand();

        CheckAfterEntityLoaded();

        SetRoleShowToDefault();
        SetRoleShowToEquip(false);

        //This code remove the tmp bundle for dependencies on client.
        CUtil.Destroy(m_gameObject.GetComponentInChildren<IcAssetBundle>());

        EnterMap();

        if (OnRoleLoaded != null)
        {
            OnRoleLoaded(this);
            ClearOnRoleLoadedEvent();
        }

        if (GetPlayerType() == ERoleType.EROLE_PLAYER)
        {
            int vipLv = this == CGameWorld.FightRole() ? CGameWorld.MainRole().GetVipLv() : GetVipLv();
            if (vipLv > 0)
            {
                SetVipEffect(vipLv);
            }
            UpdateTitle();
        }
    }

    private void ClearOnRoleLoadedEvent()
    {
        OnRoleLoaded = null;
    }

    protected virtual void CheckAfterEntityLoaded()
    {
    }

    public bool useGravity
    {
        get
        {
            if (CGameWorld.GetApp().IsUseNavMesh())
            {
                return false;
            }

            if (moveController!=null && moveController.aiPath!=null && moveController.aiPath.controller != null)
            {
                return moveController.aiPath.controller.gravity;
            }

            return false;
        }
        set
        {
            if (!CGameWorld.GetApp().IsUseNavMesh() && moveController != null && moveController.aiPath != null && moveController.aiPath.controller != null)
            {
                moveController.aiPath.controller.gravity = value;
            }
        }
    }

    protected void Appear()
    {
        if (this == CGameWorld.FightRole() && 
            (CGameWorld.GetGameHandler().m_bSwitchHeroByUI || CGameWorld.GetGameHandler().m_bSwitchHeroByDead) )
        {
            CBaseMap currentMap = CGameWorld.GetMap();
            if (currentMap != null && (int)currentMap.GetMapType() == (int)EMapType.EMT_MAINCITY_MAP)
            {
                AddEasyShadow();
                return;
            }

            CGameWorld.GetGameHandler().m_bSwitchHeroByUI = false;
            CGameWorld.GetGameHandler().m_bSwitchHeroByDead = false;
            int rt = TryChangeState(eAnimatorState.appear);
            if (rt == 1)
            {
                ChangeState(eAnimatorState.appear);
            }
            OnRoleAppear(false);
            Vector3 tarPos = GetPosition();
            Vector3 srcPos = tarPos + new Vector3(0, 10, 0);
            m_roleAction.Translate(srcPos, tarPos, 0.2f, (OnRoleAppear), true);
            CGameWorld.GetEffectManager().AddEffectPosition(8, GetPosition(), 0, GetRotation());
        }
        else
        {
            //add control skill imm effect
            if (this.IsControllSkillImm() && (int)this.GetMoveModel() == (int)ERoleMoveMode.EMT_JUMP)
            {
                CGameWorld.GetEffectManager().AddEffectFollow(100, GetNode(eActorNode.center), this);
            }

            AddEasyShadow();

            if (GetBornType() == (int)ERoleBornType.EBT_FROM_GROUND)
            {
                OnRoleAppear(false);
                Vector3 tarPos = GetPosition();
                Vector3 srcPos = tarPos - new Vector3(0, 2, 0);
                m_roleAction.Translate(srcPos, tarPos, 1, (OnRoleAppear), true);

                m_roleAction.StopAnimation(this, UnityEngine.Random.Range(0, 1f));

                CGameWorld.GetEffectManager().AddEffectPosition(2001, GetPosition(), 0, GetRotation());
            }
            else if (GetBornType() == (int)ERoleBornType.EBT_DOOR)
            {
                m_roleEffect.Fade(0, 1, 0.5f, false);
            }
            else if (GetBornType() == (int)ERoleBornType.EBT_CLIMB)
            {
                if (GetClimbSpeed() < float.Epsilon)
                {
                    IcLog.LogError(string.Format("climb speed of monster whose typeid = {0} is invalid ({1})", GetTypeId(), GetClimbSpeed()));
                    return;
                }

                int rt = TryChangeState(eAnimatorState.climb);
                if (rt == 1)
                {
                    if (IsMonster())
                    {
                        Hide(true);
                    }
                    ChangeState(eAnimatorState.climb);
                }

                OnRoleAppear(false);
                SetControlledByAI(false);
                Vector3 srcPos = GetPosition();
                IcEntityData data = GetExtraData();
                if (data != null)
                {
                    Vector3 displacement = data.GetFloat("climbHeight") * Vector3.up;
                    Vector3 tarPos = srcPos + displacement;
                    m_roleAction.Translate(srcPos, tarPos, displacement.y / GetClimbSpeed(), OnClimbEnd);
                    m_roleEffect.Fade(0, 1, 0.5f, false);
                }
                return;
            }

            if (GetBornType() != (int)ERoleBornType.EBT_NORMAL)
            {
                int rt = TryChangeState(eAnimatorState.appear, false);
                if (rt == 1)
                {
                    if (IsMonster())
                    {
                        Hide(true);
                    }
                    ChangeState(eAnimatorState.appear);
                }
            }
        }
    }

    private void OnClimbEnd(object param)
    {
        m_roleAction.StartCoroutine(ClimbEndCoroutine());
    }

    private IEnumerator ClimbEndCoroutine()
    {
        if (!HasState(eAnimatorState.climbEnd))
        {
            yield break;
        }

        bool changeState = false;
        while (true)
        {
            if (IsInState(eAnimatorState.climbEnd))
            {
                yield break;
            }

            if (!changeState)
            {
                int rt = TryChangeState(eAnimatorState.climbEnd);
                if (rt == 1)
                {
                    ChangeState(eAnimatorState.climbEnd);
                    changeState = true;
                }
            }

            yield return null;
        }
    }

    private void UpdatePosition()
    {
        DrawServerPosition();

        if (m_bDestinationInit && this != CGameWorld.FightRole())
        {
            m_serverDestinationEnd = CGameWorld.GetSceneManager().GetPosition(m_serverDestinationEndX, m_serverDestinationEndZ);
            if (!RunTo(m_serverDestinationEnd, false, true))
            {
                MoveTo(m_serverDestinationEnd, false, true, false);
            }

            m_bDestinationInit = false;
        }
    }

    private void UpdateAsFightRole()
    {
        if (this == CGameWorld.FightRole())
        {
            Vector2 d = IcJoystick.instance.direction;

            if (!CGameWorld.GetApp().IsDrama() && IcStickBinder.Instance != null && IcStickBinder.Instance.GetDirection() != Vector2.zero)
            {
                d = IcStickBinder.Instance.GetDirection();
            }

            if (d == Vector2.zero)
            {
                //StopMove会为main role导致bStopNow =true
                //即使还有向服务器请求相对移动，但之后出现客户端调用MoveTo() else br.bStopNow = true;
                //可能会导致当bStopNow=true时，客户端正常向服务器回复相对移动之后，main role不会停止的问题。
                if (lastStickControl)
                    StopMove();

                lastStickControl = false;
                m_notUsingTargetingSystem = false;
                m_joystickDir = Vector3.zero;

            }
            else
            {

                IcNavigationSystem.Stop();

                lastStickControl = true;

                if (cameraTrans == null)
                {
                    cameraTrans = CGameWorld.GetCameraManager().mainCamera.transform;
                }

                m_joystickDir = new Vector3(d.x, 0, d.y);
                m_joystickDir = cameraTrans.TransformDirection(m_joystickDir);
                m_joystickDir.y = 0;
                m_joystickDir.Normalize();

                RunOrMoveByJoystickState(m_joystickDir);
            }

            IcRole iar = GetFightAITarget();
            if (iar != null)
            {
                CGameWorld.MainRole().SetTargetEffect(iar);
            }
        }
    }

    public bool RunOrMove(Vector3 worldPos)
    {
        Vector3 dirOfMove = worldPos - GetPosition();
        dirOfMove.y = 0;
        dirOfMove.Normalize();
        if (m_joystickState == -1)
        {
            if (CGameWorld.GetGameHandler().m_bAttackButtonPressed)
            {
                if (m_roleAction != null)
                {
                    m_roleAction.RotateTowards(dirOfMove, 0.1f);
                }
            }
            else
            {
                return RunTo(worldPos, true, false);
            }
        }
        else if (m_joystickState == 1)
        {
            if (m_roleAction != null && IsMoveState())
            {
                m_roleAction.RotateTowards(dirOfMove, 0.1f);
            }
        }
        else if (m_joystickState == 2)
        {
            return MoveTo(worldPos, true, false, false);
        }

        return true;
    }

    void RunOrMoveByJoystickState(Vector3 dir3d)
    {
        if (m_joystickState == -1)
        {
            if (CGameWorld.GetGameHandler().m_bAttackButtonPressed)
            {
                if (m_roleAction != null)
                {
                    m_notUsingTargetingSystem = true;
                    m_roleAction.RotateTowards(dir3d, 0.1f);
                }
            }
            else
            {
                //only stop ai if it is in fight AI state
                ClearFightAI(1.0f);
                //stop if there's a collider in front
                //move several steps instead of endless target position
                Vector3 target = CalcSlideColliderTarget(dir3d);
                RunTo(target, true, true);
            }
        }
        else if (m_joystickState == 1)
        {
            if (m_roleAction != null && IsMoveState())
            {
                m_notUsingTargetingSystem = true;
                m_roleAction.RotateTowards(dir3d, 0.1f);
            }
        }
        else if (m_joystickState == 2)
        {
            Vector3 target = CalcSlideColliderTarget(dir3d);
            MoveTo(target, true, true, false);
        }
    }


    private Vector3 CalcSlideColliderTarget(Vector3 dir3d)
    {
        if (m_pathFinder != null)
        {
            return m_pathFinder.CalcSlideColliderTarget(GetPosition(), dir3d, 1f);
        }
        else
        {
            return GetPosition() + dir3d * 1f;
        }
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawRay(GetPosition(), m_joystickDir);
    }

    private void UpdateAstarData()
    {
        CBaseMap map = GetMap();

        if(map != null && moveController != null && moveController.aiPath != null )
           moveController.aiPath.constrainArea = map.AstarWalkArea;
    }

    public void UpdateRoleLogic()
	{
		if (IsStateAttr(4)) {
			return;
		}

		bool bChange = false;
		if(m_equipManager != null)
		{
			for(int i = 0; i < 7; i++)
			{
				if(m_showType[i] != m_showTypeOld[i])
				{
					TEquipNode equip = CGameWorld.GetEquipDataManager().GetEquip(m_showType[i]);

					if(equip != null)
					{
						equip.equipPart = i;
						OnEquip(equip, true, 0, 0, 0);
					}
					else
					{
						m_equipManager.RemoveEquipment(i);
					}

					m_showTypeOld[i] = m_showType[i];
					bChange = true;
				}
			}

            if (bChange)
            {
                IcHeroEquipManage m_HeroEquipManage = IcCommonUIManager.Instance.HeroEquipManage;
                if (m_HeroEquipManage != null && m_HeroEquipManage.m_modelView != null && m_HeroEquipManage.m_modelView.role == this)
                {
                    DestroyShow();
                }
            }

			for (int i = 0; i < 7; i++) {
				if(m_showEffectOld[i] != m_showEffect[i])
				{
					if(m_equipManager.IsEquipLoaded(i)){			
						if (m_showEffectOld[i] > 0) {
							m_equipManager.RemoveEffect(i, m_showEffectOld[i]);
						}
						if (m_showEffect[i] > 0) {
							m_equipManager.SetEffect(i, m_showEffect[i]);
						}

						m_showEffectOld[i] = m_showEffect[i];
						bChange = true;
					}
				}
			}

		}
	}

    public bool IsAllEquipmentLoaded()
    {
        bool bLoaded = true;

        for (int i = 0; i < 7; i++)
        {
            if (m_showTypeOld[i] != m_showType[i])
            {
                bLoaded = false;
                break;
            }
        }

        return bLoaded;
    }

    // 宠物身上装备
    public bool GivePetItem(CIsObject obj, bool bTry)
    {
        if (m_pEquipment == null)
        {
            return false;
        }

        if (bTry)
        {
            return m_pEquipment.GivePetItem(obj, true);
        }
        else
        {
            return SendGivePetItem(m_iDataId, obj);
        }
    }

    // 宠物脱掉装备
    public bool GetPetItem(EEquipPart ipart, bool bTry)
    {
        if (m_pEquipment == null)
        {
            return false;
        }

        if (bTry)
        {
            return (null != m_pEquipment.GetPetItem(ipart, true));
        }
        else
        {
            return SendGetPetItem(m_iDataId, ipart);
        }
    }

    // 宠物装备附加属性
    public bool PetAttachItem(CIsObject pObject)
    {
        if (pObject == null || GetEquipBox() == null)
        {
            return false;
        }

        if (m_pHoster != null && m_iHelpIndex >= 0)
        {
            m_pHoster.AttachOrDetachServant(false, this);
            GetEquipBox().PetAttachItem(pObject);
            m_pHoster.AttachOrDetachServant(true, this);
        }
        else
        {
            GetEquipBox().PetAttachItem(pObject);
        }
        return true;
    }

    // 宠物装备属性移除
    public bool PetDetachItem(CIsObject pObject)
    {
        if (pObject == null || GetEquipBox() == null)
        {
            return false;
        }

        if (m_pHoster != null && m_iHelpIndex >= 0)
        {
            m_pHoster.AttachOrDetachServant(false, this);
            GetEquipBox().PetDetachItem(pObject);
            m_pHoster.AttachOrDetachServant(true, this);
        }
        else
        {
            GetEquipBox().PetDetachItem(pObject);
        }

        return true;
    }

    // 将道具给宠物
    bool SendGivePetItem(int iPetId, CIsObject pObj)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket p = net.BeginWrite();
            if (p != null)
            {
                p.WriteShort((short)ECGType.ECG_PET);
                p.WriteByte((sbyte)EPetProtoType.EPP_ASK_LOAD_PET_ITEM);
                p.WriteInt(iPetId);
                p.WriteInt((int)pObj.m_oId);

                if (net.Send(p))
                {
                    CGameWorld.MainRole().GivePetItemNum++;
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGiveItem);
                    return true;
                }
            }
        }
        return false;
    }

    //脱宠物身上的装备
    bool SendGetPetItem(int iPetId, EEquipPart iPort)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket p = net.BeginWrite();
            if (p != null)
            {
                p.WriteShort((short)ECGType.ECG_PET);
                p.WriteByte((sbyte)EPetProtoType.EPP_ASK_UNLOAD_PET_ITEM);
                p.WriteInt(iPetId);
                p.WriteByte((sbyte)iPort);

                if (net.Send(p))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGetItem);
                    return true;
                }
            }
        }
        return false;
    }

    public bool IcRoleSetSkill(CBaseCreature m_selRole)
    {
        if (m_selRole == null)
        {
            return false;
        }

        m_skillIdList.Clear();
        m_unOpenSkills.Clear();

        for (int i = 0; i < (int)EServantSkill.ESS_COUNT; ++i)
        {
            CBaseSkill skill = m_selRole.FindSkill(m_selRole.GetActiveSkill(i));
            if (skill != null)
            {
                m_skillIdList.Add(skill);
            }
            else
            {
                if (m_selRole.GetActiveSkill(i) != 0)
                {
                    m_unOpenSkills.Add(m_selRole.GetActiveSkill(i));
                }
            }
        }

        {
            int i = 0;
            for (; i < 2; ++i)
            {
                CBaseSkill ss = m_selRole.FindSkill(m_selRole.GetPassiveSkill(i));
                if (ss != null)
                {
                    m_skillIdList.Add(ss);
                    continue;
                }
                else
                {
                    ss = m_selRole.TryLearnSkill(m_selRole.GetPassiveSkill(i));
                    if (ss != null)
                    {
                        m_unOpenSkills.Add(m_selRole.GetPassiveSkill(i));
                        continue;
                    }

                    if (m_selRole.GetPassiveSkill(i) != 0)
                    {
                        m_unOpenSkills.Add(m_selRole.GetPassiveSkill(i));
                    }
                }
            }
        }

        for(int i = 0; i < 5; ++i)
        {
            if (m_unOpenSkills.Count > i)
            {
                continue;
            }

            m_unOpenSkills.Add(0);
        }

        int index = 0;
        bool bFind = false;
        for(int i = 0; i < 5; ++i)
        {
            if(m_skillIdList.Count > i)
            {
                int lvl = m_skillIdList[i].m_iLevel;
                int needLevel = lvl + 1;
                int needVipLevel = 1 + m_skillIdList[i].m_iLevel / 10;
                int needChFGeLi = lvl * needLevel * m_skillIdList[i].m_pAttrInfo.GetLevelInfo(1, (int)EAttributeType.EATTR_TWU);
                if (!bFind)
                {
                    int masterLvl = m_selRole.GetAttr((int)EAttributeType.EATTR_LEVEL);
                    if (masterLvl >= needLevel && needChFGeLi <= CGameWorld.MainRole().GetSaveAttr((int)EAttributeType.EATTR_TWU)
                        && needVipLevel <= CGameWorld.MainRole().GetSaveAttr((int)EAttributeType.EATTR_JOB_LEVEL))
                    {
                        bFind = true;
                        break;
                    }
                }                
            }
            else
            {
                int skillTypeId = m_unOpenSkills[index++];
                CBaseSkill skill = CGameWorld.GetSkillManager().FindSkill(skillTypeId);
                if (skill != null)
                {
                    int lvl = skill.m_iLevel;
                    int needLevel = lvl + 1;
                    int needVipLevel = 1 + skill.m_iLevel / 10;
                    int needChFGeLi = lvl * needLevel * skill.m_pAttrInfo.GetLevelInfo(1, (int)EAttributeType.EATTR_TWU);
                    if (!bFind)
                    {
                        int masterLvl = m_selRole.GetAttr((int)EAttributeType.EATTR_LEVEL);
                        if (masterLvl >= needLevel && needChFGeLi <= CGameWorld.MainRole().GetSaveAttr((int)EAttributeType.EATTR_TWU)
                                && needVipLevel <= CGameWorld.MainRole().GetSaveAttr((int)EAttributeType.EATTR_JOB_LEVEL))
                        {
                            bFind = true;
                            break;
                        }
                    }                    
                }
            }
        }        

        return bFind;
    }

    public bool IsCanAdvance()
    {
        int upGradeLevel = GetAttr((int)EAttributeType.EATTR_UPGRADE_LEVEL);
        int needItemNum = 0;
        stQualityLvlInfo info = CGameWorld.GetRoleManager().GetQualityLvl(upGradeLevel);
        if (info == null)
        {
            return false;
        }
        //等级不够
        //改为小于，宠物的基础开孔改为开启等级
        if (GetAttr((int)EAttributeType.EATTR_LEVEL) < info.m_iOpenLvl)
        {
            return false;
        }

        // 因为增加一个稀有度1，2，3，4。实际为1，10，20，30
        //孔数不够
        if (GetAttr((int)EAttributeType.EATTR_HOLE_COUNT) < upGradeLevel / 10)
        {
            return false;
        }
        bool bFlag = false;
        CIsItem pItem = null;
        for (int i = 0; i < 2; ++i)
        {
            if (info.m_iItemId[i] < 1 || info.m_iItemNum[i] < 1)
                continue;
            pItem = CGameWorld.GetItemManager().Search(info.m_iItemId[i]);
            if (pItem == null)
                continue;
            if (pItem.m_eType == EIsType.EIS_ITEM_DEBRIS || pItem.m_eType == EIsType.EIS_SEVANT_DEBRIS)//如果是碎片
            {
                needItemNum = CGameWorld.GetDebrisManage().GetDebrisCount(pItem.m_iItemID);
            }
            else
            {
                needItemNum = CGameWorld.MainRole().GetBackPack().Count(pItem.m_iItemID);
            }
            if (needItemNum >= info.m_iItemNum[i])
                bFlag = true;
            else
            {
                return false;
            }
        }

        return bFlag;
    }

    public bool IsCanStrength()
    {
        CIsObject[] all = GetEquipBox().GetAllItem();
        for (int i = 0; i < (int)(ENpcEquipPart.ENEQ_BUTTON + 1); i++)
        {
            CIsObject item = all[i];
            if (item != null)
            {
                if (JudgeStrengthCondition(item))
                    return true;
            }
        }

        return false;
    }

    private bool JudgeStrengthCondition(CIsObject cObj)
    {
        int lvl = cObj.QueryData().GetAttr((int)ERoleAttr.ERA_StrengthPoint);
        int maxLvl = CGameWorld.GetStrengthMaxlvl();
        if (lvl >= maxLvl)
        {
            return false;
        }
        int itemid = 0, num = 0;
        int needmoney = CGameWorld.GetItemManager().GetStrengthNeed(cObj, ref itemid, ref num, 1);
        if (needmoney > 0)
        {
            if (needmoney > CGameWorld.MainRole().GetSaveAttr((int)EAttributeType.EATTR_TWU))
            {
                return false;
            }
        }

        if (itemid > 0 && num > 0)
        {
            if (CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK).Count(itemid) < num)
                return false;
        }

        return true;
    }

    public void ReadShow(CG_CmdPacket pPacket)
    {
        int val = 0;
        int part = 0;

        for (int i = 0; i < (int)EEquipPart.EEQUIPPART_COUNT; ++i)
        {
            val = (int)pPacket.ReadShort();
            part = (int)pPacket.ReadSByte();
            if (val < 1)
            {
                val = GetRoleShowData().showEquipTable[i];
            }
            if (val > 0)
            {
                SetShowType(i, val, part);
            }
        }
    }
}
