/*
 * Fills one ranking row. Setting ThisData runs Init, which looks up child parts on first use and
 * stores the number text's starting colour plus three highlight colours. It then writes rank,
 * name, score and avatar. The rank is read from the GameObject's name, so callers must name the
 * object with a 1-based position before they assign data.
 */
using IxvaTra.Network;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankingListPrefab : MonoBehaviour
{
    private RankData_Data _ThisData;
    public RankData_Data ThisData { get { return _ThisData; }
        set { _ThisData = value;
            Init(); } }
    private Transform bG;
    private Transform thisTrans;
    private Text numberText;
    private Text playerNameText;
    private Text scoreText;
    private Image icon;
    private string userId;
    private Dictionary<int, Color> allColor = new Dictionary<int, Color>();
    private Image[] Border = new Image[2];
    private void Init() {
        if (thisTrans == null)
        {
            thisTrans = transform;
            bG = thisTrans.Find("BG");
            numberText = thisTrans.Find("Number").GetComponent<Text>();
            playerNameText = thisTrans.Find("Name").GetComponent<Text>();
            scoreText = thisTrans.Find("Score").GetComponent<Text>();
            icon = thisTrans.Find("Contour/Icon/IconImage").GetComponent<Image>();
            Border[0] = thisTrans.Find("Contour").GetComponent<Image>();
            Border[1] = thisTrans.Find("Contour/Contour").GetComponent<Image>();
            // Key 0 holds the number text's colour from the first Init, taken before any rank
            // colour is applied.
            allColor[0] = numberText.color;
            allColor[1] = new Color(1, 0.706f, 0, 1);
            allColor[2] = new Color(1, 0.525f, 0.141f, 1);
            allColor[3] = new Color(1, 0.416f, 0.184f, 1);
        }
        if (ThisData != null)
        {
            numberText.text = thisTrans.name;
            // int.Parse throws when the object's name is not a number.
            int OrderIndex = int.Parse(thisTrans.name);
            for (int i = 1; i <=3; i++)
            {
                // BG has children named "1" to "3"; only the one matching the rank is shown, so
                // rank 5 hides all three.
                bG.Find(i.ToString()).gameObject.SetActive(OrderIndex == i);
            }
            // Rows ranked 4 and below go back to the row's first text colour, and the borders
            // then copy it.
            int colorIndex = OrderIndex <= 3 ? OrderIndex : 0;
            numberText.color = allColor[colorIndex];
            playerNameText.color = allColor[colorIndex];
            scoreText.color = allColor[colorIndex];
            for (int i = 0; i <2; i++)
            {
                Border[i].color = numberText.color;
            }
            playerNameText.text = ThisData.nickName;
            scoreText.text = ThisData.score;
            userId = ThisData.userId;
            // The icon is passed as the output object and the callback casts it back to an Image
            // to set the sprite.
            PlayerHelper.GetHead(ThisData.pic, (Sprite sprite,object outputObj) => {
                (outputObj as Image).sprite = sprite;
            }, icon);
        }


    }
    /// <summary>
    /// Returns the user id of the last data assigned, or null before any.
    /// </summary>
    public string GetUserId() { return userId; }



}
