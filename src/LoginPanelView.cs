/*
 * Runs the game's start panel: it localizes texts, wires its buttons, shows scores and settings,
 * and moves the player into single play, multiplayer, ranking or a shared room. OnEnter fills the
 * Text cache, localizes, runs Init, starts the host inquiry and attaches the network and game
 * event handlers. OnPause resets panel visibility, detaches the same handlers and stops
 * coroutines. An unregistered player is routed through platform login buttons or a register
 * request. BasketBallGame.LoginEvent then triggers a delayed login request, and NetworkRespLogin
 * runs whatever navigation was left pending. A shared room id leads to a join request, and a
 * failed join opens a tips panel that offers to create a room.
 */
using System;
using System.Collections;
using IxvaTra;
using IxvaTra.Network;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Child lookups and listener wiring happen only on the first Init, so later entries just refresh
/// visibility and displayed values.
/// </summary>
public class LoginPanelView : BaseView
{


    private Transform thisTrans;
    private Transform allLogintrans;
    private Transform allStartGameBtn;
    private Transform linkPanel;
    private Transform allSetPanel;
    private Transform skinPanel;
    private Transform allLevePanel;
    private Transform ballAniTrans;
    private Transform likeTrans;
    private GameObject soundOff;
    private GameObject shakeOff;
    private GameObject soundOn;
    private GameObject shakeOn;
    private GameObject tipsPanel;
    private GameObject startTip;
    private Button onePlayBtn;
    private Button morePlay;
    private Button rankingListBtn;

    private Button weChatBtn;
    private Button qQBtn;
    private Button microblogBtn;
    private Button levelPatternBtn;
    private Button allSetBtn;

    private Button skinBtn;
    private Button cancleBtn;
    private Button creatBtn;
    private Button backBtn;
    private Button soundBtn;
    private Button shakeBtn;
    private Button LevelPatternBtn;
    private Button skinPanelBackBtn;
    private Button chineseBtn;
    private Button EnglishBtn;
    private Button allSetPanelBackBtn;
    private Text lastScore;
    private Text bestScore;
    private Text tipsText;

    /// <summary>
    /// Pending move to StartPanel, left set by MorePlayerClick when the player is not registered;
    /// NetworkRespLogin runs it once after a successful login and then clears it.
    /// </summary>
    private Action clictAct;
    /// <summary>
    /// URL from the host inquiry; the link button does nothing while it is null or empty.
    /// </summary>
    private string linkText;
    /// <summary>
    /// Text components found under the panel on the first OnEnter (the default overload skips
    /// inactive children); ChangeLanguage passes them to LanguageHelper.SetLanguage.
    /// </summary>
    private Text[] allNeed;


    public override void OnEnter(BaseContext bc)
    {
        base.OnEnter(bc);
        // Must be filled before ChangeLanguage runs, since that call localizes these texts.
        if (allNeed == null) allNeed = transform.GetComponentsInChildren<Text>();
        ChangeLanguage();

        Init();

        InquireHostEvent();
        //
        // 消息注册
        //
        BaskBallNetMessage.Instance.RegisterRespAct += NetworkRespRegister;
        // Each subscription here is paired with a -= in OnPause, so the handlers are detached when
        // the panel is paused.
        BaskBallNetMessage.Instance.LoginRespAct += NetworkRespLogin;
        BaskBallNetMessage.Instance.JoinRoomRespAct += NetworkRespJoinRoom;
        BasketBallGame.instance.LoginEvent += Login;
        BaskBallNetMessage.Instance.ChangePanelRespAct += NetworkRespChangePanel;
        BasketBallGame.instance.ShareResponAct += ShareResponAct;
        // A pending share goes straight into the multiplayer flow: a registered player moves to
        // StartPanel, anyone else gets the login buttons.
        if (BasketBallGame.instance.IsShare)
        {
            MorePlayerClick();
        }
        if (!BasketBallGame.instance.isBannerPlay)
        {
            // Started by name, so StopAllCoroutines in OnPause also halts it; because isBannerPlay
            // is set only when the banner actually plays, the next OnEnter starts polling again.
            StartCoroutine("PlayBanner");
        }
    }

