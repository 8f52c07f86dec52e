/*
 * Per-player row that GamePlayScreen matches by _playerId. OnPlayerTurn shows the marker and tints
 * the column peach; Reset hides the marker and restores white.
 */
using UnityEngine;
using UnityEngine.UI;


public class PlayerIndicator : MonoBehaviour
{
    public string _playerId;

    [SerializeField]
    private Image _playerColumn;

    [SerializeField]
    private GameObject _indicator;

    public Text _playerName;
	
	// Use this for initialization
	void Start ()
    {
		
	}

    public void OnPlayerTurn()
    {
        _indicator.SetActive(true);
        _playerColumn.color = new Color32(255, 213, 169, 255);
    }


    public void Reset()
    {
        _indicator.SetActive(false);
        _playerColumn.color = new Color32(255, 255, 255, 255);
    }
}
