/*
 * Popup whose only action is its okay button. A click plays a sound, stops the gameplay track,
 * destroys the room manager object, unloads all sessions, stores SkipSplash as 1 and reloads the
 * Splash scene.
 */
using Tellazo.Session;
using VelvoMex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerReplacedPopup : PopupBase
{
    [SerializeField]
    Button okayButton;
    [SerializeField]
    Image BlurImage;
    public static PlayerReplacedPopup Instance;
    public PlayerReplacedPopup()
    {

    }

    void Awake()
    {
        // Each instance that wakes overwrites the static Instance, so it points at the most
        // recently woken popup.
        Instance = this;
        okayButton.onClick.AddListener(() => OnClickOkayButton());
    }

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

    private void OnClickOkayButton()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        FindObjectOfType<AudioManager>().StopSound("Gameplay");
        m_Reset();
        PlayerPrefs.SetInt("SkipSplash", 1);
        SceneManager.LoadScene("Splash");
    }

    void m_Reset()
    {
        Destroy(GameObject.Find("~RoomManager"));
        SessionsManager.Main.UnloadSessions();
    }
}