    /// <summary>
    /// Checks readiness every 5 seconds, starting after the first wait; if the banner becomes ready
    /// at 12 s, the check at 15 s plays it.
    /// </summary>
    IEnumerator PlayBanner()
    {
        bool isGo = false;
        while (!isGo)
        {
            yield return new WaitForSeconds(5);
            isGo = UnityRecive.Jo.Call<bool>("BannerHasReady");
        }
        UnityRecive.Jo.Call("PlayBanner");
        BasketBallGame.instance.isBannerPlay = true;
    }
    public override void OnPause(BaseContext bc)
    {
        base.OnPause(bc);
        // Start buttons are shown again for the non-single export, while the login buttons and
        // tips panel are hidden before the handlers are detached.
        allStartGameBtn.gameObject.SetActive(!BasketBallGame.instance.exportIsSingle);

        allLogintrans.gameObject.SetActive(false);
        tipsPanel.gameObject.SetActive(false);


        //
        // 消息注销
        //
        BaskBallNetMessage.Instance.RegisterRespAct -= NetworkRespRegister;
        BaskBallNetMessage.Instance.LoginRespAct -= NetworkRespLogin;
        BaskBallNetMessage.Instance.JoinRoomRespAct -= NetworkRespJoinRoom;
        BasketBallGame.instance.LoginEvent -= Login;
        BaskBallNetMessage.Instance.ChangePanelRespAct -= NetworkRespChangePanel;
        BasketBallGame.instance.ShareResponAct -= ShareResponAct;
        // Cancels any pending delayed login, register wait, banner poll or host inquiry. A host
        // inquiry scheduled with Invoke is not a coroutine, so it still fires and starts a new
        // one.
        StopAllCoroutines();
    }

    /// <summary>
    /// Serializes the platform name into a Request_PlatformLogin and sends it without waiting for a
    /// reply.
    /// </summary>
    private void DoPlatformLogin(string platformName)
    {
        SystemInteractor.Inst.Send(new InteractionData()
        {
            Type = InteractionType.Request_PlatformLogin,
            Contents = JsonHelper.Serialize(new Request_PlatformLogin()
            {
                Platform = platformName,
            }),
        });
    }

    /// <summary>
    /// The first call (thisTrans still null) finds children and adds listeners. Every call then
    /// hides the sub-panels, refreshes scores and setting toggles, updates the start tip and
    /// applies the ball skin.
    /// </summary>
    private void Init()
    {
        if (thisTrans == null)
        {
            thisTrans = transform;

            //链接
            linkPanel = thisTrans.Find("link");
            linkPanel.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (string.IsNullOrEmpty(linkText))
                    return;

                Application.OpenURL(linkText);
            });

            allLogintrans = thisTrans.Find("AllLoginBtn");
            allStartGameBtn = thisTrans.Find("AllStartGameBtn");

            tipsPanel = thisTrans.Find("Tips").gameObject;
            allLevePanel = thisTrans.Find("AllLevePanel");
            ballAniTrans = thisTrans.Find("SkinBg/BallAni");
            tipsText = tipsPanel.transform.Find("LoginPanelTipsText").GetComponent<Text>();

            // The tip text is set here in the current language; NetworkRespJoinRoom later
            // overwrites it with a status message.
            tipsText.text = BasketBallGame.instance.mySet.language == "Chinese" ? LanguageHelper.allNeedCN["LoginPanelTipsText"] : LanguageHelper.allNeedEn["LoginPanelTipsText"];

            // StartTip is looked up only for the single export, and its later SetActive sits
            // behind the same flag.
            if (BasketBallGame.instance.exportIsSingle)
            {
                startTip = thisTrans.Find("StartTip").gameObject;
            }
            allSetPanel = thisTrans.Find("AllSetPanel");
            skinPanel = thisTrans.Find("SkinPanel");

            allSetBtn = thisTrans.Find("SetBtn").GetComponent<Button>();
            // RemoveAllListeners clears only runtime listeners; persistent ones set on the Button
            // in the inspector stay.
            allSetBtn.onClick.RemoveAllListeners();
            allSetBtn.onClick.AddListener(() => {
                allSetPanel.gameObject.SetActive(true);
            });

