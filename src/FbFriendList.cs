/*
 * Builds the visible friend list. FriendListDisplay destroys the rows it spawned on its last call,
 * then creates one prefab row per entry in FbScript.fbController's friend data under ParentPanel.
 * The static field set in Awake gives other code this instance.
 */
using UnityEngine;
using UnityEngine.UI;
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
    /// Spawns one row per friend, with the friend's name, in place of the rows of the last call.
    /// </summary>
    public void FriendListDisplay()
    {
        foreach (GameObject row in FriendGOList) Destroy(row);
        FriendGOList.Clear();
        List<FBFriend> fbFriends = FbScript.fbController.fbFriendsData.FriendData;
        for (int i = 0; i < fbFriends.Count; i++)
        {
            GameObject FriendList = Instantiate(friendlistPrefab);
            // Passing false keeps the prefab's local layout values instead of its world position
            // under the new parent.
            FriendList.transform.SetParent(ParentPanel.transform, false);
            FriendList.transform.localScale = new Vector3(1, 1, 1);
            FriendList.GetComponentInChildren<Text>().text = fbFriends[i].FBFriendName;
            FriendGOList.Add(FriendList);
        }
    }
}
