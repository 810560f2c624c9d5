/*
 * Runs one level of a side-scrolling ball game. OnEnter looks up the level's config and caches its
 * circle list. It resolves child objects once, resets the player, wings, backgrounds and death
 * lines, and then starts the IEGameStar per-frame coroutine and lays out the circles. TempPlayer,
 * added to the player object, forwards its physics events to TriggerEnter and CollisionEnter,
 * which count passes through circles, end the run or flag the level as passed. Either outcome
 * calls OnPause two seconds later, which saves progress and deactivates the panel so OnEnter can
 * run again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AllLeveGamingPanel : MonoBehaviour
{
    #region Param
    /// <summary>
    /// Counts level entries since the last reset; PlayEadvertising hands it to
    /// AdvertisementStrategy, whose callback sets it back to 0.
    /// </summary>
    private int times;
    private SingleLvConfig singleLvConfig;
    private Transform enemyPrefab;
    private Transform levelOkPrefab;
    [HideInInspector]
    public Dictionary<int, CircleConfig[]> AllLvCircleConfigDic = new Dictionary<int, CircleConfig[]>();
    private Transform thisTrans;
    /// <summary>
    /// Pool of circle objects reused across levels; entries beyond the current level's circle count
    /// are deactivated rather than destroyed.
    /// </summary>
    public List<Transform> allEnemyInScene = new List<Transform>();
    private LeveModeCameraFollow thisCamera;

    private Transform playerTrans;
    private Vector3 playerStartPos;
    private Quaternion playerStartRotation;
    private Transform deathLineUpTrans;
    private Transform deathLineDownTrans;
    private Rigidbody2D rg2D;
    private RigidbodyConstraints2D playerStartConstraints;
    private Transform[] allWing;
    /// <summary>
    /// Start positions of the two wings, restored by SetInit after a game over has flung the wings
    /// loose.
    /// </summary>
    private Vector2[] allWingVector2;

    /// <summary>
    /// Sized for three backgrounds; Init fills it from the children of AllBg.
    /// </summary>
    private Transform[] allBg = new Transform[3];
    private Vector3[] allBgPos = new Vector3[3];

    private Vector2 startPos = Vector2.zero;

    /// <summary>
    /// Stays false until the first tap, which switches the ball from kinematic to dynamic.
    /// </summary>
    private bool isMove;
    /// <summary>
    /// Set by TriggerEnter when the ball reaches the finish marker; IEGameStar then runs the
    /// success sequence.
    /// </summary>
    private bool isPassLevel = false;
    /// <summary>
    /// Keeps CollisionEnter from handling more than one GameOver-tagged hit per run.
    /// </summary>
    private bool isHitGameOver = false;
    private bool isOnEnter;

    /// <summary>
    /// Counts of ColliderUp and ColliderDown triggers entered since the last scored pass. A down
    /// entry that leaves down greater than up ends the run; e.g. up=1 then down=1 scores and both
    /// reset, but down=1 with up=0 is a game over.
    /// </summary>
    private int colliderUp = 0;
    private int colliderDown = 0;

    /// <summary>
    /// Root of the circle most recently scored, so CollisionEnter can ignore touching that same
    /// circle's rim.
    /// </summary>
    private Transform otherTrans;
    private Transform hollowShot;
    private TextMove textMove;

    private bool isEffectCreat;
    private GameObject effectPrefab;
    /// <summary>
    /// Non-null only while a fire effect exists; invoking it destroys the effect and clears the
    /// flag and itself.
    /// </summary>
    private Action removeEffect;
    /// <summary>
    /// Circle skin sprites loaded by UpdateCircleSkin and reapplied to pooled circles in
    /// CreatEnemy.
    /// </summary>
    private Sprite[] needChangeSprite = new Sprite[2];
    private Action succeedAct;
    private Action defeatedAct;
    #endregion

    #region Interface
    /// <summary>
    /// Ignored while a level is already running, until OnPause clears isOnEnter. The call order
    /// matters: Init must run before SetInit and SetLeveModeGamingDataInit, which use the
    /// transforms it resolves. SetCircleDic must run before CreatEnemy reads the cache.
    /// </summary>
    public void OnEnter(int lv, Action succ, Action def)
    {
        if (isOnEnter) return;

        isOnEnter = true;
        gameObject.SetActive(true);

        succeedAct = succ;
        defeatedAct = def;

        // Level configs are keyed by the level number as a string; a missing level makes the
        // dictionary lookup throw.
        singleLvConfig = BasketBallGame.instance.mySet.allLevelDic[lv.ToString()];

        SetCircleDic(lv);
        Init();
        SetLeveModeGamingDataInit();
        SetInit();
        LeveModeGameStart();

        times += 1;
    }
    private void PlayEadvertising()
    {
        AdvertisementStrategy.Instance.Set(times, () => times = 0);
    }
    public void OnPause()
    {
        // Keeps the best hollow count across runs; e.g. stored 5 and this run 3 keeps 5. The
        // shared count is then zeroed for the next run.
        singleLvConfig.alReadyCount = Mathf.Max(singleLvConfig.alReadyCount, LeveModeGamingData.hollowCount);
        LeveModeGamingData.hollowCount = 0;

        SetInit();
        thisTrans.gameObject.SetActive(false);

        IxvaTra.GoogleAdsHelper.HideBanner();
        BasketBallGame.instance.SaveData();

        // Stops the coroutine by the same string name it was started with in LeveModeGameStart.
        StopCoroutine("IEGameStar");
        // Cancels a still-pending scheduled OnPause when this is called directly, so it does not
        // run a second time.
        CancelInvoke();
        isOnEnter = false;

        if (removeEffect != null)
        {
            removeEffect();
            removeEffect = null;
        }
    }
    #endregion
    #region Func
    /// <summary>
    /// Resolves children and records start states only on the first call, detected by thisTrans
    /// still being null; SetInit later restores these recorded values.
    /// </summary>
    private void Init()
    {
        if (thisTrans == null)
        {
            times = 0;
            thisTrans = transform;
            thisCamera = thisTrans.Find("ThisCamera").GetComponent<LeveModeCameraFollow>();
            playerTrans = thisTrans.Find("Player");
            playerStartPos = playerTrans.localPosition;
            playerStartRotation = playerTrans.localRotation;

            enemyPrefab = thisTrans.Find("EnemyPrefab");
            levelOkPrefab = thisTrans.Find("LevelOverPrefab");

            // TempPlayer routes the player's trigger and collision events back to this panel.
            playerTrans.gameObject.AddComponent<TempPlayer>();

            Transform allBgTrans = thisTrans.Find("AllBg");
            for (int i = 0; i < allBgTrans.childCount; i++)
            {
                allBg[i] = allBgTrans.GetChild(i);
                allBgPos[i] = allBg[i].localPosition;
            }

            deathLineUpTrans = thisTrans.Find("DeathLineUp");
            deathLineDownTrans = thisTrans.Find("DeathLineDown");

            rg2D = playerTrans.GetComponent<Rigidbody2D>();
            playerStartConstraints = rg2D.constraints;

            allWing = new Transform[2];
            allWingVector2 = new Vector2[2];
            for (int i = 0; i < 2; i++)
            {
                allWing[i] = playerTrans.Find("Wing" + i.ToString());
                allWingVector2[i] = allWing[i].localPosition;
            }

            hollowShot = thisTrans.Find("HollowShot");
            textMove = hollowShot.GetComponent<TextMove>();

            effectPrefab = Resources.Load<GameObject>("Effect/LevelGamingFireball");

            LeveModeGamingData.LeveModePlayerSizeX = playerTrans.Find("Ball").GetComponent<RectTransform>().sizeDelta.x;

            LeveModeGamingData.leveModelPlayerOverAllLeveGamingPanelDo = null;
            // Publishes LeveModeGameOver as the shared end-of-run callback in LeveModeGamingData.
            LeveModeGamingData.leveModelPlayerOverAllLeveGamingPanelDo = LeveModeGameOver;
        }
    }


    /// <summary>
    /// Returns the level to its start state without rebuilding objects. It resets the flags and
    /// counters, backgrounds, wings, the ball's position, physics and constraints, the death lines,
    /// the skins and the camera.
    /// </summary>
    private void SetInit()
    {
        isPassLevel = false;
        isHitGameOver = false;

        colliderUp = 0;
        colliderDown = 0;

        for (int i = 0; i < allBgPos.Length; i++)
        {
            allBg[i].localPosition = allBgPos[i];
        }

        for (int i = 0; i < allWing.Length; i++)
        {
            // Wings are made kinematic and stilled before being moved back, undoing the dynamic
            // bodies CollisionEnter gives them on a game over.
            allWing[i].GetComponent<Rigidbody2D>().velocity = Vector3.zero;
            allWing[i].GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            allWing[i].localPosition = allWingVector2[i];
            allWing[i].localRotation = Quaternion.identity;
        }

        playerTrans.localPosition = playerStartPos;
        playerTrans.localRotation = playerStartRotation;

        // The ball stays kinematic until the first tap in IEGameStar makes it dynamic.
        rg2D.isKinematic = true;
        rg2D.velocity = Vector2.zero;
        rg2D.constraints = playerStartConstraints;

        isMove = false;
        hollowShot.gameObject.SetActive(false);
        // Gravity scales with the level config; e.g. gravityValue 1.5 gives a gravityScale of 270.
        rg2D.gravityScale = 180f * singleLvConfig.gravityValue;
        deathLineUpTrans.localPosition = new Vector2(0f, singleLvConfig.deathLineUp);
        deathLineDownTrans.localPosition = new Vector2(0f, singleLvConfig.deathLineDown);

        UpdateCircleSkin();
        BasketBallGame.instance.UpdateSkin(playerTrans);

        thisCamera.Stop();
        thisCamera.SetTag(playerTrans);
    }


    /// <summary>
    /// Loads the two sprites of the skin in use under the "circle" key and puts them on the prefab,
    /// so newly instantiated circles get the current skin.
    /// </summary>
    private void UpdateCircleSkin()
    {
        needChangeSprite[0] = Resources.Load<Sprite>("Texture/Skin/" + BasketBallGame.instance.mySet.allBeUsedSkinDic["circle"].iconName1);
        needChangeSprite[1] = Resources.Load<Sprite>("Texture/Skin/" + BasketBallGame.instance.mySet.allBeUsedSkinDic["circle"].iconName2);

        enemyPrefab.Find("CircleUp").GetComponent<Image>().sprite = needChangeSprite[0];
        enemyPrefab.Find("CircleUp/CircleDown").GetComponent<Image>().sprite = needChangeSprite[1];
    }

    #region
    /// <summary>
    /// Pushes per-level values into the static LeveModeGamingData read by other game code; e.g. a
    /// config horizontalSpeed of 2 gives 9 units of movement per frame.
    /// </summary>
    private void SetLeveModeGamingDataInit()
    {
        LeveModeGamingData.leveModelPlayerTrans = playerTrans;
        LeveModeGamingData.isLeveModePlayerOver = false;
        LeveModeGamingData.isCanMove = false;
        LeveModeGamingData.horizontalSpeed = 4.5f * singleLvConfig.horizontalSpeed;
        LeveModeGamingData.gTimes = singleLvConfig.gravityValue;
        LeveModeGamingData.ballForce = singleLvConfig.ballForce;
        LeveModeGamingData.scoreUnits = 1;
        LeveModeGamingData.iSScoreUnits = true;
        LeveModeGamingData.lv = singleLvConfig.lv;

    }
    #endregion


    /// <summary>
    /// Sets both wings to the same z rotation; IEGameStar lowers the angle by 3 per frame from 60,
    /// so a flap lasts 20 frames.
    /// </summary>
    private void Wing(int angle)
    {
        for (int i = 0; i < allWing.Length; i++)
        {
            allWing[i].localRotation = Quaternion.Euler(0f, 0f, angle);
        }
    }


    /// <summary>
    /// 游戏开始
    /// </summary>
    private void LeveModeGameStart()
    {
        thisTrans.gameObject.SetActive(true);
        // Started by name so StopCoroutine("IEGameStar") in OnPause and LeveModeGameOver can stop
        // it.
        StartCoroutine("IEGameStar");
        CreatEnemy();
    }

    /// <summary>
    /// 生成敌人
    /// </summary>
    private void CreatEnemy()
    {
        // Needs an entry for the level; SetCircleDic adds none when the level has no circles.
        CircleConfig[] allEnemyParam = AllLvCircleConfigDic[singleLvConfig.lv];
        GameObject enemyObj = null;
        float tempX = 0f;
        for (int i = 0; i < allEnemyParam.Length; i++)
        {
            CircleConfig oneEnemyParam = allEnemyParam[i];
            // A pooled circle may carry an older skin, so its sprites are refreshed here.
            if (allEnemyInScene.Count > i)
            {
                enemyObj = allEnemyInScene[i].gameObject;

                enemyObj.transform.Find("CircleUp").GetComponent<Image>().sprite = needChangeSprite[0];
                enemyObj.transform.Find("CircleUp/CircleDown").GetComponent<Image>().sprite = needChangeSprite[1];
            }
            else
            {
                enemyObj = Instantiate(enemyPrefab.gameObject);
                allEnemyInScene.Add(enemyObj.transform);
            }
            enemyObj.name = oneEnemyParam.circleId.ToString();
            enemyObj.transform.SetParent(thisTrans);
            enemyObj.transform.localScale = Vector3.one;
            enemyObj.GetComponent<LeveModeEnemyPrefab>().OnStart(oneEnemyParam);
            enemyObj.gameObject.SetActive(true);
            // Ends holding the last config's posX; the finish marker goes 450 past it, e.g. posX
            // 3000 puts it at 3450.
            tempX = oneEnemyParam.posX;
        }
        // Hides pooled circles left over from a longer level.
        if (allEnemyInScene.Count > allEnemyParam.Length)
        {
            for (int i = allEnemyParam.Length; i < allEnemyInScene.Count; i++)
            {
                allEnemyInScene[i].gameObject.SetActive(false);
            }
        }
        levelOkPrefab.localPosition = new Vector2(tempX + 450f, 0f);
        levelOkPrefab.gameObject.SetActive(true);
    }
    /// <summary>
    /// 游戏结束
    /// </summary>
    public void LeveModeGameOver()
    {
        // Frees the ball's constraints and shoves it right, then stops the coroutine so taps and
        // scrolling stop. OnPause then runs two seconds later.
        rg2D.constraints = RigidbodyConstraints2D.None;
        rg2D.AddForce(Vector2.right * 30000f);
        StopCoroutine("IEGameStar");
        AudioManager.PlayVoice(AudioData.AudioName.gameover, 0f);
        PlayEadvertising();
        if (defeatedAct != null)
        {
            defeatedAct();
        }
        Invoke("OnPause", 2f);
    }
    /// <summary>
    /// Unlocking the level depends on reaching targetCount. The level number is added to the
    /// unlocked list on every pass, with the Exists check preventing duplicates.
    /// </summary>
    public void LeveModePassLevel()
    {
        PlayEadvertising();
        if (LeveModeGamingData.hollowCount >= singleLvConfig.targetCount)
        {
            singleLvConfig.isUnLocking = true;
        }
        if (!BasketBallGame.instance.mySet.alReadyUnLockLv.Exists(o => (o == singleLvConfig.lv)))
        {
            BasketBallGame.instance.mySet.alReadyUnLockLv.Add(singleLvConfig.lv);
        }
        BasketBallGame.instance.AcquireNewSkinUpdate();
        if (succeedAct != null)
        {
            succeedAct();
        }

        Invoke("OnPause", 2f);
    }


    /// <summary>
    /// Runs every frame until stopped. It fades the wing flap; after a pass it bounces the ball,
    /// and otherwise it handles taps and scrolls the scene.
    /// </summary>
    private IEnumerator IEGameStar()
    {
        int angle = 0;
        // -1 marks that the pass handling has not started yet.
        float tempTime = -1;
        while (true)
        {
            if (angle > 0)
            {
                angle -= 3;
                Wing(angle);
            }
            if (isPassLevel)
            {
                // Runs once per pass: it calls LeveModePassLevel and sets the timer to 0.8 so the
                // first bounce fires at once, then every 0.8 seconds until OnPause deactivates the
                // panel.
                if (tempTime == -1)
                {
                    thisCamera.Stop();
                    LeveModePassLevel();
                    tempTime = 0.8f;
                }
                tempTime += Time.deltaTime;

                if (tempTime >= 0.8f)
                {
                    tempTime = 0;
                    AudioManager.PlayVoice(AudioData.AudioName.click, 0.5f);

                    rg2D.velocity = Vector2.zero;
                    rg2D.AddForce(Vector2.up * 150000f * LeveModeGamingData.ballForce);
                    rg2D.AddForce(Vector2.right * 60000);

                    AudioManager.PlayVoice(AudioData.AudioName.click, 0.5f);

                    angle = 60;
                    Wing(60);
                }
            }
            else
            {
                // The first tap only releases the ball. Later taps zero its velocity before
                // pushing it up, so each flap gives the same lift however fast it was falling.
                if (Input.GetMouseButtonDown(0))
                {
                    if (!isMove)
                    {
                        isMove = true;
                        rg2D.bodyType = RigidbodyType2D.Dynamic;
                        LeveModeGamingData.isCanMove = true;
                    }
                    else
                    {
                        AudioManager.PlayVoice(AudioData.AudioName.click, 0.5f);

                        rg2D.velocity = Vector2.zero;
                        rg2D.AddForce(Vector2.up * 150000 * LeveModeGamingData.ballForce);

                        AudioManager.PlayVoice(AudioData.AudioName.click, 0.5f);

                        angle = 60;
                        Wing(60);
                    }
                }
                if (LeveModeGamingData.isCanMove)
                {
                    for (int i = 0; i < allBg.Length; i++)
                    {
                        // Wraps a background forward once it is 1125 units behind the player; e.g.
                        // with the player at x 0, a background at -1125 jumps to 1095. Otherwise
                        // it drifts 3 units left per frame.
                        if (allBg[i].localPosition.x <= LeveModeGamingData.leveModelPlayerTrans.localPosition.x - 750f - 375f)
                        {
                            allBg[i].localPosition = new Vector2(allBg[i].localPosition.x + 2250f - 30f, 0f);
                        }
                        else
                        {
                            allBg[i].Translate(Vector3.left * 3f);
                        }
                    }
                    levelOkPrefab.Translate(Vector3.left * LeveModeGamingData.horizontalSpeed);
                }
            }
            yield return null;
        }
    }


    /// <summary>
    /// Circle config keys are numeric strings whose value divided by 1000 gives the level, e.g.
    /// "3012" is level 3. The loop stops at the first key of a higher level, so it collects only
    /// matching keys enumerated before that point. Cached levels return at once, and a level with
    /// no circles gets no entry.
    /// </summary>
    public void SetCircleDic(int lv)
    {
        if (AllLvCircleConfigDic.ContainsKey(lv))
        {
            return;
        }
        List<CircleConfig> tempList = new List<CircleConfig>();

        int tempLv = 0;
        foreach (var itemKey in AppDatas.AllSingleCircleConfigDic.Keys)
        {
            tempLv = int.Parse(itemKey) / 1000;
            if (tempLv == lv)
            {
                tempList.Add(AppDatas.AllSingleCircleConfigDic[itemKey]);
            }
            if (tempLv > lv)
            {
                break;
            }
        }

        if (tempList.Count <= 0)
        {
            return;
        }

        AllLvCircleConfigDic[lv] = tempList.ToArray();
    }


    /// <summary>
    /// Ignored once the level is passed or the run is over. Here ColliderUp and ColliderDown
    /// entries are counted, a scored pass is triggered or the run is ended, and reaching
    /// LevelOverPrefab is marked.
    /// </summary>
    public void TriggerEnter(Collider2D other)
    {
        if (isPassLevel || LeveModeGamingData.isLeveModePlayerOver)
        { return; }
        if (other.name == "ColliderUp")
        {
            colliderUp += 1;
        }
        if (other.name == "ColliderDown")
        {
            colliderDown += 1;

            if (colliderDown > colliderUp)
            {               
                LeveModeGamingData.isLeveModePlayerOver = true;
                LeveModeGamingData.isCanMove = false;
                LeveModeGameOver();
            }
            else
            {
                // The trigger's grandparent is the circle root carrying LeveModeEnemyPrefab;
                // CircleBeHit's count is shown as moving text.
                otherTrans = other.transform.parent.parent;
                otherTrans.GetComponent<LeveModeEnemyPrefab>().CircleBeHit((count) =>
                {
                    textMove.Show(count, thisCamera.transform);
                });
                // A scoreUnits value above 1 keeps or creates the fire effect; otherwise any
                // existing effect is removed.
                if (LeveModeGamingData.scoreUnits > 1)
                {
                    CreatFirEffect();
                }
                else
                {
                    if (removeEffect != null)
                    {
                        removeEffect();
                        removeEffect = null;
                    }
                }
                colliderUp = 0;
                colliderDown = 0;
            }
        }
        if (other.name == "LevelOverPrefab")
        {
            if (!LeveModeGamingData.isLeveModePlayerOver)
            {
                isPassLevel = true;
            }
        }
    }

    /// <summary>
    /// Creates at most one fire effect, parented to the ball; the removeEffect closure destroys it
    /// and resets the flag.
    /// </summary>
    private void CreatFirEffect()
    {
        if (isEffectCreat)
        { return; }

        GameObject go = Instantiate(effectPrefab);
        go.transform.SetParent(playerTrans);
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);
        isEffectCreat = true;
        removeEffect = () =>
        {
            Destroy(go.gameObject);
            isEffectCreat = false;
            removeEffect = null;
        };
    }

    /// <summary>
    /// Ignored after a pass. A GameOver-tagged hit is handled once: it ends the run if TriggerEnter
    /// has not already done so, and it knocks the wings loose.
    /// </summary>
    public void CollisionEnter(Collision2D hit)
    {
        if (isPassLevel)
        { return; }
        if (hit.collider.tag == "GameOver")
        {
            if (isHitGameOver)
                return;
            isHitGameOver = true;
            if (!LeveModeGamingData.isLeveModePlayerOver)
            {
                LeveModeGamingData.isLeveModePlayerOver = true;
                LeveModeGamingData.isCanMove = false;
                LeveModeGameOver();
            }           

            float force = 0f;
            for (int i = 0; i < allWing.Length; i++)
            {
                Rigidbody2D rg2d_item = allWing[i].GetComponent<Rigidbody2D>();
                rg2d_item.bodyType = RigidbodyType2D.Dynamic;
                rg2d_item.gravityScale = 180f * singleLvConfig.gravityValue;
                // Wing 0 gets 30000 × -1.5 along left, i.e. 45000 rightward; wing 1 gets 6000
                // leftward.
                force = i == 0 ? -1.5f : 0.2f;
                rg2d_item.AddForce(Vector2.left * 30000f * force);
            }
            // Hitting the lower death line also throws both wings upward.
            if (hit.collider.name == "DeathLineDown")
            {
                for (int j = 0; j < allWing.Length; j++)
                {
                    allWing[j].GetComponent<Rigidbody2D>().AddForce(Vector2.up * 280000f);
                }
            }
            return;
        }

        if (LeveModeGamingData.isLeveModePlayerOver == true)
            return;

        // Touching the rim of any circle other than the one just scored resets scoreUnits to 1 and
        // clears iSScoreUnits.
        if (hit.collider.name == "CircleUp")
        {
            if (hit.collider.transform.parent == otherTrans)
                return;
            LeveModeGamingData.scoreUnits = 1;
            LeveModeGamingData.iSScoreUnits = false;
        }
    }
    #endregion
}
/// <summary>
/// Forwards the player's trigger and collision events to the AllLeveGamingPanel on its parent,
/// found lazily on the first event.
/// </summary>
public class TempPlayer : MonoBehaviour
{
    public AllLeveGamingPanel allLeveGamingPanel;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (allLeveGamingPanel == null)
        {
            allLeveGamingPanel = transform.parent.GetComponent<AllLeveGamingPanel>();
        }
        allLeveGamingPanel.TriggerEnter(collision);
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (allLeveGamingPanel == null)
        {
            allLeveGamingPanel = transform.parent.GetComponent<AllLeveGamingPanel>();
        }
        allLeveGamingPanel.CollisionEnter(collision);
    }
}
