/*
 * Store popup that turns each pack button into a purchase request, by product name, to the
 * InAppManager singleton, and closes with an interstitial ad. Listeners are added in Awake; the
 * back button and the device back key both close the popup and call ShowInterstitial, in opposite
 * orders.
 */
using UnityEngine;
using UnityEngine.UI;
using VelvoMex;
using Tellazo;
using Tellazo.UI;
using Tellazo.Communication.Server;
using juego.inapp;
using Singleton;

public class StorePopup : PopupBase
{
    [SerializeField]
    private Button backBtn;

    [SerializeField]
    private GameObject BlurImage;

    [SerializeField]
    private Button _starterPackBtn, _standardPackBtn, _jumboPackBtn, __colossalPackBtn;

    private AudioManager _audioManager;
    void Awake()
    {
        _starterPackBtn.onClick.AddListener(() => OnStarterPackBtnCLick());
        _standardPackBtn.onClick.AddListener(() => OnStandardPackBtnCLick());
        _jumboPackBtn.onClick.AddListener(() => OnJumboPackBtnCLick());
        __colossalPackBtn.onClick.AddListener(() => OnColossalPackBtnCLick());
        backBtn.onClick.AddListener(() => OnBtnBackCLick());
    }

    void Start()
    {
        // Sets timeScale to 1, so game time runs normally while the store is open even if it was
        // paused before.
        Time.timeScale = 1;
    }

    void Destroy()
    {
        backBtn.onClick.RemoveAllListeners();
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
        // DeactivateTopPopup closes whichever popup is on top, while the back button closes
        // StorePopup by type.
        AdManager.Instance.ShowInterstitial();
        PopupFactory.Instance.DeactivateTopPopup();
    }

    private void OnBtnBackCLick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        PopupFactory.Instance.Deactivate<StorePopup>();
        AdManager.Instance.ShowInterstitial();
    }

    void OnStarterPackBtnCLick()
    {
        // Nothing here waits for or checks the purchase result; the call only passes the product
        // name to BuyConsumableByName.
        GenericSingleton<InAppManager>.agent.BuyConsumableByName("DIAMOND_700_PACK");
    }

    void OnStandardPackBtnCLick()
    {
        GenericSingleton<InAppManager>.agent.BuyConsumableByName("DIAMOND_700_PACK");
    }
    void OnJumboPackBtnCLick()
    {
        GenericSingleton<InAppManager>.agent.BuyConsumableByName("DIAMOND_1500_PACK");
    }
    void OnColossalPackBtnCLick()
    {
        GenericSingleton<InAppManager>.agent.BuyConsumableByName("DIAMOND_5000_PACK");
    }
}
