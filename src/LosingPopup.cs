/*
 * Popup whose main menu button leaves the game. It plays the button sound, destroys the
 * ~RoomManager object, unloads all sessions, records SkipSplash as 1 in PlayerPrefs and loads the
 * Splash scene.
 */
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Tellazo.Session;


public class LosingPopup : PopupBase
{
    [SerializeField]
    private Button mainMenuButton;

    [SerializeField]
    private Button newRoomButton;

    private void Awake()
    {

        mainMenuButton.onClick.AddListener(() => {
            OnMainMenuBtnCLick();
        });

        newRoomButton.onClick.AddListener(() => {
            OnNewRoomBtnClick();
        });
    }

    private void Destroy()
    {
        mainMenuButton.onClick.RemoveAllListeners();
    }

    public override void Activate()
    {
        base.Activate();
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }

    private void OnMainMenuBtnCLick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        m_Reset();
        PlayerPrefs.SetInt("SkipSplash", 1);
        SceneManager.LoadScene("Splash");
    }

    private void OnNewRoomBtnClick()
    {
       
    }


    /// <summary>
    /// GameObject.Find looks the room object up by its exact name, so renaming it in the scene
    /// breaks this step.
    /// </summary>
    private void m_Reset()
    {
        Destroy(GameObject.Find("~RoomManager"));
        SessionsManager.Main.UnloadSessions();
    }
}
