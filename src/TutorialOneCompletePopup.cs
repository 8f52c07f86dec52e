/*
 * Ends the first tutorial when Next is pressed. The handler plays the button sound and stops the
 * gameplay music. It destroys the "~RoomManager" object and unloads all sessions, then reloads the
 * Splash scene.
 */
using Tellazo.Session;
using VelvoMex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialOneCompletePopup : PopupBase
{
	[SerializeField]
	private Button _nextButton;

	[SerializeField]
	private Image BlurImage;

	private AudioManager _audioManager;

	public TutorialOneCompletePopup()
	{
	}

	void Awake()
	{
		_nextButton.onClick.AddListener(delegate()
		{
			OnNextButtonClick();
		});
	}

	private void OnNextButtonClick()
	{
		_audioManager = FindObjectOfType<AudioManager>();
		_audioManager.PlaySound("PopupButton");
		_audioManager.StopSound("Gameplay");
		m_Reset();
		// UIController.Start reads a SkipSplash value of 1, opens the main menu instead of the
		// splash screen, and writes 0 back.
		PlayerPrefs.SetInt("SkipSplash", 1);
		SceneManager.LoadScene("Splash");
	}

	private void Start()
	{
	}

	public override void Activate()
	{
		base.Activate();
	}

	public override void Deactivate()
	{
		base.Deactivate();
	}

	public override void OnBackKeyPressed()
	{
	}

	private void m_Reset()
	{
		Destroy(GameObject.Find("~RoomManager"));
		SessionsManager.Main.UnloadSessions();
	}
}
