/*
 * Holds the scene-side part of a creature: its GameObject with a cached transform, a linked list
 * of follow effects whose ids are also held by the global effect manager, audio and animator
 * access, and the create and destroy cycle of the loaded model. Effect lookups walk the list from
 * its head and match on either the type id or the effect id. Removal takes the entry out of the
 * list and then asks the effect manager to remove that effect id. Animator calls go to m_animator
 * and are repeated on the ride from GetRide() only when m_animator exists. CreateRole builds the
 * object and hands loading to an IcLoader. DestroyRole stops coroutines, removes effects, destroys
 * objects and resets fields, and Disable hides the role before calling it.
 */
#define ProfileGame

using UnityEngine;
using System.Collections.Generic;
using System.Text;

public partial class IcRole : CBaseCreature
{
    /// <summary>
    /// Signature of OnRoleLoaded handlers; each handler receives the role itself.
    /// </summary>
    public delegate void OnLoaded(IcRole role);

    public event OnLoaded OnRoleLoaded;
    /// <summary>
    /// Effects attached to this role, kept in the order they were added. Each entry pairs a type id
    /// with an effect id held by the effect manager, and every lookup below returns the oldest
    /// match.
    /// </summary>
    protected LinkedList<FollowEffect> m_followEffects = new LinkedList<FollowEffect>();

    protected float m_fBRadius = 1.0f;
    /// <summary>
    /// Kept in step with m_gameObject by that property's setter, so transform access skips the
    /// GameObject lookup; it is null whenever the object is null.
    /// </summary>
    protected Transform m_cachedTrans;

    private GameObject gameObject;
    /// <summary>
    /// The setter only does work when the value changes: assigning the same object again leaves
    /// m_cachedTrans as it is, and assigning null clears it.
    /// </summary>
    protected GameObject m_gameObject
    {
        get { return gameObject; }
        set
        {
            if (gameObject != value)
            {
                gameObject = value;
                m_cachedTrans = gameObject != null ? gameObject.transform : null;
            }
        }
    }
    public GameObject GetGameObject()
    {
        return m_gameObject;
    }
    protected IcAnimator m_animator;
    protected IcMoveController moveController;
    /// <summary>
    /// Transform used for movement. Once a ride exists and reports loaded, this is the ride's
    /// cached transform, otherwise the role's own, so moving the role while mounted moves the
    /// mount.
    /// </summary>
    public Transform moveTransform
    {
        get
        {
            IcRide ride = this.GetRide();
            bool useMountTrans = (null != ride) && ride.loaded;
            return useMountTrans ? ride.cachedTransform : m_cachedTrans;
        }
    }

    /// <summary>
    /// The role's own transform, whether or not a ride is present; compare moveTransform.
    /// </summary>
    public Transform actorTransform
    {
        get { return m_cachedTrans; }
    }

    /// <summary>
    /// Linear scan from the head that returns true with the first entry whose typeId matches, so
    /// when several entries share a type only the oldest is found. On a miss the out value is
    /// FollowEffect.Default.
    /// </summary>
    public bool GetEffectByTypeId(int typeId, out FollowEffect effect)
    {
        for (LinkedListNode<FollowEffect> node = m_followEffects.First; node != null; node = node.Next)
        {
            FollowEffect followEffect = node.Value;
            if (followEffect.typeId == typeId)
            {
                effect = followEffect;
                return true;
            }
        }

        effect = FollowEffect.Default;
        return false;
    }

    /// <summary>
    /// Collects every entry with the given type id, in list order. Returns null rather than an
    /// empty array when nothing matches, so callers must test for null, as RemoveAllEffectsByTypeId
    /// does.
    /// </summary>
    public FollowEffect[] GetEffectsByTypeId(int typeId)
    {
        List<FollowEffect> effects = null;
        for (LinkedListNode<FollowEffect> node = m_followEffects.First; node != null; node = node.Next)
        {
            FollowEffect followEffect = node.Value;
            if (followEffect.typeId == typeId)
            {
                // The result list is created only on the first match, so a search with no hits
                // allocates nothing.
                if (effects == null)
                    effects = new List<FollowEffect>();

                effects.Add(followEffect);
            }
        }

        return effects != null ? effects.ToArray() : null;
    }

