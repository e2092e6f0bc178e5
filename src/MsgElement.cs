/*
 * Shows one chat entry. Assigning Info stores the message and at once copies its text, player name
 * and timestamp into whichever of the labels are wired, and it always gives the head sprite the
 * same fixed name. WrapTo only activates the object, and only when it is given a non-null
 * transform.
 */
using UnityEngine;

//聊天界面的单条信息显示
public class MsgElement : MonoBehaviour
{
    public UILabel msg;
    public UISprite head;
    public UILabel playerName;
    public UILabel timeStamp;

    private YunvaIM.MsgInfo mInfo;
    public YunvaIM.MsgInfo Info
    {
        get { return mInfo; }
        set
        {
            // The value is stored before the refresh so that Info reads back the message now on
            // screen.
            mInfo = value;
            SetMsgContent(value);
        }
    }

    /// <summary>
    /// 靠右
    /// </summary>
    public void WrapTo(Transform relative)
    {
        if (relative != null)
        {
            UIWidget widget = GetComponent<UIWidget>();
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Each UI field is optional and an unassigned one is skipped, but info is dereferenced for
    /// every wired label.
    /// </summary>
    protected virtual void SetMsgContent(YunvaIM.MsgInfo info)
    {
        if (msg != null)
        {
            msg.text = info.text;//文本内容
        }

        if (head != null)
        {
            head.spriteName = "头像";
        }

        if (playerName != null)
        {
            playerName.text = info.playerName;
        }

        if (timeStamp != null)
        {
            timeStamp.text = info.TimeStamp;
        }
    }

    public virtual void OnHideen()
    {
    }

    void Update()
    {
    }
}