            skinBtn = thisTrans.Find("SkinBg/SkinBtn").GetComponent<Button>();
            skinBtn.onClick.RemoveAllListeners();
            skinBtn.onClick.AddListener(() => {
                skinPanel.GetComponent<SkinPanel>().OnEnter();
            });

            skinPanelBackBtn = skinPanel.Find("BackBtn").GetComponent<Button>();
            skinPanelBackBtn.onClick.RemoveAllListeners();
            skinPanelBackBtn.onClick.AddListener(() => {
                skinPanel.GetComponent<SkinPanel>().OnPause();
            });


            cancleBtn = tipsPanel.transform.Find("CancleBtn").GetComponent<Button>();
            cancleBtn.onClick.RemoveAllListeners();
            cancleBtn.onClick.AddListener(() => {
                tipsPanel.SetActive(false);
            });

            creatBtn = tipsPanel.transform.Find("CreatBtn").GetComponent<Button>();
            creatBtn.onClick.RemoveAllListeners();
            creatBtn.onClick.AddListener(() => {

                // The create and join flags are set before the request is sent, with a fixed room
                // count of 8 and type 1.
                BasketBallGame.instance.MyData.IsCreatRoomDo = true;
                BasketBallGame.instance.MyData.IsJoinRoomDo = false;
                BaskBallNetMessage.Instance.SendMsg(NetworkIOEmitType.create,
                        JsonHelper.Serialize(new Request_CreateRoom()
                        {
                            cnt = 8,
                            type = 1,
                        }));
            });

            backBtn = tipsPanel.transform.Find("BackBtn").GetComponent<Button>();
            backBtn.onClick.RemoveAllListeners();
            backBtn.onClick.AddListener(() => {
                tipsPanel.SetActive(false);
            });

            lastScore = thisTrans.Find("ScoreMsg/LastTime/Text").GetComponent<Text>();
            bestScore = thisTrans.Find("ScoreMsg/Best/Text").GetComponent<Text>();

            //设置界面
            soundOn = thisTrans.Find("AllSetPanel/Sound/SoundOn").gameObject;
            soundOff = thisTrans.Find("AllSetPanel/Sound/SoundOff").gameObject;
            shakeOn = thisTrans.Find("AllSetPanel/Shake/ShakeOn").gameObject;
            shakeOff = thisTrans.Find("AllSetPanel/Shake/ShakeOff").gameObject;
            soundBtn = thisTrans.Find("AllSetPanel/Sound/SoundBtn").GetComponent<Button>();
            soundBtn.onClick.RemoveAllListeners();
            soundBtn.onClick.AddListener(() => {
                // Flips the setting, mirrors it on the on and off objects, and saves at once; the
                // shake button below follows the same steps.
                BasketBallGame.instance.mySet.IsCanPlaySound = !BasketBallGame.instance.mySet.IsCanPlaySound;
                soundOff.SetActive(!BasketBallGame.instance.mySet.IsCanPlaySound);
                soundOn.SetActive(BasketBallGame.instance.mySet.IsCanPlaySound);
                BasketBallGame.instance.SaveData();
            });
            shakeBtn = thisTrans.Find("AllSetPanel/Shake/ShakeBtn").GetComponent<Button>();
            shakeBtn.onClick.RemoveAllListeners();
            shakeBtn.onClick.AddListener(() => {
                BasketBallGame.instance.mySet.IsCanShake = !BasketBallGame.instance.mySet.IsCanShake;
                shakeOff.SetActive(!BasketBallGame.instance.mySet.IsCanShake);
                shakeOn.SetActive(BasketBallGame.instance.mySet.IsCanShake);
                BasketBallGame.instance.SaveData();
            });

