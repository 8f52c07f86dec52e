/*
 * Shows the player's friends as rows built from a prefab under ParentPanel. Activate scrolls the
 * list to the top and calls FriendListDisplay, which asks the server for the list only while
 * shownOnce is false. Deactivate destroys the rows it created and clears shownOnce, so the next
 * activation loads the list again. A null response sends the player back to the login screen with
 * a message.
 */
using Tellazo.Communication.Server;
using Tellazo.UI;
using VelvoMex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendsListPopup : PopupBase
{
    #region PrivateAndProtectedMembers

    [SerializeField] private Button backButton;
    [SerializeField] private Text Text;
    [SerializeField] private Scrollbar _scrollBar;

    /// <summary>
    /// Set once a row has been built; an empty friend list leaves it false, so each activation
    /// requests the list again.
    /// </summary>
    private bool shownOnce = false;
    [SerializeField]
    public GameObject friendlistPrefab;
    [SerializeField]
    public GameObject ParentPanel;
	[SerializeField]
	GameObject BlurImage;
    private List<GameObject> FriendGOList = new List<GameObject>();

    #endregion

    #region UnityAPI

    private void Awake()
    {
        backButton.onClick.AddListener(() => OnBackBtnClick());
    }

    #endregion

    #region PublicAPI

    public override void Activate()
    {
        base.Activate();
        
       
        _scrollBar.value = 1; // for list to display at top

        
        FriendListDisplay();
    }

    public override void Deactivate()
    {
        base.Deactivate();
        foreach (GameObject item in FriendGOList)
        {
            Destroy(item);
        }
        shownOnce = false;
    }

    public override void OnBackKeyPressed()
    {
        PopupFactory.Instance.Deactivate<FriendsListPopup>();
    }

    #endregion

    #region PrivateAPI
    void m_Trigger_OnPointerClick(UnityEngine.EventSystems.PointerEventData ptrEventData)
    {
        UnityEngine.Debug.Log("Ptr click");
        PopupFactory.Instance.Deactivate<FriendsListPopup>();

    }
    private void OnBackBtnClick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        PopupFactory.Instance.Deactivate<FriendsListPopup>();


    }

	public void FriendListDisplay()
	{
		// Each row is placed one unit above the previous row's local position: the first at (0, 1,
		// 0), the second at (0, 2, 0), and so on.
		Vector3 lastPosition = new Vector3(0f, 0f, 0f);
		Vector3 offsetVector = new Vector3(0f, 1f, 0f);



		if (!shownOnce)
		{
			ServerCommunicator.Main.UserGetFriendsList(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), (UserGetFriendListResponse response) =>
			{
				if (response != null)
				{
					//display friend list

					if (response.friend_list.Count == 0)
						Text.text = "You do not have any Friends right now!!";
					else
					{
						Text.text = string.Empty;
						for (int i = 0; i < response.friend_list.Count; ++i)
						{
                            GameObject friendRow = Instantiate(friendlistPrefab, lastPosition + offsetVector, Quaternion.identity);

                            // Passing false keeps the position given to Instantiate as the local
                            // position under ParentPanel, which the offset chain below relies on.
                            friendRow.transform.SetParent(ParentPanel.transform, false);
                            friendRow.transform.localScale = new Vector3(1f, 1f, 1f);


                            friendRow.GetComponent<friendListPrefabHandler>().FriendList(response.friend_list[i].friend_user_id, response.friend_list[i].name, response.friend_list[i].win, response.friend_list[i].level, response.friend_list[i].profile_picture, response.friend_list[i].invite_status);
                            // Kept so Deactivate can destroy each row.
                            FriendGOList.Add(friendRow);


                            shownOnce = true;

                            lastPosition = friendRow.transform.localPosition; // for spawning next buttons at diff location other wise all will be ontop of one another but we have not use layout groups


                        }
					}
				}
				else
				{
					// A null response is taken as the session being used elsewhere: the login
					// screen is shown and this popup is closed before the message popup opens.
					ScreenFactory.Instance.Activate<LoginScreen>();
					PopupFactory.Instance.Deactivate<FriendsListPopup>();
					PopupFactory.Instance.Activate<ClanInvitedPopup>();
					ClanInvitedPopup._instance.DisplayMsg("Another login detected, please try to login via different account", false);
				}
			});
		}


	}
	#endregion
}
