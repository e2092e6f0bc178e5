using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 用于伴随着战斗显示的跑马灯.
/// </summary>
[RequireComponent(typeof(UIPanel))]
[ExecuteInEditMode]
public class IcBillboard : MonoBehaviour 
{
	static IcBillboard mInstance;
	
	/// <summary>
	/// 跑道背景.
	/// </summary>
	public UISprite background;
	
	/// <summary>
	/// 跑马灯文字层prefab.
	/// </summary>
	public GameObject richTextPrefab;
	
	/// <summary>
	/// Half of the visible width of the billboard.
	/// </summary>
	private float halfWidth;
	
	/// <summary>
	/// The visible size of the billboard.
	/// </summary>
	private Vector2 mSize;
	
	/// <summary>
	/// Whether the background is stretched to the computed width.
	/// </summary>
	public bool matchScreenWidth = true;
	
	/// <summary>
	/// The ratio of the width used by the billboard.
	/// </summary>
	public float widthRatio = 0.85f;
	
	/// <summary>
	/// The minimum width the billboard is laid out for.
	/// </summary>
	public Vector2 designResolution = new Vector2(960f, 640f);
	
	/// <summary>
	/// The size in pixels for the text displays in this billboard.
	/// </summary>
	[SerializeField]
	private int mFontSize = 32;
	
	/// <summary>
	/// The padding means for every given text the horizon distance the billboard field accomply.
	/// </summary>
	[SerializeField]
	private float mPadding = 20.0f;
	
	/// <summary>
	/// The move speed for text.
	/// </summary>
	[SerializeField]
	private float mMoveSpeed = 5.0f;
	
	/// <summary>
	/// 将播报的优先级分为 系统消息>要员播报>侮辱播报>玩家公告, 播报优先 列表中的设定顺序.
	/// </summary>
	public enum Priority
	{
		/// <summary>
		/// Lists are scanned in this order, so a lower value is shown first. Displayed holds
		/// messages already shown that still have repeats, so they come back only after every fresh
		/// message.
		/// </summary>
		System,
		VipPlayer,
		YaoYan,
		Player,
		Displayed,
		Max	// if you add a new priority above then update the mMessageList array also.
	};

	/// <summary>
	/// The message list of IcBillboard.
	/// </summary>
	private LinkedList<MessageNode>[] mMessageList = new LinkedList<MessageNode>[]{
		new LinkedList<MessageNode>(),
		new LinkedList<MessageNode>(),
		new LinkedList<MessageNode>(),
		new LinkedList<MessageNode>(),
		new LinkedList<MessageNode>()
	};
	
	
	/// <summary>
	/// The display list for richtext cell that contains message.
	/// </summary>
	private LinkedList<MessageNode> mDisplayList = new LinkedList<MessageNode>();
	
	/// <summary>
	/// The messages to be taken out of the display list after a position update.
	/// </summary>
	private List<MessageNode> shouldRemove = new List<MessageNode>(8);
	
	
	/// <summary>
	/// Gets or sets the size of the font.
	/// </summary>
	/// <value>
	/// The size of the font.
	/// </value>
	public int fontSize
	{
		get { return mFontSize; }
		set 
		{ 
			if(value != mFontSize)
			{
				// Applied every frame as the label scale in UpdatePosition.
				mFontSize = Mathf.Max(0, value); 
			}
		}
	}
	
	public static void Hide(bool hide)
	{
		if(mInstance!=null)
		{
			// The billboard is hidden by layer rather than deactivated, so scrolling and
			// scheduling keep running.
			mInstance.gameObject.layer = hide 
												? CUtil.InvisibleLayer_0_31
												: CUtil.UILayer_0_31;
		}
	}
	
