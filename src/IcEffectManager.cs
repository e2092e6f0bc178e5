/*
 * Tracks every live visual effect under one manager. InitAll loads the effect table (id, scale,
 * asset path, duration, actor node) and the combo-hit table from CSV resources into a dictionary
 * and a sorted list; until that has run, the id-based Add methods find no parameters and return 0.
 * Most Add methods look up an effect's parameters and check that its asset type (prefab or
 * material) suits that kind of effect. They then build an empty GameObject under the scene's
 * effect root, attach the matching IcEffectBase component, configure it and record it under a
 * fresh id from CreateId, which callers keep in order to scale, hide or remove it later. The same
 * file also holds Outline, a MonoBehaviour that swaps a renderer's shaders to an outline shader
 * while the mouse is over the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 特效管理器
/// </summary>
public class IcEffectManager
{
    /// <summary>
    /// Size of the drop-sound pool in m_dropAudio. When all slots are filled, a newly started drop
    /// sound still plays but is not pooled.
    /// </summary>
    const int MAX_DROP_SOUND = 5;

    // 注:所有effect表中的id常量
    public const int EffectId_Tap = 3;
    /// <summary>
    /// These ids are keys into the table loaded by InitEffectParam. GetEffectParam returns null for
    /// any id missing from that table, and the Add methods then log a warning and return 0.
    /// </summary>
    public const int EffectId_SelectArea = 4;
    public const int EffectId_changeServant = 8;
    public const int EffectId_RoadSign = 9;
    public const int EffectId_TeamSign = 40;
    public const int EffectId_born_drill = 2001;            // 出生特效-钻出
    public const int EffectId_Level_up = 3001;              // 升级特效
    public const int EffectId_Death_fire = 21;              // 死亡-fire特效
    public const int EffectId_Death_frozen = 22;            // 死亡-冰特效
    public const int EffectId_Death_poison = 23;            // 死亡-毒特效
    public const int EffectId_Death_lightning = 24;         // 死亡-雷
    public const int EffectId_Death_stone = 25;             // 死亡-石头
    public const int EffectId_EasyShadow = 48;              // 矩形阴影
    public const int EffectId_VIP = 49;                     // VIP开光特效  
    public const int EffectId_VIPFire = 61;                 // VIP火特效
    public const int EffectId_VIPLight = 62;                // VIP雷电特效
    public const int EffectId_Area_circle = 55;             // 意念释放中心点-圆形
    public const int EffectId_Area_arrow = 56;              // 意念释放中心点-箭头
    public const int EffectId_Area_fan = 57;                // 意念释放中心点-扇形
    public const int EffectId_Area_ext_skill_diff = 3;      // 意念释放范围-扩展技能正反面区分
	public const int EffectId_BOSS = 100;                   // BOSS载入特效

    public const float EffectDuration_default = 5;          // 默认特效持续时长

    public const float ThrowAt_RotateSpeed = 1080;
    /// <summary>
    /// Sorted from largest comboNum to smallest once LoadComboEffects finishes. It stays null when
    /// the table lists no entries, and GetComboEffect treats that as "no effect".
    /// </summary>
    List<stComboHitEffect> m_comboEffects;

    //---内部成员变量-----------------
    private long m_iId = 1;
    /// <summary>
    /// Live effects, keyed by the id handed back to callers. RemoveEffect and ClearAllEffects are
    /// the only methods in this class that drop entries.
    /// </summary>
    private Dictionary<long, IcEffectBase> m_oEffects = new Dictionary<long, IcEffectBase>();
    /// <summary>
    /// AddDropItemEffect fills these slots and nothing here empties them. Once all five are taken,
    /// later new drop sounds play without being pooled.
    /// </summary>
    private IcAudioSource[] m_dropAudio = new IcAudioSource[MAX_DROP_SOUND];
    /// <summary>
    /// Effect parameters keyed by table id, filled by InitEffectParam; the last row stored wins the
    /// key.
    /// </summary>
    private Dictionary<int, IcEffectParam> m_oEffectParam = new Dictionary<int, IcEffectParam>();

    public IcEffectManager()
    {
    }

    //----创建唯一Id----------------------
    public long CreateId()
    {
        // The counter starts at 1 and post-increments, handing out 1, 2, 3 and so on. No effect
        // ever gets id 0, which is why the Add methods can return 0 to mean nothing was created.
        return m_iId++;
    }
    
    public void Update()
    {

    }

    /// <summary>
    /// The effect table is read first. If it fails, the combo table is never read, and false tells
    /// the caller initialisation did not complete.
    /// </summary>
    public bool InitAll()
    {
        if (!InitEffectParam()) return false;
        if (!LoadComboEffects()) return false;
        return true;
    }

    /// <summary>
    /// After the yinku keyword the table gives an entry count, then one row per entry holding a
    /// combo count and an effect id. An unreadable value, a combo count of zero or less, or a
    /// negative effect id returns false, leaving the list partly filled and unsorted.
    /// </summary>
    public bool LoadComboEffects()
    {
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/comboEffect");
        if (file == null) return false;
        if (!file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD)) return false;
        int num = 0;
        if (!file.TextGetInt(out num, IcCSVFile.NEXTLINE)) return false;
        // An empty table is not an error. m_comboEffects keeps its previous value (null on the
        // first load), and ComboEffectThreshold is left unchanged.
        if (num < 1) return true;

        int comboNum = 0;
        int effectId = 0;
        // The threshold starts at int.MaxValue so the first row lowers it. After the loop it holds
        // the smallest combo count; for example, rows 10 and 5 leave it at 5.
        ComboEffectThreshold = int.MaxValue;
        m_comboEffects = new List<stComboHitEffect>(num);
        for (int i = 0; i < num; i++)
        {
            if (!file.TextGetInt(out comboNum, IcCSVFile.NEXTWORD)) return false;
            if (comboNum <= 0) return false;
            if (!file.TextGetInt(out effectId, IcCSVFile.NEXTWORD)) return false;
            if (effectId < 0) return false;
            if (comboNum < ComboEffectThreshold) ComboEffectThreshold = comboNum;

            var effect = new stComboHitEffect();
            effect.comboNum = comboNum;
            effect.effectId = effectId;
            m_comboEffects.Add(effect);
            file.NextLine();
        }

        // Largest comboNum first, so the linear scan in GetComboEffect returns the biggest step
        // that matches rather than the first one read.
        m_comboEffects.Sort((stComboHitEffect left, stComboHitEffect right) =>
        {
            if (left.comboNum > right.comboNum) return -1;
            return 1;
        });

        return true;
    }

    /// <summary>
    /// Returns true with the entry whose combo count evenly divides comboNum, preferring the
    /// largest such count. Otherwise it returns false and stores stComboHitEffect.Default in
    /// effect.
    /// </summary>
    public bool GetComboEffect(int comboNum, out stComboHitEffect effect)
    {
        // A missing table, or a count below the smallest configured step, skips the scan. With
        // steps 10 and 5, a count of 3 returns false here.
        if (m_comboEffects == null || comboNum < ComboEffectThreshold)
        {
            effect = stComboHitEffect.Default;
            return false;
        }

        int count = m_comboEffects.Count;
        for (int i = 0; i < count; ++i)
        {
            var e = m_comboEffects[i];
            // Matches when comboNum is a whole multiple of the entry's step. With steps 10 and 5:
            // 20 picks 10; 15 fails on 10 (remainder 5) and picks 5; 7 matches neither and falls
            // through to Default.
            if (comboNum >= e.comboNum && comboNum % e.comboNum == 0)
            {
                effect = e;
                return true;
            }
        }

        effect = stComboHitEffect.Default;
        return false;
    }

    // 特效阀值
    public int ComboEffectThreshold { get; private set; }

    //----获取特效物件----------------------
    public IcEffectBase GetEffect(long id)
    {
        IcEffectBase ret;
        // TryGetValue leaves ret null for an unknown id, so callers get null instead of an
        // exception.
        m_oEffects.TryGetValue(id, out ret);
        return ret;
    }

    //----删除一个特效物件(马上删除)------------
    public void RemoveEffect(long id)
    {
        // The component is fetched before its entry is removed so its forceDelete flag can still
        // be set. This method does not destroy the GameObject itself, and GetEffect returns null
        // for this id from now on.
        IcEffectBase eff = GetEffect(id);
        m_oEffects.Remove(id);
        if (eff != null)
            eff.forceDelete = true;
    }

    //----隐藏或显示一个特效物件------------
    public void HideEffect(long id, bool hide)
    {
        // Unknown ids are ignored.
        IcEffectBase eff = GetEffect(id);
        if (eff != null)
            eff.hide = hide;
    }

    //----查询隐藏或显示一个特效物件------------
    public bool IsEffectHide(long id)
    {
        // An unknown id reports false, the same answer as a visible effect.
        IcEffectBase eff = GetEffect(id);
        return eff != null ? eff.hide : false;
    }

    public void ClearAllEffects()
    {
        // In Unity a component that has already been destroyed compares equal to null, so such
        // entries are skipped. The dictionary is cleared in one step afterwards because removing
        // entries inside the foreach would break the enumeration.
        foreach (var eff in m_oEffects.Values)
        {
            if (eff != null)
            {
                CUtil.Destroy(eff.gameObject);
            }
        }
        m_oEffects.Clear();
    }
   
    /// <summary>
    /// Looks up a pooled drop sound whose clip has the given name, so the same sound can be
    /// restarted instead of stacking copies. string.Equals here is an ordinal, case-sensitive
    /// comparison. Returns null when no slot matches.
    /// </summary>
    IcAudioSource SeachAudio(string name)
    {
        for (int i = 0; i < MAX_DROP_SOUND; i++)
        {
            IcAudioSource aus = m_dropAudio[i];
            if (aus != null && string.Equals(aus.clip.name, name))
                return aus;
        }
        return null;
    }

    /// <summary>
    /// Returns the index of the first unused slot, or -1 when all MAX_DROP_SOUND slots hold a
    /// source.
    /// </summary>
    int GetFirstEmpty()
    {
        for (int i = 0; i < MAX_DROP_SOUND; i++)
        {
            IcAudioSource aus = m_dropAudio[i];
            if (aus == null)
                return i;
        }
        return -1;
    }
	
	//---增加逻辑掉落的效果(path表中的数量，及速度加载音效)------------
	public long AddDropItemEffect(CIsObject item, out GameObject go, Vector3 startPt, Vector3 targetPt, IcMotionBinder.OnMotionEnded callback)
    {
        // Creates an effect object that records the item's GroudPrefab path, registers it, and
        // hands its transform to the app's motion binder, passing startPt, targetPt and callback
        // along. It then plays the item's drop sound. The created object is returned through go
        // and its id is the return value; if nothing is created, go is null and 0 is returned.
        string path = item.QueryItem().GroudPrefab;
        long iret = 0;
        GameObject obj = CreateEffectGo(path);
        if (obj != null)
        {
            IcEffectFixPosition comp = obj.AddComponent<IcEffectFixPosition>();
            comp.mId = CreateId();
            iret = comp.mId;
            comp.assetPath = path;
            comp.position = startPt;
            // float.MaxValue serves as "no time limit" throughout this class.
            comp.duration = float.MaxValue;
            comp.scale = 0.5f;
            m_oEffects.Add(comp.mId, comp);

            Transform tf = comp.transform;
            CGameWorld.GetApp().motionBinder.BindEmit(tf, startPt, targetPt, 2.5f, (float)(360 * 2), 0.5f, false, callback);


            CIsItem isItem = item.QueryItem();
            if (isItem != null)
            {
                // An existing source for this clip is stopped and played again from the start.
                // Rapid drops of the same item therefore reuse one source instead of opening
                // another.
                IcAudioSource aus = SeachAudio(isItem.m_strDropSound);
                if (aus == null)
                {
                    aus = IcAudioSystem.Instance.PlayEffect(isItem.m_strDropSound, IcAudioSystem.Instance.m_UIRoot, 1f, false);
                    if (aus != null)
                    {
                        // When every slot is taken the new source still plays but is not
                        // remembered. The next drop of that sound then starts yet another source.
                        int empty = GetFirstEmpty();
                        if (empty >= 0 && empty < MAX_DROP_SOUND)
                            m_dropAudio[empty] = aus;
                    }
                }
                else
                {
                    aus.Stop();
                    aus.Play();
                }
            }
        }
        go = obj;

        return iret;
    }

    //------在指定位置添加一个效果----------------
    public long AddPrefabAtPosition(string prefabPath, Vector3 position)
    {
        // With no duration given, the effect gets float.MaxValue and so has no time limit.
        return AddPrefabAtPosition(prefabPath, position, float.MaxValue);
    }

    /// <summary>
    /// Takes a raw asset path and bypasses the parameter table. No table scale, asset-type check or
    /// table duration applies, and the duration is stored exactly as passed.
    /// </summary>
    public long AddPrefabAtPosition(string prefabPath, Vector3 position, float duration)
    {
        long iret = 0;
        GameObject obj = CreateEffectGo(prefabPath);
        if (obj != null)
        {
            IcEffectFixPosition comp = obj.AddComponent<IcEffectFixPosition>();
            comp.mId = CreateId();
            iret = comp.mId;
            comp.assetPath = prefabPath;
            comp.position = position;
            comp.duration = duration;
            m_oEffects.Add(comp.mId, comp);
        }

        return iret;
    }

    //----------重设特效的缩放------------------
    public void SetEffectScale(long effectId, float scale)
    {
        // Unknown ids are ignored. Both overloads defer to the effect's own SetScale.
        IcEffectBase eff = GetEffect(effectId);
        if (eff != null)
            eff.SetScale(scale);
    }

    //----------重设特效的缩放------------------
    public void SetEffectScale(long effectId, Vector3 scale)
    {
        IcEffectBase eff = GetEffect(effectId);
        if (eff != null)
            eff.SetScale(scale);
    }

    //------在指定位置添加一个效果----------------
    public long AddEffectPosition(int effectId, Vector3 position)
    {      
        // Passes duration 0, which the main overload replaces with the table's duration or with no
        // limit.
        return AddEffectPosition(effectId, position, 0, Quaternion.identity);
    }

    public long AddEffectPosition(int effectId, Vector3 position, float duration)
    {
        return AddEffectPosition(effectId, position, duration, Quaternion.identity);
    }

    //------在指定位置添加一个效果----------------
    public long AddEffectPosition(int effectId, Vector3 position, float duration, Quaternion rotation, float playSpeed = 1f)
    {
        // Unknown ids and non-prefab entries each log a warning and return 0 before anything is
        // created.
        IcEffectParam param = GetEffectParam(effectId);
        if (param == null)
        {
            IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
            return 0;
        }

        if (param.m_eAssetType != eEffectAssetType.prefab)
        {
            IcLog.LogWarning(string.Format("AddEffectPosition failed, effect {0} assetType inconsistent.", effectId));
            return 0;
        }

        long iret = 0;
        GameObject obj = CreateEffectGo(param);
        if (obj != null)
        {
            IcEffectFixPosition comp = obj.AddComponent<IcEffectFixPosition>();
            comp.mId = CreateId();
            iret = comp.mId;
            comp.assetPath = param.m_assetPath;
            comp.position = position;

            // A non-positive duration falls back to the table. With duration 0 and a table value
            // of 2.5 the effect lasts 2.5; if the table value is also 0, it gets float.MaxValue.
            if (duration <= 0f)
            {
                if (param.m_duration > 0f)
                    duration = param.m_duration;
                else
                    duration = float.MaxValue;
            }
            comp.duration = duration;

            comp.rotation = rotation;
            comp.playSpeed = playSpeed;
            m_oEffects.Add(comp.mId, comp);
        }

        return iret;
    }

    //------特效跟随一个物体------------------------
    public long AddEffectFollow(int effectId, GameObject target, IcRole owner = null)
    {
        return AddEffectFollow(effectId, target, owner, 0, true);
    }

    public long AddEffectFollow(int effectId, GameObject target, IcRole owner, float duration, bool bRotate = true, bool singleton = false, float playSpeed = 1f)
    {
        // With singleton set, the method returns 0 without creating anything when owner already
        // reports an effect of this table id through GetEffectByTypeId. The check goes through
        // owner, so singleton needs a non-null owner.
        if (singleton)
        {
            FollowEffect fe;
            if (owner.GetEffectByTypeId(effectId, out fe))
                return 0;
        }

        IcEffectParam param = GetEffectParam(effectId);
        if (param == null)
        {
            IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
            return 0;
        }

        if (param.m_eAssetType != eEffectAssetType.prefab)
        {
            IcLog.LogWarning(string.Format("AddEffectFollow failed, effect {0} assetType inconsistent.", effectId));
            return 0;
        }

        long iret = 0;
        GameObject obj = CreateEffectGo(param);
        if (obj != null)
        {
            IcEffectFollow comp = obj.AddComponent<IcEffectFollow>();
            comp.mId = CreateId();
            iret = comp.mId;
            comp.assetPath = param.m_assetPath;
            // Same fallback as AddEffectPosition: a non-positive duration takes the table value,
            // or no limit if the table value is also non-positive.
            if (duration <= 0f)
            {
                if (param.m_duration > 0f)
                    duration = param.m_duration;
                else
                    duration = float.MaxValue;
            }
            comp.duration = duration;
            comp.bRotate = bRotate;
            // A null target is not rejected; the component simply gets a null transform.
            comp.target = target != null ? target.transform : null;
            comp.playSpeed = playSpeed;
            m_oEffects.Add(comp.mId, comp);

            // The role is told about the new effect under its table id. Without an owner, the
            // effect is tracked only in this manager.
            if (owner != null)
                owner.AddEffect(effectId, iret, false);
        }

        return iret;
    }

    /// <summary>
    /// 在角色脚下添加一个贴花特效
    /// </summary>
    /// <param name="target">跟随碰撞目标</param>
    public long AddEffectDecal(int effectId, GameObject target, bool bRotate, float rotateSpeed)
    {
        // Decals need a material asset. This overload ties the decal to target and gives it no
        // time limit, taking neither a size nor a duration.
        IcEffectParam param = GetEffectParam(effectId);
        if (param == null)
        {
            IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
            return 0;
        }

        if (param.m_eAssetType != eEffectAssetType.mat)
        {
            IcLog.LogWarning(string.Format("AddEffectDecal failed, effect {0} assetType inconsistent.", effectId));
            return 0;
        }

        long iret = 0;
        GameObject obj = CreateEffectGo(param);
        if (obj != null)
        {
            IcEffectDecal comp = obj.AddComponent<IcEffectDecal>();
            comp.mId = CreateId();
            iret = comp.mId;
            comp.assetPath = param.m_assetPath;
            comp.target = target;
            comp.freeDirection = bRotate;
            comp.rotateSpeed = rotateSpeed;
            comp.duration = float.MaxValue;
            m_oEffects.Add(comp.mId, comp);
        }

        return iret;
    }

    /// <summary>
    /// 在指定位置添加一个贴花特效
    /// </summary>
    /// <param name="effectId">特效Id</param>
    /// <param name="position">位置坐标</param>
    public long AddEffectDecal(int effectId, Vector3 position, bool bRotate, float rotateSpeed)
    {
        // Defaults to a 1 by 1 decal with no time limit.
        return AddEffectDecal(effectId, position, bRotate, rotateSpeed, 1, 1, float.MaxValue);
    }

    public long AddEffectDecal(int effectId, Vector3 position, bool bRotate, float rotateSpeed, float width, float height, float duration)
    {
        IcEffectParam param = GetEffectParam(effectId);
        if (param == null)
        {
            IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
            return 0;
        }

        if (param.m_eAssetType != eEffectAssetType.mat)
        {
            IcLog.LogWarning(string.Format("AddEffectDecal failed, effect {0} assetType inconsistent.", effectId));
            return 0;
        }

        long iret = 0;
        GameObject obj = CreateEffectGo(param);
        if (obj != null)
        {
            // The object is placed at position and then set as its own target, so the decal stays
            // where it was put. width, height and duration reach the component unchanged, with no
            // fallback to the table duration.
            obj.transform.position = position;

            IcEffectDecal comp = obj.AddComponent<IcEffectDecal>();
            comp.mId = CreateId();
            iret = comp.mId;
            comp.assetPath = param.m_assetPath;
            comp.target = obj;
            comp.freeDirection = bRotate;
            comp.rotateSpeed = rotateSpeed;
            comp.width = width;
            comp.height = height;
            comp.duration = duration;
            m_oEffects.Add(comp.mId, comp);
        }

        return iret;
    }

    /// <summary>
    /// 在角色脚下添加一个平面特效
    /// </summary>
    /// <param name="target">跟随碰撞目标</param>
    public long AddEffectQuad(int effectId, GameObject target, float rotateSpeed = 0f, float width = 1f, float height = 1f)
    {
        // A material-based flat effect bound to target. No duration is set here.
        IcEffectParam param = GetEffectParam(effectId);
        if (param == null)
        {
            IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
            return 0;
        }

        if (param.m_eAssetType != eEffectAssetType.mat)
        {
            IcLog.LogWarning(string.Format("AddEffectQuad failed, effect {0} assetType inconsistent.", effectId));
            return 0;
        }

        long iret = 0;
        GameObject obj = CreateEffectGo(param);
        if (obj != null)
        {
            IcEffectQuad comp = obj.AddComponent<IcEffectQuad>();
            comp.mId = CreateId();
            iret = comp.mId;
            comp.assetPath = param.m_assetPath;
            comp.width = width;
            comp.height = height;
            comp.target = target;
            comp.rotateSpeed = rotateSpeed;
            m_oEffects.Add(comp.mId, comp);
        }

        return iret;
    }

    public long AddEffectMissile(int effectId, GameObject sourceObject, Vector3 targetPosition, float moveSpeed, int consequenceId)
    {
        // Needs a prefab entry. sourceObject, targetPosition, moveSpeed and consequenceId are
        // handed to the IcEffectMissile component as given. No duration is set.
        IcEffectParam param = GetEffectParam(effectId);
        if (param == null)
        {
            IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
            return 0;
        }

        if (param.m_eAssetType != eEffectAssetType.prefab)
        {
            IcLog.LogWarning(string.Format("AddEffectMissile failed, effect {0} assetType inconsistent.", effectId));
            return 0;
        }

        long iret = 0;
        GameObject obj = CreateEffectGo(param);
        if (obj != null)
        {
            IcEffectMissile comp = obj.AddComponent<IcEffectMissile>();
            comp.mId = CreateId();
            iret = comp.mId;
            comp.assetPath = param.m_assetPath;
            comp.sourceObject = sourceObject;
            comp.targetPosition = targetPosition;
            comp.moveSpeed = moveSpeed;
            comp.consequenceId = consequenceId;
            m_oEffects.Add(comp.mId, comp);
        }

        return iret;
    }

    public long AddEffectEmission(int effectId, GameObject sourceObject, float distance, Vector3 emitDir, int emitCount, float emitAngle, float moveSpeed, int consequenceId)
    {
        // Needs a prefab entry. The source GameObject is reduced to its transform, a null source
        // stays null, and emitCount is cast to uint for the component.
        IcEffectParam param = GetEffectParam(effectId);
        if (param == null)
        {
            IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
            return 0;
        }

        if (param.m_eAssetType != eEffectAssetType.prefab)
        {
            IcLog.LogWarning(string.Format("AddEffectEmission failed, effect {0} assetType inconsistent.", effectId));
            return 0;
        }

        long iret = 0;
        GameObject obj = CreateEffectGo(param);
        if (obj != null)
        {
            IcEffectEmission comp = obj.AddComponent<IcEffectEmission>();
            comp.mId = CreateId();
            iret = comp.mId;
            comp.assetPath = param.m_assetPath;
            comp.sourceObject = sourceObject != null ? sourceObject.transform : null;
            comp.emitCount = (uint)emitCount;
            comp.distance = distance;
            comp.moveSpeed = moveSpeed;
            comp.emitAngle = emitAngle;
            comp.emitDir = emitDir;
            comp.consequenceId = consequenceId;
            m_oEffects.Add(comp.mId, comp);
        }

        return iret;
    }

    public long AddEffectTracer(int effectId, GameObject sourceObject, GameObject targetObject, float moveSpeed)
    {
        // Needs a prefab entry. Both GameObjects are reduced to transforms, and either one may be
        // null.
        IcEffectParam param = GetEffectParam(effectId);
        if (param == null)
        {
            IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
            return 0;
        }

        if (param.m_eAssetType != eEffectAssetType.prefab)
        {
            IcLog.LogWarning(string.Format("AddEffectTracer failed, effect {0} assetType inconsistent.", effectId));
            return 0;
        }

        long iret = 0;
        GameObject obj = CreateEffectGo(param);
        if (obj != null)
        {
            IcEffectTracer comp = obj.AddComponent<IcEffectTracer>();
            comp.mId = CreateId();
            iret = comp.mId;
            comp.assetPath = param.m_assetPath;
            comp.sourceObject = sourceObject != null ? sourceObject.transform : null;
            comp.targetObject = targetObject != null ? targetObject.transform : null;
            comp.moveSpeed = moveSpeed;
            m_oEffects.Add(comp.mId, comp);
        }

        return iret;
    }

    public long AddEffectLightning(int effectId, GameObject sourceObject, GameObject targetObject, float width = 0.5f, int controlPointNum = 5, float updateFrequency = 0.1f)
    {
        // Needs a material entry. controlPointNum goes into pointCount and updateFrequency into
        // the component's threshold field.
        IcEffectParam param = GetEffectParam(effectId);
        if (param == null)
        {
            IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
            return 0;
        }

        if (param.m_eAssetType != eEffectAssetType.mat)
        {
            IcLog.LogWarning(string.Format("AddEffectLightning failed, effect {0} assetType inconsistent.", effectId));
            return 0;
        }

        long iret = 0;
        GameObject obj = CreateEffectGo(param);
        if (obj != null)
        {
            IcEffectLightning comp = obj.AddComponent<IcEffectLightning>();
            comp.mId = CreateId();
            iret = comp.mId;
            comp.assetPath = param.m_assetPath;
            comp.sourceObject = sourceObject != null ? sourceObject.transform : null;
            comp.targetObject = targetObject != null ? targetObject.transform : null;
            comp.pointCount = controlPointNum;
            comp.width = width;
            comp.threshold = updateFrequency;
            m_oEffects.Add(comp.mId, comp);
        }

        return iret;
    }

    public long AddEffectChain(int effectId, GameObject sourceObject, GameObject targetObject)
    {
        // Needs a material entry. Only the two endpoints are passed to IcEffectChain, each as a
        // transform or null.
        IcEffectParam param = GetEffectParam(effectId);
        if (param == null)
        {
            IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
            return 0;
        }

        if (param.m_eAssetType != eEffectAssetType.mat)
        {
            IcLog.LogWarning(string.Format("AddEffectChain failed, effect {0} assetType inconsistent.", effectId));
            return 0;
        }

        long iret = 0;
        GameObject obj = CreateEffectGo(param);
        if (obj != null)
        {
            IcEffectChain comp = obj.AddComponent<IcEffectChain>();
            comp.mId = CreateId();
            iret = comp.mId;
            comp.assetPath = param.m_assetPath;
            comp.sourceObject = sourceObject != null ? sourceObject.transform : null;
            comp.targetObject = targetObject != null ? targetObject.transform : null;
            m_oEffects.Add(comp.mId, comp);
        }

        return iret;
    }

    public long AddEffectFan(int effectId, Vector3 position, float duration, Quaternion rotation, float radius = 1f, float angle = 90f)
    {
        // Needs a material entry. The duration is stored as given with no table fallback, so
        // passing 0 gives the component a duration of 0.
        IcEffectParam param = GetEffectParam(effectId);
        if (param == null)
        {
            IcLog.LogWarning(string.Format("effect param {0} not found.", effectId));
            return 0;
        }

        if (param.m_eAssetType != eEffectAssetType.mat)
        {
            IcLog.LogWarning(string.Format("AddEffectFan failed, effect {0} assetType inconsistent.", effectId));
            return 0;
        }

        long iret = 0;
        GameObject obj = CreateEffectGo(param);
        if (obj != null)
        {
            IcEffectFan comp = obj.AddComponent<IcEffectFan>();
            comp.mId = CreateId();
            iret = comp.mId;
            comp.assetPath = param.m_assetPath;
            comp.position = position;
            comp.duration = duration;
            comp.rotation = rotation;
            comp.radius = radius;
            comp.angle = angle;
            m_oEffects.Add(comp.mId, comp);
        }

        return iret;
    }

    /// <summary>
    /// Builds an empty GameObject named effect_ followed by the table id; no asset is loaded here.
    /// The table scale is applied as a local scale after parenting under the effect root, and it is
    /// skipped entirely when no root exists.
    /// </summary>
    GameObject CreateEffectGo(IcEffectParam param)
    {
        if (param == null)
            return null;

        GameObject obj = new GameObject("effect_" + param.m_iId);
        Transform root = CGameWorld.GetSceneManager().GetEffectRoot();
        if (root != null)
        {
            CUtil.AddChild(root, obj.transform);

            // 设置缩放
            obj.transform.localScale = new Vector3(param.m_scale, param.m_scale, param.m_scale);
        }

        return obj;
    }

    /// <summary>
    /// Works like the table-based version, but names the object after the given path and never
    /// scales it. It always returns a new object.
    /// </summary>
    GameObject CreateEffectGo(string name)
    {
        GameObject obj = new GameObject("effect_" + name);
        Transform root = CGameWorld.GetSceneManager().GetEffectRoot();
        if (root != null)
        {
            CUtil.AddChild(root, obj.transform);
        }

        return obj;
    }

    /// <summary>
    /// Returns null for an id the table does not contain.
    /// </summary>
    public IcEffectParam GetEffectParam(int iId)
    {
        IcEffectParam ret;
        m_oEffectParam.TryGetValue(iId, out ret);
        return ret;
    }

    // 加载特效参数文件
    private bool InitEffectParam()
    {
        // Each row holds an id, scale, asset path, duration and node name, in that order. The
        // path's extension fixes the asset type. A row is stored only after all its fields,
        // including the node name, have been read.
        string effFilePath = "otherdata/attrres/effect";

        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(effFilePath);
        if (file == null) return false;
        if (!file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD)) return false;

        int num = 0;
        if (!file.TextGetInt(out num, IcCSVFile.NEXTLINE)) return false;

        int index = 0;
        for (index = 0; index < num; index++)
        {
            IcEffectParam param = new IcEffectParam();

            file.TextGetInt(out param.m_iId, IcCSVFile.NEXTWORD);
            // Duplicate ids keep the first row. The later row is logged and skipped whole.
            if (GetEffectParam(param.m_iId) != null)
            {
                IcLog.LogError(string.Format("effect id={0} duplicate(特效id = {1}重复)", param.m_iId, param.m_iId));
                file.NextLine();
                continue;
            }

            file.TextGetFloat(out param.m_scale, IcCSVFile.NEXTWORD);
            file.TextGetString(out param.m_assetPath, IcCSVFile.NEXTWORD);
            file.TextGetFloat(out param.m_duration, IcCSVFile.NEXTWORD);
            // EndsWith is case-sensitive, so a path ending in .Prefab or .MAT falls through to the
            // error branch and its row is skipped.
            if (param.m_assetPath.EndsWith(".mat"))
            {
                param.m_eAssetType = eEffectAssetType.mat;
            }
            else if (param.m_assetPath.EndsWith(".prefab"))
            {
                param.m_eAssetType = eEffectAssetType.prefab;
            }
            else
            {
                IcLog.LogError(string.Format("effect id={0} assetPath error, need .prefab or .mat asset path.", param.m_iId));
                file.NextLine();
                continue;
            }

            string sNode;
            // Unlike the fields above, a missing node name aborts the whole load with false. Rows
            // stored before that point stay in m_oEffectParam.
            if (!file.TextGetString(out sNode, IcCSVFile.NEXTWORD)) return false;
            // Enum.Parse throws ArgumentException for a name that is not an eActorNode member, and
            // nothing here catches it.
            param.m_node = (eActorNode)Enum.Parse(typeof(eActorNode), sNode);

            m_oEffectParam[param.m_iId] = param;
            file.NextLine();
        }
        return true;
    }

    
}

/// <summary>
/// Unity sends OnMouseEnter and OnMouseExit only to objects with a collider. Start therefore makes
/// sure a collider of the chosen kind exists, and the two handlers then swap every material's
/// shader to Custom/Outline and back again.
/// </summary>
public class Outline : MonoBehaviour
{
    /// <summary>
    /// Indexed by (int)eColliderType, so its order must match the enum's; both have six entries.
    /// </summary>
    static string[] m_ctTypeStr = new string[6] { "BoxCollider", "MeshCollider", "SphereCollider", "CapsuleCollider", "WheelCollider", "TerrainCollider" };

    public enum eColliderType
    {
        boxCollider,
        meshCollider,
        sphereCollider,
        capsuleCollider,
        wheelCollider,
        terrainCollider
    }
    public eColliderType m_colliderType;
    /// <summary>
    /// Original shaders, saved per material index while the object is highlighted. This stays null
    /// if Start stops early, which turns highlighting off.
    /// </summary>
    private Shader[] m_matShader;

    /// <summary>
    /// Static, so the Shader.Find lookup happens once and the result is shared by every Outline
    /// instance.
    /// </summary>
    private static Shader m_outlineShader;


    // Use this for initialization  
    void Start()
    {
        string ccName = m_ctTypeStr[(int)m_colliderType];

        // Looks the collider up by type name and adds one if it is missing. If neither call yields
        // a Collider, Start logs an error and stops.
        Collider col = this.gameObject.GetComponent(ccName) as Collider;

        if (col == null)
        {
            col = this.gameObject.AddComponent(ccName) as Collider;
        }
        if (col == null)
        {
            IcLog.LogError("Invalid Collider Type.");
            return;
        }

        if (m_outlineShader == null)
        {
            m_outlineShader = Shader.Find("Custom/Outline");
        }
        if (m_outlineShader == null)
        {
            IcLog.LogError("Custom/Outline shader not found.");
            return;
        }

        int num = this.renderer.materials.Length;
        // The array is sized to the material count. With no materials it stays null and
        // ShowSelEffect returns at once.
        m_matShader = num > 0 ? new Shader[num] : null;
    }

    // Update is called once per frame  
    void Update()
    {
    }

    /// <summary>
    /// Calls must alternate, true before false. The restore loop writes back whatever was saved,
    /// and each entry stays null until a highlight has stored the shader for that index.
    /// </summary>
    void ShowSelEffect(bool bSelected)
    {
        if (m_matShader == null)
            return;

        int num = m_matShader.Length;
        if (num < 1)
            return;

        if (bSelected)
        {
            if (m_outlineShader != null)
            {
                for (int kk = 0; kk < num; kk++)
                {
                    // The current shader is saved before it is overwritten so the false branch can
                    // restore the exact shader for each index.
                    m_matShader[kk] = this.renderer.materials[kk].shader;
                    this.renderer.materials[kk].shader = m_outlineShader;
                }
            }
        }
        else
        {
            for (int kk = 0; kk < num; kk++)
            {
                this.renderer.materials[kk].shader = m_matShader[kk];
            }
        }
    }

    void OnMouseEnter()
    {
        ShowSelEffect(true);
    }

    void OnMouseExit()
    {
        ShowSelEffect(false);
    }
}
