/*
 * A moving hoop obstacle in level mode. OnStart lays the hoop out from a CircleConfig. Update then
 * scrolls it left at the shared horizontal speed, bobs the ring when configured, and ends the run
 * through LeveModeGamingData once the hoop has passed the player without scoring. CircleBeHit
 * advances the shared combo counters, plays a combo sound and vibration, reports streaks above one
 * and starts a one-second fade. After the fade, OnDis resets the visuals and deactivates the hoop.
 * The static fields in LeveModeGamingData carry the streak from hoop to hoop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeveModeEnemyPrefab : MonoBehaviour
{
    public CircleConfig circleConfig;
    public System.Action removeSelf;
    private Transform thisTrans;
    private Transform circlr;
    private Transform longString;
    private int dir;
    private float selfSizeX;
    private float tempDir;
    /// <summary>
    /// Set once the hoop is hit, which stops the pass check in Update from ending the run.
    /// </summary>
    private bool isPlusScore = false;

    private Image[] allImage;
    private Vector3 scole;
    private Collider2D[] allCollider2Ds;

    public void CircleBeHit(System.Action<int> act)
    {
        isPlusScore = true;
        //连续击中
        ColliderActive(false);
        // Example: if iSScoreUnits is already true, hollowCount and scoreUnits each grow by one.
        // Otherwise the streak restarts at 1 and hollowCount is unchanged.
        LeveModeGamingData.hollowCount += LeveModeGamingData.iSScoreUnits ? 1 : 0;
        LeveModeGamingData.scoreUnits = LeveModeGamingData.iSScoreUnits ? LeveModeGamingData.scoreUnits + 1 : 1;
        // Streaks 1 to 4 map to combo1 to combo4, and any longer streak stays on combo5.
        AudioData.AudioName audioName = LeveModeGamingData.scoreUnits == 1 ? AudioData.AudioName.combo1 : LeveModeGamingData.scoreUnits == 2 ? AudioData.AudioName.combo2 : LeveModeGamingData.scoreUnits == 3 ? AudioData.AudioName.combo3 :
            LeveModeGamingData.scoreUnits == 4 ? AudioData.AudioName.combo4 : AudioData.AudioName.combo5;

        // Streaks 1 to 4 play at 0.5, 5 at 0.6, 6 at 0.7, 7 at 0.5, 8 at 0.6, and 9 or more at
        // 0.7.
        float volume = LeveModeGamingData.scoreUnits <= 4 ? 0.5f : LeveModeGamingData.scoreUnits == 5 ? 0.6f : LeveModeGamingData.scoreUnits == 6 ? 0.7f : LeveModeGamingData.scoreUnits == 7 ? 0.5f : LeveModeGamingData.scoreUnits == 8 ? 0.6f : 0.7f;
        AudioManager.PlayVoice(audioName, volume);
        AudioManager.PhoneShake();
        // The callback receives the streak only from 2 upward, so a first hit reports nothing.
        if (LeveModeGamingData.scoreUnits > 1)
        {
            act(LeveModeGamingData.scoreUnits);
        }

        // Marks the streak as running so that the next hit extends it instead of restarting it.
        LeveModeGamingData.iSScoreUnits = true;
        Debug.Log("------------->CircleBeHit<---------------"); 
        // The coroutine is started by name, so the string has to match the method CircleStateOver.
        StartCoroutine("CircleStateOver");
    }

    public void OnDis()
    {
        if (removeSelf != null)
            removeSelf();
        // Restores the scale and full opacity so that a reused hoop starts at normal size and
        // fully visible.
        circlr.localScale = Vector3.one;
        for (int i = 0; i < 2; i++)
        {
            allImage[i].color = new Color(1, 1, 1, 1);
        }
        gameObject.SetActive(false);
    }

    public void OnStart(CircleConfig config)
    {
        circleConfig = config;
        Init();
        SetInit(); 
    }

    private void Init()
    {
        if(thisTrans == null)
        {
            thisTrans = transform;
            circlr = thisTrans.Find("CircleUp");
            longString = thisTrans.Find("LongString");
            allImage = thisTrans.GetComponentsInChildren<Image>();
            allCollider2Ds = thisTrans.GetComponentsInChildren<Collider2D>();
        }
    }

    private void SetInit()
    {
        dir = 1;
        circlr.localPosition = Vector3.zero;
        // The ring width read here feeds the pass check in Update.
        selfSizeX = circlr.GetComponent<RectTransform>().sizeDelta.x;
        longString.gameObject.SetActive(circleConfig.isMoveUp);
        ColliderActive(true);
        isPlusScore = false;
        thisTrans.localPosition = new Vector3(circleConfig.posX, circleConfig.posY);
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, circleConfig.circleAngle));
        // Example: a diameter of 2 gives the ring a scale of (2.4, 2, 2.4).
        circlr.transform.localScale = new Vector3(1.2f, 1, 1.2f) * circleConfig.circleDiameter;
    }

    private void Update()
    {
        if (!LeveModeGamingData.isCanMove || circleConfig == null)
            return;

        if (circleConfig.isMoveUp)
        {
            // The direction flips at ±98. Each frame, Lerp with 0.05 moves the ring 5% of 30
            // units, which is 1.5 units.
            if (circlr.localPosition.y >= 98)
                dir = -1;
            if (circlr.localPosition.y <= -98)
                dir = 1;
            circlr.localPosition = Vector3.Lerp(circlr.localPosition, circlr.localPosition + new Vector3(0, 30, 0) * dir, 0.05f);
        }

        thisTrans.Translate(Vector3.left * LeveModeGamingData.horizontalSpeed);

        tempDir = thisTrans.localPosition.x - LeveModeGamingData.leveModelPlayerTrans.localPosition.x;

        // Example: with a player 100 wide and a ring 80 wide, the run ends once the hoop is more
        // than 90 left of the player (tempDir * 2 < -180), where their half-widths no longer
        // overlap.
        if (tempDir * 2 < -1f * (LeveModeGamingData.LeveModePlayerSizeX + selfSizeX) && !isPlusScore)
        {
            LeveModeGamingData.isLeveModePlayerOver = true;
            LeveModeGamingData.isCanMove = false;
            if (LeveModeGamingData.leveModelPlayerOverAllLeveGamingPanelDo != null)
                LeveModeGamingData.leveModelPlayerOverAllLeveGamingPanelDo();
        }
    }

    IEnumerator CircleStateOver()
    {
        float tempTime = 0;
        float a = 1;

        Vector3 scale = circlr.localScale;
        Color co = allImage[0].color;

        // Over one second, alpha drops by the elapsed time while the ring scale eases 10% per
        // frame toward 2; only the first two images fade.
        while (tempTime < 1)
        {
            tempTime += Time.deltaTime;
            a -= Time.deltaTime;
            circlr.localScale = Vector3.Lerp(circlr.localScale, new Vector3(2f, 2f, 2f), 0.1f);

            allImage[0].color = new Color(1, 1, 1, a);
            allImage[1].color = new Color(1, 1, 1, a);
            yield return null;
        }
        // OnDis also raises removeSelf before deactivating the hoop.
        OnDis();
    }

    private void ColliderActive(bool active)
    {
        for (int i = 0; i < allCollider2Ds.Length; i++)
        {
            allCollider2Ds[i].enabled = active;
        }
    }
}
