using UnityEngine;

namespace YunvaIM
{
    /// <summary>
    ///	The manager for YunvaIM application logic.
    /// </summary>
    /// <remarks>
    ///	A single shared instance is used as at present there is no need for more than one logic
    ///	manager object in the game.
    /// </remarks>
    public class YunvaAppState : InitListener, LoginListener, YunvaIMListener
    {

        #region FIELDS
        /// <remarks>
        ///	Ensures that state can not be circumvented by instantiation.
        /// </remarks>
        public static YunvaAppState appState = new YunvaAppState();
        /// <summary>
        /// Set only by initCompleteResp; YvSignIn refuses to log in while this is false.
        /// </summary>
        bool isInited;
        /// <summary>
        /// Counts retries made after a failed login; it is never reset, so a later success does not
        /// restore the five retries.
        /// </summary>
        int loginCount;
        #endregion


        #region CONSTRUCTORS
        /// <remarks>
        ///	Should not be used.  private to prevent direct instantiation.
        /// </remarks>
        YunvaAppState() { }

        #endregion

        #region PROPERTIES
        /// <summary>
        ///	Gets whether the SDK initialisation has completed.
        /// </summary>
        public bool IsInited { get { return this.isInited; } }

        #endregion

        #region METHODS
        /// <summary>
        /// Order matters here: isInited must be true before YvSignIn runs, or the sign-in returns
        /// early without logging in.
        /// </summary>
        public void initCompleteResp(string msg)
        {
            Debug.Log("init callback: " + msg);
            ImAPI.GetInstance().setupVoiceRecognition(4, 1);
            isInited = true;
            YvSignIn();
        }

        /// <summary>
        ///	Launch the attempt to login to the YunvaIM Service. 
        /// </summary>
        public void YvSignIn()
        {

            // This reads the shared instance's flag rather than this object's own, which is the
            // same object only when called on appState.
            if (!appState.IsInited)
            {
                IcLog.AddLogText("app is not inited! failed to login.");
                return;
            }

            ImAPI api = ImAPI.GetInstance();
            // Adds this object to the SDK listener list on every sign-in attempt, including each
            // retry after a failure.
            api.AddListener(this);
            // Logs in to three channels at once, given as a JSON array of channel objects.
            string channel = @"[{""channel"":""0x001""},{""channel"":""0x002""},{""channel"":""0x003""}]";
            // The game server id is passed as a string and ties the chat login to the player's
            // current server.
            api.autoLogin((CGameWorld.GetApp().ServerId).ToString(), channel);
            IcLog.AddLogText("login...");
        }

        /// <summary>
        /// Called by the attempt to login to YunvaIM service.
        /// </summary>
        /// <param name="info">user information.</param>
        public void onLoginSuccessResp(UserInfo info)
        {
            IcLog.AddLogText("login success...");
            // Stores the user returned by the service as the session's current user for the rest
            // of the game.
            Session.Get().CurrentUser = info;
        }

        public void onLoginFailResp(string msg)
        {
            IcLog.AddLogText("login failed...");
            // Allows at most five retries: with loginCount running from 0 to 4, YvSignIn is called
            // again five times.
            if (loginCount < 5)
            {
                // The retry runs before the count goes up, so the count lags by one during the
                // nested call.
                YvSignIn();
                loginCount++;
            }
        }
        #endregion YunvaAppState METHODS


    }

}
