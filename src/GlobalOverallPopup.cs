/*
 * Leaderboard tab for main category 2 with subcategory 2. It loads through LeaderBoardPopup and
 * sends the back key there too.
 */
using System.Collections.Generic;
using UnityEngine;
using VelvoMex;
public class GlobalOverallPopup : PopupBase
{

    public override void Activate()
    {
        base.Activate();
        int mainCategory = 2;// global
        int subCategory = 2;// overall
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
