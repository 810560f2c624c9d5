/*
 * Controls the player's ball: resetting, tap input, wing flapping, and scoring or losing through
 * trigger and collision events. On its first call, Init caches the transform, start pose,
 * rigidbody and two wing children; every call then restores that pose. GameStar starts the input
 * coroutine, where the first tap makes the body dynamic and hands it to the camera, and later taps
 * flap upward. Passing a circle's upper then lower trigger scores through the circle's IBeHit,
 * while reaching the lower trigger first, or touching a GameOver-tagged collider, ends the round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerBall : MonoBehaviour
{
    private Vector2 startPos = Vector2.zero;
    private RigidbodyConstraints2D startConstraints;
    public static PlayerBall instance;
    /// <summary>
    /// These count trigger entries since the last score. ColliderDown entered more times than
    /// ColliderUp means the lower trigger was reached without first passing the upper one.
    /// </summary>
    private int colliderUp;
    private int colliderDown;
    private Transform thisTrans;

    [HideInInspector]
    public Rigidbody2D Rg2D { get; set; }

    private Transform[] allWing;
    private Vector2[] allWingVector2;
    /// <summary>
    /// Set only while a fire effect exists; calling it destroys the effect and then clears itself.
    /// </summary>
    private System.Action removeEffect;
    private bool isEffectCreat = false;

    private bool IsHitGameOver { get; set; }
    private bool IsMove { get; set; }

    public static System.Action<int> updateScoreEvent { get; set; }
    public static System.Action<int> CleanShotEvent { get; set; }


    private GameObject effectPrefab;


    void Awake()
    {

        instance = this;
    }

    void Start()
    {
        Init();


    }



    // Update is called once per frame
    void Update()
    {


    }


    public void Init()
    {
        // Caching happens only once. The ball needs children named Wing0 and Wing1, each with a
        // Rigidbody2D, or the loops over allWing throw.
        if (thisTrans == null)
        {
            thisTrans = transform;

            startPos = thisTrans.position;

            Rg2D = thisTrans.GetComponent<Rigidbody2D>();
            startConstraints = Rg2D.constraints;

            allWing = new Transform[2];
            allWingVector2 = new Vector2[2];
            for (int i = 0; i < 2; i++)
            {
                allWing[i] = thisTrans.Find("Wing" + i);
                allWingVector2[i] = allWing[i].localPosition;
            }
            effectPrefab = Resources.Load<GameObject>("Effect/Fireball");
        }
        IsHitGameOver = false;
        colliderUp = 0;
        colliderDown = 0;
        thisTrans.position = startPos;
        thisTrans.localRotation = Quaternion.identity;
        // Wings are made kinematic again and put back in their stored local pose, undoing the
        // pushes applied on game over.
        for (int i = 0; i < allWing.Length; i++)
        {
            allWing[i].GetComponent<Rigidbody2D>().velocity = Vector3.zero;
            allWing[i].GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            allWing[i].localPosition = allWingVector2[i];
            allWing[i].localRotation = Quaternion.identity;
        }


        // The ball is frozen as kinematic with no motion and its original constraints, so it stays
        // still until the first tap.
        Rg2D.isKinematic = true;
        Rg2D.velocity = Vector2.zero;
        Rg2D.angularVelocity = 0;
        Rg2D.constraints = startConstraints;


        IsMove = false;
        if (removeEffect != null)
        {
            removeEffect();
        }
    }

    /// <summary>
    /// Started by name so GameOver can stop it with StopCoroutine using the same string.
    /// </summary>
    public void GameStar()
    {
        StartCoroutine("IEGameStar");
        AudioManager.PlayVoice(AudioData.AudioName.gamestar, 0.5f);

    }

    public void GameOver()
    {
        // Clearing the constraints lets the sideways push move and rotate the ball freely.
        Rg2D.constraints = RigidbodyConstraints2D.None;
        Rg2D.AddForce(Vector2.right * 20f);
        StopCoroutine("IEGameStar");
    }


    IEnumerator IEGameStar()
    {
        // angle is the wing tilt. A tap sets it to -60, and each frame adds 3 until it reaches 0,
        // so the wings return flat over 20 frames.
        int angle = 0;
        while (true)
        {
            if (angle < 0)
            {
                angle += 3;
                Wing(angle);
            }

            if (Input.GetMouseButtonDown(0))
            {
                // The first tap only releases the ball into physics and starts the camera follow;
                // each later tap resets velocity and applies an upward force of 1500.
                if (!IsMove)
                {
                    IsMove = true;
                    Rg2D.bodyType = RigidbodyType2D.Dynamic;
                    CameraFollow.instance.SetTag(thisTrans);
                }
                else
                {
                    AudioManager.PlayVoice(AudioData.AudioName.click, 0.5f);
                    Rg2D.velocity = Vector2.zero;
                    Rg2D.AddForce(Vector2.up * 1500);
                    angle = -60;
                    Wing(-60);
                }
            }
            yield return null;
        }
    }

    private void PlayerMove()
    {
        Rg2D.velocity = Vector2.zero;

        Rg2D.AddForce(Vector2.up * 1500);
        AudioManager.PlayVoice(AudioData.AudioName.click, 0.5f);


    }



    void Wing(int angle)
    {
        for (int i = 0; i < allWing.Length; i++)
        {
            allWing[i].localRotation = Quaternion.Euler(0, 0, angle);
        }
    }

    Transform otherTrans;

    void OnTriggerEnter2D(Collider2D other)
    {
        // Triggers named CreatEnemy are ignored.
        if (other.name == "CreatEnemy")
        {
            return;
        }

        if (other.name == "ColliderUp")
        {
            colliderUp++;
        }

        if (other.name == "ColliderDown")
        {
            colliderDown++;

            if (colliderDown > colliderUp)
            {
                BasketBallGame.instance.MySelfOver();
                return;
            }
            // The trigger's grandparent is taken as the circle root that carries IBeHit. It is
            // kept in otherTrans, and a later hit on a Circle collider with that same transform
            // does not reset the multiplier.
            otherTrans = other.transform.parent.parent;

            otherTrans.GetComponent<IBeHit>().CircleBeHit((int score) =>
            {
                updateScoreEvent(score);
            }, (int count) =>
            {
                CleanShotEvent(count);
            });

            // While the multiplier is above 1, a single fire effect stays attached; once it drops
            // back to 1, the effect is removed.
            if (BasketBallGame.instance.ScoreUnits > 1)
            {
                CreatFirEffect();

            }
            else if (removeEffect != null)
            {
                removeEffect();
            }
            BasketBallGame.instance.IsBGCanMove = true;
            // Both counters reset after each score so the next circle is judged from zero.
            colliderUp = 0;
            colliderDown = 0;
        }
    }

    void CreatFirEffect()
    {
        // isEffectCreat ensures repeated scores create only one effect; the delegate keeps the
        // instance so it can be destroyed later.
        if (isEffectCreat)
        {
            return;
        }
        GameObject go = Instantiate(effectPrefab);
        go.transform.SetParent(thisTrans);
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);
        isEffectCreat = true;
        removeEffect = delegate
        {
            Destroy(go);
            isEffectCreat = false;
            removeEffect = null;
        };
    }

    void OnCollisionEnter2D(Collision2D hit)
    {

        if (hit.collider.tag == "GameOver")
        {
            // IsHitGameOver lets this branch run once per round, until Init clears it. The wings
            // turn dynamic and are pushed apart, with force -20 on the first and 30 (20 × 1.5) on
            // the second, plus 230 upward each when the collider is named GameOverDown.
            if (IsHitGameOver)
            {
                return;
            }
            IsHitGameOver = true;
            BasketBallGame.instance.MySelfOver();

            float pushScale = 0;
            for (int k = 0; k < allWing.Length; k++)
            {
                allWing[k].GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;

                pushScale = k == 0 ? -1f : 1.5f;
                allWing[k].GetComponent<Rigidbody2D>().AddForce(Vector2.right * 20f * pushScale);

            }


            if (hit.collider.name == "GameOverDown")
            {
                for (int j = 0; j < allWing.Length; j++)
                {
                    allWing[j].GetComponent<Rigidbody2D>().AddForce(Vector2.up * 230f);
                }
            }

        }
        // Once the round has ended, circle bumps no longer affect the multiplier.
        if (BasketBallGame.instance.IsSelfOver)
        {
            return;
        }
        if (hit.collider.name == "Circle")
        {
            if (hit.collider.transform == otherTrans)
            {
                return;
            }

            // Touching any other circle's collider resets the score multiplier to 1.
            BasketBallGame.instance.ScoreUnits = 1;
            BasketBallGame.instance.ISScoreUnits = false;
        }

    }


    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.collider.name == "Circle")
        {
            // Leaving a circle lets the background move again only after the round has ended;
            // during play, nothing happens.
            if (!BasketBallGame.instance.IsSelfOver)
            {
                return;
            }
            BasketBallGame.instance.IsBGCanMove = true;
        }
    }
}
