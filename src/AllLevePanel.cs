/*
 * Builds the level-select grid once and reuses it on later visits. CreatLv copies every level
 * config from the game settings and reorders the list so that the entry at index i holds level i +
 * 1. It then clones the hidden level template for each entry into the grid, handing it the shared
 * tips popup and this panel. After the grid is ready, OnEnter shows the panel and raises
 * updateMsg, which the cloned entries subscribe to so their lock images refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AllLevePanel : MonoBehaviour
{
    private Transform thisTrans;
    private Transform levePrefab;
    private Transform gridLayoutGroup;
    private List<SingleLvConfig> allSingleLvConfigList;

    private Button backBtn;
    /// <summary>
    /// Raised on each OnEnter and by the first callback that the tips popup passes to the gaming
    /// panel; level entries add their UpdateMsg here.
    /// </summary>
    public System.Action updateMsg;
    private Transform allLevelPanelTipsTrans;
    [HideInInspector] public AllLevelPanelTips allLevelPanelTips;

    public void OnEnter()
    {
        Init();
        CreatLv();
        thisTrans.gameObject.SetActive(true);

        if (updateMsg != null)
            updateMsg();
    }

    private void Init()
    {
        if (thisTrans == null)
        {
            thisTrans = transform;
            allLevelPanelTipsTrans = thisTrans.Find("AllLevelPanelTips");
            // The tips component is added at runtime rather than found, so it exists only after
            // the first Init.
            allLevelPanelTips = allLevelPanelTipsTrans.gameObject.AddComponent<AllLevelPanelTips>();
            levePrefab = thisTrans.Find("LevePrefb");
            gridLayoutGroup = thisTrans.Find("AllLeve/GridLayoutGroup");

            backBtn = thisTrans.Find("BackBtn").GetComponent<Button>();
            backBtn.onClick.RemoveAllListeners();
            backBtn.onClick.AddListener(() =>
            {
                thisTrans.gameObject.SetActive(false);
            });
            allLevelPanelTipsTrans.gameObject.SetActive(false);
        }
    }

    private void CreatLv()
    {
        // The grid is built only while the config list is empty, so later visits keep the existing
        // entries.
        if (allSingleLvConfigList == null || allSingleLvConfigList.Count == 0)
        {
            allSingleLvConfigList = new List<SingleLvConfig>();
            foreach (var item in BasketBallGame.instance.mySet.allLevelDic.Keys)
            {
                allSingleLvConfigList.Add(BasketBallGame.instance.mySet.allLevelDic[item]);
            }

            for (int i = 0; i < allSingleLvConfigList.Count; i++)
            {
                // Example: if the dictionary yields levels 3,1,2, step i=0 swaps level 1 in from
                // index 1, giving 1,3,2, and step i=1 swaps level 2 in from index 2, giving 1,2,3.
                // This relies on the levels being numbered 1 through the list count.
                if (allSingleLvConfigList[i].lv != i + 1)
                {

                    int targetIndex = allSingleLvConfigList.FindIndex(o => { return o.lv == i + 1; });

                    SingleLvConfig current = allSingleLvConfigList[i];
                    allSingleLvConfigList[i] = allSingleLvConfigList[targetIndex];
                    allSingleLvConfigList[targetIndex] = current;
                }
            }

            for (int i = 0; i < allSingleLvConfigList.Count; i++)
            {
                GameObject leve = Instantiate(levePrefab.gameObject);
                leve.transform.localScale = Vector3.one;
                leve.transform.localPosition = Vector3.zero;
                leve.GetComponent<LevePrefab>().Set(allLevelPanelTips, this,allSingleLvConfigList[i]);
                leve.transform.Find("LeveNumber").GetComponent<Text>().text = allSingleLvConfigList[i].lv.ToString();
                leve.transform.Find("BGLock").gameObject.SetActive(!allSingleLvConfigList[i].isUnLocking);
                leve.SetActive(true);
                // Passing false keeps the local scale and position set above relative to the grid
                // instead of preserving the world position.
                leve.transform.SetParent(gridLayoutGroup, false);
            }
        }
    }
}