    /// <summary>
    /// Same scan as GetEffectByTypeId but keyed on effectId, returning the first match or
    /// FollowEffect.Default.
    /// </summary>
    public bool GetEffect(long effectId, out FollowEffect effect)
    {
        for (LinkedListNode<FollowEffect> node = m_followEffects.First; node != null; node = node.Next)
        {
            FollowEffect followEffect = node.Value;
            if (followEffect.effectId == effectId)
            {
                effect = followEffect;
                return true;
            }
        }

        effect = FollowEffect.Default;
        return false;
    }

    /// <summary>
    /// Records an entry only if the effect manager currently returns an effect for the id; an
    /// unknown id is dropped without notice. With singleton set, an existing entry of the same type
    /// stops the add, so the first effect of that type stays and the new id is not recorded in the
    /// list.
    /// </summary>
    public void AddEffect(int typeId, long effectId, bool singleton = false)
    {
        if (CGameWorld.GetEffectManager().GetEffect(effectId) == null)
            return;

        // If the list has been set to null, a new empty list is created; the singleton check is
        // skipped in that branch because the fresh list holds nothing.
        if (m_followEffects == null)
        {
            m_followEffects = new LinkedList<FollowEffect>();
        }
        else
        {
            FollowEffect existing;
            if (singleton && GetEffectByTypeId(typeId, out existing))
                return;
        }

        FollowEffect followEffect = new FollowEffect(typeId, effectId);
        // Appending at the tail preserves insertion order, which is why lookups find the oldest
        // match.
        m_followEffects.AddLast(followEffect);
    }

    /// <summary>
    /// Removes by value from the list, then removes the id from the effect manager.
    /// LinkedList.Remove(value) takes out only the first node equal to the found entry.
    /// </summary>
    public void RemoveEffect(long effectId)
    {
        FollowEffect effect;
        if (GetEffect(effectId, out effect))
        {
            m_followEffects.Remove(effect);
            CGameWorld.GetEffectManager().RemoveEffect(effect.effectId);
        }
    }

    /// <summary>
    /// Only the first entry of the type is removed; RemoveAllEffectsByTypeId removes every one.
    /// </summary>
    public void RemoveEffectByTypeId(int typeId)
    {
        FollowEffect effect;
        if (GetEffectByTypeId(typeId, out effect))
        {
            m_followEffects.Remove(effect);
            CGameWorld.GetEffectManager().RemoveEffect(effect.effectId);
        }
    }

    /// <summary>
    /// Matching entries are copied into an array first, so no list walk is in progress while nodes
    /// are removed. Example: with two entries of type 3, both leave the list and both effect ids go
    /// to the manager.
    /// </summary>
    public void RemoveAllEffectsByTypeId(int typeId)
    {
        FollowEffect[] effects = GetEffectsByTypeId(typeId);
        if (effects == null)
            return;

        for (int i = 0; i < effects.Length; ++i)
        {
            FollowEffect effect = effects[i];
            m_followEffects.Remove(effect);
            CGameWorld.GetEffectManager().RemoveEffect(effect.effectId);
        }
    }

    /// <summary>
    /// Each id is removed from the effect manager first, then the list is cleared in one step; the
    /// list object itself is kept, not set to null.
    /// </summary>
    public void RemoveAllEffect()
    {
        if (m_followEffects != null && m_followEffects.Count > 0)
        {
            for (LinkedListNode<FollowEffect> node = m_followEffects.First; node != null; node = node.Next)
                CGameWorld.GetEffectManager().RemoveEffect(node.Value.effectId);

            m_followEffects.Clear();
        }
    }

    /// <summary>
    /// Passes the id straight to the effect manager, without checking that it is in this role's
    /// list.
    /// </summary>
    public void HideEffect(long effectId, bool hide)
    {
        CGameWorld.GetEffectManager().HideEffect(effectId, hide);
    }

    /// <summary>
    /// Only visibility changes; the entries stay in the list, so hidden effects can be shown again
    /// with the same call.
    /// </summary>
    public void HideAllEffect(bool hide)
    {
        if (m_followEffects != null && m_followEffects.Count > 0)
        {
            for (LinkedListNode<FollowEffect> node = m_followEffects.First; node != null; node = node.Next)
                CGameWorld.GetEffectManager().HideEffect(node.Value.effectId, hide);
        }
    }

    public bool IsFightServant { get; set; }

