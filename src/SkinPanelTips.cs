/*
 * A popup that shows the unlock condition and progress for a locked skin. Set stores the skin
 * helper and owning panel, wires the buttons once, sizes up to two icons, fills in the condition
 * texts and shows the popup. The OK button branches on the skin's condition type. Level conditions
 * open the sibling level panel and re-check progress through its callbacks. Every other condition
 * counts an endless-mode run and switches to the gaming panel. Cancel only hides the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 未解锁皮肤详情提示界面
/// </summary>
public class SkinPanelTips : MonoBehaviour
{
    public SkinPrefab skinPrefab;
    public SkinPanel skinPanel;
    public MySkinHelper mySkinHelper;
    public Transform thisTrans;
    public Text unlockingCondition;
    public Text alreadyCount;
    public Button okBtn;
    public Button cancelBtn;
    /// <summary>
    /// Filled from children named Icon0 and Icon1, so a skin must supply at most two sprites.
    /// </summary>
    public Image[] allIcon = new Image[2];

    private void Init()
    {
        // Acts as the one-time setup guard, since Set calls Init on every display.
        if (thisTrans == null)
        {
            thisTrans = transform;
            unlockingCondition = thisTrans.Find("UnlockingConditionText/UnlockingCondition").GetComponent<Text>();
            alreadyCount = thisTrans.Find("AlreadyCount").GetComponent<Text>();
            okBtn = thisTrans.Find("OKBtn").GetComponent<Button>();
            okBtn.onClick.RemoveAllListeners();
            okBtn.onClick.AddListener(() =>
            {
                ClickEvent();
            });
            for (int i = 0; i < allIcon.Length; i++)
            {
                allIcon[i] = thisTrans.Find("Icon" + i).GetComponent<Image>();
            }
            cancelBtn = thisTrans.Find("CancelBtn").GetComponent<Button>();
            cancelBtn.onClick.RemoveAllListeners();
            cancelBtn.onClick.AddListener(() =>
            {
                thisTrans.gameObject.SetActive(false);
            });
        }
    }
    public void Set(MySkinHelper _mySkinHelper, SkinPanel _skinPanel)
    {
        Debug.Log("mySkinHelper.mySkin.id-->" + _mySkinHelper.mySkin.id + "mySkinHelper.mySkin.conditionType-->" + _mySkinHelper.mySkin.conditionType);
        skinPanel = _skinPanel;
        // Both are stored before Init so the OK handler and callbacks read the skin currently
        // shown.
        mySkinHelper = _mySkinHelper;
        Init();
        // Ball images are drawn at 80% of texture size and everything else at full size; for
        // example, a 100×100 ball texture becomes 80×80.
        float temp = (mySkinHelper.mySkin.itemType == "ball") ? (0.8f) : (1);
        for (int i = 0; i < mySkinHelper.mySprit.Length; i++)
        {
            allIcon[i].sprite = mySkinHelper.mySprit[i];
            allIcon[i].GetComponent<RectTransform>().sizeDelta = new Vector2(mySkinHelper.mySprit[i].texture.width * temp, mySkinHelper.mySprit[i].texture.height * temp);
            allIcon[i].gameObject.SetActive(true);
        }
        // Runs after the loop, so for any type other than circle the second icon stays hidden even
        // if a second sprite was assigned.
        if (mySkinHelper.mySkin.itemType != "circle")
        {
            allIcon[1].gameObject.SetActive(false);
        }
        // Built as localized str1, then the raw target count, then localized str2.
        unlockingCondition.text = LanguageHelper.SetLanguage(mySkinHelper.mySkin.str1) + mySkinHelper.mySkin.targetCount + LanguageHelper.SetLanguage(mySkinHelper.mySkin.str2);
        // Shows progress as (already/target), computed from the skin's current count each time Set
        // runs.
        alreadyCount.text = string.Format("（{0}/{1}）", mySkinHelper.mySkin.GetalreadyCount(), mySkinHelper.mySkin.targetCount);
        thisTrans.gameObject.SetActive(true);
    }
    void ClickEvent()
    {
        Debug.Log("conditionType--->" + mySkinHelper.mySkin.conditionType);
        switch (mySkinHelper.mySkin.conditionType)
        {
            // Level unlocks: opens the level panel at the first locked level in dictionary order, or
            // at the last level once all are unlocked.
            case "alreadyLv":
                Dictionary<string, SingleLvConfig> allLevelDic = BasketBallGame.instance.mySet.allLevelDic;
                SingleLvConfig tempLv = null;
                foreach (string lv in allLevelDic.Keys)
                {
                    tempLv = allLevelDic[lv];
                    if (!tempLv.isUnLocking)
                    {
                        break;
                    }
                }
                Debug.Log("skinPanel.thisTrans--->" + skinPanel.thisTrans);
                // The level panel is located as a sibling of the skin panel, so skinPanel must
                // already be set by Set.
                AllLeveGamingPanel allLeveGamingPanel = skinPanel.thisTrans.parent.Find("AllLeveGamingPanel").GetComponent<AllLeveGamingPanel>();
                Debug.Log(allLeveGamingPanel);
                // The first callback re-checks progress: if it is still below target, Set
                // refreshes this popup; otherwise the popup hides and the skin panel refreshes
                // through updateMsg. The second callback always refreshes through Set.
                allLeveGamingPanel.OnEnter(tempLv.lv, () =>
                {
                    if (mySkinHelper.mySkin.targetCount > mySkinHelper.mySkin.GetalreadyCount())
                    {
                        Set(mySkinHelper, skinPanel);
                    }
                    else
                    {
                        thisTrans.gameObject.SetActive(false);
                        //通知皮肤界面更新自己未解锁数量
                        if (skinPanel.updateMsg != null)
                        {
                            skinPanel.updateMsg();
                        }
                    }

                }, () =>
                {
                    Set(mySkinHelper, skinPanel);
                });


                break;
            default:
                // Every non-level condition counts one endless-mode run and starts a solo,
                // non-shared game.
                BasketBallGame.instance.mySet.endlessModeTimes++;
                BasketBallGame.instance.IsShare = false;
                BasketBallGame.instance.IsAlone = true;
                // Closes the skin panel's parent view and opens the gaming panel in its place,
                // then runs the optional 2D activation hook.
                Singleton<ContextManager>.Instance.UIActive(skinPanel.thisTrans.parent.GetComponent<BaseView>(), false, new BaseContext(UIType.GamingPanel));
                if (BasketBallGame.instance.Gaming2DActiveTrue != null)
                {
                    BasketBallGame.instance.Gaming2DActiveTrue();
                }
                break;
        }


    }
}
