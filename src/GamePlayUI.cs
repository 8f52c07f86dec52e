/*
 * A MonoBehaviour with empty Start and Update that holds no state.
 */
using UnityEngine;
using UnityEngine.Events;

public class GamePlayUI : MonoBehaviour
{
	public GamePlayUI()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