    /// <summary>
    /// Set by SetServerPath, which resets m_serverPathIdx and m_serverWalkStepDiffAccum to zero
    /// together with it.
    /// </summary>
    public List<Vector2> m_serverPath;
    int m_serverPathIdx;
    int m_serverWalkStepDiffAccum;
    IcRegulator m_recoverHpRegulator = new IcRegulator(5.0f);
    protected IcNavmeshAgent navmeshAgent;
    protected NavMeshObstacle navmeshObstacle;
    protected IcGridGraph m_pathFinder;
    public IcActor m_actor;
    public IcEquipManager m_equipManager;
    public IcRoleAction m_roleAction;
    public IcRoleEffect m_roleEffect;
    protected SkinnedMeshRenderer m_skinnedMeshRenderer;
    protected IcEffectDecal m_shadow;
    protected long m_shadowEffectId;
    public bool[] m_bNewScriptValid = new bool[5];
    protected IcRoleFight m_fight;
    protected IcWeaponTrail m_weaponTrail;
    protected IcWeaponTrail m_shieldTrail;
    protected List<long> m_vipEffects;
    protected IcHitCounter m_hitCounter;
    protected bool m_bDelete;
    public IcRoleHud m_hud;
    SkinnedMeshRenderer mRenderer;

    protected IcRoleStateMachine m_pStateMachine;
    protected CharacterController m_characterController;
    protected IcRole_SensoryMemory m_pSensoryMem;
    protected IcRole_TargetingSystem m_pTargSys;
    private IcRole m_targetRole;

    public bool m_bFindChaseTarget;

    protected IcRegulator m_pGoalArbitrationRegulator;
    protected IcRegulator m_pVisionUpdateRegulator;
    protected IcRegulator m_serverWalkRegulator;
    protected IcRegulator m_skillScriptRegulator;
    IcAudioSource[] m_audioSource;
    IcRoleShow m_roleShow;
    protected bool m_bRoleLoaded;
    Transform cameraTrans;
    protected bool m_bEnable = true;

    private bool lastKeyControl, lastStickControl;
    private bool m_notUsingTargetingSystem;

    public IcRole() { }

    public bool m_bServerMove;
    int m_moveDestServerX;
    int m_moveDestServerY;
    bool m_bServerMoveSendDirectly;
    int m_lastSendMoveDestServerX;
    int m_lastSendMoveDestServerY;
    bool m_bRoll;

    /// <summary>
    /// Static table shared by all roles; each entry gives a format string (null in the first
    /// three), a text animation, two colors and a label effect. Language.Get runs once, during
    /// static initialization, so the strings come from the language active at that moment.
    /// </summary>
    public static DamageEffect[] dmgEffect = new DamageEffect[] {
		new DamageEffect(null, UITextEffect.LinearUp, Color.white, Color.white, UILabel.Effect.None),
		new DamageEffect(null, UITextEffect.LinearUp, Color.white, Color.white, UILabel.Effect.Outline),
		new DamageEffect(null, UITextEffect.LinearUp, Color.red, Color.red, UILabel.Effect.Outline),

		new DamageEffect(Language.Get("FormatDmgFire"), UITextEffect.LinearUp,
			IcColorDB.GetColor(255, 47, 0, 255),
			IcColorDB.GetColor(182, 133, 27, 255), UILabel.Effect.None),

		new DamageEffect(Language.Get("FormatDmgIce"), UITextEffect.LinearUp,
			IcColorDB.GetColor(0, 255, 255, 255),
			IcColorDB.GetColor(27, 105, 182, 255), UILabel.Effect.None),

		new DamageEffect(Language.Get("FormatDmgPoison"), UITextEffect.LinearUp,
			Color.green,
			IcColorDB.GetColor(135, 182, 27, 255), UILabel.Effect.None),

		new DamageEffect( Language.Get("FormatDmgElectric"), UITextEffect.LinearUp,
			Color.white,
			IcColorDB.GetColor(167, 182, 27, 255), UILabel.Effect.None),

		new DamageEffect(Language.Get("FormatDmgReflect"), UITextEffect.LinearUp,
			IcColorDB.purple, IcColorDB.purple, UILabel.Effect.Outline),

		new DamageEffect(Language.Get("FormatDmgReflect"), UITextEffect.LinearUp,
			Color.white,Color.white, UILabel.Effect.None),

		new DamageEffect(Language.Get("FormatDmgContinus"), UITextEffect.LinearUp,
			Color.white, Color.white, UILabel.Effect.None),

		new DamageEffect(Language.Get("FormatDmgCriticalStrike"), UITextEffect.Amplification2,
			Color.red,Color.yellow, UILabel.Effect.Outline),

		new DamageEffect(Language.Get("FormatDmgParry"), UITextEffect.LinearUp,
			IcColorDB.GetColor(255, 111, 0, 255), Color.white, UILabel.Effect.None),

		new DamageEffect(Language.Get("FormatDmgMiss"), UITextEffect.LinearUp,
			IcColorDB.GetColor(255, 111, 0, 255), Color.white, UILabel.Effect.None),

		new DamageEffect(Language.Get("FormatXiShou"), UITextEffect.LinearUp,
			Color.white, Color.white, UILabel.Effect.None),

		new DamageEffect(Language.Get("FormatDmgAddHp"), UITextEffect.LinearUp,
			Color.green, Color.green, UILabel.Effect.None),

		new DamageEffect(Language.Get("FormatDmgFightAddHp"), UITextEffect.LinearUp,
			Color.green, Color.green, UILabel.Effect.None),

		new DamageEffect(Language.Get("FormatDmgPhysicsImmune"), UITextEffect.LinearUp,
			Color.white, Color.white, UILabel.Effect.None),

		new DamageEffect(Language.Get("FormatDmgMagicImmune"), UITextEffect.LinearUp,
			Color.white, Color.white, UILabel.Effect.None),

		new DamageEffect(Language.Get("FormatDmgImmune"), UITextEffect.LinearUp,
			Color.white, Color.white, UILabel.Effect.None),
	};

