/*
 * A confirmation popup for one level, opened by a level entry with that level's config. Set stores
 * the config, wires the buttons on first use and fills the challenge and unlock texts. OK hands
 * the level number to the gaming panel along with two callbacks. The first callback hides this
 * popup and raises the level panel's updateMsg, and the second relabels the OK button with the
 * retry text.
 */
using UnityEngine;
using UnityEngine.UI;

public class AllLevelPanelTips:MonoBehaviour
{
    private Transform thisTrans;
    
    private Text challengeText;
    private Text unlockingCondition;
    private Button okBtn;
    private Button cancelBtn;

    private SingleLvConfig singleLvConfig;
    [HideInInspector] public AllLeveGamingPanel allLeveGamingPanel;

    private void Init(AllLevePanel _allLevePanel)
    {
        if (thisTrans == null)
        {
            thisTrans = transform;

            // The gaming panel is looked up as a child of this popup's grandparent.
            allLeveGamingPanel = thisTrans.parent.parent.Find("AllLeveGamingPanel").GetComponent<AllLeveGamingPanel>();

            challengeText = thisTrans.Find("ChallengeText").GetComponent<Text>();
            unlockingCondition = thisTrans.Find("ChallengeText/UnlockingCondition").GetComponent<Text>();

            okBtn = thisTrans.Find("OKBtn").GetComponent<Button>();
            okBtn.onClick.RemoveAllListeners();

            okBtn.onClick.AddListener(()=> {
                
                // _allLevePanel is captured by the first Init only, so later Set calls with a
                // different panel do not change it.
                allLeveGamingPanel.OnEnter(singleLvConfig.lv, () => {
                    thisTrans.gameObject.SetActive(false);
                    if (_allLevePanel.updateMsg != null)
                        _allLevePanel.updateMsg();
                }, () => {
                    okBtn.transform.Find("challengeText").GetComponent<Text>().text = LanguageHelper.SetLanguage("重试");
                }
                );
            });

            cancelBtn = thisTrans.Find("CancelBtn").GetComponent<Button>();
            cancelBtn.onClick.RemoveAllListeners();
            cancelBtn.onClick.AddListener(() => { thisTrans.gameObject.SetActive(false); });
        }
    }

    public void Set(SingleLvConfig _singleLvConfig,AllLevePanel _allLevePanel)
    {
        singleLvConfig = _singleLvConfig;
        Init(_allLevePanel);
        thisTrans.gameObject.SetActive(true);
        challengeText.text = LanguageHelper.SetLanguage("挑战") + singleLvConfig.lv.ToString();
        // Resets the OK label each time, replacing any retry text left from an earlier attempt.
        okBtn.transform.Find("challengeText").GetComponent<Text>().text = LanguageHelper.SetLanguage("挑战");
        unlockingCondition.text = LanguageHelper.SetLanguage(_singleLvConfig.str);
    }
}
