/*
 * Warning popup that plays a warning sound each time it is activated and closes itself through
 * PopupFactory when its okay button is clicked.
 */
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;

public class TurnMissWarningPopup : PopupBase
{
    [SerializeField]
    Button okayButton;
    [SerializeField]
    Image BlurImage;

    /// <summary>
    /// Assigned in Activate, so the okay handler expects Activate to have run first.
    /// </summary>
    AudioManager _audioManager;
    void Awake()
    {
        okayButton.onClick.AddListener(() => OnClickOkayButton());
    }

    void Destroy()
    {
        okayButton.onClick.RemoveAllListeners();
    }
    void Start()
    {

    }

    public override void Activate()
    {
        base.Activate();
        _audioManager = FindObjectOfType<AudioManager>();
        _audioManager.PlaySound("Warning");
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }

    private void OnClickOkayButton()
    {
        _audioManager.PlaySound("PopupButton");
        PopupFactory.Instance.Deactivate<TurnMissWarningPopup>();
    }

}
