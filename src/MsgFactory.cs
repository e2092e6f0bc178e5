/*
 * Manages the message rows under an NGUI UITable. Awake registers the instance, and Reset must run
 * before any display so that the table, the scroll view and the reference transform are bound and
 * the existing rows are counted. ShowMsgEntry picks one of four prefabs by text or voice and by
 * left or right side. It creates rows up to a cap and then reuses them by shifting their contents.
 * ShowHistory fills the rows from a conversation and hides the spare ones, and ShowP2PMsgEntry
 * reuses those hidden rows before it creates new ones. clearList destroys every row and resets
 * both the pool and the count.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
/**
 * 界面上所有的信息类管理
 * 	供各个界面调用展示自己的聊天信息
 * */
public class MsgFactory : MonoBehaviour
{

    /// <summary>
    /// This is the row cap; once it is reached, ShowMsgEntry overwrites the existing rows instead
    /// of instantiating new ones.
    /// </summary>
    private const int MAX_MSG_COUNT = 500;
    public GameObject leftText;
    public GameObject rightText;
    public GameObject leftVoice;
    public GameObject rightVoice;
    /// <summary>
    /// Invoked at the end of every ShowMsgEntry, whether a row was created or recycled, but not
    /// when ShowP2PMsgEntry reuses a pooled row.
    /// </summary>
    public Action onMessageShow;
    private Transform relative;
    private UITable msgList;
    private Transform scrollView;
    /// <summary>
    /// Counts the rows toward MAX_MSG_COUNT: Reset takes it from the table's children, each new row
    /// adds one, and clearList sets it back to zero.
    /// </summary>
    private int mMsgCount = 0;

    //记录p2p中可用的消息类型
    private List<Transform> p2pUnUsedList = new List<Transform>();

    /// <summary>
    /// Holds the last instance that ran Awake; Get throws NullReferenceException until one has.
    /// </summary>
    private static MsgFactory _instance;
    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// 获取工厂的实例
    /// </summary>
    public static MsgFactory Get()
    {
        if (_instance == null)
        {
            throw new NullReferenceException("_instance");
        }
        return _instance;
    }

    /// <summary>
    /// 现实信息的参照
    /// </summary>
    public void Reset(Transform relative, Transform scrollView, UITable table)
    {

        this.relative = relative;
        this.msgList = table;
        this.scrollView = scrollView;

        // Assigning the handler replaces any reposition handler the table had before.
        msgList.onReposition = new UITable.OnReposition(ResetPosition);
        ResetPosition();

        // The count starts from the rows already present, so the cap includes them.
        mMsgCount = GetChildList().Count;
    }

    private void ResetPosition()
    {
    }

    //显示单条聊天记录
    public void ShowMsgEntry(YunvaIM.MsgInfo info)
    {
        GameObject prefrab;
        if (info.IsText)
        {//文本
            if (info.IsLeft)
            {//左
                prefrab = leftText;
            }
            else
            {
                prefrab = rightText;
            }
        }
        else
        {//语音
            if (info.IsLeft)
            {//左
                prefrab = leftVoice;
            }
            else
            {
                prefrab = rightVoice;
            }
        }

        MsgElement element = null;
        // Below the cap a new row is made; at the cap, for example with 500 rows, row i takes row
        // i+1's message for i from 0 to 498 and row 499 gets the new info, so the oldest message
        // drops off.
        if (mMsgCount < MAX_MSG_COUNT)
        {
            GameObject newAdd = (GameObject)GameObject.Instantiate(prefrab);
            element = newAdd.GetComponent<MsgElement>();

            // Without Reset, the new object stays at the scene root rather than under the table,
            // yet it is still counted.
            if (relative != null && msgList != null)
            {//进行换行设置
                newAdd.transform.parent = msgList.transform;
                newAdd.transform.localPosition = Vector3.zero;
                newAdd.transform.localScale = Vector3.one;
                element.WrapTo(relative);
            }
            mMsgCount++;
        }
        else
        {//换行原始的数据
            for (int i = 0; i < 499; i++)
            {
                MsgElement preElelment = msgList.transform.GetChild(i).GetComponent<MsgElement>();
                MsgElement curElement = msgList.transform.GetChild(i + 1).GetComponent<MsgElement>();
                preElelment.Info = curElement.Info;
            }
            element = msgList.transform.GetChild(499).GetComponent<MsgElement>();
        }
        // Assigning Info makes MsgElement refresh the row's labels.
        element.Info = info;

        // Asks the table to lay out its rows again on its next update.
        msgList.repositionNow = true;
        if (onMessageShow != null)
        {
            onMessageShow();
        }
    }

