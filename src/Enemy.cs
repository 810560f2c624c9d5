/*
 * A hoop that scrolls left, optionally bobs up and down, scores when the ball passes through it,
 * and ends the run if the ball gets past it unscored. OnStart reinitializes a pooled instance,
 * caching child lookups on first use. Update moves the hoop and compares its x with the player
 * ball to spawn the next hoop, recycle this one or trigger game over. CircleBeHit updates the
 * combo, plays sounds and adds score locally or over the network. The combo and score state live
 * on BasketBallGame.instance and are shared by all hoops.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour, IBeHit
{
    private Transform thisTrans;
    private Transform circlr;
    private Transform beHitCircle;
    private Transform longString;
    private Collider2D[] allCollider2Ds;
    private Collider2D[] allThisColliders;

    public Action creatEnemyAct;
    public Action creatStarAct;
    public Action removeSelf;
    public int id;

    private int dir;

    public bool isPlusScore;
    public float angle = float.Epsilon;
    private Transform playerBallTrans;
    private float tempDir;
    public bool IsMove { get; set; }
    /// <summary>
    /// Called on a pass through the hoop. onScoreChanged receives the new local total, onCombo the
    /// combo count, and onCombo is only called for combos above 1.
    /// </summary>
    public void CircleBeHit(System.Action<int> onScoreChanged, System.Action<int> onCombo)
    {
        isPlusScore = true;

        // Turning off the ring colliders stops the same pass from scoring twice.
        ColliderActive(false);

        beHitCircle.gameObject.SetActive(true);
        if (creatStarAct != null) creatStarAct();

        // ScoreUnits is the combo. It restarts at 1 when ISScoreUnits is false and otherwise grows
        // by one, and ISScoreUnits is set true at the end. Example: three hits in a row give 1, 2
        // and 3 units.
        BasketBallGame.instance.ScoreUnits = !BasketBallGame.instance.ISScoreUnits ? 1 : BasketBallGame.instance.ScoreUnits + 1;

        if (BasketBallGame.instance.ISScoreUnits)
        {
            // Counts only hits that continue a combo; the first hit of a chain is not counted.
            LeveModeGamingData.hollowCount++;
        }
        

        // Keeps the longest combo seen in mySet.hollowContinuousCountInOnce.
        if (BasketBallGame.instance.ScoreUnits >= BasketBallGame.instance.mySet.hollowContinuousCountInOnce)
        {
            BasketBallGame.instance.mySet.hollowContinuousCountInOnce = BasketBallGame.instance.ScoreUnits;
        }

        //播放音效
        AudioData.AudioName audioName = BasketBallGame.instance.ScoreUnits == 1 ? AudioData.AudioName.combo1 :
                                        BasketBallGame.instance.ScoreUnits == 2 ? AudioData.AudioName.combo2 :
                                        BasketBallGame.instance.ScoreUnits == 3 ? AudioData.AudioName.combo3 :
                                        BasketBallGame.instance.ScoreUnits == 4 ? AudioData.AudioName.combo4 : AudioData.AudioName.combo5;

        // Combos of 5 and above share the combo5 sound. The volume goes 0.5 up to 4, then cycles
        // 0.6, 0.7, 0.5, 0.6, and stays at 0.7 from 9 on.
        float volume = BasketBallGame.instance.ScoreUnits <= 4 ? 0.5f :
                       BasketBallGame.instance.ScoreUnits == 5 ? 0.6f :
                       BasketBallGame.instance.ScoreUnits == 6 ? 0.7f :
                       BasketBallGame.instance.ScoreUnits == 7 ? 0.5f :
                       BasketBallGame.instance.ScoreUnits == 8 ? 0.6f : 0.7f;

        AudioManager.PlayVoice(audioName, volume);
        AudioManager.PhoneShake();

        // These two conditions are exact opposites, so each hit takes exactly one path. The points
        // equal the combo, e.g. a combo of 3 adds 3.
        if (BasketBallGame.instance.IsAlone || !BasketBallGame.instance.IsRegist)
        {
            BasketBallGame.instance.LocalThisScore += BasketBallGame.instance.ScoreUnits;
            onScoreChanged(BasketBallGame.instance.LocalThisScore);
        }

        if (BasketBallGame.instance.ScoreUnits > 1)
        {
            onCombo(BasketBallGame.instance.ScoreUnits);
        }
        
        if (BasketBallGame.instance.IsRegist && !BasketBallGame.instance.IsAlone)
        {
            Debug.Log("Enemy-->echo_all--->CircleBeHitplayerPlusScore");
            // Networked path: records the player's score plus the combo as a possible new record,
            // then broadcasts a playerPlusScore message with the user id and the added units.
            BasketBallGame.instance.CreatNewRecord(BasketBallGame.instance.MyData.Self.ThisScore + BasketBallGame.instance.ScoreUnits);
            Singleton<BaskBallNetMessage>.Instance.SendMsg(IxvaTra.Network.NetworkIOEmitType.echo_all, IxvaTra.JsonHelper.Serialize(new IxvaTra.Network.Request_Echo
            {
                type = UserDefinedType.playerPlusScore,
                content = IxvaTra.JsonHelper.Serialize(new PlusScore
                {
                    userId = BasketBallGame.instance.MyData.Self.UserId,
                    needPlus = BasketBallGame.instance.ScoreUnits,
                }),
            }));

        }

        BasketBallGame.instance.ISScoreUnits = true;
      
    }
    public void OnDis()
    {
        removeSelf();
        gameObject.SetActive(false);
    }

    private void Update()
    {
        
        // Every hoop freezes, scroll and bob alike, while the game disallows enemy movement.
        if (!BasketBallGame.instance.IsEnemyCanMove)
        {
            return;
        }

        if (IsMove)
        {
            // The ring bobs between local y −1.7 and 1.7; this lerp moves it 0.05 units per frame
            // in dir, so its speed depends on the frame rate.
            if (circlr.localPosition.y >= 1.7f)
            {
                dir = -1;
            }
            if (circlr.localPosition.y <= -1.7f)
            {
                dir = 1;
            }
            circlr.localPosition = Vector3.Lerp(circlr.localPosition,
                                                circlr.localPosition + new Vector3(0, 1, 0) * dir, 0.05f);
           
            for (int i = 0; i < allThisColliders.Length; i++)
            {
                // Keeps the root colliders' offset matched to the ring's current height.
                allThisColliders[i].offset = new Vector2(0, circlr.localPosition.y);
            }
        }
        // Lerp toward one unit left by deltaTime×2 moves the hoop left 2 units per second.
        thisTrans.position = Vector3.Lerp(thisTrans.position,
                                          thisTrans.position - new Vector3(1, 0, 0),
                                          Time.deltaTime * 2f);

        // Negative when the hoop is to the left of the ball, i.e. already passed.
        tempDir = thisTrans.position.x - playerBallTrans.position.x;

        // Once the hoop is 3.6 units behind the ball, it spawns the next hoop and returns to the
        // pool; clearing the action keeps the spawn to one.
        if (tempDir  < -3.6f && creatEnemyAct != null)
        {
            creatEnemyAct();
            OnDis();
            creatEnemyAct = null;
        }
        // 1.2 units behind without a score ends the run, and IsSelfOver keeps MySelfOver from
        // being called again.
        if (tempDir < -1.2f)
        {
            if (isPlusScore)
            {
                return;
            }
            else
            {
                if (BasketBallGame.instance.IsSelfOver)
                {
                    return;
                }
                //gameover
                Debug.Log("FixedUpdate++GameOver" + isPlusScore);
                BasketBallGame.instance.MySelfOver();
             
            }
        }

    }

    /// <summary>
    /// Callers must set IsMove and angle before this, because it reads both to show the string and
    /// to rotate the hoop.
    /// </summary>
    public void OnStart()
    {
        if (thisTrans == null)
        {
            thisTrans = transform;
            dir = 1;
            circlr = thisTrans.Find("CircleUp");
            beHitCircle = thisTrans.Find("CircleUp/CircleUpBeHit");
            longString = thisTrans.Find("LongString");
            allCollider2Ds = thisTrans.Find("CircleUp").GetComponentsInChildren<Collider2D>();
            allThisColliders = thisTrans.GetComponents<Collider2D>();
            playerBallTrans = PlayerBall.instance.transform;
        }



        for (int i = 0; i < allThisColliders.Length; i++)
        {
            allThisColliders[i].offset = Vector2.zero;
        }
        isPlusScore = false;
        circlr.localPosition = Vector3.zero;
        ColliderActive(true);

        circlr.gameObject.SetActive(true);
        // Only moving hoops show the long string.
        longString.gameObject.SetActive(IsMove);
        beHitCircle.gameObject.SetActive(false);

        thisTrans.localRotation = Quaternion.Euler(0, 0, angle);
        thisTrans.gameObject.SetActive(true);
    }


   /// <summary>
   /// Toggles only the colliders under CircleUp; the root colliders stay enabled.
   /// </summary>
   private void ColliderActive(bool active)
    {
        for (int i = 0; i < allCollider2Ds.Length; i++)
        {
            allCollider2Ds[i].enabled = active;
        }
    
    }
}
