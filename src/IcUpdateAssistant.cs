using UnityEngine;
using System.Collections;
using System.IO;

    public class IcUpdateAssistant : MonoBehaviour
    {
        /// <summary>
        /// Relative path of the version file, used both under IcResourceLoader's full path and as a
        /// Resources path.
        /// </summary>
        const string PathVer = "otherdata/config/version";
        [SerializeField]
        UILabel detail;
        [SerializeField]
        UILabel tip;
        [SerializeField]
        UISlider progress;
        /// <summary>
        /// Request the coroutine is currently waiting on; Update polls its progress, and it is null
        /// between requests.
        /// </summary>
        WWW currentWWW;
        /// <summary>
        /// Number of patches to apply (m_iSmaVer minus the local version); Update also uses it to
        /// decide whether a failure offers Retry or StartGame.
        /// </summary>
        int totalUpdate;
        int currentUpdate;
        /// <summary>
        /// Starts true so the first frame handles the initial phase; SetPhase and SetCurrentWWW
        /// raise it again, and Update clears it after one pass.
        /// </summary>
        bool needUpdate = true;
        UpdatePhase phase;
        /// <summary>
        /// Error text from IcZipPack.Unpack, shown in the UnpackZipFailed message and then cleared.
        /// </summary>
        string errMsg;

        string platform;
        string remoteUrl;
        string appVersion;

        /// <summary>
        /// Base for the manifest and patch URLs, built in Start; it stays empty when there is no
        /// current config.
        /// </summary>
        string m_strUrlPrefix = string.Empty;

        /// <summary>
        /// Server versions filled by ParseCopyRight; m_iSmaVer is the highest patch number on the
        /// server.
        /// </summary>
        public static int m_iBigVer = 1;
		public static int m_iPackVer = 1;
        public static int m_iSmaVer = 1;
        public static string m_strDownUrl = "0";

        /// <summary>
        /// Highest patch number already applied locally; patch downloads start at the number after
        /// it.
        /// </summary>
        public static int m_iLocalVer = 1;

        void Start()
        {

            // The config may be null, in which case m_strUrlPrefix keeps its empty value.
            CConfig CurConfig = CGameWorld.GetGameConfig().GetCurConfig();
            string nPlatForm = "android";

            if (CurConfig != null)
            {
                // m_strUrlHead is a format string whose {0} receives the platform name here and a
                // file name in CheckUpdate.
                m_strUrlPrefix = string.Format(CurConfig.m_strUrlHead, nPlatForm);
            }

            TextAsset textAsset = Resources.Load("config/config", typeof(TextAsset)) as TextAsset;
            if (textAsset != null )
            {
                IcIniFile ini = new IcIniFile(textAsset.text, "config/config");
                CIniSection section = ini.GetSection("Main");
                if (section != null)
                {
                    string assetVer = section.GetValue("assetVer");
                    // Passing false reads the cached version file and falls back to the bundled
                    // Resources copy without showing an error box.
                    m_iLocalVer = ReadLocalVer(false);
                    // assetVer must parse as an int; int.Parse throws if the key is missing or not
                    // a number.
                    int ver = int.Parse(assetVer);

					// Keeps the larger of the two versions, e.g. cached 3 and bundled 5 gives 5,
					// so patches up to the bundled version are not downloaded.
					if (m_iLocalVer < ver)
					{
						m_iLocalVer = ver;
					}

                    platform = section.GetValue("platform");
                    remoteUrl = section.GetValue("remoteUrl");
                    appVersion = section.GetValue("bundleVer");

                    CGameWorld.GetApp().platform = platform;
                    CGameWorld.GetApp().remoteUrl = remoteUrl;
                    CGameWorld.GetApp().appVersion = appVersion;
                }
            }
            StartCoroutine(CheckUpdate());
            // fix the last word in detail which cannot be shown in build
            if (detail != null && detail.font != null)
            {
                CUtil.FixBrokenWord(detail.font.dynamicFont);
            }
        }
        /// <summary>
        /// Message-box callback after a failure before any patch started; it reruns the whole
        /// check, and CheckUpdate resets the counters itself.
        /// </summary>
        void Retry(params object[] ps)
        {
            // retry check update
            StartCoroutine(CheckUpdate());
        }
        void Update()
        {
            if (needUpdate)
            {
                // This switch runs once per phase change, so each message box is shown only once.
                switch (phase)
                {
                    case UpdatePhase.LoadZip:
                        string dtl = string.Format(Language.Get("Downloading"), currentUpdate, totalUpdate);
                        SetDetail(dtl);
                        break;
                    case UpdatePhase.UnpackZip:
                        dtl = string.Format(Language.Get("Unpacking"), currentUpdate, totalUpdate);
                        SetDetail(dtl);
                        break;
                    case UpdatePhase.Success:
                        if (totalUpdate > 0)
                        {
                            string strSuccess = Language.Get("UpdateSuccess");
                        }
                        break;
                    case UpdatePhase.Failed:
                        // A positive total means the failure came during patch downloads, so the
                        // user can only continue into the game with the patches already applied.
                        if (totalUpdate > 0)
                        {
                            string strFailed = Language.Get("UpdateFailed");
                            IcMessageBox.ShowMessage(strFailed, Language.Get("OK"), null, new IcMessageBox.Callback(StartGame), null);
                        }
                        else
                        {
                            // the first time fail, ask the user
                            string strFailed = Language.Get("TextDownloadUpdateList");
                            // Zero means the server list or manifest failed, so the user is
                            // offered a full retry.
                            IcMessageBox.ShowMessage(strFailed, Language.Get("Retry"), null, new IcMessageBox.Callback(Retry), null);
                        }
                        break;
                    case UpdatePhase.UnpackZipFailed:
                        // resource file corrupted
                        string strError = string.Format("{0} (Error={1})", Language.Get("UpdateFailed"), errMsg);
                        IcMessageBox.ShowMessage(strError, Language.Get("OK"), null, new IcMessageBox.Callback(StartGame), null);
                        errMsg = null;
                        break;
                }
                // Cleared here so the phase text and message boxes are not redone every frame.
                needUpdate = false;
            }

            // WWW progress runs 0 to 1; the percent is truncated, e.g. 0.456 shows as 45%.
            if (currentWWW != null)
            {
                SetProgress(currentWWW.progress);
                if (phase == UpdatePhase.LoadZip)
                {
                    SetTip(((int)(currentWWW.progress * 100)) + "%");
                }
            }
            else
            {
                SetTip(string.Empty);
            }
        }
        void SetPhase(UpdatePhase nowPhase)
        {
            phase = nowPhase;
            needUpdate = true;
        }
        /// <summary>
        /// Before the request is replaced, its last progress value is pushed to the slider so the
        /// bar does not freeze short of its final value.
        /// </summary>
        void SetCurrentWWW(WWW instance)
        {
            if (currentWWW != null)
            {
                // set to 100% before dispose
                SetProgress(currentWWW.progress);
            }
            currentWWW = instance;
            needUpdate = true;
        }
        void SetDetail(string detailInfo)
        {
            if (detail != null)
            {
                detail.text = detailInfo;
            }
        }
        void SetTip(string tipInfo)
        {
            if (tip != null)
            {
                tip.text = tipInfo;
            }
        }
        void SetProgress(float amount)
        {
            if (progress != null)
            {
                progress.sliderValue = amount;
            }
        }

        IEnumerator CheckUpdate()
        {
            SetDetail(Language.Get("ReadVersion"));


            // Reset so that a Retry starts counting from zero.
            totalUpdate = 0;
            currentUpdate = 0;
            CConfig config = null;

            string wwwStr = string.Empty;
            string updateName = "update.txt";

            SetPhase(UpdatePhase.LoadIni);
            config = CGameWorld.GetGameConfig().GetCurConfig();
            if (config!=null)
            {
                wwwStr = string.Format(config.m_strUrlHead, "serverlist.txt");
            }

            if (string.IsNullOrEmpty(wwwStr))
            {
                wwwStr = "http://update-server.example/FMZLM_CS_test/serverlist.txt";
            }


            // The URL goes through CUtil.UrlWithRandomSeed; an empty result stops the check with a
            // developer message and no retry.
            string newUrlServerList = CUtil.UrlWithRandomSeed(wwwStr);
            IcLog.AddLogText(string.Format("serverlist url={0}", newUrlServerList));

            if (string.IsNullOrEmpty(newUrlServerList))
            {

                string urlString = string.Format(Language.Get("CONTACK_DEVELOPER"), "no serverlist.txt");
                IcMessageBox.ShowMessage(urlString); 
                yield break;
            }



            WWW wwwServerList = new WWW(newUrlServerList);
            SetCurrentWWW(wwwServerList);

            // Yielding a WWW suspends the coroutine until the download finishes, while Update
            // keeps drawing its progress.
            yield return wwwServerList;

            SetCurrentWWW(null);


            // When the server list request errors, updateName stays update.txt and the check
            // carries on.
            if (wwwServerList.error != null)
            {

            }
            else
            {
                {
                    // The list must hold the keyword yinku followed by three ints read in order:
                    // count, lines, inner copy. If any of them is missing the check fails while
                    // totalUpdate is still 0, so Retry is offered.
                    int iCount = 0;
                    int iLines = 0;
                    int iInnerCopy = 0;
                    IcCSVFile csv = CGameWorld.GetResources().GetCSVAsset(wwwServerList.text);

                    if (csv == null)
                    {
                        SetPhase(UpdatePhase.Failed);
                        yield break;
                    }

                    if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
                    {
                        SetPhase(UpdatePhase.Failed);
                        yield break;
                    }

                    if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTWORD))
                    {
                        SetPhase(UpdatePhase.Failed);
                        yield break;
                    }

                    if (!csv.TextGetInt(out iLines, IcCSVFile.NEXTWORD))
                    {
                        SetPhase(UpdatePhase.Failed);
                        yield break;
                    }

                    if (!csv.TextGetInt(out iInnerCopy, IcCSVFile.NEXTWORD))
                    {
                        SetPhase(UpdatePhase.Failed);
                        yield break;
                    }

                    // Only the inner copy value is used; when it matches the local config, the
                    // alternate manifest updateSS.txt is fetched instead.
                    if (config != null && config.m_iInnerCopy == iInnerCopy)
                    {
                        updateName = "updateSS.txt";
                    }
                }

            }


            // The manifest lives at prefix/updateName.
            string url = string.Format("{0}/{1}", m_strUrlPrefix, updateName);
            string newUrl = CUtil.UrlWithRandomSeed(url);
            IcLog.AddLogText(string.Format("update url={0}", newUrl));

            if (string.IsNullOrEmpty(newUrl))
            {

                string urlString = string.Format(Language.Get("CONTACK_DEVELOPER"), "no update.txt");
                IcMessageBox.ShowMessage(urlString); 
                yield break;
            }

            WWW www = new WWW(newUrl);
            SetCurrentWWW(www);
            yield return www;
            SetCurrentWWW(null);

            // A manifest download error happens before any patch, so the user sees the Retry
            // prompt.
            if (www.error != null)
            {
                // Retry now (yes or no)
                SetPhase(UpdatePhase.Failed);
                yield break;
            }


            
            // start parsing
            IcIniFile iniFile = new IcIniFile(www.text, www.url);

            // An empty manifest or one with no sections counts as success with nothing to apply,
            // and the game build goes ahead.
            if (string.IsNullOrEmpty(www.text) || iniFile.sections.Count == 0)
            {
                SetPhase(UpdatePhase.Success);
            }
            else
            {
                CIniSection copyRightSec = iniFile.GetSection("copyright");
                // When the version check fails and both the section and config exist, the big or
                // pack version is too old. NewBundle has already been requested, so the coroutine
                // stops without setting a phase or starting the game.
                if (!ParseCopyRight(copyRightSec))
                { 
                    if (copyRightSec == null || CGameWorld.GetGameConfig().GetCurConfig() == null)
                    {
                        SetPhase(UpdatePhase.Failed);
                    }
                    yield break;
                }

                CIniSection setupISec = iniFile.GetSection("setup");
                // The setup and opActivity sections are optional; their parse results are not
                // checked.
                ParseOpenUi(setupISec);

				CIniSection oActSec = iniFile.GetSection("opActivity");
				ParseOpActivity(oActSec);

                // Example: local 3 and SmaVer 6 give totalUpdate 3, and the loop fetches sections
                // 4, 5 and 6. Each of these sections must exist and give a path, downloaded from
                // prefix/update/path.
                int iLocVer = m_iLocalVer;
                totalUpdate = m_iSmaVer - iLocVer;

                for (int i = iLocVer + 1; i <= m_iSmaVer; ++i)
                {
                    currentUpdate++;
                    string strKey = i.ToString();
                    CIniSection curSec = iniFile.GetSection(strKey);
                    if (curSec == null)
                    {     
                        SetPhase(UpdatePhase.Failed);
                        yield break;
                    }

                    SetPhase(UpdatePhase.LoadZip);

                    string strPath = curSec.GetValue("path");

                    string strDown = string.Format("{0}/update/{1}", m_strUrlPrefix, strPath);
                    WWW upWWW = new WWW(strDown);
                    SetCurrentWWW(upWWW);
                    yield return upWWW;
                    SetCurrentWWW(null);

                    if (upWWW.error != null)
                    {
                        IcLog.LogWarning(upWWW.error + ":" + strPath);
                        // Retry now (yes or no)
                        SetPhase(UpdatePhase.Failed);
                        yield break;
                    }
                    // Unpack now
                    SetPhase(UpdatePhase.UnpackZip);
                    // Unpack returns null on success or error text, and extracts into the
                    // temporary cache where the version file is later re-read.
                    errMsg = IcZipPack.Unpack(upWWW.bytes, Application.temporaryCachePath);

                    if (errMsg != null)
                    {
                        SetPhase(UpdatePhase.UnpackZipFailed);
                        yield break; // we break here
                    }
                }
                SetPhase(UpdatePhase.Success);

                // After patches, the version is re-read from the cache with bTmpFolder true, so a
                // missing version file there shows a developer message and yields 1.
                if (totalUpdate > 0)
                {
                    m_iLocalVer = ReadLocalVer(true);
                }
                else if (totalUpdate < 0)
                {
                    DeleteOtherFolder();
                }
            }


            SetDetail(Language.Get("BuildGame"));
            
            // Lets one frame pass so the BuildGame label can be drawn before Init is called.
            yield return null;
            CGameWorld cw = CGameWorld.GetApp();
            cw.init = cw.Init();
        }

        /// <summary>
        /// Callback after a patch or unpack failure: it starts the game with whatever was applied
        /// and removes the update panel.
        /// </summary>
        void StartGame(params object[] ps)
        {
            CGameWorld cw = CGameWorld.GetApp();
            cw.init = cw.Init();
            IcCommonUIManager.Instance.DeleteWindow("resourceUpdatePanel");
        }

        /// <summary>
        /// Returns true only when config.m_iGameBigCopy &gt;= BigVer and m_iGamePackCopy &gt;=
        /// CodeVer. TryParse stores 0 for a missing or invalid value, so a missing SmaVer becomes 0
        /// and later gives a negative totalUpdate. Example: local big 2, pack 5 against server 2/6
        /// calls NewBundle and returns false.
        /// </summary>
        bool ParseCopyRight(CIniSection iniSec)
        {
            if (iniSec == null)
                return false;

            string strBigVer = iniSec.GetValue("BigVer");

            string strPackVer = iniSec.GetValue("CodeVer");

            string strSmaVer = iniSec.GetValue("SmaVer");

            int.TryParse(strBigVer, out m_iBigVer);


            int.TryParse(strPackVer, out m_iPackVer);


            int.TryParse(strSmaVer, out m_iSmaVer);

            // DownExe is stored as given and is not validated.
            m_strDownUrl = iniSec.GetValue("DownExe");

            CConfig config = CGameWorld.GetGameConfig().GetCurConfig();
            if (config == null)
            {
                return false;
            }
            
            //chkVer
            if (config.m_iGameBigCopy >= m_iBigVer)
            {
                int iRealPackVer = config.m_iGamePackCopy;
                IcLog.AddLogText(string.Format("Versin-Big={0},Pack={1},localPack={2}", m_iBigVer, m_iPackVer, iRealPackVer));

                bool bEqual = (iRealPackVer >= m_iPackVer);

                if (bEqual)
                {
                    return true;
                }
            }

            CGameWorld.GetApp().NewBundle();

            return false;

        }

        /// <summary>
        /// Clears all feature states, then adds one for each key. TryParse leaves 0 for a missing
        /// or invalid entry, so an absent key registers state 0 rather than being skipped.
        /// </summary>
        bool ParseOpenUi(CIniSection iniSec)
        {
            if (iniSec == null)
                return false;

            IcOpActivityManager.ClearActivityUIState();

            int iValue = 0;

            //帮战
            int.TryParse(iniSec.GetValue("guildWar"), out iValue);
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EGuildFight, iValue);

            //挑战
            int.TryParse(iniSec.GetValue("danTiao"), out iValue);
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EChallenge, iValue);

            //伺服器PK
            int.TryParse(iniSec.GetValue("PKServer"), out iValue);
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EServerFight, iValue);
			
			//国战
            int.TryParse(iniSec.GetValue("PKGuo"), out iValue);
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EWorldFight, iValue);

            //公会雇佣兵
            int.TryParse(iniSec.GetValue("yongbing"), out iValue);
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EGuildMecenary, iValue);

            //七日活动
            int.TryParse(iniSec.GetValue("qitian"), out iValue);
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EQiRiActivity, iValue);

			//七日活动礼包
            int.TryParse(iniSec.GetValue("qitian_libao"), out iValue);
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EQiRiActivityLiBao, iValue);

			//七日活动强者推荐
            int.TryParse(iniSec.GetValue("qitian_tuijian"), out iValue);
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EQiRiActivityTuiJian, iValue);

			//七日活动签到
            int.TryParse(iniSec.GetValue("qitian_qiandao"), out iValue);
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EQiRiActivityQianDao, iValue);

			//七日活动活跃度
            int.TryParse(iniSec.GetValue("qitian_huoyue"), out iValue);
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EQiRiActivityHuoYue, iValue);

			//七日活动消费排行
            int.TryParse(iniSec.GetValue("qitian_xiaofei"), out iValue);
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EQiRiActivityXiaoFei, iValue);

            //开放充值条模式
            int.TryParse(iniSec.GetValue("chongzhi"), out iValue);
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EOpenChongZhi, iValue);

			//新红包开关
            int.TryParse(iniSec.GetValue("hongbao"), out iValue);
            IcOpActivityManager.AddActivityUIState(EActivityUIType.ERedEnvelope, iValue);

			//新红包概率
            int.TryParse(iniSec.GetValue("hongbao_probability"), out iValue);
            IcOpActivityManager.AddActivityUIState(EActivityUIType.ERedEnvelope_Probability, iValue);

			//新红包类型
            int.TryParse(iniSec.GetValue("hongbao_type"), out iValue);
            IcOpActivityManager.AddActivityUIState(EActivityUIType.ERedEnvelope_Type, iValue);

			//翼系统
			int.TryParse(iniSec.GetValue("wingSystem"), out iValue);
			IcOpActivityManager.AddActivityUIState(EActivityUIType.EWing_Type, iValue);

			//守护女神系统
			int.TryParse(iniSec.GetValue("shouhunvsheng"), out iValue);
			IcOpActivityManager.AddActivityUIState(EActivityUIType.EShouHuNvSheng, iValue);

			//夺人寻宝（55阶)
			int.TryParse(iniSec.GetValue("duorenxunbao_lv55"), out iValue);
			IcOpActivityManager.AddActivityUIState(EActivityUIType.EDuoRenXunBao_LV55, iValue);

			//夺人寻宝（65阶)
			int.TryParse(iniSec.GetValue("duorenxunbao_lv65"), out iValue);
			IcOpActivityManager.AddActivityUIState(EActivityUIType.EDuoRenXunBao_LV65, iValue);

			//专属武器进阶(55阶)
			int.TryParse(iniSec.GetValue("zhuznshuwuqijingjie"), out iValue);
			IcOpActivityManager.AddActivityUIState(EActivityUIType.EZhuanShuWuQiJingJie, iValue);

			//世界BOSS
			int.TryParse(iniSec.GetValue("worldboss"), out iValue);
			IcOpActivityManager.AddActivityUIState(EActivityUIType.EWorldBoss, iValue);

			//铸魂
			int.TryParse(iniSec.GetValue("zhuhun"), out iValue);
			IcOpActivityManager.AddActivityUIState(EActivityUIType.EZhuHun, iValue);

			//永创炼狱
			int.TryParse(iniSec.GetValue("yongchuanlianyu"), out iValue);
			IcOpActivityManager.AddActivityUIState(EActivityUIType.EYongChuangLianYu, iValue);

			//勇骑之海
			int.TryParse(iniSec.GetValue("yongqizhihai"), out iValue);
			IcOpActivityManager.AddActivityUIState(EActivityUIType.EYongQiZhiHai, iValue);

			//魅力值
			int.TryParse(iniSec.GetValue("meili"), out iValue);
			IcOpActivityManager.AddActivityUIState(EActivityUIType.EMeiLi, iValue);

            // The IP is replaced only when the section gives a non-empty value.
            CGameWorld.IP = string.IsNullOrEmpty(iniSec.GetValue("IP")) ? CGameWorld.IP : iniSec.GetValue("IP");
            return true;
        }
		
		/// <summary>
		/// Requires the section's tag to be opActivity. It clears the stored list first, then
		/// pushes only keys whose value is exactly "1"; values such as "01" or " 1" are ignored.
		/// </summary>
		bool ParseOpActivity(CIniSection iniSec)
		{
			if(iniSec == null)
				return false;

			if(iniSec.tag != "opActivity")
				return false;

			IcOpActivityData.ClearActivities();
			foreach (var _pair in iniSec.keyValuePairs)
			{
				if(_pair.Value == "1")
				{
					var _name = _pair.Key;
					IcOpActivityData.PushActivity(_name);
				}
			}
			return true;
		}

        /// <summary>
        /// Returns 1 when the file is empty or missing or has no Version section; otherwise value
        /// must parse as an int, or int.Parse throws.
        /// </summary>
        int ReadLocalVer(bool bTmpFolder = true)
        {
            int iVer = 1;
            string strCsv = LoadVerFile(bTmpFolder);


            if (string.IsNullOrEmpty(strCsv))
            {
				return iVer;
            }

            // The content is logged with CRLF removed so it fits on one log line.
            IcLog.AddLogText(string.Format("LoadFile={0}", strCsv.Replace("\r\n", string.Empty)));
            

            IcIniFile iniFile = new IcIniFile(strCsv, PathVer);
            
            CIniSection versionIni = iniFile.GetSection("Version");

            if (versionIni == null)
            {
                return iVer;
            }

            string strValue = versionIni.GetValue("value");

            iVer = int.Parse(strValue);


            return iVer;
        }

        /// <summary>
        /// Tries the full path first. If that read is empty and bTmpFolder is true, it shows a
        /// developer message and returns the empty result; with false it falls back to the bundled
        /// Resources asset.
        /// </summary>
        string LoadVerFile(bool bTmpFolder)
        {
            string strFullPath = IcResourceLoader.GetFullPath(PathVer, ".txt");

            string strLoad = LoadFile(strFullPath);
            if (string.IsNullOrEmpty(strLoad))
            {

                if (bTmpFolder)
                {
                    string urlString = string.Format(Language.Get("CONTACK_DEVELOPER"), "no version.txt");
                    IcMessageBox.ShowMessage(urlString); 
                    return strLoad;
                }

                TextAsset textAsset = Resources.Load(PathVer, typeof(TextAsset)) as TextAsset;
                if (null != textAsset)
                {
                    strLoad = textAsset.text;
                }
            }

            return strLoad;
        }

		/// <summary>
		/// Removes the cached otherdata folder and all its contents when it exists; the log entry
		/// is written either way.
		/// </summary>
		public static void DeleteOtherFolder()
		{
			string strFolder = string.Format("{0}/{1}", Application.temporaryCachePath, "otherdata");
			DirectoryInfo folderPath = new DirectoryInfo(strFolder);
			if(folderPath.Exists)
			{
				folderPath.Delete(true);
			}

			IcLog.AddLogText(string.Format("DeleteFolder={0}", strFolder));
		}

        public static int GetLocalVer()
        {
            return m_iLocalVer;
        }

        /// <summary>
        /// Only resets the static counter to 1; cached files are left as they are.
        /// </summary>
        public static void ResetLocalVer()
        {
            m_iLocalVer = 1;
        }

		/// <summary>
		/// An empty path is ignored; FileInfo.Delete does not throw when the file is absent.
		/// </summary>
		public static void DeleteFile(string fullPath)
		{
			if (string.IsNullOrEmpty(fullPath))
				return;

			FileInfo fi = new FileInfo(fullPath);
			fi.Delete();
		}

        /// <summary>
        /// An empty path is ignored; otherwise it runs the same FileInfo.Delete steps as DeleteFile
        /// on the given path.
        /// </summary>
        public static void DeleteFolder(string fullPath)
        {
            if (string.IsNullOrEmpty(fullPath))
                return;

            FileInfo fi = new FileInfo(fullPath);
            fi.Delete();
        }

        /// <summary>
        /// Returns null when the file cannot be opened. Otherwise every line is rejoined with CRLF,
        /// including after the last line, so an empty file gives an empty string.
        /// </summary>
        public static string LoadFile(string fullPath)
        {
            StreamReader sr = null;
            try
            {
                sr = File.OpenText(fullPath);
            }
            catch (System.Exception)
            {
                return null;
            }

            string line;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            while ((line = sr.ReadLine()) != null)
            {
                sb.Append(line);
                sb.Append("\r\n");
            }
            sr.Close();
            sr.Dispose();

            return sb.ToString();
        }

    }
