/*
 * Shows one friend row with rank, nickname and picture. Clicking the invite object sends a
 * Facebook app request with a fixed message to that friend's ID and logs the raw result.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;

public class FBFriendList : MonoBehaviour
{
    public UILabel sortNo;
    public UILabel nickName;
    public UILabel invite;
    public UITexture bgSprite;
    private FriendData _item;
    public GameObject inviteObj;

    public FriendData item
    {
        get { return _item; }
    }

    void Start()
    {
        InitHUD();
    }

    public void SetShopData(FriendData data)
    {
        _item = data;
        sortNo.text = _item.SortNo.ToString();
        nickName.text = _item.NickName;
        invite.text = Localization.Get("invite");
        bgSprite.mainTexture = _item.Picture;
    }

    private void InitHUD()
    {
        UIEventListener.Get(this.inviteObj).onClick = do_invite;
    }

    private void do_invite(GameObject sender)
    {
        string message = "Here is a free gift!";

        List<string> playerIds = new List<string>();
        playerIds.Add(_item.ID);

        // Only the message, the recipient list and the callback are given; the other request
        // options are left null.
        FB.AppRequest(message, playerIds, null, null, null, null, null,
        delegate (IAppRequestResult result)
        {
            UnityEngine.Debug.Log(result.RawResult);
        });
    }
}
