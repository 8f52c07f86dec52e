/*
 * Popup reporting that a named player was disconnected, with an extra text object that can be
 * shown or hidden. It closes when Okay is pressed or three seconds after it is shown. Awake stores
 * the static Instance and wires the button, so UpdateReplacedMsg through Instance works only once
 * Awake has run.
 */
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;


public class AIReplacedPlayerPopup : PopupBase
{
    [SerializeField]
    private Text _msg;

    [SerializeField]
    private Button okayButton;

    [SerializeField]
    private GameObject aIReplacedTextGO;


    [SerializeField]
    private Image BlurImage;

    public static AIReplacedPlayerPopup Instance;

    private void Awake()
    {

        Instance = this;

        okayButton.onClick.AddListener(() => {
            OnClickOkayButton();
        });


    }

    // Use this for initialization
    void Start()
    {

    }

    void Destroy()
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

    public override void OnShow()
    {
        // Invoke looks WaitForSec up by name, so renaming that method stops the automatic close.
        Invoke("WaitForSec", 3);
    }


    public void UpdateReplacedMsg(string pPlayerNames, bool isOn)
    {

        // pPlayerNames is put into the sentence as the player's name.
        _msg.text = "Player " + pPlayerNames + " has been disconnected from the game";
        aIReplacedTextGO.SetActive(isOn);

    }

    private void OnClickOkayButton()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        PopupFactory.Instance.Deactivate<AIReplacedPlayerPopup>();
    }

    private void WaitForSec()
    {
        PopupFactory.Instance.Deactivate<AIReplacedPlayerPopup>();
    }

}
