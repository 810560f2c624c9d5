/*
 * Runs the room lobby screen. It caches the panel's child transforms and buttons once, then
 * redraws the home owner slot and four other-player slots from the shared
 * BasketBallGame.instance.MyData. OnEnter subscribes handlers to the network message singleton and
 * the share event, and OnPause removes the same set, so the panel reacts only while it is active.
 * Ready changes travel as echo messages that carry a serialized PrepareGame; each receiver updates
 * the matching player's status and redraws through UpdateMsg. The home owner starts a match by
 * sending stop_join, and a success reply broadcasts a panel change that moves every client to the
 * gaming panel.
 */
using UnityEngine;
using UnityEngine.UI;
using IxvaTra;
using IxvaTra.Network;
using System.Collections;
using System.Collections.Generic;

public class RoomPanelView : BaseView
{
    Transform thisTrans;
    Transform homeOwner;
    Transform allOtherPlayerTrans;
    /// <summary>
    /// Seats 0 to 3 for other players; index i in each of these arrays is the same seat, filled by
    /// Init from the children of AllPlayer/Other in child order.
    /// </summary>
    Transform[] allOtherPlayerArray = new Transform[4];
    Button[] allOtherPlayerBeRemoveButtonArray = new Button[4];
    Button[] allOtherPlayerShareRoomButtonArray = new Button[4];
    GameObject[] allOtherPlayerShareRoomPanelArray = new GameObject[4];
    Button[] allOtherPlayerRemoveButtonArray = new Button[4];
    GameObject prepare;
    Text roomNumber;
    Text startBtnText;
    Button backBtn;
    Button startBtn;
    Button prepareBtn;
    /// <summary>
    /// Index 0 belongs to Self and indices 1 to 4 to Other[0] to Other[3]; Init replaces this array
    /// with whatever Resources.LoadAll returns, so its length then depends on that folder's
    /// contents.
    /// </summary>
    Sprite[] allPlayerImage = new Sprite[5];
    /// <summary>
    /// Border colours by the same indexing as allPlayerImage, filled once in Init.
    /// </summary>
    Color[] allBorder = new Color[5];


