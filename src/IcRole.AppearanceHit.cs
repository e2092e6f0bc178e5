/*
 * Applies appearance, movement, collision, HUD, VIP wing and skill-hit behaviour to a client-side
 * role. Appearance flows from SetRoleShowToEquip through SetShowItemType into SetShowType, which
 * writes the per-slot m_showType and m_showEffect arrays and calls UpdateRoleLogic only when
 * something changed. The init helpers attach or reuse components on m_gameObject and return early
 * when it is null. VIP effects share the m_vipEffects id list, which is cleared before each new
 * set is created and coloured once each effect finishes loading. HitOfSkill branches on path
 * skills and then on class type, producing camera shake, projectiles, buffs, chained damage or
 * summoned pets, and registers path clones with m_pSkillpack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class IcRole : CBaseCreature
{
    #region 主要属性
    /// <summary>
    /// 设置时装
    /// </summary>
    public bool SetShowType(int iIndex, int iShowType = 0, int iEffectIndex = 0, bool bUpdate = true)
    {
        // Rejects slot indices outside [0, EIS_Max) so that m_showType and m_showEffect are never
        // indexed out of range; false here means nothing was changed.
        if (iIndex < 0 || iIndex >= (int)EItemShow.EIS_Max)
        {
            return false;
        }

        // Records whether the show type or its effect changed; the flag both gates the refresh
        // below and is the return value.
        bool bUseNewShowType = false;

        if (m_showType[iIndex] != iShowType)
        {
            bUseNewShowType = true;
            m_showType[iIndex] = iShowType;
        }

        // The effect lookup runs only when iEffectIndex lies in [0, EE_Max]. A negative index
        // leaves the stored effect as it is, so a change of type alone can still return true. The
        // effect is looked up with the new show type, so the same index can give different effects
        // for different show types.
        if (iEffectIndex >= 0 && iEffectIndex <= (int)EEquipEffect.EE_Max)
        {
            int newEffect = CGameWorld.GetEquipDataManager().GetEffect(iShowType, iEffectIndex);
            if (m_showEffect[iIndex] != newEffect)
            {
                bUseNewShowType = true;
                m_showEffect[iIndex] = newEffect;
            }
        }

        // Passing bUpdate=false lets a caller change several slots and refresh once afterwards;
        // the change flag is still returned.
        if (bUpdate && bUseNewShowType)
        {
            UpdateRoleLogic();
        }

        return bUseNewShowType;
    }

    /// <summary>
    /// 影子颜色
    /// </summary>
    /// <param name="color"></param>
    public void SetColor(Color color, float time)
    {
        // Does nothing when the role has no m_roleEffect.
        if (m_roleEffect != null)
        {
            m_roleEffect.SetColor(color, time);
        }
    }

    /// <summary>
    /// 按攻击属性设置颜色
    /// </summary>
    /// <param name="attackAttr"></param>
    public void SetAttackAttr(int attackAttr, float time)
    {
        // Only element values from EE_Metal through EE_Water inclusive map to a colour; any other
        // value returns and leaves the current colour untouched.
        if (attackAttr<(int)CDataDefine.EElement.EE_Metal || attackAttr>(int)CDataDefine.EElement.EE_Water)
        {
            return;
        }
        Color c = CRoleDefine.GetAttrColor(attackAttr);
        SetColor(c, time);
    }

    /// <summary>
    /// 设置时装类型
    /// </summary>
    /// <param name="pItem">时装</param>
    /// <param name="iEffectLvl">特效等级</param>
    /// <returns>是否可以设置时装</returns>
    public bool SetShowItemType(CIsItem pItem, int iEffectLvl = 0, bool bGet = true)
    {
        if (pItem == null)
        {
            return false;
        }

        // The item's own show slot decides which appearance slot is written, and it is
        // range-checked the same way SetShowType checks it.
        int iIndex = pItem.m_iShowIndex;
        if (iIndex < 0 || iIndex >= (int)EItemShow.EIS_Max)
        {
            return false;
        }

        // 用当前装备的显式方式
        int iShowType = GetRoleShowData().showEquipTable[iIndex];

        // With bGet true, the slot keeps the type from the role's show table. With bGet false, the
        // item's m_iShowType is used only when the item has no metier restriction, is a ride, one
        // of the listed weapon or armor types or a wing, or its metier equals the role's EA_metier
        // attribute. Example: an armor item with a different metier and none of the listed types
        // keeps the table's type.
        if (!bGet)
        {
            // 优先用新穿起来装备的显示方式，可能会不同于目前当前装备的显式方式
            if (pItem.m_iMetier == (int)EItemMetier.EIM_none ||
                pItem.m_eType == EIsType.EIS_Ride ||
                pItem.m_eType == EIsType.EIS_ZS_Weapon ||
                pItem.m_eType == EIsType.EIS_SZ_Armor ||
                pItem.m_eType == EIsType.EIS_Wing ||
                GetAttr((int)EFighterAttr.EA_metier) == pItem.m_iMetier)
            {
                iShowType = pItem.m_iShowType;
            }
        }

        // The effect level is passed as SetShowType's effect index, and bUpdate stays at its
        // default, so each changed slot refreshes the role immediately.
        return SetShowType(iIndex, iShowType, iEffectLvl);
    }

    /// <summary>
    /// 根据当前装备设置时装类型
    /// </summary>
    public void SetRoleShowToEquip(bool bMainRole = false)
    {
        // Without an equipment container no slot is touched.
        if (m_pEquipment != null)
        {
            CIsObject pObject = null;

            // Walks the first nine m_PetItem entries. Empty entries, and items that IsCanShowItem
            // rejects for this role and the bMainRole flag, are skipped.
            for (int i = 0; i < 9; ++i)
            {
                pObject = m_pEquipment.m_PetItem[i];
                if (pObject != null)
                {
                    if (!IsCanShowItem(pObject.QueryItem(), bMainRole))
                    {
                        continue;
                    }

                    // bGet=false makes each equipped item's own show type take priority. Each call
                    // can trigger its own UpdateRoleLogic, so several changed slots cause several
                    // refreshes.
                    SetShowItemType(pObject.QueryItem(), pObject.GetMingKeEffectLvl(), false);
                }
            }
        }
    }

    /// <summary>
    /// 设置时装类型为不可见
    /// </summary>
    public void SetRoleShowToDefault()
    {
        // Resets m_showTypeOld and m_showEffectOld to 0 for every slot; the current m_showType and
        // m_showEffect arrays keep their values.
        int iShowIndex = 0;
        while (iShowIndex < (int)EItemShow.EIS_Max)
        {
            m_showTypeOld[iShowIndex] = 0;

            // 清空播放的特效
            m_showEffectOld[iShowIndex] = 0;

            ++iShowIndex;
        }
    }
    #endregion

    #region 装备
    /// <summary>
    /// Creates a new equipment manager owned by this role and hands it m_actor as it stands at call
    /// time, so the order relative to InitActorNode decides whether a value is passed.
    /// </summary>
    public void InitEquipment()
    {
        m_equipManager = new IcEquipManager();
        m_equipManager.SetOwner(this);
        m_equipManager.Initialize(m_actor);
    }
    #endregion

    #region 运动
    private void InitMoveController()
    {
        if (m_gameObject == null)
        {
            return;
        }

        // The result is dereferenced without a check, so the game object must already carry an
        // IcMoveController.
        moveController = m_gameObject.GetComponent<IcMoveController>();

        moveController.SetOwner(this);
        moveController.aiPath.SetOwner(this);
        // Each call adds another OnTargetReached subscription to the path's reach callback.
        moveController.aiPath.reachCallback += OnTargetReached;
        // Every born type except EBT_DayuBoss is sent to its current position offset by
        // s_dropProtect, with the flag argument set to true; that boss type keeps its placement.
        if (GetBornType() != (int)EBornType.EBT_DayuBoss)
        {
            moveController.MoveTo(moveTransform.position - s_dropProtect, true);
        }

        // A new IcSimpleController is added, used as the path's controller, and pointed back at
        // this role, so the path and the controller both reach the role.
        var simpleController = m_gameObject.AddComponent<IcSimpleController>();
        moveController.aiPath.controller = simpleController;
        simpleController.owner = this;
    }

    private void InitNavmeshAgent()
    {
        if (m_gameObject == null)
        {
            return;
        }

        // Every role gets a navmesh agent; roles for which IsMonster(true) is true also get a
        // NavMeshObstacle.
        navmeshAgent = m_gameObject.AddComponent<IcNavmeshAgent>();
        navmeshAgent.owner = this;

        if (IsMonster(true))
        {
            navmeshObstacle = m_gameObject.AddComponent<NavMeshObstacle>();
        }
    }

    /// <summary>
    /// 计算可以走的最近位置
    /// </summary>
    /// <param name="worldPos"></param>
    /// <returns></returns>
    public Vector3 CalcPositionReachable(Vector3 worldPos)
    {
        // Falls back to the requested position unchanged when there is no move controller or path
        // component.
        Vector3 reachablePos = worldPos;

        if (moveController != null && moveController.aiPath != null)
        {
            // The path component writes the nearest reachable point into reachablePos, overwriting
            // the fallback.
            moveController.aiPath.CalcPositionReachable(worldPos, out reachablePos);
        }

        return reachablePos;
    }

    public bool IsPositionReachable(Vector3 worldPos)
    {
        if (moveController != null && moveController.aiPath != null)
        {
            return moveController.aiPath.IsPositionReachable(worldPos);
        }

        // Without a path component every position is reported unreachable.
        return false;
    }

    public bool IsPositionNonBlock(Vector3 worldPos)
    {
        // Returns true for every position.
        return true;
    }
    #endregion

    #region 寻路
    public bool LineOfSightTestFotSensory(Vector3 src, Vector3 dest)
    {
        // Without a path finder the test reports no line of sight.
        if (m_pathFinder != null)
        {
            int sx = 0;
            int sy = 0;
            // Both world points are converted to the scene manager's integer server coordinates,
            // which is the form the path finder's test takes.
            CGameWorld.GetSceneManager().GetServerPosition(src, out sx, out sy);

            int dx = 0;
            int dy = 0;
            CGameWorld.GetSceneManager().GetServerPosition(dest, out dx, out dy);

            return m_pathFinder.LineOfSightTestFotSensory(sx, sy, dx, dy);
        }

        return false;
    }
    #endregion

    #region 碰撞
    private void ShiftCharacterControllerOrCollider()
    {
        if (m_gameObject == null)
        {
            return;
        }

        // GetComponentInChildren also searches the root object. When a controller is found, a new
        // one is added on the root, copies the found one's shape values, and the found one is
        // destroyed.
        var controller = m_gameObject.GetComponentInChildren<CharacterController>();
        if (controller != null)
        {
            m_characterController = m_gameObject.AddComponent<CharacterController>();
            // If AddComponent yields nothing, the found controller is left in place and no radius
            // is updated.
            if (m_characterController == null)
            {
                return;
            }

            m_characterController.slopeLimit = controller.slopeLimit;
            m_characterController.stepOffset = controller.stepOffset;
            m_characterController.center = controller.center;
            m_characterController.radius = controller.radius;
            m_characterController.height = controller.height;

            // The path controller's radius is synced only for roles whose move model is not
            // EMoveModel_Unable and which have a move controller.
            if (GetMoveModel() != EMoveModel.EMoveModel_Unable && moveController != null)
            {
                moveController.aiPath.controller.radius = controller.radius;
            }

            // The bounding radius is scaled by the original model scale; for example, radius 0.5
            // with m_origiModelScale 2 gives m_fBRadius 1.0.
            m_fBRadius = controller.radius * m_origiModelScale;

            // Destroyed only after all its values have been copied.
            CUtil.Destroy(controller);
        }
    }


    #endregion


    #region 脚本节点
    protected void InitActorNode()
    {
        if (m_gameObject == null)
        {
            return;
        }

        // Reuses an existing IcActor or adds one, then refreshes its nodes from the game object.
        m_actor = m_gameObject.GetComponent<IcActor>();
        if (!m_actor)
        {
            m_actor = m_gameObject.AddComponent<IcActor>();
        }

        UpdateActorNode();
    }

    public void UpdateActorNode()
    {
        if (m_actor == null)
        {
            return;
        }


        // A failed update is only logged; the role keeps whatever nodes the actor already holds.
        if (!m_actor.UpdateNode(m_gameObject))
        {
            IcLog.LogWarning(string.Format("RoleActor UpdateActorNode failed."));
        }
    }

    public void UpdateWeaponNode()
    {
        if (m_actor == null)
        {
            return;
        }

        // Refreshes only the missile node, for example after the weapon model changes.
        if (!m_actor.UpdateNode(m_gameObject, eActorNode.missile))
        {
            IcLog.LogWarning(string.Format("RoleActor UpdateWeaponNode failed."));
        }
    }
    #endregion

    #region HUD

    public float GetRoleHeight()
    {
        // Height is the world Y scale times the initial model height; for example, lossyScale.y
        // 1.5 and m_initialSize.y 2 give 3. Returns 0 when there is no cached transform.
        return m_cachedTrans != null ? m_cachedTrans.lossyScale.y * m_initialSize.y : 0.0f;
    }

    protected void InitHud()
    {
        m_hud = new IcRoleHud(this);
        m_hud.InitHud();
    }

    protected void UpdateHud()
    {
        // The HUD is refreshed only while the role is visible and has an animator.
        if (m_hud != null && m_animator != null && isVisible)
        {
            m_hud.UpdateHud();
        }
    }

    public void UpdateTitle()
    {
        if (m_hud != null)
        {
            m_hud.UpdateTitle();
        }
    }

    public void UpdateHpColor()
    {
        if (m_hud != null)
        {
            m_hud.UpdateHpColor();
        }
    }

    public string GetLastName()
    {
        if (m_hud != null)
        {
            // Returns null when no HUD was created.
            return m_hud.LastName;
        }
        return null;
    }
    #endregion

    #region VIP光环

    /// <summary>
    /// 设置VIP特效
    /// </summary>
    /// <param name="vipLvl"></param>
    public void SetVipEffect(int vipLvl)
    {
        // Levels outside 1..15 return without clearing the effects already shown.
        if (vipLvl < 1 || vipLvl > 15)
        {
            return;
        }

        // A missing VIP table row also returns before anything is cleared.
        stVipLevel vipData = CGameWorld.GetItemManager().GetVipPower(vipLvl);
        if (vipData == null)
        {
            return;
        }


        // The id list is created on first use.
        if (m_vipEffects == null)
        {
            m_vipEffects = new List<long>(7);
        }

        // Old effects are removed before new ones are added, so ids from earlier levels do not
        // accumulate.
        ClearVipEffect();

        // Levels 2..9 take count and colour from the VIP table, levels 10..15 use the fixed cases
        // below, and level 1 only clears the effects.
        if (vipLvl > 1 && vipLvl < 10)
        {
            // 各翅膀片数，角度，颜色信息不同
            int needCount = vipData.m_iEffectCount;

            Color wingColor = vipData.m_effectColor;

            int wingEffectId = 49;

            // Ids that are not positive are not stored, so the list can hold fewer entries than
            // needCount.
            for (int i = 0; i < needCount; ++i)
            {
                long effectId = CGameWorld.GetEffectManager().AddEffectFollow(wingEffectId, GetNode(eActorNode.blood), this);
                if (effectId > 0)
                {
                    m_vipEffects.Add(effectId);
                }
            }

            if (needCount > 0)
            {
                // Spreads the wings evenly around the vertical axis; for example, 4 wings give 90
                // degrees, so rotations are 0, 90, 180 and 270. The spacing uses needCount even
                // when fewer ids were stored.
                float angleOffset = 360f / needCount;

                for (int i = 0; i < m_vipEffects.Count; ++i)
                {
                    // 设置翅膀两层旋转角度
                    IcEffectFollow e = CGameWorld.GetEffectManager().GetEffect(m_vipEffects[i]) as IcEffectFollow;
                    if (e != null)
                    {
                        e.cachedTrans.localRotation = Quaternion.AngleAxis(i * angleOffset, Vector3.up);

                        // The colour is applied only after the effect has loaded. The callback
                        // carries the effect and a one-element Color array, which is the shape
                        // SetVipEffectColor checks for.
                        IcEffectCallback callback = new IcEffectCallback();
                        callback.onEffectLoad = SetVipEffectColor;
                        callback.parameters = new object[] { e, new Color[] { wingColor } };
                        e.onLoadedCB = callback;
                    }
                }
            }
        }
        else if (vipLvl >= 10)
        {
            Color c = Color.white;
            int needCount = 0;
            int effectId = 0;
            // Each level from 10 to 15 picks a colour, a wing count and an effect id, which are
            // then passed to the private overload.
            switch (vipLvl)
            {
                case 10:
                    c = new Color(0.0f, 0.044444444f, 1.0f);
                    needCount = 3;
                    effectId = 61;
                    break;
                case 11:
                    c = new Color(0.75555557f, 0.73333335f, 0.0f);
                    needCount = 1;
                    effectId = 61;
                    break;
                case 12:
                    c = new Color(0.44444445f, 0.0f, 1.0f);
                    needCount = 2;
                    effectId = 61;
                    break;
                case 13:
                    c = new Color(0.057777777f, 0.58666664f, 1.0311111f);
                    needCount = 1;
                    effectId = 62;
                    break;
                case 14:
                    c = Color.white;
                    needCount = 2;
                    effectId = 62;
                    break;
                case 15:
                    c = new Color(0.75555557f, 0.73333335f, 0.0f);
                    needCount = 2;
                    effectId = 62;
                    break;
            }
            SetVipEffect(effectId, needCount, c);

        }
    }

    /// <summary>
    /// 设置翅膀
    /// </summary>
    /// <param name="effectId"></param>
    /// <param name="needCount"></param>
    /// <param name="c"></param>
    private void SetVipEffect(int effectId, int needCount, Color c)
    {
        // Same steps as the level 2..9 branch, but with the effect id, count and colour given by
        // the caller.
        for (int i = 0; i < needCount; ++i)
        {
            long id = CGameWorld.GetEffectManager().AddEffectFollow(effectId, GetNode(eActorNode.blood), this);
            if (id > 0)
            {
                m_vipEffects.Add(id);
            }
        }

        // For example, needCount 3 places wings at 0, 120 and 240 degrees.
        float angleOffset = 360f / needCount;

        for (int i = 0; i < m_vipEffects.Count; ++i)
        {
            // 设置翅膀两层旋转角度
            IcEffectFollow e = CGameWorld.GetEffectManager().GetEffect(m_vipEffects[i]) as IcEffectFollow;
            if (e != null)
            {
                e.cachedTrans.localRotation = Quaternion.AngleAxis(i * angleOffset, Vector3.up);

                IcEffectCallback callback = new IcEffectCallback();
                callback.onEffectLoad = SetVipEffectColor;
                callback.parameters = new object[] { e, new Color[] { c } };
                e.onLoadedCB = callback;
            }
        }
    }

    /// <summary>
    /// 设置特效颜色
    /// </summary>
    /// <param name="ps"></param>
    private void SetVipEffectColor(params object[] ps)
    {
        // Does nothing unless exactly two parameters arrive: the effect and its one-element colour
        // array.
        if (ps != null && ps.Length == 2)
        {
            // These are direct casts, so parameters of other types throw InvalidCastException
            // rather than being skipped.
            IcEffectFollow effect = (IcEffectFollow)ps[0];
            Color[] color = (Color[])ps[1];

            if (effect != null && color != null && color.Length == 1)
            {
                TrailRenderer trailNode = effect.GetComponentInChildren<TrailRenderer>();

                ParticleSystem[] particleSystems = effect.GetComponentsInChildren<ParticleSystem>();

                if (trailNode != null)
                {
                    // Renderer.material returns this renderer's own material instance, so only
                    // this trail takes the _TintColor tint.
                    Material m = trailNode.material;
                    m.SetColor("_TintColor", color[0]);
                    trailNode.material = m;
                }

                if (particleSystems != null)
                {
                    for (int i = 0; i < particleSystems.Length; ++i)
                    {
                        // Every particle system under the effect gets the same start colour.
                        particleSystems[i].startColor = color[0];
                    }
                }

            }
        }
    }

    /// <summary>
    /// 清除VIP翅膀
    /// </summary>
    public void ClearVipEffect()
    {
        // Removes each tracked effect from the effect manager and empties the list; before the
        // first SetVipEffect the list is null and nothing happens.
        if (m_vipEffects != null)
        {
            for (int i = 0; i < m_vipEffects.Count; ++i)
            {
                long effectId = m_vipEffects[i];
                CGameWorld.GetEffectManager().RemoveEffect(effectId);
            }
            m_vipEffects.Clear();
        }
    }
    #endregion

    /// <summary>
    /// 设置军衔
    /// </summary>
    /// <param name="junxian"></param>
    public void SetJunXian(int junxian)
    {
        // The title is refreshed right after the id is stored so the HUD reflects the new value.
        m_iJunXianId = junxian;

        UpdateTitle();
    }

    #region ICCharactor 接口实现
    /// <summary>
    /// 战斗标识
    /// </summary>
    public bool fighting { get; set; }
    /// <summary>
    /// 发射飞剑
    /// </summary>
    public long LaunchSwordAttack(eEffectObjectClient effectObj/*攻击方式，必须符合剑攻击方式*/, List<IcRole> targetRoles/*攻击对象, 动态片需要此*/, params float[] args/*flightTime, swordFacineId, attackScope, attackRange*/)
    {
        // Returns -1 unless exactly four args are given; args[2] and args[3] are later read as
        // scope and range.
        if (args == null || args.Length != 4)
        {
            return -1;
        }

        Transform[] targetPoints = null;
        if (targetRoles != null && targetRoles.Count > 0)
        {
            // One slot per target role. Missing or unloaded roles leave a null slot, so indices
            // stay aligned with targetRoles.
            targetPoints = new Transform[targetRoles.Count];
            for (int i = 0; i < targetRoles.Count; ++i)
            {
                var r = targetRoles[i];
                if (r != null && r.GetGameObject() != null)
                {
                    targetPoints[i] = r.GetNode(eActorNode.blood).transform;
                }
                else
                {
                    targetPoints[i] = null;
                }
            }
        }

        // LinearChase is the default for every effect type except rotate-around and split-shot.
        IcEquipSwordController.AttackStyle style = IcEquipSwordController.AttackStyle.LinearChase;
        if (effectObj == eEffectObjectClient.EFFECT_ROTATE_AROUND)
        {
            style = IcEquipSwordController.AttackStyle.RotateAround;
        }
        else if (effectObj == eEffectObjectClient.EFFECT_SPLIT_SHOT)
        {
            style = IcEquipSwordController.AttackStyle.SplitShot;
        }

        if (m_equipManager != null)
        {
            // With no target roles, chase and rotate-around styles aim at world positions computed
            // ahead of the role from scope, range and sword count. Split shot falls through with
            // null target points.
            if (targetPoints == null)
            {
                if (style == IcEquipSwordController.AttackStyle.LinearChase || style == IcEquipSwordController.AttackStyle.RotateAround)
                {

                    Vector3[] targets = IcMathUtil.CalcEmitTargets(GetPosition(), GetForward(), args[2], args[3], GetSwordsCount());
                    return m_equipManager.LaunchAttack(style, targets, args);
                }
            }

            return m_equipManager.LaunchAttack(style, targetPoints, args);
        }

        // Returns -1 when there is no equipment manager.
        return -1;
    }

    public int GetSwordsCount()
    {
        // Returns 0 when there is no equipment manager.
        return m_equipManager != null ? m_equipManager.GetSwordsCount() : 0;
    }

    public void GetSwordStatus(out long launchCount, out bool finish, List<Vector3> position)
    {
        if (m_equipManager != null)
        {
            m_equipManager.GetSwordStatus(out launchCount, out finish, position);
        }
        else
        {
            // Without a manager, reports launch count -1 and finished, and empties the caller's
            // list, so position must not be null.
            launchCount = -1;
            finish = true;
            position.Clear();
        }
    }

    /// <summary>
    /// 增加计数器
    /// </summary>
    /// <param name="num"></param>
    public void IncreaseHitCounter(int num)
    {
        // Does nothing when the role has no hit counter.
        if (m_hitCounter != null)
        {
            m_hitCounter.Increase(num);
        }
    }

    /// <summary>
    /// modelscale
    /// </summary>
    /// <param name="rate"></param>
    public void ChangeModelScale(float rate)
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.ChangeScale(rate);
        }
    }

    /// <summary>
    /// 描边
    /// </summary>
    /// <param name="bLine"></param>
    /// <param name="c"></param>
    public void SetOutline(bool bLine, Color c)
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.SetOutline(bLine, c);
        }
    }

    public bool IsOutLine()
    {
        return m_roleEffect != null ? m_roleEffect.isOutline : false;
    }

    public void TurnToAttack(Vector3 dir)
    {
        // Uses the role's attack turning time as the turn speed.
        TurnTo(dir, GetTurningTimeAttack());
    }

    public void TurnTo(Vector3 dir, float turningSpeed)
    {
        if (m_roleEffect != null)
        {
            m_roleEffect.TurnTo(dir, turningSpeed);
        }
    }

    /// <summary>
    /// 服务器端发送伤害值，Hit抖动
    /// </summary>
    private void HitOfSkill(CBaseSkill skill, int hitIndex)
    {
        if (skill == null)
        {
            return;
        }

        // The camera shakes only for the fight role or when IsControllSkillImm is true; the
        // projectile and damage logic below runs for every role.
        if (this == CGameWorld.FightRole() || IsControllSkillImm())
        {
            // The integer overload of Random.Range excludes its upper bound, so index is 0..99.
            int index = UnityEngine.Random.Range(0, 100);
            // The shock attribute encodes both chance and style. A negative value shakes by
            // default with chance |value|; 0..100 shakes along camera forward times 1.2; above 100
            // subtracts 100 for the chance and shakes by 1.8. Example: 130 gives a 30 percent
            // chance of the 1.8 shake; -40 gives a 40 percent chance of the default shake.
            int shockProb = skill.GetAttr((int)ESkillAttr.ESATTR_SHOCK_PROB);
            // 为什么 shaked 加 100
            var shaked = (shockProb > 100);
            var rate = Mathf.Abs(shockProb);
            if (shaked)
                rate -= 100;
            if (rate > index)
            {
                // 抖动设定
                if (shockProb < 0)
                {
                    CGameWorld.GetCameraManager().ShakeCamera();
                }
                else
                {
                    // 朝向抖动
                    if (shaked)
                    {
                        Vector3 camDir = CGameWorld.GetCameraManager().Forward();
                        CGameWorld.GetCameraManager().ShakeCamera(camDir * 1.8f);
                    }
                    else
                    {
                        Vector3 camDir = CGameWorld.GetCameraManager().Forward();
                        CGameWorld.GetCameraManager().ShakeCamera(camDir * 1.2f);
                    }
                }
            }
        }

        // Path skills launch projectiles, and the kind is chosen by the client effect object type.
        if (skill.IsPathSkill())
        {
            int flyId = skill.GetAttr((int)ESkillAttr.ESATTR_FLY_ID);
            // A zero fly id is only logged; the projectile is still launched with it.
            if (flyId == 0)
            {
                IcLog.LogWarning(string.Format("skill effect SATTR_FLY_ID is 0, skillId={0}.", skill.m_iTypeId));
            }

            if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_MISSILE)
            {
                // Each projectile works on a copy tagged with this caster's id, so the original
                // skill is not changed by the launch.
                CBaseSkill clone = skill.CreateCopy();
                clone.mCasterId = GetId();

                eActorNode node = clone.GetSkillInfo().m_actorNode;
                GameObject missileNode = GetNode(node);
                if (missileNode != null)
                {
                    Vector3 dir = GetForward();
                    IcRole target = skill.GetCachedTarget();
                    if (target != null)
                    {
                        // missileTarget is used only when there is no cached target, so in
                        // practice it is the damage range along the role's forward from the node.
                        dir = target.GetPosition() - missileNode.transform.position;
                    }
                    Vector3 missileTarget = missileNode.transform.position + dir * clone.GetDamageRange();

                    int bezierAmount = clone.GetAttr((int)ESkillAttr.ESATTR_BEZIER_AMOUNT);
                    if (target == null)
                    {
                        // Without a target, a missile flies to a fixed point on a bezier path;
                        // with one, a tracer follows the target's blood node.
                        clone.mEffectId = CGameWorld.GetEffectManager().AddEffectMissile(flyId, missileNode, missileTarget, clone.GetFlySpeed(), bezierAmount);
                    }
                    else
                    {
                        clone.mEffectId = CGameWorld.GetEffectManager().AddEffectTracer(flyId, missileNode, target.GetNode(eActorNode.blood), clone.GetFlySpeed());
                    }

                    // The launch position is stored on the clone before it is handed to the skill
                    // pack.
                    clone.mPosition = missileNode.transform.position;

                    if (m_pSkillpack != null)
                    {
                        m_pSkillpack.AddPathSkill(clone);
                    }
                }
                else
                {
                    IcLog.LogWarning(string.Format("role {0} missileNode not found.", GetLogName()));
                }
            }
            else if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_EMISSION)
            {
                // 这个是扇形的AOE
                CBaseSkill clone = skill.CreateCopy();
                clone.mCasterId = GetId();

                eActorNode node = clone.GetSkillInfo().m_actorNode;
                GameObject missileNode = GetNode(node);
                if (missileNode != null)
                {
                    Vector3 dir = GetForward();

                    // Emits amount projectiles across the sector angle around the role's forward,
                    // each reaching the damage range.
                    int amount = clone.GetAttr((int)ESkillAttr.ESATTR_AMOUNT);
                    float emissionAngle = (float)clone.GetAttr((int)ESkillAttr.ESATTR_SECTOR_ANGLE);
                    int bezierAmount = clone.GetAttr((int)ESkillAttr.ESATTR_BEZIER_AMOUNT);
                    clone.mEffectId = CGameWorld.GetEffectManager().AddEffectEmission(flyId, missileNode, clone.GetDamageRange(), dir, amount, emissionAngle, clone.GetFlySpeed(), bezierAmount);
                    clone.mPosition = missileNode.transform.position;

                    if (m_pSkillpack != null)
                    {
                        m_pSkillpack.AddPathSkill(clone);
                    }
                }
                else
                {
                    IcLog.LogWarning(string.Format("role {0} missileNode not found.", GetLogName()));
                }
            }
            else if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_NORMAL)
            {
                // The normal effect type launches only when the skill has a cached target;
                // otherwise nothing is created.
                IcRole target = skill.GetCachedTarget();
                if (target != null)
                {
                    CBaseSkill clone = skill.CreateCopy();
                    clone.mCasterId = GetId();

                    eActorNode node = clone.GetSkillInfo().m_actorNode;
                    GameObject missileNode = GetNode(node);
                    if (missileNode != null)
                    {
                        clone.mEffectId = CGameWorld.GetEffectManager().AddEffectTracer(flyId, missileNode, target.GetNode(eActorNode.blood), clone.GetFlySpeed());
                        clone.mPosition = missileNode.transform.position;

                        if (m_pSkillpack != null)
                        {
                            m_pSkillpack.AddPathSkill(clone);
                        }
                    }
                    else
                    {
                        IcLog.LogWarning(string.Format("role {0} missileNode not found.", GetLogName()));
                    }
                }
            }
            else if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_THROW_AT)
            {
                // Direct cast, so a copy that is not an IcSkillPath throws InvalidCastException.
                IcSkillPath clone = (IcSkillPath)skill.CreateCopy();
                if (clone != null && clone.GetSkillInfo() != null)
                {
                    clone.mCasterId = GetId();

                    IcRole target = skill.GetCachedTarget();
                    clone.CacheTarget(target);

                    int impactId = clone.GetAttr((int)ESkillAttr.ESATTR_IMPACT_ID);
                    eActorNode node = clone.GetSkillInfo().m_actorNode;
                    float throwHeight = skill.GetEffectObjectClientParam();
                    // The thrown object spins three full turns, 1080 degrees, over its flight.
                    const float kThrowAngle = 3 * 360;

                    if (target != null && target.GetNode(eActorNode.blood) != null)
                    {
                        Transform targetPoint = null;
                        // A throw height of zero aims at the target's blood node; any other height
                        // aims at the target's root transform.
                        if (Mathf.Approximately(throwHeight, 0.0f))
                        {
                            targetPoint = target.GetNodeTransform(eActorNode.blood);
                        }
                        else
                        {
                            targetPoint = target.GetGameObject().transform;
                        }
                        clone.m_motion = ThrowAt(node, targetPoint, flyId, throwHeight, kThrowAngle, clone.GetFlyTime(), impactId);
                    }
                    else
                    {
                        Vector3 targetPosition = Vector3.zero;
                        if (Mathf.Approximately(throwHeight, 0.0f))
                        {
                            // With no usable target, the throw lands attack range ahead: measured
                            // from the cast node when the height is zero, from the role's position
                            // otherwise.
                            targetPosition = GetNodePosition(node) + GetForward() * clone.GetAttackRange();
                        }
                        else
                        {
                            targetPosition = GetPosition() + GetForward() * clone.GetAttackRange();
                        }
                        clone.m_motion = ThrowAt(node, targetPosition, flyId, throwHeight, kThrowAngle, clone.GetFlyTime(), impactId);
                    }

                    if (m_pSkillpack != null)
                    {
                        m_pSkillpack.AddPathSkill(clone);
                    }
                }
            }
            else if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_VAMPIRE)
            {
                // One copy per target, each thrown from the target's blood node back to this
                // caster's node with height 2 and impact id 0.
                List<IcRole> targetList = skill.CalcTargets();
                if (targetList != null && targetList.Count > 0)
                {
                    int impactId = 0;
                    Transform casterNode = GetNodeTransform(skill.GetSkillInfo().m_actorNode);
                    float flyTime = skill.GetFlyTime();
                    const float kThrowAngle = 3 * 360;

                    for (int i = 0; i < targetList.Count; ++i)
                    {
                        IcRole target = targetList[i];
                        if (target != null)
                        {
                            IcSkillPath clone = (IcSkillPath)skill.CreateCopy();
                            if (clone != null && clone.GetSkillInfo() != null)
                            {
                                clone.mCasterId = GetId();

                                clone.CacheTarget(target);
                                clone.m_motion = target.ThrowAt(eActorNode.blood, casterNode, flyId, 2.0f, kThrowAngle, flyTime, impactId);

                                if (m_pSkillpack != null)
                                {
                                    m_pSkillpack.AddPathSkill(clone);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // 剑 传进去的有技能的具体信息像，释放任意。根据读表动态发射剑
                CBaseSkill clone = skill.CreateCopy();
                clone.mCasterId = GetId();

                // Targets are computed only for linear-chase and rotate-around; other sword types
                // pass null and leave aiming to LaunchSwordAttack.
                List<IcRole> targetList = null;
                if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_LINEAR_CHASE || skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_ROTATE_AROUND)
                {
                    targetList = skill.CalcTargets();
                }

                float attackScope = clone.GetAttr((int)ESkillAttr.ESATTR_SECTOR_ANGLE);
                clone.CacheTargets(targetList);

                // Fly time, fly id, scope and range become LaunchSwordAttack's four args;
                // mEffectId receives its result, which is -1 on failure.
                float flyTime = CalcSwordFlyTime(clone, targetList);
                clone.mEffectId = LaunchSwordAttack(skill.GetEffectObjectClient(), targetList, flyTime, flyId, attackScope, clone.GetDamageRange());

                if (m_pSkillpack != null)
                {
                    m_pSkillpack.AddPathSkill(clone);
                }
            }
        }
        else if (skill.m_eClassType == eClassType.CS_MAGIC)
        {
            List<IcRole> roleList = null;
            // Magic skills with end-do 2 or the fight-effected flag reuse the cached targets.
            // Thrust skills start the chain coroutine and return at once. Every other magic skill
            // computes its targets here.
            if (skill.GetEndDo() == 2 || skill.IsOtherEven((int)SkillOtherEffectType.ESOET_FIGHT_EFFECTED))
            {
                roleList = skill.GetCachedTargets();
            }
            else if (skill.IsOtherEven((int)SkillOtherEffectType.ESOET_THRUST))
            {
                roleList = skill.CalcLinkTargets(false, Vector3.zero);
                if (roleList != null && roleList.Count > 0)
                {
                    CGameWorld.GetCoroutineManager().StartCoroutine(LinkCoroutine(roleList, skill, 0.05f));
                    return;
                }
            }
            else
            {
                // 客户端无法验证，服务器发送了客户端同步等待的攻击
                roleList = skill.CalcTargets();
            }

            if (roleList != null && roleList.Count > 0)
            {
                foreach (IcRole pRole in roleList)
                {
                    if (pRole != null)
                    {
                        skill.UseSkillTaget(this, pRole);
                    }
                }
            }
        }
        else if (skill.m_eClassType == eClassType.CS_EFFECT || skill.m_eClassType == eClassType.CS_IMPACT)
        {
            // Scene effects spawn a client scene skill at the skill's position with a fresh id,
            // and only when a map exists.
            if (skill.GetEffectObject() == eEffectObject.EFFECT_SCENE)
            {
                if (CGameWorld.GetMap() != null)
                {
                    IcSkillScene scene = skill.CreateSceneSkill();
                    if (scene != null)
                    {
                        scene.m_oId = CGameWorld.GetApp().CreateId();
                        scene.mPosition = skill.mPosition;
                        scene.m_bClientSkill = true;
                        CGameWorld.GetMap().AddSceneSkill(scene);
                    }
                }
            }
            else
            {
                // Each target gets its own copy as a buff, so targets do not share one skill
                // instance.
                List<IcRole> roleList = skill.CalcTargets();
                if (roleList != null && roleList.Count > 0)
                {
                    foreach (IcRole pRole in roleList)
                    {
                        if (pRole != null)
                        {
                            CBaseSkill clone = skill.CreateCopy();
                            clone.mCasterId = GetId();
                            pRole.AddBuf(clone);
                        }
                    }
                }
            }
        }
        else if (skill.m_eClassType == eClassType.CS_SUMMON)
        {
            bool hasClone = skill.IsOtherEven((int)SkillOtherEffectType.ESOET_CLONE);
            // Clone skills summon this role's own type id; other summon skills use the summon type
            // attribute.
            int petTypeId = hasClone ? GetTypeId() : skill.GetAttr((int)ESkillAttr.ESATTR_SUMMON_TYPE);

            // Any existing pet of the same type is deleted first, so a repeated cast replaces it.
            DeletePet(petTypeId);

            int createRoleCount = 1;
            if (skill.m_iTypeId == 286)
            {
                // 双偶影身
                createRoleCount = 2;
            }

            long petId = 0;
            for (int i = 0; i < createRoleCount; i++)
            {
                // Every summoned role gets a freshly created id.
                petId = CGameWorld.GetApp().CreateId();
                var createdRole = CreatePet(petTypeId, petId, this is IcServant);
                if (createdRole != null)
                {
                    createdRole.m_bIsClientSummonRole = true;
                    // The first summon is placed by CalcSummonPosition with correction 2.0; any
                    // further ones go to random nearby positions.
                    if (i > 0)
                    {
                        createdRole.m_initPosition = CalcRandomPositionNearby();
                    }
                    else
                    {
                        createdRole.m_initPosition = CalcSummonPosition(/*矫正参数*/2.0f);
                    }
                    createdRole.m_initRotation = GetRotation();
                    CopyDataToSummonRole(createdRole);

                    IcRole.OnLoaded onRoleLoaded = (role) =>
                    {
                        // 克隆出来的角色并需要AI
                        // 创建角色后的初始化, 必须先设置跟随为自己，否则会寻不到目标导致不能加速
                        role.SetFollowTarget(this);
                    };
                    // The follow target is set only once the role has loaded, through its load
                    // callback.
                    createdRole.OnRoleLoaded += onRoleLoaded;

                    if (hasClone)
                    {
                        createdRole.SetPlayerType(ERoleType.EROLE_CLONE);
                        // A clone copies the caster's max HP and takes move and animation speed
                        // from the skill; animation speed is floored at 1500, so 1200 becomes
                        // 1500.
                        int hp = GetAttr((int)EFighterAttr.EA_max_hp);
                        createdRole.SetAttr((int)EFighterAttr.EA_max_hp, hp);

                        int monsterSpeed = skill.GetValidAttr((int)ESkillAttr.ESATTR_MONSTER_SPEED);
                        createdRole.SetAttr((int)EFighterAttr.EA_speed, monsterSpeed);

                        // 模型速度
                        int modelSpeed = skill.GetValidAttr((int)ESkillAttr.ESATTR_MODEL_SPEED);
                        modelSpeed = Mathf.Max(1500, modelSpeed);
                        createdRole.SetAttr((int)EFighterAttr.EA_anim_speed, modelSpeed);

                        CSkillContainer skills = GetPSkill();
                        if (skills != null)
                        {
                            CBaseSkill[] skillArray = skills.ToArray();
                            if (skillArray != null)
                            {
                                for (int j = 0; j < skillArray.Length; ++j)
                                {
                                    CBaseSkill pSkill = skillArray[j];
                                    // The clone learns all caster skills except clone and summon
                                    // skills, so it cannot clone or summon in turn.
                                    if (pSkill != null
                                        && !pSkill.IsOtherEven((int)SkillOtherEffectType.ESOET_CLONE)
                                        && !pSkill.IsOtherEven((int)SkillOtherEffectType.ESOET_SUMMON))
                                    {
                                        createdRole.LearnSkill(pSkill.m_iTypeId, pSkill.m_iLevel);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A non-clone summon starts its AI and relearns its own use skills at the
                        // summoning skill's level.
                        createdRole.InitAI();

                        // 创建角色后的初始化, 若为克隆，不学习技能
                        for (int j = 0; j < createdRole.m_oUseSkill.Count; ++j)
                        {
                            CBaseSkill s = createdRole.m_oUseSkill[j];
                            if (s != null)
                            {
                                createdRole.LearnSkill(s.m_iTypeId, skill.m_iLevel);
                            }
                        }
                    }

                    // Every summon fights automatically; servants also sort their active skills.
                    createdRole.SetAutoFight(true);
                    var createServant = createdRole as IcServant;
                    if (createServant != null)
                    {
                        createServant.SortActiveSkill();
                    }

                    // The summon's lifetime comes from the skill's last time.
                    createdRole.SetLiveTime(skill.GetLastTime());
                }
            }
        }
    }

    /// <summary>
    /// Chains lightning through the live targets in order, starting at this role. Each bolt is
    /// followed 0.04 s later by damage to its target, then a wait of interval before the next hop.
    /// All bolts are removed 0.1 s after the last hop.
    /// </summary>
    private IEnumerator LinkCoroutine(List<IcRole> roleList, CBaseSkill pSkill, float interval)
    {
        if (roleList == null || roleList.Count == 0 || pSkill == null)
        {
            yield break;
        }

        int effectId = pSkill.GetAttr((int)ESkillAttr.ESATTR_FLY_ID);
        IcRole pNow = this;

        List<long> effects = new List<long>(roleList.Count);

        for (int i = 0, max = roleList.Count; i < max; ++i)
        {
            IcRole pNext = roleList[i];
            // Dead targets are skipped without the interval wait, and the chain keeps its current
            // hop.
            if (!pNext.IsAlive())
            {
                continue;
            }
            // With a fly id of zero or no effect parameters, no bolt is drawn and no damage is
            // dealt; only the interval wait happens.
            if (effectId > 0)
            {
                IcEffectParam p = CGameWorld.GetEffectManager().GetEffectParam(effectId);
                if (p != null)
                {
                    // The bolt runs from the next target's node back to the current hop's node,
                    // using the node named by the effect parameters.
                    GameObject source = pNext.GetNode(p.m_node);
                    GameObject target = pNow.GetNode(p.m_node);

                    long id = CGameWorld.GetEffectManager().AddEffectLightning(effectId, source, target, p.m_scale, 5, 0.1f);
                    effects.Add(id);

                    yield return new WaitForSeconds(0.04f);

                    // The damage order is the index in the original list, dead entries included;
                    // if the second entry is dead, the third target still gets order 2.
                    pSkill.SetSkillDamageOrder(i);
                    pSkill.UseSkillTaget(this, pNext);

                    pNow = pNext;
                }
            }
            yield return new WaitForSeconds(interval);
        }

        yield return new WaitForSeconds(0.1f);

        // Removes every bolt created during the chain.
        for (int i = 0; i < effects.Count; ++i)
        {
            CGameWorld.GetEffectManager().RemoveEffect(effects[i]);
        }
    }
    #endregion
}
