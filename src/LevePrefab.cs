/*
 * One button in the level grid. Set wires the button on first use to open the shared tips popup
 * with this entry's level config. It also subscribes UpdateMsg to the panel's updateMsg, so the
 * lock image follows the config's isUnLocking flag each time the panel raises it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevePrefab : MonoBehaviour
{
    private Transform thisTrans;
    private Text leveNumber;
    private Button leveBtn;
    public System.Action act;
    private SingleLvConfig singleLvConfig;
    private GameObject bgLock;
    private AllLevelPanelTips allLevelPanelTips;

    private void Init(AllLevePanel _allLevePanel)
    {
        if (thisTrans == null)
        {
            thisTrans = transform;
            bgLock = thisTrans.Find("BGLock").gameObject;
            leveNumber = thisTrans.Find("LeveNumber").GetComponent<Text>();

            leveBtn = thisTrans.Find("LeveBtn").GetComponent<Button>();
            leveBtn.onClick.RemoveAllListeners();
            // The lambda reads the fields at click time, so it uses the popup and config stored by
            // the latest Set.
            leveBtn.onClick.AddListener(() => { allLevelPanelTips.Set(singleLvConfig, _allLevePanel); });
        }
    }

    public void Set(AllLevelPanelTips _allLevelPanelTips, AllLevePanel _allLevePanel,SingleLvConfig _singleLvConfig)
    {
        Init(_allLevePanel);
        _allLevePanel.updateMsg += UpdateMsg;

        allLevelPanelTips = _allLevelPanelTips;
        singleLvConfig = _singleLvConfig;
    }

    public void UpdateMsg()
    {
        // The lock image is shown while the level is not unlocked.
        bgLock.SetActive(!singleLvConfig.isUnLocking);
    }
}
