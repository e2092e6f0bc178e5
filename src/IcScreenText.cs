/*
 * Draws a short piece of screen text as a row of atlas sprites built from an encoded content
 * string. Setting content runs the pipeline in order. ParseText splits the string into a type, two
 * gap sizes and a number, and GetSprites turns the type and number into an ordered sprite list.
 * CreateSprites then lays pooled UISprite widgets out left to right under a child root, and Align
 * shifts that root by the pivot. The size fields written by CreateSprites are the ones Align
 * reads, while TweenScale animates the whole object on its own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

public class IcScreenText : MonoBehaviour
{
    public const string poolName = "ScreenText";

    /// <summary>
    /// Sprite name prefixes indexed by the integer value of eScreenText. A type's label sprite is
    /// its bare prefix, and its digit sprites are the prefix plus "_" and a character.
    /// </summary>
    private static string[] textPrefix = new string[] { string.Empty, "lianji", "double", "shanbi", "miss", "lose", "win",
    "daoji", "rank", "cengshu", "rank", "vip"};

    /// <summary>
    /// Parsed form of content. interval is the gap placed next to a label sprite, padding is the
    /// gap between two non-label sprites, and sprites holds the images in drawing order; null
    /// entries get no widget.
    /// </summary>
    public struct ScreenTextNode
	{
		public eScreenText type;
		public float interval;
		public float padding;
		public UIAtlas.Sprite[] sprites;
	};

    private Transform cachedTrans;

    public UIAtlas atlas;
	private string mContent;
	private ScreenTextNode mNode;
	[SerializeField] UISprite background;
	private List<UISprite> uiSprites = new List<UISprite>();
	private UIWidget.Pivot mPivot = UIWidget.Pivot.Bottom;
	/// <summary>
	/// Size of the laid-out row: CreateSprites writes these values and Align scales them by
	/// pivotOffset.
	/// </summary>
	private float localWidth = 0f;
	private float localHeight = 0f;
	/// <summary>
	/// X offset of the last sprite placed, which Align uses to position the background of a
	/// Continus row.
	/// </summary>
	private float numberWidth = 0f;
	private StringBuilder sb = new StringBuilder(32);
	private GameObject rootNode;
	private Transform rootTrans;
	private Transform backTrans;

	public Transform cachedTransform
	{
		get
		{
			if (cachedTrans == null)
			{
				cachedTrans = base.transform;
			}
			return cachedTrans;
		}
	}

	public string content
	{
		get { return mContent; }
		set
		{
			// Only a changed value triggers a rebuild, so assigning the same string again keeps
			// the current widgets.
			if (!string.Equals(value, mContent))
			{
				mContent = value;
				// Reset local values.
				localWidth = 0f;
				localHeight = 0f;
				mNode = ParseText(mContent);
				CreateSprites(mNode);
				Align();
			}
		}
	}

	/// <summary>
	/// Expects exactly four '_'-separated fields: an integer type, a float interval, a float
	/// padding and an integer number, for example "&lt;type&gt;_2.5_4_150". The floats are read
	/// with the invariant culture, so a '.' decimal point works under any locale. Any other shape,
	/// or a null atlas, returns a default node with no sprites, for which CreateSprites adds or
	/// changes no widgets.
	/// </summary>
	public ScreenTextNode ParseText(string text)
	{
		ScreenTextNode result = new ScreenTextNode();
		if (atlas == null || string.IsNullOrEmpty(text))
		{
			return result;
		}
		char[] separator = new char[] { '_' }; 
		string[] strs = text.Split(separator);
		int type;
		float interval, padding;
		int num;
		if (strs != null && strs.Length == 4 && int.TryParse(strs[0], out type) 
			&& float.TryParse(strs[1], NumberStyles.Float, CultureInfo.InvariantCulture, out interval)
			&& float.TryParse(strs[2], NumberStyles.Float, CultureInfo.InvariantCulture, out padding)
			&& int.TryParse(strs[3], out num))
		{
			result.type = (eScreenText)type;
			result.interval = interval;
			result.padding = padding;
			result.sprites = GetSprites(result.type, num);
		}
		return result;
	}

	public UIWidget.Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot != value)
			{
				mPivot = value;
				Align();
			}
		}
	}

	/// <summary>
	/// Moves the sprite root so the row sits at the pivot. With pivot Bottom the offset is (-0.5,
	/// 0.5), so a row 100 wide and 40 high starts at (-50, 20). A Continus row also gets a
	/// background sprite, created on first use and hidden again for other types.
	/// </summary>
	private void Align()
	{
		if (cachedTransform != null && rootTrans != null)
		{
			Vector2 offset = pivotOffset;
			float lx = localWidth * offset.x;
			float ly = localHeight * offset.y;

			rootTrans.localPosition = new Vector3(lx, ly, 0f);

			if (mNode.type == eScreenText.Continus)
			{
				if (background == null)
				{
					background = NGUITools.AddSprite(gameObject, atlas, "lianjibg");
					background.MakePixelPerfect();
					background.depth = -1;
					background.pivot = UIWidget.Pivot.Center;
					backTrans = background.cachedTransform;
				}
				// numberWidth normally ends where the label sprite after the digits begins, so
				// this centres the background over the digits.
				backTrans.localPosition = rootTrans.localPosition + new Vector3(numberWidth * 0.5f, 0f, 0f);
				background.gameObject.SetActive(true);
			}
			else if (background != null)
			{
				background.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Row-relative shift for the pivot: x is 0, -0.5 or -1 for the left, centre or right column.
	/// Sprites use a Left pivot and so sit centred on y = 0. That is why y is -0.5 for the top row,
	/// 0.5 for the bottom row and 0 otherwise, which puts the row's top or bottom edge on the
	/// origin.
	/// </summary>
	public Vector2 pivotOffset
	{
		get
		{
			Vector2 result = Vector2.zero;
			UIWidget.Pivot p = pivot;
			if (p == UIWidget.Pivot.Top || p == UIWidget.Pivot.Center || p == UIWidget.Pivot.Bottom)
			{
				result.x = -0.5f;
			}
			else if (p == UIWidget.Pivot.TopRight || p == UIWidget.Pivot.Right || p == UIWidget.Pivot.BottomRight)
			{
				result.x = -1f;
			}
			else
			{
				result.x = 0f;
			}
			if (p == UIWidget.Pivot.TopLeft || p == UIWidget.Pivot.Top || p == UIWidget.Pivot.TopRight)
			{
				result.y = -0.5f;
			}
			else if (p == UIWidget.Pivot.BottomLeft || p == UIWidget.Pivot.Bottom || p == UIWidget.Pivot.BottomRight)
			{
				result.y = 0.5f;
			}
			else
			{
				result.y = 0f;
			}
			return result;
		}
	}

	/// <summary>
	/// Returns the characters of the number's decimal form, so -42 gives '-', '4' and '2'.
	/// </summary>
	private char[] ParseSingleNumber(int number)
	{
		string temp = number.ToString();
		int length = temp.Length;
		char[] nums = new char[length];
		for (int i = 0; i < length; i++)
		{
			nums[i] = temp[i];
		}
		return nums;
	}

	/// <summary>
	/// Builds the sprite list for a type and number. A missing digit sprite is logged and stops the
	/// digit loop, leaving the remaining slots null.
	/// </summary>
	private UIAtlas.Sprite[] GetSprites(eScreenText type, int num)
	{
		UIAtlas.Sprite[] spriteArr = null;
		int index = (int)type;
		switch (type)
		{
			case eScreenText.Parry:
            case eScreenText.Miss:
			case eScreenText.Lose:
			case eScreenText.Win:
			{
				UIAtlas.Sprite sp = atlas.GetSprite(textPrefix[index]);
				if (sp != null)
				{
					spriteArr = new UIAtlas.Sprite[1];
					spriteArr[0] = sp;
				}
				else
				{
					IcLog.LogError("ScreenText sprite not found, named \"" + textPrefix[index] + "\"");
				}
				break;
			}
			case eScreenText.CriticalStrike:
			case eScreenText.Advance:
			{
				// Signed forms always carry a sign sprite. For example, 25 becomes "+25" and looks
				// up the prefix plus "_+", "_2" and "_5", while -25 looks up "_-" first.
				sb.Length = 0;
				if (num >= 0)
				{
					sb.Append("+");
				}
				sb.Append(num);
				string strNum = sb.ToString();
				if (strNum != null && strNum.Length > 0)
				{
					spriteArr = new UIAtlas.Sprite[strNum.Length];
                    int counter = 0;
					for (int i = 0, cnt = strNum.Length; i < cnt; i++)
					{
						char c = strNum[i];
						sb.Length = 0;
						sb.Append(textPrefix[index]).Append("_").Append(c);
						string name = sb.ToString();
						UIAtlas.Sprite sp = atlas.GetSprite(name);
						if (sp == null)
						{
							IcLog.LogError("ScreenText sprite not found, named \"" + name + "\"");
							break;
						}
						spriteArr[counter] = sp;
                        counter++;
					}
				}
				break;
			}
			case eScreenText.Continus:
			case eScreenText.CountDown:
			case eScreenText.Rank:
			case eScreenText.Vip:
			{
				string strNum = num.ToString();
				if (strNum != null && strNum.Length > 0)
				{
					// Digits come first and the label sprite last, so 120 gives three digit
					// sprites and then the bare prefix. A negative number keeps a slot for its
					// skipped '-', which leaves a null just before the label, and a missing label
					// is not logged.
					spriteArr = new UIAtlas.Sprite[strNum.Length + 1];
					spriteArr[strNum.Length] = atlas.GetSprite(textPrefix[index]);
                    int counter = 0;
					for (int i = 0, cnt = strNum.Length; i < cnt; i++)
					{
						char c = strNum[i];
						if (c == '+' || c == '-')
						{
							continue;
						}
						sb.Length = 0;
						sb.Append(textPrefix[index]).Append("_").Append(c);
						string name = sb.ToString();
						UIAtlas.Sprite sp = atlas.GetSprite(name);
						if (sp == null)
						{
							IcLog.LogError("ScreenText sprite not found, named \"" + name + "\"");
							break;
						}
						spriteArr[counter] = sp;
                        counter++;
					}
				}
				break;
			}
			case eScreenText.Level:
			{
				if(num < 0)
				{
					num *= -1;
				}
				string strNum = num.ToString();
				if (strNum != null && strNum.Length > 0)
				{
					// Level numbers use their absolute value and are framed by "cengshu_di" first
					// and "cengshu_bo" last. For example, 12 gives four sprites, with its digits
					// in slots 1 and 2.
					spriteArr = new UIAtlas.Sprite[strNum.Length + 2];
					spriteArr[0] = atlas.GetSprite("cengshu_di");
					spriteArr[strNum.Length + 1] = atlas.GetSprite("cengshu_bo");
					int counter = 1;
					for (int i = 0, cnt = strNum.Length; i < cnt; i++)
					{
						char c = strNum[i];
						if (c == '+' || c == '-')
						{
							continue;
						}
						sb.Length = 0;
						sb.Append(textPrefix[index]).Append("_").Append(c);
						string name = sb.ToString();
						UIAtlas.Sprite sp = atlas.GetSprite(name);
						if (sp == null)
						{
							IcLog.LogError("ScreenText sprite not found, named \"" + name + "\"");
							break;
						}
						spriteArr[counter] = sp;
                        counter++;
					}
				}
				break;
			}
            default:
            {
                IcLog.LogError("Unknown screenText type received.");
                break;
            }
		}
		return spriteArr;
	}

	/// <summary>
	/// Marks label sprites, which are spaced by interval rather than padding. For Level, only the
	/// two frame sprites count. For other types, a sprite counts when its name equals a prefix,
	/// which a digit sprite never does because no prefix contains "_".
	/// </summary>
	private bool IsTextSprite(UIAtlas.Sprite sp)
	{
        if (sp == null)
        {
            return false;
        }
        if(mNode.type == eScreenText.Level)
		{
			if(sp.name == "cengshu_di" || sp.name == "cengshu_bo")
			{
				return true;
			}
		}
		else
		{
			for (int i = 0, cnt = textPrefix.Length; i < cnt; i++)
			{
				if(textPrefix[i] == sp.name)
				{		
					return true;
				}
			}
		}
        return false;
	}

    /// <summary>
    /// Destroys the sprite root and forgets the pooled widgets and sizes. Unity also calls a method
    /// named Reset in the editor when the component is added or reset.
    /// </summary>
    private void Reset()
    {
        CUtil.Destroy(rootNode);
        localWidth = 0f;
        localHeight = 0f;
        numberWidth = 0;
        uiSprites.Clear();
    }

    /// <summary>
    /// Places each non-null sprite at a running x, reusing the pooled widget at the same index and
    /// creating one when the pool is short. The gap before a sprite is interval when it or the
    /// previous sprite is a label, and padding otherwise. No gap is added before the first or the
    /// last sprite. For example, with digit sprites 20 wide, padding 2 and "12" plus a label, the x
    /// values are 0, 22 and 42, giving width 62 and numberWidth 42.
    /// </summary>
    private void CreateSprites(ScreenTextNode node)
	{
		if (node.type != eScreenText.None)
		{
			UIAtlas.Sprite[] sprites = node.sprites;
			if (sprites != null)
			{
				if (rootNode == null)
				{
					rootNode = CUtil.AddChild(gameObject);
					rootNode.name = content;
					rootTrans = rootNode.transform;
				}
				float totalWidth = 0f;
				bool lastIsText = false;
				int i = 0;
				for (int cnt = sprites.Length; i < cnt; i++)
				{
					UIAtlas.Sprite sp = sprites[i];
					if (sp != null)
					{
						UISprite uiSp = null;
						if (uiSprites.Count < i + 1 || uiSprites[i] == null)
						{
                            uiSp = NGUITools.AddWidget<UISprite>(rootNode);
							uiSp.cachedTransform.localScale = Vector3.one;
							uiSp.atlas = atlas;
							uiSprites.Add(uiSp);
						}
						else
						{
							uiSp = uiSprites[i];
							uiSp.gameObject.SetActive(true);
						}
						uiSp.name = sp.name;
				        uiSp.spriteName = sp.name;
				        uiSp.MakePixelPerfect();
						uiSp.pivot = UIWidget.Pivot.Left;
						bool isText = IsTextSprite(sp);
						if (i > 0 && i < cnt - 1)
						{
							totalWidth += (isText || lastIsText) ? node.interval : node.padding;
						}
						uiSp.cachedTransform.localPosition = new Vector3(totalWidth, 0, 0);
						this.numberWidth = totalWidth;
						totalWidth += sp.outer.width;
						lastIsText = isText;
						// Maximize local value.
						localHeight = Mathf.Max(localHeight, sp.outer.height);
					}
				}
				localWidth = totalWidth;
				// Pooled widgets past the new sprite count are hidden rather than destroyed, so a
				// later, longer content can reuse them.
				for (int j = uiSprites.Count; i < j; i++)
				{
					uiSprites[i].gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Stopping all coroutines first cuts off any running tween on this component, and the new one
	/// resets the scale to start at once.
	/// </summary>
	public void TweenScale(float start, float end, float time)
	{
		StopAllCoroutines();
		StartCoroutine(ScaleCoroutine(cachedTransform, start, end, time));
	}

	/// <summary>
	/// Scales target away from normal and back over time using PingPong, then snaps to normal.
	/// PingPong(t / time, amount) rises until t / time reaches amount and falls after that. For
	/// example, normal 1, change 1.5 and time 0.4 peak at 1.5 after 0.2 s and return to 1 at 0.4 s.
	/// With a difference of 1 or more, the scale moves by at most t / time, so it never reaches
	/// change. A time of zero or less just sets normal.
	/// </summary>
	private IEnumerator ScaleCoroutine(Transform target, float normal, float change, float time)
	{
		if (target == null)
		{
			yield break;
		}
		if (time > 0f)
		{
			target.localScale = Vector3.one * normal;
			float acTime = 0f;
			float add = change - normal;
			float amount = Mathf.Abs(add);
			float sign = Mathf.Sign(add);
			while (acTime < time)
			{
				yield return null;
				acTime += Time.deltaTime;
				if (target != null)
				{
					float scale = normal + sign * Mathf.PingPong(acTime / time, amount);
					target.localScale = Vector3.one * scale;
				}
				else
				{
					// Stops without touching the scale if the target was destroyed mid-tween.
					yield break;
				}
			}
		}
		target.localScale = Vector3.one * normal;
	}
}