    public static Vector3 s_dropProtect = new Vector3(0f, 0f, 0f);

    public int[] m_showTypeOld = new int[7];
    public int[] m_showType = new int[7];
    public int[] m_showEffectOld = new int[7];
    public int[] m_showEffect = new int[7];

    protected Vector3 m_initialSize = Vector3.zero;
    public float m_modelScale = 1.0f;
    public float m_modelScaleShow = 1.0f;
    protected float m_origiModelScale = 1.0f;
    private Vector3 m_joystickDir = Vector3.zero;
    public int m_joystickState = -1;
    public bool IsLoadRide = true;
    private List<CBaseSkill> m_skillIdList = new List<CBaseSkill>();
    private List<int> m_unOpenSkills = new List<int>();
    private bool m_bTargetReached = true;
    public Dictionary<int, stGuanInfo> m_guanKaStar = new Dictionary<int, stGuanInfo>();
    private StringBuilder dmgStrBuilder = new StringBuilder(20);
    private Vector3 mPosition = Vector3.zero;
    protected CBaseSkill[] activeSkill = new CBaseSkill[3];

    protected CBaseMap m_NowMap;
    IcCoroutine m_useExtSkillHandler;
    long m_iSkillAttackAreaEffect = 0;
    IcCoroutine m_changeStateHandler;

    protected int m_cureActiveSKill;
    CBaseSkill m_nextComboSkill;

    IcCoroutine m_enterMapHandler;

    IcDamageCounter m_damageCounter;
    stMapNodeTrace m_pChapterBox;

    bool m_isNoDeleteRole;
    public bool m_bDeadAni;
    public bool m_bHitStateDead;
    public float m_endseeForceDeleteTime = float.MaxValue;

    protected float m_beatenCD = 0;

    public float m_hitStateDeadForceDeleteTime = float.MaxValue;
    protected float m_fallCD = 0;

    protected long m_StateAttrShow = 0;
    private LinkedList<IcUIText> m_damageTexts;
    private float m_prevDamageTime = 0.0f;

    public int m_iChangeType = 0;
    protected string m_newTopInfo;
    protected float m_iLiveTime = 0;

    public IcRole m_pSuoDingAttack = null;
    public float m_nextGanRanTime = 0;

    protected float m_skillCoolDown = 0;

    #region role loader
    /// <summary>
    /// Creates the counter only if there is none yet, so repeated calls keep the existing counter
    /// and its state.
    /// </summary>
    public void InitHitCounter()
    {
        if (m_hitCounter == null)
            this.m_hitCounter = new IcHitCounter();
    }

    /// <summary>
    /// Does nothing until InitHitCounter has run.
    /// </summary>
    public void UpdateHitCounter()
    {
        if (this.m_hitCounter != null)
            m_hitCounter.Update();
    }