    public override void OnEnter(BaseContext bc)
    {
        base.OnEnter(bc);
        // Init runs before any handler is subscribed, so the first layout is drawn before a
        // network update can call UpdateMsg.
        Init();
        Singleton<BaskBallNetMessage>.Instance.StopJoinRoomRespAct += NetworkRespStopJoinRoom;
        Singleton<BaskBallNetMessage>.Instance.RoomUpdateRespAct += UpdateMsg;
        Singleton<BaskBallNetMessage>.Instance.OtherSendMsgRespAct += OtherSendMsgToMe;
        Singleton<BaskBallNetMessage>.Instance.LeaveRoomRespAct += NetworkRespLeaveRoom;
        Singleton<BaskBallNetMessage>.Instance.ChangePanelRespAct += NetworkRespChangePanel;
        Singleton<BaskBallNetMessage>.Instance.BeTick += BeTick;
        BasketBallGame.instance.ShareResponAct += ShareResponAct;
        BasketBallGame.instance.IsShare = false;
        PrepareBtnClick();
        // Sends status "1" for Self in a prepareGame echo whatever the role, after the message
        // PrepareBtnClick may have just sent with the toggled status.
        Singleton<BaskBallNetMessage>.Instance.SendMsg(NetworkIOEmitType.echo, JsonHelper.Serialize(new Request_Echo() { type = UserDefinedType.prepareGame, content = JsonHelper.Serialize(new PrepareGame() { UserID = BasketBallGame.instance.MyData.Self.UserId, status = "1" }) }));
    }
    void OtherSendMsgToMe(string obj)
    {
        var echo = JsonHelper.Deserialize<Response_Echo>(obj);
        // Echo messages from other clients are dispatched by type; playerInfo is accepted and
        // ignored.
        switch (echo.type)
        {
            case UserDefinedType.playerInfo:
                break;
            case UserDefinedType.changeGamePanel:
                // Content "0" is the value NetworkRespStopJoinRoom broadcasts to the room.
                if (echo.content == "0")
                {
                    var data = BasketBallGame.instance.MyData;
                    // Closes this panel and opens the gaming panel, then invokes the optional
                    // Gaming2DActiveTrue callback if one is set.
                    Singleton<ContextManager>.Instance.UIActive(Singleton<ContextManager>.Instance.GetBaseContext(this), false, new BaseContext(UIType.GamingPanel));
                    if (BasketBallGame.instance.Gaming2DActiveTrue != null) BasketBallGame.instance.Gaming2DActiveTrue();
                    // Self and every Other get status 3 here, so all clients agree once the panel
                    // change arrives.
                    data.Self.Status = 3;
                    for (int i = 0; i < BasketBallGame.instance.MyData.Other.Count; i++)
                    {
                        data.Other[i].Status = 3;
                        // Other players take sprites and borders from index 1 (Self holds 0).
                        data.Other[i].myPlayerImage = allPlayerImage[i + 1];
                        data.Other[i].border = allBorder[i + 1];
                    }
                }
                break;
            case UserDefinedType.prepareGame:
                Debug.Log(echo.content);
                // The content field is itself a JSON string, so the PrepareGame is deserialized a
                // second time from it.
                var prepareMsg = JsonHelper.Deserialize<PrepareGame>(echo.content);
                Debug.Log(prepareMsg);
                Debug.Log(prepareMsg.UserID);
                Debug.Log(prepareMsg.status);
                // Only the first player whose UserId matches is updated; an unknown id changes
                // nothing, but the panel still redraws. Example: {UserID = X, status = "2"} sets
                // player X to 2. A non-numeric status makes int.Parse throw before the redraw.
                for (int k = 0; k < BasketBallGame.instance.MyData.Other.Count; k++)
                {
                    if (BasketBallGame.instance.MyData.Other[k].UserId == prepareMsg.UserID)
                    {
                        BasketBallGame.instance.MyData.Other[k].Status = int.Parse(prepareMsg.status);
                        break;
                    }
                }
                UpdateMsg();
                break;
        }
    }
    void NetworkRespStopJoinRoom(string obj)
    {
        Debug.Log("向房间内所有成员发送开始游戏的通知------------>几次");
        Response_StopJoinRoom resp = JsonHelper.Deserialize<Response_StopJoinRoom>(obj);
        // Status 0 is the success code; only then is Self set to 3 and the change broadcast to the
        // room with echo_all.
        if (resp.status == 0)
        {
            BasketBallGame.instance.MyData.Self.Status = 3;
            Singleton<BaskBallNetMessage>.Instance.SendMsg(NetworkIOEmitType.echo_all, JsonHelper.Serialize(new Response_Echo() { type = UserDefinedType.changeGamePanel, content = "0" }));
        }
        else
        {
            Debug.LogError("status" + resp.status + NetworkCode.Code2Desc(resp.status));
        }
    }
    void NetworkRespLeaveRoom(string obj)
    {
        Response_LeaveRoom leaveRoomResp = JsonHelper.Deserialize<Response_LeaveRoom>(obj);
        // A leave reply counts only when it succeeds and names this user; replies about other
        // users fall to the error log.
        if (leaveRoomResp.status == 0 && leaveRoomResp.userId == BasketBallGame.instance.MyData.Self.UserId)
        {
            // Resets the shared data and drops the owner flag and player list before returning to
            // the start panel.
            BasketBallGame.instance.MyData.Init();
            BasketBallGame.instance.MyData.IsHomeOwner = false;
            BasketBallGame.instance.MyData.Other = new List<Player>();
            Singleton<ContextManager>.Instance.UIActive(Singleton<ContextManager>.Instance.GetBaseContext(this), false, new BaseContext(UIType.StartPanel));
        }
        else
        {
            Debug.LogError("leaveRoomResp.userId" + leaveRoomResp.userId + "leaveRoomResp.status" + leaveRoomResp.status + "---" + NetworkCode.Code2Desc(leaveRoomResp.status));
        }
    }
    void OnP2PMessage(string obj)
    {
        UpdateMsg();
    }
    public override void OnPause(BaseContext bc)
    {
        base.OnPause(bc);
        // Each handler removed here must match one added in OnEnter, or a paused panel would keep
        // reacting to network events.
        Singleton<BaskBallNetMessage>.Instance.StopJoinRoomRespAct -= NetworkRespStopJoinRoom;
        Singleton<BaskBallNetMessage>.Instance.RoomUpdateRespAct -= UpdateMsg;
        Singleton<BaskBallNetMessage>.Instance.OtherSendMsgRespAct -= OtherSendMsgToMe;
        Singleton<BaskBallNetMessage>.Instance.LeaveRoomRespAct -= NetworkRespLeaveRoom;
        Singleton<BaskBallNetMessage>.Instance.ChangePanelRespAct -= NetworkRespChangePanel;
        Singleton<BaskBallNetMessage>.Instance.BeTick -= BeTick;
        BasketBallGame.instance.ShareResponAct -= ShareResponAct;
        GameData data = BasketBallGame.instance.MyData;
        // Copies the seat sprites into the players before leaving, with the same +1 offset used in
        // OtherSendMsgToMe.
        for (int i = 0; i < data.Other.Count; i++)
        {
            data.Other[i].myPlayerImage = allPlayerImage[i + 1];
            Debug.Log("data.Other[i].myPlayerImage----------->>>" + data.Other[i].myPlayerImage.name);
        }
    }
    void Init()
    {
        // A null thisTrans is the once-only guard: lookups and listener registration run on the
        // first call, and later calls from UpdateMsg or NetworkRespChangePanel only redraw.
        if (thisTrans == null)
        {
            thisTrans = transform;
            homeOwner = thisTrans.Find("AllPlayer/HomeOwner");
            allOtherPlayerTrans = thisTrans.Find("AllPlayer/Other");
            prepare = thisTrans.Find("Prepare").gameObject;
            allPlayerImage = Resources.LoadAll<Sprite>("Texture/AllPnayerImage");
            // Fixed colours by index: 0 for Self, 1 to 4 for the seats.
            for (int i = 0; i < 5; i++)
            {
                switch (i)
                {
                    case 0:
                        allBorder[0] = new Color(250f / 255f, 183f / 255f, 0f / 255f, 1f);
                        break;
                    case 1:
                        allBorder[1] = new Color(1f / 255f, 207f / 255f, 251f / 255f, 1f);
                        break;
                    case 2:
                        allBorder[2] = new Color(0f / 255f, 1f, 132f / 255f, 1f);
                        break;
                    case 3:
                        allBorder[3] = new Color(230f / 255f, 13f / 255f, 183f / 255f, 1f);
                        break;
                    case 4:
                        allBorder[4] = new Color(1f, 6f / 255f, 0f / 255f, 1f);
                        break;

                    default:
                        break;
                }
            }
            BasketBallGame.instance.MyData.Self.myPlayerImage = allPlayerImage[0];
            BasketBallGame.instance.MyData.Self.border = allBorder[0];
            for (int i = 0; i < 4; i++)
            {
                // The copy gives each lambda its own seat; capturing i would make every listener
                // see the loop's final value, 4.
                int seat = i;
                allOtherPlayerArray[i] = allOtherPlayerTrans.GetChild(i);
                allOtherPlayerArray[i].gameObject.AddComponent<RoomIconHelper>();

                allOtherPlayerShareRoomPanelArray[i] = allOtherPlayerArray[i].Find("Invite").gameObject;

                allOtherPlayerBeRemoveButtonArray[i] = allOtherPlayerArray[i].Find("Contour/Border").GetComponent<Button>();
                allOtherPlayerShareRoomButtonArray[i] = allOtherPlayerArray[i].Find("Invite/AddPlayer").GetComponent<Button>();
                // Clicking a seat's border toggles its remove button, and only the owner can do
                // that; the invite button starts a share.
                allOtherPlayerBeRemoveButtonArray[i].onClick.AddListener(() => { ActiveRemoveBtn(seat); });
                allOtherPlayerShareRoomButtonArray[i].onClick.AddListener(() => { ShareRoom(seat); });

                allOtherPlayerRemoveButtonArray[i] = allOtherPlayerArray[i].Find("Remove").GetComponent<Button>();
                allOtherPlayerRemoveButtonArray[i].onClick.AddListener(() =>
                    {
                        // Kicks with the UserId of Other[seat] read at click time, then hides the
                        // remove button.
                        Singleton<BaskBallNetMessage>.Instance.SendMsg(NetworkIOEmitType.tick, BasketBallGame.instance.MyData.Other[seat].UserId);
                        allOtherPlayerRemoveButtonArray[seat].gameObject.SetActive(false);
                    });
            }
            roomNumber = thisTrans.Find("RoomNumber/Text").GetComponent<Text>();
            startBtnText = thisTrans.Find("StartGameBtn/Text").GetComponent<Text>();
            startBtn = thisTrans.Find("StartGameBtn").GetComponent<Button>();
            // Clears listeners before adding, so the start button carries only the handler below.
            startBtn.onClick.RemoveAllListeners();
            startBtn.onClick.AddListener(() =>
            {
                // One button serves both roles: StartBtnClick acts only for the owner, and
                // PrepareBtnClick only for everyone else.
                StartBtnClick();
                PrepareBtnClick();
            });
            backBtn = thisTrans.Find("BackButton").GetComponent<Button>();
            backBtn.onClick.RemoveAllListeners();
            backBtn.onClick.AddListener(() =>
            {
                // Only requests leaving; the panel switches when NetworkRespLeaveRoom gets a
                // matching reply.
                Singleton<BaskBallNetMessage>.Instance.SendMsg(NetworkIOEmitType.leave, string.Empty);
            });
        }
        GameData data = BasketBallGame.instance.MyData;
        // For a non-owner, the owner is found in Other by RoomerID, and every seat is given its
        // border by index.
        if (!data.IsHomeOwner)
        {
            Player hOwer = null;
            for (int i = 0; i < data.Other.Count; i++)
            {
                Debug.Log(data.Other[i].UserId);
                if (data.Other[i].UserId == data.RoomerID)
                {
                    hOwer = data.Other[i];
                }
                data.Other[i].border = allBorder[i + 1];
            }
            Debug.Log("data.RoomerID" + data.RoomerID);
            Debug.Log(hOwer.UserId);
            // The owner is shown as Ready unless its status is 3, in which case the Gaming marker
            // on the owner icon is turned on.
            if (hOwer.Status != 3) hOwer.Status = Player.ePlayerStatus.Ready;
            if (hOwer.Status == 3)
            {
                homeOwner.Find("Contour/Icon/IconImage/Gaming").gameObject.SetActive(true);
            }
        }
        Debug.Log("---------->" + this + "-------data.Self.MyIcon---->" + data.Self.MyIcon);
        homeOwner.gameObject.SetActive(true);
        // The owner sees its own data in the home owner slot; a non-owner gets that slot filled
        // asynchronously by LoadHOwer.
        if (data.IsHomeOwner)
        {
            homeOwner.Find("PlayerName").GetComponent<Text>().text = data.Self.Name;
            homeOwner.Find("Contour/Icon/IconImage").GetComponent<Image>().sprite = data.Self.myIconSprite;
            homeOwner.Find("Contour").GetComponent<Image>().color = data.Self.border;
			homeOwner.Find("Contour/Border").GetComponent<Image>().color = data.Self.border;
            startBtnText.text = "开  始";
        }
        else
        {

            int hOwerIndex = data.Other.FindIndex(o => { return o.UserId == data.RoomerID; });
            Debug.Log(("hOwer.UserId------------->" + data.Other[hOwerIndex].UserId));
            StartCoroutine(LoadHOwer(hOwerIndex));
            // The label follows Self's status: one text while Ready, the other otherwise.
            startBtnText.text = data.Self.Status == Player.ePlayerStatus.Ready ? "取消准备" : "准  备";
        }
        Debug.Log(homeOwner.Find("PlayerName").GetComponent<Text>().text);
        roomNumber.text = BasketBallGame.instance.MyData.Self.RoomId.ToString();
        Debug.Log("data.Other.Count-------->" + data.Other.Count);
        // Example with Other.Count = 2: seats 0 and 1 show players, seat 2 is visible with its
        // invite panel, and seat 3 is hidden; with 4 players all seats show and no invite panel
        // does.
        for (int i = 0; i < 4; i++)
        {
            allOtherPlayerArray[i].gameObject.SetActive(i <= data.Other.Count);
            allOtherPlayerShareRoomPanelArray[i].SetActive(i == data.Other.Count);
            if (i < data.Other.Count)
            {
                Player player = data.Other[i];
                Debug.Log(player.Name);
                // A seat whose player is the room owner is given Self instead, so for a non-owner
                // the owner's place in Other displays the local player.
                allOtherPlayerArray[i].GetComponent<RoomIconHelper>().ThisPlayer = (player.UserId == data.RoomerID) ? data.Self : player;
            }
        }
    }
    /// <summary>
    /// Fills the home owner slot for a non-owner: it shows any cached icon at once, requests the
    /// profile, then waits for both the name and the head sprite before applying the sprite and
    /// border.
    /// </summary>
    IEnumerator LoadHOwer(int oWer)
    {
        Debug.Log("oWer" + oWer);
        bool isNameCreat = false;
        int count = 0;
        if (BasketBallGame.instance.MyData.Other[oWer].myIconSprite != null)
        {
            homeOwner.Find("Contour/Icon/IconImage").GetComponent<Image>().sprite = BasketBallGame.instance.MyData.Other[oWer].myIconSprite;
        }
        if (count == 0)
        {
            count++;
            // The profile callback stores the nickname and picture, shows the name, then asks
            // PlayerHelper.GetHead to load the head sprite into the player.
            MatchHelper.GetUser(BasketBallGame.instance.MyData.Other[oWer].UserId, (data) =>
            {
                BasketBallGame.instance.MyData.Other[oWer].Name = data.user.nickName;
                homeOwner.Find("PlayerName").GetComponent<Text>().text = BasketBallGame.instance.MyData.Other[oWer].Name;
                isNameCreat = true;
                BasketBallGame.instance.MyData.Other[oWer].MyIcon = data.user.pic;
                PlayerHelper.GetHead(BasketBallGame.instance.MyData.Other[oWer].MyIcon, (sprite, output) =>
                {

                    BasketBallGame.instance.MyData.Other[oWer].myIconSprite = sprite;

                }, null);
            });
        }

        // A name already known is shown at once, unless the profile callback has already set it.
        if (!string.IsNullOrEmpty(BasketBallGame.instance.MyData.Other[oWer].Name)&&!isNameCreat)
        {
            homeOwner.Find("PlayerName").GetComponent<Text>().text = BasketBallGame.instance.MyData.Other[oWer].Name;
            isNameCreat = true;
        }
        // Goes on once the name is shown, known on entry or filled in by the profile request.
        yield return new WaitUntil(() => isNameCreat);
        // Waits for the head sprite set by GetHead's callback; if it never arrives, the coroutine
        // stays suspended and the border is never applied.
        yield return new WaitUntil(() => { return BasketBallGame.instance.MyData.Other[oWer].myIconSprite != null; });

        homeOwner.Find("Contour/Icon/IconImage").GetComponent<Image>().sprite = BasketBallGame.instance.MyData.Other[oWer].myIconSprite;
        homeOwner.Find("Contour").GetComponent<Image>().color = BasketBallGame.instance.MyData.Other[oWer].border;
		homeOwner.Find("Contour/Border").GetComponent<Image>().color = BasketBallGame.instance.MyData.Other[oWer].border;
    }
    /// <summary>
    /// Non-owners cannot reveal the remove buttons; for the owner each click flips that seat's
    /// button.
    /// </summary>
    void ActiveRemoveBtn(int i)
    {
        if (!BasketBallGame.instance.MyData.IsHomeOwner)
        {
            return;
        }
        allOtherPlayerRemoveButtonArray[i].gameObject.SetActive(!allOtherPlayerRemoveButtonArray[i].gameObject.activeSelf);
    }
    /// <summary>
    /// The seat index is only logged; the share request carries the room id in the link's query
    /// string after the ShareStart notification is sent.
    /// </summary>
    void ShareRoom(int i)
    {
        Debug.Log("RoomPanelView---->ShareRoom--->name--->" + i);
        Debug.Log("RoomPanelView---->ShareRoom--->BasketBallGame.instance.MyData.Other.Count--->" + BasketBallGame.instance.MyData.Other.Count);
        string _roomNumber = BasketBallGame.instance.MyData.Self.RoomId;
        Debug.LogWarning(this + "ShareRoom+++_roomNumber" + _roomNumber);

        NotificationManager.Notify(GameAgentEvent.ShareStart, new ShareData { type = ShareType.Invited });

        SystemInteractor.Inst.Send(new InteractionData()
        {
            Type = InteractionType.Request_Share,
            Contents = JsonHelper.Serialize(new Request_Share()
            {
                Platform = BasketBallGame.instance.MyData.Self.Platform,
                Title = "我在跳跃篮球中创建了一个房间，等你来挑战！",
                Content = "时下最火的多人篮球对抗游戏，还不玩就out啦～",
                Cover = "https://cdn.game.example/u3d/Basketball/iconfx.png",
                Url = "https://YOUR_MLINKS_APP_ID.mlinks.cc/YOUR_MLINKS_KEY?id=" + _roomNumber,
            })
        });
    }
    /// <summary>
    /// Being kicked resets the shared data just as leaving does, but returns to the login panel.
    /// </summary>
    void BeTick()
    {
        Debug.Log("RoomPanelView---->BeTick");
        BasketBallGame.instance.MyData.Init();
        BasketBallGame.instance.MyData.IsHomeOwner = false;
        BasketBallGame.instance.MyData.Other = new List<Player>();
        Singleton<ContextManager>.Instance.UIActive(Singleton<ContextManager>.Instance.GetBaseContext(this), false, new BaseContext(UIType.LoginPanel));
    }
    /// <summary>
    /// Starting needs the owner role, at least one other player and every other player Ready.
    /// Example: statuses [Ready, 2] fail at the second player, show the message and send nothing.
    /// On success stop_join is sent, and its reply arrives in NetworkRespStopJoinRoom.
    /// </summary>
    void StartBtnClick()
    {
        var data = BasketBallGame.instance.MyData;
        if (!data.IsHomeOwner)
        {
            return;
        }
        if (data.Other.Count == 0)
        {

            StartCoroutine(PlayerNotReady("等待其他玩家加入"));
            return;
        }
        for (int i = 0; i < data.Other.Count; i++)
        {

            if (data.Other[i].Status != Player.ePlayerStatus.Ready)
            {
                Debug.LogError("玩家" + data.Other[i].UserId + "未准备");
                StartCoroutine(PlayerNotReady("还有玩家没有准备!"));
                return;
            }
        }
        Debug.Log(this + "--->Send");
        Singleton<BaskBallNetMessage>.Instance.SendMsg(NetworkIOEmitType.stop_join, string.Empty);

    }
    /// <summary>
    /// Reuses the Prepare object as a one-second message box.
    /// </summary>
    IEnumerator PlayerNotReady(string str)
    {
        prepare.transform.Find("Bg/Text").GetComponent<Text>().text = str;
        prepare.SetActive(true);
        yield return new WaitForSeconds(1f);
        prepare.SetActive(false);
    }
    void PrepareBtnClick()
    {
        var data = BasketBallGame.instance.MyData;
        if (data.IsHomeOwner)
        {
            return;
        }
        // Toggle rule: Ready becomes 2, and any other status becomes Ready.
        int newStatus = BasketBallGame.instance.MyData.Self.Status == Player.ePlayerStatus.Ready ? 2 : Player.ePlayerStatus.Ready;
        Debug.Log("---status--->" + newStatus);
        // Peers are told before the local status changes; the label and the redraw then follow the
        // new value.
        Singleton<BaskBallNetMessage>.Instance.SendMsg(NetworkIOEmitType.echo, JsonHelper.Serialize(new Request_Echo() { type = UserDefinedType.prepareGame, content = JsonHelper.Serialize(new PrepareGame() { UserID = data.Self.UserId, status = newStatus.ToString() }) }));
        BasketBallGame.instance.MyData.Self.Status = newStatus;
        Debug.Log(this + "------>status" + newStatus);
        Debug.Log(newStatus == Player.ePlayerStatus.Ready);
        startBtnText.text = newStatus == Player.ePlayerStatus.Ready ? "取消准备" : "准  备";
        Debug.Log(startBtnText.text);
        UpdateMsg();
    }
    /// <summary>
    /// The string parameter lets this be subscribed to RoomUpdateRespAct and also be called with no
    /// argument.
    /// </summary>
    void UpdateMsg(string str = "")
    {
        Debug.Log(this + "----------->UpdateMsg");
        GameData data = BasketBallGame.instance.MyData;
        for (int i = 0; i < data.Other.Count; i++)
        {
            // Borders are reassigned by seat each time, since the seats may have moved after a
            // room update.
            data.Other[i].border = allBorder[i + 1];
        }
        Debug.Log("IsHomeOwner--------->" + data.IsHomeOwner + "Other.Count--->" + data.Other.Count);
        // The owner gets a full Init redraw; a non-owner redraws the owner slot and the seats
        // here.
        if (data.IsHomeOwner)
        {
            Init();

        }
        else
        {
            int hOwerIndex = data.Other.FindIndex(o => { return o.UserId == data.RoomerID; });
            // Only hides the Gaming marker when the owner's status is not 3; turning it on happens
            // in Init.
            if (data.Other[hOwerIndex].Status != 3)
            {
                homeOwner.Find("Contour/Icon/IconImage/Gaming").gameObject.SetActive(false);
            }
            Debug.Log("hOwer.UserId------------->" + data.Other[hOwerIndex].UserId);
            StartCoroutine(LoadHOwer(hOwerIndex));
            for (int i = 0; i < 4; i++)
            {
                if (i < data.Other.Count)
                {
                    Player player = data.Other[i];
                    allOtherPlayerArray[i].GetComponent<RoomIconHelper>().ThisPlayer = (player.UserId == data.RoomerID) ? data.Self : player;
                }
                allOtherPlayerArray[i].gameObject.SetActive(i <= data.Other.Count);
				allOtherPlayerShareRoomPanelArray[i].SetActive(i == data.Other.Count);
            }
        }
    }
    /// <summary>
    /// Redraws only when the stored room id differs from the one on screen.
    /// </summary>
    void NetworkRespChangePanel()
    {
        if (BasketBallGame.instance.MyData.Self.RoomId == roomNumber.text)
        {
            return;
        }

        Init();
    }
    /// <summary>
    /// After the share panel's callback runs, the join flags are set and a join request is sent for
    /// the room id received, with an empty password.
    /// </summary>
    void ShareResponAct(string obj)
    {
        Singleton<ContextManager>.Instance.UIActive(new BaseContext(UIType.SharePanel), () =>
        {
            BasketBallGame.instance.MyData.IsCreatRoomDo = false;
            BasketBallGame.instance.MyData.IsJoinRoomDo = true;
            Singleton<BaskBallNetMessage>.Instance.SendMsg(NetworkIOEmitType.join, JsonHelper.Serialize(new Request_JoinRoom { roomId = obj, pwd = string.Empty }));
        });
    }
}
