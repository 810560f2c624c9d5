/*
 * Shows a player's name, icon, border colour and score in an entry. Setting ThisPlayer resolves
 * the child widgets once, through Init, and then copies the player's data in without any log
 * output.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreIconMsg : MonoBehaviour
{
	private Player thisPlayer;
    private  Transform thisTran;
    private  Image thisIcon;
    private Text thisScore;
    private Text thisName;
    private Image[] myBorder=new Image[2];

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
	    // thisTran doubles as the flag that the child lookups are done.
	    if (thisTran==null)
	    {
            thisTran = transform;
            Debug.Log("thisTran"+ thisTran.name);
	        thisIcon =  thisTran.Find("Border/Mask/Icon").GetComponent<Image>();
            myBorder[0] = thisTran.Find("Border").GetComponent<Image>();
            myBorder[1] = thisTran.Find("Border/Border").GetComponent<Image>();
	        thisScore = thisTran.Find("Score").GetComponent<Text>();
	        thisName = thisTran.Find("PlayerName").GetComponent<Text>();
	    }
        
        
    }

    public void UpDateMsg()
    {
        Init();
        if (thisPlayer == null)
        {
            return;
        }
        // The score appears only after the player is over; before that a waiting text is shown.
        thisScore.text = thisPlayer.IsOver? thisPlayer.ThisScore.ToString(): "等待结束";
        thisName.text = thisPlayer.Name;
        thisIcon.sprite = thisPlayer.myIconSprite;
        for (int i = 0; i < 2; i++)
        {
            myBorder[i].color = thisPlayer.border;
        }
    }
}
