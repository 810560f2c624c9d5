/*
 * Shows one player's room slot. Assigning ThisPlayer runs UpDateMsg, which looks up the child
 * objects once, hides the remove button, sets the status marks and border colour, then starts the
 * GetImage coroutine. GetImage fetches the nickname and avatar from the server when the name is
 * empty and waits until a name is present. It then waits for an avatar sprite before writing both
 * to the slot.
 */
using System.Collections;
using System.Collections.Generic;
using IxvaTra.Network;
using UnityEngine;
using UnityEngine.UI;

public class RoomIconHelper : MonoBehaviour
{
    private Player _thisPlayer;
    public Player ThisPlayer {
        get { return _thisPlayer; }
        set {
            _thisPlayer = value;
            UpDateMsg();
        }
    }
    private Transform thisTran;
    private Text thisName;
    private GameObject status2;
    private GameObject isGaming;
    private Text statusText;
    private Image icon;
    private GameObject removeBtn;
    private Image[] Border = new Image[2];
    private void Init() {
        if (thisTran == null)
        {
            thisTran = transform;
            thisName = thisTran.Find("PlayerName").GetComponent<Text>();
            Border[0] = thisTran.Find("Contour").GetComponent<Image>();
            Border[1] = thisTran.Find("Contour/Border").GetComponent<Image>();
            icon = thisTran.Find("Contour/Icon/IconImage").GetComponent<Image>();
            status2 = thisTran.Find("Status/2").gameObject;
            isGaming = thisTran.Find("Contour/Icon/Gaming").gameObject;
            statusText = thisTran.Find("Status/Text").GetComponent<Text>();
            removeBtn = thisTran.Find("Remove").gameObject;
        }
    }
    private void UpDateMsg() {
        Init();
        removeBtn.SetActive(false);
        Debug.LogError("ThisPlayer.Name-->" + ThisPlayer.Name +"--->"+ ThisPlayer.Status);
        status2.SetActive(ThisPlayer.Status == 2);
        // The first text shows for the Ready status or 0, the second for every other status.
        statusText.text = (ThisPlayer.Status == Player.ePlayerStatus.Ready||ThisPlayer.Status==0)?"已准备":"未准备";
        isGaming.SetActive(ThisPlayer.Status == 3);
        for (int i = 0; i < 2; i++)
        {
            Border[i].color = _thisPlayer.border;
        }
        // Started by name, so GetImage must keep that exact method name.
        StartCoroutine("GetImage");
    }
    IEnumerator GetImage() {
        bool isNameCreat=false;
        if (string.IsNullOrEmpty(_thisPlayer.Name))
        {
            // The fetch fills the name and icon on the shared Player object and then asks for its
            // head sprite.
            MatchHelper.GetUser(_thisPlayer.UserId, (UserData data)=> {
                _thisPlayer.Name = data.user.nickName;
                _thisPlayer.MyIcon = data.user.pic;
                PlayerHelper.GetHead(_thisPlayer.MyIcon, (Sprite sprite, object output) => {
                    _thisPlayer.myIconSprite = sprite;
                }, null);
            });
        }
        // WaitUntil checks every frame; if no name ever arrives, the coroutine stays suspended
        // here.
        yield return new WaitUntil(() => { return !string.IsNullOrEmpty(_thisPlayer.Name); });
        //设置名字和头像
        if (_thisPlayer.myIconSprite != null)
        {
            icon.sprite = _thisPlayer.myIconSprite;
        }
        // Asks for the head again from MyIcon so that a sprite is stored on the player even when
        // no fetch was needed.
        PlayerHelper.GetHead(_thisPlayer.MyIcon, (Sprite sprite, object output) => {
            _thisPlayer.myIconSprite = sprite;
        }, null);
        if (!string.IsNullOrEmpty(_thisPlayer.Name)&&!isNameCreat)
        {
            thisName.text = _thisPlayer.Name;
            isNameCreat = true;
        }
        yield return new WaitUntil(() => isNameCreat);
        // Either head request can supply the sprite; the slot is only finished once one of them
        // has.
        yield return new WaitUntil(() => { return _thisPlayer.myIconSprite !=null; });
             icon.sprite = _thisPlayer.myIconSprite;
             thisName.text = _thisPlayer.Name;
    }
}
