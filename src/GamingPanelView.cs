/*
 * Runs the in-game score display and end-of-round screens of a basketball game for single-player,
 * two-player and up to five-player rounds. OnEnter subscribes to network and game events, builds
 * UI references once through Init, hides every sub-panel and calls SetInit to reset the round and
 * start a three-second countdown. OnPause removes those subscriptions, hides everything, submits
 * and merges scores, and saves. During play, score echoes from other players pass through
 * OtherSendMsgToMe into UpdateRankingList, which keeps allPlayerList ordered by score and rebinds
 * the score slots. When a round ends, HavePlayerOver shows the result layout for the mode; in
 * single or unregistered play it hands the death count to the ad strategy, whose callbacks lead to
 * SingleStatis or Resurgence.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Timers;
using System;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using LitJson;
using IxvaTra;
using IxvaTra.Network;

public class GamingPanelView : BaseView
{
    /// <summary>
    /// Also serves as the "already initialised" marker: Init builds every reference only while this
    /// is null, so later OnEnter calls reuse them.
    /// </summary>
    private Transform thisTrans;
    private Transform hollowShot;
    //遮罩
    private Transform lastResult;
    private Transform multiPlayerAllScore;
    private Transform twoPeopleAllScore;
    private Transform havePeopleAgain;

    private GameObject multiPlayerGamingScore;//在游戏中状态栏
    private GameObject twoPeopleGamingScore;
    private GameObject multiPlayerResult;
    private GameObject twoPeopleResult;
    private GameObject singlePeopleGamingScore;//游戏中状态栏
    private GameObject singlePanelResult;
    private GameObject newRecord;

    /// <summary>
    /// Index i shows allPlayerList[i]. Init fills these from children named "1" to "5", so only the
    /// first five list entries ever get a slot.
    /// </summary>
    private Transform[] multiPlayerAllGamingScoreTrans = new Transform[5];
    /// <summary>
    /// Index 0 is the "My" slot bound to the local player and index 1 is the "Other" slot, matching
    /// the order SetInit gives allPlayerList.
    /// </summary>
    private Transform[] twoPeopleAllGamingScoreTrans = new Transform[2];

    private Transform[] multiPlayerResultAllGamingScoreTrans = new Transform[5];
    private Transform[] twoPeopleResultAllScoreTrans = new Transform[2];

    /// <summary>
    /// In room rounds SetInit fills this with self first and then the other players. In
    /// multi-player rounds UpdateRankingList reorders it by score, so index 0 is then the leader
    /// and not necessarily self.
    /// </summary>
    public List<Player> allPlayerList = new List<Player>();

    private Text timeDown;
    /// <summary>
    /// Set by the BeTick network event and cleared by SetInit. While it is true, the again button
    /// leaves the room instead of returning to it.
    /// </summary>
    private bool isBeTick;

    /// <summary>
    /// User id carried by the first againGame echo accepted this round; used to look up that
    /// player's icon and border colour.
    /// </summary>
    private string againPeopleUserID;

    private TextMove textMove;

    private Button againBtn;
    private Button shareBtn;
    private Button multiPlayerBackToHomeBtn;
    private Button twoPeopleBackToHomeBtn;

    private Button receiveInviteBtn;
    private Button rejectInviteBtn;

    /// <summary>
    /// NetworkRespLeaveRoom acts only while this is set, so leave replies this panel did not ask
    /// for are ignored.
    /// </summary>
    private bool IsHomeBtnClicked { get; set; }
    /// <summary>
    /// Set when another player's againGame echo arrives. It blocks further invites this round and
    /// stops AgainGameClick from sending its own againGame.
    /// </summary>
    private bool IsHavePeopleAgain { get; set; }
    /// <summary>
    /// Latch that limits the new-record banner and sound to once per round.
    /// </summary>
    private bool IsCreatNewRecord { get; set; }

    /// <summary>
    /// Deaths counted across single-player rounds and passed to AdvertisementStrategy. Init zeroes
    /// it once; after that only the strategy's first callback resets it.
    /// </summary>
    private int dieCount;
    /// <summary>
    /// 1 after the ad strategy's revive callback, 0 on a fresh start. Resurgence keeps the score
    /// when it is 1, and IETimeDown then calls ReStart instead of StartGame.
    /// </summary>
    private int resurgenceCount;

    /// <summary>
    /// Every Text under the panel, collected once and handed to LanguageHelper. allNewRecord holds
    /// the two new-record images whose sprites depend on the language.
    /// </summary>
    private Text[] allNeed;
    private Transform[] allNewRecord;

    /// <summary>
    /// Init must run before the SetActive calls and SetInit, because it fills the references they
    /// use. Each handler added here is removed in OnPause, so an enter/pause pair leaves no
    /// duplicate subscriptions.
    /// </summary>
    public override void OnEnter(BaseContext bc)
    {
        base.OnEnter(bc);
        if (allNeed == null)
        {
            allNeed = transform.GetComponentsInChildren<Text>();
            allNewRecord = new Transform[] { transform.Find("NewRecord"), transform.Find("LastResult/SinglePanel/NewRecord") };
        }
        ChangeLanguage();
        BaskBallNetMessage.Instance.OtherSendMsgRespAct += OtherSendMsgToMe;
        BaskBallNetMessage.Instance.LeaveRoomRespAct += NetworkRespLeaveRoom;

        BasketBallGame.instance.HavePlayerOver += HavePlayerOver;
        BasketBallGame.instance.CreatNewRecord += NewRecord;

        BaskBallNetMessage.Instance.BeTick += BeTick;
        PlayerBall.updateScoreEvent += UpdateMyScoreEvent;
        PlayerBall.CleanShotEvent += CleanShotEvent;
        BasketBallGame.instance.ShareResponAct += ShareResponAct;
        Init();
        havePeopleAgain.gameObject.SetActive(false);
        multiPlayerGamingScore.SetActive(false);
        twoPeopleGamingScore.SetActive(false);
        singlePeopleGamingScore.SetActive(false);
        multiPlayerResult.gameObject.SetActive(false);
        twoPeopleResult.gameObject.SetActive(false);
        singlePanelResult.gameObject.SetActive(false);

        lastResult.gameObject.SetActive(false);
        SetInit();
        // Reset after SetInit has already started the countdown. The coroutine reads this only
        // when the count reaches zero, so a new entry ends the countdown with StartGame, not
        // ReStart.
        resurgenceCount = 0;
    }

    /// <summary>
    /// Reapplies texts only when the saved language differs from the one last applied, or when none
    /// has been applied yet.
    /// </summary>
    private void ChangeLanguage()
    {
        if (BasketBallGame.instance.mySet.language != language || string.IsNullOrEmpty(language))
        {
            LanguageHelper.SetLanguage(allNeed);
            for (int i = 0; i < allNewRecord.Length; i++)
            {
                // Chinese loads index + "1" and other languages index + "2"; for example, the
                // second image (i = 1) in a non-Chinese setting loads "Texture/12".
                allNewRecord[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/" + (BasketBallGame.instance.mySet.language == "Chinese" ? i.ToString() + "1" : i.ToString() + "2"));
            }
            language = BasketBallGame.instance.mySet.language;
        }
    }

    /// <summary>
    /// Also removes ChangePanelRespAct, which only ShareResponAct adds. OnDis hides panels and
    /// submits the rank, ScoreUpdate then merges this round's score into the best scores, and
    /// SaveData persists the result.
    /// </summary>
    public override void OnPause(BaseContext bc)
    {
        base.OnPause(bc);
        BaskBallNetMessage.Instance.OtherSendMsgRespAct -= OtherSendMsgToMe;
        BaskBallNetMessage.Instance.LeaveRoomRespAct -= NetworkRespLeaveRoom;

        BasketBallGame.instance.HavePlayerOver -= HavePlayerOver;
        BasketBallGame.instance.CreatNewRecord -= NewRecord;

        PlayerBall.updateScoreEvent -= UpdateMyScoreEvent;
        BaskBallNetMessage.Instance.BeTick -= BeTick;
        PlayerBall.CleanShotEvent -= CleanShotEvent;
        BasketBallGame.instance.ShareResponAct -= ShareResponAct;
        BaskBallNetMessage.Instance.ChangePanelRespAct -= NetworkRespChangePanel;

        OnDis();

        ScoreUpdate();
        BasketBallGame.instance.SaveData();
    }

    void BeTick()
    {
        isBeTick = true;
    }

    /// <summary>
    /// Keeps the larger of the best score and this score; for example, best 40 and this 55 makes
    /// the best 55. Registered players also get their per-account best updated the same way.
    /// </summary>
    void ScoreUpdate()
    { //计算总体的最高分数与局部最高分数
        BasketBallGame.instance.LocalHigestScore = BasketBallGame.instance.LocalHigestScore > BasketBallGame.instance.LocalThisScore ?
            BasketBallGame.instance.LocalHigestScore : BasketBallGame.instance.LocalThisScore;
        if (BasketBallGame.instance.IsRegist)
        {
            BasketBallGame.instance.MyData.Self.BestScore = BasketBallGame.instance.MyData.Self.BestScore > BasketBallGame.instance.MyData.Self.ThisScore ?
            BasketBallGame.instance.MyData.Self.BestScore : BasketBallGame.instance.MyData.Self.ThisScore;
        }
    }

    /// <summary>
    /// Hides every sub-panel and calls GameOverDataInit. Registered players then submit ThisScore,
    /// as a string, with their id and token through MatchHelper.SetRank.
    /// </summary>
    void OnDis()
    {
        havePeopleAgain.gameObject.SetActive(false);
        multiPlayerGamingScore.SetActive(false);
        twoPeopleGamingScore.SetActive(false);
        singlePeopleGamingScore.SetActive(false);
        multiPlayerResult.gameObject.SetActive(false);
        twoPeopleResult.gameObject.SetActive(false);
        singlePanelResult.gameObject.SetActive(false);
        lastResult.gameObject.SetActive(false);

        BasketBallGame.instance.GameOverDataInit();
        if (BasketBallGame.instance.IsRegist)
        {
            Player myself = BasketBallGame.instance.MyData.Self;
            MatchHelper.SetRank(myself.UserId, myself.Token, myself.ThisScore.ToString());
        }
    }

    /// <summary>
    /// Guarded by thisTrans, so path lookups, helper components and button listeners are set up
    /// once per instance. The RemoveAllListeners calls before AddListener keep a single handler on
    /// each of those buttons.
    /// </summary>
    private void Init()
    {
        if (thisTrans == null)
        {
            thisTrans = transform;
            lastResult = thisTrans.Find("LastResult");
            dieCount = 0;
            //各种状态对象
            multiPlayerGamingScore = thisTrans.Find("AllGamingScore/MultiPlayer").gameObject;
            twoPeopleGamingScore = thisTrans.Find("AllGamingScore/TwoPeople").gameObject;
            multiPlayerResult = thisTrans.Find("LastResult/MultiPlayer").gameObject;
            twoPeopleResult = thisTrans.Find("LastResult/TwoPeople").gameObject;
            multiPlayerAllScore = lastResult.Find("MultiPlayer/All");
            twoPeopleAllScore = lastResult.Find("TwoPeople/All");
            againBtn = lastResult.Find("Again").GetComponent<Button>();
            shareBtn = lastResult.Find("Share").GetComponent<Button>();
            multiPlayerBackToHomeBtn = lastResult.Find("MultiPlayer/BackToHome").GetComponent<Button>();
            twoPeopleBackToHomeBtn = lastResult.Find("TwoPeople/BackToHome").GetComponent<Button>();

            havePeopleAgain = thisTrans.Find("HavePeopleAgain");
            receiveInviteBtn = havePeopleAgain.Find("ReceiveInvite").GetComponent<Button>();
            rejectInviteBtn = havePeopleAgain.Find("RejectInvite").GetComponent<Button>();

            newRecord = thisTrans.Find("NewRecord").gameObject;

            singlePeopleGamingScore = thisTrans.Find("AllGamingScore/SinglePeople").gameObject;
            singlePanelResult = lastResult.Find("SinglePanel").gameObject;
            // The single-player result's back button closes this panel and opens the login panel.
            singlePanelResult.transform.Find("BackBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                ContextManager.Instance.UIActive(this, false, new BaseContext(UIType.LoginPanel));
            });
            // Zeroing resurgenceCount first makes Resurgence take its full-reset branch (best
            // score merged, game Init, score text reset) instead of keeping the score.
            singlePanelResult.transform.Find("Again").GetComponent<Button>().onClick.AddListener(() =>
            {
                resurgenceCount = 0;
                Resurgence();
                singlePanelResult.transform.Find("NewRecord").gameObject.SetActive(false);
            });
            
            timeDown = thisTrans.Find("Time/Text").GetComponent<Text>();

            // Children "1" to "5" fill indexes 0 to 4. The helper components are added here so
            // later GetComponent calls on these slots find them.
            for (int i = 1; i <= 5; i++)
            {
                multiPlayerAllGamingScoreTrans[i - 1] = multiPlayerGamingScore.transform.Find(i.ToString());
                multiPlayerAllGamingScoreTrans[i - 1].gameObject.AddComponent<MultiPeopleHelp>();
                multiPlayerResultAllGamingScoreTrans[i - 1] = multiPlayerAllScore.Find(i.ToString());
                multiPlayerResultAllGamingScoreTrans[i - 1].gameObject.AddComponent<MultiPeopleResult>();
            }

            for (int i = 1; i <= 2; i++)
            {
                // i = 1 gives "My" at index 0 and i = 2 gives "Other" at index 1, while the result
                // slots are looked up as "1" and "2".
                twoPeopleAllGamingScoreTrans[i - 1] = twoPeopleGamingScore.transform.Find(i == 1 ? "My" : "Other");
                twoPeopleAllGamingScoreTrans[i - 1].gameObject.AddComponent<TwoPeopleHelp>();
                twoPeopleResultAllScoreTrans[i - 1] = twoPeopleAllScore.Find(i.ToString());
                twoPeopleResultAllScoreTrans[i - 1].gameObject.AddComponent<ScoreIconMsg>();
                twoPeopleResultAllScoreTrans[i - 1].Find("RotateBG").gameObject.AddComponent<BGRotate>();
            }
            
            //hollowShot
            hollowShot = thisTrans.Find("HollowShot");
            textMove = hollowShot.GetComponent<TextMove>();
            //button
            againBtn.onClick.RemoveAllListeners();
            // The again button and the accept-invite button share AgainGameClick, so accepting an
            // invite takes the same path as starting another round.
            againBtn.onClick.AddListener(AgainGameClick);
            receiveInviteBtn.onClick.RemoveAllListeners();
            receiveInviteBtn.onClick.AddListener(AgainGameClick);

            shareBtn.onClick.RemoveAllListeners();
            shareBtn.onClick.AddListener(() =>
            {
                // Integer Range(0, 4) returns 0 to 3. Values 0 and 1 pick the first two titles,
                // and 2 or 3 both pick the last, so the last is chosen half the time.
                int rand = UnityEngine.Random.Range(0, 4);
                string content;
                if (rand == 0)
                {
                    content = "就是这么厉害，速速来膜拜";
                }
                else if (rand == 1)
                {
                    content = "什么？看不惯我？那就来挑战我呀";
                }
                else
                {
                    content = "今天手感超级棒，快来挑战我吧";
                }

                // Raises the share-start notification, then sends a share request built from a
                // serialized Request_Share that uses the local player's platform.
                NotificationManager.Notify(GameAgentEvent.ShareStart, new ShareData() { type = ShareType.Score });

                SystemInteractor.Inst.Send(new InteractionData
 {
     Type = InteractionType.Request_Share,
     Contents = IxvaTra.JsonHelper.Serialize(new Request_Share()
     {
         Platform = BasketBallGame.instance.MyData.Self.Platform,
         Title = content,
         Content = "可以创建房间的多人篮球游戏，和我一起玩吧～",
         Cover = "https://cdn.game.example/u3d/Basketball/iconfx.png",
         Url = "https://links.game.example/AeAr?id=" + 0
     })
 });
            });

            multiPlayerBackToHomeBtn.onClick.RemoveAllListeners();
            multiPlayerBackToHomeBtn.onClick.AddListener(() =>
            {
                // The flag is set before leave is sent so that NetworkRespLeaveRoom accepts the
                // reply.
                IsHomeBtnClicked = true;
                BaskBallNetMessage.Instance.SendMsg(NetworkIOEmitType.leave, string.Empty);
            });
            twoPeopleBackToHomeBtn.onClick.RemoveAllListeners();
            twoPeopleBackToHomeBtn.onClick.AddListener(() =>
            {
                IsHomeBtnClicked = true;
                BaskBallNetMessage.Instance.SendMsg(NetworkIOEmitType.leave, string.Empty);
            });

            rejectInviteBtn.onClick.RemoveAllListeners();
            rejectInviteBtn.onClick.AddListener(() =>
            {
                // Hides the invite popup and relabels the again button. IsHavePeopleAgain stays
                // true, so a later AgainGameClick still skips sending its own againGame.
                havePeopleAgain.gameObject.SetActive(false);
                againBtn.transform.Find("AgainText").GetComponent<Text>().text = "回到房间";
            });

            hollowShot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Per-round reset. The single-player layout is used when alone, when unregistered, or when
    /// registered with no other players. Otherwise exactly one other player gives the two-player
    /// layout, and more than one gives the multi-player layout.
    /// </summary>
    void SetInit()
    { //用于数据的刷新
        isBeTick = false;
        timeDown.gameObject.SetActive(true);
        timeDown.text = "3";
        BasketBallGame.instance.IsBGCanMove = false;
        // Counts every round started here; Resurgence increments it too.
        BasketBallGame.instance.gameTimes += 1;
        BasketBallGame.instance._EnemyManager.CircleState();
        IsHomeBtnClicked = false;
        IsHavePeopleAgain = false;
        IsCreatNewRecord = false;
        hollowShot.gameObject.SetActive(false);

        if (BasketBallGame.instance.IsAlone ||
            (BasketBallGame.instance.IsRegist == false ||
            BasketBallGame.instance.IsRegist && BasketBallGame.instance.MyData.Other.Count == 0))
        {
            singlePeopleGamingScore.SetActive(true);
            if (BasketBallGame.instance.IsRegist)
            {
                // The icon image is passed as the callback's output object, and the callback
                // assigns the loaded sprite to it.
                PlayerHelper.GetHead(BasketBallGame.instance.MyData.Self.MyIcon, (sprite, outputObj) =>
                {
                    (outputObj as Image).sprite = sprite;
                }, singlePeopleGamingScore.transform.Find("Border/Mask/Icon").GetComponent<Image>());
            }
            singlePeopleGamingScore.transform.Find("Score").GetComponent<Text>().text = "0";

            StartCoroutine("IETimeDown");
        }
        else
        {  //多人游戏状态下的数据的更新
            GameData tempGameData = BasketBallGame.instance.MyData;

            // Scores and IsOver are reset so the live ranking and the result check start from zero
            // for everyone.
            allPlayerList.Clear();
            allPlayerList.Add(tempGameData.Self);
            allPlayerList.AddRange(tempGameData.Other);
            for (int i = 0; i < allPlayerList.Count; i++)
            {
                allPlayerList[i].ThisScore = 0;
                allPlayerList[i].IsOver = false;
                Debug.LogWarning("L--336->" + i + "--Name*--->" + allPlayerList[i].Name + "border" + allPlayerList[i].border);
            }

            if (BasketBallGame.instance.IsAlone == false && BasketBallGame.instance.MyData.Other.Count == 1)
            {//两人游戏状态
                twoPeopleGamingScore.gameObject.SetActive(true);
                multiPlayerGamingScore.gameObject.SetActive(false);
                for (int i = 0; i < 2; i++)
                {
                    twoPeopleAllGamingScoreTrans[i].gameObject.SetActive(true);
                    twoPeopleAllGamingScoreTrans[i].Find("Score").GetComponent<Text>().text = "0";
                    Debug.Log(twoPeopleAllGamingScoreTrans[i].Find("Score").parent.name);
                    // Slot 0 is bound to Self and slot 1 to Other[0]; UpdateRankingList relies on
                    // this matching allPlayerList order.
                    twoPeopleAllGamingScoreTrans[i].GetComponent<TwoPeopleHelp>().ThisPlayer = i == 0 ? tempGameData.Self : tempGameData.Other[0];
                }
            }
            else
            {
                twoPeopleGamingScore.gameObject.SetActive(false);
                multiPlayerGamingScore.gameObject.SetActive(true);
                for (int i = 0; i < 5; i++)
                {
                    // Slots beyond the player count are hidden; with 3 players, slots 0 to 2 show
                    // and slots 3 and 4 are hidden.
                    multiPlayerAllGamingScoreTrans[i].gameObject.SetActive(i < allPlayerList.Count);
                    multiPlayerAllGamingScoreTrans[i].Find("Score").GetComponent<Text>().text = "0";
                    if (i < allPlayerList.Count)
                    {
                        multiPlayerAllGamingScoreTrans[i].GetComponent<MultiPeopleHelp>().ThisPlayer = allPlayerList[i];
                    }
                }
            }

            // Only the host runs the countdown and broadcasts its serialized enemy dictionary.
            // Other clients take that dictionary in the enemyState case and follow the host's
            // timeDown and startGame echoes.
            if (BasketBallGame.instance.MyData.IsHomeOwner)
            {
                StartCoroutine("IETimeDown");
                BaskBallNetMessage.Instance.SendMsg(NetworkIOEmitType.echo_all,
                    IxvaTra.JsonHelper.Serialize(new Request_Echo
                    {
                        type = UserDefinedType.enemyState,
                        content = IxvaTra.JsonHelper.Serialize(BasketBallGame.instance._EnemyManager.allEnemysDic)
                    }));
            }
        }
    }

    /// <summary>
    /// A kicked player leaves the room exactly as the home buttons do. Otherwise the view switches
    /// to the room panel, announces a rematch unless someone else already did, hides the 2D game,
    /// and the host reopens the room with open_join.
    /// </summary>
    void AgainGameClick()
    {
        if (isBeTick)
        {
            IsHomeBtnClicked = true;
            BaskBallNetMessage.Instance.SendMsg(NetworkIOEmitType.leave, string.Empty);
            return;
        }
        GameData tempGameData = BasketBallGame.instance.MyData;
        ContextManager.Instance.UIActive(ContextManager.Instance.GetBaseContext(this), false, new BaseContext(UIType.RoomPanel));
        if (IsHavePeopleAgain == false)
        {
            BaskBallNetMessage.Instance.SendMsg(NetworkIOEmitType.echo, JsonHelper.Serialize(new Request_Echo
            {
                type = UserDefinedType.againGame,
                content = BasketBallGame.instance.MyData.Self.UserId
            }));
        }
        BasketBallGame.instance.Gaming2DActiveFalse();
        if (tempGameData.IsHomeOwner == true)
        {
            BaskBallNetMessage.Instance.SendMsg(NetworkIOEmitType.open_join, string.Empty);
        }

    }

    /// <summary>
    /// Handles local score changes: refreshes the single-player score text, then checks for a new
    /// record.
    /// </summary>
    void UpdateMyScoreEvent(int score)
    {
        singlePeopleGamingScore.transform.Find("Score").GetComponent<Text>().text = score.ToString();
        NewRecord(score);
    }

    /// <summary>
    /// Shows the banner only once per round, only when the score beats the stored best, and only if
    /// a best already exists. For example, a best of 0 shows nothing, while a best of 30 and a
    /// score of 31 shows the banner, which NewRecordActive hides one second later.
    /// </summary>
    void NewRecord(int score)
    {
        if (IsCreatNewRecord)
        {
            return;
        }
        if (score <= BasketBallGame.instance.LocalHigestScore)
        {
            return;
        }
        //如果是新纪录
        if (BasketBallGame.instance.LocalHigestScore == 0)
        {
            return;
        }
        IsCreatNewRecord = true;
        AudioManager.PlayVoice(AudioData.AudioName.newRecord, 0.8f);
        newRecord.SetActive(true);
        this.Invoke("NewRecordActive", 1f);
    }

    void NewRecordActive()
    {
        newRecord.SetActive(false);
    }


    /// <summary>
    /// Counts from 3 to 0 by adding each frame's deltaTime. Whenever at least one second has built
    /// up, the count drops, is shown, and is echoed to the room. The accumulator is set back to 0
    /// rather than reduced by 1, so a leftover such as 0.02 s is dropped.
    /// </summary>
    IEnumerator IETimeDown()
    {  //自己的倒计时
        float tempTime = 0f;
        int tempCount = 3;
        while (tempCount > 0)
        {
            tempTime += Time.deltaTime;
            if (tempTime >= 1)
            {
                tempTime = 0f;
                tempCount--;
                if (!BasketBallGame.instance.IsAlone)
                {
                    BaskBallNetMessage.Instance.SendMsg(
                    "echo",
                    IxvaTra.JsonHelper.Serialize(new Request_Echo
                    {
                        type = UserDefinedType.timeDown,
                        content = tempCount.ToString()
                    }));
                }
                timeDown.text = tempCount.ToString();
            }
            yield return null;
        }
        // In room rounds this method neither hides the timer nor starts the game; that happens in
        // OtherSendMsgToMe when the startGame echo arrives. Alone, it starts directly, calling
        // ReStart after a revival and StartGame otherwise.
        if (!BasketBallGame.instance.IsAlone)
        {
            BaskBallNetMessage.Instance.SendMsg(
                    "echo_all",
                    IxvaTra.JsonHelper.Serialize(new Request_Echo
                    {
                        type = UserDefinedType.startGame,
                        content = "0"
                    }));
        }
        else
        {
            timeDown.gameObject.SetActive(false);
            if (resurgenceCount == 1)
            {
                BasketBallGame.instance.ReStart();
            }
            else
            {
                BasketBallGame.instance.StartGame();
            }
        }
    }

    /// <summary>
    /// Dispatches room echoes by their type; types without a case are ignored.
    /// </summary>
    void OtherSendMsgToMe(string obj)
    {
        Response_Echo response = IxvaTra.JsonHelper.Deserialize<Response_Echo>(obj);
        switch (response.type)
        {//倒计时类型
            case UserDefinedType.timeDown:
                timeDown.text = response.content;
                break;
            case UserDefinedType.startGame:
                timeDown.gameObject.SetActive(false);
                BasketBallGame.instance.StartGame();
                break;
            case UserDefinedType.playerPlusScore:
                var responseData = IxvaTra.JsonHelper.Deserialize<PlusScore>(response.content);
                UpdateRankingList(responseData);
                break;
            case UserDefinedType.enemyState:
                Debug.Log(response.content);
                BasketBallGame.instance._EnemyManager.allEnemysDic = IxvaTra.JsonHelper.Deserialize<Dictionary<int, AllEnemyState>>(response.content);
                break;
            case UserDefinedType.againGame://玩家再来一局
                // Only the first rematch request per round is taken. The popup appears only if
                // this player has already finished; otherwise the flag and id are only stored, and
                // HavePlayerOver later labels the again button to accept the invite.
                if (IsHavePeopleAgain)
                {
                    return;
                }
                IsHavePeopleAgain = true;
                againPeopleUserID = response.content;
                if (BasketBallGame.instance.IsSelfOver)
                {
                    Player otherPlayer = BasketBallGame.instance.MyData.Other.Find(o => againPeopleUserID == o.UserId);
                    Debug.Log(otherPlayer.UserId);
                    Debug.Log(otherPlayer.MyIcon);
                    PlayerHelper.GetHead(otherPlayer.MyIcon, (sprite, outputObj) =>
                    {
                        (outputObj as Image).sprite = sprite;
                    }, havePeopleAgain.Find("Contour/Icon/IconImage").GetComponent<Image>());
                    havePeopleAgain.Find("Contour").GetComponent<Image>().color = otherPlayer.border;
                    havePeopleAgain.Find("Contour/Image").GetComponent<Image>().color = otherPlayer.border;
                    havePeopleAgain.gameObject.SetActive(true);
                }
                break;
            // Marks the sending player as Ready, matched by the user id in the prepare message.
            case UserDefinedType.prepareGame:
                var prepareMsg = IxvaTra.JsonHelper.Deserialize<PrepareGame>(response.content);
                Player player = BasketBallGame.instance.MyData.Other.Find(o => prepareMsg.UserID == o.UserId);
                player.Status = Player.ePlayerStatus.Ready;
                break;
        }
    }

    /// <summary>
    /// In two-player rounds the list order never changes, so the player's index is also their slot,
    /// and only that slot is refreshed. In multi-player rounds the scorer is moved up past each
    /// neighbour with a strictly lower score, and both slots are rebound on every swap.
    /// </summary>
    void UpdateRankingList(PlusScore msg)
    {  //游戏状态下是的排行榜排名
        Debug.LogWarning("GamingPanelView,**UpdateRankingList------------>" + msg.needPlus);
        if (allPlayerList.Count == 2)
        {//两人游戏时的状态更新
            int playerIndex = allPlayerList.FindIndex(o => o.UserId == msg.userId);
            allPlayerList[playerIndex].ThisScore += msg.needPlus;
            Debug.LogWarning("tempcount--->" + playerIndex + "allPlayerList[tempcount].Name-->" + allPlayerList[playerIndex].Name +
                "allPlayerList[tempcount].ThisScore--->" + allPlayerList[playerIndex].ThisScore);
            twoPeopleAllGamingScoreTrans[playerIndex].GetComponent<TwoPeopleHelp>().UpdateScore();
        }
        else
        {//多人游戏,得到人物
            // If no id matches, playerIndex stays 0 and only slot 0 is rebound.
            int playerIndex = 0;
            for (int i = 0; i < allPlayerList.Count; i++)
            {
                Debug.Log("i" + i);
                if (allPlayerList[i].UserId == msg.userId)
                {
                    playerIndex = i;
                    allPlayerList[i].ThisScore += msg.needPlus;
                    break;
                }
            }

            //tempCount即当前人物的下标
            if (playerIndex == 0)//如果是第一个人,无需交换名次
            {
                multiPlayerAllGamingScoreTrans[0].GetComponent<MultiPeopleHelp>().ThisPlayer = allPlayerList[0];
                return;
            }
            Player tempPlayer = null;
            // Example: scores [10, 8, 5], and the player at index 2 gains 6 to reach 11. It swaps
            // past 8 to give [10, 11, 8], then past 10 to give [11, 10, 8]. A tie stops the move.
            for (int i = playerIndex; i > 0; i--)
            {
                if (allPlayerList[i].ThisScore > allPlayerList[i - 1].ThisScore)
                {
                    tempPlayer = allPlayerList[i];
                    allPlayerList[i] = allPlayerList[i - 1];
                    allPlayerList[i - 1] = tempPlayer;
                    multiPlayerAllGamingScoreTrans[i].GetComponent<MultiPeopleHelp>().ThisPlayer = allPlayerList[i];
                    multiPlayerAllGamingScoreTrans[i - 1].GetComponent<MultiPeopleHelp>().ThisPlayer = allPlayerList[i - 1];
                }
                else
                {
                    // Rebinding slot i refreshes the scorer's own displayed score when no swap is
                    // needed.
                    multiPlayerAllGamingScoreTrans[i].GetComponent<MultiPeopleHelp>().ThisPlayer = allPlayerList[i];
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Forwards the clean-shot count to the HollowShot TextMove.
    /// </summary>
    private void CleanShotEvent(int count)
    {
        textMove.Show(count, null);
    }

    /// <summary>
    /// Closes this panel and opens the room panel.
    /// </summary>
    void RestartGame()
    {
        ContextManager.Instance.UIActive(ContextManager.Instance.GetBaseContext(this), false, new BaseContext(UIType.RoomPanel));
    }

    /// <summary>
    /// Shows the result overlay with again and share hidden. Registered room players with a filled
    /// player list get them back along with the two- or multi-player result; every other case goes
    /// to the ad-strategy branch.
    /// </summary>
    void HavePlayerOver()
    {
        lastResult.gameObject.SetActive(true);
        againBtn.gameObject.SetActive(false);
        shareBtn.gameObject.SetActive(false);
        NotificationManager.Notify(GameAgentEvent.MultipStatisPanelShow, null);
        Debug.Log("----->>>>>>>>>>>>>>----------------HavePlayerOver");
        if (BasketBallGame.instance.IsRegist && BasketBallGame.instance.IsAlone == false && allPlayerList.Count > 0)
        {
            againBtn.gameObject.SetActive(true);
            shareBtn.gameObject.SetActive(true);
            for (int i = 0; i < 2; i++)
            {
                twoPeopleResultAllScoreTrans[i].Find("Win").gameObject.SetActive(false);
                twoPeopleResultAllScoreTrans[i].Find("RotateBG").GetComponent<BGRotate>().Dis();
            }
            againBtn.transform.Find("AgainText").GetComponent<Text>().text = IsHavePeopleAgain == false ? "再来一局" : "接受邀请";
            //两人结束的状态
            if (allPlayerList.Count == 2)
            {
                twoPeopleResult.gameObject.SetActive(true);
                multiPlayerResult.gameObject.SetActive(false);
                singlePanelResult.gameObject.SetActive(false);

                for (int i = 0; i < 2; i++)
                {
                    twoPeopleResultAllScoreTrans[i].GetComponent<ScoreIconMsg>().ThisPlayer = allPlayerList[i];
                    Debug.LogWarning("allPlayerList[temp].Name-->" + allPlayerList[i].Name + "---allPlayerList[temp].ThisScore--->" + allPlayerList[i].ThisScore);
                }
                // A player whose IsOver is still false means results are pending. The title text
                // then switches, and the winner is marked only once all players have finished.
                Player tempPlayer = allPlayerList.Find(o => o.IsOver == false);
                twoPeopleResult.transform.Find("All/Title/WaitingResult").GetComponent<Text>().text = tempPlayer == null ? "对战结果" : "等待成绩结算";
                if (tempPlayer == null)
                {//如果都结算
                    // A tie picks index 1; for example, 12 against 12 fails the greater-than test
                    // and gives 1.
                    int tempIndex = allPlayerList[0].ThisScore > allPlayerList[1].ThisScore ? 0 : 1;
                    Debug.Log(tempIndex);
                    Debug.Log(twoPeopleAllGamingScoreTrans[allPlayerList[0].ThisScore > allPlayerList[1].ThisScore ? 0 : 1].name);
                    twoPeopleResultAllScoreTrans[allPlayerList[0].ThisScore > allPlayerList[1].ThisScore ? 0 : 1].Find("Win").gameObject.SetActive(true);
                    twoPeopleResultAllScoreTrans[allPlayerList[0].ThisScore > allPlayerList[1].ThisScore ? 0 : 1].Find("RotateBG").GetComponent<BGRotate>().StarRotate();
                }
            }
            else
            {
                twoPeopleResult.gameObject.SetActive(false);
                multiPlayerResult.gameObject.SetActive(true);
                singlePanelResult.gameObject.SetActive(false);
                // Result slots follow allPlayerList, which UpdateRankingList keeps in score order;
                // unused slots are hidden.
                for (int i = 0; i < 5; i++)
                {
                    if (i < allPlayerList.Count)
                    {
                        multiPlayerResultAllGamingScoreTrans[i].GetComponent<MultiPeopleResult>().ThisPlayer = allPlayerList[i];
                        multiPlayerResultAllGamingScoreTrans[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        multiPlayerResultAllGamingScoreTrans[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        { //死亡次数累计,交由广告策略处理
            dieCount++;
            Debug.Log("resurgenceCount--->" + resurgenceCount);
            // Arguments in order: the death count, whether a revival already happened, a callback
            // that zeroes dieCount, one that marks a revival, then the result screen and the
            // revive routine.
            AdvertisementStrategy.Instance.Set(dieCount, resurgenceCount == 1, () =>
            {
                dieCount = 0;
            }, () =>
            {
                resurgenceCount = 1;
                Debug.LogWarning("resurgenceCount--->" + resurgenceCount);
            }, SingleStatis, Resurgence);
        }
    }

    /// <summary>
    /// When resurgenceCount is not 1, the previous score is merged into the best, the game is reset
    /// and the score text is zeroed. The score read after that step is written back at the end, so
    /// the resets in between do not change the kept value.
    /// </summary>
    void Resurgence()
    {  //死亡后的复活状态
        if (resurgenceCount != 1)
        {
            ScoreUpdate();
            BasketBallGame.instance.Init();
            singlePeopleGamingScore.transform.Find("Score").GetComponent<Text>().text = "0";
        }
        int tempLocalThisScore = BasketBallGame.instance.LocalThisScore;
        singlePanelResult.gameObject.SetActive(false);
        lastResult.gameObject.SetActive(false);
        timeDown.gameObject.SetActive(true);
        timeDown.text = "3";
        BasketBallGame.instance.IsEnemyCanMove = false;
        BasketBallGame.instance.IsBGCanMove = false;
        BasketBallGame.instance.gameTimes += 1;
        BasketBallGame.instance._EnemyManager.CircleState();
        IsHomeBtnClicked = false;
        IsHavePeopleAgain = false;
        IsCreatNewRecord = false;
        hollowShot.gameObject.SetActive(false);
        CameraFollow.instance.Init();
        PlayerBall.instance.Init();
        // If this follows a revival, resurgenceCount is still 1, so the countdown ends in ReStart.
        StartCoroutine("IETimeDown");
        BasketBallGame.instance.Gaming2DActiveTrue();
        BasketBallGame.instance.LocalThisScore = tempLocalThisScore;
    }

    /// <summary>
    /// Shows this score and the stored best before ScoreUpdate merges them. It uses the same
    /// new-record rule as NewRecord: higher than a best that is not zero.
    /// </summary>
    void SingleStatis()
    {
        singlePanelResult.SetActive(true);
        singlePanelResult.transform.Find("NewRecord").gameObject.SetActive(false);
        singlePanelResult.transform.Find("ThisScore/Text").GetComponent<Text>().text = BasketBallGame.instance.LocalThisScore.ToString();
        singlePanelResult.transform.Find("HigestScore/Text").GetComponent<Text>().text = BasketBallGame.instance.LocalHigestScore.ToString();
        if (BasketBallGame.instance.LocalThisScore > BasketBallGame.instance.LocalHigestScore && BasketBallGame.instance.LocalHigestScore != 0)
        {
            singlePanelResult.transform.Find("NewRecord").gameObject.SetActive(true);
        }
        // Stores the most clean shots ever reached in one level, taking the larger of the saved
        // value and this run's count.
        BasketBallGame.instance.mySet.hollowCountInOnce = Mathf.Max(BasketBallGame.instance.mySet.hollowCountInOnce, LeveModeGamingData.hollowCount);

        BasketBallGame.instance.AcquireNewSkinUpdate();
    }

    /// <summary>
    /// On status 0 for the local user id, the room data is reset, the other-player list is cleared,
    /// and the view returns to the login panel with the 2D game hidden. Any other reply is logged
    /// with its status description.
    /// </summary>
    void NetworkRespLeaveRoom(string obj)
    {
        if (!IsHomeBtnClicked)
        {
            return;
        }
        Response_LeaveRoom leaveRoomResp = IxvaTra.JsonHelper.Deserialize<Response_LeaveRoom>(obj);
        if (leaveRoomResp.status == 0 && leaveRoomResp.userId == BasketBallGame.instance.MyData.Self.UserId)
        {
            BasketBallGame.instance.MyData.Init();
            BasketBallGame.instance.MyData.IsHomeOwner = false;
            BasketBallGame.instance.MyData.Other = new List<Player>();
            ContextManager.Instance.UIActive(ContextManager.Instance.GetBaseContext(this), false, new BaseContext(UIType.LoginPanel));
            BasketBallGame.instance.Gaming2DActiveFalse();
        }
        else
        {
            Debug.LogError("leaveRoomResp.userId" + leaveRoomResp.userId + "leaveRoomResp.status" + leaveRoomResp.status + "---"
                + IxvaTra.Network.NetworkCode.Code2Desc(leaveRoomResp.status));
        }
    }

    /// <summary>
    /// Treats the payload as a room id. Once the share panel opens, it marks a join in progress,
    /// subscribes NetworkRespChangePanel (removed again in OnPause) and sends a join request with
    /// an empty password.
    /// </summary>
    void ShareResponAct(string obj)
    {
        ContextManager.Instance.UIActive(new BaseContext(UIType.SharePanel), () =>
        {
            BasketBallGame.instance.MyData.IsCreatRoomDo = false;
            BasketBallGame.instance.MyData.IsJoinRoomDo = true;
            BaskBallNetMessage.Instance.ChangePanelRespAct += NetworkRespChangePanel;
            BaskBallNetMessage.Instance.SendMsg(NetworkIOEmitType.join, IxvaTra.JsonHelper.Serialize(new Request_JoinRoom()
            {
                roomId = obj,
                pwd = string.Empty
            }));
        });
    }

    void NetworkRespChangePanel()
    {
        // Walks the list from the end, so the loop stays within range even if an enemy's OnDis
        // removes its entry.
        for (int i = BasketBallGame.instance._EnemyManager.allCircleInScene.Count - 1; i >= 0; i--)
        {
            BasketBallGame.instance._EnemyManager.allCircleInScene[i].thisEnemy.OnDis();
        }
        ContextManager.Instance.UIActive(this, false, new BaseContext(UIType.RoomPanel));
        BasketBallGame.instance.Gaming2DActiveFalse();
    }
}
