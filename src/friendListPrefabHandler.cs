/*
 * One row in a friend list showing name, win count, level and picture, with a clan-invite button.
 * FriendList shows the button only for Google-login players who are clan admins and only when
 * _inviteStatus is false. A click fetches the clan's details first and sends the invite only when
 * the clan's owner id equals the stored userId; otherwise a warning popup appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;
using System.Security.Policy;
using Tellazo;
using Tellazo.Communication.Server;
using PlayerProfile = Tellazo.PlayerProfile;

public class friendListPrefabHandler : MonoBehaviour
{

    [SerializeField] private Button inviteBtn;
    [SerializeField] private Text _name;
    [SerializeField] private Text _win;
    [SerializeField] private Text _level;
    [SerializeField] private Image _profilePic;


    private string friendId;


    private void Awake()
    {
        inviteBtn.onClick.AddListener(() => OnInviteBtnClick());
    }

    private void OnEnable()
    {
        int userId = PlayerPrefs.GetInt("userId");
        string accToken = PlayerPrefs.GetString("accessToken");
        int clanId = PlayerProfile.ActivePlayerProfile.Main.ClanId;
    }

    private void OnDestroy()
    {
        inviteBtn.onClick.RemoveAllListeners();
    }

    private void OnDisable()
    {

    }



    public void FriendList(int id, string name, int win, int level, string profilePicUrl, bool _inviteStatus)
    {


        // Both branches fill the same texts and start the download; they differ only in the button
        // rule, and other login types never see the button.
        if (PlayerPrefs.GetInt("LoginType") == (int)LoginType.GoogleLogin)
        {

            _name.text = name;
            friendId = id.ToString();
            _win.text = "Win " + win.ToString();
            _level.text = "Level " + level.ToString();
            if (PlayerProfile.ActivePlayerProfile.Main.IsClanAdmin)
            {
                // true hides the button and false shows it; non-admins never see it.
                if (_inviteStatus)
                {
                    inviteBtn.gameObject.SetActive(false);
                }
                else
                {
                    inviteBtn.gameObject.SetActive(true);
                }
            }
            else
            {
                inviteBtn.gameObject.SetActive(false);
            }

            // Errors from the download are only logged, so the previous picture stays in place.
            StartCoroutine(c_updateProfilePic(profilePicUrl));
        }

        else
        {
            _name.text = name;
            friendId = id.ToString();
            _win.text = "Win " + win.ToString();
            _level.text = "Level " + level.ToString();
            inviteBtn.gameObject.SetActive(false);

            StartCoroutine(c_updateProfilePic(profilePicUrl));
        }


    }

    private void OnInviteBtnClick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");

        int userId = PlayerPrefs.GetInt("userId");
        string accToken = PlayerPrefs.GetString("accessToken");
        int clanId = PlayerProfile.ActivePlayerProfile.Main.ClanId;


        // Ownership is checked against the server's current clan detail, not the IsClanAdmin flag
        // that decided the button's visibility, so an admin who is not the owner gets the warning.
        ServerCommunicator.Main.ClanGetDetail(userId, accToken, clanId, (response) =>
        {

            if (response.clan_detail.owner_user_id == userId)
            {

                ServerCommunicator.Main.ClanInvite(userId, accToken, clanId, friendId, (_response) =>
                {

                    // The reply is not inspected: any callback hides the button and shows the
                    // success popup.
                    inviteBtn.gameObject.SetActive(false);

                    PopupFactory.Instance.Activate<ClanInvitedPopup>();
                    ClanInvitedPopup._instance.DisplayMsg("Invite to clan succesfully!!", false);



                });

            }
            else
            {
                PopupFactory.Instance.Activate<WarningPopup>();
                WarningPopup._warning.DisplayErrorMsg("Invite To clan failed!! You are not any clan admin..", true);
            }


        });

    }

    IEnumerator c_updateProfilePic(string pProfilePicUrl)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(pProfilePicUrl);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            Texture2D tex = DownloadHandlerTexture.GetContent(www);
            // Pivot (0,0) is the bottom-left corner, and 128 texture pixels span one world unit;
            // the request is disposed on both paths.
            _profilePic.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0), 128);
        }
        www.Dispose();
    }






}
