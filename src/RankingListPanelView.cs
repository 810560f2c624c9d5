/*
 * Shows a global ranking board: on entry it applies the language, looks up its child objects once,
 * then asks MatchHelper.GetRank for a rank list. The reply's rows are shown ten at a time by
 * CreatList, starting at alreadyCreat, and the scroll listener asks for the next ten when the view
 * nears the bottom. The isCanCreat flag stays false until a batch has finished, so scrolling
 * before data arrives or during a batch adds nothing. The current user's own entry, if it is in
 * the list, is shown apart under the "My" node.
 */
using System;
using System.Collections.Generic;
using IxvaTra.Network;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 全局排行榜界面
/// </summary>
public class RankingListPanelView : BaseView
{
    private Transform thisTrans;
    private Transform rankingList;
    private Transform myPos;
    private GameObject playerPrefab;
    private Button backToHomeBtn;
    private ScrollRect sc;
    private bool isCanCreat;
    private int alreadyCreat;
    private RankData_Data myself;
    private List<RankData_Data> listData = new List<RankData_Data>();
    #region OverWrite
    private Text[] allNeed;
    public override void OnEnter(BaseContext bc)
    {
        base.OnEnter(bc);
        // Gathered before ChangeLanguage so that it has texts to translate on every entry, not
        // only the first.
        allNeed = transform.GetComponentsInChildren<Text>();
        //资源准备完毕后处理自身模块        
        ChangeLanguage();
        Init();
        SetInit();
    }
    public override void OnPause(BaseContext bc)
    {
        //当自身不使用，进入后台时调用
        base.OnPause(bc);
    }
    #endregion
    private void Init() {

        // The null check makes the lookups, listener wiring and grid clearing run only on the
        // first entry; later entries reuse them.
        if (thisTrans == null)
        {
            thisTrans = transform;
            allNeed = thisTrans.GetComponentsInChildren<Text>();
            LanguageHelper.SetLanguage(allNeed);
            playerPrefab = thisTrans.Find("PlayerPrefab").gameObject;
            rankingList = thisTrans.Find("RankingList/GridLayoutPanel");
            myPos = thisTrans.Find("My");
            backToHomeBtn = thisTrans.Find("BackToHomeBtn").GetComponent<Button>();
            // Old listeners are removed first so that the click handler is never attached twice.
            backToHomeBtn.onClick.RemoveAllListeners();
            backToHomeBtn.onClick.AddListener(delegate () {
                //返回
                Singleton<ContextManager>.Instance.UIActive(this,false, new BaseContext(UIType.LoginPanel));
            });
            sc = thisTrans.Find("RankingList").GetComponent<ScrollRect>();
            sc.onValueChanged.RemoveAllListeners();
            sc.onValueChanged.AddListener(delegate (Vector2 V2) {
                // A vertical normalized position runs from 1 at the top to 0 at the bottom, so 0.2
                // or less means the list is near its end.
                if (V2.y <= 0.2)
                {
                    if (isCanCreat == true)
                    {
                        // Cleared before the call so that further scroll events cannot start
                        // another batch until CreatList sets it back.
                        isCanCreat = false;
                        CreatList();
                    }
                }
            });
            // Goes backwards so that removing a child does not shift the indices still to be
            // visited.
            for (int i = rankingList.childCount-1;i>=0;i--)
            {
                Debug.Log("---------i--->>" + i);
                Destroy(rankingList.GetChild(i).gameObject);
            }
        }
        
    }
    private void ChangeLanguage() {
        //如果为不同语言可切换
        if (BasketBallGame.instance.mySet.language != language || string.IsNullOrEmpty(language))
        {
            LanguageHelper.SetLanguage(allNeed);
            language = BasketBallGame.instance.mySet.language;
        }
    }
    private void SetInit() {
        // Reset so that each entry fills rows from the first rank again, reusing rows already
        // under the grid.
        alreadyCreat = 0;
        Player data = BasketBallGame.instance.MyData.Self;
        MatchHelper.GetRank(data.UserId, data.Token, 1, 200, 
            (getRankRespon)=>{
                listData = getRankRespon.data;
                CreatList();
                // Find gives null when the user is not in the reply, and CreatMyself then shows
                // nothing.
                myself = listData.Find(o => o.userId == data.UserId);
                CreatMyself();
        });
    }
    private void CreatList() {
        isCanCreat = false;
        int getCount = rankingList.childCount;
        int creatCount = 0;
        // With alreadyCreat 20 and 25 entries, i runs 20 to 24, creatCount ends at 5 and
        // alreadyCreat becomes 25, so the next call adds nothing.
        for (int i = alreadyCreat; i < alreadyCreat + 10; i++)
        {
            if (i >= listData.Count)
            {
                break;
            }
            creatCount++;
            RankData_Data getData = listData[i];
            // Rows already in the grid are reused by index; only positions past them are cloned
            // from the prefab.
            GameObject playerObj = (i < getCount) ? rankingList.GetChild(i).gameObject : Instantiate(playerPrefab);
            if (i >= getCount)
            {
                // The name is the 1-based rank and must be set before ThisData, because that
                // setter reads the name to show the number and pick colours.
                playerObj.name = (i + 1).ToString();
                playerObj.AddComponent<RankingListPrefab>();
            }
            playerObj.GetComponent<RankingListPrefab>().ThisData = getData;
            playerObj.SetActive(true);
            playerObj.transform.SetParent(rankingList);
            playerObj.transform.localScale = Vector3.one;
        }
        alreadyCreat += creatCount;
        isCanCreat = true;
    }

    private void CreatMyself() {
        if ((myself == null))
        {
            return;
        }
        GameObject playerObj =null;
        // Exactly one child is reused as it is; any other count is cleared and replaced by a fresh
        // clone.
        playerObj =(myPos.childCount ==1)? myPos.GetChild(0).gameObject: Instantiate(playerPrefab);
        if (myPos.childCount != 1)
        {
            for (int i = 0; i < myPos.childCount; i++)
            {
                Destroy(myPos.GetChild(i).gameObject);
            }
            playerObj.AddComponent<RankingListPrefab>();
            playerObj.transform.SetParent(myPos);
            playerObj.transform.localScale = Vector3.one;
            playerObj.transform.localPosition = Vector3.zero;
        }
        // The rank is the user's 1-based index in the list, set before ThisData for the same
        // reason as in CreatList.
        playerObj.name = (listData.FindIndex(o => o.userId == myself.userId) + 1).ToString();
        playerObj.GetComponent<RankingListPrefab>().ThisData = myself;
        playerObj.SetActive(true);

    }
}