            chineseBtn = thisTrans.Find("AllSetPanel/ChineseBg/ChineseBtn").GetComponent<Button>();
            chineseBtn.onClick.RemoveAllListeners();
            chineseBtn.onClick.AddListener(() => {
                // Clicking the language already in use returns early, so nothing is relocalized or
                // saved.
                if (BasketBallGame.instance.mySet.language == "Chinese")
                    return;

                BasketBallGame.instance.mySet.language = "Chinese";

                ChangeLanguage();

                // Sets the same on and off markers that the end of Init sets from the stored
                // language.
                chineseBtn.transform.parent.Find("On").gameObject.SetActive(true);
                chineseBtn.transform.parent.Find("Off").gameObject.SetActive(false);
                EnglishBtn.transform.parent.Find("On").gameObject.SetActive(false);
                EnglishBtn.transform.parent.Find("Off").gameObject.SetActive(true);

                BasketBallGame.instance.SaveData();

            });
            EnglishBtn = thisTrans.Find("AllSetPanel/EnglishBg/EnglishBtn").GetComponent<Button>();
            EnglishBtn.onClick.RemoveAllListeners();
            EnglishBtn.onClick.AddListener(() => {
                if (BasketBallGame.instance.mySet.language == "English")
                    return;

                BasketBallGame.instance.mySet.language = "English";

                ChangeLanguage();

                EnglishBtn.transform.parent.Find("On").gameObject.SetActive(true);
                EnglishBtn.transform.parent.Find("Off").gameObject.SetActive(false);
                chineseBtn.transform.parent.Find("On").gameObject.SetActive(false);
                chineseBtn.transform.parent.Find("Off").gameObject.SetActive(true);

                BasketBallGame.instance.SaveData();

            });
            // The settings panel's own Button closes it, so a click on its background dismisses
            // it.
            allSetPanelBackBtn = allSetPanel.GetComponent<Button>();
            allSetPanelBackBtn.onClick.RemoveAllListeners();
            allSetPanelBackBtn.onClick.AddListener(() => {
                allSetPanel.gameObject.SetActive(false);
            });


            if (BasketBallGame.instance.exportIsSingle)
            {
                // In the single export the ball itself starts a game; otherwise the OnePlay button
                // under the start buttons does.
                onePlayBtn = thisTrans.Find("BallAni/Ball").GetComponent<Button>();
            }
            else
            {
                onePlayBtn = thisTrans.Find("AllStartGameBtn/OnePlay").GetComponent<Button>();
            }
            onePlayBtn.onClick.RemoveAllListeners();
            onePlayBtn.onClick.AddListener(() => {
                // Counts the endless run, clears any share, marks solo play, swaps this panel for
                // GamingPanel and then raises Gaming2DActiveTrue if anything subscribed.
                BasketBallGame.instance.mySet.endlessModeTimes++;
                BasketBallGame.instance.IsShare = false;
                BasketBallGame.instance.IsAlone = true;
                Singleton<ContextManager>.Instance.UIActive(Singleton<ContextManager>.Instance.GetBaseContext(this), false, new BaseContext(UIType.GamingPanel));

                if (BasketBallGame.instance.Gaming2DActiveTrue != null)
                    BasketBallGame.instance.Gaming2DActiveTrue();

            });

            if (!BasketBallGame.instance.exportIsSingle)
            {


                likeTrans = thisTrans.Find("LikeBG");
                // The like entry is shown, and its button wired, only on iPhone player builds.
                likeTrans.gameObject.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Button likeBtn = likeTrans.Find("LikeBtn").GetComponent<Button>();
                    likeBtn.onClick.RemoveAllListeners();
                    likeBtn.onClick.AddListener(() =>
                    {
                        UnityStoreKitMgr.Instance.GoToCommnet(BasketBallGame.instance.appConfigSetting.AppStoreID);
                    });
                }


                levelPatternBtn = thisTrans.Find("AllStartGameBtn/LevelPattern").GetComponent<Button>();
                levelPatternBtn.onClick.RemoveAllListeners();
                levelPatternBtn.onClick.AddListener(() => {
                    allLevePanel.GetComponent<AllLevePanel>().OnEnter();
                });



                morePlay = thisTrans.Find("AllStartGameBtn/MorePlay").GetComponent<Button>();
                morePlay.onClick.RemoveAllListeners();
                morePlay.onClick.AddListener(MorePlayerClick);

                rankingListBtn = thisTrans.Find("AllStartGameBtn/RankingList").GetComponent<Button>();
                rankingListBtn.onClick.RemoveAllListeners();
                rankingListBtn.onClick.AddListener(() => {
                    BasketBallGame.instance.IsShare = false;
                    // A registered player opens the ranking at once; otherwise GetRankClick sends
                    // a register request, and NetworkRespRegister opens the ranking on success.
                    if (BasketBallGame.instance.IsRegist == true)
                    {
                        Singleton<ContextManager>.Instance.UIActive(this, false, new BaseContext(UIType.RankingListPanel));

                    }
                    else
                    {
                        StartCoroutine("GetRankClick");
                    }
                });

