/*
 * Runs the 2D gameplay scene. Two background strips scroll left and leapfrog each other. In
 * multiplayer, up to four opponent icons ease toward positions received over the network while
 * this player's own position is broadcast. OnEnter caches scene references through Init, resets
 * state with SetInit and subscribes to incoming messages; OnPush hides and resets the scene, and
 * OnDisable unsubscribes. The two dictionaries are keyed by user id and tie each opponent to an
 * icon slot and a latest target position. SetInit fills them, OtherSendMsgToMe updates the
 * targets, and Update reads both.
 */
using System;
using System.Collections.Generic;
using IxvaTra;
using IxvaTra.Network;
using UnityEngine;
using LitJson;
using Random = UnityEngine.Random;

public class Gaming2D : MonoBehaviour 
{
    /// <summary>
    /// Local start positions of the four opponent icon slots, captured once in Init and restored by
    /// SetInit.
    /// </summary>
    private Vector2[] allOtherIconStartPos = new Vector2[4];
    /// <summary>
    /// World positions of BG1 and BG2 as first found, put back on every reset.
    /// </summary>
    private Vector3[] allBGPos=new Vector3[2];
    private SpriteRenderer[] allOtherSprite = new SpriteRenderer[4];
    private Transform bg1, bg2, firstTimeTips;
    private Transform[] allOtherIconTrans = new Transform[4];
    private Dictionary<string, Transform> allOtherPlayerTransDic=new Dictionary<string, Transform>() ;
    private Dictionary<string ,Vector3> allOtherPlayerPosDic =new Dictionary<string, Vector3>(); 
    
    private Transform thisTrans, myPlayer, otherPlayers, allScore, allGamingScore;
    private Vector3 myStartPos;
    /// <summary>
    /// Frame counter that limits position broadcasts to every second qualifying Update.
    /// </summary>
    private int tempCount = 0;

	private void Start ()
	{

	}

	public void OnEnter()
	{
	    Debug.Log ("---Gaming2D---");
        gameObject.SetActive(true);
	    // Init must run before SetInit, which uses the cached transforms and start positions.
	    Init();
	    SetInit();
        BasketBallGame.instance.UpdateSkin(myPlayer);
	    BasketBallGame.instance._EnemyManager.CreatFirstCircle();
	    Singleton<BaskBallNetMessage>.Instance.OtherSendMsgRespAct += OtherSendMsgToMe;

    }
    public void OnPush()
    {
        gameObject.SetActive(false);
        SetInit();
    }

    public  void Init()
    {
        // The lookups run only on the first call, because thisTrans doubles as the done flag.
        if (thisTrans==null)
        {
            thisTrans = transform;
            bg1 = thisTrans.Find("BG1");
            bg2 = thisTrans.Find("BG2");
            allBGPos[0] = bg1.position;
            allBGPos[1] = bg2.position;
            firstTimeTips = thisTrans.Find("FirstTimeTips");
            otherPlayers = thisTrans.Find("AllPlayer/Other");
            // Expects AllPlayer/Other to have at least four children; slot i maps to child i.
            for (int i = 0; i < 4; i++)
            {
                allOtherIconTrans[i] = otherPlayers.GetChild(i);
                allOtherIconStartPos[i] = allOtherIconTrans[i].localPosition;
                allOtherSprite[i] = allOtherIconTrans[i].GetComponent<SpriteRenderer>();
            }
            myPlayer = PlayerBall.instance.transform;
            myStartPos = myPlayer.localPosition;
        }
    }
    /// <summary>
    /// 设置初始化
    /// </summary>
	public void SetInit()
	{
        myPlayer.localPosition = myStartPos;
        myPlayer.gameObject.SetActive(true);
	    IsFirstTimeTipsActive();
        bg1.position = allBGPos[0];
	    bg2.position = allBGPos[1];

        if (BasketBallGame.instance.IsAlone)//单人不需要获取其他人的数据
	    {
	        for (int i = 0; i < allOtherIconTrans.Length; i++)
	        {
	            allOtherIconTrans[i].gameObject.SetActive(false);
	        }

	        return;
	    }
	    GameData data = BasketBallGame.instance.MyData;
		for (int i = 0; i < allOtherIconTrans.Length; i++)
		{
		    // Slots beyond the opponent count get no id and are hidden. For example, with 2
		    // opponents, slots 0 and 1 receive ids and sprites, slots 2 and 3 are disabled, and
		    // all four return to their start positions.
		    if (i <  data.Other.Count)
		    {
		        allOtherPlayerTransDic[data.Other[i].UserId] = allOtherIconTrans[i];
		        allOtherPlayerPosDic[data.Other[i].UserId] = allOtherIconStartPos[i];
                allOtherSprite[i].sprite = data.Other[i].myPlayerImage;
		    }

            allOtherIconTrans[i].gameObject.SetActive(data.Other.Count>i );
            allOtherIconTrans[i].localPosition = allOtherIconStartPos[i];
		}
	}

