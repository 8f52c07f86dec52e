/*
 * Live ranking popup. Init creates a fixed number of rank rows once, based on the room's type and
 * mode, and UpdateRank later fills them in points order. UpdateRank needs Init to have run,
 * because the row list is null before that.
 */
using System.Collections.Generic;
using System.Linq;
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;
using Tellazo.Session;
public class LiveStandingPopup : PopupBase {

    public static LiveStandingPopup Instance;

    [SerializeField] private GameObject _ranklist;

    [SerializeField] private GameObject ParentPanel;

    List<GameObject> _playerGOList;

    RoomSession _roomSession;

	public override void Activate()
    {
        base.Activate();
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }

    /// <summary>
    /// Back opens the quit confirmation instead of closing the popup.
    /// </summary>
    public override void OnBackKeyPressed()
    {
        PopupFactory.Instance.Activate<ExitConfirmationPopup>();
        ExitConfirmationPopup._instance.DisplayMessage("Are you sure you want to quit the game?", (int)ExitContentText.kGamePlay);
    }

    void Awake()
    {
        Instance = this;
    }







    public override void Init()
    {
        base.Init();

        // Rows are built only on the first Init; later activations reuse them.
        if (_playerGOList == null)
        {
            _playerGOList = new List<GameObject>();

            _roomSession = (RoomSession)SessionsManager.Main.GetSessionType<RoomSession>();
            Vector3 _nextPos = new Vector3(0, 0, 0);
            Vector3 _offSet = new Vector3(0, 1, 0);
            // Player-versus-player GangWars gets 10 rows and Battle4Way gets 4; any other
            // combination gets none.
            int maxNumberOfPlayer = 0;


            if (_roomSession.GameType == GameType.PlayerVsPlayer && _roomSession.GameMode == GameMode.GangWars)
            {
                maxNumberOfPlayer = 10;

            }
            else if (_roomSession.GameType == GameType.PlayerVsPlayer && _roomSession.GameMode == GameMode.Battle4Way)
            {
                maxNumberOfPlayer = 4;
            }



            for (int i = 0; i < maxNumberOfPlayer; i++)
            {
                // Each row starts one unit above the previous row's world position, then is
                // parented without keeping its world position and scaled to 1.
                GameObject player = Instantiate(_ranklist, _nextPos + _offSet, Quaternion.identity);
                player.transform.SetParent(ParentPanel.transform, false);
                player.transform.localScale = new Vector3(1, 1, 1);
                _playerGOList.Add(player);

                _nextPos = player.transform.position;
            }


        }
    }

    /// <summary>
    /// pPlayerId , TotalPoints
    /// </summary>
    public void UpdateRank(Dictionary<string,double> pPlayerRank)
    {

        // Needs at least as many entries as rows, or ElementAt throws; entries rank by points,
        // highest first.
        List<KeyValuePair<string, double>> ranked = pPlayerRank.OrderByDescending(p => p.Value).ToList();
        // Rows take ranks from 1 upward. With {a: 30, b: 50} and two rows, row one shows rank 1,
        // b, 50 and row two shows rank 2, a, 30. Equal points keep dictionary order because the
        // sort is stable.
        for(int i = 0; i < _playerGOList.Count; i++)
        {
            _playerGOList[i].GetComponent<RankListHandler>().UpdatePosition(i + 1, ranked[i].Key, ranked[i].Value);
        }

    }
    
}
