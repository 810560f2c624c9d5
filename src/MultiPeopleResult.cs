/*
 * Fills one multiplayer result entry with a player's name, icon, border colour and score. Setting
 * ThisPlayer calls UpDateMsg, which finds the child widgets on the first call and then writes the
 * player's data into them.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiPeopleResult : MonoBehaviour {
    private Player thisPlayer;
    private Transform thisTran;
    private Image thisIcon;
    private Text thisScore;
    private Text thisName;
    private Image[] myBorder = new Image[2];

    public Player ThisPlayer
    {
        get
        {
            return thisPlayer;
        }

        set
        {
            thisPlayer = value;
            UpDateMsg();
        }
    }

    private void Init()
    {
        // Children are resolved only once; Border, Border/Border, Border/Mask/Icon, Score and
        // PlayerName must exist.
        if (thisTran == null)
        {
            thisTran = transform;
            Debug.Log("thisTran" + thisTran.name);
            thisIcon = thisTran.Find("Border/Mask/Icon").GetComponent<Image>();
            myBorder[0] = thisTran.Find("Border").GetComponent<Image>();
            myBorder[1] = thisTran.Find("Border/Border").GetComponent<Image>();

            thisScore = thisTran.Find("Score").GetComponent<Text>();
            thisName = thisTran.Find("PlayerName").GetComponent<Text>();
        }


    }


    public void UpDateMsg()
    {
        Init();
        // With no player assigned, the widgets keep their previous content.
        if (thisPlayer == null)
        {
            return;
        }
        Debug.Log("------>ScoreIconMsg+++++UpDateMsg" + thisPlayer.ThisScore);
        // Until the player's IsOver is true, a waiting-for-finish text replaces the number, so no
        // partial score is shown.
        thisScore.text = thisPlayer.IsOver? thisPlayer.ThisScore.ToString() : "等待结束";
        thisName.text = thisPlayer.Name;
        thisIcon.sprite = thisPlayer.myIconSprite;
        for (int i = 0; i < 2; i++)
        {
            myBorder[i].color = thisPlayer.border;
            Debug.Log("  myBorder[i]---i" + i + "----->" + myBorder[i].name);
            Debug.Log("thisPlayer.myBorder------------->" + thisPlayer.border);
        }
    }

}