                weChatBtn = allLogintrans.Find("WeChat").GetComponent<Button>();
                weChatBtn.onClick.RemoveAllListeners();
                weChatBtn.onClick.AddListener(() => {
                    // Each platform button sends its login request and hides the login buttons;
                    // login continues when BasketBallGame raises LoginEvent.
                    DoPlatformLogin(PlatformType.WeiXin);
                    allLogintrans.gameObject.SetActive(false);
                });
                qQBtn = allLogintrans.Find("QQ").GetComponent<Button>();
                qQBtn.onClick.RemoveAllListeners();
                qQBtn.onClick.AddListener(() => {
                    DoPlatformLogin(PlatformType.QQ);
                    allLogintrans.gameObject.SetActive(false);
                });
                microblogBtn = allLogintrans.Find("Microblog").GetComponent<Button>();
                microblogBtn.onClick.RemoveAllListeners();
                microblogBtn.onClick.AddListener(() => {
                    DoPlatformLogin(PlatformType.XinLangWeiBo);
                    allLogintrans.gameObject.SetActive(false);
                });
                // Closing the login buttons also drops a pending share, so a later login does not
                // run the share action.
                allLogintrans.Find("Quit").GetComponent<Button>().onClick.AddListener(() => {
                    allLogintrans.gameObject.SetActive(false);
                    BasketBallGame.instance.IsShare = false;
                });
                // This sits inside the non-single branch, so the argument is always true here.
                allStartGameBtn.gameObject.SetActive(!BasketBallGame.instance.exportIsSingle);

