/*
 * Bridges the game to an Android-side SDK through one cached AndroidJavaClass, sending numeric
 * event codes as strings and getting replies through SDKCallU3D and ThreadGetState. Most ad,
 * reward and purchase flows go in two steps. First a synchronous U3dCallSDKReturnString query
 * checks availability and stores a callback. Then U3dCallSDK shows the content, and the SDK later
 * sends back "code|payload", where the matching switch case runs that callback or hides the mask.
 * A static countdown gates interstitial-style ads. Update drives it and flips timeDone, and the
 * banner timer and several ad methods check timeDone first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;


/// <summary>
/// Event codes shared by both directions: each is sent as funcName to the Java side, and SDKCallU3D
/// switches on the same strings when the SDK echoes a code back.
/// </summary>
class ADsID
{
    public static readonly string kefu = "100";
    public static readonly string initAndroid = "800";
    public static readonly string InformationBoard = "132";  //信息板事件
    /// <summary>
    /// Unlike its neighbours, this value is text rather than a numeric code.
    /// </summary>
    public static readonly string DontOpen = "暂不开放";
    public static readonly string QuitGame = "111";
    public static readonly string OpenBannerTop = "104";
    public static readonly string OpenBannerBottom = "126";
    public static readonly string OpenOriginateBannerTop = "128";
    public static readonly string OpenOriginateBannerBottom = "129";
    public static readonly string CloseBanner = "112";
    public static readonly string GetSth = "101";
    public static readonly string Pause = "105";
    public static readonly string InsertAD_01 = "106";
    public static readonly string Win = "114";
    public static readonly string Loading = "113";
    public static readonly string EditTeam = "118";
    public static readonly string RewardPanel = "119";
    /// <summary>
    /// Codes 50 to 56 are the rewarded-video slots; each has a matching stored Action that
    /// SDKCallU3D runs when the same code comes back.
    /// </summary>
    public static readonly string RewardPanelVideo = "50";
    public static readonly string Resurgence = "51";
    public static readonly string Clothing = "52";
    public static readonly string Weapon = "53";
    public static readonly string Endless = "54";
    public static readonly string USA = "55";
    public static readonly string TX = "56";


    /// <summary>
    /// Purchase codes; SDKCallU3D cases "1" to "4" handle their replies.
    /// </summary>
    public static readonly string Gem_300 = "1";
    public static readonly string Gem_500 = "2";
    public static readonly string Gem_1000 = "3";
    public static readonly string Gem_3000 = "4";


}
/// <summary>
/// A single SDK instance is reached through Instance, inherited from
/// SingleData&lt;UnityCallSDK&gt;, and the static helpers also write to it.
/// </summary>
public class UnityCallSDK : SingleData<UnityCallSDK>
{
    [HideInInspector]
    public bool isLoading;

    /// <summary>
    /// Readonly and initialised true, so every ad method below passes its isADsOpen guard and
    /// QuitGame goes through the SDK.
    /// </summary>
    [HideInInspector]
    public readonly bool isADsOpen = true;

    public bool isOnceAdsEight = true;

    public int mapId;
    public int levelId;

    /// <summary>
    /// Seconds left before interstitial-style ads are allowed; Update counts it down and then sets
    /// timeDone, which Loading, Paush, OpenMap, OpenLevel, GameSucces, InformationBoard and the
    /// banner timer all check.
    /// </summary>
    public static float timer;
    public static bool timeDone;

    private bool opened = false;   //开启广告

    /// <summary>
    /// Banner refresh period read from the banner reply's timeInterval field; copied into
    /// updateInterval by Banner.
    /// </summary>
    private float updateTime;  //开启广告   60秒
    /// <summary>
    /// Alternative period read from the reply's act field; used only after an SDK "150" message.
    /// </summary>
    private float closedUpdateTime;  //关闭广告   60秒
    public float hitNumber;

    /// <summary>
    /// Stored by Loading and run by the "113" reply, by LoadSuccessed, or straight away when no
    /// loading ad is shown.
    /// </summary>
    private Action LoadingSuccess;  //加载按钮回调

    public bool isStart = false;

    /// <summary>
    /// 用于当前SDK场景
    /// </summary>
    public int currentSceneIndex;

    /// <summary>
    /// 当前loading 操作状态
    /// </summary>
    [HideInInspector]
    public bool loadingDoing = false;

    /// <summary>
    /// Created lazily by whichever static call runs first, then reused by all calls to the Java
    /// side.
    /// </summary>
    private static AndroidJavaClass U3dPlugin = null;
    private const string SDK_JAVA_CLASS = "com.obritra.sdk.U3dPlugin";

    public string stageId;           //管卡的ID

    public string selectingDifficulty; //选择的当前模式

    private static Dictionary<string, int> cf;

    /// <summary>
    /// One pending callback per query id; registering the same id again replaces the earlier
    /// callback, and ThreadGetState removes each entry after running it once.
    /// </summary>
    static Dictionary<string, GetStateFunc> listEvent = new Dictionary<string, GetStateFunc>();

    public delegate void GetStateFunc(Data _message);

    public void Init()
    {
        Debug.Log("初始化完成");
    }

    static void test()
    {
        Debug.Log(" 测试");
    }

    private Data dataMessage;

    public int soundState = -1;
    public int musicState = -1;

    private bool isTwo = false;
    public float fiftyTime = 0f;

    GameObject tempMissionl;
    public bool isPaush = false;


    public int num = 0;
    public bool isStartTime = false;

    public int eightNumber = 0;
    public bool isStartTimeEight = false;

    private Thread threadEight;

    /// <summary>
    /// Sends a code with up to two arguments to the Java static method U3dCallIOS. Exceptions are
    /// logged and swallowed, so the caller never sees a failure.
    /// </summary>
    public static void U3dCallSDK(string funcName, params object[] obj)
    {
        // Marks that a loading request is under way before anything else can fail.
        if (funcName == ADsID.Loading)
        {
            Instance.loadingDoing = true;
        }
        Debug.Log(funcName + "         检查");
        try
        {
            string strBuilder = string.Empty;

            // Comma-joined arguments are built only for the log line below.
            if (obj != null && obj.Length > 0)
            {
                for (int i = 0; i < obj.Length; i++)
                {
                    strBuilder += obj[i].ToString() + ",";
                }
            }

            Debug.Log(funcName + ":" + strBuilder);

            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }

            if (U3dPlugin == null)
            {
                Debug.Log("not find java class" + SDK_JAVA_CLASS);
                return;
            }

            // Java always receives exactly three strings. With no arguments both are "strNull";
            // with one only strArg1 is set; with three or more both stay "strNull", because only
            // lengths 1 and 2 are copied.
            string strArg1 = "strNull";
            string strArg2 = "strNull";
            if (obj != null && obj.Length == 1)
            {
                strArg1 = obj[0].ToString();
            }
            else if (obj != null && obj.Length == 2)
            {
                strArg1 = obj[0].ToString();
                strArg2 = obj[1].ToString();
            }
            U3dPlugin.CallStatic("U3dCallIOS", funcName, strArg1, strArg2); //注意函数名和参数类型要与Java代码一致	
        }
        catch (Exception e)
        {
            Debug.Log("not find func" + e);
        }
    }

    /// <summary>
    /// U3D调用sdk的函数1.返回值为void
    /// </summary>
    /// <param name="funcName">函数名</param>
    public static void U3dCallSDKGameProgress(string funcName, string arg1, string arg2, string arg3, string arg4 )
    {
        // Sends a progress event to Java getGameProgress with five strings. Nulls are replaced
        // with empty strings first, so kaipingNum(null, null, null, null) sends four empty
        // strings.
        try
        {
            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }

            if (U3dPlugin == null)
            {
                Debug.Log("not find java class" + SDK_JAVA_CLASS);
                return;
            }

            if (arg1 == null) arg1 = string.Empty;
            if (arg2 == null) arg2 = string.Empty;
            if (arg3 == null) arg3 = string.Empty;
            if (arg4 == null) arg4 = string.Empty;
            U3dPlugin.CallStatic("getGameProgress", funcName, arg1,arg2,arg3,arg4); //注意函数名和参数类型要与Java代码一致	
        }
        catch (Exception e)
        {
            Debug.Log("not find func" + e);
        }
    }

    public static void U3dCallSDKGameProgressZYSDK(string key,string value)
    {
        try
        {
            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }

            if (U3dPlugin == null)
            {
                Debug.Log("not find java class" + SDK_JAVA_CLASS);
                return;
            }

            // Two-string variant that goes to getGameProgressZYSDK.
            U3dPlugin.CallStatic("getGameProgressZYSDK",key,value); //注意函数名和参数类型要与Java代码一致	
        }
        catch (Exception e)
        {
            Debug.Log("not find func" + e);
        }
    }
    /// <summary>
    /// U3D调用sdk的函数2.返回值为string[]
    /// </summary>
    /// <param name="funcName">函数名</param>
    /// <param name="obj">参数</param>
    public static string[] U3dCallSDKReturnString(string funcName, params object[] obj)
    {
        try
        {
            // Synchronous query that returns the Java reply split on commas. For example, "1,5"
            // gives ["1","5"]. If any exception occurs, ["0"] is returned, so callers can always
            // index [0].
            Debug.Log("abc + 查询 " + funcName);
            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }

            string strArg1 = "strNull";
            string strArg2 = "strNull";


            if (obj != null && obj.Length == 1)
            {
                strArg1 = obj[0].ToString();
            }
            else if (obj != null && obj.Length == 2)
            {
                strArg1 = obj[0].ToString();
                strArg2 = obj[1].ToString();
            }

            string strRes = U3dPlugin.CallStatic<string>("U3dCallIOSBackString", funcName, strArg1, strArg2);
            return strRes.Split(',');
        }
        catch (Exception)
        {
            Debug.Log("not find func");
            return "0".Split(',');
        }
    }

    /// <summary>
    /// With isADsOpen set, quitting goes through the SDK instead of Application.Quit.
    /// </summary>
    public void QuitGame()
    {
        if (isADsOpen)
        {
            U3dCallSDK(ADsID.QuitGame);
        }
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Asks the SDK for the banner state under the id held in banner; the answer arrives later in
    /// Banner through the listEvent registry.
    /// </summary>
    public void OpenBanner()
    {
        if (!isADsOpen)
        {
            return;
        }
        if (!opened)
        {
            Debug.Log("Banner index = " + banner);
            SendQueryStateID(banner, Banner);
        }
    }

    public float lastInterval;
    private float updateInterval;

    /// <summary>
    /// 时间间隔
    /// </summary>
    private void TimeManager()
    {
        // Polled from Update while index is 0 and timeDone is set. Example: lastInterval 100 and
        // updateInterval 60 at time 161 passes 161 > 160, so lastInterval becomes 161 and the
        // banner is queried again.
        PlayerPrefs.SetInt("TimeTWO", 1);
        //获取最初的时间值传给变量time
        float time = Time.realtimeSinceStartup;
        //判断time和lastInterval的差是否大于updateInterval
        if (time > lastInterval + updateInterval)
        {
            //给lastInterval赋值，开始循环
            lastInterval = time;
            OpenBanner();
        }
    }

    /// <summary>
    /// Callback for the banner query. States "1" and "3" show the banner and reload both periods
    /// from the reply. Any other state keeps the previous updateTime, which is still copied into
    /// updateInterval below.
    /// </summary>
    public void Banner(Data message)
    {
        string state = message.state;
        if (state == "1" || state == "3")
        {
            U3dCallSDK(banner);
            // float.Parse throws on a missing or non-numeric field, and nothing here catches it.
            updateTime = float.Parse(message.timeInterval);
            closedUpdateTime = float.Parse(message.act);
        }
        Debug.Log("updateTime:" + updateTime);
        Debug.Log("closedUpdateTime:" + closedUpdateTime);

        updateInterval = updateTime;
        Debug.Log("updateInterval:" + updateInterval);
    }

    /// <summary>
    /// Resets opened so a later OpenBanner can query again, then tells the SDK to hide the banner.
    /// </summary>
    public void CloseBanner()
    {
        if (!isADsOpen)
        {
            return;
        }
        opened = false;
        Debug.Log("关闭  Banner");

        U3dCallSDK(ADsID.CloseBanner);
    }

    public int index = -1;
    private int bannerState = -1;
    /// <summary>
    /// Id used for both the banner query and the show call; it defaults to the top-banner code.
    /// </summary>
    public string banner = ADsID.OpenBannerTop;

    public bool isFirstBanner = true;
    public bool isLoadingFinish = true;

    private float waiteTime = 50;

    /// <summary>
    /// The callback must be stored before any branch, because every exit path, either now or
    /// through the later "113" reply, runs it. Before timeDone it runs immediately without asking
    /// the SDK.
    /// </summary>
    public void Loading(Action _LoadingSuccess)
    {
        LoadingSuccess = _LoadingSuccess;

        if(!timeDone)
        {
            Debug.Log("广告未开启");
            LoadingSuccess();
            return;
        }
        string s = U3dCallSDKReturnString(ADsID.Loading)[0];

        // Only states "1" and "3" show a loading ad; in that case LoadingSuccess waits for the
        // "113" reply, while any other answer continues at once.
        if (s == "1" || s == "3")
        {
            Instance.isLoadingFinish = false;
            U3dCallSDK(ADsID.Loading);
            Instance.startTime = true;
        }
        else
        {
            LoadingSuccess();
        }
    }

    /// <summary>
    /// Runs the callback stored by the last Loading call; it must be called only after Loading has
    /// set one.
    /// </summary>
    public void LoadSuccessed()
    {
        LoadingSuccess();
    }

    /// <summary>
    /// Registers the callback first and then asks Java getAndRe about the id. The answer is handled
    /// when ThreadGetState receives a Data JSON whose id matches.
    /// </summary>
    public static void SendQueryStateID(string _id, GetStateFunc _callBackEvent)
    {
        if (listEvent.ContainsKey(_id))
        {
            listEvent[_id] = _callBackEvent;
        }
        else
        {
            listEvent.Add(_id, _callBackEvent);
        }

        try
        {
            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }

            if (U3dPlugin == null)
            {
                Debug.Log("not find java class" + SDK_JAVA_CLASS);
                return;
            }
            string strArg1;
            string strArg2;

            // The fixed two-element array means the length-2 branch always runs, so Java gets two
            // empty strings.
            string[] obj = new string[] { string.Empty, string.Empty };

            strArg1 = "strNull";
            strArg2 = "strNull";
            if (obj != null && obj.Length == 1)
            {
                strArg1 = obj[0].ToString();
            }
            else if (obj != null && obj.Length == 2)
            {
                strArg1 = obj[0].ToString();
                strArg2 = obj[1].ToString();
            }

            string strRes = U3dPlugin.CallStatic<string>("getAndRe", _id, strArg1, strArg2);
        }
        catch (Exception)
        {
            Debug.LogError("发送查询状态id 出错");
        }
    }

    /// <summary>
    /// Parses the SDK's JSON reply into Data and sends it to the callback registered under its id.
    /// The entry is then removed, so a second reply with the same id logs an error instead.
    /// </summary>
    public void ThreadGetState(string message)
    {
        dataMessage = JsonUtility.FromJson<Data>(message);

        if (listEvent.ContainsKey(dataMessage.id))
        {
            listEvent[dataMessage.id](dataMessage);
            listEvent.Remove(dataMessage.id);
        }
        else
        {
            Debug.LogError("异步查询状态 出错");
        }
    }


    /// <summary>
    /// Set true when a loading ad starts; the "106" and "113" replies clear it, and Update calls
    /// StartFifty every frame while it is false and timeDone is set.
    /// </summary>
    public bool startTime = true;
    public void InsertAD_01()
    {

    }
    public void StartAds()
    {
    }

    public void StartFifty()
    {
    }

    private void CancelStart()
    {
        isTwo = false;
    }

    /// <summary>
    /// 每50秒广告
    /// </summary>
    /// <param name="message"></param>
    private void Fifty(Data message)
    {
        // States "1" and "3" freeze the game with timeScale 0 and show the mask before the ad. The
        // "106" reply later restores timeScale 1 and hides the mask.
        string state = message.state;
        Debug.Log("50秒状态" + state);
        if (state == "1" || state == "3")
        {
            if (MaskMgr._Instance)
            {
                MaskMgr._Instance.Show();
            }

            Time.timeScale = 0;

            waiteTime = float.Parse(message.timeInterval);

            Debug.Log("50秒时间" + waiteTime);
            U3dCallSDK(ADsID.InsertAD_01);
        }
    }


    /// <summary>
    /// Sends the id, the parameter and up to three extra strings to the same getGameProgress Java
    /// method that U3dCallSDKGameProgress uses. Four or more extras leave all three as "strNull".
    /// </summary>
    public static void U3dCallFireBase(string id, string parameter, params object[] obj)
    {
        try
        {
            string strBuilder = string.Empty;

            if (obj != null && obj.Length > 0)
            {
                for (int i = 0; i < obj.Length; i++)
                {
                    strBuilder += obj[i].ToString() + ",";
                }
            }

            Debug.Log(id + ":" + strBuilder);

            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }

            if (U3dPlugin == null)
            {
                Debug.Log("not find java class" + SDK_JAVA_CLASS);
                return;
            }

            string strArg1 = "strNull";
            string strArg2 = "strNull";
            string strArg3 = "strNull";

            if (obj != null && obj.Length == 1)
            {
                strArg1 = obj[0].ToString();
            }
            else if (obj != null && obj.Length == 2)
            {
                strArg1 = obj[0].ToString();
                strArg2 = obj[1].ToString();
            }
            else if (obj != null && obj.Length == 3)
            {
                strArg1 = obj[0].ToString();
                strArg2 = obj[1].ToString();
                strArg3 = obj[2].ToString();
            }
            U3dPlugin.CallStatic("getGameProgress", id, parameter, strArg1, strArg2, strArg3); //注意函数名和参数类型要与Java代码一致	
        }
        catch (Exception e)
        {
            Debug.Log("not find func" + e);
        }
    }

    /// <summary>
    /// Starts a background thread that lowers num by one each second until it reaches zero; num is
    /// a plain field shared with the main thread.
    /// </summary>
    public void StartTime()
    {
        //开启线程  
        Thread thread = new Thread(new ThreadStart(ThreadTime));
        thread.Start();
    }

    private void ThreadTime()
    {
        while (true)
        {
            Thread.Sleep(1000); //休眠一秒    
            if (num == 0)
            {
                Thread.CurrentThread.Abort();
                return;
            }
            num -= 1;

        }
    }

    public void StartTimeEight()
    {
        //开启线程  
        threadEight = new Thread(new ThreadStart(ThreadTimeEight));
        threadEight.Start();
    }

    /// <summary>
    /// Same countdown as ThreadTime but on eightNumber, with the thread kept in threadEight so
    /// StopThread can end it early.
    /// </summary>
    private void ThreadTimeEight()
    {
        while (true)
        {
            Thread.Sleep(1000); //休眠一秒    
            if (eightNumber == 0)
            {
                Thread.CurrentThread.Abort();
                return;
            }
            eightNumber -= 1;
        }
    }

    public void StopThread()
    {
        if (threadEight != null) threadEight.Abort();
        Debug.Log("停止线程");
    }


    private Action _closeUI;
    /// <summary>
    /// Keeps the close callback for the SDK's "90" reply and sends funcName as both the code and
    /// its single argument.
    /// </summary>
    public void U3dCallSDKAction(Action closeUI, string funcName)
    {
        _closeUI = closeUI;
        U3dCallSDK(funcName, funcName);
    }

    public bool isInitSucced;
    public bool startProtection;

    public Action InitAndroidAction;
    public Action KaiPingAction;

    /// <summary>
    /// The SDK answers initialisation with "801" (isInitSucced true) or "802" (false); both replies
    /// run KaiPing, this callback and the first-run timer.
    /// </summary>
    public void InitAndroid(Action _InitAndroid)
    {
        U3dCallSDK(ADsID.initAndroid);
        InitAndroidAction = _InitAndroid;
    }

    /// <summary>
    /// Queries code "103" and shows it on "1" or "3". The kaipingNum progress event is sent every
    /// time it is shown, but kaiping only on the first show, tracked by the KaiPing PlayerPrefs
    /// flag.
    /// </summary>
    public void KaiPing()
    {
        string s = U3dCallSDKReturnString("103")[0];
        if (s == "1" || s == "3")
        {
            U3dCallSDK("103");
            U3dCallSDKGameProgress("kaipingNum",null,null,null,null);
            if (PlayerPrefs.GetInt("KaiPing") == 0)
            {
                PlayerPrefs.SetInt("KaiPing", 1);
                U3dCallSDKGameProgress("kaiping",null,null,null,null);
            }
        }
    }

    private Action buyDiamon_2Action;
    private Action buyDiamon_4Action;
    private Action buyDiamon_6Action;
    private Action buyDiamon_10Action;

    /// <summary>
    /// Purchases go ahead only when the query answers "0". The stored action runs on the SDK's "1"
    /// reply, and the same pattern repeats for codes "2" to "4" below.
    /// </summary>
    public void BuyDiamon_2(Action action)
    {
        string s = U3dCallSDKReturnString(ADsID.Gem_300)[0];

        if (s == "0")
        {
            buyDiamon_2Action = action;
            U3dCallSDK(ADsID.Gem_300);
        }
    }

    public void BuyDiamon_4(Action action)
    {
        string s = U3dCallSDKReturnString(ADsID.Gem_500)[0];

        if (s == "0")
        {
            buyDiamon_4Action = action;
            U3dCallSDK(ADsID.Gem_500);
        }
    }

    public void BuyDiamon_6(Action action)
    {
        string s = U3dCallSDKReturnString(ADsID.Gem_1000)[0];

        if (s == "0")
        {
            buyDiamon_6Action = action;
            U3dCallSDK(ADsID.Gem_1000);
        }
    }

    public void BuyDiamon_10(Action action)
    {
        string s = U3dCallSDKReturnString(ADsID.Gem_3000)[0];

        if (s == "0")
        {
            buyDiamon_10Action = action;
            U3dCallSDK(ADsID.Gem_3000);
        }
    }

    public bool isOffOrOn = false;

    private Action ClothAction;
    private Action BanSaiJiJS;
    private Action QuanSaiJiJS;
    private Action SNSBeiAction;
    private Action EndlessAction;
    private Action TXAction;
    private Action USAAction;

    /// <summary>
    /// Rewarded video requires exactly "1", unlike the interstitials that also accept "3". Any
    /// other answer shows a dialog instead, and the stored action runs on the "50" reply.
    /// </summary>
    public void Cloth(Action _ClothAction)
    {
        string s = U3dCallSDKReturnString(ADsID.RewardPanelVideo)[0];
        if (s == "1" )
        {
            ClothAction = _ClothAction;
            U3dCallSDK(ADsID.RewardPanelVideo);
        }
        else
        {
            DialogMgr._Instance.ShowDialog("暂无广告", 2);
        }
    }

    public void BanSaiJi(Action _RewardAction)
    {
        string s = U3dCallSDKReturnString(ADsID.Resurgence)[0];
        if (s == "1")
        {
            BanSaiJiJS = _RewardAction;
            U3dCallSDK(ADsID.Resurgence);
        }
        else
        {
            DialogMgr._Instance.ShowDialog("暂无广告", 2);
        }
    }

    /// <summary>
    /// Uses the Clothing code "52"; its reward runs from the "52" case in SDKCallU3D.
    /// </summary>
    public void QuSaiJi(Action _RewardAction)
    {
        string s = U3dCallSDKReturnString(ADsID.Clothing)[0];
        if (s == "1")
        {
            QuanSaiJiJS = _RewardAction;
            U3dCallSDK(ADsID.Clothing);
        }
        else
        {
            DialogMgr._Instance.ShowDialog("暂无广告", 2);
        }
    }

    public void SNSBei(Action _RewardAction)
    {
        string s = U3dCallSDKReturnString(ADsID.Weapon)[0];
        if (s == "1")
        {
            SNSBeiAction = _RewardAction;
            U3dCallSDK(ADsID.Weapon);
        }
        else
        {
            DialogMgr._Instance.ShowDialog("暂无广告", 2);
        }
    }

    public void UnLockEndless(Action _RewardAction)
    {
        string s = U3dCallSDKReturnString(ADsID.Endless)[0];
        if (s == "1")
        {
            EndlessAction = _RewardAction;
            U3dCallSDK(ADsID.Endless);
        }
        else
        {
            DialogMgr._Instance.ShowDialog("暂无广告", 2);
        }
    }

    public void UnLockTX(Action _RewardAction)
    {
        string s = U3dCallSDKReturnString(ADsID.TX)[0];
        if (s == "1")
        {
            TXAction = _RewardAction;
            U3dCallSDK(ADsID.TX);
        }
        else
        {
            DialogMgr._Instance.ShowDialog("暂无广告", 2);
        }
    }

    public void UnLockUSA(Action _RewardAction)
    {
        string s = U3dCallSDKReturnString(ADsID.USA)[0];
        if (s == "1")
        {
            USAAction = _RewardAction;
            U3dCallSDK(ADsID.USA);
        }
        else
        {
            DialogMgr._Instance.ShowDialog("暂无广告", 2);
        }
    }

    /// <summary>
    /// Pattern shared with OpenMap, OpenLevel and GameSucces: do nothing before timeDone, show on
    /// "1" or "3" and cover the screen with the mask, which the SDK reply for the same code ("105",
    /// "118", "119", "114") hides.
    /// </summary>
    public void Paush()
    {
        if (!timeDone)
        {
            Debug.Log("广告未开启");
            return;
        }

        string s = U3dCallSDKReturnString(ADsID.Pause)[0];

        if (s == "1" || s == "3")
        {
            U3dCallSDK(ADsID.Pause);

            if (MaskMgr._Instance)
            {
                MaskMgr._Instance.Show();
            }
        }
    }

    public void OpenMap()
    {
        if (!timeDone)
        {
            Debug.Log("广告未开启");
            return;
        }
        string s = U3dCallSDKReturnString(ADsID.EditTeam)[0];

        if (s == "1" || s == "3")
        {
            U3dCallSDK(ADsID.EditTeam);

            if (MaskMgr._Instance)
            {
                MaskMgr._Instance.Show();
            }
        }
    }

    public void OpenLevel()
    {
        if (!timeDone)
        {
            Debug.Log("广告未开启");
            return;
        }
        string s = U3dCallSDKReturnString(ADsID.RewardPanel)[0];

        if (s == "1" || s == "3")
        {
            U3dCallSDK(ADsID.RewardPanel);

            if (MaskMgr._Instance)
            {
                MaskMgr._Instance.Show();
            }
        }
    }

    public void GameFaily()
    {
    }

    public void GameSucces()
    {
        if (!timeDone)
        {
            Debug.Log("广告未开启");
            return;
        }
        Debug.Log("游戏胜利");
        string s = U3dCallSDKReturnString(ADsID.Win)[0];

        if (s == "1" || s == "3")
        {
            U3dCallSDK(ADsID.Win);
            // Unlike the other callers, this one has no null check on MaskMgr._Instance.
            MaskMgr._Instance.Show();
        }
    }

    public bool isBoardAds = false;

    /// <summary>
    /// Shows the board without a mask; the SDK's "151" reply shows it again while isBoardAds is
    /// true.
    /// </summary>
    public void InformationBoard()
    {
        if (!timeDone)
        {
            Debug.Log("广告未开启");
            return;
        }
        string s = U3dCallSDKReturnString(ADsID.InformationBoard)[0];

        if (s == "1" || s == "3")
        {
            U3dCallSDK(ADsID.InformationBoard);
        }
    }

    public string companyName;

    public bool isGuard = false;

    public void GetCompanyName(string _companyName)
    {
        companyName = _companyName;
    }

    /// <summary>
    /// sdk调用unity代码
    /// </summary>
    /// <param name="s"></param>
    public void SDKCallU3D(string s)
    {
        // Entry point for SDK messages in the form "code|payload". For example, "50|0" splits into
        // ["50","0"], sets input to "0", sets isOffOrOn because 50 lies in 50..100, and then runs
        // the "50" case. int.Parse throws when the code part is not numeric.
        Debug.Log("ABCDE  收到消息：" + s);

        if (!string.IsNullOrEmpty(s))
        {
            string[] strs = s.Split('|');
            string input = string.Empty;

            if (strs.Length == 2)
            {
                input = strs[1];
            }
            else
            {
                input = string.Empty;
            }
            Debug.Log("SDKCallU3D.strs[0]:" + strs[0]);
            if (int.Parse(strs[0]) >= 50 && int.Parse(strs[0]) <= 100)
            {
                isOffOrOn = true;
            }

            switch (strs[0])
            {
                case "106":
                    Time.timeScale = 1f;
                    MaskMgr._Instance.Hide();
                    startTime = false;
                    Debug.Log("再次调用50s广告");
                    break;

                case "113":
                    Debug.Log("loading");
                    Time.timeScale = 1f;

                    SingleData<UnityCallSDK>.Instance.startTime = false;
                    LoadingSuccess();
                    break;

                // Switches the banner timer to the closed period, but only if a banner reply has
                // set a nonzero act value.
                case "150":
                    if (closedUpdateTime != 0)
                    {
                        updateInterval = closedUpdateTime;
                        Debug.Log("关闭60秒bannner");
                    }
                    break;
                case "115":
                    break;
                case "151":
                    if (isBoardAds)
                    {
                        Instance.InformationBoard();
                    }
                    break;
                case "103":
                    U3dCallSDK("500");
                    break;
                case "152":
                    break;
                case "153":
                    break;
                // The 120-second ad delay is armed only when TimeTWO is still 0. TimeManager also
                // sets that flag, so once it is set, later init replies never restart the timer.
                case "801":
                    isInitSucced = true;
                    KaiPing();
                    if (InitAndroidAction != null) InitAndroidAction();
                    if (PlayerPrefs.GetInt("TimeTWO") == 0)
                    {
                        PlayerPrefs.SetInt("TimeTWO", 1);
                        timer = 120f;
                    }
                    break;
                case "802":
                    isInitSucced = false;
                    KaiPing();
                    if (InitAndroidAction != null) InitAndroidAction();
                    if (PlayerPrefs.GetInt("TimeTWO") == 0)
                    {
                        PlayerPrefs.SetInt("TimeTWO", 1);
                        timer = 120f;
                    }
                    break;
                case "90":
                    _closeUI();
                    break;
                case "50":
                    Debug.Log("执行发放奖励函数");
                    if (ClothAction != null) ClothAction();
                    break;
                // Cases 51 to 56 call their actions without a null check, so each expects the
                // matching request method to have stored a callback first; only case 50 checks.
                case "51":
                    BanSaiJiJS();
                    break;
                case "52":
                    QuanSaiJiJS();
                    break;
                case "53":
                    SNSBeiAction();
                    break;
                case "54":
                    EndlessAction();
                    break;
                case "55":
                    USAAction();
                    break;
                case "56":
                    TXAction();
                    break;
                // If a purchase code arrives with no action stored, the item is granted by setting
                // a PlayerPrefs flag and showing a dialog instead.
                case "1":
                    if (buyDiamon_2Action != null)
                    {
                        buyDiamon_2Action();
                    }
                    else
                    {
                        PlayerPrefs.SetInt("BuyFCKL", 1);
                        DialogMgr._Instance.ShowDialog("360°风车扣篮", 3);
                    }
                    break;
                case "2":
                    if (buyDiamon_4Action != null)
                    {
                        buyDiamon_4Action();
                    }
                    else
                    {
                        PlayerPrefs.SetInt("BuyZFKL", 1);
                        DialogMgr._Instance.ShowDialog("360°战斧式扣篮", 3);
                    }
                    break;
                case "3":
                    if (buyDiamon_6Action != null)
                    {
                        buyDiamon_6Action();
                    }
                    else
                    {
                        PlayerPrefs.SetInt("BuyXF", 1);
                        DialogMgr._Instance.ShowDialog("获得旋风", 3);
                    }
                    break;
                case "4":
                    if (buyDiamon_10Action != null)
                    {
                        buyDiamon_10Action();
                    }
                    else
                    {
                        PlayerPrefs.SetInt("BuyHZLL", 1);
                        DialogMgr._Instance.ShowDialog("获得花之力量", 3);
                    }
                    break;
                case "118":
                    if (MaskMgr._Instance)
                    {
                        MaskMgr._Instance.Hide();
                    }
                    break;
                case "119":
                    if (MaskMgr._Instance)
                    {
                        MaskMgr._Instance.Hide();
                    }

                    break;
                case "105":
                    if (MaskMgr._Instance)
                    {
                        MaskMgr._Instance.Hide();
                    }
                    break;
                case "108":
                    MaskMgr._Instance.Hide();
                    break;
                case "131":
                    MaskMgr._Instance.Hide();
                    break;
                case "114":
                    MaskMgr._Instance.Hide();
                    break;
                default:
                    break;
            }
        }
    }


    /// <summary>
    /// Counts the ad delay with unscaledDeltaTime so it keeps running while timeScale is 0. For
    /// example, 120 seconds at 60 frames per second reaches zero after about 7200 frames, and then
    /// timeDone is set.
    /// </summary>
    private void Update()
    {
        if (timer > 0)
        {
            timer -= Time.unscaledDeltaTime;
            Debug.Log("timer = " + timer);
            if (timer <= 0)
            {
                Debug.Log("开启广告");
                timeDone = true;
            }
        }

        // Keys X, L, K, J, H and B feed fixed messages into SDKCallU3D, as if those replies had
        // come from the SDK.
        if (Input.GetKeyDown(KeyCode.X))
        {
            SDKCallU3D("802|0");
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            SDKCallU3D("50|0");
        }
        if (Input.GetKeyDown(KeyCode.K))
        {
            SDKCallU3D("2|0");
        }
        if (Input.GetKeyDown(KeyCode.J))
        {
            SDKCallU3D("3|0");
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            SDKCallU3D("4|0");
        }
        if (SingleData<UnityCallSDK>.Instance.index == 0 && timeDone)
        {
            TimeManager();
        }
        if (!SingleData<UnityCallSDK>.Instance.startTime && timeDone)
        {
            StartFifty();
        }



        if (Input.GetKeyDown(KeyCode.B))
        {
            SDKCallU3D("50|0");
        }
    }
}
