/*
 * Serves as the game's entry point. It listens to SystemInteractor, caps the frame rate at 60,
 * sends the initialize request built from AppConfig, creates the manager singletons and adds the
 * BasketBallGame and EnemyManager components. OnInteract handles platform messages. Login and
 * share-push results are stored as closures in LoginAct and ShareAct, and each message except the
 * initialize response starts WaitForBasketBall, which runs any stored actions once
 * BasketBallGame.instance exists. This defers work that needs the game object until it has been
 * created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IxvaTra;
using IxvaTra.Network;
using UnityEngine;

public class GameRoot : MonoBehaviour, ISystemInteractorMessageHandler
{
    #region 通讯相关
    /// <summary>
    /// 保存平台返回结果的动作，在Basketball对象初始化后让它执行
    /// </summary>
    public Action LoginAct { get; set; }
    public Action ShareAct { get; set; }
    #endregion

    #region 脚本生命周期
    void Awake()
    {
        // Registers in Awake, before Start sends the initialize request.
        SystemInteractor.Inst.AddListener(this);
        Application.targetFrameRate = 60;
    }

    // Use this for initialization
    void Start()
    {
        SystemInteractor.Inst.Send(new InteractionData
        {
            Type = InteractionType.Request_Initialize,
            Contents = JsonHelper.Serialize(new Request_Initialize
            {
                TestMode = AppConfig.IsTestMode,
                Uri = AppConfig.uri,
                AppKey = AppConfig.appKey,
                AppSecret = AppConfig.appSecret,
                GameId = AppConfig.gameId,
            })
        });

        // Singleton creation and component setup follow the request being sent.
        Init();
    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion

    #region 数据初始化
    void Init()
    {
        Singleton<UIManager>.CreatInstance();
        Singleton<ContextManager>.CreatInstance();

        //各种Manager初始化
        Singleton<GameData>.CreatInstance();
        Singleton<BaskBallNetMessage>.CreatInstance();

        gameObject.AddComponent<BasketBallGame>();
        this.gameObject.AddComponent<EnemyManager>();
        MatchHelper.Initi(AppConfig.WebUrl_Head);


        //通知Umeng接口
        NotificationManager.Notify(GameAgentEvent.Initialze, null);
    }
    #endregion

    #region 平台消息及传值响应方法
    public void OnInteract(InteractionData data)
    {
        Debug.Log(this + "OnInteract  data" + data.Type);

        if (data.Type == InteractionType.Response_Initialize)
        {
            var recvData = JsonHelper.Deserialize<Response_Initialize>(data.Contents);
            // Returns early, so the initialize response starts no wait coroutine.
            BasketBallGame.instance.isHaveVirtualNavigation = recvData.ContainVirtualKeyboard;
            return;
        }

        if (data.Type == InteractionType.Response_PlatformLogin)
        {
            var msg = JsonHelper.Deserialize<Response_PlatformLogin>(data.Contents);
            Debug.Log(msg +"--->SetLoginAct");
            if (InteractionCode.Succeed(msg.Code))
            {
                //保存要赋值的动作，让basketball对象挂载好后使用
                LoginAct = () =>
                {
                    BasketBallGame.instance.MyData = new GameData(new Player
                    {
                        UserId = msg.UserId,
                        Token = msg.Token,
                        Name = msg.NickName,
                        MyIcon = msg.Head,
                        Platform = msg.Platform
                    });

                    if (BasketBallGame.instance.LoginEvent != null)
                    {
                        BasketBallGame.instance.LoginEvent(BasketBallGame.instance.MyData);
                    }
              
                    LoginAct = null;
                };
            }
        }

        // A share response only notifies analytics, then falls through to start the wait.
        if (data.Type == InteractionType.Response_Share)
        {
            Debug.Log("Check, " + "InteractionType.Response_Share, content: " + data.Contents);
            var msg = JsonHelper.Deserialize<Response_Share>(data.Contents);
            if (InteractionCode.Succeed(msg.Code))
            {
                //通知Umeng接口
                NotificationManager.Notify(GameAgentEvent.ShareEnd, null);
            }
        }
        if (data.Type == InteractionType.Push_Share)
        {
            var msg = JsonHelper.Deserialize<Push_Share>(data.Contents);
            if (InteractionCode.Succeed(msg.Code))
            {
            
                // A room id of "0" marks a leaderboard share; any other value is a room invite. A
                // registered player jumps to the room through ShareResponAct. An unregistered one
                // gets networking initialized and a ShareLoginAct stored that sends a join request
                // with an empty password.
                ShareAct = () =>
                {
                 
                    //类别为房间邀请
                    if (msg.RoomId != "0")
                    {
                        Debug.Log("受邀类别为房间邀请!");
                        //该用户是受邀请用户
                        BasketBallGame.instance.IsShare = true;
                        //已经登录过了 这进入房间
                        if (BasketBallGame.instance.IsRegist)
                        {
                            Debug.Log("已经登录过了。。直接跳转房间!");
                            BasketBallGame.instance.ShareResponAct.Invoke(msg.RoomId);
                            
                        }
                        //没有登录
                        else
                        {
                            Debug.Log("先登录注册!");
                            Singleton<BaskBallNetMessage>.Instance.Init();
                            BasketBallGame.instance.ShareLoginAct = () =>
                            {
                                Debug.Log("暂存事件有没有执行");
                                Singleton<BaskBallNetMessage>.Instance.SendMsg(NetworkIOEmitType.join, IxvaTra.JsonHelper.Serialize<Request_JoinRoom>(new IxvaTra.Network.Request_JoinRoom
                                {
                                    roomId = msg.RoomId,
                                    pwd = string.Empty,
                                }));
                            };
                        }
                        // Only the invite branch clears ShareAct, so a leaderboard-share closure
                        // stays set for later waits.
                        ShareAct = null;
                    }
                    else
                    {
                        Debug.Log("受邀类别为排行榜分享!");
                    }
                };

            }
        }
        Debug.Log("StartCoroutine(WaitForBasketBall)");
        // Each qualifying message starts its own wait, so several can be pending; each runs
        // whatever actions are set when it resumes.
        StartCoroutine("WaitForBasketBall");
    }

    IEnumerator WaitForBasketBall()
    {
        Debug.Log("BasketBallGame.instance == null");
        Debug.Log(BasketBallGame.instance == null);
        // Checked once per frame until the game component has set its instance.
        yield return new WaitUntil(() => BasketBallGame.instance != null);
     
        Debug.Log("LoginAct != null");
        Debug.Log(LoginAct != null);
        if (LoginAct != null)
        {
            LoginAct();
        }
        if (ShareAct != null)
        {
            ShareAct();
        }
    }
    #endregion
}
