/*
 * One row in a room-invite friend list. FriendList fills the name and id and starts a picture
 * download, and the invite button sends a room invite for the current room using credentials read
 * from PlayerPrefs. A non-null reply hides the button and shows a confirmation popup; OnDisable
 * shows the button again, so a reused row starts invitable.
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

public class RoomInviteFriendListPrefab : MonoBehaviour
{

    [SerializeField] private Button inviteBtn;
    [SerializeField] private Text _name;
    [SerializeField] private Image profilePic;
    private Sprite _loadedPic;

    [HideInInspector]
    public string friendId;


    private void Awake()
    {

        inviteBtn.onClick.AddListener(() => OnInviteBtnClick());

    }

    private void Destroy()
    {
        inviteBtn.onClick.RemoveAllListeners();

    }


    private void OnDisable()
    {
        inviteBtn.gameObject.SetActive(true);
    }


    public void FriendList(int id, string name, string profilePicUrl)
    {

        _name.text = name;
        friendId = id.ToString();

        // Each call starts its own download; if calls overlap, whichever finishes last sets the
        // picture.
        StartCoroutine(c_updateProfilePic(profilePicUrl));


    }

    private void OnInviteBtnClick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        int userId = PlayerPrefs.GetInt("userId");
        string accToken = PlayerPrefs.GetString("accessToken");


        // friendId is the string set by FriendList, so FriendList must run before a click.
        ServerCommunicator.Main.RoomInvite(userId, accToken, RoomManager.Main.SessionInitData.RoomId, friendId, (inviteResponse) =>
        {
            // Only a non-null reply counts as success; on null nothing changes and the button
            // stays visible.
            if (inviteResponse != null)
            {
                inviteBtn.gameObject.SetActive(false);
                PopupFactory.Instance.Activate<ClanInvitedPopup>();
                ClanInvitedPopup._instance.DisplayMsg("Invited to game Successfully!!", false);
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
            // The picture this row loaded before, with its texture, is released.
            if (_loadedPic != null)
            {
                Destroy(_loadedPic.texture);
                Destroy(_loadedPic);
            }
            // Pivot (0,0) is the bottom-left corner, and 128 texture pixels span one world unit.
            profilePic.sprite = _loadedPic = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0), 128);
        }
        www.Dispose();
    }






}
