/*
 * Generic message popup with a header and a body text. OnPopupShown fills both texts and decides
 * how the popup closes. With the Okay button hidden it dismisses itself after pTimeToWait seconds;
 * otherwise it stays open until Okay is pressed.
 */
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;

public class CommonPopup : PopupBase
{
    public static CommonPopup Instance;

    [SerializeField]
    private Text _headerText;

    [SerializeField]
    private Text _contentMessageText;

    [SerializeField]
    private Button _okayButton;

    [SerializeField]
    private GameObject BlurImage;
    private void Awake()
    {
        Instance = this;

        _okayButton.onClick.AddListener(() => {
            OnOkayBtnClick();
        });


    }

    public override void Activate()
    {
        base.Activate();
       

    }

    public override void Deactivate()
    {
        base.Deactivate();
    }

    /// <summary>
    /// Closes whichever popup the factory has on top, which is not necessarily this one.
    /// </summary>
    public override void OnBackKeyPressed()
    {
        PopupFactory.Instance.DeactivateTopPopup();
    }




    private void OnOkayBtnClick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        PopupFactory.Instance.Deactivate<CommonPopup>();
    }

    public void OnPopupShown(string pHeaderText, string pContentText, float pTimeToWait, bool pShowOkButton)
    {

        _headerText.text = pHeaderText;
        _contentMessageText.text = pContentText;
        // A close still scheduled for an earlier message is cancelled, so it can't close this one.
        CancelInvoke("DismissPopup");
        if (!pShowOkButton)
        {
            _okayButton.gameObject.SetActive(false);
            // For example OnPopupShown("Note", "Saved", 2, false) hides Okay and closes the popup
            // two seconds later through DismissPopup, which Invoke finds by name.
            Invoke("DismissPopup", pTimeToWait);
        }
        else
        {
            _okayButton.gameObject.SetActive(true);
        }
    }

    private void DismissPopup()
    {
        PopupFactory.Instance.Deactivate<CommonPopup>();
    }

}
