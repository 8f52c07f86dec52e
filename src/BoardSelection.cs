/*
 * Shows one of two serialized boards at Awake: the GangWars board when GameManager.Main.gameMode
 * is GangWars, otherwise the Battle4Way board.
 */
using UnityEngine;
using UnityEngine.Events;

public class BoardSelection : MonoBehaviour
{
	[SerializeField]
	private GameObject GangwarsBoard;

	[SerializeField]
	private GameObject Battle4WayBorard;

	public BoardSelection()
	{
	}

	private void Awake()
	{
		if (GameManager.Main.gameMode == GameMode.GangWars)
		{
			GangwarsBoard.SetActive(true);
			Battle4WayBorard.SetActive(false);
		}
		else
		{
			Battle4WayBorard.SetActive(true);
			GangwarsBoard.SetActive(false);
		}
	}
}
