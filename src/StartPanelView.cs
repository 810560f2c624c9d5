/*
 * The start screen, with buttons to create a room, join a room by a six-character number, or quit
 * to login. Both room buttons set the create/join flags on the local data before sending. Reply
 * handlers here and in SharePanelView use those flags to act only on replies matching the pending
 * request. A create reply stores the room id and host status, and a join reply clears host status;
 * either way a notification is raised. A change-panel reply moves to the room panel. OnEnter
 * localizes texts and subscribes, while OnPause unsubscribes and hides the tip popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using IxvaTra.Network;
using IxvaTra;
using System.Collections.Generic;

//界面上下文 直接继承开始游戏界面上下文内容都有开始游戏界面上下文构成
public class StartPanelContext : BaseContext
{
    /// <summary>
    /// Adds nothing beyond passing the UI type to BaseContext.
    /// </summary>
    public StartPanelContext(UIType uType) : base(uType)
    {

    }
}
//开始游戏界面 表现层 
public class StartPanelView : BaseView
{
    Transform thisTrans;
    Button creatRoomBtn;
    Button joinRoom;
    Button quitBtn;
    InputField inputRoomNumber;
    GameObject prepare;
    /// <summary>
    /// Every Text under this view, collected once on the first OnEnter and handed to LanguageHelper
    /// for localization.
    /// </summary>
    Text[] allNeed;

    //界面初始化
    private void Init()
    {
        if (thisTrans == null)
        {
            thisTrans = transform;
            inputRoomNumber = thisTrans.Find("Input").GetComponent<InputField>();
            prepare = thisTrans.Find("Prepare").gameObject;
            creatRoomBtn = thisTrans.Find("CreatRoomBtn").GetComponent<Button>();
            creatRoomBtn.onClick.RemoveAllListeners();
            //创建房间按钮
            creatRoomBtn.onClick.AddListener(() =>
            {
                // Set before sending so NetworkRespCreatRoom accepts the reply and the join
                // handlers ignore it.
                BasketBallGame.instance.MyData.IsCreatRoomDo = true;
                BasketBallGame.instance.MyData.IsJoinRoomDo = false;
                Singleton<BaskBallNetMessage>.Instance.SendMsg(NetworkIOEmitType.create, JsonHelper.Serialize(new Request_CreateRoom()
                {
                    cnt = 8,
                    type = 1
                }));
            });
            joinRoom = thisTrans.Find("JoinRoomBtn").GetComponent<Button>();
            joinRoom.onClick.RemoveAllListeners();
            //加入房间按钮
            joinRoom.onClick.AddListener(() =>
            {
                BasketBallGame.instance.MyData.IsCreatRoomDo = false;
                BasketBallGame.instance.MyData.IsJoinRoomDo = true;
                Debug.Log("---->" + inputRoomNumber.text.Length);
                // The room number must be exactly six characters; an empty field and a wrong
                // length each get their own tip instead of a request.
                if (inputRoomNumber.text.Length == 0 || (inputRoomNumber.text.Length != 6))
                {

                    string tips;
                    if (inputRoomNumber.text.Length == 0)
                    {
                        tips = "房间号不能为空";
                    }
                    else if (inputRoomNumber.text.Length != 6)
                    {
                        tips = "房间号输入有误";
                    }
                    else
                    {
                        tips = string.Empty;
                    }
                    StartCoroutine(TipsPanel(tips));

                }
                else
                {
                    Debug.Log("text--->" + inputRoomNumber.text);
                    Singleton<BaskBallNetMessage>.Instance.SendMsg(NetworkIOEmitType.join, JsonHelper.Serialize(new Request_JoinRoom()
                    {
                        roomId = inputRoomNumber.text,
                        pwd = string.Empty
                    }));
                    // Cleared after sending, so a retry requires typing the number again.
                    inputRoomNumber.text = string.Empty;

                }
            });

            quitBtn = thisTrans.Find("Quit").GetComponent<Button>();
            quitBtn.onClick.RemoveAllListeners();
            quitBtn.onClick.AddListener(() =>
            {
                // Closes this view's context and opens the login panel.
                Singleton<ContextManager>.Instance.UIActive(Singleton<ContextManager>.Instance.GetBaseContext(this), false, new BaseContext(UIType.LoginPanel));
            });
        }
    }
    public override void OnEnter(BaseContext bc)
    {
        base.OnEnter(bc);
        // Texts are collected before ChangeLanguage so localization covers every label on the
        // first entry.
        if (allNeed == null) allNeed = transform.GetComponentsInChildren<Text>();
        ChangeLanguage();
        Init();
        Singleton<BaskBallNetMessage>.Instance.CreatRoomRespAct += NetworkRespCreatRoom;
        Singleton<BaskBallNetMessage>.Instance.JoinRoomRespAct += NetworkRespJoinRoom;
        Singleton<BaskBallNetMessage>.Instance.ChangePanelRespAct += NetworkRespChangePanel;
        // A shared room id sends a join directly, marked as a join like the join button's.
        BasketBallGame.instance.ShareResponAct += ShareResponAct;
    }

    private void ChangeLanguage()
    {
        // Relocalizes only when the recorded language differs from the game setting or none is
        // recorded, then records the setting so later entries skip the work.
        if (BasketBallGame.instance.mySet.language != language || string.IsNullOrEmpty(language))
        {
            LanguageHelper.SetLanguage(allNeed);
            language = BasketBallGame.instance.mySet.language;
        }
    }

    public override void OnPause(BaseContext bc)
    {
        base.OnPause(bc);
        Singleton<BaskBallNetMessage>.Instance.CreatRoomRespAct -= NetworkRespCreatRoom;
        Singleton<BaskBallNetMessage>.Instance.JoinRoomRespAct -= NetworkRespJoinRoom;
        Singleton<BaskBallNetMessage>.Instance.ChangePanelRespAct -= NetworkRespChangePanel;
        BasketBallGame.instance.ShareResponAct -= ShareResponAct;
        // Hides any tip left visible so it does not reappear when the view returns.
        prepare.SetActive(false);
    }
    /// <summary>
    /// 创建房间回调
    /// </summary>
    private void NetworkRespCreatRoom(string str)
    {
        // Ignores the reply unless a create request is pending and no join is.
        if (!BasketBallGame.instance.MyData.IsCreatRoomDo || BasketBallGame.instance.MyData.IsJoinRoomDo)
        {
            return;
        }
        Response_CreateRoom roomCreateResult = JsonHelper.Deserialize<Response_CreateRoom>(str);
        if (roomCreateResult.status == 0)
        {
            Debug.Log("房间创建成功" + roomCreateResult.roomId);
            BasketBallGame.instance.MyData.Self.RoomId = roomCreateResult.roomId;
            BasketBallGame.instance.MyData.IsHomeOwner = true;
            // Host status, room id and Ready are all set before CreateRoom fires, so listeners see
            // the finished state.
            BasketBallGame.instance.MyData.Self.Status = Player.ePlayerStatus.Ready;

            Debug.Log(BasketBallGame.instance.MyData.Self.RoomId);
            Debug.Log(roomCreateResult.roomId);
            NotificationManager.Notify(GameAgentEvent.CreateRoom, null);
        }
        else
        {
            Debug.LogError("status" + roomCreateResult.status + "------->" + NetworkCode.Code2Desc(roomCreateResult.status));
        }
    }

    private void NetworkRespJoinRoom(string obj)
    {
        Debug.Log("Check, NetworkRespJoinRoom: " + obj);
        Response_JoinRoom roomJoineResult = JsonHelper.Deserialize<Response_JoinRoom>(obj);
        // The reply is parsed before this check, so a reply meant for a create is still
        // deserialized and then dropped.
        if (BasketBallGame.instance.MyData.IsCreatRoomDo || !BasketBallGame.instance.MyData.IsJoinRoomDo)
        {
            return;
        }
        if (roomJoineResult.status == 0)
        {
            BasketBallGame.instance.MyData.IsHomeOwner = false;
            Debug.Log(BasketBallGame.instance.MyData.Self);
            Debug.Log(string.Format("Check, Notification: {0}, {1}", "UmengHelperEvent_JoinRoom", BasketBallGame.instance.IsShare));

            NotificationManager.Notify(GameAgentEvent.JoinRoom, null);
        }
        else
        {
            //错误业务逻辑处理
            Debug.LogError("roomJoineResult.status" + roomJoineResult.status + "---" + NetworkCode.Code2Desc(roomJoineResult.status));
            // Failures are also shown to the player as a one-second tip with the code's
            // description.
            StartCoroutine(TipsPanel(NetworkCode.Code2Desc(roomJoineResult.status)));
        }

    }

    void ShareResponAct(string roomId)
    {
        BasketBallGame.instance.MyData.IsCreatRoomDo = false;
        BasketBallGame.instance.MyData.IsJoinRoomDo = true;
        // Sends the same request as the join button, with an empty password, but skips the
        // six-character check on the room id.
        Singleton<BaskBallNetMessage>.Instance.SendMsg(NetworkIOEmitType.join, JsonHelper.Serialize(new Request_JoinRoom()
        {
            roomId = roomId,
            pwd = string.Empty
        }));
    }

    /// <summary>
    /// 切换界面
    /// </summary>
    private void NetworkRespChangePanel()
    {
        Debug.Log("StartPanelView--->NetworkRespChangePanel-->收到跳转界面");
        // Closes this view and opens the room panel, then marks the local player Ready.
        Singleton<ContextManager>.Instance.UIActive(Singleton<ContextManager>.Instance.GetBaseContext(this), false, new BaseContext(UIType.RoomPanel));
        BasketBallGame.instance.MyData.Self.Status = Player.ePlayerStatus.Ready;
    }
    //协程方法
    IEnumerator TipsPanel(string str)
    {
        // The tip text is set before the popup is shown, and the popup hides after one second of
        // scaled game time.
        prepare.transform.Find("Bg/PrepareTipsText").GetComponent<Text>().text = str;
        prepare.SetActive(true);
        yield return new WaitForSeconds(1);
        prepare.SetActive(false);
    }

}
