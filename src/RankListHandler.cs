/*
 * Fills one row of a ranking list: the rank number, the player's name looked up by id in the team
 * session, and the points. The row's background is visible only for the local player.
 */
using System;
using Tellazo.Session;
using UnityEngine;
using UnityEngine.UI;

public class RankListHandler : MonoBehaviour
{
    [SerializeField]
    Text            _rank;
    [SerializeField]
    Text            _playerName;
    [SerializeField]
    Text            _playerPoints;
    [SerializeField]
    Image           _playerItem;

    TeamSession     _teamSession;
    RoomSession     _roomSession;

	void Start ()
    {
		
	}

    public void UpdatePosition(int rank, string pPlayerId, double pPoint)
    {
        _teamSession = (TeamSession)SessionsManager.Main.GetSessionType<TeamSession>();
        _roomSession = (RoomSession)SessionsManager.Main.GetSessionType<RoomSession>();

        Color _itemColor = _playerItem.color;
        // Only the alpha changes and the image keeps its RGB. The local player's row shows at 0.3
        // opacity and every other row's background is fully transparent.
        if (pPlayerId == _roomSession.LocalPlayerId)
        {
            _itemColor.a = 0.3f;
        }
        else
        {
            _itemColor.a = 0f;
        }
        _playerItem.color = _itemColor;
        _rank.text = rank.ToString();
        _playerName.text = _teamSession.AllPlayersName[pPlayerId];
        _playerPoints.text = Convert.ToString(pPoint);

    }
}
