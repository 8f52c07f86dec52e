/*
 * Shows two pages of how-to-play text for the room's game mode, then reports to the socket server
 * when the player finishes. OnShow reads the RoomSession and sets the heading and first page, then
 * shows the hand object after 10 seconds. The first Next click shows the second page and relabels
 * the button Finish. The second click closes the popup and sends that mode's tutorial event. Each
 * click hides the hand and restarts its timer, at 13 seconds.
 */
using System;
using Tellazo.Session;
using VelvoMex;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialPopup : PopupBase
{
	[SerializeField]
	private GameObject hand;

	[SerializeField]
	private Button nextButton;

	[SerializeField]
	private Text buttonText;

	[SerializeField]
	private Scrollbar scrollBar;

	[SerializeField]
	private GameObject TextMeshProGO;

	[SerializeField]
	private Text Heading;

	/// <summary>
	/// Fetched from TextMeshProGO in Start; OnShow and OnNextBtnClick both write to it, so Start
	/// has to have run first.
	/// </summary>
	private TextMeshProUGUI GameRuleText;

	/// <summary>
	/// Nothing here resets this count, so the close-and-report step at 2 runs once per instance.
	/// </summary>
	private int buttonClickCount;

	/// <summary>
	/// OnShow sets this field, and OnNextBtnClick reads it before fetching it again, so OnShow has
	/// to have run before any click.
	/// </summary>
	private RoomSession _roomSession;

	/// <summary>
	/// The pages are TextMeshPro rich text, and each bullet's indent tag keeps wrapped lines
	/// aligned past the bullet.
	/// </summary>
	private string gangwarsText1 = "• <indent=3em>The Objective: The first team to cross over all their pieces from starting point to the end point is the winner.</indent>" +
"\n" + 
"• <indent=3em>Each player will have total of 5 pieces with one of them being the boss.\n" +
"The game use shells instead of dice and based on the number of shells that face up player can move the piece that many steps.\n</indent>" +
"\n" + 
"• <indent=3em>The player can only place a piece onto the board if he gets a shell value one.\n</indent>" +
"\n" + 
"• <indent=3em>If all the shells are faced up , then the player can move 10 steps and on the other hand if all are faced down, he will miss a turn.\n</indent>" +
"\n" + 
"• <indent=3em>If the player piece gets to move on to a position occupied by the enemy, he is able to kill the enemy.\n</indent>" +
"\n" + 
"• <indent=3em>If a piece is killed, it has to start all over from the starting point.\n" +
"If the boss piece is killed, then all the piece belonging to that team will  have to start over.\n</indent>" +
"\n" + 
"• <indent=3em>There are safe zones on the map, on which enemies cannot be killed, this is are the tiles with stars on them.\n</indent>" +
"\n" + 
"• <indent=3em>Now you can play on two types of board- linear board for gangwars and square board battle- 4 way.\n</indent>" +
"\n";

	private string gangwarsText2 = "PVP for gang wars :" +
"\n" + 
"• <indent=3em>The game can be played by 2 players or 2 teams or 4 players or 4 teams and each of them will have their respective base where they start.\n</indent>" +
"\n" + 
"• <indent=3em>For PVP in gang wars you will only be playing as a single character\n</indent>" +
"\n" + 
"• <indent=3em>The team will be place on opposite end of the board, and their objective is to reach the other end.\n" +
"\n" + "</indent>" +
"\n" + 
"• <indent=3em>Player can move one of their game pieces on space out of their base, when they get the dice value 1 only.\n</indent>" +
"\n" + 
"• <indent=3em>Each team will follow the a linear path along to the opposite end from their starting point. This will automatically followed.\n</indent>" +
"\n" + 
"• <indent=3em>Reach first/ second or third to earn points.\n" +
"Kill enemy to earn points.\n</indent>" +
"\n" + 
"• <indent=3em>Highest point holder after three people have completed is the winner of the game\n</indent>" +
"\n" + 
"• <indent=3em>Clan for gang wars:\n" +
"Coordinate with clan members on who to move on whose turn and make all your gangster cross over the finish line\n</indent>" +
"\n";

	private string battlewayText1 = "• <indent=3em>This mode is very similar to traditional Ludo.</indent>" +
"\n" + 
"• <indent=3em>Under Multiplayer mode, 4 real time players who play their own game aim to reach the other end first, claiming the highest % of the prize, leaving the remaining for the players who rank 2, 3 and 4.</indent>" +
"\n" + "\n" + 
"• <indent=3em>First team to get all gangsters & boss to the other end first wins the game.</indent>" +
"\n" + 
"• <indent=3em>In this mode we can either play 1 on 1 or can play as team.  i.e. 2 on 2. Player on opposite ends will be considered as 1 Team.</indent>" +
"\n";

	private string battlewayText2 = "PVP for battle 4 way :" +
"\n" + 
"• <indent=3em>The game can be played by 2 players or 2 teams or 4 players or 4 teams and each of them will have their respective base where they start.\n</indent>" +
"\n" + 
"• <indent=3em>Player can move one of their game pieces on space out of their base, when they get the dice value 1 only.</indent>" +
"\n" + 
"• <indent=3em>Each team will have a particular spiral path it has to follow along the board to reach the center, This will automatically followed.\n</indent>" +
"\n" + 
"• <indent=3em>PVP for battle 4 way:\n" +
"First person to cross all his/her gangster to the center is the winner. This will have the same first second and third position like PVP for gang wars.\n</indent>" +
"\n" + 
"• <indent=3em>Tag team for battle 4 way:" +
"\n" + "First team (2 players) to completely cross all their gangster to the center is the winner" +
"\n" + "\n" + "\n" + "</indent>";

	public TutorialPopup()
	{
	}

	private void Awake()
	{
		nextButton.onClick.AddListener(delegate()
		{
			OnNextBtnClick();
		});
	}

	private void Start()
	{
		GameRuleText = TextMeshProGO.GetComponent<TextMeshProUGUI>();
	}

	private void OnNextBtnClick()
	{
		FindObjectOfType<AudioManager>().PlaySound("PopupButton");
		scrollBar.value = 1f;
		hand.SetActive(false);
		// CancelInvoke clears every pending Invoke on this component, which here means ShowHand
		// from OnShow or an earlier click, so only the new timer can show the hand.
		CancelInvoke();
		// Both clicks set page two, and the second click closes the popup right after. Any other
		// mode leaves the text unchanged.
		if (_roomSession.GameMode == GameMode.GangWars)
		{
			GameRuleText.text = gangwarsText2;
		}
		else if (_roomSession.GameMode == GameMode.Battle4Way)
		{
			GameRuleText.text = battlewayText2;
		}
		Invoke("ShowHand", 13f);
		buttonClickCount++;
		// Click 1 gives count 1 and the Finish label, and click 2 gives count 2, which closes the
		// popup and reports. Any later click only redraws page two.
		if (buttonClickCount == 1)
		{
			buttonText.text = "Finish";
		}
		if (buttonClickCount == 2)
		{
			PopupFactory.Instance.Deactivate<TutorialPopup>();
			// The session is fetched again so the report uses the current room; RoomID goes
			// through Convert.ToInt32 for the socket calls.
			_roomSession = (SessionsManager.Main.GetSessionType<RoomSession>() as RoomSession);
			if (_roomSession.GameMode == GameMode.GangWars)
			{
				// GangWars sends a tutorial mode event with "phase_start", an empty string and 0,
				// while Battle4Way sends a tutorial-over event with only the room id.
				SocketServerManager.GetInstance.EmitTutorialMode(Convert.ToInt32(_roomSession.RoomID), string.Empty, "phase_start", 0);
			}
			else if (_roomSession.GameMode == GameMode.Battle4Way)
			{
				SocketServerManager.GetInstance.EmitTutorialOver(Convert.ToInt32(_roomSession.RoomID));
			}
		}
	}

	/// <summary>
	/// The empty override gives the back key no effect in this popup.
	/// </summary>
	public override void OnBackKeyPressed()
	{
	}

	/// <summary>
	/// Any mode other than these two keeps the previous heading and text. The hand appears after 10
	/// seconds unless a click cancels it first.
	/// </summary>
	public override void OnShow()
	{
		_roomSession = (SessionsManager.Main.GetSessionType<RoomSession>() as RoomSession);
		if (_roomSession.GameMode == GameMode.GangWars)
		{
			Heading.text = "How to Play - Gang Wars";
			GameRuleText.text = gangwarsText1;
		}
		else if (_roomSession.GameMode == GameMode.Battle4Way)
		{
			Heading.text = "How to Play - Battle 4 Way";
			GameRuleText.text = battlewayText1;
		}
		base.OnShow();
		Invoke("ShowHand", 10f);
	}

	public override void Activate()
	{
		base.Activate();
		scrollBar.value = 1f;
	}

	public override void Deactivate()
	{
		base.Deactivate();
	}

	private void ShowHand()
	{
		hand.SetActive(true);
	}
}