	/// <summary>
	/// Gets or sets the padding.
	/// </summary>
	/// <value>
	/// The padding.
	/// </value>
	public float padding
	{
		get { return mPadding; }
		set 
		{ 
			if(value != mPadding)
			{
				mPadding = Mathf.Max(0, value);
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the move speed of the text.
	/// </summary>
	/// <value>
	/// The move speed.
	/// </value>
	public float moveSpeed
	{
		get { return mMoveSpeed; }
		set 
		{ 
			if(value != mMoveSpeed)
			{
				// The lower bound keeps the division in UpdatePosition away from zero.
				mMoveSpeed = Mathf.Max(0.1f, value);
				
				//--for test
				if(Application.isEditor)
				{
					// In the editor, each speed change queues a test message shown twice.
					PushMessage(Language.Get("TextTest"), Priority.System, 2);
				}
				
				
			}
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		mInstance = this;
	}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		if (mInstance == this)
		{
			mInstance = null;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		float w = Screen.width;
		// Width is never laid out below the design width. For example, a 1280 screen gives 1280 ×
		// 0.85 = 1088, and a 800 screen gives 960 × 0.85 = 816.
		float ww = (w > designResolution.x)
					? w
					: designResolution.x;
		// Height is fontSize + 8 (40 by default) unless a background exists, whose scale then sets
		// it.
		mSize = new Vector2(ww*widthRatio, mFontSize+8);
		
		if(background!=null)
		{
			background.pivot = UIWidget.Pivot.Center;
			Transform t = background.cachedTransform;
			Vector3 v = t.localPosition;
			v.x = 0;
			v.y = 0;
			t.localPosition = v;
			
			if(matchScreenWidth)
			{
				Vector3 a = t.localScale;
				a.x = mSize.x;
				t.localScale = a;
			}
			else
			{
				mSize.x = t.localScale.x;
			}
			
			mSize.y = t.localScale.y;
		}
		
		if(richTextPrefab == null)
		{
			IcLog.LogError("richtext prefab of IcBillboard must be asigned.");
		}
		
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		if(panel!=null)
		{
			panel.clipping = UIDrawCall.Clipping.AlphaClip;
			// The clip rectangle is centred on the panel, so text is visible between -halfWidth
			// and +halfWidth.
			panel.clipRange = new Vector4(0, 0, mSize.x, mSize.y);
		}
		
		halfWidth = mSize.x * 0.5f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdatePosition();
		
		ScheduleNextMessage();
	}
	
	/// <summary>
	/// Gets the message list
	/// </summary>
	/// <returns>
	/// The message list.
	/// </returns>
	/// <param name='prior'>
	/// Priority. Priority.
	/// </param>
	LinkedList<MessageNode> GetMessageList(Priority prior)
	{
		int p = (int)prior;
		return mMessageList[p];
	}
	
	
	/// <summary>
	/// Add a message for display in this billboard.
	/// </summary>
	/// <param name='text'>
	/// Text. To be displayed in gui control.
	/// </param>
	/// <param name='prior'>
	/// Priority. The priority level of this message.
	/// </param>
	/// <param name='repeatCount'>
	/// Repeat count. The repeat count for this message will present to player.
	/// </param>
	public void AddMessage(string text, Priority prior, int repeatCount)
	{
		if(repeatCount <= 0 || string.IsNullOrEmpty(text))
			return;
		
		// Only queue priorities are accepted; Displayed and Max are used internally.
		if((int)prior < 0 || (int)prior > (int)Priority.Player)
			return;
		
		MessageNode node = new MessageNode();
		node.text = text;
		node.prior = prior;
		node.repeatCount = repeatCount;
		
		LinkedList<MessageNode> list = GetMessageList(prior);
		
		
		list.AddLast(node);
	}
	
	/// <summary>
	/// Push the specified message into this IcBillboard.
	/// </summary>
	/// <param name='text'>
	/// Text.
	/// </param>
	/// <param name='prior'>
	/// Prior.
	/// </param>
	/// <param name='repeatCount'>
	/// Repeat count.
	/// </param>
	public static void PushMessage(string text, Priority prior, int repeatCount = 1)
	{
		if(mInstance!=null)
		{
			mInstance.AddMessage(text, prior, repeatCount);
		}
	}
	
	bool IsInDisplay(MessageNode node)
	{
		return mDisplayList.Find(node) != null;
	}
	
	/// <summary>
	/// Updates the position.
	/// </summary>
	void UpdatePosition()
	{
		//update position for messages
		if(mDisplayList.Count > 0)
		{
			// moveSpeed is the seconds needed to cross one billboard width. For example, width 816
			// and speed 5 move text 163.2 units per second.
			float ds = Time.deltaTime * (mSize.x / moveSpeed);
			for(LinkedListNode<MessageNode> node = mDisplayList.First; node!=null; node=node.Next)
			{
				MessageNode value = node.Value;
				IcRichText input = value.richtext;
				if(input!=null)
				{
					UILabel label = input.label;
					if(label!=null)
					{
						var cacheTransform = label.cachedTransform;
						cacheTransform.localScale = new Vector3(fontSize, fontSize, 1);
					}
					
					Transform t = input.cachedTransform;
					Vector3 v = t.localPosition;
					v.x -= ds;
					t.localPosition = v;
					
					//should room the message away?
					if(v.x < -(halfWidth + input.size.x))
					{
						// Each finished pass uses one repeat. With repeats left, the node stays in
						// the Displayed list and keeps its richtext for the next pass.
						shouldRemove.Add(value);
						
						if(--value.repeatCount == 0){
							// By now prior is Displayed, so the node is taken from that list.
							var list = GetMessageList(value.prior);
							list.Remove(value);

							CUtil.Destroy(value.richtext.gameObject);
						}

					}
				}
				else
				{
					shouldRemove.Add(value);
				}
			}
			
			// Removal waits until after the loop because a removed LinkedListNode has a null Next,
			// which would end the walk early.
			for(int k = 0 , max = shouldRemove.Count ; k<max ;++k )
			{
				MessageNode node = shouldRemove[k];
				mDisplayList.Remove(node);
			}
			shouldRemove.Clear();
		}
	}
	
	/// <summary>
	/// Schedules the next message for display.
	/// </summary>
	private void ScheduleNextMessage()
	{
		LinkedListNode<MessageNode> nodeCandidate = null;
		
		
		for(int i = 0 , imax = (int)Priority.Max; i< imax; ++i )
		{
			var list = mMessageList[i];
			if(list.Count > 0)
			{
				nodeCandidate = list.First;
				break;
			}
		}
		
		if(background!=null)
		{
			// The background shows only while some queue holds a message.
			background.enabled = nodeCandidate != null;
		}
		
		if(nodeCandidate != null)
		{
			MessageNode node = nodeCandidate.Value;
			
			// The head is still scrolling, so the queue waits; a repeated message never overlaps
			// itself.
			if(IsInDisplay(node))
				return;
				
			
			bool isDisplayable = false;
			nodeCandidate = mDisplayList.Last;
			if(nodeCandidate == null)
			{
				isDisplayable = true;
			}
			else
			{
				MessageNode dn = nodeCandidate.Value;
				IcRichText displayer = dn.richtext;
				
				if(displayer != null)
				{
					Transform t = displayer.cachedTransform;
					Vector3 pos = t.localPosition;
					// A new message starts only when the last one's right end is at least padding
					// inside the right edge.
					if(pos.x + displayer.size.x < halfWidth - padding)
					{
						isDisplayable = true;
					}
				}
				else
				{
					// A display entry without richtext is dropped, and scheduling waits until the
					// next frame.
					mDisplayList.Remove(dn);
				}
			}
			
			if(isDisplayable)
			{
				Transform t = null;
				
				if(node.richtext != null)
				{
					t = node.richtext.cachedTransform;
				}
				else
				{
					GameObject obj = CUtil.AddChild(gameObject, richTextPrefab);
					
					if(obj !=null)
					{
						IcRichText rt = obj.GetComponent<IcRichText>();
						
						if(rt != null)
						{
							rt.pivot = UIWidget.Pivot.Left;
							rt.text = node.text;
							node.richtext = rt;
							
							t = obj.transform;
						}
					}
				}
				
				//show the message
				if(t != null)
				{
					Vector3 v = t.localPosition;
					// With the left pivot, the text enters with its left edge at the right border.
					v.x = halfWidth;
					t.localPosition = v;
					
					mDisplayList.AddLast(node);
					
					//remove node from message queue lists 
					//and mark it as displayed
					var list = GetMessageList(node.prior);
					// Moving the node to Displayed lets the next waiting message become a list
					// head.
					list.Remove(node);
					
					list = GetMessageList(Priority.Displayed);
					node.prior = Priority.Displayed;
					list.AddLast(node);
				}
				else
				{
					//screw it
					var list = GetMessageList(node.prior);
					// A message whose richtext could not be created is dropped from its queue.
					list.Remove(node);
				}
			}
		}
		
	}
	
	/// <summary>
	/// The message node class.
	/// </summary>
	class MessageNode
	{
		public string text; 		// text to be displayed 
		
		public int repeatCount;		// the repeat count for this text
		
		public Priority prior;		// current priority which the text in
		
		public IcRichText richtext;	// the richtext gameobject this element contains
	};
}
