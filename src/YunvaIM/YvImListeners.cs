/*
 * Declares the callback contracts of the YunvaIM chat layer. Each module has its own small
 * interface extending YunvaIMListener, and several of them receive parsed objects such as
 * UserInfo, lists of UserStatusInfo or P2PMessage. IYvImDelegate gathers most of the same events
 * into one interface and gives every payload as a string. Two enums give the numeric codes for
 * message content types and for chat channels.
 */
using System.Collections.Generic;

namespace YunvaIM
{
    #region 各模块对应的回调类型

    ///<summary>
    ///初始化回调
    ///</summary>
    public interface InitListener : YunvaIMListener
    {
        void initCompleteResp(string msg);
    }
    ///<summary>
    ///登录回调
    ///</summary>
    public interface LoginListener : YunvaIMListener
    {
        /// <summary>
        /// Success delivers a parsed UserInfo, while failure gives only a message string.
        /// </summary>
        void onLoginSuccessResp(UserInfo info);//登录成功
        void onLoginFailResp(string msg);//登录失败
    }

	///<summary>
	///频道登录回调
	///</summary>
	public interface LoginChannelListener : YunvaIMListener
	{
		/// <summary>
		/// Channel login and logout have separate listener interfaces from the user login and
		/// logout.
		/// </summary>
		void onLoginChannelResp(string msg);
	}

	///<summary>
	///频道登出回调
	///</summary>
	public interface LogoutChannelListener : YunvaIMListener
	{
		void onLogoutChannelResp(string msg);
	}

    ///<summary>
    ///用户登出回调
    ///</summary>
    public interface LogoutListener : YunvaIMListener
    {
        void onLogoutResp(string str);
    }

    ///<summary>
    ///用户搜索回调
    ///</summary>
    public interface SearchListener : YunvaIMListener
    {
        /// <summary>
        /// Search results arrive as a typed UserStatusInfo list, whereas
        /// IYvImDelegate.onSearchFriendResp takes a string.
        /// </summary>
        void onSearchFriendResp(List<UserStatusInfo> infoList);
    }

    ///<summary>
    ///好友相关信息回调
    ///</summary>
    public interface FriendListener : YunvaIMListener
    {
        //string数据格式为：[userinfovalue...,userinfovalue...]
        void getBlacklistResp(string msg);//获取黑名单
        /// <summary>
        /// Friend request results, notifications and blacklist changes all arrive as strings, even
        /// in this typed interface.
        /// </summary>
        void onAddFriendResp(string msg);
        void onDeleteFriendResp(string msg);
        void onAcceptFriendResp(string msg);
        void onRejectFriendResp(string msg);
        void onAddFriendAgreeAffirmNotify(string msg);
        void onAddFriendRejectAffirmNotify(string msg);
        void onRemoveFriendNotify(string msg);
        void onAddFriendNotify(string msg);

        /// <summary>
        /// These report blacklist add and delete results and are separate from getBlacklistResp,
        /// which carries the list.
        /// </summary>
        void onAddBlackListResp(string msg);
        void onDeleteBlackListResp(string msg);
    }

    ///<summary>
    ///好友相关信息回调
    ///</summary>
    public interface AffirmListener : YunvaIMListener
    {
        /// <summary>
        /// Receives a typed list of UserAffirmInfo; the delegate's getAffirmListResp takes a
        /// string.
        /// </summary>
        void getAffirmListResp(List<UserAffirmInfo> list);
    }

    ///<summary>
    ///用户信息回调
    ///</summary>
    public interface UserListener : YunvaIMListener
    {
        /// <summary>
        /// Receives a typed list of UserStatusInfo; the delegate's getFriendListResp takes a
        /// string.
        /// </summary>
        void getFriendListResp(List<UserStatusInfo> list);
    }


    ///<summary>
    ///  世界聊天主动发消息回调
    ///</summary>
    public interface WorldRespListener : YunvaIMListener
    {
        //发消息
        void onWorldChatSendMsgResp(string msg);

    }

    /// <summary>
    /// Reports the result of sending a one-to-one message, while incoming one-to-one messages go to
    /// P2PNotifyListener.
    /// </summary>
    public interface P2PListener : YunvaIMListener
    {
        //发消息
        void onP2PChatSendMsgResp(string msg);

    }

    /// <summary>
    /// VoiceMsgElement implements this together with PlayListener, so both the stop path and the
    /// finish path restore muted audio.
    /// </summary>
    public interface StopPlayAudioListener : YunvaIMListener
    {
        //播放结束
        void onStopPlayAudioResp(string msg);
    }


    ///<summary>
    ///世界与p2p聊天信息的接收回调
    ///</summary>
    public interface P2PNotifyListener : YunvaIMListener
    {
        /// <summary>
        /// Receives a parsed P2PMessage; the delegate's onP2PMessageNotify receives a string.
        /// </summary>
        void onP2PMessageNotify(P2PMessage message);//1对1消息
    }

    ///<summary>
    ///世界与p2p聊天信息的接收回调
    ///</summary>
    public interface WorldListener : YunvaIMListener
    {
        /// <summary>
        /// IYvImDelegate declares no counterpart for this world message event.
        /// </summary>
        void onWorldMessageNotify(WorldMessage msg);//世界消息
    }

    public interface SystemListener : YunvaIMListener
    {
        void onSystemMessageNotify(string msg);//系统消息
    }