    /// <summary>
    /// P2P下某人的信息显示
    /// </summary>
    public void ShowP2PMsgEntry(YunvaIM.MsgInfo info, YunvaIM.UserInfo op)
    {
        // The message is appended to the session history before display, so a later ShowHistory
        // replays it too.
        YunvaIM.ChatRecord conversation = YunvaIM.Session.Get().GetConversation(op.OpenId);
        conversation.msgHistory.Add(info);

        // The first hidden row that ShowHistory set aside is reused, activated and filled; a new
        // row is made only when the pool is empty.
        if (p2pUnUsedList.Count > 0)
        {
            Transform target = p2pUnUsedList[0];
            target.gameObject.SetActive(true);
            target.GetComponent<MsgElement>().Info = info;
            p2pUnUsedList.RemoveAt(0);
            msgList.repositionNow = true;
        }
        else
        {
            ShowMsgEntry(info);
        }
    }

    /// <summary>
    /// 显示历史消息
    /// </summary>
    public void ShowHistory(YunvaIM.UserInfo info)
    {
        YunvaIM.ChatRecord conversation = YunvaIM.Session.Get().GetConversation(info.OpenId);

        // Existing rows are filled first: with 3 rows and 5 messages, num is 3, the rows get
        // messages 0 to 2, no row is spare, and messages 3 and 4 go through ShowMsgEntry.
        List<Transform> curChilds = GetChildList();
        int msgCount = conversation.msgHistory.Count;
        Debug.Log(string.Format("showHistory: {0}: {1}", curChilds.Count, msgCount));
        int num = curChilds.Count < msgCount ? curChilds.Count : msgCount;
        //设置可以直接用的消息对象
        for (int i = 0; i < num; i++)
        {
            Transform trans = curChilds[i];
            MsgElement element = trans.GetComponent<MsgElement>();
            element.Info = conversation.msgHistory[i];
            trans.gameObject.SetActive(true);
        }

        // Rows past the history are hidden and pooled for ShowP2PMsgEntry; the pool is replaced
        // here, not added to.
        p2pUnUsedList = new List<Transform>();
        for (int j = num; j < curChilds.Count; j++)
        {
            Transform unUsedTrans = curChilds[j];
            unUsedTrans.gameObject.SetActive(false);
            p2pUnUsedList.Add(unUsedTrans);
        }
        msgList.repositionNow = true;

        for (int m = num; m < msgCount; m++)
        {
            MsgFactory.Get().ShowMsgEntry(conversation.msgHistory[m]);
        }
    }

    /// <summary>
    /// Returns a snapshot of the table's direct children in sibling order.
    /// </summary>
    private List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform t in msgList.transform)
        {
            list.Add(t);
        }

        return list;
    }

    public void clearList()
    {
        Transform trans = msgList.transform;
        List<Transform> list = GetChildList();
        // The snapshot is taken before detaching, so the rows can still be reached after they
        // leave the table to be deactivated and destroyed.
        trans.DetachChildren();
        foreach (Transform t in list)
        {
            t.gameObject.SetActive(false);
        }
        foreach (Transform t in list)
        {
            GameObject.DestroyImmediate(t.gameObject);
        }
        p2pUnUsedList.Clear();
        mMsgCount = 0;
    }

    /// <summary>
    /// Feeds four sample messages through ShowMsgEntry, one for each pair of the constructor's two
    /// flags.
    /// </summary>
    private void Restore()
    {
        List<YunvaIM.MsgInfo> list = new List<YunvaIM.MsgInfo>();
        YunvaIM.MsgInfo info = new YunvaIM.MsgInfo(true, true);
        info.text = "left text";
        list.Add(info);

        info = new YunvaIM.MsgInfo(true, false);
        info.text = "right text";
        list.Add(info);

        info = new YunvaIM.MsgInfo(false, true);
        info.text = "left voice";
        list.Add(info);

        info = new YunvaIM.MsgInfo(false, false);
        info.text = "right voice";
        list.Add(info);

        foreach (YunvaIM.MsgInfo i in list)
        {
            ShowMsgEntry(i);
        }
    }
}