    /// <summary>
    /// Finds the first SkinnedMeshRenderer under the role object on first use and caches it in
    /// mRenderer; if none is found the search is repeated on the next read. Returns false when the
    /// role does not exist or has no such renderer; otherwise it reports Unity's
    /// Renderer.isVisible, which is true while any camera renders it.
    /// </summary>
    public bool isVisible
    {
        get
        {
            if (!IsExist()) return false;
            if (mRenderer == null) mRenderer = m_gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            return mRenderer != null ? mRenderer.isVisible : false;
        }
    }

    public bool isHided { get; private set; }

    /// <summary>
    /// The early return skips work when the state is unchanged. The flag is stored even if the role
    /// does not exist yet, and the HUD and shadow are switched in either case.
    /// </summary>
    public void Hide(bool hide)
    {
        if (isHided == hide) return;
        this.isHided = hide;
        if (IsExist())
        {
            IcRide ride = GetRide();
            // When a loaded ride exists, only the renderers under the ride's object are toggled,
            // not those under m_gameObject.
            GameObject go = (ride != null && ride.loaded) ? ride.gameObject : m_gameObject;

            if (go != null)
            {
                // Only Renderer.enabled changes; the GameObjects stay active, so scripts and
                // animation keep running while the role is hidden.
                Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
                if (renderers != null && renderers.Length > 0)
                {
                    for (int i = 0; i < renderers.Length; ++i)
                        renderers[i].enabled = !hide;
                }
            }

            HideAllEffect(hide);
        }

        ShowHud(!hide);
        ShowShadow(!hide);
    }

    /// <summary>
    /// Reads and writes go through the HUD; without a HUD the getter gives eIndictor.None and the
    /// setter discards the value.
    /// </summary>
    public eIndictor indictor
    {
        get { return (m_hud != null) ? m_hud.indictor : eIndictor.None; }
        set
        {
            if (m_hud != null) m_hud.indictor = value;
        }
    }

    /// <summary>
    /// Applies the layer to the role object and to the HUD root; each part is skipped when missing.
    /// </summary>
    public void SetLayer(int iLayer)
    {
        if (null != m_gameObject)
            CUtil.SetLayerRecursivelyExceptParticles(m_gameObject, iLayer);

        if (m_hud != null && null != m_hud.hud && null != m_hud.hud.root)
            CUtil.SetLayerRecursivelyExceptParticles(m_hud.hud.root, iLayer);
    }

    public void SetHudRotation(Vector3 vec)
    {
        if (m_hud != null && null != m_hud.hud && null != m_hud.hud.root)
        {
            // Quaternion.Euler turns the angles, in degrees, into a rotation that is applied to
            // the forward axis; for example (0, 90, 0) points the HUD along world +X.
            m_hud.hud.root.transform.forward = Quaternion.Euler(vec) * Vector3.forward;
        }
    }

    public void SetHudPositionX(int X)
    {
        if (m_hud != null && null != m_hud.hud && null != m_hud.hud.root)
        {
            // Only x changes; y and z keep their current local values, and the int X becomes a
            // float coordinate.
            m_hud.hud.root.transform.localPosition = new Vector3(X, m_hud.hud.root.transform.localPosition.y, m_hud.hud.root.transform.localPosition.z);
        }
    }

    public IcRoleStateMachine GetStateMachine()
    {
        return m_pStateMachine;
    }

    public IcRole_SensoryMemory GetSensoryMem()
    {
        return m_pSensoryMem;
    }

    public IcRole_TargetingSystem GetTargetSys()
    {
        return m_pTargSys;
    }

    /// <summary>
    /// Gives the move controller's aiPath, or null when there is no move controller.
    /// </summary>
    public IcAIPath GetPathPlanner()
    {
        IcAIPath pathPlanner = null;
        if (moveController != null)
            pathPlanner = moveController.aiPath;

        return pathPlanner;
    }

    /// <summary>
    /// Turns off IcSimpleController on the role object and the path planner, each only if present.
    /// Expects m_gameObject to be set, since GetComponent is called on it directly.
    /// </summary>
    public void SetOnlyShow()
    {
        IcSimpleController simpleCon = m_gameObject.GetComponent<IcSimpleController>();
        if (null != simpleCon)
            simpleCon.enabled = false;

        IcAIPath pathPlane = GetPathPlanner();
        if (null != pathPlane)
            pathPlane.enabled = false;
    }

    public void SetTargetRole(IcRole target)
    {
        m_targetRole = target;
    }

