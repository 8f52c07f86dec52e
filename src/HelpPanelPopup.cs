/*
 * Help popup. Its back button closes it through PopupFactory and plays the button sound, while the
 * back key keeps PopupBase's handling.
 */
using UnityEngine;
using VelvoMex;
using UnityEngine.UI;

public class HelpPanelPopup : PopupBase
{
    [SerializeField]
    private Button _backBtn;

    [SerializeField]
    private GameObject BlurImage;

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
        base.OnBackKeyPressed();
    }

    private void Awake()
    {
        // _backBtn must be assigned in the inspector, since this dereferences it in Awake.
        _backBtn.onClick.AddListener(delegate { OnBtnBackCLick(); });  
    }

    private void OnBtnBackCLick()
    {
        PopupFactory.Instance.Deactivate<HelpPanelPopup>();
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
    }
}
