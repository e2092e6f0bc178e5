/*
 * Renders text with inline markup on an NGUI UILabel. Tokens that begin with '#' or '/' followed
 * by c, u or f are rewritten into label color, underline and face tags, and face tokens also spawn
 * animated sprites from the atlas. Setting text or a display property marks mChanged; Update, or a
 * read of size, then runs ProcessText, which passes the text through WrapText and GatherSymbols
 * into the label. Update next reads the face positions the label reports, keeps one sprite for
 * each face name, and places each sprite in this object's space. The builder methods collect
 * markup in mBuilder until Flush appends it to text.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

[ExecuteInEditMode]
public class IcRichText : MonoBehaviour
{
	#region Private Var
	private string mText;
	/// <summary>
	/// Only written as a side effect of the alpha getter.
	/// </summary>
	private float mAlpha = 0.0f;
	private Transform mCachedTransform;
	private bool mEnableClick = false;
	private UILabel mLabel;
	[SerializeField] UIAtlas mAtlas = null;
	private StringBuilder mBuilder = new StringBuilder();
	#endregion
	private bool mChanged = true;
	private List<string> mGraphs = new List<string>();		//	The names of graphies that must be displayed
    /// <summary>
    /// Spawned face sprites, index-aligned with mGraphs; Update keeps both at the same count.
    /// </summary>
    private BetterList<UISprite> mSprites = new BetterList<UISprite>();
	private int mFPS = 30;
	private bool mLoop = true;
	/// <summary>
	/// Reused buffer holding the symbols found by the last WrapText.
	/// </summary>
	private BetterList<Symbol> symboleCollection = new BetterList<Symbol>();
	
	// Format definition static var.
	public static int textBit = 2;
	public static int linkBit = 2;
	/// <summary>
	/// Digit counts for face indices and face sizes; change them through faceBit and sizeBit so the
	/// cached formats are rebuilt.
	/// </summary>
	private static int mfaceBit = 2;
	private static int msizeBit = 3;
	
	private static string sFaceFormat;
	private static string sSizeFormat;
	private bool mLoopChanged = false;
	
	/// <summary>
	/// Prefab shared by all instances, loaded by CreateInstance and kept until
	/// ClearStaticReferences.
	/// </summary>
	private static Object sRtPrefab;
	
	#region Builder
	public static int faceBit
	{
		get
		{
			return mfaceBit;
		}
		set
		{
			mfaceBit = value;
			// Assigning null drops the cached pattern, so the next read builds one with the new
			// digit count.
			faceFormat = null;
		}
	}
	
	public static int sizeBit
	{
		get
		{
			return msizeBit;
		}
		set
		{
			msizeBit = value;
			sizeFormat = null;
		}
	}
	
	//	size symbol bit count
	public static int sizeSymbolBit
	{
		get
		{
			// Length of a size tag, '[f' plus two sizeBit-digit numbers plus ',' and ']', when
			// both numbers fit: sizeBit 3 gives 4 + 6 = 10, as in '[f032,024]'.
			return 4 + (sizeBit << 1);
		}
	}

	public static string faceFormat
	{
		get
		{
			if(null == sFaceFormat)
			{
				// Builds 'f{0,N:00..}' with N zeros, so faceBit 2 formats index 7 as 'f07'; larger
				// indices just get more digits.
				int capacity = 6 + faceBit;
				StringBuilder builder = new StringBuilder(capacity);
				builder.Append("f{0,");
				
				string num = string.Format("{0}:", faceBit);
				builder.Append(num);
				
				for(int i=0; i<faceBit; i++)
				{
					builder.Append("0");
				}
				builder.Append("}");
				
				sFaceFormat = builder.ToString();
			}
			return sFaceFormat;
		}
		set
		{
			sFaceFormat = null;
		}
	}
	
	public static string sizeFormat
	{
		get
		{
			if(null == sSizeFormat)
			{
				// Builds '{0,N:0..},{1,N:0..}'; sizeBit 3 turns a 32 by 24 face into '032,024'.
				int capacity = (13 + sizeBit)<<1;
				StringBuilder builder = new StringBuilder(capacity);
				builder.Append("{0,");
				
				string num = string.Format("{0}:", sizeBit);
				builder.Append(num);
				
				for(int i=0; i<sizeBit; i++)
				{
					builder.Append("0");
				}
				
				builder.Append("},{1,");
				num = string.Format("{0}:", sizeBit);
				builder.Append(num);
				
				for(int i=0; i<sizeBit; i++)
				{
					builder.Append("0");
				}
				
				builder.Append("}");
				
				sSizeFormat = builder.ToString();
			}
			return sSizeFormat;
		}
		set
		{
			sSizeFormat = null;
		}
	}
	
	public void Flush()
	{
		if(mBuilder.Length > 0)
		{
			// Goes through the text setter, so an append marks the text for reprocessing; the
			// buffer is then emptied for the next run.
			StringBuilder builder = new StringBuilder(text);
			builder.Append(mBuilder.ToString());
			text = builder.ToString();
			
			mBuilder.Remove(0, mBuilder.Length);
		}
	}
	
	public void InsertColor(int textColor)
	{
		string colorStr = IcRichTextUtil.ColorFormat(textColor);
		if(!string.IsNullOrEmpty(colorStr))
		{
			mBuilder.Append(colorStr);
		}
	}
	
	/// <summary>
	/// '/c' here and '/u' below are the close markers that GatherSymbols pairs with earlier opens.
	/// </summary>
	public void ReverseColor()
	{
		mBuilder.Append("/c");
	}
	
	//	Link
	public void InsertLink(int linkColor)
	{
		string linkStr = IcRichTextUtil.LinkFormat(linkColor);
		if(!string.IsNullOrEmpty(linkStr))
		{
			mBuilder.Append(linkStr);
		}
	}
	
	public void ReverseLink()
	{
		mBuilder.Append("/u");
	}
	
	//	Face
	public void InsertFace(int faceIndex)
	{
		string faceStr = IcRichTextUtil.FaceFormat(faceIndex);
		if(!string.IsNullOrEmpty(faceStr))
		{
			mBuilder.Append(faceStr);
		}
	}
	
	//	String
	public void InsertString(string str)
	{
		if(!string.IsNullOrEmpty(str))
		{
			mBuilder.Append(str);
		}
	}
	#endregion
	
	#region Properties
	public UIFont font
	{
		get
		{
			return null != label ? label.font : null;
		}
		// This setter and the ones like it change the label only when the value differs and then
		// set mChanged, so the next Update rewraps the text.
		set
		{
			if(null != label && label.font != value)
			{
				label.font = value;
				label.MakePixelPerfect();
				
				mChanged = true;
			}
		}
	}
	
	public bool password
	{
		get
		{
			return null != label ? label.password : false;
		}
		set
		{
			if(null != label && label.password != value)
			{
				label.password = value;
				mChanged = true;
			}
		}
	}
	
	public bool showLastPasswordChar
	{
		get
		{
			return null != label ? label.showLastPasswordChar : false;
		}
		set
		{
			if(null != label && label.showLastPasswordChar != value)
			{
				label.showLastPasswordChar = value;
				mChanged = true;
			}
		}
	}
	
	public Color color
	{
		get
		{
			return null != label ? label.color : Color.clear;
		}
		set
		{
			if(null != label)
			{
				if(!label.color.Equals(value))
				{
					label.color = value;
					mChanged = true;
				}
			}
		}
	}
	
	public float alpha
	{
		get
		{
			// Reads the label's alpha and also stores it in mAlpha; without a label it returns 0.
			return null != label ? mAlpha = label.alpha : 0.0f;
		}
		set
		{
			// The clamped value goes to every UIWidget in the children, so face sprites fade along
			// with the label; nothing is stored here.
			float alphaVal = Mathf.Clamp01(value);
			UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
			
			for(int i=0, imax=widgets.Length; i<imax; i++)
			{
				UIWidget widget = widgets[i];
				if(null != widget)
				{
					widget.alpha = alphaVal;
				}
			}
		}
	}
	
	public Transform cachedTransform
	{
		get
		{
			if(null == mCachedTransform)
			{
				mCachedTransform = transform;
			}
			return mCachedTransform;
		}
	}
	
	public Transform labelTransform
	{
		get
		{
			return null != label ? label.cachedTransform : null;
		}
	}
	
	public bool multiLine
	{
		get
		{
			return null != label ? label.multiLine : false;
		}
		set
		{
			if(null != label && label.multiLine != value)
			{
				label.multiLine = value;
				mChanged = true;
			}
		}
	}
	
	public bool supportEncoding
	{
		get
		{
			return null != label ? label.supportEncoding : false;
		}
		set
		{
			if(null != label && label.supportEncoding != value)
			{
				label.supportEncoding = value;
				mChanged = true;
			}
		}
	}
	
	public bool enableClick
	{
		get
		{
			return mEnableClick;
		}
		set
		{
			if(mEnableClick != value)
			{
				mEnableClick = value;
				// With no label yet only the flag is stored; CheckLabel adds the collider when it
				// later creates the label.
				if(null==label)
					return;
				
				if(mEnableClick)
				{
					NGUITools.AddWidgetCollider(label.gameObject);
				}
				else
				{
					BoxCollider c = label.GetComponent<BoxCollider>();
					if(null != c)
					{
						CUtil.Destroy(c);
					}
				}
			}
		}
	}
	
	public bool shrinkToFit
	{
		get
		{
			return null != label ? label.shrinkToFit : false;
		}
		set
		{
			if(null != label && label.shrinkToFit != value)
			{
				label.shrinkToFit = value;
				mChanged = true;
			}
		}
	}
	
	public int fontSize
	{
		get
		{
			return null != font ? font.size : 0;
		}
	}
	
	public UILabel label
	{
		get
		{
			// Resolved lazily through CheckLabel, which does nothing while the object is inactive,
			// so the result can still be null.
			if(null == mLabel)
			{
				CheckLabel();
			}
			return mLabel;
		}
		set
		{
			mLabel = value;
		}
	}
	
	public UIAtlas atlas
	{
		get
		{
			return mAtlas;
		}
		set
		{
			if(mAtlas != value)
			{
				mAtlas = value;
				mChanged = true;
			}
		}
	}
	
	public UIWidget.Pivot pivot
	{
		get
		{
			return null != label ? label.pivot : UIWidget.Pivot.Left;
		}
		set
		{
			if(null != label && label.pivot != value)
			{
				label.pivot = value;
				// Besides the pivot, the label's local x and y are reset to 1, with z kept.
				Vector3 pos = label.transform.localPosition;
				pos.x = 1.0f;
				pos.y = 1.0f;
				label.transform.localPosition = pos;
			}
		}
	}
	
	public string text
	{
		get
		{
			return mText;
		}
		set
		{
			if(!string.Equals(mText,value))
			{
				mText = value;
				mChanged = true;
			}
		}
	}

	public int maxLineWidth
	{
		get
		{
			return null != label ? label.lineWidth : 0;
		}
		set
		{
			if(null != label)
			{
				label.lineWidth = value;
			}
		}
	}
	
	public int maxLineCount
	{
		get
		{
			return null != label ? label.maxLineCount : 0;
		}
		set
		{
			if(null != label)
			{
				label.maxLineCount = value;
			}
		}
	}

	public Vector2 size
	{
		get
		{
			if(null != label)
			{
				UIFont fnt = label.font;

				if(null != fnt)
				{
					// Pending text is applied first, so relativeSize matches the current text.
					if(mChanged)
						ProcessText();

					int size = fnt.size;
					Vector3 scale = cachedTransform.localScale;
					Vector3 scale1 = label.cachedTransform.localScale;
					
					// Width is label scale times relative size times this object's scale: label
					// scale 30, relative width 4.5 and own scale 1 give 135.
					float width = (scale1.x * label.relativeSize.x * scale.x);
					float height = (scale1.y * label.relativeSize.y * scale.y);

					return new Vector2(width, height);
				}
			}
			return Vector2.zero;
		}
	}
	
	public UILabel.Effect effectStyle
	{
		get
		{
			return null != label ? label.effectStyle : UILabel.Effect.None;
		}
		set
		{
			if(null != label)
			{
				label.effectStyle = value;
			}
		}
	}
	
	public Color effectColor
	{
		get
		{
			return null != label ? label.effectColor : Color.clear;
		}
		set
		{
			if(null != label)
			{
				label.effectColor = value;
			}
		}
	}
	
	public List<string> graphs
	{
		get
		{
			return mGraphs;
		}
	}
	
	public int framesPerSecond
	{
		get
		{
			return mFPS;
		}
		set
		{
			if(mFPS != value)
			{
				mFPS = value;
				mChanged = true;
			}
		}
	}
	
	public bool loop
	{
		get
		{
			return mLoop;
		}
		set
		{
			if(mLoop != value)
			{
				mLoop = value;
				mLoopChanged = true;
				mChanged = true;
			}
		}
	}
	
	public bool BPerfect{ get; set; }
	#endregion
	
	#region Public Interface
	/// <summary>
	/// Face sizes come from atlas sprites whose names start with prefix: perfect takes the largest
	/// width and height over all matching frames, otherwise the first match's outer rect is used.
	/// Zero means no match, no atlas or an empty prefix, and GatherSymbols treats it as no such
	/// face.
	/// </summary>
	public Vector2 GetGraphSize(string prefix, bool perfect)
	{
		if(string.IsNullOrEmpty(prefix) || null == atlas)
		{
			return Vector2.zero;
		}
		Rect maxrect = new Rect(0,0,0,0);
		List<UIAtlas.Sprite> spriteList = atlas.spriteList;
		
		if(perfect)
		{
			foreach(UIAtlas.Sprite sp in spriteList)
			{
				if(sp.name.StartsWith(prefix))
				{
					Rect spoutRect = sp.outer;
					if(spoutRect.width > maxrect.width)
						maxrect.width = spoutRect.width;
					
					if(spoutRect.height > maxrect.height)
						maxrect.height = spoutRect.height;
				}
			}
		}
		else
		{
			foreach(UIAtlas.Sprite sp in spriteList)
			{
				if(sp.name.StartsWith(prefix))
				{
					maxrect = sp.outer;
					break;
				}
			}
		}
		return new Vector2(maxrect.width, maxrect.height);
	}
	
	//	call it while attached to some gameobject
	public bool CheckLabel()
	{
		// Acts only while the object is active and no label is bound: it uses a child UILabel or
		// adds one, adds a collider if clicks are enabled, and blanks the label's text. Always
		// returns true.
		if(gameObject.activeSelf && null==mLabel)
		{
			mLabel = gameObject.GetComponentInChildren<UILabel>();
			if(null==mLabel)
			{
				mLabel = NGUITools.AddWidget<UILabel>(gameObject);
			}
			
			if(enableClick && null == mLabel.gameObject.GetComponent<BoxCollider>())
			{
				mLabel.gameObject.AddComponent<BoxCollider>();
			}
			
			mLabel.text = string.Empty;
		}
		
		return true;
	}
	
	void Start()
	{
		CheckLabel();
		mCachedTransform = transform;
	}
	
	public void ClearSprites()
	{
		for(int i=0, imax=mSprites.size; i<imax; ++i)
		{
			UISprite sp = mSprites.buffer[i];
			CUtil.Destroy(sp.gameObject);
		}
		
		mSprites.Clear();
	}
	
	public void Update()
	{
		if(null==label)
			return;
		
		if(mChanged)
		{
			ProcessText();
		}
		
		// Positions the label reported for face glyphs; they are applied only when their count
		// equals mGraphs, and cleared afterwards either way, so each batch is used once.
		BetterList<Vector3> graphPos = label.graphInfo;

		if(null != graphPos && graphPos.size > 0)
		{
			int graphicFoundCount = mGraphs.Count;
			
			if(graphPos.size == graphicFoundCount)
			{
                Matrix4x4 matr = label.cachedTransform.localToWorldMatrix;
                matr = cachedTransform.worldToLocalMatrix * matr;

				//	Must trim sprites first may change the reference of IcRichText::mSprites
				IcRichTextUtil.TrimSpriteList(mSprites, graphPos.size, true);
				// Creates the sprites missing after the trim; BPerfect scales them to 1.5 times
				// the sprite's outer size, otherwise they take the label's scale.
				for(int i=mSprites.size, imax=graphicFoundCount; i<imax; ++i)
				{
					UISprite sp = NGUITools.AddSprite(gameObject, atlas, mGraphs[i]);

                    Vector3 labelLocalScale = label.cachedTransform.localScale;
					if(BPerfect)
					{
                        Rect spOuter = sp.atlas.GetSprite(mGraphs[i]).outer;
                        Vector3 imageScale = new Vector3(spOuter.width, spOuter.height, 1.0f);
						sp.cachedTransform.localScale = new Vector3(imageScale.x*1.5f, imageScale.y*1.5f, imageScale.z);
					}
					else
					{
						sp.cachedTransform.localScale = labelLocalScale;
					}
					
					if(null != sp)
					{
						// Under a parent named 'title', sprites are bottom-pivoted and placed 75
						// units above the label instead of at their glyph.
						if(transform.parent.name == "title")
						{
							sp.pivot = UIWidget.Pivot.Bottom;
						}
						else
						{
							sp.pivot = UIWidget.Pivot.BottomLeft;
						}
						
						
						sp.gameObject.AddComponent<UISpriteAnimation>();
						mSprites.Add(sp);
					}
				}
				
				//	Graphics
				for(int i=0, imax=mGraphs.Count; i<imax; ++i)
				{
					float x = graphPos[i].x;
					float y = graphPos[i].y;
					
                    Vector2 labelRelativeSize = label.relativeSize;
					// Shifts the glyph point by the label's pivot offset, then matr maps it from
					// label space into this object's local space.
					labelRelativeSize.Scale(label.pivotOffset);
					x += labelRelativeSize.x;
					y += labelRelativeSize.y;
                    Vector3 v = matr.MultiplyPoint3x4(new Vector3(x, y, label.cachedTransform.localPosition.z));

                    UISprite sp = mSprites.buffer[i];
					if(transform.parent.name == "title")
					{
						sp.cachedTransform.localPosition = label.gameObject.transform.localPosition+new Vector3(0, 75, 0);
					}
					else
					{
						sp.cachedTransform.localPosition = v;
					}
					
					sp.spriteName = mGraphs[i];
					// Disabling and re-enabling runs the sprite's OnDisable and OnEnable after the
					// name change.
					sp.enabled = false;
					sp.enabled = true;
					UISpriteAnimation anim = sp.gameObject.GetComponent<UISpriteAnimation>();
					if(null != anim)
					{
						anim.framesPerSecond = framesPerSecond;
						anim.loop = loop;
						anim.namePrefix = mGraphs[i];
						
						mLoopChanged = false;
					}
				}//for
			}//if
			
			graphPos.Clear();
		}
		else if(mGraphs.Count == 0)
		{
			for(int i=0, imax=mSprites.size; i<imax; ++i)
			{
				UISprite sp = mSprites.buffer[i];
				CUtil.Destroy(sp.gameObject);
			}
			
			mSprites.Clear();
		}
		
		//	apply loop property
		if(mLoopChanged)
		{
			OnLoopChanged();
		}
	}//function
	
	/// <summary>
	/// Pushes framesPerSecond, loop and the name prefix to each sprite's animation, restarting it
	/// when looping is on.
	/// </summary>
	void OnLoopChanged()
	{
		mLoopChanged = false;
		for(int i=0, imax = Mathf.Min(mGraphs.Count, mSprites.size); i<imax; i++)
		{
			UISprite sp =  mSprites.buffer[i];
			UISpriteAnimation anim = sp.gameObject.GetComponent<UISpriteAnimation>();
			if(null != anim)
			{
				anim.framesPerSecond = framesPerSecond;
				if(loop)
				{
					anim.Reset();
				}
				anim.loop = loop;
				anim.namePrefix = mGraphs[i];
				sp.MakePixelPerfect();
			}
		}
	}
	
	void ProcessText()
	{
		// Cleared first, so a missing font is logged once per change rather than every frame.
		mChanged = false;
		mText = text;
		
		if(null == font)
		{
			IcLog.LogError("RichText Error: font not available.");
			return;
		}
		
		string str = WrapText(mText);
		if(null != label)
		{
			// Assigning null first means the next assignment always differs from the label's
			// current text, even when str is unchanged.
			label.text = null;
			label.text = str;
		}
	}
	
	/// <summary>
	/// Scans for '#' or '/' and lets IcRichTextUtil.ParseSymbol report the token length and parsed
	/// index; only tokens longer than one character are considered, and each accepted token is
	/// recorded with its start, its length and its replacement.
	/// </summary>
	public void GatherSymbols(string text, BetterList<Symbol> symbols)
	{
		if(null == symbols)
			return;
		
		symbols.Clear();
		if(string.IsNullOrEmpty(text))
			return;

		// add symbol to collection and do text corrent.
		int len = text.Length;
		// Open counts for each kind: a '/c' or '/u' close yields '[-]' or '[U]' only while a
		// matching open is pending.
		int inlineColorStack = 0;
		int linkColorStack = 0;
		StringBuilder replacer;
		for(int i=0; i<len; ++i)
		{
			if(text[i] == '#' || text[i] == '/')
			{
				bool hasToken = false;
				replacer = new StringBuilder();
				
				int iParsedIndex = 0;
				int iSymbolLen = IcRichTextUtil.ParseSymbol(text, i, out iParsedIndex);
				
				if(iSymbolLen>1)
				{
					char flag = text[i+1];
					switch(flag)
					{
					case 'C':
					case 'c':
					{
						if(text[i] == '#')
						{
							int paletteIndex = iParsedIndex;
							// Palette indices of 18 or more give no symbol, so such a token is not
							// rewritten here; the underline case does the same.
							if(paletteIndex >= 18)
							{
								break;
							}
							hasToken = true;
							inlineColorStack += 1;
							replacer.Append("[");
							Color color = IcColorDB.pallet[paletteIndex];
							replacer.Append(NGUITools.EncodeColor(color));
	
							replacer.Append("]");
						}
						else if(text[i] == '/' && inlineColorStack>0)
						{
							inlineColorStack -= 1;
							hasToken = true;
							replacer.Append("[-]");
						}
						
						break;
					}
						
					case 'F':
					case 'f':
					{
						if(text[i] == '#')
						{
							int graphIndex = iParsedIndex;
							// A face token becomes '[f' plus sizes plus ']' only if the atlas has
							// a sprite with that name prefix; its name is added to mGraphs in text
							// order, which Update pairs with the label's glyph positions.
							string graphName = string.Format(faceFormat, graphIndex);
							
							//	Display graph in rich text if needed
							Vector2 sz = GetGraphSize(graphName, false);
							if(!sz.Equals(Vector2.zero))
							{
								hasToken = true;
								replacer.Append("[f");
								replacer.Append(string.Format(sizeFormat, sz.x, sz.y));
								replacer.Append("]");
								
								mGraphs.Add(graphName);
							}
						}
						break;
					}
						
					case 'U':
					case 'u':
					{
						if(text[i] == '#')
						{
							int paletteIndex = iParsedIndex;
							if(paletteIndex >= 18)
							{
								break;
							}
							hasToken = true;
							linkColorStack += 1;
							replacer.Append("[u");
							
							Color color = IcColorDB.pallet[paletteIndex];
							replacer.Append(NGUITools.EncodeColor(color));
							
							replacer.Append("]");
						}
						else if(text[i] == '/' && linkColorStack>0)
						{
							linkColorStack -= 1;
							hasToken = true;
							replacer.Append("[U]");
						}
						
						break;
					}
						
					default:
						break;
					}
					
					if(hasToken)
					{
						Symbol symbol = new Symbol(new Vector2(i, iSymbolLen), replacer.ToString());
						symbols.Add(symbol);
					}
				}//if(iSymbolLen>1)
			}//if
		}//for
	}
	
	public string WrapText(string text)
	{
		// mGraphs is reset here, not in GatherSymbols, so each wrap lists only the current text's
		// faces; with no symbols the text is returned unchanged.
		mGraphs.Clear();
		GatherSymbols(text, symboleCollection);
		
		if(null != symboleCollection && symboleCollection.size > 0)
		{
			StringBuilder builder = new StringBuilder(text);
			IcRichTextUtil.RecodeSymbol(builder, symboleCollection);
			
			return builder.ToString();
		}
		
		return text;
	}
	#endregion
	
	#region Sub Class
	public struct Symbol
	{
		public Vector2 location;
		public string replacer;
		private int data;
		
		public Symbol(Vector2 loc, string rep)
		{
			this.location = loc;
			this.replacer = rep;
			this.data = 0;
			
			//	bit0: color,
			//	bit1: animation
			//	bit2: hyperlink
			//	bit3: anti-color
			//	bit4: anti-hyperlink
			//	bit[24,31]: width
			//	bit[16,23]: height
			if(!string.IsNullOrEmpty(replacer) && replacer.Length > 2)
			{
				// The kind comes from the replacement's second character: 'f' or 'F' is a face,
				// 'u' or 'U' an underline whose close '[U]' has ']' third, and any other character
				// is a color, where '[-]' is the close.
				char flag = replacer[1];
				switch(flag)
				{
				case 'F':
				case 'f':
					Vector2 gsize = IcRichTextUtil.ParseGraphSize(replacer, 2);
					// A face whose size parses as zero is flagged 1, not 2, so its width and
					// height read 0.
					if(gsize == Vector2.zero)
					{
						this.data = 1;
					}
					else
					{
						this.data = 2;
						int x = (int)gsize.x;
						int y = (int)gsize.y;
						this.data |= (x << 24);
						this.data |= (y << 16);
					}
					
					break;
					
				case 'U':
				case 'u':
					this.data = (replacer[2] == ']')? 16 : 4;
					break;
					
				default:
					this.data = (replacer[2] == ']')? 8 : 1;
					break;
				}
			}
		}
		
		public bool IsHyperLink()
		{
			return (this.data & 4) > 0;
		}
		
		public bool IsAntiHyperLink()
		{
			return (this.data & 16) > 0;
		}
		
		public bool IsColor()
		{
			return (this.data & 1) > 0;
		}
		
		public bool IsAntiColor()
		{
			return (this.data & 8) > 0;
		}
		
		public bool IsAnim()
		{
			return (this.data & 2) > 0;
		}

		public int width
		{
			get
			{
				if((data&2) == 0)
				{
					return 0;
				}
				
				// Only 8 bits are kept for each, so sizes read back modulo 256, from 0 to 255.
				return (data >> 24) & 0xFF;
			}
		}
		
		public int height
		{
			get
			{
				if((data&2) == 0)
				{
					return 0;
				}
				
				return (data >> 16) & 0xFF;
			}
		}
	}
	#endregion
	
	public static IcRichText CreateInstance()
	{
		// Loads the 'IcRichText' UI prefab once and caches it; returns null if the prefab is
		// missing or has no IcRichText.
		if(null == sRtPrefab)
		{
			sRtPrefab = CGameWorld.GetResources().GetUIPrefab("IcRichText");
		}
		
		if(null != sRtPrefab) 
		{
			GameObject obj = Instantiate(sRtPrefab) as GameObject;
			if(null!=obj)
			{
				return obj.GetComponent<IcRichText>();
			}
		}

		return null;
	}
	
    public static IcRichText CreateInstance(UIAtlas atlas, UIFont font, UIWidget.Pivot pivot)
    {
        IcRichText rt = CreateInstance();
        if(null != rt)
        {
            if(null != atlas)
                rt.atlas = atlas;

            if(null != font)
                rt.font = font;

            // Atlas and font are set only when given; pivot is always set.
            rt.pivot = pivot;
        }
        return rt;
    }

	/// <summary>
	/// Resets the static caches, so the formats and the prefab are rebuilt on next use.
	/// </summary>
	public static void ClearStaticReferences()
	{
		sSizeFormat = null;
		sFaceFormat = null;
		sRtPrefab = null;
	}

}
