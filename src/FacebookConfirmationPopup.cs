/*
 * Asks the user to confirm signing in with Facebook or Google and runs the chosen path when OK is
 * pressed. DisplayMsg stores the choice and sets both texts, so it must be called before OK. The
 * Facebook path chains callbacks: it logs in through FbScript, fetches the friend list and sends
 * the new Facebook token to the server. On acceptance it then adds the friends and uploads the
 * profile picture by coroutine before returning to the main menu, with the loading popup open
 * throughout. The Google path only swaps the main menu for the login screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VelvoMex;
using Tellazo.Communication.Server;
using Tellazo.PlayerProfile;
using Tellazo.UI;
using UnityEngine.Networking;

public class FacebookConfirmationPopup : PopupBase
{

    [SerializeField]
    private Button okButton;

    [SerializeField]
    private Button cancelButton;

    [SerializeField]
    private Text displayText;

    [SerializeField]
    private Text confirmationText;

    /// <summary>
    /// Set by DisplayMsg and read by OnOkayBtnClick to pick the Facebook or Google path.
    /// </summary>
    private int _loginChoice;

    public static FacebookConfirmationPopup _instance;

    AudioManager _audioManager;

    public enum LoginType
    {
        facebookLogin = 1,
        googleLogin = 2,
        guestLogin = 3,
    };

    [SerializeField]
    GameObject BlurImage;

    public override void Activate()
    {

        base.Activate();
        

    }

    public override void Deactivate()
    {
        base.Deactivate();

        // Both buttons are re-enabled because OnCancelButtonClick disables cancel. Without this,
        // cancel would stay dead the next time the popup opens.
        okButton.interactable = true;

        cancelButton.interactable = true;
    }

    public override void OnBackKeyPressed()
    {
        // The back key closes whichever popup the factory has on top, which need not be this one.
        PopupFactory.Instance.DeactivateTopPopup();
    }

    private void Awake()
    {
        _instance = this;

        okButton.onClick.AddListener(() =>
        {
            OnOkayBtnClick();
        });

        cancelButton.onClick.AddListener(() =>
        {
            OnCancelButtonClick();
        });
    }

    private void OnDestroy()
    {
        okButton.onClick.RemoveAllListeners();

        cancelButton.onClick.RemoveAllListeners();
    }

    public void DisplayMsg(string msg, int pLoginChoice)
    {
        _loginChoice = pLoginChoice;

        displayText.text = msg;

        if (_loginChoice == 0)
        {
            // A _loginChoice of 0 chooses Facebook, and any other value chooses Google.
            confirmationText.text = " You need to sign-in through Facebook \n\n Would you like to login?";
        }
        else
        {
            confirmationText.text = " You need to sign-in through Google \n\n Would you like to login?";
        }
    }

    private void OnOkayBtnClick()

    {

        GameObject.FindObjectOfType<AudioManager>().PlaySound("PopupButton");

        if (_loginChoice == 0)
        {
            // The loading popup opens before Facebook login, and every outcome of m_DoFbLogin
            // closes it again.
            PopupFactory.Instance.Activate<LoadingPanelPopup>();

            m_DoFbLogin();
        }

        else
        {
            m_DoGoogleLogin();
        }

    }



    private void OnCancelButtonClick()
    {

        // Disabling cancel at once stops repeated clicks from replaying the sound and the close
        // while the popup is still up.
        cancelButton.interactable = false;

        GameObject.FindObjectOfType<AudioManager>().PlaySound("PopupButton");

        PopupFactory.Instance.Deactivate<FacebookConfirmationPopup>();
    }



    private void m_DoFbLogin()
    {

        // A failed Facebook login or failed friend fetch still ends on the main menu with both
        // popups closed. Only a null server reply to the token update logs Facebook out and shows
        // an error.
        FbScript.fbController.FbLogin((isFbCallDone =>
         {

             if (isFbCallDone)
             {
                 string fbAccToken = PlayerPrefs.GetString("fbAccessToken");

                 ActivePlayerProfile.Main.PlayerName = FbScript.fbController.playerName;

                      FbScript.fbController.FbFriendList((isFbFriendCallDone =>
                      {
                          if(isFbFriendCallDone)
                          {
                              List<FBFriend> data = FbScript.fbController.fbFriendsData.FriendData;

                              Debug.Log("AAATTRAACTIVVEE MESSAGGGEEE FFRIIENND  COOUNNTT  " + data.Count);

                              // Ids are joined with commas and no trailing comma. Ids a, b and c
                              // give "a,b,c", one friend gives just its id, and an empty list
                              // sends an empty string.
                              string friendIds = string.Empty;

                              for (int i = 0; i < data.Count; i++)
                              {
                                  if (i == data.Count - 1)
                                  {
                                      friendIds = friendIds + data[i].FBFriendId;
                                  }
                                  else
                                  {
                                      friendIds = friendIds + data[i].FBFriendId + ",";
                                  }
                              }


                              // The Facebook user flag, the friend upload and the picture upload
                              // all happen only when the server accepts the new token.
                              ServerCommunicator.Main.UserUpdateFbAccToken(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), fbAccToken, (
                                response =>
                                {
                                    if (response != null)
                                    {


                                        PlayerPrefs.SetInt("isFacebookUser", 1);


                                        // The AddFriend reply is not awaited. The picture upload
                                        // starts straight away, and the reply only logs.
                                        ServerCommunicator.Main.AddFriend(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), friendIds, (_response =>
                                        {
                                            if (_response != null)
                                            {
                                                Debug.Log("done succesful");
                                            }
                                        }));

                                        // Closing the loading popup and opening the main menu wait
                                        // for the upload coroutine's callback.
                                        StartCoroutine(UploadProfilePic(new Action(() =>
                                        {
                                            PopupFactory.Instance.Deactivate<LoadingPanelPopup>();

                                            ScreenFactory.Instance.Activate<MainMenuScreen>();

                                            PopupFactory.Instance.Deactivate<FacebookConfirmationPopup>();
                                        })));

                                    }
                                    else
                                    {
                                        // A null reply undoes the Facebook login and explains that
                                        // the account is already in use before the user can
                                        // continue.
                                        PopupFactory.Instance.Deactivate<LoadingPanelPopup>();

                                        PopupFactory.Instance.Activate<ClanInvitedPopup>();

                                        FbScript.fbController.FbLogout();

                                        ClanInvitedPopup._instance.DisplayMsg("Oops!! sorry, You have already logged in with this facebook account", false);
                                    }
                                }
                                ));
                          }
                          else
                          {
                              PopupFactory.Instance.Deactivate<LoadingPanelPopup>();

                              ScreenFactory.Instance.Activate<MainMenuScreen>();

                              PopupFactory.Instance.Deactivate<FacebookConfirmationPopup>();
                          }

                      }
                      ));
              }

              else
              {
                  PopupFactory.Instance.Deactivate<LoadingPanelPopup>();

                  ScreenFactory.Instance.Activate<MainMenuScreen>();

                  PopupFactory.Instance.Deactivate<FacebookConfirmationPopup>();
              }
          }

     ));


    }

    /// <summary>
    /// Posts the profilePic bytes as a PNG form field named profile_picture. The query carries the
    /// user id and access token from player prefs, and the other update fields are left empty.
    /// callBack runs whether or not the request failed, so the caller always moves on.
    /// </summary>
    IEnumerator UploadProfilePic(Action callBack)
    {

        WWWForm form = new WWWForm();

        form.AddBinaryData("profile_picture", FbScript.fbController.profilePic, "profile_picture.png", "image/png");

        string url = "https://api.talrivel.site/TELLAZO/API/V1/PHP/rest.php?applicationKey=YOUR_APPLICATION_KEY&user_id=" + PlayerPrefs.GetInt("userId").ToString() + "&access_token=" + PlayerPrefs.GetString("accessToken") + "&diamond=&level=&ios_token=&android_token=&tutorial_played=&methodName=user.update";

        WWW w = new WWW(url, form);


        // The coroutine resumes only when the request has finished, successfully or not.
        yield return w;

        if (w.error != null)
        {
            print(w.error);
            callBack();
        }
        else
        {
            print("Finished Uploading dp");
            callBack();
        }
        // The request is disposed only after callBack has run.
        w.Dispose();
    }

    /// <summary>
    /// No Google sign-in happens here. Control passes to the login screen, which replaces the main
    /// menu.
    /// </summary>
    private void m_DoGoogleLogin()
    {
        Debug.Log("Google Logging in");

        ScreenFactory.Instance.Activate<LoginScreen>();


        ScreenFactory.Instance.Deactivate<MainMenuScreen>();

        PopupFactory.Instance.Deactivate<FacebookConfirmationPopup>();
    }
}
