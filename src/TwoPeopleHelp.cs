/*
 * Shows a player's score and border colour in a two-player entry and loads the player's icon.
 * Setting ThisPlayer calls UpDateMsg, which caches the children on first use, writes the score and
 * borders, and then starts LoadMsg. LoadMsg fetches the head sprite through PlayerHelper if it is
 * missing and applies it once it is available. UpdateScore refreshes only the score text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TwoPeopleHelp : MonoBehaviour
{
    private Player thisPlayer;
    private Transform thisTran;
    private Image icon;
    private Text score;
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
            Debug.Log("MsgUpdate");
            UpDateMsg();
        }
    }

    private void Init()
    {
        if (thisTran == null)
        {
            thisTran = transform;
            myBorder[0] = thisTran.Find("Border").GetComponent<Image>();
            myBorder[1] = thisTran.Find("Border/Border").GetComponent<Image>();
            icon = thisTran.Find("Border/Mask/Icon").GetComponent<Image>();
            score = thisTran.Find("Score").GetComponent<Text>();
        }
    }


    private void UpDateMsg()
    {
        Init();
        Debug.Log("TwoPeopleHelp---");
        // Requires ThisPlayer to be a non-null player.
        score.text = thisPlayer.ThisScore.ToString();
        Debug.Log(score.text);
        for (int i = 0; i < 2; i++)
        {
            myBorder[i].color = thisPlayer.border;
        }


        StartCoroutine("LoadMsg");
    }

    IEnumerator LoadMsg()
    {
        int count = 0;
        if (thisPlayer.myIconSprite == null && count==0)
        {
            count++;
            // The callback stores the sprite on the player, and the wait below polls for it.
            PlayerHelper.GetHead(thisPlayer.MyIcon, delegate (Sprite sprite, object output)
            {
                thisPlayer.myIconSprite = sprite;
            }, null);
        }
        // Waits frame by frame until a sprite is present, whether it was already cached or
        // delivered by the callback.
        yield return new WaitUntil(() => { return thisPlayer.myIconSprite != null; });
        icon.sprite = thisPlayer.myIconSprite;
    }

    public void UpdateScore()
    {
        // Depends on Init having run through an earlier ThisPlayer assignment.
        score.text = thisPlayer.ThisScore.ToString();
    }
}
