/*
 * Fills one ranking row from a FriendData: ranks 1 to 3 get a medal and a tinted name and score,
 * later ranks show the number, and the player's own row gets a highlighted background.
 */
using UnityEngine;

public class FriendList : MonoBehaviour {
    public UILabel sortNo;
    public UILabel nickName;
    public UILabel score;
    public UISprite bgSprite;
    public UISprite numSprite;
    public UISprite nationSprite;
    private FriendData _item;

    public FriendData item
    {
        get { return _item; }
    }

    public void SetShopData(FriendData data)
    {
        string[] medalSpriteName = new string[3] { "medal_gold", "medal_silver", "medal_bronze" }; 
        float[,] rfGradationTable = new float[3, 3] { { 255f/255f, 171f / 255f, 38f / 255f }, { 232f / 255f, 230f / 255f, 255f / 255f }, { 215f / 255f, 128f / 255f, 89f / 255f } };

        _item = data;
        // SortNo must be at least 1, because ranks 1 to 3 index both tables at SortNo - 1; e.g.
        // rank 2 picks medal_silver and the second colour row.
        if (_item.SortNo > 3)
        {
            sortNo.text = _item.SortNo.ToString();
            this.numSprite.enabled = false;
        }
        else
        {
            this.numSprite.enabled = true;
            this.numSprite.spriteName = medalSpriteName[_item.SortNo - 1];
        }
        if (_item.NickName != null && _item.NickName.Length > 0)
        {
            nickName.text = _item.NickName;
        }
        else
        {
            nickName.text = "Guest";
        }
        // The format groups thousands and always shows at least one digit: 1234567 gives
        // "1,234,567" and 0 gives "0".
        score.text = _item.Score.ToString("###,##0");

        if (_item.SortNo <= 3)
        {
            nickName.color = new Color(rfGradationTable[_item.SortNo - 1, 0], rfGradationTable[_item.SortNo - 1, 1], rfGradationTable[_item.SortNo - 1, 2]);
            nickName.effectColor = new Color(46f/255f, 46f/255f, 50f/255f);
            score.color = new Color(rfGradationTable[_item.SortNo - 1, 0], rfGradationTable[_item.SortNo - 1, 1], rfGradationTable[_item.SortNo - 1, 2]);
            score.effectColor = new Color(46f / 255f, 46f / 255f, 50f / 255f);
        }
        
        nationSprite.spriteName = _item.NationalFlag;
        if (_item.ID == GLS.Inst.ConfigData.USERId)
        {
            bgSprite.spriteName = "row_my_ranking";
        }
    }
}
