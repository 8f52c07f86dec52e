/*
 * Keeps game and battle session values in one component that survives scene loads and is reached
 * through the lazily created static Main accessor.
 */
using UnityEngine;

public enum BattleType {None, Clan, Friendly_battle, PVP, withBot}
public class GameManager : MonoBehaviour {

	private static GameManager _gameManager;
	public static GameManager Main {
		get{
			// Only an instance created here is cached, because Awake does not assign _gameManager.
			if (_gameManager == null) {
				GameObject _manager = new GameObject ("~GameManager");
				_manager.AddComponent<GameManager> ();
				_gameManager = _manager.GetComponent<GameManager> ();
			}
			return _gameManager;
		}
	}

	/// <summary>
	/// Values are stored exactly as set; nothing here validates or resets them.
	/// </summary>
	public      GameMode 		    gameMode   	 { get; set;}
	public      GameType 		    gameType   	 { get; set;}
	public      string           roomType     { get; set; }
	public      int              diamonds       { get; set;}
	public      int              roomId       { get; set; }
	public      string           teamId       { get; set; }
	public      FriendlyBattleType friendlyBattleType { get; set;}
	public      BattleType       battleType   { get; set;}
	public      int              PreviousXp   { get; set;}
	public      int              PreviousLevel{ get; set;}
	public      bool            IsTutorialMode { get; set; }
	public      bool            IsGangwarsTutorialDone { get; set; }
	public      bool            IsFbTutorialDone { get; set; }
	public      string          shareLink { get; set;}
	void Awake()
	{
		// Keeps the object alive across scene loads, so these values persist between scenes.
		DontDestroyOnLoad (this);
	}
}
