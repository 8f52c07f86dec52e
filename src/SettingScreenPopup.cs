/*
 * Settings popup that shows the stored sound choices in two toggles and writes toggle changes back
 * to PlayerPrefs and the server. Awake wires the buttons and toggles once. Activate then sets each
 * toggle's isOn from the "Sfx" and "Music" keys. Each toggle change runs its handler, which saves
 * the key and sends both sound values with the stored userId and accessToken. The back, help and
 * replay tutorial actions each close this popup; replay does so only after the server answers.
 */
using UnityEngine;
using UnityEngine.UI;
using VelvoMex;
using Tellazo;
using Tellazo.UI;
using Tellazo.Communication.Server;

public class SettingScreenPopup : PopupBase
{
    [SerializeField]
    private Button backBtn, _helpBtn, replayTutorialbutton;

    [SerializeField]
    private Toggle sfxButton, musicBtn;

    [SerializeField]
    private GameObject BlurImage;

    /// <summary>
    /// Tutorial mode value sent with UserUpdateTutorialMode when the player asks to replay the
    /// tutorial.
    /// </summary>
    public const int REPLAY_TUTORIAL = 0;

    private void Awake()
    {
        backBtn.onClick.AddListener(() => OnBtnBackCLick());
            _helpBtn.onClick.AddListener(() => OnHelpBtnCLick());

        sfxButton.onValueChanged.AddListener((value) => OnSfxBtnClick(value));
        musicBtn.onValueChanged.AddListener((value) => OnMusicBtnClick(value));
        replayTutorialbutton.onClick.AddListener(() => ReplayTutorial());
    }

    void Destroy()
    {
        backBtn.onClick.RemoveAllListeners();
     _helpBtn.onClick.RemoveAllListeners();
    }

    public override void Activate()
    {
        base.Activate();

        // Setting isOn raises onValueChanged whenever the value differs from the toggle's current
        // state, so showing the popup can run OnSfxBtnClick or OnMusicBtnClick and send a sound
        // update; any stored value other than SoundOn shows the toggle off.
        if(PlayerPrefs.GetInt("Sfx") == (int)SoundStatus.SoundOn)
            sfxButton.isOn = true;
        else
            sfxButton.isOn = false;

        if (PlayerPrefs.GetInt("Music") == (int)SoundStatus.SoundOn)
            musicBtn.isOn = true;
        else
            musicBtn.isOn = false;
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }

    public override void OnBackKeyPressed()
    {
        base.OnBackKeyPressed();
        PopupFactory.Instance.DeactivateTopPopup();
    }

    private void OnBtnBackCLick()
    {
            PopupFactory.Instance.Deactivate<SettingScreenPopup>();
            FindObjectOfType<AudioManager>().PlaySound("PopupButton");
    }

    void ReplayTutorial()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        int tUserId = PlayerPrefs.GetInt("userId");
        string tAccessToken = PlayerPrefs.GetString("accessToken");
        // The popup stays open and tutorial mode stays unchanged until the server answers, and a
        // null response leaves everything as it was.
        ServerCommunicator.Main.UserUpdateTutorialMode(tUserId, tAccessToken, REPLAY_TUTORIAL, (response) =>
        {
            if (response != null)
            {
                // On any non-null response, tutorial mode is switched on, this popup closes and
                // the main menu screen is shown.
                GameManager.Main.IsTutorialMode = true;
                PopupFactory.Instance.Deactivate<SettingScreenPopup>();
                ScreenFactory.Instance.Activate<MainMenuScreen>();
            }
        });
    }

    void OnSfxBtnClick(bool isOn)
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        if (isOn)
            PlayerPrefs.SetInt("Sfx", (int)SoundStatus.SoundOn);
        else
            PlayerPrefs.SetInt("Sfx", (int)SoundStatus.SoundOff);


        // Sfx and Music are both read back from PlayerPrefs, so the server gets the pair exactly
        // as stored after this change; the reply is ignored.
        ServerCommunicator.Main.UserUpdateSound(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), PlayerPrefs.GetInt("Sfx"),PlayerPrefs.GetInt("Music"),
            (obj) => { });
    }

    void OnMusicBtnClick(bool isOn)
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        // Besides saving the choice, music is started or paused at once through AudioManager's
        // "MainAudio" sound.
        if (isOn)
        {
            PlayerPrefs.SetInt("Music", (int)SoundStatus.SoundOn);
            FindObjectOfType<AudioManager>().PlaySound("MainAudio");
        }
        else
        {
            PlayerPrefs.SetInt("Music", (int)SoundStatus.SoundOff);
            FindObjectOfType<AudioManager>().PauseSound("MainAudio");
        }
        ServerCommunicator.Main.UserUpdateSound(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), PlayerPrefs.GetInt("Sfx"), PlayerPrefs.GetInt("Music"),
            (obj) => { });
    }

    void OnHelpBtnCLick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
            // The help popup is opened before this one is closed, so the help panel takes the
            // place of the settings popup.
            PopupFactory.Instance.Activate<HelpPanelPopup>();

        PopupFactory.Instance.Deactivate<SettingScreenPopup>();

    }
}