    /// <summary>
    /// 判断首次提示是否需要激活
    /// </summary>
    private void IsFirstTimeTipsActive()
    {
        // Tips stay visible while gameTimes is below 3.
        firstTimeTips.gameObject.SetActive(BasketBallGame.instance.gameTimes < 3);
    }

    private void FixedUpdate()
	{
	}

    /// <summary>
    /// 收到另一个人发来的信息
    /// </summary>
    /// <param name="obj"></param>
    private void OtherSendMsgToMe(string obj)
    {
        Response_Echo response = JsonHelper.Deserialize<Response_Echo>(obj);
        switch (response.type)
        {
                case UserDefinedType.startGame:
                    firstTimeTips.gameObject.SetActive(false);
                    break;
                case UserDefinedType.playerPos:
                    PlayerPos playerPos = JsonHelper.Deserialize<PlayerPos>(response.content);
                    // Only the target is stored; Update eases the icon toward it, so messages need
                    // not arrive every frame.
                    allOtherPlayerPosDic[playerPos.UserId] = playerPos.GetPos();
                    break;
                case UserDefinedType.playerOver:
                    // Content holds the user id of the opponent whose game ended, and that
                    // opponent's icon is hidden.
                    allOtherPlayerTransDic[response.content].gameObject.SetActive(false);
                    break;
        }
    }
    private void Update()
    {
        if(!BasketBallGame.instance.IsBGCanMove) return;

        // When a strip falls 12 units behind the player's x, it jumps to 13.5 units past the other
        // strip, so the two keep alternating.
        if (bg1.localPosition.x <= myPlayer.transform.position.x - 12)
        {
            bg1.localPosition = bg2.localPosition + new Vector3(13.5f, 0, 0);
        }

        // Each frame the strip moves a Time.deltaTime*0.12 fraction of 13 units. At 60 fps that is
        // 0.002 × 13 ≈ 0.026 units per frame, about 1.56 units per second.
        bg1.localPosition = Vector3.Lerp(bg1.localPosition, bg1.localPosition - new Vector3(13, 0, 0), Time.deltaTime * 0.12f);

        if (bg2.localPosition.x <= myPlayer.transform.position.x - 12)
        {
            bg2.localPosition = bg1.localPosition + new Vector3(13.5f, 0, 0);
        }
        bg2.localPosition = Vector3.Lerp(bg2.localPosition, bg2.localPosition - new Vector3(13, 0, 0), Time.deltaTime * 0.12f);
        if(BasketBallGame.instance.IsAlone) return;
        if(BasketBallGame.instance.IsSelfOver) return;
        for (int i = 0; i < BasketBallGame.instance.MyData.Other.Count; i++)
        {
           // Each icon closes a deltaTime*10 fraction of its remaining gap per frame, about one
           // sixth at 60 fps, which smooths jumps between network updates.
           allOtherPlayerTransDic[BasketBallGame.instance.MyData.Other[i].UserId].position = Vector3.Lerp(allOtherPlayerTransDic[BasketBallGame.instance.MyData.Other[i].UserId].position, allOtherPlayerPosDic[BasketBallGame.instance.MyData.Other[i].UserId], Time.deltaTime * 10);
        }
        tempCount++;
        // Because tempCount resets at 2, the own position goes out on every second Update that
        // reaches this point.
        if (tempCount >= 2)
        {
            tempCount = 0;
        //没节两帧，发送自己的位置
            Vector3 pos = myPlayer.position;
            // The position travels as a PlayerPos JSON string nested inside the echo request's
            // content.
            Singleton<BaskBallNetMessage>.Instance.SendMsg(NetworkIOEmitType.echo, JsonHelper.Serialize(new Request_Echo { type = UserDefinedType.playerPos, content = JsonHelper.Serialize(new PlayerPos {UserId = BasketBallGame.instance.MyData.Self.UserId.ToString(),vx = pos.x,vy = pos.y,vz = pos.z}) }));
        }
    }

    /// <summary>
    /// 第一次游戏时候两个关闭提示
    /// </summary>
    public void Gaming2DGameStar()
    {
        firstTimeTips.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        // Pairs with the subscription in OnEnter so the hidden scene stops handling messages.
        Singleton<BaskBallNetMessage>.Instance.OtherSendMsgRespAct -= OtherSendMsgToMe;
    } 
}
