/*
 * Shows a popup for each skin that has just met its unlock target, one skin at a time. OnEnter
 * scans every skin in the game settings and collects those whose reached count is at least their
 * target and that are not yet unlocked. It marks each collected skin unlocked and shows the first
 * one. The OK button then steps through the rest using the shared count index and hides the view
 * after the last one. Set fills the caption, the condition text and one or two icons for a single
 * skin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AcquireNewSkinTips : BaseView
{
    private Transform thisTrans;
    private Text unlockingCondition;
    private Text unlockingConditionText;
    private Button okBtn;
    /// <summary>
    /// Holds the two icon slots; Init fills them from the children named Icon0 and Icon1.
    /// </summary>
    private Image[] allIcon = new Image[2];

    /// <summary>
    /// Index of the next skin in all to show, which is one past the skin currently displayed.
    /// </summary>
    private int count;

    private List<Skin> all = new List<Skin>();

    public override void OnEnter(BaseContext bc)
    {
        base.OnEnter(bc);
        Init();
        // Reset before each scan so that a reopened view starts from the first newly unlocked
        // skin.
        count = 0;
        all.Clear();

        foreach (var item in BasketBallGame.instance.mySet.allSkin.Keys)
        {
            for (int i = 0; i < BasketBallGame.instance.mySet.allSkin[item].Length; i++)
            {
                Skin temp = BasketBallGame.instance.mySet.allSkin[item][i];

                if (temp.targetCount <= temp.GetalreadyCount() && !temp.isUnLock)
                {
                    all.Add(temp);
                    // Marking the skin unlocked here keeps a later scan from collecting it again.
                    temp.isUnLock = true;
                }
            }
        }
        if(all.Count > 0)
        {
            Set(all[0]);
            count++;
        }
        else
        {
            // With nothing newly unlocked, the view hides itself at once.
            Dis();
        }
    }

    public override void OnPause(BaseContext bc)
    {
        base.OnPause(bc);

        
    }

    public void Set(Skin skin)
    {
        unlockingConditionText.text = LanguageHelper.SetLanguage("解锁新皮肤");
        unlockingCondition.text = LanguageHelper.SetLanguage(skin.str1) + skin.targetCount.ToString() + LanguageHelper.SetLanguage(skin.str2);

        // Skins of item type "circle" show two icons, and any other type shows only Icon0.
        int iconCount = skin.itemType == "circle" ? 2 : 1;
        for (int i = 0; i < 2; i++)
        {
            allIcon[i].gameObject.SetActive(i < iconCount);
            if (i >= iconCount)
                break;

            allIcon[i].sprite = Resources.Load<Sprite>("Texture/Skin/" + (i == 0 ? skin.iconName1 : skin.iconName2));
            // Sizes the icon to the pixel width and height of the loaded texture.
            allIcon[i].GetComponent<RectTransform>().sizeDelta = new Vector2(allIcon[i].sprite.texture.width, allIcon[i].sprite.texture.height);
        }
    }

    private void Init()
    {
        if (thisTrans == null)
        {
            thisTrans = transform;

            unlockingConditionText = thisTrans.Find("UnlockingConditionText").GetComponent<Text>();
            unlockingCondition = thisTrans.Find("UnlockingConditionText/UnlockingCondition").GetComponent<Text>();

            okBtn = thisTrans.Find("OKBtn").GetComponent<Button>();
            okBtn.onClick.RemoveAllListeners();
            okBtn.onClick.AddListener(() =>
            {
                // Example with three collected skins: OnEnter shows all[0] and sets count to 1.
                // Two presses show all[1] and all[2], and the third press hides the view.
                if (count >= all.Count)
                    Dis();
                else
                {
                    Set(all[count]);
                    count++;
                }
            });

            for (int i = 0; i < 2; i++)
            {
                allIcon[i] = thisTrans.Find("Icon" + i).GetComponent<Image>();
            }
        }
    }

    private void Dis()
    {
        thisTrans.gameObject.SetActive(false);
    }
}
