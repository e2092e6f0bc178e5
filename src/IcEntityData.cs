/*
 * Serializable entity record with transform, type and id fields, plus a string dictionary for
 * extra values. The typed getters parse those strings and fall back to 0 or false when the key is
 * missing; when a value cannot be parsed they fall back the same way and log a warning.
 * IcEntityDataList looks entries up by npc id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class IcEntityData
{
    // Entity type.
    public eEntityType entityType;

    // The direction the server end ask.
    public int serverDir;

    // Entity's string name, most entity has.
    public string name;

    // Prefab path, may .txt/.xml/.ysl.
    public string path;

    // Monster/npc ID.
    public int roleTypeId;

    public int npcId;

    // Trigger event type.
    public eTriggerEventType eEventType;

    // Trigger region type.
    public eTriggerRegionType eRegionType;

    // Entity位置.
    public Vector3 position = Vector3.zero;

    // Entity旋转.
    public Quaternion rotation = Quaternion.identity;

    // Entity缩放.
    public float scale = 1;

    // Entity编辑器编辑大小, 需要转化为有旋转和缩放的Bounds.
    public Vector3 size = 2 * Vector3.one;

    // 扩展用的数据列表, 用于保存可能用到的数据.
    public Dictionary<string, string> datas = new Dictionary<string, string>();

    // Entity用于编辑器显示的预制物件.
    public UnityEngine.Object prefab;

    // 角色临时数据.
    public IcRoleInfo role;

    public bool HasData(string key)
    {
        string v;
        return datas.TryGetValue(key, out v);
    }
    /// <summary>
    /// Removing first lets SetData overwrite an existing key, where Add alone would throw on a
    /// duplicate.
    /// </summary>
    public void SetData(string key, string value)
    {
        datas.Remove(key);
        datas.Add(key, value);
    }

    /// <summary>
    /// Returns null when the key is absent.
    /// </summary>
    public string GetData(string key)
    {
        string v;
        datas.TryGetValue(key, out v);
        return v;
    }

    public int GetInt(string key)
    {
        int ret = 0;
        string v;
        if (datas.TryGetValue(key, out v))
        {
            try
            {
                // int.Parse rejects values such as "12.5", which then yield 0 with a warning.
                ret = int.Parse(v);
            }
            catch (Exception e)
            {
                IcLog.LogWarning(e);
            }
        }
        return ret;
    }

    public float GetFloat(string key)
    {
        float ret = 0;
        string v;
        if (datas.TryGetValue(key, out v))
        {
            try
            {
                // Invariant culture makes "1.5" parse the same way on every system locale.
                ret = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                IcLog.LogWarning(e);
            }
        }
        return ret;
    }

    public bool GetBool(string key)
    {
        bool ret = false;
        string v;
        if (datas.TryGetValue(key, out v))
        {
            try
            {
                // bool.Parse accepts "true" or "False" in any letter case but rejects "1", which
                // gives false.
                ret = bool.Parse(v);
            }
            catch (Exception e)
            {
                IcLog.LogWarning(e);
            }
        }
        return ret;
    }

    public void Copy(IcEntityData data)
    {
        if (data == null)
        {
            return;
        }

        entityType = data.entityType;
        name = data.name;
        path = data.path;

        position = data.position;
        rotation = data.rotation;
        scale = data.scale;
        serverDir = data.serverDir;

        roleTypeId = data.roleTypeId;

        eEventType = data.eEventType;
        eRegionType = data.eRegionType;

        size = data.size;
        // The dictionary is copied into a new one, so later SetData calls on either object stay
        // separate; prefab and role remain shared references.
        datas = new Dictionary<string, string>(data.datas);

        prefab = data.prefab;
        role = data.role;
    }

    /// <summary>
    /// Drops the editor-only prefab and role references and leaves the rest of the record as it is.
    /// </summary>
    public void ClearEditorHelperData()
    {
        prefab = null;
        role = null;
    }
}


[Serializable]
public class IcEntityDataList
{
    public List<IcEntityData> entitys;
    public IcEntityData GetEntityData(int npcId)
    {
        // Ids below CMapDefine.NPC_ID_BASE (100) return null without searching; otherwise the
        // first entry with a matching npcId wins.
        if (npcId < CMapDefine.NPC_ID_BASE || entitys == null || entitys.Count == 0)
        {
            return null;
        }

        for (int i = 0, imax = entitys.Count; i < imax; i++)
        {
            IcEntityData entityData = entitys[i];
            if (entityData != null && entityData.npcId == npcId)
            {
                return entityData;
            }
        }

        return null;
    }
}
