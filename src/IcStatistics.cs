/*
 * Gathers statistics and log lines per eStatic category and writes them to a text file per run.
 * The singleton IcStatistics keeps at most one active IcStatData per category. Start creates it
 * with its log file and a start line, Log and AddFight append to it only while it is active, and
 * End writes an end line. End then has Dump append the fight summary and flush, and forgets the
 * entry. The keyed float, int, bool and string values stay in memory; nothing here writes them to
 * the file.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IcStatData
{
    /// <summary>
    /// The four value stores and the fight list are created lazily on first write, so the getters
    /// treat a null store as empty.
    /// </summary>
    private Dictionary<string, float> _float = null;
    private Dictionary<string, int> _int = null;
    private Dictionary<string, string> _string = null;
    private Dictionary<string, bool> _bool = null;

    private List<FightData> _fight = null;

    private IcLogDump _logDump = null;
    public IcLogDump logDump { get { return _logDump; } }
    public eStatic statType { get; private set; }
    private IcStatData(eStatic eStat)
    {
        statType = eStat;
    }

    /// <summary>
    /// Builds the path as dataPath/GameLog/yyyy-MM-dd/category/HH_mm_ss.txt from the current local
    /// time, with the category folder named after the enum value.
    /// </summary>
    public static IcStatData Create(eStatic eStat)
    {
        IcStatData statData = new IcStatData(eStat);
        string dateName = System.DateTime.Now.ToString("yyyy-MM-dd");
        string timeName = System.DateTime.Now.ToString("HH_mm_ss");

        string path = string.Format("{0}/GameLog/{1}", Application.dataPath, dateName);
        path += "/" + eStat;
        string file = string.Format("{0}/{1}.txt", path, timeName);
        statData._logDump = IcLogDump.Create(file);

        return statData;
    }

    public void Dump()
    {
        if (_logDump == null)
            return;

        // Only fight statistics produce a summary; other categories just have their file flushed.
        if (statType == eStatic.fight && _fight != null && _fight.Count > 0)
        {
            _logDump.AppendLine("统计结果:");
            // Groups records by caster, target and skill, and orders by caster then target, so all
            // skills of one caster-target pair come out consecutively; the running subtotal below
            // depends on that.
            var q = from p in _fight
                    group p by new { p.casterName, p.targetName, p.skillName } into g
                    orderby g.Key.casterName, g.Key.targetName
                    select new { casterName = g.Key.casterName, targetName = g.Key.targetName, skillName = g.Key.skillName, totalCount = g.Count(), totalDamage = g.Sum(p => p.damage), minDamage = g.Min(p => p.damage), maxDamage = g.Max(p => p.damage), averageDmg = g.Average(p => p.damage) };

            // Tracks the previous group's pair and the signed sum of its totals, where positive
            // sums are healing and negative ones damage.
            string lastCaster = string.Empty;
            string lastTarget = string.Empty;
            float caster2Target = 0f;
            foreach (var v in q)
            {
                // When the pair changes, the previous pair's subtotal is written followed by a
                // blank line; a subtotal of exactly zero writes neither.
                bool bInputLine = (lastCaster != v.casterName || lastTarget != v.targetName);
                if (bInputLine && caster2Target != 0f)
                {
                    string curStr = caster2Target > 0 ? "恢复血量" : "造成伤害";
                    _logDump.AppendLine(string.Format("【{0}】对【{1}】共{2}{3}", lastCaster, lastTarget, curStr, Mathf.Abs(caster2Target)));
                    caster2Target = 0f;
                    _logDump.AppendLines(1);
                }

                float curAverageDmg = Mathf.Abs((float)v.averageDmg);
                float curMinDamage = Mathf.Abs((float)v.minDamage);
                float curMaxDamage = Mathf.Abs((float)v.maxDamage);
                float totalDamage = Mathf.Abs((float)v.totalDamage);

                // Absolute values reverse the order for damage: records of -10 and -30 give Min
                // -30 and Max -10, whose absolutes 30 and 10 are swapped back, so the line shows
                // 10 as minimum and 30 as maximum.
                float minDamage = Mathf.Min(curMinDamage, curMaxDamage);
                float maxDamage = Mathf.Max(curMinDamage, curMaxDamage);

                // The label follows the sign of the average, so a zero average, or a mixed group
                // with more damage than healing, is labelled as damage.
                string cs = v.averageDmg > 0 ? "恢复血量" : "造成伤害";

                string log = @"【{0}】对【{1}】使用【{2}】{3}次, 共计{4}{5}, 平均{6}{7}, 最小{8}{9}, 最大{10}{11}";
                string outStr = string.Format(log, v.casterName, v.targetName, v.skillName, v.totalCount, cs, totalDamage, cs, curAverageDmg, cs, minDamage, cs, maxDamage);
                _logDump.AppendLine(outStr);

                lastCaster = v.casterName;
                lastTarget = v.targetName;
                // Adds the signed total, so healing and damage between the same pair offset each
                // other in the subtotal.
                caster2Target += v.totalDamage;
            }

            // Writes the subtotal of the last pair, which the loop leaves pending.
            if (caster2Target != 0f)
            {
                string curStr = caster2Target > 0 ? "恢复血量" : "造成伤害";
                _logDump.AppendLine(string.Format("【{0}】对【{1}】共{2}{3}", lastCaster, lastTarget, curStr, Mathf.Abs(caster2Target)));
                caster2Target = 0f;
                _logDump.AppendLines(1);
            }



        }


        _logDump.Flush(false);
    }


    /// <summary>
    /// Set methods overwrite an existing key instead of throwing on a duplicate.
    /// </summary>
    public void SetFloat(string key, float val)
    {
        if (_float == null)
        {
            _float = new Dictionary<string, float>();
            _float.Add(key, val);
        }
        else
        {
            if (_float.ContainsKey(key))
                _float[key] = val;
            else
                _float.Add(key, val);
        }
    }

    /// <summary>
    /// Add methods accumulate onto an existing key, or start from the added value when the key is
    /// missing.
    /// </summary>
    public void AddFloat(string key, float add)
    {
        if (_float == null)
        {
            _float = new Dictionary<string, float>();
            _float.Add(key, add);
        }
        else
        {
            if (_float.ContainsKey(key))
                _float[key] = _float[key] + add;
            else
                _float.Add(key, add);
        }
    }

    /// <summary>
    /// Returns defaultVal when the store was never created or lacks the key, so a missing key looks
    /// the same as a stored value equal to the default.
    /// </summary>
    public float GetFloat(string key, float defaultVal = 0)
    {
        if (_float == null)
            return defaultVal;

        float val = 0f;
        if (_float.TryGetValue(key, out val))
        {
            return val;
        }

        return defaultVal;
    }

    public void SetInt(string key, int val)
    {
        if (_int == null)
        {
            _int = new Dictionary<string, int>();
            _int.Add(key, val);
        }
        else
        {
            if (_int.ContainsKey(key))
                _int[key] = val;
            else
                _int.Add(key, val);
        }
    }

    public void AddInt(string key, int add)
    {
        if (_int == null)
        {
            _int = new Dictionary<string, int>();
            _int.Add(key, add);
        }
        else
        {
            if (_int.ContainsKey(key))
                _int[key] = _int[key] + add;
            else
                _int.Add(key, add);
        }
    }


    public int GetInt(string key, int defaultVal = 0)
    {
        if (_int == null)
            return defaultVal;

        int val = 0;
        if (_int.TryGetValue(key, out val))
        {
            return val;
        }

        return defaultVal;
    }


    public void SetBool(string key, bool val)
    {
        if (_bool == null)
        {
            _bool = new Dictionary<string, bool>();
            _bool.Add(key, val);
        }
        else
        {
            if (_bool.ContainsKey(key))
                _bool[key] = val;
            else
                _bool.Add(key, val);
        }
    }


    public bool GetBool(string key, bool defaultVal = false)
    {
        if (_bool == null)
            return defaultVal;

        bool val = false;
        if (_bool.TryGetValue(key, out val))
        {
            return val;
        }

        return defaultVal;
    }




    public void SetString(string key, string val)
    {
        if (_string == null)
        {
            _string = new Dictionary<string, string>();
            _string.Add(key, val);
        }
        else
        {
            if (_string.ContainsKey(key))
                _string[key] = val;
            else
                _string.Add(key, val);
        }
    }

    public string GetString(string key, string defaultVal = null)
    {
        if (_string == null)
            return defaultVal;

        string val = null;
        if (_string.TryGetValue(key, out val))
        {
            return val;
        }

        return defaultVal;
    }

    /// <summary>
    /// Stores one hit as given, keeping the sign of damage, where positive means healing; all
    /// aggregation happens later in Dump.
    /// </summary>
    public void AddFight(string casterName, string targetName, string skillName, int damage)
    {
        FightData data = new FightData();
        data.casterName = casterName;
        data.targetName = targetName;
        data.skillName = skillName;
        data.damage = damage;


        if (_fight == null)
            _fight = new List<FightData>();

        _fight.Add(data);

    }

}

public class IcStatistics
{
    /// <summary>
    /// One entry per category; Start replaces an entry and End removes it.
    /// </summary>
    private Dictionary<eStatic, IcStatData> _statData = new Dictionary<eStatic, IcStatData>();

    private static IcStatistics _Instance = null;
    public static IcStatistics Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = new IcStatistics();
            return _Instance;
        }
    }

    /// <summary>
    /// Restarting an active category drops the old entry without calling Dump or writing an end
    /// line for it.
    /// </summary>
    public IcStatData Start(eStatic eStat)
    {
        IcStatData statData = null;
        if (_statData.TryGetValue(eStat, out statData))
        {
            _statData.Remove(eStat);
        }

        statData = IcStatData.Create(eStat);
        if (statData != null && statData.logDump != null)
        {
            statData.logDump.AppendLine(string.Format("开始统计: {0}", System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")));
        }
        _statData.Add(eStat, statData);

        return statData;
    }

    public IcStatData Get(eStatic eStat, bool CreateIfNull = false)
    {
        IcStatData statData = null;
        if (_statData.TryGetValue(eStat, out statData))
        {
            return statData;
        }
        else
        {
            // With CreateIfNull a missing category is started, which also creates its log file and
            // start line.
            return CreateIfNull ? Start(eStat) : null;
        }
    }

    /// <summary>
    /// Ignored unless the category was started; the optional prefix is the local time down to
    /// ten-thousandths of a second.
    /// </summary>
    public void Log(eStatic eStat, string logStr, bool timeStamp = true)
    {
        IcStatData statData = Get(eStat);
        if (statData != null && statData.logDump != null)
        {
            string newLog = logStr;
            if (timeStamp)
            {
                newLog = string.Format("{0} {1}", System.DateTime.Now.ToString("[HH:mm:ss:ffff]"), logStr);
            }
            statData.logDump.AppendLine(newLog);
        }
    }

    public void AddFight(string casterName, string targetName, string skillName, int damage)
    {
        // Hits are recorded only while fight statistics are active, because Get is called without
        // creating an entry.
        IcStatData statData = Get(eStatic.fight);
        if (statData != null)
        {
            statData.AddFight(casterName, targetName, skillName, damage);
        }

    }

    public void End(eStatic eStat)
    {
        IcStatData statData = Get(eStat);
        if (statData != null)
        {
            if (statData.logDump != null)
            {
                // The end line is written before Dump, so the summary follows it in the file.
                statData.logDump.AppendLine(string.Format("结束统计: {0}", System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")));
            }
            statData.Dump();
            // Removed after dumping, so later Log or AddFight calls for this category are ignored
            // until the next Start.
            _statData.Remove(eStat);
        }
    }


}
