/*
 * Lets the user type a diamond amount and a level and send both to the server for their account.
 * On a non-null answer, the local player profile is updated to match and the main menu is shown.
 */
using System;
using Tellazo.Communication.Server;
using Tellazo.PlayerProfile;
using Tellazo.UI;
using VelvoMex;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using static Tellazo.Communication.Server.ServerCommunicator;

public class UpdateXPPopup : PopupBase
{

    [SerializeField] private Button _updateBtn;
    [SerializeField] private Button backBtn;
    [SerializeField] private InputField _xpValue;
    [SerializeField] private InputField _level;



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
        _updateBtn.onClick.AddListener(() => { OnUpdateBtnCLick(); });
        backBtn.onClick.AddListener(() => { OnBackBtnCLick(); });
    }
    void Destroy()
    {
        _updateBtn.onClick.RemoveAllListeners();
    }
    void OnUpdateBtnCLick()
    {
        var userId = PlayerPrefs.GetInt("userId");
        var accessToken = PlayerPrefs.GetString("accessToken");
        string diamond = _xpValue.text;
        string level = _level.text;
        // Both fields must parse as int before anything is sent. If either does not, the click
        // does nothing.
        if (int.TryParse(diamond, out _) && int.TryParse(level, out _))
        {

            // The text of _xpValue is sent as the diamond value, together with the level and the
            // stored iOS and Android player tokens.
            ServerCommunicator.Main.UserUpdate(userId, accessToken, diamond, level,ActivePlayerProfile.Main.iosPlayerToken, ActivePlayerProfile.Main.androidPlayerToken,delegate (UserUpdateResponse response) {
                if (response != null)
                {

                    // Convert.ToInt32 cannot fail here, because the same strings already passed
                    // int.TryParse. The profile changes only after the server answered with a
                    // non-null response.
                    ActivePlayerProfile.Main.PlayerDiamond = Convert.ToInt32(diamond);
                    ActivePlayerProfile.Main.PlayerLevel = Convert.ToInt32(level);

                    PopupFactory.Instance.Deactivate<UpdateXPPopup>();
                    ScreenFactory.Instance.Activate<MainMenuScreen>();

                }
            });
        }
    }
    void OnBackBtnCLick()
    {
        // Back only closes this popup; unlike a successful update, it does not open the main menu.
        PopupFactory.Instance.Deactivate<UpdateXPPopup>();
    }
}