    public IcRole GetTargetRole()
    {
        return m_targetRole;
    }

    public IcRole GetFightAITarget()
    {
        return m_fight != null ? m_fight.GetTarget() : null;
    }

    public CBaseSkill GetFightAISkill()
    {
        return m_fight != null ? m_fight.GetSkill() : null;
    }

    public void SetSkillTarget(CBaseSkill skill, IcRole target)
    {
        if (m_fight != null) m_fight.SetSkillTarget(skill, target);
    }

    /// <summary>
    /// Valid types map to indices 0 to 2; a type outside that range, or no audio array, yields null
    /// instead of an index error.
    /// </summary>
    public IcAudioSource GetAudioSource(eRoleAudio type)
    {
        if (m_audioSource == null)
            return null;

        if ((int)type < 0 || (int)type >= 3)
            return null;

        return m_audioSource[(int)type];
    }

    /// <summary>
    /// The slot is stopped before the clip is loaded, so a missing asset leaves it silent, and the
    /// source is returned in both cases. Path example: fileName "hit" becomes
    /// "syncLoad/audio/sound/hit".
    /// </summary>
    public IcAudioSource PlayAudio(string fileName, float volume, bool loop, eRoleAudio type)
    {
        IcAudioSource audioSource = VarifyAudio(type);
        if (audioSource == null)
            return null;

        audioSource.Stop();

        string path = string.Format("{0}{1}", "syncLoad/audio/sound/", fileName);
        AudioClip clip = CGameWorld.GetResources().GetAudioClip(path);
        if (clip == null)
            IcLog.LogError("Audio asset not found, path =" + path);
        else
        {
            audioSource.audio.clip = clip;
            audioSource.volume = volume;
            audioSource.loop = loop;
            audioSource.Play();
        }

        return audioSource;
    }

    /// <summary>
    /// Plays through the shared IcAudioSystem at the given emitter rather than through this role's
    /// audio slots.
    /// </summary>
    public IcAudioSource PlayMultiAudio(string fileName, Transform emitter, float volume, bool loop)
    {
        return IcAudioSystem.Instance.PlayEffect(fileName, emitter, volume, loop);
    }

    public eAnimatorState GetAnimatorState()
    {
        eAnimatorState state = eAnimatorState.@await;
        if (m_animator != null)
            state = m_animator.GetState();

        return state;
    }

    /// <summary>
    /// The ride receives the same state only when the role's own animator exists; without
    /// m_animator nothing is forwarded, not even to a ride.
    /// </summary>
    public void ChangeAnimatorState(eAnimatorState state)
    {
        if (m_animator != null)
        {
            m_animator.SetState(state);

            IcRide ride = GetRide();
            if (ride != null)
            {
                ride.ChangeAnimatorState(state);
            }
        }
    }

