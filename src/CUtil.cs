/*
 * Static helpers shared across the client. They cover scene-graph work (parenting with a transform
 * reset, recursive layer changes, searches up and down the hierarchy, PoolManager spawn pools),
 * number parsing and ranges that return defaults instead of throwing, time formatting and
 * countdowns based on Unix seconds and CGameWorld's server clock, and string checks for account
 * names, passwords, MD5 hashes and GBK byte lengths. The layer constants hold Unity layer indices
 * and their single-bit masks for physics queries.
 */
using System;
using System.Text;
using UnityEngine;
using PathologicalGames;

public class CUtil
{
	//层号（0-31）
	public const int GroundLayer_0_31 = 8;
	public const int ObstaclesLayer_0_31 = 9;
	public const int PlayerLayer_0_31 = 10;
	public const int TrapLayer_0_31 = 11;
	public const int WorldMapLayer_0_31 = 12;
	public const int WorldMapNodeLayer_0_31 = 13;
	public const int CameraBarrierLayer_0_31 = 14;
	public const int InvisibleLayer_0_31 = 15;
	public const int UILayer_0_31 = 5;

	//层掩码
	public const int GroundLayer = 1 << GroundLayer_0_31;
	/// <summary>
	/// Masks are single bits of the indices: GroundLayer is 1 &lt;&lt; 8 = 256 and ObstaclesLayer
	/// is 1 &lt;&lt; 9 = 512, so they can be combined with OR into one raycast mask.
	/// </summary>
	public const int ObstaclesLayer = 1 << ObstaclesLayer_0_31;
	public const int TrapLayer = 1 << TrapLayer_0_31;
	public const int WorldMapLayer = 1 << WorldMapLayer_0_31;
	public const int WorldMapNodeLayer = 1 << WorldMapNodeLayer_0_31;

