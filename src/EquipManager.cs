/*
 * Tracks one equipment component per part slot for an owner role and actor, and routes effects and
 * sword calls to the right holder. Body parts take the skinned path, which binds to the owner's
 * body mesh renderer. Other parts get a new GameObject under an actor node, and ride parts are
 * handled specially. Effect calls split three ways: body effects go to the manager's own handle
 * table, right-hand effects go to the sword controller when one exists, and the rest go to the
 * part's equipment. SetOwner has to come before Initialize, because the sword controller is only
 * created when an owner is already set. IcEquipSword spins and bobs around a recorded original
 * local transform and can be restored to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcEquipManager
{
    private IcRole m_owner;
    private IcActor m_actor;

    private IcEquipSwordController m_swordController;

    /// <summary>
    /// Indexed directly by part, so a part outside 0..EQUIP_COUNT-1 throws IndexOutOfRangeException
    /// in GetEquipment.
    /// </summary>
    public IcEquipment[] m_equipments = new IcEquipment[(int)EquipId.EQUIP_COUNT];

    /// <summary>
    /// Body-part effects only: maps an effect id to the handle the effect manager returned, which
    /// allows one live effect per id.
    /// </summary>
    private Dictionary<int, long> mClothEffects = new Dictionary<int, long>();

    public bool Initialize(IcActor actor)
    {
        if (actor == null)
        {
            return false;
        }

        m_actor = actor;


        // Without a controller, every sword wrapper below returns its fallback value: false, 0, -1
        // or a finished status.
        if (m_owner != null && m_owner.IsJianXian())
        {
            m_swordController = m_owner.GetGameObject().AddComponent<IcEquipSwordController>();
            m_swordController.owner = m_owner;
        }
        return true;
    }

    /// <summary>
    /// Resolves part to node name through EquipNode, then to an eActorNode, then to the actor's
    /// object; m_actor must already be set by Initialize.
    /// </summary>
    public GameObject GetActorNode(int part)
    {
        string nodeName = EquipNode.Get(part);
        eActorNode actorNode = IcActor.GetActorNode(nodeName);
        GameObject node = m_actor.GetNode(actorNode);
        return node;
    }

    public bool ChangeEquipment(int equipTypeId, string assetPath, int part, float scale)
    {
        if (string.IsNullOrEmpty(assetPath))
        {
            return false;
        }

        if (part != (int)EquipId.EQUIP_BODY)
        {
            // The old equipment is removed before the node lookup, so a missing node still leaves
            // the slot empty.
            RemoveEquipment(part);

            GameObject actorNode = GetActorNode(part);
            if (actorNode == null)
            {
                return false;
            }

            int par = part;
            // Part 5, for example, yields a child named "equip5"; ride parts are renamed to the
            // owner's log name below.
            string nodeName = string.Format("equip{0}", par);
            GameObject gameObject = new GameObject(nodeName);
            IcEquipment equipment = null;
            if (part == (int)EquipId.EQUIP_RIDE)
            {
                if (!m_owner.IsLoadRide)
                {
                    // When IsLoadRide is false, the ride part reports success without recording
                    // any equipment.
                    return true;
                }

                // Type ids of 25000 and up get IcSpirit parented under the actor node; lower ids
                // get IcRide, which is not parented here.
                if (equipTypeId >= 25000)
                {
                    //这是在spirit，而不是坐骑上
                    IcSpirit ride = gameObject.AddComponent<IcSpirit>();
                    gameObject.name = m_owner.GetLogName();
                    equipment = ride;

                    CUtil.AddChild(actorNode.transform, gameObject.transform, false);
                }
                else
                {
                    IcRide ride = gameObject.AddComponent<IcRide>();
                    gameObject.name = m_owner.GetLogName();
                    equipment = ride;
                }
            }
            else
            {
                CUtil.AddChild(actorNode.transform, gameObject.transform, false);
                equipment = gameObject.AddComponent<IcEquipment>();
            }

            if (equipment == null)
            {
                return false;
            }

            equipment.m_equipTypeId = equipTypeId;
            m_equipments[par] = equipment;

            equipment.owner = m_owner;
            equipment.m_ePart = part;
            equipment.m_lossyScale = scale;
            // Set runs last, after owner, part, type id and scale are already assigned.
            equipment.Set(assetPath);
        }
        else
        {
            // Body cloth effects are cleared only when the skinned swap succeeds; the method
            // returns true either way.
            if (ChangeSkinnedEquipment(assetPath, part, scale))
            {
                ClearEffect(part);
            }
        }

        return true;
    }

    public bool ChangeSkinnedEquipment(string assetPath, int part, float scale)
    {
        if (string.IsNullOrEmpty(assetPath))
        {
            return false;
        }

        if (m_owner == null)
        {
            return false;
        }

        if (!m_owner.IsLoadRide && part == (int)EquipId.EQUIP_RIDE )
        {
            return true;
        }

        SkinnedMeshRenderer meshRenderer = m_owner.GetBodyMeshRenderer();
        if (meshRenderer == null)
        {
            return false;
        }

        // Removal waits until the mesh renderer is found, so an early failure keeps the previous
        // equipment.
        RemoveEquipment(part);

        // The object is named after the asset path and is not parented here.
        GameObject gameObject = new GameObject(assetPath);
        IcSkinnedEquipment equipment = gameObject.AddComponent<IcSkinnedEquipment>();
        if (equipment == null)
        {
            return false;
        }

        m_equipments[part] = equipment;

        equipment.owner = m_owner;
        equipment.m_ePart = part;
        equipment.m_lossyScale = scale;
        equipment.skinnedMeshRenderer = meshRenderer;
        equipment.Set(assetPath);

        return true;
    }

    public void RemoveEquipment(int part)
    {
        IcEquipment equip = GetEquipment(part);
        // The dismount threshold matches ChangeEquipment: only ride entries below 25000, the
        // IcRide ones, trigger a dismount.
        if (equip != null)
        {
            //是否下坐骑，如果应该是坐骑，然后下坐骑了
            if (part == (int)EquipId.EQUIP_RIDE && m_owner != null &&
                (equip.m_equipTypeId < 25000) &&
                m_owner.IsLoadRide)
            {
                m_owner.Dismount();

                //下坐骑后要将角色的物体，变成他脚底的
                Transform actorTrans = m_owner.actorTransform;
                Transform moveTrans = m_owner.moveTransform;
                if (actorTrans != null && moveTrans != null)
                {
                    actorTrans.parent = moveTrans.parent;
                    actorTrans.position = moveTrans.position;
                }
            }

            CUtil.Destroy(equip.gameObject);
            m_equipments[part] = null;
        }
    }

    /// <summary>
    /// Unparents and clears the slot without destroying the object, so the caller now owns it and
    /// can hand it back through AttachEquipment.
    /// </summary>
    public IcEquipment DetachEquipment(int part)
    {
        IcEquipment equip = GetEquipment(part);
        if (equip != null)
        {
            equip.transform.parent = null;
            m_equipments[part] = null;
        }
        return equip;
    }

    /// <summary>
    /// Uses the equipment's own m_ePart and destroys whatever currently fills that slot; if the
    /// node is missing, the equipment stays unparented and unrecorded.
    /// </summary>
    public void AttachEquipment(IcEquipment equip)
    {
        if (equip == null)
        {
            return;
        }

        int part = equip.m_ePart;
        RemoveEquipment(part);

        GameObject node = GetActorNode(part);
        if (node == null)
        {
            return;
        }

        CUtil.AddChild(node.transform, equip.transform, false);
        m_equipments[part] = equip;
    }

    public void SetEquipVisible(int part, bool visible)
    {
        IcEquipment equip = GetEquipment(part);
        if (equip != null)
        {
            equip.visible = visible;
        }
    }

    public IcEquipment GetEquipment(int part)
    {
        return m_equipments[part];
    }

    /// <summary>
    /// Body counts as loaded when the owner exists, and the right hand defers to the sword
    /// controller when present; every other part needs equipment whose loaded flag is true.
    /// </summary>
    public bool IsEquipLoaded(int part)
    {
        if (part == (int)EquipId.EQUIP_BODY)
        {
            if (m_owner != null)
            {
                return m_owner.IsExist();
            }
            return false;
        }
        else if (part == (int)EquipId.EQUIP_HAND_R && m_swordController != null)
        {
            return m_swordController.SwordLoaded();
        }
        else
        {
            IcEquipment equip = GetEquipment(part);
            if (equip == null || !equip.loaded)
            {
                return false;
            }
        }

        return true;
    }

    public void SetEffect(int part, int effectId)
    {
        if (part == (int)EquipId.EQUIP_BODY)
        {
            long outId;
            // Adds at most one effect per id, attached to the owner's blood node; a handle of zero
            // or below is not stored, so a later call can try again.
            if (!mClothEffects.TryGetValue(effectId, out outId))
            {
                GameObject node = m_owner.GetNode(eActorNode.blood);
                long id = CGameWorld.GetEffectManager().AddEffectFollow(effectId, node, m_owner);

                if (id > 0)
                {
                    mClothEffects.Add(effectId, id);
                }
            }
        }
        else if (part == (int)EquipId.EQUIP_HAND_R && m_swordController != null)
        {
            m_swordController.SetEffect(effectId);
        }
        else
        {
            IcEquipment equip = GetEquipment(part);
            if (equip != null)
            {
                equip.SetEffect(effectId);
            }
        }

        // A hidden owner hides this part's effects straight away, including ones added earlier.
        if (m_owner != null && m_owner.isHided)
        {
            HideEffect(part, true);
        }
    }

    public void RemoveEffect(int part, int effectId)
    {
        if (part == (int)EquipId.EQUIP_BODY)
        {
            long outId;
            if (mClothEffects.TryGetValue(effectId, out outId))
            {
                CGameWorld.GetEffectManager().RemoveEffect(outId);
                mClothEffects.Remove(effectId);
            }
        }
        else if (part == (int)EquipId.EQUIP_HAND_R && m_swordController != null)
        {
            m_swordController.RemoveEffect(effectId);
        }
        else
        {
            IcEquipment equip = GetEquipment(part);
            if (equip != null)
            {
                equip.RemoveEffect(effectId);
            }
        }
    }

    public void HideEffect(int part, bool hide)
    {
        if (part == (int)EquipId.EQUIP_BODY)
        {
            // Toggles each cloth effect's object; handles that no longer resolve to an
            // IcEffectFollow are skipped.
            foreach (var ret in mClothEffects)
            {
                IcEffectFollow eff = CGameWorld.GetEffectManager().GetEffect(ret.Value) as IcEffectFollow;
                if (eff != null)
                {
                    eff.gameObject.SetActive(!hide);
                }
            }
        }
        else if (part == (int)EquipId.EQUIP_HAND_R && m_swordController != null)
        {
            m_swordController.HideEffect(hide);
        }
        else
        {
            IcEquipment equip = GetEquipment(part);
            if (equip != null)
            {
                equip.HideEffect(hide);
            }
        }
    }

    public void ClearEffect(int part)
    {
        if (part == (int)EquipId.EQUIP_BODY)
        {
            foreach (var ret in mClothEffects)
            {
                CGameWorld.GetEffectManager().RemoveEffect(ret.Value);
            }
            // Clearing happens after the loop, because removing entries inside the foreach would
            // throw.
            mClothEffects.Clear();
        }
        else if (part == (int)EquipId.EQUIP_HAND_R && m_swordController != null)
        {
            m_swordController.ClearEffect();
        }
        else
        {
            IcEquipment equip = GetEquipment(part);
            if (equip != null)
            {
                equip.ClearEffect();
            }
        }
    }

    public bool SetSword(string assetPath)
    {
        if (m_swordController != null)
        {
            return m_swordController.SetSwords(assetPath);
        }

        return false;
    }

    public void ApplySwordOffset(Vector3 offset)
    {
        if (m_swordController != null)
        {
            m_swordController.ApplyOffset(offset);
        }
    }

    public void ReverseSwordOffset()
    {
        if (m_swordController != null)
        {
            m_swordController.ReverseSwordOffset();
        }
    }

    public int GetSwordsCount()
    {
        return (m_swordController != null) ? m_swordController.GetSwordsCount() : 0;
    }

    public long LaunchAttack(IcEquipSwordController.AttackStyle style, Vector3[] target, params float[] args)
    {
        if (m_swordController != null)
        {
            return m_swordController.LaunchAttack(style, target, args);
        }

        return -1;
    }

    public long LaunchAttack(IcEquipSwordController.AttackStyle style, UnityEngine.Transform[] target, params float[] args)
    {
        if (m_swordController != null)
        {
            return m_swordController.LaunchAttack(style, target, args);
        }

        return -1;
    }

    /// <summary>
    /// position must be non-null even without a controller, because the fallback clears it; that
    /// fallback reports a count of -1 and finish as true.
    /// </summary>
    public void GetSwordStatus(out long lauchCount, out bool finish, List<Vector3> position)
    {
        if (m_swordController != null)
        {
            m_swordController.GetLaunchStatus(out lauchCount, out finish, position);
        }
        else
        {
            lauchCount = -1;
            finish = true;
            position.Clear();
        }
    }

    public void SetSwordEffect(int effectId)
    {
        if (m_swordController != null)
        {
            m_swordController.SetEffect(effectId);
        }
    }

    public void RemoveSwordEffect(int effectId)
    {
        if (m_swordController != null)
        {
            m_swordController.RemoveEffect(effectId);
        }
    }

    public void ClearSwordEffect()
    {
        if (m_swordController != null)
        {
            m_swordController.ClearEffect();
        }
    }

    public void RotateTowards(Transform target, float time)
    {
        if (m_swordController != null)
        {
            m_swordController.RotateTowards(target, time);
        }
    }

    public void SetOwner(IcRole role)
    {
        m_owner = role;
    }
}

public class IcEquipSword : IcEquipment
{
    /// <summary>
    /// Snapshot of the parent and the local position, rotation and scale, used by Reset and by the
    /// bobbing in Update.
    /// </summary>
    private struct Transformation
    {
        public Transform parent;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;

        public Transformation(Transform t, Vector3 p, Quaternion r, Vector3 s)
        {
            parent = t;
            position = p;
            rotation = r;
            scale = s;
        }
    }

    public Transform hitTransform
    {
        get { return mHitTrans; }
    }

    public float angularSpeed = 360f;
    public float floatSequence = 0.5f;
    public float floatLength = 0.2f;

    public bool launched { get; set; }

    [HideInInspector]
    public bool inModelView;

    private Transformation mOriginal;
    private Transform mHitTrans;

    /// <summary>
    /// A value of -1 means no temporary effect; HideTempEffect acts only on positive handles.
    /// </summary>
    private long mTempEffect = -1;
    private Vector3 appliedOffset = Vector3.zero;

    public void RemoveTempEffect()
    {
        CGameWorld.GetEffectManager().RemoveEffect(mTempEffect);
        mTempEffect = -1;
    }

    public void AddTempEffect(int effectId)
    {
        long effect = CGameWorld.GetEffectManager().AddEffectFollow(effectId, gameObject, owner);
        IcEffectFollow eff = CGameWorld.GetEffectManager().GetEffect(effect) as IcEffectFollow;
        if (eff != null)
        {
            // A duration of float.MaxValue keeps the effect alive until RemoveTempEffect; the
            // handle is stored only when it resolves to an IcEffectFollow.
            eff.duration = float.MaxValue;
            mTempEffect = effect;
        }
    }

    public void HideTempEffect(bool hide)
    {
        if (mTempEffect > 0)
        {
            IcEffectFollow eff = CGameWorld.GetEffectManager().GetEffect(mTempEffect) as IcEffectFollow;
            if (eff != null)
            {
                eff.gameObject.SetActive(!hide);
            }
        }
    }

    public void ApplyOffset(Vector3 offset)
    {
        // Only the change since the last offset is applied, so offsets replace each other: with an
        // original y of 1, applying 0.5 gives 1.5, then applying 0.2 gives 1.2, and
        // ReverseSwordOffset returns it to 1.
        mOriginal.position += (offset - appliedOffset);
        appliedOffset = offset;
    }

    public void ReverseSwordOffset()
    {
        mOriginal.position -= appliedOffset;
        appliedOffset = Vector3.zero;
    }

    protected override void Awake()
    {
        base.Awake();
        // Captured once at Awake, so Reset always returns to the parent and pose the sword had
        // when created.
        mOriginal = new Transformation(mCachedTransform.parent, mCachedTransform.localPosition, mCachedTransform.localRotation, mCachedTransform.localScale);
    }

    protected virtual void OnDestroy()
    {
        base.OnDestroy();

        RemoveTempEffect();
    }

    protected virtual void Update()
    {
        // In model view the owner visibility check is bypassed.
        if (!inModelView)
        {
            if (owner == null || !owner.isVisible)
            {
                return;
            }
        }

        //如果这个装备当前在骨头节点下面
        if (cachedTransform.parent != null && cachedTransform.childCount > 0)
        {
            // Spins at angularSpeed degrees per second and bobs between 0 and floatLength above
            // the original position: with 0.5 and 0.2, time 0.2 gives PingPong(0.1, 0.2) = 0.1
            // rising, and time 0.6 gives PingPong(0.3, 0.2) = 0.1 falling.
            cachedTransform.Rotate(Vector3.forward, angularSpeed * Time.deltaTime);
            float y = Mathf.PingPong(Time.time * floatSequence, floatLength);
            Vector3 localPosition = mOriginal.position + Vector3.up * y;
            cachedTransform.localPosition = localPosition;
        }
    }

    public void Reset()
    {
        RemoveTempEffect();

        // A sword that had no original parent is destroyed instead of restored.
        if (mOriginal.parent == null)
        {
            CUtil.Destroy(gameObject);
            return;
        }

        cachedTransform.parent = mOriginal.parent;
        cachedTransform.localPosition = mOriginal.position;
        cachedTransform.localRotation = mOriginal.rotation;
        cachedTransform.localScale = mOriginal.scale;
        launched = false;
    }
}