    /// <summary>
    /// Same forwarding rule as ChangeAnimatorState; the defaults -1 and NegativeInfinity are passed
    /// through unchanged to the animator and to the ride.
    /// </summary>
    public void PlayAnimatorState(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
    {
        if (m_animator != null)
        {
            m_animator.PlayAnimatorState(stateName, layer, normalizedTime);

            IcRide ride = GetRide();
            if (ride != null)
            {
                ride.PlayAnimatorState(stateName, layer, normalizedTime);
            }
        }
    }

    /// <summary>
    /// Enum overload of the method above, with the same forwarding rule and default values.
    /// </summary>
    public void PlayAnimatorState(eAnimatorState state, int layer = -1, float normalizedTime = float.NegativeInfinity)
    {
        if (m_animator != null)
        {
            m_animator.PlayAnimatorState(state, layer, normalizedTime);

            IcRide ride = GetRide();
            if (ride != null)
            {
                ride.PlayAnimatorState(state, layer, normalizedTime);
            }
        }
    }

    /// <summary>
    /// Returns false when there is no animator, so a role without one never counts as stopped.
    /// </summary>
    public bool IsAnimationStop()
    {
        if (m_animator != null)
            return m_animator.IsAnimationStop();

        return false;
    }

    public bool IsAnimInTransition(int layerIndex)
    {
        return m_animator != null && m_animator.IsInTransition(layerIndex);
    }

    /// <summary>
    /// Without an animator this returns false and a default AnimatorStateInfo, so callers must
    /// check the result before reading info.
    /// </summary>
    public bool GetCurrentAnimatorStateInfo(out AnimatorStateInfo info)
    {
        if (m_animator != null)
        {
            info = m_animator.GetCurrentAnimatorStateInfo();
            return true;
        }

        info = new AnimatorStateInfo();
        return false;
    }

    /// <summary>
    /// Stops the role's animator and then the ride's; the ride is untouched if the role has no
    /// animator.
    /// </summary>
    public void StopAnimation()
    {
        if (m_animator != null)
        {
            m_animator.StopAnimation();

            IcRide ride = GetRide();
            if (ride != null)
            {
                ride.StopAnimation();
            }
        }
    }

    public void ResumeAnimation()
    {
        if (m_animator != null)
        {
            m_animator.ResumeAnimation();

            IcRide ride = GetRide();
            if (ride != null)
            {
                ride.ResumeAnimation();
            }
        }
    }

    /// <summary>
    /// The speed goes to the role's animator and to the ride, keeping both in step.
    /// </summary>
    public void SetAnimationSpeed(float speed)
    {
        if (m_animator != null)
        {
            m_animator.SetAnimationSpeed(speed);

            IcRide ride = GetRide();
            if (ride != null)
            {
                ride.SetAnimationSpeed(speed);
            }
        }
    }

    /// <summary>
    /// Sets the dead parameter on the role's animator and mirrors it onto the ride, under the same
    /// rule as the other forwarders.
    /// </summary>
    public void SetAnimatorParam_dead(bool bDead)
    {
        if (m_animator != null)
        {
            m_animator.SetParam_dead(bDead);

            IcRide ride = GetRide();
            if (ride != null)
            {
                ride.SetAnimatorParam_dead(bDead);
            }
        }
    }

    public IcGridGraph GetPathFinder()
    {
        return m_pathFinder;
    }

    /// <summary>
    /// Accepts a path only when server movement is on, the game is online, this role is the fight
    /// role, the current map is not a client dungeon, and the path is not null. Otherwise the call
    /// is ignored and any earlier path stays.
    /// </summary>
    public void SetServerPath(List<Vector2> path)
    {
        if (!m_bServerMove)
            return;

        if (!CGameWorld.IsGameOnline())
            return;

        if (this != CGameWorld.FightRole())
            return;

        if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap())
            return;

        if (path == null)
            return;

        // Keeps the caller's list instance, not a copy, so later changes to that list are seen
        // here; index, accumulator and direct-send flag are reset so the new path starts fresh.
        m_serverPath = path;
        m_serverPathIdx = 0;
        m_serverWalkStepDiffAccum = 0;
        m_bServerMoveSendDirectly = false;
    }

    #region role loader
    /// <summary>
    /// Creates an empty object named by GetLogName and attaches an IcLoader with the asset path and
    /// EntityLoaded as its completion callback. Loading is asynchronous unless the role is a fight
    /// servant. The result is then parented under the scene's role root if there is one.
    /// </summary>
    public void CreateRole()
    {
        m_gameObject = new GameObject(GetLogName());

        IcLoader loader = m_gameObject.AddComponent<IcLoader>();
        loader.loadAsync = !IsFightServant;
        loader.SetAssetPath(GetRelativeResourcePath());
        loader.SetLoadedCallback(EntityLoaded);

        Transform rootTrans = CGameWorld.GetSceneManager().GetRoleRoot();
        if (rootTrans != null)
        {
            // moveTransform is used here, so if a loaded ride already exists the ride's transform
            // is the one parented.
            CUtil.AddChild(rootTrans, moveTransform, true);
        }
    }

    /// <summary>
    /// Reuses an existing IcRoleShow and only rebuilds its display; otherwise creates one, sets
    /// this role as its owner before CreateShow runs, and wraps both steps in profiler markers.
    /// </summary>
    public void CreateShow(bool bFightRole = false)
    {
        if (m_roleShow != null)
        {
            m_roleShow.CreateShow(bFightRole);
            return;
        }

        IcProfiler.StartProfile("new IcRoleShow");
        m_roleShow = new IcRoleShow();
        IcProfiler.EndProfile("new IcRoleShow");
        m_roleShow.SetOwner(this);

        IcProfiler.StartProfile("m_roleShow.CreateShow");
        m_roleShow.CreateShow(bFightRole);
        IcProfiler.EndProfile("m_roleShow.CreateShow");
    }

    public SkinnedMeshRenderer GetBodyMeshRenderer()
    {
        return m_skinnedMeshRenderer;
    }