	/// <summary>
	/// The index is the digit's value, and index 10 holds the character for ten; GetChinaNumber
	/// builds on this.
	/// </summary>
	static readonly string[] m_chinaNumber = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九", "十" };
	/// <summary>
	/// The Unix epoch in UTC, used to convert to and from Unix seconds.
	/// </summary>
	static readonly DateTime m_unixStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	#region 节点
	//新建空子节点
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			AddChild(parent.transform, go.transform, false);
			// The child takes the parent's layer. Without a parent, the new object stays at the
			// scene root on the default layer.
			go.layer = parent.layer;
		}
		return go;
	}

	//实例化预制件并挂到父节点下（没有预制件时为空节点）
	public static GameObject AddChild(GameObject parent, UnityEngine.Object prefab)
	{
		if (prefab == null)
		{
			// A null prefab produces an empty child instead.
			return AddChild(parent);
		}
		// If the prefab is not a GameObject, the cast yields null and null is returned.
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			AddChild(parent.transform, go.transform, false);
			go.layer = parent.layer;
		}
		return go;
	}

	//挂到父节点下；keepLocal为真时保留原局部变换，否则归零
	public static Transform AddChild(Transform parent, Transform child, bool keepLocal = false)
	{
		if (child == null)
		{
			return null;
		}
		// Local values are saved before reparenting, because setting Transform.parent keeps the
		// world pose and changes the local values.
		Vector3 pos = child.localPosition;
		Quaternion rot = child.localRotation;
		Vector3 scale = child.localScale;
		child.parent = parent;
		if (keepLocal)
		{
			child.localPosition = pos;
			child.localRotation = rot;
			child.localScale = scale;
		}
		else
		{
			child.localPosition = Vector3.zero;
			child.localRotation = Quaternion.identity;
			child.localScale = Vector3.one;
		}
		return child;
	}

	//按序号排列挂载：第idx个相对起点偏移idx*step
	public static Transform AddChild(Transform parent, Transform child, Vector3 startPos, int idx, int step, bool vertical)
	{
		AddChild(parent, child, false);
		// Example: startPos (0,0,0), idx 2, step 30 gives (0,-60,0) when vertical and (60,0,0)
		// when horizontal.
		child.localPosition = vertical ? startPos - new Vector3(0f, idx * step, 0f) : startPos + new Vector3(idx * step, 0f, 0f);
		return child;
	}

	public static void DeleteAllChildren(GameObject parent)
	{
		if (parent != null)
		{
			DeleteAllChildren(parent.transform);
		}
	}

	public static void DeleteAllChildren(Transform parent)
	{
		if (parent == null)
		{
			return;
		}
		// Walks backwards so the indices stay valid as children detach. Detaching before the
		// deferred Destroy empties the parent at once instead of at the end of the frame.
		for (int i = parent.childCount - 1; i >= 0; --i)
		{
			Transform child = parent.GetChild(i);
			child.parent = null;
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj != null)
		{
			UnityEngine.Object.Destroy(obj);
		}
	}

	public static void Destroy(UnityEngine.Object obj, float delay)
	{
		if (obj != null)
		{
			UnityEngine.Object.Destroy(obj, delay);
		}
	}

	//按名字在子孙中查找（includeInactive含未激活节点）
	public static GameObject FindInChildren(GameObject parent, string name, bool includeInactive = false)
	{
		if (parent == null)
		{
			return null;
		}
		// GetComponentsInChildren includes the parent itself, so the parent can match its own
		// name; the first match found is returned.
		Transform[] all = parent.GetComponentsInChildren<Transform>(includeInactive);
		for (int i = 0; i < all.Length; ++i)
		{
			if (all[i].name == name)
			{
				return all[i].gameObject;
			}
		}
		return null;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		Transform t = go.transform;
		while (t != null)
		{
			// The search starts with go itself and walks up through each parent until one has a T.
			T comp = t.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
			t = t.parent;
		}
		return null;
	}

	public static void SetLayerRecursively(GameObject go, int layer)
	{
		if (go == null)
		{
			return;
		}
		go.layer = layer;
		foreach (Transform child in go.transform)
		{
			SetLayerRecursively(child.gameObject, layer);
		}
	}

	public static void SetLayerRecursivelyExceptParticles(GameObject go, int layer)
	{
		// A node with a ParticleSystem keeps its layer, and its whole subtree is skipped as well.
		if (go == null || go.GetComponent<ParticleSystem>() != null)
		{
			return;
		}
		go.layer = layer;
		foreach (Transform child in go.transform)
		{
			SetLayerRecursivelyExceptParticles(child.gameObject, layer);
		}
	}

	public static Bounds CaculateBounds(GameObject go)
	{
		// The bounds start as a zero-size box at the object's position, so they always include
		// that point. With no renderers, the result is that zero-size box.
		Bounds bounds = new Bounds(go.transform.position, Vector3.zero);
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; ++i)
		{
			bounds.Encapsulate(renderers[i].bounds);
		}
		return bounds;
	}

	public static GameObject CreateDebugGameObject()
	{
		return new GameObject("debug");
	}

	public static GameObject CreateSphere()
	{
		return GameObject.CreatePrimitive(PrimitiveType.Sphere);
	}

	public static GameObject CreateCube()
	{
		return GameObject.CreatePrimitive(PrimitiveType.Cube);
	}

	public static void CopyCameraSetting(Camera dst, Camera src)
	{
		if (dst == null || src == null)
		{
			return;
		}
		dst.fieldOfView = src.fieldOfView;
		dst.nearClipPlane = src.nearClipPlane;
		dst.farClipPlane = src.farClipPlane;
		dst.transform.position = src.transform.position;
		dst.transform.rotation = src.transform.rotation;
	}

	public static void CreateSpawnPool(string name)
	{
		// Checking first makes repeated calls with the same name harmless.
		if (!PoolManager.Pools.ContainsKey(name))
		{
			PoolManager.Pools.Create(name);
		}
	}

	public static void DestroySpawnPool(string name)
	{
		if (PoolManager.Pools.ContainsKey(name))
		{
			PoolManager.Pools.Destroy(name);
		}
	}

	//补全动态字体中缺字
	public static void FixBrokenWord(Font font)
	{
		if (font != null)
		{
			// Asks the dynamic font to render the characters of the localized "BuildGame" text
			// into its texture.
			font.RequestCharactersInTexture(Language.Get("BuildGame"));
		}
	}
	#endregion

	#region 数值
	public static bool IsBitSet(long value, long mask)
	{
		// True when any bit of mask is set in value, not only when all of them are.
		return (value & mask) != 0;
	}

	public static int ParseInt(string str)
	{
		int value;
		// Any string that fails to parse, including null, yields 0.
		int.TryParse(str, out value);
		return value;
	}

	public static float ParseFloat(string str)
	{
		float value;
		// Invariant culture makes "1.5" parse the same on every device locale; failure yields 0.
		float.TryParse(str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
		return value;
	}

	//两数之间取随机
	public static int RandMid(int min, int max)
	{
		// Swaps reversed bounds. Random.Range excludes its int maximum, so the +1 makes max
		// reachable: RandMid(3,5) returns 3, 4 or 5.
		if (max < min)
		{
			int t = min; min = max; max = t;
		}
		return UnityEngine.Random.Range(min, max + 1);
	}

	public static float ConvertAndClamp01(float value, float min, float max)
	{
		// An empty or reversed range returns 0. Example: value 15 with min 10 and max 20 gives
		// 0.5; value 25 clamps to 1.
		if (max <= min)
		{
			return 0f;
		}
		return Mathf.Clamp01((value - min) / (max - min));
	}

	public static int GetMaxPage(int count, int perPage)
	{
		if (perPage <= 0)
		{
			return 0;
		}
		// Rounds up: 21 items at 10 per page gives 3 pages. A count of 0 still gives 1 page.
		return Mathf.Max(1, (count + perPage - 1) / perPage);
	}

	//两点是否在半径内（格子坐标）
	public static bool CheckRoundIn(int x1, int y1, int x2, int y2, int radius)
	{
		// This is a square check, not a circle: (0,0) and (3,3) with radius 3 count as inside.
		return Math.Abs(x1 - x2) <= radius && Math.Abs(y1 - y2) <= radius;
	}

	//以from为顶点、from→to为腰的等腰三角形另一点
	public static Vector2 GetIsoscelesTrianglePointPostion(Vector2 to, Vector2 from, float angle)
	{
		Vector2 dir = to - from;
		float rad = angle * Mathf.Deg2Rad;
		float cos = Mathf.Cos(rad), sin = Mathf.Sin(rad);
		// Rotates the from→to vector by angle degrees anticlockwise about from. The length is
		// unchanged, so both legs are equal. Example: to (1,0), from (0,0), angle 90 gives (0,1).
		return from + new Vector2(dir.x * cos - dir.y * sin, dir.x * sin + dir.y * cos);
	}

	//起止两点连线上按比例t插值，再沿angle方向偏出弧线
	public static Vector3 GetRddionLerpPostion(Vector3 end, Vector3 start, float t, float angle)
	{
		Vector3 pos = Vector3.Lerp(start, end, t);
		Vector3 dir = end - start;
		// The offset direction is the line turned by angle degrees about Z. Its size follows
		// sin(tπ), zero at both ends and largest at t = 0.5, where it is a tenth of the distance:
		// a 10-unit line bulges 1 unit.
		Vector3 normal = Quaternion.Euler(0f, 0f, angle) * dir.normalized;
		return pos + normal * (Mathf.Sin(t * Mathf.PI) * dir.magnitude * 0.1f);
	}
	#endregion

	#region 时间
	public static int UnixTime()
	{
		// Whole seconds since the Unix epoch, truncated to an int.
		return (int)(DateTime.UtcNow - m_unixStart).TotalSeconds;
	}

	public static int TimeSpanInMilliseconds(DateTime a, DateTime b)
	{
		// Positive when a is later than b.
		return (int)(a - b).TotalMilliseconds;
	}

	//hh:mm:ss，bHour为假且不足一小时时只显示mm:ss
	public static string GetFromTimeNum(int seconds, bool bHour = false)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}
		// Example: 3725 gives h=1, m=2, s=5, so "01:02:05". 125 with bHour false gives "02:05".
		// Negative input shows as zero.
		int h = seconds / 3600, m = seconds % 3600 / 60, s = seconds % 60;
		if (!bHour && h == 0)
		{
			return string.Format("{0:D2}:{1:D2}", m, s);
		}
		return string.Format("{0:D2}:{1:D2}:{2:D2}", h, m, s);
	}

	public static string StringFromSecond(int seconds)
	{
		return GetFromTimeNum(seconds, true);
	}

	//X天X小时X分X秒，bSecond为假时不显示秒
	public static string GetChineseTime(int seconds, bool bSecond = true)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}
		StringBuilder sb = new StringBuilder();
		int d = seconds / 86400, h = seconds % 86400 / 3600, m = seconds % 3600 / 60, s = seconds % 60;
		if (d > 0) sb.Append(d).Append(Language.Get("TextDay"));
		if (h > 0) sb.Append(h).Append(Language.Get("TextHour"));
		if (m > 0) sb.Append(m).Append(Language.Get("TextMinute"));
		// Seconds appear when they are nonzero or when nothing else was written, so 0 gives "0"
		// plus the seconds text. 3605 gives 1 hour and 5 seconds, with no minute part. With
		// bSecond false, anything under a minute gives an empty string.
		if (bSecond && (s > 0 || sb.Length == 0)) sb.Append(s).Append(Language.Get("TextSecond"));
		return sb.ToString();
	}

	//距今多久以前
	public static string GetBeginTime(int seconds)
	{
		if (seconds < 3600)
		{
			// Anything under a minute, including 0, shows as 1 minute ago.
			return string.Format(Language.Get("TextMinuteAgo"), Mathf.Max(1, seconds / 60));
		}
		if (seconds < 86400)
		{
			return string.Format(Language.Get("TextHourAgo"), seconds / 3600);
		}
		return string.Format(Language.Get("TextDayAgo"), seconds / 86400);
	}

	public static string GetStringSystemTime(int unixTime)
	{
		// Converts Unix seconds to device local time in year-month-day hour:minute form.
		return m_unixStart.AddSeconds(unixTime).ToLocalTime().ToString("yyyy-MM-dd HH:mm");
	}

	//距下一个零点的秒数（bServer为真时按服务器时间）
	public static int GetDistanceZeroTime(bool bServer)
	{
		DateTime now = bServer && CGameWorld.GetApp() != null ? CGameWorld.GetApp().GetServerTime() : DateTime.Now;
		// Example: at 23:59:30 the result is 30.
		return (int)(now.Date.AddDays(1) - now).TotalSeconds;
	}

	//当前服务器时间是否在[begin,end)内，leftTime为距开始或结束的秒数
	public static bool IsInLimitTime(int begin, int end, out int leftTime)
	{
		// Requires CGameWorld.GetApp() to be non-null. Example with begin 100 and end 200: now 50
		// gives false with leftTime 50; now 150 gives true with 50; now 250 gives false with -50.
		int now = CGameWorld.GetApp().serverTime;
		if (now < begin)
		{
			leftTime = begin - now;
			return false;
		}
		leftTime = end - now;
		return now < end;
	}
	#endregion

	#region 字符串
	public static string GetChinaNumber(int num)
	{
		if (num >= 0 && num <= 10)
		{
			return m_chinaNumber[num];
		}
		if (num < 20)
		{
			// Values 11 to 19 are ten plus the unit digit, for example 15.
			return m_chinaNumber[10] + m_chinaNumber[num % 10];
		}
		if (num < 100)
		{
			// Tens digit, ten, then the unit only if nonzero: 20 gives two-ten, 37 gives
			// three-ten-seven. From 100 upward, Arabic digits are returned.
			return m_chinaNumber[num / 10] + m_chinaNumber[10] + (num % 10 == 0 ? string.Empty : m_chinaNumber[num % 10]);
		}
		return num.ToString();
	}

	public static string Md5(string str)
	{
		using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
		{
			// Null is hashed as an empty string. The result is 32 lowercase hexadecimal characters
			// of the UTF-8 bytes.
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? string.Empty));
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < hash.Length; ++i)
			{
				sb.Append(hash[i].ToString("x2"));
			}
			return sb.ToString();
		}
	}

	//防缓存：网址后加随机参数
	public static string UrlWithRandomSeed(string url)
	{
		if (string.IsNullOrEmpty(url))
		{
			return url;
		}
		// Uses & when the URL already has a query: "a?x=1" becomes "a?x=1&r=<number>". Null or
		// empty input is returned unchanged.
		return string.Format("{0}{1}r={2}", url, url.Contains("?") ? "&" : "?", UnityEngine.Random.Range(0, int.MaxValue));
	}

	//服务器编码（GBK）下的字节数
	public static int GetServerEncodingLength(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return 0;
		}
		// Counts bytes in code page 936: "ab中" is 4 bytes, one for each ASCII letter and two for
		// the Chinese character.
		return Encoding.GetEncoding(936).GetByteCount(str);
	}

	public static bool IsHasCHZN(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return false;
		}
		for (int i = 0; i < str.Length; ++i)
		{
			// Tests each UTF-16 char against U+4E00 to U+9FA5, the main CJK Unified Ideographs
			// range; characters outside it are ignored.
			if (str[i] >= 0x4e00 && str[i] <= 0x9fa5)
			{
				return true;
			}
		}
		return false;
	}

	//账号：6-16位字母数字下划线
	public static bool VaildUserName(string str)
	{
		// The null check runs first because Regex.IsMatch throws on null input. Only 6 to 16
		// letters, digits or underscores match.
		return !string.IsNullOrEmpty(str) && System.Text.RegularExpressions.Regex.IsMatch(str, "^[A-Za-z0-9_]{6,16}$");
	}

	//密码：6-16位可见字符
	public static bool VaildPwd(string str)
	{
		// 0x21 to 0x7E is printable ASCII without the space, so spaces and any non-ASCII character
		// fail the check.
		return !string.IsNullOrEmpty(str) && System.Text.RegularExpressions.Regex.IsMatch(str, "^[\\x21-\\x7e]{6,16}$");
	}
	#endregion
}
