/*
 * Shows queued text messages as stacked, fading rows. AddMessage or PushMessage enqueues strings,
 * and Update brings one on screen at a time, after the rows already shown have slid up. Each
 * displayed row ages by frame time, stays opaque for delayTime, fades over alphaTime, then goes to
 * a pool that GenerateNode reuses before instantiating nodeTemplate. The shiftUp and lastShiftUp
 * flags, shared with ShiftCoroutine, make each arrival happen as shift first, then add.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcMessageQueue : MonoBehaviour 
{	
	public GameObject nodeTemplate;
	
	bool shiftUp = false;
	bool lastShiftUp = false;
	
	//	public
	public uint capacity = 5;
	public float delayTime = 2.0f;
	public float alphaTime = 0.5f;
	public float padding = 5;
	public float fontSize = 30.0f;
	
	//	node
	Queue<string> mMessageQueue			= new Queue<string>();
	/// <summary>
	/// Hidden nodes ready for reuse; CollectNode fills it and GenerateNode drains it.
	/// </summary>
	Queue<IcMessageQueueNode> mNodeBase = new Queue<IcMessageQueueNode>();
	
	/// <summary>
	/// Displayed nodes, oldest first; the first entry is the one dropped at capacity and the one
	/// measured for the shift distance.
	/// </summary>
	LinkedList<IcMessageQueueNode> mMessageQueueNode = new LinkedList<IcMessageQueueNode>();
	
	void Start()
	{
		if(null == nodeTemplate)
		{
			IcLog.LogError("message queue node template not found.");
		}
	}
	
	/// <summary>
	/// Reused nodes are only made visible and opaque, since CollectNode already reset their
	/// lifetime and position; fresh ones get Initialize with fontSize. Returns null if no node
	/// component is obtained.
	/// </summary>
	IcMessageQueueNode GenerateNode()
	{
		IcMessageQueueNode node = null;
		if(mNodeBase.Count > 0)
		{
			node = mNodeBase.Dequeue();
			node.visible = true;
			node.alpha = 1.0f;
		}
		else
		{
			GameObject go = CUtil.AddChild(gameObject, nodeTemplate);
			if(null != go)
			{
				node = go.GetComponent<IcMessageQueueNode>();
				if(null != node)
				{
					node.Initialize(fontSize);
				}
			}
		}
		
		return node;
	}
	
	void CollectNode(IcMessageQueueNode node)
	{
		if(null != node)
		{
			// Stopping coroutines ends any slide in progress, and zeroing the position puts the
			// node back at the entry spot before it is pooled.
			node.StopAllCoroutines();
			node.lifeTime = 0.0f;
			node.cachedTrans.localPosition = Vector3.zero;
			node.visible = false;
			
			mMessageQueueNode.Remove(node);
			mNodeBase.Enqueue(node);
		}
	}
	
	void Update ()
	{
		float time = delayTime + alphaTime;
		
		for(LinkedListNode<IcMessageQueueNode> linknode = mMessageQueueNode.First, next; null != linknode; linknode = next)
		{
			next = linknode.Next;
			IcMessageQueueNode node = linknode.Value;
			node.lifeTime += Time.deltaTime;
			if(node.lifeTime >= time)
			{
				// CollectNode removes the current entry from the list, which clears linknode.Next,
				// so the next node was taken before.
				CollectNode(node);
			}
			else
			{
				// Mathf.Lerp clamps t to 0..1, so alpha stays 1 until delayTime has passed; with
				// delayTime 2 and alphaTime 0.5, lifeTime 2.25 gives t 0.5 and alpha 0.5, and at
				// 2.5 the node is collected.
				float t = (node.lifeTime -delayTime)/alphaTime;
				float a = Mathf.Lerp(1.0f, 0.0f, t);
				node.alpha = a;
			}
		}
		
		if(!shiftUp && mMessageQueue.Count>0)
		{
			if(mMessageQueueNode.Count > 0)
			{
				IcMessageQueueNode firstNode = mMessageQueueNode.First.Value;
				
				// At capacity the oldest node is pooled first, so adding the new one keeps the
				// count at capacity.
				if(mMessageQueueNode.Count == capacity)
				{
					CollectNode(firstNode);
				}
				
				// First pass: every displayed node slides up by the oldest node's height plus
				// padding over 0.1 s, and the add waits until the coroutine sets lastShiftUp.
				if(!lastShiftUp)
				{
					ShiftUp(firstNode.richtext.size.y + padding, 0.1f);
				}
			}
			
			// Runs on a later frame once a shift has finished, or at once when nothing is shown,
			// since then there is nothing to move.
			if(lastShiftUp || mMessageQueueNode.Count==0)
			{
				IcMessageQueueNode node = GenerateNode();
				if(null != node)
				{
					node.content = mMessageQueue.Dequeue();
					mMessageQueueNode.AddLast(node);
				}
				
				lastShiftUp = false;
			}
		}
	}
	
	void ShiftUp(float shift, float time)
	{
		StartCoroutine(ShiftCoroutine(shift, time));
	}
	
	/// <summary>
	/// While shiftUp is set, Update starts no other shift or add; all nodes get the same offset and
	/// duration.
	/// </summary>
	IEnumerator ShiftCoroutine(float shift, float time)
	{
		shiftUp = true;
		
		LinkedListNode<IcMessageQueueNode> linkNode = mMessageQueueNode.First;
		while(null != linkNode)
		{
			IcMessageQueueNode node = linkNode.Value;
			node.Move(Vector3.up * shift, time);
			
			linkNode = linkNode.Next;
		}
		
		
		yield return new WaitForSeconds(time);
		
		shiftUp = false;
		lastShiftUp = true;
	}
	
	//	API
	public void AddMessage(string text)
	{
		if(string.IsNullOrEmpty(text))
		{
			return;
		}
		
		mMessageQueue.Enqueue(text);
	}
	
	/// <summary>
	/// Destroys the rich text objects of the displayed nodes and forgets the nodes; pending
	/// messages and pooled nodes are left as they are.
	/// </summary>
	public void Clear()
	{
		for(LinkedListNode<IcMessageQueueNode> it = mMessageQueueNode.First; null != it; it = it.Next)
		{
			IcMessageQueueNode node = it.Value;
			
			IcRichText richtext = node.richtext;
			CUtil.Destroy(richtext.gameObject);
		}
		
		mMessageQueueNode.Clear();
	}

	/// <summary>
	/// Both static entry points go through the UI manager's MessageQueue and do nothing when it is
	/// null.
	/// </summary>
	public static void PushMessage(string text)
	{
        IcMessageQueue queue = CGameWorld.GetUIManager().MessageQueue;
		if(null != queue)
		{
			queue.AddMessage(text);
		}
	}
	
	public static void Purge()
	{
		IcMessageQueue queue = CGameWorld.GetUIManager().MessageQueue;
		if(null != queue)
		{
			queue.Clear();
		}
	}
}
