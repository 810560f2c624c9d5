/*
 * Shows one player's score, icon and border colour in a multiplayer entry, with the number label
 * taken from this object's own name. Assigning ThisPlayer triggers UpDateMsg, which looks up the
 * child UI elements on first use and then copies the player's data into them.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiPeopleHelp : MonoBehaviour {
    private Player thisPlayer;
    private Transform thisTran;
    private Image thisIcon;
    private Text thisScore;
    private Text Number;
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
        // The lookup runs once and needs the children Border, Border/Border, Border/Mask/Icon,
        // Score and Number.
        if (thisTran == null)
        {
            thisTran = transform;
            Debug.Log("thisTran" + thisTran.name);
            thisIcon = thisTran.Find("Border/Mask/Icon").GetComponent<Image>();
            myBorder[0] = thisTran.Find("Border").GetComponent<Image>();
            myBorder[1] = thisTran.Find("Border/Border").GetComponent<Image>();

            thisScore = thisTran.Find("Score").GetComponent<Text>();
            Number = thisTran.Find("Number").GetComponent<Text>();
        }


    }


    public void UpDateMsg()
    {
        Init();
        // With no player assigned, the labels keep their previous content.
        if (thisPlayer == null)
        {
            return;
        }
        Debug.Log("------>ScoreIconMsg+++++UpDateMsg" + thisPlayer.ThisScore);
        thisScore.text = thisPlayer.ThisScore.ToString();
        Number.text = thisTran.name;
        thisIcon.sprite = thisPlayer.myIconSprite;
        // Both border images, outer and inner, receive the same colour.
        for (int i = 0; i < 2; i++)
        {
            myBorder[i].color = thisPlayer.border;
            Debug.Log("  myBorder[i]---i" + i + "----->" + myBorder[i].name);
            Debug.Log("thisPlayer.myBorder------------->" + thisPlayer.border);
        }
    }

}