                allLogintrans.gameObject.SetActive(false);
            }
        }
        // Runs on every Init, so each entry starts with the sub-panels, tips and login buttons
        // closed.
        allLevePanel.gameObject.SetActive(false);
        allSetPanel.gameObject.SetActive(false);
        skinPanel.gameObject.SetActive(false);
        tipsPanel.SetActive(false);
        allLogintrans.gameObject.SetActive(false);

        // A registered player sees the scores in MyData.Self; anyone else sees the locally kept
        // scores.
        if (BasketBallGame.instance.IsRegist == true)
        {
            bestScore.text = BasketBallGame.instance.MyData.Self.BestScore.ToString();
            lastScore.text = BasketBallGame.instance.MyData.Self.ThisScore.ToString();

        }
        else
        {

            bestScore.text = BasketBallGame.instance.LocalHigestScore.ToString();
            lastScore.text = BasketBallGame.instance.LocalThisScore.ToString();
        }

        soundOn.SetActive(BasketBallGame.instance.mySet.IsCanPlaySound);
        soundOff.SetActive(!BasketBallGame.instance.mySet.IsCanPlaySound);
        shakeOn.SetActive(BasketBallGame.instance.mySet.IsCanShake);
        shakeOff.SetActive(!BasketBallGame.instance.mySet.IsCanShake);

        bool chineseset = BasketBallGame.instance.mySet.language == "Chinese";
        chineseBtn.transform.parent.Find("On").gameObject.SetActive(chineseset);
        chineseBtn.transform.parent.Find("Off").gameObject.SetActive(!chineseset);
        EnglishBtn.transform.parent.Find("On").gameObject.SetActive(!chineseset);
        EnglishBtn.transform.parent.Find("Off").gameObject.SetActive(chineseset);

        if (BasketBallGame.instance.exportIsSingle)
        {
            // The tip shows while times is below 3: times 0, 1 and 2 show it, and 3 hides it.
            startTip.SetActive(BasketBallGame.instance.mySet.times < 3);
        }

        BasketBallGame.instance.UpdateSkin(thisTrans.Find("SkinBg/BallAni"));
    }

    /// <summary>
    /// Localizes only when the stored language differs from mySet.language or is empty, as on the
    /// first call. With English stored and Chinese selected it relocalizes allNeed, loads the title
    /// sprite chosen by language, sizes the title to the texture's pixel size and records Chinese,
    /// so a second call does nothing.
    /// </summary>
    private void ChangeLanguage()
    {
        if (BasketBallGame.instance.mySet.language != language || string.IsNullOrEmpty(language))
        {
            LanguageHelper.SetLanguage(allNeed);
            Sprite sp = Resources.Load<Sprite>("Texture/" + (BasketBallGame.instance.mySet.language == "Chinese" ? "5-24-1" : "18"));
            transform.Find("BG/Title").GetComponent<Image>().sprite = sp;
            transform.Find("BG/Title").GetComponent<RectTransform>().sizeDelta = new Vector2(sp.texture.width, sp.texture.height);
            language = BasketBallGame.instance.mySet.language;
        }
    }
    IEnumerator GetRankClick()
    {
        // Waits for IsCon before sending an empty register request.
        yield return new WaitUntil(() => BasketBallGame.instance.IsCon == true);
        Debug.LogWarning("Send");
        BaskBallNetMessage.Instance.SendMsg(NetworkIOEmitType.register,
                 JsonHelper.Serialize(new Request_Regist()
                 { })
                );

    }

    private void MorePlayerClick()
    {
        // The pending action is stored first; a registered player navigates at once and clears it,
        // while an unregistered one keeps it for NetworkRespLogin.
        clictAct = () => { Singleton<ContextManager>.Instance.UIActive(Singleton<ContextManager>.Instance.GetBaseContext(this), false, new BaseContext(UIType.StartPanel)); };
        if (BasketBallGame.instance.IsRegist == true)
        {

            //选择玩法
            Singleton<ContextManager>.Instance.UIActive(Singleton<ContextManager>.Instance.GetBaseContext(this), false, new BaseContext(UIType.StartPanel));
            clictAct = null;

        }
        else
        {
            // The network layer is initialized before the login buttons are shown.
            BaskBallNetMessage.Instance.Init();
            allLogintrans.gameObject.SetActive(true);

        }

    }

    private void Login(GameData data)
    {
        // User id and token come from the GameData passed with the event.
        StartCoroutine(DelayForLogin(data.Self.UserId, data.Self.Token));
    }

    IEnumerator DelayForLogin(string userId, string token)
    {
        // The request goes out half a second later; pausing the panel before then cancels it.
        yield return new WaitForSeconds(0.5f);
        BaskBallNetMessage.Instance.SendMsg(NetworkIOEmitType.login,
                       JsonHelper.Serialize(new Request_Login()
                       {
                           userId = userId,
                           token = token
                       }));
    }

    private void NetworkRespRegister(string str)
    {
        Response_Regist pack = JsonHelper.Deserialize<Response_Regist>(str);
        // Only status 0 is handled: it builds new GameData from the reply, with gameId turned into
        // a string, and opens the ranking; other statuses are ignored.
        if (pack.status == 0L)
        {
            BasketBallGame.instance.MyData = new GameData(new Player() { UserId = pack.userId, Token = pack.token, GameId = pack.gameId.ToString() });
            Singleton<ContextManager>.Instance.UIActive(this, false, new BaseContext(UIType.RankingListPanel));
        }
    }

    private void NetworkRespLogin(string obj)
    {
        Response_Login response = JsonHelper.Deserialize<Response_Login>(obj);
        Debug.Log("------>" + this + "NetworkRespLogin");
        switch (response.status)
        {
            case 0:
                {
                    // Uses the existing MyData.Self rather than fields of the reply, and sets the
                    // match user from it. The head sprite and ranking arrive through callbacks
                    // that write back into this Player.
                    Player data = BasketBallGame.instance.MyData.Self;
                    MatchHelper.SetUser(data.UserId, data.Token, data.Name, data.MyIcon);
                    PlayerHelper.GetHead(data.MyIcon, (sprite, op) =>
                    {
                        data.myIconSprite = sprite;
                    });
                    MatchHelper.GetUserRanking(data.UserId, data.Token, (UserRankingData da) =>
                    {
                        // An empty score becomes 0; otherwise it is parsed, so "37" sets both the
                        // local high score and BestScore to 37.
                        BasketBallGame.instance.LocalHigestScore = !string.IsNullOrEmpty(da.score) ? int.Parse(da.score) : 0;
                        data.BestScore = !string.IsNullOrEmpty(da.score) ? int.Parse(da.score) : 0;
                    });

                    // The registered flag is set and saved before the share action or the pending
                    // action runs.
                    BasketBallGame.instance.IsRegist = true;
                    BasketBallGame.instance.SaveData();

                    Debug.Log("BasketBallGame.instance.ShareLoginAct != null ");
                    Debug.Log(BasketBallGame.instance.ShareLoginAct != null);
                    Debug.Log("BasketBallGame.instance.IsShare");
                    Debug.Log(BasketBallGame.instance.IsShare);
                    // The share action runs only while a share is pending; otherwise it is
                    // cleared, so a handler left from an earlier share cannot fire on a later
                    // login.
                    if (BasketBallGame.instance.ShareLoginAct != null && BasketBallGame.instance.IsShare)
                    {

                        BasketBallGame.instance.ShareLoginAct();
                    }
                    else
                    {
                        BasketBallGame.instance.ShareLoginAct = null;
                    }
                    // Pending navigation is skipped during a share, because the share action
                    // decides where to go.
                    if (BasketBallGame.instance.IsShare == false && clictAct != null)
                    {
                        clictAct();

                        clictAct = null;
                    }


                    //友盟统计登陆事件
                    NotificationManager.Notify(GameAgentEvent.SignIn);
                    break;
                }
            default:
                {
                    // Failed logins are only logged, with the description from Code2Desc.
                    Debug.LogError("status=" + response.status + "--->" + IxvaTra.Network.NetworkCode.Code2Desc(response.status));
                    break;
                }
        }

    }
    private void ShareResponAct(string roomId)
    {
        // Joins the shared room with an empty password; NetworkRespJoinRoom handles the reply.
        BaskBallNetMessage.Instance.SendMsg(NetworkIOEmitType.join, JsonHelper.Serialize(new Request_JoinRoom() { roomId = roomId, pwd = string.Empty }));

    }
    private void NetworkRespJoinRoom(string obj)
    {
        Response_JoinRoom response = JsonHelper.Deserialize<Response_JoinRoom>(obj);

        Debug.Log("--------->269--->" + this + "------NetworkRespJoinRoom----->" + response.status);
        // A failed join opens the tips panel. Codes 424 and 425 get fixed Chinese prompts saying
        // the room is full or gone and offering a new room; other codes show their Code2Desc text,
        // and the share flag is cleared.
        if (response.status != 0)
        {
            tipsPanel.SetActive(true);
            tipsText.text = response.status == NetworkCode._424 ? "房间人已满\n是否创建一个新的房间" : response.status == NetworkCode._425 ? "房间已不存在\n是否创建一个新的房间" : IxvaTra.Network.NetworkCode.Code2Desc(response.status);
            BasketBallGame.instance.IsShare = false;
        }
        else
        {
            //友盟统计加入房间事件
            NotificationManager.Notify(GameAgentEvent.JoinRoom);

        }
    }

    private void NetworkRespChangePanel()
    {

        // Moves to RoomPanel, then queries the host again after one second through Invoke, which
        // still fires after the panel pauses.
        Singleton<ContextManager>.Instance.UIActive(Singleton<ContextManager>.Instance.GetBaseContext(this), false, new BaseContext(UIType.RoomPanel));
        Invoke("InquireHostEvent", 1F);
    }

    private void InquireHostEvent()
    {
        StartCoroutine("IeInquireHostEvent");
    }


    /// <summary>
    /// Waits for IsCon, then asks the host for this app key; the callback shows the link panel when
    /// data.open is true and stores the URL that the link button opens.
    /// </summary>
    private IEnumerator IeInquireHostEvent()
    {
        yield return new WaitUntil(() => BasketBallGame.instance.IsCon == true);
        Debug.Log("----->" + this + "IeInquireHostEvent--->BasketBallGame.instance.IsCon-->");
        Debug.Log(BasketBallGame.instance.IsCon);
        Debug.Log("----->" + this + "IeInquireHostEvent--->BasketBallGame.instance.IsCon-->");
        MatchHelper.InquireHost(AppConfig.appKey, data =>
        {
            Debug.LogWarning("------data.open--->");
            Debug.Log(data.open);
            Debug.Log("url" + data.url);
            Debug.LogWarning("------data.open--->");
            linkPanel.gameObject.SetActive(data.open);
            linkText = data.url;
        });
    }
}