    public interface AudioRecordListener : YunvaIMListener
    {
        /// <summary>
        /// The recording result is handed over as a single string.
        /// </summary>
        void onRecordAudioFinishResp(string jsonstring);//录音回调
    }

    public interface PlayListener : YunvaIMListener
    {
        /// <summary>
        /// VoiceMsgElement implements this, unmuting audio and removing itself as a listener here.
        /// </summary>
        void onPlayAudioFinishResp(string msg);//播放回调
    }


    public interface VoiceRecognitionListener : YunvaIMListener
    {
        /// <summary>
        /// The four speech recognition stages are each reported as a string.
        /// </summary>
        void onWillStartTextRecognizeResp(string msg);//开始识别
        void onWillFinishTextRecognizeResp(string msg);//识别完成
        void onDidFinishTextRecognizeResp(string msg);//已经识别完成
        void onRecognitionErrorResp(string msg);//识别错误
    }

    ///<summary>
    ///上传语音回调
    ///</summary>
    public interface UploadVoiceListener : YunvaIMListener
    {
        void onUploadVoiceMessageResp(string msg);
    }

    #endregion


    /// <summary>
    /// Gathers the events of the listener interfaces into one contract whose every method takes a
    /// string payload.
    /// </summary>
    public interface IYvImDelegate
    {
        ///<summary>
        ///初始化回调
        ///</summary>
        void initCompleteResp(string msg);
        ///<summary>
        ///登录成功的回调
        ///</summary>
        void onLoginSuccessResp(string msg);
        ///<summary>
        ///登录失败的回调
        ///</summary>
        void onLoginFailResp(string msg);
        ///<summary>
        ///好友列表回调
        ///</summary>
        void getFriendListResp(string msg);
        ///<summary>
        ///好友列表回调
        ///</summary>
        void getAffirmListResp(string msg);
        ///<summary>
        ///1对1聊天发送结果回调
        ///</summary>
        void onP2PChatSendMsgResp(string msg);
        ///<summary>
        ///1对1聊天信息回调
        ///</summary>
        void onP2PMessageNotify(string msg);
        ///<summary>
        ///系统信息回调
        ///</summary>
        void onSystemMessageNotify(string msg);
        ///<summary>
        ///录音的回调
        ///</summary>
        void onRecordAudioFinishResp(string msg);
        ///<summary>
        ///播放的回调
        ///</summary>
        void onPlayAudioFinishResp(string msg);

        ///<summary>
        ///用户搜索的回调
        ///</summary>
        void onSearchFriendResp(string SearchInfoStr);

        ///<summary>
        ///用户登出的回调
        ///</summary>
        void onLogoutResp(string str);

        /**语音识别功能**/
        //开始识别的回调
        void onWillStartTextRecognizeResp(string msg);
        //识别完毕的回调
        void onWillFinishTextRecognizeResp(string msg);
        //识别成功的回调
        void onDidFinishTextRecognizeResp(string msg);
        //识别错误的回调
        void onRecognitionErrorResp(string msg);

        /**以下接口与好友相关**/
        //获取黑名单列表的回调
        //string数据格式为：[userinfovalue...,userinfovalue...]
        void getBlacklistResp(string msg);
        void onAddFriendResp(string msg);
        void onDeleteFriendResp(string msg);
        void onAcceptFriendResp(string msg);
        void onRejectFriendResp(string msg);
        void onAddFriendAgreeAffirmNotify(string msg);
        void onAddFriendRejectAffirmNotify(string msg);
        void onRemoveFriendNotify(string msg);
        void onAddFriendNotify(string msg);

        void onAddBlackListResp(string msg);
        void onDeleteBlackListResp(string msg);

        /**世界聊天相关**/
        //世界聊天发送消息回调
        void onWorldChatSendMsgResp(string msg);
        //停止播放的回调
        void onStopPlayAudioResp(string msg);
        //上传语音的回调
        void onUploadVoiceMessageResp(string msg);
		//频道登录回调
		void onLoginChannelResp(string msg);
        //频道登出回调
        void onLogoutChannelResp(string msg);

        
    }

    ///<summary>
    ///聊天内容枚举
    ///</summary>
    public enum MessageType
    {
        /// <summary>
        /// MSG_PIC to MSG_TEXT take the implicit values 0 to 2, and MSG_VR is set to 12 explicitly,
        /// so this enum names no value from 3 to 11.
        /// </summary>
        MSG_PIC = 0,	//图片,
        MSG_AUDIO,	//音频,
        MSG_TEXT,	//文本,
        MSG_VR = 12,    //语音识别
    }


    /// <summary>
    /// 聊天频道类型
    /// </summary>
	public enum MsgChannel
	{
		/// <summary>
		/// Channels are numbered 0 to 6 in declaration order; for example VoiceP2P is 3 and
		/// UploadVoice is 6.
		/// </summary>
		TextWorld = 0,//世界文字聊天  
		TextP2P,//1对1文字  
		VoiceWorld,//世界语音聊天  
		VoiceP2P,//1对1语音  
		VoiceRecognizeWorld,//语音识别（世界聊天界面）  
		VoiceRecognizeP2P,//语音识别（1对1聊天界面）  
		UploadVoice,//上传语音（仅聊天大厅支持） 
	}


}
