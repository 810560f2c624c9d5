/*
 * A skin selection panel with up to three toggle tabs, each owning its own grid of skin items. The
 * first Init caches the children and adds a shared SkinPanelTips component to the tips child. It
 * then wires each toggle to show its own underline and grid, and fills the grids with one
 * instantiated prefab per skin. Every Init resets the panel to the first tab and hides the tips
 * popup. OnEnter shows the panel and calls updateMsg, while OnPause applies the chosen skin to the
 * sibling ball animation before hiding.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class SkinPanel : MonoBehaviour
{
    [HideInInspector]
    public Transform thisTrans;
    [HideInInspector]
    public Transform allToggleTrans;
    /// <summary>
    /// Holds the toggle most recently switched on; it starts as the first toggle.
    /// </summary>
    private Transform tempTrans;
    private GameObject skinPrefab;
    private SkinPanelTips skinPanelTips;
    private Transform skinPanelTipsTrans;
    /// <summary>
    /// Invoked on every OnEnter and also by SkinPanelTips once a level-based unlock target is met.
    /// </summary>
    public Action updateMsg;
    //存储所有皮肤的Sprite
    private Dictionary<string, Sprite> allSkinSprite = new Dictionary<string, Sprite>();
    //存储所有存储所有皮肤图片的Gird集合
    private Transform[] allgridLayoutGroup = new Transform[3];
    //所有按钮
    private Transform[] toggles = new Transform[3];
    public void OnEnter()
    {
        Init();
        thisTrans.gameObject.SetActive(true);
        if (updateMsg != null)
        {
            updateMsg();
        }
    }
    public void OnPause()
    {
        // Updates the ball animation found under the shared parent before the panel hides, so the
        // display reflects the latest selection.
        BasketBallGame.instance.UpdateSkin(thisTrans.parent.Find("SkinBg/BallAni"));
        thisTrans.gameObject.SetActive(false);
    }


    /// <summary>
    /// 界面初始化
    /// </summary>
    void Init()
    {
        if (thisTrans == null)
        {
            thisTrans = transform;
            allToggleTrans = thisTrans.Find("AllTogglePanel");
            skinPrefab = thisTrans.Find("SkinPrefb").gameObject;
            skinPanelTipsTrans = thisTrans.Find("SkinPanelTips");
            // Added only in the first Init, so a single tips popup is shared by every skin item.
            skinPanelTips = skinPanelTipsTrans.gameObject.AddComponent<SkinPanelTips>();
            for (int i = 0; i < allToggleTrans.childCount; i++)
            {
                toggles[i] = allToggleTrans.GetChild(i);
                Toggle temp = toggles[i].GetComponent<Toggle>();
                // These are captured per loop pass, so each listener shows or hides only its own
                // underline and grid.
                Transform tempText = temp.transform.Find("Line");
                Transform tempGroup = temp.transform.Find("AllSkin/GridLayoutGroup");
                if (i == 0)
                {
                    tempTrans = temp.transform;
                }
                temp.onValueChanged.RemoveAllListeners();
                temp.onValueChanged.AddListener((isOn) =>
                {
                    tempText.gameObject.SetActive(isOn);
                    tempGroup.gameObject.SetActive(isOn);
                    if (tempTrans == temp.transform)
                    {
                        return;
                    }
                    tempTrans = temp.transform;
                });

                allgridLayoutGroup[i] = temp.transform.Find("AllSkin/GridLayoutGroup");

            }
            CreatSkin("BaskBallTog");
        }

        for (int i = 0; i < allToggleTrans.childCount; i++)
        {
            // Assigning isOn raises onValueChanged only when the value actually changes, so the
            // underline and grid are also set directly to cover unchanged toggles.
            toggles[i].GetComponent<Toggle>().isOn = i == 0;
            toggles[i].Find("Line").gameObject.SetActive(i == 0);
            toggles[i].Find("AllSkin/GridLayoutGroup").gameObject.SetActive(i == 0);
        }
        skinPanelTipsTrans.gameObject.SetActive(false);
    }
    /// <summary>
    /// Dictionary keys are walked in enumeration order, and tempI advances once per key, so the nth
    /// category fills the nth grid; for example, with keys ball and circle, ball items go to grid 0
    /// and circle items to grid 1.
    /// </summary>
    void CreatSkin(string str)
    {
        Dictionary<string, Skin[]> allSkin = BasketBallGame.instance.mySet.allSkin;
        GameObject tempGameObject = null;
        int tempI = 0;
        foreach (string itemType in allSkin.Keys)
        {
            for (int i = 0; i < allSkin[itemType].Length; i++)
            {
                tempGameObject = Instantiate(skinPrefab);
                tempGameObject.transform.localScale = Vector3.one;
                Skin tempSkin = allSkin[itemType][i];
                SkinPrefab tempSkinPrefab = tempGameObject.GetComponent<SkinPrefab>();

                // Records the prefab of the skin currently in use for its type in
                // LeveModeGamingData, so other code can reach that item directly.
                if (BasketBallGame.instance.mySet.allBeUsedSkinDic[tempSkin.itemType].id == tempSkin.id)
                {
                    LeveModeGamingData.allBeUsedSkinSkinPrefabDic[tempSkin.itemType] = tempSkinPrefab;
                }

                tempSkinPrefab.skinPanel = this;
                tempSkinPrefab.MySkinHelper = new MySkinHelper(tempSkin);
                tempSkinPrefab.skinPanelTips = skinPanelTips;
                tempGameObject.gameObject.SetActive(true);
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position under the grid.
                tempGameObject.transform.SetParent(allgridLayoutGroup[tempI], false);
            }
            tempI += 1;

        }

    }

}
