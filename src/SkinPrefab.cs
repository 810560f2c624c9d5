/*
 * One tile in the skin panel. Assigning MySkinHelper runs Set, which links the helper back to this
 * tile and fills the icon children from the helper's sprites. Set also shows the selected border
 * and lock image from the skin's flags and subscribes UpdateMsg to the panel's updateMsg. Pressing
 * an unlocked tile makes it the selected skin for its item type: the previously selected tile is
 * deselected in LeveModeGamingData and the skin is stored in the game settings. Pressing a locked
 * tile opens the tips popup instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinPrefab : MonoBehaviour
{
    private Transform thisTrans;
    private GameObject beBorder;
    private GameObject lockImage;
    private Button skinBtn;

    private MySkinHelper mySkinHelper;
    public SkinPanelTips skinPanelTips;
    public SkinPanel skinPanel;

    /// <summary>
    /// skinPanel has to be assigned before this setter runs, since Set subscribes to its updateMsg.
    /// </summary>
    public MySkinHelper MySkinHelper
    {
        get
        {
            return mySkinHelper;
        }
        set
        {
            mySkinHelper = value;
            Set();
        }
    }

    private void Set()
    {
        Init();
        mySkinHelper.thisTrans = thisTrans;
        mySkinHelper.skinPrefab = this;
        // Example: a ball sprite of 100x60 pixels is shown at 80x48.
        float scale = mySkinHelper.mySkin.itemType == "ball" ? 0.8f : 1f;
        for (int i = 0; i < mySkinHelper.mySprit.Length; i++)
        {
            Transform trans = thisTrans.Find("Icon" + i);

            trans.GetComponent<Image>().sprite = mySkinHelper.mySprit[i];
            trans.GetComponent<RectTransform>().sizeDelta = new Vector2(mySkinHelper.mySprit[i].texture.width * scale, mySkinHelper.mySprit[i].texture.height * scale);
            trans.gameObject.SetActive(true);
        }

        // Only circle skins keep Icon1 visible, whatever number of sprites the helper supplies.
        if (mySkinHelper.mySkin.itemType != "circle")
            thisTrans.Find("Icon1").gameObject.SetActive(false);

        beBorder.SetActive(mySkinHelper.mySkin.isOn);
        lockImage.SetActive(!mySkinHelper.mySkin.isUnLock);
        skinPanel.updateMsg += UpdateMsg;
    }

    private void Init()
    {
        if (thisTrans == null)
        {
            thisTrans = transform;
            skinBtn = thisTrans.Find("SkinBtn").GetComponent<Button>();
            skinBtn.onClick.RemoveAllListeners();
            skinBtn.onClick.AddListener(SkinBtn);

            beBorder = thisTrans.Find("BeBorder").gameObject;
            lockImage = thisTrans.Find("LockImage").gameObject;
        }
    }

    public void CloseBeUsed()
    {
        beBorder.SetActive(false);
        mySkinHelper.mySkin.isOn = false;
    }

    public void Unlocking()
    {
        lockImage.gameObject.SetActive(false);
        mySkinHelper.mySkin.isUnLock = true;
    }

    private void SkinBtn()
    {
        if (mySkinHelper.mySkin.isUnLock)
        {
            // The dictionary needs an entry for this item type, or the indexer throws
            // KeyNotFoundException. Pressing the tile that is already selected does nothing.
            if (LeveModeGamingData.allBeUsedSkinSkinPrefabDic[mySkinHelper.mySkin.itemType] == this)
                return;

            // The old tile is cleared before this tile is recorded, so exactly one border per item
            // type stays on.
            LeveModeGamingData.allBeUsedSkinSkinPrefabDic[mySkinHelper.mySkin.itemType].CloseBeUsed();
            LeveModeGamingData.allBeUsedSkinSkinPrefabDic[mySkinHelper.mySkin.itemType] = this;
            BasketBallGame.instance.mySet.allBeUsedSkinDic[mySkinHelper.mySkin.itemType] = mySkinHelper.mySkin;
            mySkinHelper.mySkin.isOn = true;
            beBorder.SetActive(true);
        }
        else
        {
            skinPanelTips.Set(mySkinHelper, skinPanel);
        }
    }

    public void UpdateMsg()
    {
        // Example: with a target of 10, the skin unlocks once its reached count is 10 or more.
        if (mySkinHelper.mySkin.GetalreadyCount() >= mySkinHelper.mySkin.targetCount)
        {
            mySkinHelper.mySkin.isUnLock = true;
            lockImage.SetActive(false);
        }
    }
}
