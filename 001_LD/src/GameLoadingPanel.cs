/*
 * Drives a loading screen that covers scene changes, the table download and the asset bundle
 * download, and loads the next level once the chosen work is done. Init resets the counters and
 * feeds the panel data into SetLoad, which records the target level and load type, resets the
 * visuals, starts the timer and begins the work for that type. Update waits while CurLoadType
 * names work that callbacks drive. The bundle, table and movie callbacks move the slider and
 * return CurLoadType to TYPE_NONE when finished, so Update can then call LoadLevel. The table path
 * runs in order: repository data, the lookup table, the bp table, then the bundle download or a
 * direct level load.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

#endregion

/// <summary>
/// Panel shown between scenes; its Update loop and the loader callbacks share CurLoadType, the load
/// flags and the progress counters.
/// </summary>
public class GameLoadingPanel : BasePanel
{
    #region enum
    /// <summary>
    /// Chooses what SetLoad starts; Update waits on external callbacks only for the table and both
    /// bundle types, and uses its own timer for the rest.
    /// </summary>
    public enum LoadType
    {
        TYPE_NONE,
        TYPE_LOBBY,
        TYPE_GAME, 
        TYPE_TABLE_LOAD,
        TYPE_BUNDLE_LOAD, 
        TYPE_BUNDLE_DOWN_LOAD, 
    };

    #endregion

    #region var
    public UILabel TipLabel;
    public UILabel PercentLabel;
    public UISlider LoadingSlider;
    /// <summary>
    /// Time.time after which Update starts acting; LoadingStart sets it half a second ahead.
    /// </summary>
    private float StartTime;
    /// <summary>
    /// Set by SceneLoadEnd; once true, Update does nothing more.
    /// </summary>
    private bool bLoadEnd;
    /// <summary>
    /// False from Init until SetLoad calls LoadingStart, so Update stays idle before any load is
    /// set up.
    /// </summary>
    private bool bLoadStart;
    /// <summary>
    /// Set just before LoadLevel is requested, so the level is requested once and Update moves on
    /// to its scene-operation branch.
    /// </summary>
    private bool bLevelLoad;

    /// <summary>
    /// Seconds past StartTime that the timed path waits before loading the level; also scales its
    /// fake progress.
    /// </summary>
    private float LoadingTime = 1f;
    private AsyncOperation LoadingOperation;

    [HideInInspector]
    public string NextLevel = string.Empty;
    [HideInInspector]
    public List<string> LoadAssetNameList = new List<string>();
    [HideInInspector]
    public UI_PANEL ReservedPanel;
    /// <summary>
    /// Callback that SceneLoadEnd invokes when the load finishes; may be null.
    /// </summary>
    private Action EndAction;

    public List<string> strSceneBGList = new List<string>();

    private StateBase LoadingState;

    #endregion

    #region Object Variables
    public GameObject DefaultBG;
    public GameObject SceneLoadingBG;
    public GameObject SceneGroupRoot;
    public List<GameObject> SceneGroupList;
    public GameObject MarkObj;

    public GameObject SceneTipGroup;
    public UILabel SceneTipLabel;
    public UISprite SceneTipBack;

    public GameObject BundleLoadingGroup;
    public UILabel BundleLoadingOstLabel;
    public UIGrid TextGrid;
    public GameObject TextLabelObj;
    public GameObject BundleTextBack;
    /// <summary>
    /// Cache of loaded bundle background textures keyed by name, filled by GetBundleTexture.
    /// </summary>
    private Dictionary<string, Texture> BundleLoadingBGList = new Dictionary<string, Texture>();
    /// <summary>
    /// Index into BundleDescDataList of the page shown; Prev/NextAction wrap it around both ends.
    /// </summary>
    private int CurIndex = 0;
    private List<RowDataContainer.Loading.DataSegment> BundleDescDataList = new List<RowDataContainer.Loading.DataSegment>();

    public UITexture LogoImage;
    public string[] LogoTexturePathArray;
    public GameObject LogoMark;


    /// <summary>
    /// Number of equal slider segments for the bundle download; each step maps its own 0..1
    /// progress into segment CurLoadCount.
    /// </summary>
    private int TotalLoadCount;
    private int CurLoadCount;
    private LoadType CurLoadType = LoadType.TYPE_NONE;

    public LDBGMPlayableSound BundleBGMSound;

	public List<string> ltTableLoadStrings = new List<string>();

    #endregion

    #region derived method
    /// <summary>
    /// Runs the base setup, picks the logo, clears the progress counters and then hands the panel
    /// data to SetLoad through SetDatas.
    /// </summary>
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        SetLogo();

        bLoadStart = false;

        TotalLoadCount = 0;
        CurLoadCount = 0;

        SetDatas(data as object[]);
    }

    /// <summary>
    /// Resets the logo's scale and position and hides LogoMark, then picks the texture for the
    /// current language.
    /// </summary>
    private void SetLogo()
    {
        LogoImage.transform.localScale = Vector3.one;
        LogoImage.transform.localPosition = Variable.GetVector3(0, -90, 0);

        LogoMark.SetActive(false);

        switch (Singleton<GameManager>.instance.CurLanguageType)
        {
            case LANGUAGE_TYPE.KOR:
            case LANGUAGE_TYPE.ENG:
                LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[1]) as Texture;
                break;
            // Only the Japanese logo shows LogoMark and uses its own scale and position.
            case LANGUAGE_TYPE.JPN:
                LogoMark.SetActive(true);
                LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[2]) as Texture;
                LogoImage.transform.localScale = Vector3.one * 0.6439497f;
                LogoImage.transform.localPosition = Variable.GetVector3(0, -112.4f, 0);
                break;
            case LANGUAGE_TYPE.CHN:
                LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[3]) as Texture;
                break;
            default:
                LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[1]) as Texture;
                break;
        }
    }

    /// <summary>
    /// Maps the length of the parameter array onto the SetLoad overloads; an empty array starts
    /// nothing.
    /// </summary>
    private void SetDatas(object[] Params)
    {
        if (Params.Length <= 0)
        {
            return;
        }

        switch (Params.Length)
        {
            // Two entries (level name and panel to reserve) use TYPE_NONE, which takes the timed
            // path in Update.
            case 2:
                {
                    SetLoad((string)Params[0], (UI_PANEL)Params[1], LoadType.TYPE_NONE);
                }
                break;
            case 3:
                {
                    SetLoad((string)Params[0], (UI_PANEL)Params[1], (LoadType)Params[2]);
                }
                break;
            case 4:
                {
                    SetLoad((string)Params[0], (UI_PANEL)Params[1], (LoadType)Params[2], (Action)Params[3]);
                }
                break;
            case 5:
                {
                    SetLoad((string)Params[0], (UI_PANEL)Params[1], (LoadType)Params[2], (Action)Params[3], Params[4]);
                }
                break;
            default:
                // Reached only for one entry or more than five; more than five still loads using
                // the first two, and one entry just logs the warning.
                if (Params.Length > 2)
                {
                    SetLoad((string)Params[0], (UI_PANEL)Params[1], LoadType.TYPE_NONE);
                }
                Debug.LogWarning("Can't Parse Type : " + Params);
                break;
        }
    }

    #endregion

    #region public method

    /// <summary>
    /// Sets up one load: stores the target, resets the UI to the default background, starts the
    /// timer, then starts the work for NewLoadType. For lobby and game loads it also shows a scene
    /// tip.
    /// </summary>
    public void SetLoad(string NewNextLevel, UI_PANEL ReservePanel, LoadType NewLoadType = LoadType.TYPE_NONE, Action NewEndAction = null, object ReservePanelParam = null)
    {
        NextLevel = NewNextLevel;
        // The name "Lobby" is always redirected to "Lobby_02" before being stored.
        if (NextLevel == "Lobby")
        {
            NextLevel = "Lobby_02";
        }
        TipLabel.text = string.Empty;
        ReservedPanel = ReservePanel;

        CurLoadType = NewLoadType;

        EndAction = NewEndAction;

        LoadAssetNameList.Clear();

        DefaultBG.SetActive(true);
        SceneLoadingBG.SetActive(false);
        SceneGroupRoot.SetActive(false);
        MarkObj.SetActive(false);
        BundleLoadingGroup.SetActive(false);
        BundleLoadingOstLabel.gameObject.SetActive(false);

        // Must run before the switch, because it clears bLoadEnd and arms StartTime for Update.
        LoadingStart();

        switch (CurLoadType)
        {
            case LoadType.TYPE_LOBBY:
                {
                    // Reserves the lobby app state with the panel and its parameter; bundles are
                    // swapped right away when bundle loading is on and the state lists any.
                    Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_LOBBY, new object[] { ReservedPanel, ReservePanelParam });
                    List<string> kUsableBundles = APP_STATE_LOBBY.GetStateUsableBundles();
                    if (Singleton<GameManager>.instance.bBundleLoad == true && kUsableBundles != null && kUsableBundles.Count > 0)
                    {
                        Singleton<BundleManager>.instance.UnloadBundles(true, true);
                        Singleton<BundleManager>.instance.PreservationBundles(kUsableBundles.ToArray(), true, BundleLoadEnd, BundleLoadProgress);
                    }
                }
                break;
            case LoadType.TYPE_GAME:
                // Same as the lobby case, but the bundle swap is delayed half a second through
                // DelayBundleLoad.
                Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAME, new object[] { ReservedPanel, ReservePanelParam });
                List<string> kUsableBundlesIndoor = APP_STATE_GAME.SetStateUsableBundles();
                if (Singleton<GameManager>.instance.bBundleLoad == true && kUsableBundlesIndoor != null && kUsableBundlesIndoor.Count > 0)
                {
                    StartCoroutine(DelayBundleLoad(kUsableBundlesIndoor.ToArray()));
                }
                break;
            case LoadType.TYPE_TABLE_LOAD:
				// The language value is used as an index into ltTableLoadStrings; when it is out
				// of range the tip stays empty.
				int LanguageGetInt = (int)Util.GetLanguage();
		
				if(LanguageGetInt < ltTableLoadStrings.Count)
				{
					TipLabel.text = ltTableLoadStrings[LanguageGetInt];
				}
				
                StartCoroutine(DelayTableLoad());
                break;
        }

        if (CurLoadType == LoadType.TYPE_LOBBY || CurLoadType == LoadType.TYPE_GAME)
        {
            // With bundle loading on, the type becomes TYPE_BUNDLE_LOAD so Update waits for
            // BundleLoadEnd; otherwise it keeps the lobby or game type and the timer loads the
            // level.
            CurLoadType = (Singleton<GameManager>.instance.bBundleLoad == true) ? LoadType.TYPE_BUNDLE_LOAD : CurLoadType;
            DefaultBG.SetActive(false);
            SceneLoadingBG.SetActive(false);
            SceneGroupRoot.SetActive(true);
            MarkObj.SetActive(true);

            SceneTipGroup.SetActive(true);

            RowDataContainer.Tip.DataSegment[] tips = TableManager.GetTipByType(0);
            List<RowDataContainer.Tip.DataSegment> rtips = new List<RowDataContainer.Tip.DataSegment>();

            // Keeps only tips whose MinLv..MaxLv range, inclusive at both ends, contains the
            // account level; for example, level 10 matches a 5..10 tip but not an 11..20 tip.
            for (int i = 0; i < tips.Length; i++)
            {
                if (Singleton<GameManager>.instance.NetdataManager.GetAccLevel() >= tips[i].MinLv && Singleton<GameManager>.instance.NetdataManager.GetAccLevel() <= tips[i].MaxLv)
                {
                    rtips.Add(tips[i]);
                }
            }

            TipLabel.text = string.Empty;
            if (rtips.Count > 0)
            {
                RowDataContainer.Tip.DataSegment target = rtips[UnityEngine.Random.Range(0, rtips.Count)];
                SceneTipLabel.text = TextInterpretor.LDStringParser.Format(target.Tip);
                // A BgImage of "0" or empty means no set image, so a random sprite from the tip
                // back's atlas is used, if it has an atlas.
                if (target.BgImage != "0" && !string.IsNullOrEmpty(target.BgImage))
                {
                    Singleton<GameManager>.instance.UIManager.SetIcon(SceneTipBack, target.BgImage);
                }
                else
                {
                    if (SceneTipBack.atlas !=null)
                        SceneTipBack.spriteName = SceneTipBack.atlas.spriteList[UnityEngine.Random.Range(0, SceneTipBack.atlas.spriteList.Count)].name;
                }
            }
        }
    }

    /// <summary>
    /// Shows the music label and starts the bundle background music.
    /// </summary>
    private void PlayBundleBGM()
    {
        // Load Text Enable
        if (TableManager.GetFixCByParameter("LODING_TEXT_ONOFF") != null && TableManager.GetFixCByParameter("LODING_TEXT_ONOFF").Value == 0)
        {
            BundleLoadingOstLabel.gameObject.SetActive(true);
            BundleLoadingOstLabel.text = TableManager.ParseUICode("Bundle_Loading_UI_1");
        }
        else
        {
            if (PlayerPrefs.GetInt("OST_FIRST_VIEW", 0) == 0)
            {
                BundleLoadingOstLabel.gameObject.SetActive(true);
                BundleLoadingOstLabel.text = TableManager.ParseUICode("Bundle_Loading_UI_1");
                PlayerPrefs.SetInt("OST_FIRST_VIEW", 1);
            }
        }

        // Korean uses its own sound key; every other language uses the default key.
        LANGUAGE_TYPE CurLanguage = Singleton<GameManager>.instance.CurLanguageType;
        switch (CurLanguage)
        {
            case LANGUAGE_TYPE.KOR:
                {
                    BundleBGMSound.OnPlaySound(LDBGMPlayableSound.SoundKeyType.SndKey_Kor);
                }
                break;
            default:
                {
                    BundleBGMSound.OnPlaySound(LDBGMPlayableSound.SoundKeyType.SndKey_Default);
                }
                break;
        }
    }

    #region load character bundle
    /// <summary>
    /// Derives a bundle name from a slash path by dropping the last segment and joining the rest
    /// with underscores. It also derives the matching "Effects_" bundle name. Example: "A/B/C"
    /// gives "A_B" and "Effects_A_B". A path with one segment gives an empty name.
    /// </summary>
    public static void LoadCharacterBundle(string LoadBoneName, bool bGameLoad, List<string> AddBundleList = null)
    {
        string LoadBundleName = string.Empty;

        var kCharArray = LoadBoneName.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < kCharArray.Length - 1; ++i)
        {
            if (i > 0)
            {
                LoadBundleName += "_";
            }
            LoadBundleName += kCharArray[i];
        }

        // Names are added to AddBundleList without duplicates; null skips the list.
        if (AddBundleList != null && AddBundleList.Contains(LoadBundleName) == false)
        {
            AddBundleList.Add(LoadBundleName);
        }
        if (bGameLoad)
        {
            Singleton<GameManager>.instance.GamedataManager.AddCharacterBundle(LoadBundleName);
        }

        string LoadEffectBundleName = LoadBundleName;
        LoadEffectBundleName = "Effects_" + LoadEffectBundleName;

        if (AddBundleList != null && AddBundleList.Contains(LoadEffectBundleName) == false)
        {
            AddBundleList.Add(LoadEffectBundleName);
        }
        if (bGameLoad)
        {
            Singleton<GameManager>.instance.GamedataManager.AddEffectBundle(LoadEffectBundleName);
        }

        // Outside a game load, both bundles are registered with LDResourceManager under the
        // character bundle name.
        if (bGameLoad == false)
        {
            var bundles = new List<string>();
            bundles.Add(LoadBundleName);
            bundles.Add(LoadEffectBundleName);

            LDResourceManager.AddBundle(LoadBundleName, bundles);
        }
    }

    /// <summary>
    /// Uses the same name derivation as LoadCharacterBundle; in a game load it calls
    /// RemoveCharacterBundle for the character bundle and AddEffectBundle for the effect bundle,
    /// and it never registers with LDResourceManager.
    /// </summary>
    public static void LoadSummonCharacterBundle(string LoadBoneName, bool bGameLoad, List<string> AddBundleList = null)
    {
        string LoadBundleName = string.Empty;

        var kCharArray = LoadBoneName.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < kCharArray.Length - 1; ++i)
        {
            if (i > 0)
            {
                LoadBundleName += "_";
            }
            LoadBundleName += kCharArray[i];
        }

        if (AddBundleList != null && AddBundleList.Contains(LoadBundleName) == false)
        {
            AddBundleList.Add(LoadBundleName);
        }
        if (bGameLoad)
        {
            Singleton<GameManager>.instance.GamedataManager.RemoveCharacterBundle(LoadBundleName);
        }

        string LoadEffectBundleName = LoadBundleName;
        LoadEffectBundleName = "Effects_" + LoadEffectBundleName;

        if (AddBundleList != null && AddBundleList.Contains(LoadEffectBundleName) == false)
        {
            AddBundleList.Add(LoadEffectBundleName);
        }
        if (bGameLoad)
        {
            Singleton<GameManager>.instance.GamedataManager.AddEffectBundle(LoadEffectBundleName);
        }
    }
    #endregion

    #region private method
    #region - Bundle Coroutine

    /// <summary>
    /// Waits half a second, unloads the current bundles and preserves the given ones; BundleLoadEnd
    /// releases Update when done.
    /// </summary>
    private IEnumerator DelayBundleLoad(string[] strBundleArray)
    {
        yield return new WaitForSeconds(0.5f);

        Singleton<BundleManager>.instance.UnloadBundles(true, true);
        Singleton<BundleManager>.instance.PreservationBundles(strBundleArray, true, BundleLoadEnd, BundleLoadProgress);
    }
    #endregion

    #region - Table Coroutine
    /// <summary>
    /// Waits half a second, then loads the repository data; TableLoadEnd continues the table chain.
    /// </summary>
    private IEnumerator DelayTableLoad()
    {
        yield return new WaitForSeconds(0.5f);

        Singleton<GameManager>.instance.LDRepository.LoadData(TableLoadEnd, OnTableLoadProgress);
    }

    /// <summary>
    /// The table step fills the whole slider directly with the total progress.
    /// </summary>
    private void OnTableLoadProgress(string strTableName, float fEachProgress, float fTotalProgress)
    {
        LoadingSlider.value = fTotalProgress;
        PercentLabel.text = string.Format("{0:0}%", fTotalProgress * 100.0f);
    }

    private void TableLoadEnd()
    {
		StartCoroutine(AddTalbeLoad());
    }

    /// <summary>
    /// Loads the lookup table from a local file when the preference flag for this data version is 1
    /// and the file exists. Otherwise it downloads the table from the CDN, replaces the file and
    /// sets the flag. Either way, success moves on to BpTalbeLoad.
    /// </summary>
    IEnumerator AddTalbeLoad()
    {
        string filePath = Application.persistentDataPath + "/Tables/AddTable.dsf";
        if (PlayerPrefs.GetInt("AddTable_" + Singleton<GameManager>.instance.NetdataManager.GetDataVersion().ToString(), 0) == 1 && System.IO.File.Exists(filePath))
        {
            string ReadText = System.IO.File.ReadAllText(filePath);
            TableManager.LoadLookupTable(NJson.Decode<LD.LookUpTable>(ReadText));
            StartCoroutine(BpTalbeLoad());
        }
        else
        {
            using (WWW www = new WWW("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + "/PriviTia/LastDragon/" + NetworkMessenger.CDNServType + "/Server/tables." + Singleton<GameManager>.instance.NetdataManager.GetDataVersion() + ".json"))
            {
                yield return www;
                // Keeps yielding until the request reports done before reading error or text.
                while (!www.isDone)
                    yield return www;

                if (www.error == null)
                {
                    Debug.Log(www.text);
                    if (System.IO.File.Exists(filePath))
                    {
                        System.IO.File.Delete(filePath);
                    }
                    System.IO.File.WriteAllText(filePath,www.text);
                    TableManager.LoadLookupTable(NJson.Decode<LD.LookUpTable>(www.text));
                   
                    PlayerPrefs.SetInt("AddTable_" + Singleton<GameManager>.instance.NetdataManager.GetDataVersion().ToString(), 1);
                    StartCoroutine(BpTalbeLoad());
                }
                else
                {
                    // After an error only a popup is shown; BpTalbeLoad and TableLoadRealEnd are
                    // not started from here.
                    Debug.LogError("AddTalbeLoad Error = " + www.error);
					
					// A message for the "__expired_session" code is tried first; the generic
					// network popup appears only when that returns false.
					bool _isCode = Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__expired_session");
						if(!_isCode)
						{
							Singleton<GameManager>.instance.PopupManager.ShowMessageByBaseNetworkError("Unable to connect to servers.\nPlease check your network status\nand try again.", "Connection failure");
						}
                }
            }
        }
    }
    /// <summary>
    /// Uses the same cache-or-download pattern as AddTalbeLoad, for the bp table, with its own
    /// preference key and file; success calls TableLoadRealEnd.
    /// </summary>
    IEnumerator BpTalbeLoad()
    {
        string filePath = Application.persistentDataPath + "/Tables/BpTable.dsf";
        //테이블을 로딩한다.
        float fStartTime = Time.realtimeSinceStartup;

        if (PlayerPrefs.GetInt("BpTable_"+Singleton<GameManager>.instance.NetdataManager.GetDataVersion().ToString(),0)==1 && System.IO.File.Exists(filePath))
        {
            string ReadText = System.IO.File.ReadAllText(filePath);
            TableManager.LoadBpTable(ReadText);
            TableLoadRealEnd();
        }
        else
        {
            using (WWW www = new WWW("http://"+ NetworkMessenger.CDNAddress+":"+ NetworkMessenger.CDNPort+NetworkMessenger.CDNRoot+"/PriviTia/LastDragon/" + NetworkMessenger.CDNServType +  "/Server/bpRef." + Singleton<GameManager>.instance.NetdataManager.GetDataVersion() + ".dat"))
            {
                yield return www;
                while (!www.isDone)
                    yield return www;

                if (www.error == null)
                {
                    Debug.Log(www.text);
                    if (System.IO.File.Exists(filePath))
                    {
                        System.IO.File.Delete(filePath);
                    }
                    System.IO.File.WriteAllText(filePath, www.text);
                    TableManager.LoadBpTable(www.text);
                    PlayerPrefs.SetInt("BpTable_" + Singleton<GameManager>.instance.NetdataManager.GetDataVersion().ToString(), 1);
                    TableLoadRealEnd();
                }
                else
                {
                    Debug.LogError("BPTable Load Error = " + www.error);
					
					bool _isCode = Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__expired_session");
						if(!_isCode)
						{
							Singleton<GameManager>.instance.PopupManager.ShowMessageByBaseNetworkError("Unable to connect to servers.\nPlease check your network status\nand try again.", "Connection failure");
						}
                }
            }
        }          
        // Logs the elapsed real time whether the table came from disk, the network or ended in an
        // error.
        Debug.Log("BPTable Load Time : " + (Time.realtimeSinceStartup - fStartTime));
    }
    /// <summary>
    /// Ends the table chain. With bundle loading on, it starts a two-segment bundle download and
    /// shows the bundle description pages. Otherwise it loads the level at once.
    /// </summary>
    void TableLoadRealEnd()
    {
        //테이블이 모두 로딩되면...
        if (Singleton<GameManager>.instance.bBundleLoad == true)
        {
            PlayBundleBGM();

            // Two slider segments: segment 0 is the bundle download and verification, segment 1 is
            // the intro movie download.
            TotalLoadCount = 2;
            CurLoadCount = 0;
            CurLoadType = LoadType.TYPE_BUNDLE_DOWN_LOAD;

            Singleton<BundleManager>.instance.kCallback_ErrorNotification = Singleton<GameManager>.instance.OnBundleError;
            Singleton<BundleManager>.instance.SetBundlePath("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + "/PriviTia/LastDragon/" + NetworkMessenger.CDNServType + "/Bundle/" + BundleDefinition.ConvRuntimePlatformToBuildTarget(Application.platform));
            // The collection package is processed first; its completion delegate then loads and
            // verifies the bundle content, which ends in OnEvent_VerificationWasFinished.
            Singleton<BundleManager>.instance.ProcessCollectionPackage(BundleDefinition.strBundleContentName, OnBundleDownLoadProgress,
                delegate { Singleton<BundleManager>.instance.LoadBundleContent(BundleDefinition.strBundleContentName, true, OnEvent_VerificationWasFinished, OnBundleDownLoadProgress); });

            // Cross-fades over half a second from the default background to the bundle loading
            // background.
            DefaultBG.SetActive(true);
            TweenAlpha.Begin(DefaultBG, 0.5f, 0.0f).from = 1.0f;
            SceneLoadingBG.SetActive(true);
            TweenAlpha.Begin(SceneLoadingBG, 0.5f, 1.0f).from = 0.0f;
            SceneGroupRoot.SetActive(false);
            MarkObj.SetActive(false);
            BundleLoadingGroup.SetActive(true);

            BundleDescDataList.Clear();
            BundleDescDataList.AddRange(TableManager.GetLoadings());

            TipLabel.text = string.Empty;

            CurIndex = 0;
            // Shows the first description page; this assumes GetLoadings returned at least one
            // entry.
            SceneLoadingBG.GetComponent<UITexture>().mainTexture = GetBundleTexture(BundleDescDataList[CurIndex].Image);
            MakeTextLsit(TextInterpretor.LDStringParser.Format(BundleDescDataList[CurIndex].Context), Color.white, Color.white, 3);
            LoadingSlider.value = 0f;
            PercentLabel.text = "0%";
        }
        else
        {
            bLevelLoad = true;
            Singleton<GameManager>.instance.SceneManager.LoadLevel(NextLevel);
        }

    }
    #endregion

    #region - Bundle functions
    /// <summary>
    /// Loads each texture from the bundle loading resources on first request and reuses the cached
    /// one after that; a failed load is cached as null.
    /// </summary>
    private Texture GetBundleTexture(string TextureName)
    {
        if (BundleLoadingBGList.ContainsKey(TextureName))
        {
            return BundleLoadingBGList[TextureName];
        }
        else
        {
            BundleLoadingBGList.Add(TextureName, Resources.Load("LoadingTexture/BundleLoading/" + TextureName) as Texture);
            return BundleLoadingBGList[TextureName];
        }
    }

    /// <summary>
    /// Bundle verification finished: the slider goes to the end of the current segment, the count
    /// moves on and the movie download starts. With the counts at 0 of 2 it shows (0 + 1) / 2 =
    /// 50%, then CurLoadCount becomes 1.
    /// </summary>
    public void OnEvent_VerificationWasFinished()
    {
        Debug.Log("OnEvent_VerificationWasFinished - OnFinished Verification..");

        float fProgress = 1.0f;
        if (TotalLoadCount > 0)
        {
            fProgress = (CurLoadCount + fProgress) / TotalLoadCount;
        }
        LoadingSlider.value = fProgress;
        PercentLabel.text = string.Format("{0:0}%", fProgress * 100.0f);

        ++CurLoadCount;

        Singleton<MovieManager>.instance.DownloadStreamAssetAsync("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + "/PriviTia/LastDragon/Dependencys/Movies/IntroMovie.mp4", MovieDownLoadEnd, MovieDownLoadProgress);
    }

    /// <summary>
    /// Maps the download's total progress into the current segment: with CurLoadCount 0 and 2
    /// segments, 0.5 total shows (0.5 + 0) / 2 = 25%.
    /// </summary>
    public void OnBundleDownLoadProgress(string strBundleName, float fEachProgress, float fTotalProgress)
    {
        float fProgress = fTotalProgress;

        if (TotalLoadCount > 0)
        {
            fProgress = (fProgress + CurLoadCount) / TotalLoadCount;
        }
        LoadingSlider.value = fProgress;
        PercentLabel.text = string.Format("{0:0}%", (fProgress * 100.0f));
    }

    /// <summary>
    /// Uses TotalLoadCount, not CurLoadCount, in the offset; the result is the raw value only when
    /// TotalLoadCount is 0.
    /// </summary>
    private void BundleLoadProgress(string strLoadingBundle, float fLoadingProgress, float fTotalLoadingProgress)
    {
        float fProgress = fTotalLoadingProgress;

        if (TotalLoadCount > 0)
        {
            fProgress = (TotalLoadCount + fProgress) / TotalLoadCount;
        }
        LoadingSlider.value = fProgress;
        PercentLabel.text = string.Format("{0:0}%", (fProgress * 100.0f));
    }

    /// <summary>
    /// Clearing CurLoadType to TYPE_NONE lets Update's timed path request the level.
    /// </summary>
    private void BundleLoadEnd()
    {
        float fProgress = 1.0f;
        if (TotalLoadCount > 0)
        {
            fProgress = (TotalLoadCount + fProgress) / TotalLoadCount;
        }
        LoadingSlider.value = fProgress;
        PercentLabel.text = string.Format("{0:0}%", (fProgress * 100.0f));
        CurLoadType = LoadType.TYPE_NONE;
    }

    /// <summary>
    /// Fills the movie segment: with CurLoadCount 1 of 2, movie progress 0.4 shows (1 + 0.4) / 2 =
    /// 70%.
    /// </summary>
    private void MovieDownLoadProgress(string strContentName, float fProgress)
    {
        if (TotalLoadCount > 0)
        {
            fProgress = (CurLoadCount + fProgress) / TotalLoadCount;
        }
        LoadingSlider.value = fProgress;
        PercentLabel.text = string.Format("{0:0}%", (fProgress * 100.0f));
    }
    /// <summary>
    /// Fills the slider to the end of the movie segment (2 / 2 = 100% with the usual counts) and
    /// sets TYPE_NONE so Update can load the level.
    /// </summary>
    private void MovieDownLoadEnd(MovieManager.ContentPackage kLoadedContens)
    {
        float fProgress = 1.0f;
        if (TotalLoadCount > 0)
        {
            fProgress = (CurLoadCount + fProgress) / TotalLoadCount;
        }
        LoadingSlider.value = fProgress;
        PercentLabel.text = string.Format("{0:0}%", (fProgress * 100.0f));
        CurLoadType = LoadType.TYPE_NONE;
    }

    /// <summary>
    /// Only the percent text is clamped to 100%; the slider gets the raw value.
    /// </summary>
    private void BundleLoadSceneProgress(float fProgress)
    {
        LoadingSlider.value = fProgress;
        PercentLabel.text = string.Format("{0:0}%", Mathf.Min(1.0f, fProgress) * 100.0f);
    }

    private void BundleLoadSceneEnd()
    {
        SceneLoadEnd();
    }
    #endregion

    /// <summary>
    /// Marks the load finished, which stops Update, then runs the end action if one was given.
    /// </summary>
    public void SceneLoadEnd()
    {
        bLoadEnd = true;

        if (EndAction != null)
        {
            EndAction();
        }
    }

    /// <summary>
    /// Clears bLoadEnd and sets StartTime half a second ahead, so Update waits that long before
    /// acting.
    /// </summary>
    private void LoadingStart()
    {
        bLoadStart = true;
        bLoadEnd = false;

        StartTime = Time.time + 0.5f;

        LoadingSlider.value = 0f;
        PercentLabel.text = "0%";
    }

    #region - Bundle Desc UI 관련
    /// <summary>
    /// Rebuilds the description as one label per non-empty line, each fading in over 0.7 s one
    /// after another. For three lines and FirstDealy 3 the delays are 3, 3.7 and 4.4 s. The text
    /// back fades to 0.58 over 3 + 2.1 = 5.1 s.
    /// </summary>
    private void MakeTextLsit(string NewText, Color colorTop, Color colorBottom, float FirstDealy = 0)
    {

        // Marks the fade-in as running so the next tap finishes it instead of turning the page.
        bDirection = true;

        NGUITools.RemoveAllChild(TextGrid.gameObject);
        string[] TextArray = NewText.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < TextArray.Length; i++)
        {
            GameObject LabelObj = NGUITools.AddChild(TextGrid.gameObject, TextLabelObj);
            LabelObj.GetComponent<UILabel>().text = TextArray[i];
            LabelObj.GetComponent<UILabel>().gradientTop = colorTop;
            LabelObj.GetComponent<UILabel>().gradientBottom = colorBottom;
            LabelObj.GetComponent<UILabel>().alpha = 0f;

            TweenAlpha TA = TweenAlpha.Begin(LabelObj, 0.7f, 1f);
            TA.from = 0f;
            TA.delay = FirstDealy + i * 0.7f;
        }

        TweenAlpha BackTA = TweenAlpha.Begin(BundleTextBack, (FirstDealy + 0.7f * TextArray.Length), 0.58f);
        BackTA.from = 0f;

        TextGrid.repositionNow = true;
    }

    private bool bDirection = false;
    /// <summary>
    /// Finishes any running fades at once by removing their tweens and setting the final alpha.
    /// Returns true only if nothing was still fading, so the first tap skips the fade and a later
    /// tap turns the page.
    /// </summary>
    private bool DirectionEnd()
    {
        bDirection = false;

        bool bTextSkip = true;

        for (int i = 0; i < TextGrid.transform.childCount; i++)
        {
            Transform ChildObj = TextGrid.transform.GetChild(i);

            if (ChildObj.GetComponent<TweenAlpha>() != null && ChildObj.GetComponent<TweenAlpha>().enabled == true)
            {
                bTextSkip = false;
                Destroy(ChildObj.GetComponent<TweenAlpha>());

                if (ChildObj.GetComponent<UILabel>() != null)
                {
                    ChildObj.GetComponent<UILabel>().alpha = 1f;
                }
            }
        }

        if (BundleTextBack.GetComponent<TweenAlpha>() != null && BundleTextBack.GetComponent<TweenAlpha>().enabled == true)
        {
            bTextSkip = false;
            Destroy(BundleTextBack.GetComponent<TweenAlpha>());
            BundleTextBack.GetComponent<UITexture>().alpha = 0.58f;
        }

        return bTextSkip;
    }

    /// <summary>
    /// Tapping the background acts like Next, but only while the bundle description group is
    /// visible.
    /// </summary>
    public void SelectBack()
    {
        if (BundleLoadingGroup.activeSelf == false)
        {
            return;
        }
        if (bDirection)
        {
            if (DirectionEnd())
            {
                SelectNextButton();
            }
        }
        else
        {
            SelectNextButton();
        }
    }

    public void SelectPrevButton()
    {
        if (bDirection)
        {
            if (DirectionEnd())
            {
                PrevAction();
            }
        }
        else
        {
            PrevAction();
        }
    }

    /// <summary>
    /// Steps back with wrap-around, from 0 to the last page. It fades the background out over 0.25
    /// s, and a one-shot handler swaps the texture and fades it back in. The text is rebuilt at
    /// once with a one-second delay.
    /// </summary>
    private void PrevAction()
    {
        CurIndex--;
        if (CurIndex < 0)
        {
            CurIndex = BundleDescDataList.Count - 1;
        }

        TweenAlpha TA = TweenAlpha.Begin(SceneLoadingBG, 0.25f, 0f);
        TA.onFinished.Clear();
        TA.from = 1f;

        EventDelegate EventAction = new EventDelegate(delegate ()
        {
            TA.onFinished.Clear();

            SceneLoadingBG.GetComponent<UITexture>().mainTexture = GetBundleTexture(BundleDescDataList[CurIndex].Image);
            TweenAlpha.Begin(SceneLoadingBG, 0.25f, 1f).from = 0f;
        });

        EventAction.oneShot = true;
        TA.onFinished.Add(EventAction);

        MakeTextLsit(TextInterpretor.LDStringParser.Format(BundleDescDataList[CurIndex].Context), Color.white, Color.white, 1f);
    }

    public void SelectNextButton()
    {
        if (bDirection)
        {
            if (DirectionEnd())
            {
                NextAction();
            }
        }
        else
        {
            NextAction();
        }
    }

    /// <summary>
    /// Mirror of PrevAction: steps forward and wraps past the last page back to 0.
    /// </summary>
    private void NextAction()
    {
        CurIndex++;
        if (CurIndex > BundleDescDataList.Count - 1)
        {
            CurIndex = 0;
        }

        TweenAlpha TA = TweenAlpha.Begin(SceneLoadingBG, 0.25f, 0f);
        TA.onFinished.Clear();
        TA.from = 1f;

        EventDelegate EventAction = new EventDelegate(delegate ()
        {
            TA.onFinished.Clear();
            SceneLoadingBG.GetComponent<UITexture>().mainTexture = GetBundleTexture(BundleDescDataList[CurIndex].Image);
            TweenAlpha.Begin(SceneLoadingBG, 0.25f, 1f).from = 0f;
        });

        EventAction.oneShot = true;
        TA.onFinished.Add(EventAction);

        MakeTextLsit(TextInterpretor.LDStringParser.Format(BundleDescDataList[CurIndex].Context), Color.white, Color.white, 1f);
    }
    #endregion


    /// <summary>
    /// Before StartTime and after the end, nothing happens. While external work runs, it only
    /// waits. Otherwise it runs a timer that requests the level once LoadingTime has passed. After
    /// that request, it can follow a scene operation in the upper half of the slider.
    /// </summary>
    private void Update()
    {
        if (bLoadEnd || bLoadStart == false)
        {
            return;
        }


        if (Time.time < StartTime)
        {
            return;
        }

        if (bLevelLoad == false)
        {
            if (CurLoadType == LoadType.TYPE_TABLE_LOAD || CurLoadType == LoadType.TYPE_BUNDLE_LOAD || CurLoadType == LoadType.TYPE_BUNDLE_DOWN_LOAD)
            {
                // Loading은 외부에서 처리한다.
            }
            else
            {
                // Timed path: once more than LoadingTime has passed since StartTime, the level is
                // requested exactly once.
                if ((Time.time - StartTime) > LoadingTime)
                {
                    bLevelLoad = true;

                    Singleton<GameManager>.instance.SceneManager.LoadLevel(NextLevel);
                }
                else
                {
                    if (Singleton<GameManager>.instance.bBundleLoad == false)
                    {
                        // Shows fake progress starting at half the slider: elapsed 0 s gives (1 +
                        // 0) / 1 / 2 = 50% and 0.5 s gives 75%, capped at 100%.
                        LoadingSlider.value = Mathf.Min(1f, (1f + (Time.time - StartTime)) / LoadingTime / 2f);
                        PercentLabel.text = string.Format("{0:0}%", Mathf.Min(1f, (1f + (Time.time - StartTime)) / LoadingTime / 2f) * 100f);
                    }
                }
            }
        }
        else if (LoadingOperation != null)
        {
            if (LoadingOperation.isDone)
            {
                if (LoadingState == null)
                {
                    LoadingState = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase();
                }

                // Maps the operation's progress into the upper half: progress 0.5 shows (1 + 0.5)
                // / 2 = 75%.
                LoadingSlider.value = (1f + LoadingOperation.progress) / 2f;
                PercentLabel.text = string.Format("{0:0}%", Mathf.Min(1f, (1f + LoadingOperation.progress) / 2f) * 100f);

                SceneLoadEnd();
            }
            else
            {
                LoadingSlider.value = (1f + LoadingOperation.progress) / 2f;
                PercentLabel.text = string.Format("{0:0}%", Mathf.Min(1f, (1f + LoadingOperation.progress) / 2f) * 100f);
            }
        }
    }
    #endregion

    #endregion
}
