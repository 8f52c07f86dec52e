/*
 * Leaderboard tab for main category 1 with subcategory 1. It loads through LeaderBoardPopup and
 * sends the back key there too.
 */
using System.Collections.Generic;
using UnityEngine;
using VelvoMex;
public class FriendsDailyPopup : PopupBase
{

    public override void Activate()
    {
        base.Activate();
        int mainCategory = 1;// friends
        int subCategory = 1;// daily
        // Passing a fresh empty list makes LoadLeaderBoard fetch from the server instead of
        // redrawing cached rows.
        List<LeaderBoardItems> items = new List<LeaderBoardItems>();
        LeaderBoardPopup._instance.LoadLeaderBoard(mainCategory, subCategory, items);
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }

    public override void OnBackKeyPressed()
    {
        LeaderBoardPopup._instance.OnBackKeyPressed();
    }
}
