/*
 * Shows a post-death panel with a 15-second countdown that offers two choices: skip to the
 * game-over flow, or watch a long video to revive. OnEnter runs Init, localizes four texts and
 * starts the countdown coroutine, and OnPause stops it. The skip button, the revive button and the
 * end of the countdown all lead to Dis. Dis hides the panel, and the isDoDie flag lets its body
 * run only once per opening. Init resets both flags on every entry.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AdsPanelContext : BaseContext
{
	public AdsPanelContext(UIType uType):base(uType)
	{

	}
}


public class AdsPanel : BaseView
{
 
    /// <summary>
    /// Also works as a first-time guard: lookups and button listeners are set up only when it is
    /// still null.
    /// </summary>
    Transform thisTrans;

    Button skipBtn;//跳过
    Button rebornBtn;//复活

    Text timeText;
    Text thisScore;

    bool isPlay = false;
    bool isDoDie = false;
    Transform[] allNeed;

    public override void OnEnter(BaseContext bc)
    {
        base.OnEnter(bc);
        Init();

        LanguageHelper.SetLanguage(allNeed);
        StartCoroutine("IeTimeDown");

    }

    public override void OnPause(BaseContext bc)
    {
        base.OnPause(bc);
        StopAllCoroutines();
    }
    void Init()
    {
        if (thisTrans == null)
        {
            thisTrans = transform;
            allNeed = new Transform[] {  transform.Find("Content/ThisScore"), transform.Find("Content/Score"),
                                         transform.Find("Content/Resurgence"), transform.Find("Content/SkipBtn/GiveUpText")};
            // Sizes the mask to the screen's pixel dimensions so it covers the whole view.
            thisTrans.Find("Mask").GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);

            //跳过事件
            skipBtn = thisTrans.Find("Content/SkipBtn").GetComponent<Button>();
            
            // Clearing before adding keeps exactly one handler on the button.
            skipBtn.onClick.RemoveAllListeners();
            skipBtn.onClick.AddListener(() =>
            {
                //跳到游戏结束
                if (allAct.Length>1)
                {
                    Debug.Log("---------");
                    // Index 1 of the action array is the callback run on skip and on countdown
                    // expiry.
                    allAct[1]();
                }
               
                StopAllCoroutines();
                Dis();
            });
            //复活事件
            rebornBtn = thisTrans.Find("Content/RebornBtn").GetComponent<Button>();
            rebornBtn.onClick.RemoveAllListeners();
            rebornBtn.onClick.AddListener(() =>
            {
                if (allAct.Length > 1)
                {
                    //通知Umeng接口
                    NotificationManager.Notify(GameAgentEvent.AdsPanelDisplayAds, null);
                    allAct[2]();
                }
                // Asks the Android side to play the long video after running index 2 of the action
                // array.
                UnityRecive.Jo.Call("PlayLongVideo");
                isPlay = true;

                // Stops the countdown so it cannot also call index 1 and close the panel.
                StopAllCoroutines();
                Dis();
            });

            timeText = thisTrans.Find("Content/Time").GetComponent<Text>();
            thisScore = thisTrans.Find("Content/Score").GetComponent<Text>();
        }
        // Runs on every entry, so the score and the flags are current each time the panel opens.
        thisScore.text = BasketBallGame.instance.LocalThisScore.ToString();
        isPlay = false;
        isDoDie = false;
    }

    IEnumerator IeTimeDown()
    {
        // Trace: the text shows 15, then each pass decrements it, shows the new value and waits
        // one second; after 14, 13, …, 0 the loop ends, about 15 seconds in total.
        float tempTime = 15;
        timeText.text = ("（" + tempTime.ToString()  +"）");

        while (tempTime >0 && !isPlay)
        {
            tempTime--;
            timeText.text =( "（" + tempTime.ToString() + "）");
            yield return new WaitForSeconds(1);
        }
        timeText.text = ("（0)");
        if (allAct.Length >1)
        {
            //跳死亡界面
            allAct[1]();
        }
        // Dis runs here only if no video was requested.
        if (!isPlay)
        {
            Dis(); 
        }

    }


    void Dis()
    {
        // Both buttons and the timer can reach Dis; this guard stops a second call from hiding the
        // panel again.
        if (isDoDie)
        {
            return;
        }
        isDoDie = true;
        Singleton<ContextManager>.Instance.UIActive(this, false);
        if (allAct.Length>0)
        {
            allAct = null;
        }

    }
}
