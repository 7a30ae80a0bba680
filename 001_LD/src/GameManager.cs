/*
 * Holds one persistent instance of every game subsystem and drives their life cycle. Initialize
 * builds the managers in a fixed order, keeps the object alive across scene loads, and sets frame
 * rate, sleep and log options. Start registers the attribution callback and begins a one-second
 * tick into EventManager. Update forwards each frame to the network manager and the time
 * modulator. Other code reaches the subsystems through the read-only properties. DestroyObjects,
 * run from OnApplicationQuit, clears and nulls the subsystems and unloads bundles and tables.
 */
using Welmeza;
using Welmeza.PlayGameService;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
    public MARKET_TYPE CurMarketType = MARKET_TYPE.PlayStore;

    private AppStateManager appStateManager;

    private UIManager uiManager;
    private UIDirectionManager uiDirectionManager;
    private SceneManager sceneManager;
    private PopupManager popupManager;
    private LDNetworkManager networkManager;
    private ChatManager chatManager;
    private LDRepository ldRepository;
    private NetDataManager netDataManager;
    private GameDataManager gamedataManager;
    private OptionManager optionManager;
    private QuestManager questManager;
    private MailManager mailManager;
    private AchievementManager achievementManager;
    private TutorialManager tutorialManager;
    private PluginManager pluginManager;
    private EventManager eventManager;
    private LDPoolManager ldPoolManager;
    private ApplicationManager applicationManager;

    private TimeModulator kTimeModulator;
    private InductionPaymentManager kInductionPaymentManager;

    /// <summary>
    /// Applied through SetRenderFramerate during Initialize. Changing it later has no effect until
    /// SetRenderFramerate is called again.
    /// </summary>
    public int iFixedFrameRate = 30;
    public SDK_PLATFORM_TYPE CurPlatformType;
    public SERVER_TYPE CurServerType;
    public LANGUAGE_TYPE CurLanguageType;
    public bool bGlobalLanguage;
    public bool IsInAppInitSucceed;
    public bool bBundleLoad;
    public bool bPassGoogleLogo;
    [HideInInspector]
    public static bool bTryLogout = false;

    public bool bPassUrgentNotice;

    public static bool bGameCenterLoginTry;
    /// <summary>
    /// Bit flags, so several conditions can be combined in CurrentGameCondition. Each value is a
    /// distinct power of two.
    /// </summary>
    public enum GameCondition
    {
        CONDITION_SHOW_LOG = 1 << 0,
        CONDITION_SHOW_CHARACTER_STAT = 1 << 1,
        CONDITION_AUTO_CLEAR_LINK = 1 << 2,
    }
    public GameCondition CurrentGameCondition;

    public static bool bLive;

    /// <summary>
    /// Set once in Initialize to an integer from 0 to 99, because the int overload of Random.Range
    /// excludes its upper bound.
    /// </summary>
    public static int RandomValue = 0;
	
	
    public AppStateManager AppStateManager { get { return appStateManager; } }

    public UIManager UIManager { get { return uiManager; } }

    public UIDirectionManager UIDirectionManager { get { return uiDirectionManager; } }

    public SceneManager SceneManager { get { return sceneManager; } }

    public PopupManager PopupManager { get { return popupManager; } }

    public LDNetworkManager NetworkManager { get { return networkManager; } }

    public ChatManager ChatManager { get { return chatManager; } }

    public LDRepository LDRepository { get { return ldRepository; } }

    public NetDataManager NetdataManager { get { return netDataManager; } }

    public GameDataManager GamedataManager { get { return gamedataManager; } }

    public OptionManager OptionManager { get { return optionManager; } }

    public QuestManager QuestManager { get { return questManager; } }

    public MailManager MailManager { get { return mailManager; } }

    public AchievementManager AchievementManager { get { return achievementManager; } }

    public TutorialManager TutorialManager { get { return tutorialManager; } }

    public PluginManager PluginManager { get { return pluginManager; } }

    public EventManager EventManager { get { return eventManager; } }

    public LDPoolManager LDPoolManager { get { return ldPoolManager; } }

    public ApplicationManager ApplicationManager { get { return applicationManager; } }

    public TimeModulator timeModulator { get { return kTimeModulator; } }

    public InductionPaymentManager inductionPaymentManager { get { return kInductionPaymentManager; } }

    /// <summary>
    /// True only when every bit of the argument is set. Example: CurrentGameCondition 5 (SHOW_LOG |
    /// AUTO_CLEAR_LINK) checked against SHOW_CHARACTER_STAT (2) gives 5 &amp; 2 = 0, so the result
    /// is false. Passing a combined mask requires all of its flags.
    /// </summary>
    public bool CheckCondition(GameCondition CheckCondition)
    {
        return (this.CurrentGameCondition & CheckCondition) == CheckCondition;
    }

    /// <summary>
    /// Handles string events raised through the native delegate registered in Initialize. Keys not
    /// listed below are only logged.
    /// </summary>
    public void OnCallback_PipeEvent(string strEventKey)
    {
        Debug.LogWarning("OnCallback_PipeEvent::strEventKey: " + strEventKey);

        if (strEventKey == "OnWithdraw" || strEventKey == "Withdraw")
        {
            // Withdrawal is server-first. The stored login flag is cleared, sign-out runs and the
            // restart scene loads only inside the response callback, after the player confirms the
            // message.
            LD.EFUserWithDraw.Req req = new LD.EFUserWithDraw.Req();
            req.SetCallBack((string obj) =>
            {
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Game_Drop_Out_Ok", () =>
                {
                    PlayerPrefs.SetInt("GooglePGSLogin", 0);

                    DradevoPlayGameService.SignOut((t1, t2) => { });

                    Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
                }, true);
            });
            Singleton<GameManager>.instance.NetworkManager.Send(global::NetworkManager.HTTPServerType.ServerType_Game, req, false);
        }
        else if (strEventKey == "OnChangedEmailPassword")
        {
            Util.DradevoLogout(true);
        }
        else if (strEventKey == "SIGN_OUT")
        {
            // Only logs; no sign-out handling runs for this key.
            Debug.Log("=================> KB LOG ##001");
            Debug.Log("=================> KB LOG ##002");
        }
        else if (strEventKey == "OnClosedMain")
        {
        }
    }

    /// <summary>
    /// Order matters here. The log switch is set before any manager is created. The network manager
    /// is initialized before the repository and data managers. The time modulator is reset before
    /// its projectile layer is added.
    /// </summary>
    public override void Initialize()
    {
        bLive = true;
        bTryLogout = false;

        bNeverCreate = true;

        GameManager.SetRenderFramerate(iFixedFrameRate);

        // -1 is Unity's SleepTimeout.NeverSleep, so the screen stays on while the game runs.
        Screen.sleepTimeout = -1;
        CurLanguageType = Util.GetLanguage();

        // Badges are cleared and native events are routed to OnCallback_PipeEvent only for this
        // platform type.
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
        {
            Util.RemoveAllBadge();
            DradevoManager.Instance.onHandleNativeEvent = new DradevoManager.DelegateNativeEvents(OnCallback_PipeEvent);
        }

        // Keeps this object and its components alive across scene loads, so the subsystems created
        // below persist for the whole session.
        DontDestroyOnLoad(gameObject);
        appStateManager = new AppStateManager();

        GameManager.RandomValue = UnityEngine.Random.Range(0, 100);

        uiManager = GetComponent<UIManager>();

        // Reuses an existing UIDirectionManager component, so running this again never adds a
        // second one.
        if (gameObject.GetComponent<UIDirectionManager>() == null)
        {
            uiDirectionManager = gameObject.AddComponent<UIDirectionManager>();
        }
        else
        {
            uiDirectionManager = gameObject.GetComponent<UIDirectionManager>();
        }

        // Applies the SHOW_LOG flag before any manager is created and starts logging.
        UnityLogUtil.Debug.IsPrintLog = CheckCondition(GameCondition.CONDITION_SHOW_LOG);

        sceneManager = new SceneManager();
        popupManager = new PopupManager();
        networkManager = new LDNetworkManager();
        networkManager.Init();

        ldRepository = new LDRepository();
        ldRepository.Init();
        netDataManager = new NetDataManager();
        netDataManager.Init();

        chatManager = new ChatManager();
        chatManager.Init();

        gamedataManager = new GameDataManager();
        gamedataManager.Init();
        optionManager = new OptionManager();
        optionManager.LoadEnvironmentSetting();

        questManager = new QuestManager();
        mailManager = new MailManager();
        achievementManager = new AchievementManager();
        tutorialManager = new TutorialManager();
        pluginManager = new PluginManager();
        eventManager = new EventManager();
        ldPoolManager = new LDPoolManager();
        applicationManager = new ApplicationManager();
        kTimeModulator = new TimeModulator();
        kTimeModulator.Reset();

        kInductionPaymentManager = new InductionPaymentManager();

        // The scale layer is created only after the modulator has been reset.
        kTimeModulator.CreateScaleLayer("InGame_Projectile", 1.0f, 0f, true);

        // Starts false on every Initialize; DestroyObjects sets it false again.
        IsInAppInitSucceed = false;
    }

    void Start()
    {
        // The registered callback only writes the attribution data it receives to the log.
        Kochava.AttributionCallback attributionCallback = new Kochava.AttributionCallback(AttributionCallback);
        Kochava.SetAttributionCallback(attributionCallback);

        Kochava.FireEvent("Lunch", string.Empty);

        ValuePotionManager.Initialize();
        // Started by name so the coroutine can restart itself by the same name.
        StartCoroutine("UpdatePerSecond");
    }

    public static void SetRenderFramerate( int iSetFramerate )
    {
        Application.targetFrameRate = iSetFramerate;
    }

    /// <summary>
    /// Waits one second, ticks EventManager, then starts a fresh copy of itself. This gives a
    /// repeating one-second tick for as long as the component runs coroutines.
    /// </summary>
    IEnumerator UpdatePerSecond()
    {
        yield return new WaitForSeconds(1.0f);
        eventManager.UpdatePerSecond();
        StartCoroutine("UpdatePerSecond");
    }

    public void OnBundleError(string strError)
    {
        Util.AddCrashLog("OnBundleError : " + strError);
        // The raw error text is written to the crash log first. An error text containing "Not
        // enough empty space" shows the "Error_Storage" message; any other text shows
        // "Error_Bundle_Load".
        Singleton<GameManager>.instance.popupManager.ShowMessageByCode(strError.Contains("Not enough empty space") ? "Error_Storage" : "Error_Bundle_Load", null, null, null, true);
    }

    void Update()
    {
        // These null checks cover frames after DestroyObjects has released the managers.
        if (networkManager != null)
            networkManager.Update();

        if (kTimeModulator != null)
            kTimeModulator.Update();
    }

    /// <summary>
    /// Reloads the language and empties the resource, repository and table caches. Unlike
    /// DestroyObjects, it keeps every manager instance.
    /// </summary>
    public void Reset()
    {
        CurLanguageType = Util.GetLanguage();
        LDResourceManager.Clear();
        ldRepository.Clear();
        TableManager.Clear();
    }

    public override void OnApplicationQuit()
    {
        // Cleared before teardown, so code reading bLive sees the game as stopping while the
        // managers are released.
        bLive = false;
        DestroyObjects();
        base.OnApplicationQuit();
    }

    public void OnApplicationPause(bool bPause)
    {
        // Only going to the background clears the socket; resuming does nothing here.
        if (bPause)
        {
            if (networkManager != null && networkManager.networkMessenger != null)
                networkManager.networkMessenger.SocketClear();
        }
    }

    /// <summary>
    /// Managers that hold state are cleared before being nulled; the others are only dropped.
    /// Bundles are unloaded only when the BundleManager singleton reports references, and tables
    /// are cleared last.
    /// </summary>
    public virtual void DestroyObjects()
    {
        gamedataManager.Clear();
        gamedataManager = null;

        netDataManager.Clear();
        netDataManager = null;

        networkManager.Clear();
        networkManager = null;

        chatManager.Clear();
        chatManager = null;

        ldRepository.Clear();
        ldRepository = null;

        appStateManager = null;

        uiManager = null;
        uiDirectionManager = null;

        kTimeModulator.Clear();
        kTimeModulator = null;

        sceneManager = null;
        optionManager = null;
        questManager.Clear();
        questManager = null;
        mailManager = null;
        achievementManager = null;
        tutorialManager = null;
        pluginManager = null;
        eventManager = null;
        ldPoolManager.ClearPool();
        ldPoolManager = null;
        applicationManager = null;

        kInductionPaymentManager = null;

        LDResourceManager.Clear();
        if (Singleton<BundleManager>.HasReferences())
        {
            Singleton<BundleManager>.instance.UnloadBundles(true, true);
        }

        TableManager.Clear();
        IsInAppInitSucceed = false;
    }

    private static void AttributionCallback (string data)
    {
        Debug.Log ("Attribution Data " + data);
    }
}
