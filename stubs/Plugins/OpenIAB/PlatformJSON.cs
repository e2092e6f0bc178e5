// Stand-in for OpenIAB's JSON object (OnePF): a flat set of named values read from and written to JSON
// through LitJson.
using System.Collections.Generic;
using LitJson;

namespace OnePF
{
	public class PlatformJSON
	{
		Dictionary<string, object> m_values = new Dictionary<string, object>();

		public PlatformJSON()
		{
		}

		public PlatformJSON(string json)
		{
			if (!string.IsNullOrEmpty(json))
			{
				JsonData jd = JsonMapper.ToObject(json);
				foreach (string key in jd.Keys)
				{
					m_values[key] = jd[key] == null ? null : jd[key].ToString();
				}
			}
		}

		public object this[string key]
		{
			get { object v; return m_values.TryGetValue(key, out v) ? v : null; }
			set { m_values[key] = value; }
		}

		public string ToString(string key)
		{
			object v = this[key];
			return v == null ? null : v.ToString();
		}

		public string serialized
		{
			get { return JsonMapper.ToJson(m_values); }
		}
	}
}
