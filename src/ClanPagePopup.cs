/*
 * Hub popup for clans, with three tabs as toggles: top list, create and search. Turning a toggle
 * on opens its own tab popup and closes the other two; turning one off only plays the click sound.
 * The back button, the back key and the pointer trigger each close the hub together with all three
 * tab popups. Deactivate puts the toggles back to the top tab so the hub reopens there.
 */
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Tellazo.Communication.Server;

public class ClanPagePopup : PopupBase
{
    [SerializeField]
    private Toggle top5Button;

    [SerializeField]
    private Toggle CreateClanBtn;

    [SerializeField]
    private Toggle SearchClanBtn;

    [SerializeField]
    Button backButton;

    private AudioManager _audioManager;

    [SerializeField]
    GameObject BlurImage;

    private void Awake()
    {
        // Each toggle reports both on and off changes to its handler, so every change plays the
        // sound, but popups switch only on the change to on.
        top5Button.onValueChanged.AddListener((bool value) =>
        {
            Ontop5ClanBtnClick(value);
        });

        CreateClanBtn.onValueChanged.AddListener((bool value) =>
        {
            OncreateClanBtnClick(value);
        });

        SearchClanBtn.onValueChanged.AddListener((bool value) =>
        {
            OnSearchClanBtnClick(value);
        });

        backButton.onClick.AddListener(() =>
        {
            OnBackBtnClick();
        });
    }

    private void Start()
    {
        _audioManager = FindObjectOfType<AudioManager>();
    }

    private void Destroy()
    {
        top5Button.onValueChanged.RemoveAllListeners();
        CreateClanBtn.onValueChanged.RemoveAllListeners();
        SearchClanBtn.onValueChanged.RemoveAllListeners();
        backButton.onClick.RemoveAllListeners();
    }
    public override void Activate()
    {
        base.Activate();
    }

    public override void Deactivate()
    {
        base.Deactivate();

        // Setting isOn raises onValueChanged just as a tap does, so these lines run the tab
        // handlers, sound included, while the hub closes.
        top5Button.isOn = true;
        SearchClanBtn.isOn = false;
        CreateClanBtn.isOn = false;
        // The reset reopens the top list from the create or search tab; it closes with the hub.
        PopupFactory.Instance.Deactivate<Tellazo.Clan.Top5ClanPopup>();
    }

    /// <summary>
    /// Runs the base handler first, then closes the hub and all three tab popups, whichever of them
    /// is open.
    /// </summary>
    public override void OnBackKeyPressed()
    {
        base.OnBackKeyPressed();

        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        PopupFactory.Instance.Deactivate<ClanPagePopup>();
        PopupFactory.Instance.Deactivate<Tellazo.Clan.Top5ClanPopup>();
        PopupFactory.Instance.Deactivate<Tellazo.Clan.CreateClanPopup>();
        PopupFactory.Instance.Deactivate<Tellazo.Clan.SearchClanPopup>();
    }

    /// <summary>
    /// All three tab handlers follow this pattern: activate the chosen tab popup, then deactivate
    /// the other two, so of the three only the chosen one is left open by the handler.
    /// </summary>
    private void Ontop5ClanBtnClick(bool isOn)
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        if (isOn)
        {
            PopupFactory.Instance.Activate<Tellazo.Clan.Top5ClanPopup>();
            PopupFactory.Instance.Deactivate<Tellazo.Clan.CreateClanPopup>();
            PopupFactory.Instance.Deactivate<Tellazo.Clan.SearchClanPopup>();
        }
    }

    private void OncreateClanBtnClick(bool isOn)
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        if (isOn)
        {
            PopupFactory.Instance.Activate<Tellazo.Clan.CreateClanPopup>();
            PopupFactory.Instance.Deactivate<Tellazo.Clan.Top5ClanPopup>();
            PopupFactory.Instance.Deactivate<Tellazo.Clan.SearchClanPopup>();
        }
    }

    private void OnSearchClanBtnClick(bool isOn)
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        if (isOn)
        {
            PopupFactory.Instance.Activate<Tellazo.Clan.SearchClanPopup>();
            PopupFactory.Instance.Deactivate<Tellazo.Clan.Top5ClanPopup>();
            PopupFactory.Instance.Deactivate<Tellazo.Clan.CreateClanPopup>();
        }
    }

    /// <summary>
    /// Closes the hub and all three tab popups like the back button does, but without first
    /// selecting the top tab.
    /// </summary>
    void m_Trigger_OnPointerClick(PointerEventData ptrEventData)
    {

        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        PopupFactory.Instance.Deactivate<Tellazo.Clan.CreateClanPopup>();
        PopupFactory.Instance.Deactivate<ClanPagePopup>();
        PopupFactory.Instance.Deactivate<Tellazo.Clan.SearchClanPopup>();
        PopupFactory.Instance.Deactivate<Tellazo.Clan.Top5ClanPopup>();
    }

    /// <summary>
    /// Turning top5Button on runs its handler, which opens Top5ClanPopup; the lines below then
    /// close it again, so the net effect is only that the top tab is selected for the next opening.
    /// </summary>
    void OnBackBtnClick() 
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        top5Button.isOn = true;
        PopupFactory.Instance.Deactivate<ClanPagePopup>();
        PopupFactory.Instance.Deactivate<Tellazo.Clan.Top5ClanPopup>();
        PopupFactory.Instance.Deactivate<Tellazo.Clan.SearchClanPopup>();
        PopupFactory.Instance.Deactivate<Tellazo.Clan.CreateClanPopup>();

    }
}
