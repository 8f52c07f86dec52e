using UnityEngine;
using System.Collections.Generic;

public class FbFriendList : MonoBehaviour
{
    [SerializeField]
    public GameObject friendlistPrefab;

    [SerializeField]
    public GameObject ParentPanel;

    public static FbFriendList _FriendlistContrller;

    private List<GameObject> FriendGOList = new List<GameObject>();


    private void Awake()
    {
        _FriendlistContrller = this;
    }

    /// <summary>
    /// Spawns one row per friend and appends to any rows already there, so calling it twice gives
    /// duplicates.
    /// </summary>
    public void FriendListDisplay()
    {
        List<FBFriend> fbFriends = FbScript.fbController.fbFriendsData.FriendData;
        for (int i = 0; i < fbFriends.Count; i++)
        {
            GameObject FriendList = Instantiate(friendlistPrefab);
            FriendList.transform.SetParent(ParentPanel.transform, false);
            // Resets scale after reparenting so rows keep the prefab's size.
            FriendList.transform.localScale = new Vector3(1, 1, 1);
            FriendGOList.Add(FriendList);
        }
    }
}