    /// <summary>
    /// Clones the first child of the role transform and expects one to exist. In the clone the
    /// animator gets the original controller and is enabled. For IsJianXian roles every
    /// IcEquipSword is bound to this role, marked for model view, and offset 1.5 units up when a
    /// loaded ride exists. Returns null when the role does not exist.
    /// </summary>
    public Transform CopyExistRoleShow()
    {
        Transform trans = null;
        if (IsExist())
        {
            Transform existShow = m_cachedTrans.GetChild(0);
            if (existShow != null)
            {
                trans = Object.Instantiate(existShow) as Transform;
                if (trans != null && m_animator != null)
                {
                    Animator anim = trans.GetComponent<Animator>();
                    if (anim != null)
                    {
                        anim.runtimeAnimatorController = m_animator.GetOriginalAnimController();
                        anim.enabled = true;
                    }

                    if (IsJianXian())
                    {
                        IcEquipSword[] swords = trans.GetComponentsInChildren<IcEquipSword>();
                        for (int i = 0; i < swords.Length; i++)
                        {
                            swords[i].owner = this;
                            swords[i].inModelView = true;
                        }

                        IcRide ride = GetRide();
                        if (ride != null && ride.loaded)
                        {
                            for (int i = 0; i < swords.Length; i++)
                            {
                                swords[i].ApplyOffset(Vector3.up * 1.5f);
                            }
                        }
                    }
                }
            }
        }

        return trans;
    }

    public Transform GetShow()
    {
        if (m_roleShow != null)
            return m_roleShow.GetShow();

        return null;
    }

    public void DestroyShow()
    {
        if (m_roleShow != null)
        {
            m_roleShow.DestroyShow();
            m_roleShow = null;
        }
    }

    /// <summary>
    /// Teardown order: stop skill paths and coroutines, remove follow effects from the list and the
    /// effect manager, destroy the role object and any ride object, then reset fields, audio and
    /// the IcRoleShow, and finally call ClearDynamicBlock.
    /// </summary>
    public void DestroyRole()
    {
        if (m_pSkillpack != null)
        {
            m_pSkillpack.ClearPathSkill();
        }

        if (m_roleAction != null)
        {
            m_roleAction.StopAllCoroutines();
        }

        if (m_roleEffect != null)
        {
            m_roleEffect.StopAllCoroutines();
        }

        if (m_changeStateHandler != null)
        {
            m_changeStateHandler.Stop();
        }

        if (m_enterMapHandler != null)
        {
            m_enterMapHandler.Stop();
        }

        RemoveAllEffect();

        // Cleared before the objects are destroyed, so from here on the role reads as not loaded.
        m_bRoleLoaded = false;

        CGameWorld.GetDebugGizmos().ClearByRole(m_iId);

        CUtil.Destroy(m_gameObject);

        IcRide ride = GetRide();
        if (ride != null)
        {
            // The ride's object is destroyed by its own call, in addition to the role object.
            CUtil.Destroy(ride.gameObject);
        }

        RemoveEasyShadow();
        DisableWeaponTrail();
        DisableShieldTrail();

        // Going through the property setter also clears m_cachedTrans, so actorTransform gives
        // null afterwards.
        m_gameObject = null;
        m_animator = null;
        moveController = null;
        m_actor = null;
        m_equipManager = null;
        m_hud = null;
        m_fight = null;

        m_initialSize = Vector3.zero;

        if (m_damageTexts != null)
        {
            m_damageTexts.Clear();
        }

        m_prevDamageTime = 0;

        m_StateAttrShow = 0;

        m_modelScaleShow = 1.0f;
        SetRoleShowToDefault();

        DestoryAudio();
        DestroyShow();

        ClearDynamicBlock();
    }

    /// <summary>
    /// Empty hook that subclasses can override; DestroyRole calls it as its last step.
    /// </summary>
    public virtual void ClearDynamicBlock() { }

    #endregion
    #endregion

    /// <summary>
    /// Marks the role disabled, hides renderers, effects, HUD and shadow, then destroys the loaded
    /// role.
    /// </summary>
    public void Disable()
    {
        m_bEnable = false;
        Hide(true);
        DestroyRole();
    }

    /// <summary>
    /// Only clears the hidden state and the disabled flag; it does not rebuild what Disable
    /// destroyed.
    /// </summary>
    public void Enable()
    {
        m_bEnable = true;
        Hide(false);
    }

}
