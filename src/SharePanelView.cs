/*
 * A short-lived invitation popup. On entry it wires its reject and join buttons once, then starts
 * a five-second shrinking progress bar that closes the popup when it empties. It also subscribes
 * to join-room and leave-room replies from the network singleton, and pausing removes those
 * handlers and stops the countdown. The join button only sends a leave request. The leave reply,
 * when successful and for the local user, resets local room data and runs baseViewAct once. A join
 * reply closes the popup and raises JoinRoom, but only while the local flags mark a join in
 * progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using IxvaTra.Network;
using IxvaTra;

public class SharePanelView : BaseView
{
    /// <summary>
    /// Null until the first Init, so it doubles as the flag that limits child lookup and button
    /// wiring to one run.
    /// </summary>
    Transform thisTrans;
    Transform progressBar;
    Button rejectBtn;
    Button joinBtn;

    public override void OnEnter(BaseContext bc)
    {
        base.OnEnter(bc);
        Init();
        // Each subscription here has a matching removal in OnPause, so repeated enter/pause cycles
        // never stack duplicate handlers.
        Singleton<BaskBallNetMessage>.Instance.JoinRoomRespAct += NetworkRespJoinRoom;
        Singleton<BaskBallNetMessage>.Instance.LeaveRoomRespAct += NetworkRespLeaveRoom;
    }

    public override void OnPause(BaseContext bc)
    {
        base.OnPause(bc);
        Singleton<BaskBallNetMessage>.Instance.JoinRoomRespAct -= NetworkRespJoinRoom;
        Singleton<BaskBallNetMessage>.Instance.LeaveRoomRespAct -= NetworkRespLeaveRoom;
        // Stops the ScaleDown countdown so a paused popup cannot close itself through RejectClick.
        StopAllCoroutines();
    }
    private void Init()
    {
        if (thisTrans == null)
        {
            thisTrans = transform;
            progressBar = thisTrans.Find("ProgressBar/Center");
            rejectBtn = thisTrans.Find("RejectBtn").GetComponent<Button>();
            // Clearing listeners first guarantees each button has exactly one click handler.
            rejectBtn.onClick.RemoveAllListeners();
            rejectBtn.onClick.AddListener(RejectClick);
            joinBtn = thisTrans.Find("JoinBtn").GetComponent<Button>();
            joinBtn.onClick.RemoveAllListeners();
            joinBtn.onClick.AddListener(JoinClick);
        }
        // Reset on every entry so each countdown starts from a full-width bar.
        progressBar.localScale = Vector3.one;
        StartCoroutine("ScaleDown");
    }

    /// <summary>
    /// The join button sends a leave request with an empty payload; what follows depends on
    /// NetworkRespLeaveRoom handling the server's reply.
    /// </summary>
    private void JoinClick()
    {
        Singleton<BaskBallNetMessage>.Instance.SendMsg(NetworkIOEmitType.leave, string.Empty);
    }

    /// <summary>
    /// 界面 拒绝按钮
    /// </summary>
    private void RejectClick()
    {
        // Closes this view with no follow-up context; the countdown also ends here when it runs
        // out.
        Singleton<ContextManager>.Instance.UIActive(this, false, null);
    }

    /// <summary>
    /// 进度条结束关闭
    /// </summary>
    IEnumerator ScaleDown()
    {
        float tempTime = 5;
        while (tempTime > 0)
        {
            tempTime -= Time.deltaTime;
            // Width is remaining time times 0.2, so five seconds maps from 1.0 down to 0; for
            // example, after 2.5 seconds the scale is 0.5.
            progressBar.localScale = new Vector3(tempTime * 0.2f, 1, 1);
            yield return null;
        }
        if (tempTime <= 0)
        {
            // The last frame can push tempTime below zero, so the bar is pinned to exactly zero
            // width before closing.
            progressBar.localScale = new Vector3(0, 1, 1);
            RejectClick();
        }
    }

    private void NetworkRespLeaveRoom(string obj)
    {
        Response_LeaveRoom leaveRoomResp = JsonHelper.Deserialize<Response_LeaveRoom>(obj);
        // Only a successful reply about the local user counts; a leave reply for any other player
        // goes to the error log.
        if (leaveRoomResp.status == 0 && leaveRoomResp.userId == BasketBallGame.instance.MyData.Self.UserId)
        {
            BasketBallGame.instance.MyData.Init();
            BasketBallGame.instance.MyData.IsHomeOwner = false;
            // Clears the other players and drops host status so no earlier room membership
            // remains.
            BasketBallGame.instance.MyData.Other = new System.Collections.Generic.List<Player>();
            baseViewAct();
            // Cleared after the call so a later leave reply cannot run the same callback again.
            baseViewAct = null;
        }
        else
        {
            //错误业务逻辑处理
            Debug.LogError("leaveRoomResp.userId" + leaveRoomResp.userId + "leaveRoomResp.status" + leaveRoomResp.status + "---" + NetworkCode.Code2Desc(leaveRoomResp.status));
        }

    }
    private void NetworkRespJoinRoom(string obj)
    {
        Response_JoinRoom roomJoineResult = JsonHelper.Deserialize<Response_JoinRoom>(obj);
        // StartPanelView sets these flags before sending, so replies to a create request, or any
        // reply outside a join, are ignored here.
        if (BasketBallGame.instance.MyData.IsCreatRoomDo || !BasketBallGame.instance.MyData.IsJoinRoomDo)
        {
            return;
        }
        if (roomJoineResult.status == 0)
        {
            Singleton<ContextManager>.Instance.UIActive(this, false, null);
            // The popup closes first, and then other listeners learn of the successful join.
            NotificationManager.Notify(GameAgentEvent.JoinRoom, null);
        }
        else
        {
            //错误业务逻辑处理
            Debug.LogError("roomJoineResult.status" + roomJoineResult.status + "---" + NetworkCode.Code2Desc(roomJoineResult.status));
        }

    }
}
