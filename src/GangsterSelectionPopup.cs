/*
 * Lets the local player pick one of five gangster slots, and controls which slots are lit and
 * clickable. Init has to run before the other methods, because it looks up the team, network,
 * gameplay and room sessions and sets the slot sprites. A gangster id maps to a slot through its
 * position in TeamSession.controllableGangsterIds. A click passes a fixed slot index to
 * _onGangsterSelected, which reports that gangster's id through NetworkSession and hides the
 * panel. A selection made during a Battle4Way tutorial also marks the tutorial done on the server.
 */
using System;
using System.Collections.Generic;
using Tellazo.Communication.Server;
using Tellazo.Session;
using VelvoMex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GangsterSelectionPopup : PopupBase
{
	/// <summary>
	/// Set in Awake, so it holds the most recently awakened popup; callers reach the highlight
	/// methods through it.
	/// </summary>
	public static GangsterSelectionPopup Instance;

	[SerializeField]
	private List<Button> gangstersButton;

	[SerializeField]
	private List<Image> gangstersSprite;

	[SerializeField]
	private Image bossStar;

	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private GameObject tutorialChosePanel;

	[SerializeField]
	private GameObject tutorialBossSelectionWarning;

	/// <summary>
	/// The session fields stay null until Init runs, and each as-cast also yields null if
	/// SessionsManager returns another type.
	/// </summary>
	private TeamSession _teamSession;

	private NetworkSession _networkSession;

	private GameplaySession _gameplaySession;

	private RoomSession _roomSession;

	public GangsterSelectionPopup()
	{
	}

	private void Awake()
	{
		GangsterSelectionPopup.Instance = this;
	}

	private void OnDestroy()
	{
	}

	private void Start()
	{
	}

	public override void Init()
	{
		base.Init();
		this._teamSession = (SessionsManager.Main.GetSessionType<TeamSession>() as TeamSession);
		this._networkSession = (SessionsManager.Main.GetSessionType<NetworkSession>() as NetworkSession);
		this._gameplaySession = (SessionsManager.Main.GetSessionType<GameplaySession>() as GameplaySession);
		this._roomSession = (SessionsManager.Main.GetSessionType<RoomSession>() as RoomSession);
		this._setGangsterSprite();
	}

	/// <summary>
	/// Each of the five handlers plays the button sound and passes its fixed slot, 0 to 4, so the
	/// button wiring has to follow the slot order of controllableGangsters.
	/// </summary>
	public void _gangsterOneOnClick()
	{
		FindObjectOfType<AudioManager>().PlaySound("PopupButton");
		this._onGangsterSelected(0);
	}

	public void _gangsterTwoOnClick()
	{
		FindObjectOfType<AudioManager>().PlaySound("PopupButton");
		this._onGangsterSelected(1);
	}

	public void _gangsterThreeOnClick()
	{
		FindObjectOfType<AudioManager>().PlaySound("PopupButton");
		this._onGangsterSelected(2);
	}

	public void _gangsterFourOnClick()
	{
		FindObjectOfType<AudioManager>().PlaySound("PopupButton");
		this._onGangsterSelected(3);
	}

	public void _gangsterFiveOnClick()
	{
		FindObjectOfType<AudioManager>().PlaySound("PopupButton");
		this._onGangsterSelected(4);
	}

	/// <summary>
	/// The button and sprite lists must follow the order of controllableGangsterIds. An id that is
	/// not in that list gives -1, which is out of range for both lists. Alpha 255 marks the slot as
	/// available.
	/// </summary>
	public void HighlightGagsterButton(string gangsterId)
	{
		this._animator.SetBool("Show", true);
		int index = this._teamSession.controllableGangsterIds.IndexOf(gangsterId);
		this.gangstersButton[index].interactable = true;
		this.gangstersSprite[index].color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
	}

	/// <summary>
	/// Dims every slot to alpha 48 of 255 and disables its button. The loop runs to
	/// gangstersSprite.Count, so gangstersButton needs at least that many entries.
	/// </summary>
	public void ResetHighlightingGangsters()
	{
		this._animator.SetBool("Show", false);
		this.tutorialChosePanel.SetActive(false);
		this.tutorialBossSelectionWarning.SetActive(false);
		for (int i = 0; i < this.gangstersSprite.Count; i++)
		{
			this.gangstersSprite[i].color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 48);
			this.gangstersButton[i].interactable = false;
		}
	}

	public void StopHighlightingGangster(string pGangsterId)
	{
		int index = this._teamSession.controllableGangsterIds.IndexOf(pGangsterId);
		this.gangstersSprite[index].color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 48);
		this.gangstersButton[index].interactable = false;
	}

	/// <summary>
	/// A null gangster in the chosen slot makes the click do nothing; otherwise all highlighting
	/// stops and the tutorial hints close.
	/// </summary>
	private void _onGangsterSelected(int index)
	{
		if (this._teamSession.controllableGangsters[index] != null)
		{
			this._networkSession.Network_UpdateShellResult(this._teamSession.controllableGangsters[index].GangsterID);
			this._gameplaySession.StopHightlightControllableGangsters();
			this._animator.SetBool("Show", false);
			this.tutorialChosePanel.SetActive(false);
			this.tutorialBossSelectionWarning.SetActive(false);
			// Tutorial mode is cleared before the server update, so a later selection does not
			// send the update again.
			if (GameManager.Main.IsTutorialMode && this._roomSession.GameMode == GameMode.Battle4Way)
			{
				GameManager.Main.IsTutorialMode = false;
				this.m_updateUserData();
			}
		}
	}

	/// <summary>
	/// Sends tutorial mode 1 with the stored userId and access token, and shows the completion
	/// popup only when the response is not null.
	/// </summary>
	private void m_updateUserData()
	{
		int userId = PlayerPrefs.GetInt("userId");
		string accessToken = PlayerPrefs.GetString("accessToken");
		ServerCommunicator.Main.UserUpdateTutorialMode(userId, accessToken, 1, delegate(UserUpdateResponse response)
		{
			if (response != null)
			{
				PopupFactory.Instance.Activate<CommonPopup>();
				CommonPopup.Instance.OnPopupShown("Well Done !!", "You have completed the tutorial,Now you can continue with the gameplay", 2f, false);
			}
		});
	}

	private void _setGangsterSprite()
	{
		int i;
		// The loop stops one short of the last slot, leaving i at Count - 1 for the boss. Only for
		// Red, the regular slots alternate between the first two red sprites: with five slots,
		// slots 0 to 3 get sprites 0, 1, 0, 1.
		for (i = 0; i < this.gangstersSprite.Count - 1; i++)
		{
			if (this._teamSession.localgangsterColor == GangsterColor.Red)
			{
				this.gangstersSprite[i].sprite = ResourceLoader.Main.RedGangsters[i % 2];
			}
		}
		if (this._teamSession.localgangsterColor == GangsterColor.Red)
		{
			this.bossStar.sprite = ResourceLoader.Main.RedStar;
		}
		else if (this._teamSession.localgangsterColor == GangsterColor.Green)
		{
			this.bossStar.sprite = ResourceLoader.Main.GreenStar;
		}
		else if (this._teamSession.localgangsterColor == GangsterColor.Blue)
		{
			this.bossStar.sprite = ResourceLoader.Main.BlueStar;
		}
		else if (this._teamSession.localgangsterColor == GangsterColor.Yellow)
		{
			this.bossStar.sprite = ResourceLoader.Main.YellowStar;
		}
		// i is now the last slot, and any gender other than Male gets the female boss sprite.
		if (this._teamSession.localBossGender == BossGender.Male)
		{
			this.gangstersSprite[i].sprite = ResourceLoader.Main.MaleBossGangster;
		}
		else
		{
			this.gangstersSprite[i].sprite = ResourceLoader.Main.FemaleBossGangster;
		}
	}

	public void OnSelectionPanelAnimDone()
	{
		if (GameManager.Main.IsTutorialMode)
		{
			this.tutorialChosePanel.SetActive(true);
			this.tutorialBossSelectionWarning.SetActive(true);
		}
	}

	public override void Activate()
	{
		base.Activate();
	}

	public override void Deactivate()
	{
		base.Deactivate();
	}
}
