/*
 * Central game controller that starts up the UI and the network, tracks round state and scores,
 * and keeps them in PlayerPrefs. Start reads app data, then a coroutine waits until isCanNext
 * equals 4. It then scales the level configs, hooks the network callbacks, resets round flags and
 * opens the login screen. StartGame, ReStart and MySelfOver drive a round, and MySelfOver
 * schedules Die two seconds later, which clears circles and raises HavePlayerOver. WaitConnect
 * shows a tip and reopens the socket every two seconds until a connection returns or the player
 * backs out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LitJson;
using IxvaTra;
using IxvaTra.Network;

public class BasketBallGame : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake. UIType.LoginPanel reads exportIsSingle through this during UIType's
    /// static initialisation, so it must be set before UIType is first touched.
    /// </summary>
    public static BasketBallGame instance;

    EnemyManager enemyManager;

    public EnemyManager _EnemyManager {
        get {
            // Fetches EnemyManager from this object on first use and caches it; if the component
            // is absent it returns null and looks again next time.
            return enemyManager == null? enemyManager = (transform.GetComponent<EnemyManager>()) : enemyManager;
            
        }
    }

    public GameSet mySet;
    public GameSet MySet { get { return mySet; } set { mySet = value; } }

    /// <summary>
    /// Rebuilt in NetworkRespConn from the player saved under the "Self" key.
    /// </summary>
    public GameData MyData { get; set; }
    public int LocalThisScore { get; set; }
    public int LocalHigestScore { get; set; }
    public int gameTimes { get; set; }


    /// <summary>
    /// true表示单机版
    /// </summary>
    public bool exportIsSingle = false;

    /// <summary>
    /// 导出时根据情况设置  true表示不需要虚拟导航
    /// </summary>
    public bool isHaveVirtualNavigation = false;

    public bool IsEnemyCanMove { get; set; }
    public bool isLogin = false;
    public int ScoreUnits { get; set; }
    public bool ISScoreUnits { get; set; }
    public bool IsBGCanMove { get; set; }
    public bool IsGameStart { get; set; }
    public bool IsSelfOver { get; set; }

    /// <summary>
    /// Set true in NetworkRespConn; WaitConnect polls it to decide whether the socket is back.
    /// </summary>
    public bool IsCon {
        get; set;
    }

    public bool IsRegist {
        get; set;
    }

    /// <summary>
    /// Read by MySelfOver as the offline case for score handling; cleared by GameOverDataInit.
    /// </summary>
    public bool IsAlone {
        get; set;
    }

    public Action<GameData> LoginEvent {
        get; set;
    }

    public Action HavePlayerOver {
        get; set;
    }

    public Action<int> CreatNewRecord {
        get; set;
    }

    /// <summary>
    /// Bound in TempStart to the Gaming2D child's OnEnter and OnPush, so both are null before that
    /// coroutine passes its wait.
    /// </summary>
    public Action Gaming2DActiveTrue {
        get; private set;
    }

    public Action Gaming2DActiveFalse {
        get; private set;
    }

    public LanguageHelper languageHelper;
    /// <summary>
    /// Start resets this to 0 and TempStart blocks until it equals 4.
    /// </summary>
    public int isCanNext = 0;

    public AppConfigSetting appConfigSetting;

    public bool IsShare { get; set; }

    public Action<string> ShareResponAct { get; set; }


    public Action ShareLoginAct {
        get; set;
    }

    public bool isBreakLine { get; set; }//判断是否断线

    public bool isBannerPlay = false;

    void Awake() {
        instance = this;
        IsRegist = false;
        // Subscribed in Awake so other players' echo messages are handled from the start; the
        // handler is removed in OnApplicationQuit.
        Singleton<BaskBallNetMessage>.Instance.OtherSendMsgRespAct += OtherSendMsgToMe;
    }

    void Start() {
        // Forces multiplayer mode at Start, overriding any value set in the inspector.
        exportIsSingle = false;
        isCanNext = 0;//保证初始化顺序
        languageHelper = new LanguageHelper();
        AppDatas.Read();//首先读取数据库数据 先于Init
        StartCoroutine("TempStart");
    }

    IEnumerator TempStart() {
        // Nothing below runs until the counter reaches exactly 4; a value that skips past 4 would
        // stall this coroutine.
        yield return new WaitUntil(() => isCanNext == 4);
        // Scales the config values before Init and SetInit run.
        DisposeData();
        isBannerPlay = false;
        Singleton<BaskBallNetMessage>.Instance.Init();
        Singleton<BaskBallNetMessage>.Instance.ConnectRespAct += NetworkRespConn;
        Singleton<BaskBallNetMessage>.Instance.BreakLinePanelAct += BreakLinePanelEvent;
        // Both delegates look up the child "Gaming2D"; a missing child throws here.
        Gaming2DActiveTrue = transform.Find("Gaming2D").GetComponent<Gaming2D>().OnEnter;
        Gaming2DActiveFalse = transform.Find("Gaming2D").GetComponent<Gaming2D>().OnPush;
        Init();
        SetInit();
    }

    void DisposeData() {
        // Multiplies gravityValue, ballForce and horizontalSpeed of each level config, and
        // circleDiameter of each circle config, by 0.1. For example, a ballForce of 50 becomes 5.
        // It must run once per load, because a second pass would give 0.5.
        List<SingleLvConfig> lvConfigs = new List<SingleLvConfig>();
        List<CircleConfig> circleConfigs = new List<CircleConfig>();
        foreach (string item in AppDatas.AllSingleLvConfigDic.Keys) {
            lvConfigs.Add(AppDatas.AllSingleLvConfigDic[item]);
        }
        for (int i = 0; i < lvConfigs.Count; i++) {
            lvConfigs[i].gravityValue = lvConfigs[i].gravityValue * 0.1f;
            lvConfigs[i].ballForce = lvConfigs[i].ballForce * 0.1f;
            lvConfigs[i].horizontalSpeed = lvConfigs[i].horizontalSpeed * 0.1f;
        }
        foreach (string item in AppDatas.AllSingleCircleConfigDic.Keys) {
            circleConfigs.Add(AppDatas.AllSingleCircleConfigDic[item]);
        }
        for (int i = 0; i < circleConfigs.Count; i++) {
            circleConfigs[i].circleDiameter = circleConfigs[i].circleDiameter * 0.1f;
        }
    }

    /// <summary>
    /// Runs when the socket connects. If a player was saved under "Self", it rebuilds MyData from
    /// that player, asks the server for the player's ranking and fires LoginEvent. LoginEvent fires
    /// at once, so handlers can see the locally saved best score before the ranking reply replaces
    /// it.
    /// </summary>
    void NetworkRespConn(string s) {
        IsCon = true;
        Debug.Log("Conn" + s);
        if (PlayerPrefs.HasKey("Self")) {
            MyData = new GameData(JsonHelper.Deserialize<Player>(PlayerPrefs.GetString("Self")));
            LocalThisScore = MyData.Self.ThisScore;
            LocalHigestScore = MyData.Self.BestScore;
            MatchHelper.GetUserRanking(MyData.Self.UserId, MyData.Self.Token, da => {
                // A null or empty score becomes 0; a score of "120" gives 120 for both the local
                // and the player best.
                LocalHigestScore = !string.IsNullOrEmpty(da.score) ? int.Parse(da.score) : 0;
                MyData.Self.BestScore = !string.IsNullOrEmpty(da.score) ? int.Parse(da.score) : 0;
            });
            Debug.Log(JsonHelper.Serialize(MyData.Self) + "连接完毕，已注册，不需再次注册，直接登录");
            if (LoginEvent != null) {
                LoginEvent(MyData);
            }
        }
    }

    void BreakLinePanelEvent() {
        // This flag keeps WaitConnect's retry loop running; the break-line panel is then shown.
        isBreakLine = true;
        Singleton<ContextManager>.Instance.UIActive(new BaseContext(UIType.BreakLinePanel));
    }

    public void ReConnection() {
        // Reopens the socket and re-runs Init and SetInit, which reloads the saved settings and
        // opens the login panel again.
        Singleton<BaskBallNetMessage>.Instance.IO.Open();
        Init();
        SetInit();
    }

    public void WaitConnect(Action act) {
        StartCoroutine(IeWaitCon(act));
    }

    /// <summary>
    /// Shows the waiting tip. While the link is broken and neither connected nor cancelled, it
    /// calls Open every 2 seconds. Once connected it sends login with the saved user id and token,
    /// so MyData must be set. act runs only if Back was not pressed and the link is connected and
    /// not broken at that point.
    /// </summary>
    IEnumerator IeWaitCon(Action act) {
        bool isClickBack = false;//点击了返回按钮
        isLogin = false;
        Singleton<ContextManager>.Instance.UIActive(new BaseContext(UIType.WaiteConnectTip));
        Transform tempTtrans = Singleton<UIManager>.Instance.GetSingleUI(UIType.WaiteConnectTip).transform;
        Button tempBtn = tempTtrans.Find("BackButton").GetComponent<Button>();
        // Clearing old listeners stops repeated calls from stacking Back handlers on the same
        // button.
        tempBtn.onClick.RemoveAllListeners();
        tempBtn.onClick.AddListener(() => {
            tempTtrans.gameObject.SetActive(false);
            isClickBack = true;
        });
        // If isBreakLine is already false the loop is skipped and the following wait passes at
        // once.
        while (isBreakLine && !IsCon && !isClickBack) {
            yield return new WaitForSeconds(2f);
            if (!IsCon) { Singleton<BaskBallNetMessage>.Instance.IO.Open(); }
        }
        yield return new WaitUntil(() => IsCon || !isBreakLine || isClickBack);
        if (IsCon) {
            Singleton<BaskBallNetMessage>.Instance.SendMsg(NetworkIOEmitType.login, JsonHelper.Serialize(new Request_Login { userId = MyData.Self.UserId, token = MyData.Self.Token }));
        }
        if (!isClickBack) {
            // Blocks until both connected and no longer in the break-line state; after Back this
            // wait is skipped, so act never runs.
            yield return new WaitUntil(() => IsCon && !isBreakLine);
            if (act != null && !isBreakLine) {
                act();
            }
            if (tempTtrans.gameObject.activeSelf) {
                 tempTtrans.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 游戏还没开局就调用
    /// </summary>
    public void Init() {
        // Resets per-round state before a match: scoring unit 1, hollowCount 0, enemies frozen and
        // the enemy manager id at 1000. EnemyManager must be on this object or this throws.
        ISScoreUnits = true;
        ScoreUnits = 1;
        LeveModeGamingData.hollowCount = 0;
        IsSelfOver = false;
        IsEnemyCanMove = false;
        _EnemyManager.id = 1000;
    }

    void SetInit() {
        // Missing keys fall back to a new GameSet and zero counters.
        MySet = !PlayerPrefs.HasKey("mySet") ? new GameSet() : JsonMapper.ToObject<GameSet>(PlayerPrefs.GetString("mySet"));
        LocalThisScore = !PlayerPrefs.HasKey("LocalThisScore") ? 0 : PlayerPrefs.GetInt("LocalThisScore");
        LocalHigestScore = !PlayerPrefs.HasKey("LocalHigestScore") ? 0 : PlayerPrefs.GetInt("LocalHigestScore");
        gameTimes = !PlayerPrefs.HasKey("gameTimes") ? 0 : PlayerPrefs.GetInt("gameTimes");
        // Keeps the larger score as best, e.g. this 30 and best 25 gives best 30.
        LocalHigestScore = (LocalThisScore <= LocalHigestScore) ? LocalHigestScore : LocalThisScore;
        Singleton<ContextManager>.Instance.UIActive(new BaseContext(UIType.LoginPanel));
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public void SaveData() {
        if (MySet != null)
            PlayerPrefs.SetString("mySet", JsonMapper.ToJson(MySet));
        Debug.LogError("SaveData");
        PlayerPrefs.SetInt("LocalThisScore", LocalThisScore);
        PlayerPrefs.SetInt("LocalHigestScore", LocalHigestScore);
        PlayerPrefs.SetInt("gameTimes", gameTimes);
        // "Self" is written only in multiplayer mode and only when the player has an icon, so a
        // half-filled player is not stored.
        if (!exportIsSingle && MyData != null && MyData.Self != null && MyData.Self.MyIcon != null) {
            PlayerPrefs.SetString("Self", JsonHelper.Serialize(MyData.Self));
        }
        // Flushes all the preceding PlayerPrefs writes to storage.
        PlayerPrefs.Save();
    }

    #region 比赛开始，重新开局相关
    public void StartGame() {
        IsEnemyCanMove = true;
        IsBGCanMove = true;
        IsGameStart = true;
        IsSelfOver = false;
        // A new game zeroes the score; ReStart below does not, so a restarted round keeps its
        // score.
        LocalThisScore = 0;
        PlayerBall.instance.GameStar();
        transform.Find("Gaming2D").GetComponent<Gaming2D>().Gaming2DGameStar();

        //每局的开始调用统计
        Debug.Log("Check, UmengHelperEvent_GameStart");
        NotificationManager.Notify(GameAgentEvent.GameStart);
    }

    public void ReStart() {
        IsEnemyCanMove = true;
        IsBGCanMove = true;
        IsGameStart = true;
        IsSelfOver = false;
        PlayerBall.instance.GameStar();
        transform.Find("Gaming2D").GetComponent<Gaming2D>().Gaming2DGameStar();

        //每局的开始调用统计
        Debug.Log("Check, UmengHelperEvent_GamePlayerReborn");
        NotificationManager.Notify(GameAgentEvent.GameRestart);
    }
    #endregion

    public void SendMyselfOver() {
        // Broadcasts an echo of type playerOver with this user's id; receivers mark that player as
        // over in OtherSendMsgToMe.
        Singleton<BaskBallNetMessage>.Instance.SendMsg(NetworkIOEmitType.echo, JsonHelper.Serialize(new Request_Echo {
            type = UserDefinedType.playerOver,
            content = MyData.Self.UserId
        }));
    }

    public void MySelfOver() {
        Debug.LogWarning("MySelfOver");

        // The flag makes repeat calls in the same round do nothing until Init or StartGame clears
        // it.
        if (IsSelfOver){ 
            return;
        }
        IsSelfOver = true;
        NotificationManager.Notify(GameAgentEvent.GameEnd);
        AudioManager.PlayVoice(AudioData.AudioName.gameover, 0.5f);
        PlayerBall.instance.GameOver();
        // When offline or never registered, the local score wins and is copied into MyData if a
        // registered player exists. Otherwise the scores held in MyData replace the local ones.
        if (IsAlone || !IsRegist) {//处于断网状态 || 根本没有登录过
            if (IsRegist) {
                MyData.Self.ThisScore = LocalThisScore;
            }

        } else {//非断网状态
            LocalThisScore = MyData.Self.ThisScore;
            LocalHigestScore = MyData.Self.BestScore;
        }
        if (IsRegist) {
            MyData.Self.IsOver = true;
            SendMyselfOver();
        }
        // Die runs 2 seconds later to tear down the scene and raise HavePlayerOver.
        Invoke("Die", 2f);
    }

    void Update() {
        if (Singleton<BaskBallNetMessage>.Instance.IO != null) {
            // Pumps the network object every frame while it exists, so its events are handled from
            // Update.
            Singleton<BaskBallNetMessage>.Instance.IO.Dispatch();
        }
        if (Application.platform == RuntimePlatform.Android) {
            // On Android the Back key quits the app at once.
            if (Input.GetKeyUp(KeyCode.Escape)) {
                Application.Quit();
            }
        }
    }
    void OnApplicationQuit() {
        // Data is saved before the socket closes and the handlers are detached.
        SaveData();
        if (Singleton<BaskBallNetMessage>.Instance.IO != null) {
            Singleton<BaskBallNetMessage>.Instance.IO.Close();
        }
        Singleton<BaskBallNetMessage>.Instance.RemoveListener();
        Singleton<BaskBallNetMessage>.Instance.OtherSendMsgRespAct -= OtherSendMsgToMe;
        Singleton<BaskBallNetMessage>.Instance.ConnectRespAct -= NetworkRespConn;
    }

    void OtherSendMsgToMe(string obj) {
        Response_Echo echo = JsonHelper.Deserialize<Response_Echo>(obj);
        // Only playerOver is handled; other echo types are ignored. MyData must be non-null here.
        switch (echo.type) {
            case UserDefinedType.playerOver:
                Debug.Log("BasketBallGame,OtherSendMsgToMe，UserDefinedType.playerOver-------->>>playerOver");
                for (int i = 0; i < MyData.Other.Count; i++) {
                    if (MyData.Other[i].UserId == echo.content) {
                        MyData.Other[i].IsOver = true;
                        Debug.Log("BasketBallGame,OtherSendMsgToMe，*********MyData.Other[i].IsOver-------->>>");
                        Debug.Log(MyData.Other[i].IsOver);
                        Debug.Log("BasketBallGame,OtherSendMsgToMe，************IsSelfOver-------->>>");
                        Debug.Log(IsSelfOver);
                        // Fires only if this player is already out, so the callback sees that both
                        // players have finished.
                        if (IsSelfOver && HavePlayerOver != null) {
                            HavePlayerOver();
                        }
                        break;
                    }
                }
                break;
        }
    }

    void Die() {
        // Iterating from the last index keeps the loop valid if OnDis removes the circle from the
        // list.
        for (int i = _EnemyManager.allCircleInScene.Count - 1; i >= 0; i--) {
            _EnemyManager.allCircleInScene[i].thisEnemy.OnDis();
        }
        CameraFollow.instance.Init();
        IsBGCanMove = false;
        if (HavePlayerOver != null) {
            HavePlayerOver();
        }
    }

    /// <summary>
    /// Full reset after a game over: round flags, the ball, the match data when present, and the
    /// offline flag.
    /// </summary>
    public void GameOverDataInit() {
        Init();
        PlayerBall.instance.Init();
        if (MyData != null)
            MyData.Init();
        IsAlone = false;
    }

    public void UpdateSkin(Transform _transform) {
        // Handles Wing0 and Wing1; each uses its Image when present, otherwise its SpriteRenderer.
        // A missing "wing" or "ball" key in allBeUsedSkinDic throws KeyNotFoundException.
        for (int i = 0; i < 2; i++) {
            if (_transform.Find("Wing" + i).GetComponent<Image>() != null)
                _transform.Find("Wing" + i).GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Skin/" + MySet.allBeUsedSkinDic["wing"].iconName1);
            else
                _transform.Find("Wing" + i).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Texture/Skin/" + MySet.allBeUsedSkinDic["wing"].iconName1);
        }
        // UI versions have a "Ball" child with an Image; otherwise the sprite goes on this
        // transform's own SpriteRenderer.
        if (_transform.Find("Ball") != null)
            _transform.Find("Ball").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Skin/" + MySet.allBeUsedSkinDic["ball"].iconName1);
        else
            _transform.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Texture/Skin/" + MySet.allBeUsedSkinDic["ball"].iconName1);
    }

    public void AcquireNewSkinUpdate() {
        Singleton<ContextManager>.Instance.UIActive(new BaseContext(UIType.AcquireNewSkinTips));
    }
}
