/*
 * Popup that offers five fixed chat messages. Each button, wired once in Awake, plays a click and
 * broadcasts its message index through the network session. It then closes this popup through
 * PopupFactory and clears GamePlayScreen's chat-button flag. The audio manager and network session
 * are looked up on every Activate, so the buttons expect the popup to have been activated first.
 */
using Tellazo.Session;
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;

public class PrefinedChatMsgListPopup : PopupBase
{
    [SerializeField]
    Button				msgButton1;
    [SerializeField]
    Button				msgButton2;
    [SerializeField]
    Button				msgButton3;
    [SerializeField]
    Button				msgButton4;
    [SerializeField]
    Button				msgButton5;

    /// <summary>
    /// Null until the first Activate assigns it, and refreshed on every later activation.
    /// </summary>
    NetworkSession		_neworkSession;
    AudioManager		_audioManager;

    void Awake()
    {
        msgButton1.onClick.AddListener(() => Msg1BtnClick());
        msgButton2.onClick.AddListener(() => Msg2BtnClick());
        msgButton3.onClick.AddListener(() => Msg3BtnClick());
        msgButton4.onClick.AddListener(() => Msg4BtnClick());
        msgButton5.onClick.AddListener(() => Msg5BtnClick());
    }

    void Start ()
	{

	}
	

	/// <summary>
	/// Button 1 sends index 0, and buttons 2 to 5 follow the same steps with indices 1 to 4. Only
	/// the integer index goes over the network.
	/// </summary>
	private void Msg1BtnClick()
	{
        _audioManager.PlaySound("PopupButton");
        _neworkSession.Network_BoardcastPlayerMessage(0);
        PopupFactory.Instance.Deactivate<PrefinedChatMsgListPopup>();
        GamePlayScreen.Instance.IsChatBtnClicked = false;
    }

	private void Msg2BtnClick()
	{
        _audioManager.PlaySound("PopupButton");
        _neworkSession.Network_BoardcastPlayerMessage(1);
        PopupFactory.Instance.Deactivate<PrefinedChatMsgListPopup>();
        GamePlayScreen.Instance.IsChatBtnClicked = false;
    }

	private void Msg3BtnClick()
	{
        _audioManager.PlaySound("PopupButton");
        _neworkSession.Network_BoardcastPlayerMessage(2);
        PopupFactory.Instance.Deactivate<PrefinedChatMsgListPopup>();
        GamePlayScreen.Instance.IsChatBtnClicked = false;
    }

	private void Msg4BtnClick()
	{
        _audioManager.PlaySound("PopupButton");
        _neworkSession.Network_BoardcastPlayerMessage(3);
        PopupFactory.Instance.Deactivate<PrefinedChatMsgListPopup>();
        GamePlayScreen.Instance.IsChatBtnClicked = false;
    }

	private void Msg5BtnClick()
	{
        _audioManager.PlaySound("PopupButton");
        _neworkSession.Network_BoardcastPlayerMessage(4);
        PopupFactory.Instance.Deactivate<PrefinedChatMsgListPopup>();
        GamePlayScreen.Instance.IsChatBtnClicked = false;
    }




    public override void Init()
    {
        base.Init();
    }

    public override void Activate()
    {
        base.Activate();
        _audioManager = FindObjectOfType<AudioManager>();
        // Fetched again on each activation, so the popup uses whichever NetworkSession the
        // SessionsManager holds at that moment.
        _neworkSession = (NetworkSession)SessionsManager.Main.GetSessionType<NetworkSession>();
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }
}
