/*
 * Shows a chat bubble above this object when a predefined message arrives. Start fills five
 * message strings and caches the RoomSession, so OnMsgReceived must not run before Start. Each
 * bubble is created under MsgContainer on first use and kept for reuse: one on the right side and,
 * in GangWars only, one on the left.
 */
using Tellazo.Session;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PredefinedMsgHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject MsgContainer;

    [SerializeField]
    private GameObject MsgPrefab;

    [SerializeField]
    private GameObject MagLeftPrefab;


    /// <summary>
    /// Created lazily by OnMsgReceived and reused afterwards; null until the first message.
    /// </summary>
    private GameObject msgGameObjectRight;

    private GameObject msgGameObjectLeft;

    private RoomSession _roomSession;

    /// <summary>
    /// Indexed by pMsgIndex, so valid indexes are 0 to 4; anything else throws.
    /// </summary>
    private List<string> _predefinedMsgs = new List<string>();
    private List<GameObject> _msgGOList = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        _predefinedMsgs.Add("Well Played !!");
        _predefinedMsgs.Add("Help Me !!");
        _predefinedMsgs.Add("Got your back !!");
        _predefinedMsgs.Add("Come on fellas !!");
        _predefinedMsgs.Add("Lets do this !!");
        _roomSession = (RoomSession)SessionsManager.Main.GetSessionType<RoomSession>();
    }

    public void OnMsgReceived(int pMsgIndex, string pPlayerName)
    {
        // Expects a GangsterBase on the same object, whose current tile decides which side the
        // bubble appears on.
        GangsterBase _gangsterBase = this.gameObject.GetComponent<GangsterBase>();
        if (_roomSession.GameMode == GameMode.GangWars)
        {
            // In GangWars, tiles from 26 upward use the left bubble and lower tiles use the right
            // one, so tile 25 goes right and tile 26 goes left.
            if (_gangsterBase.CurrentTileID >= 26)
            {
                if (msgGameObjectLeft != null)
                {
                    msgGameObjectLeft.SetActive(true);
                    msgGameObjectLeft.GetComponent<MessagePopup>().OnMsgChange(_predefinedMsgs[pMsgIndex], pPlayerName);
                }
                else
                {
                    // The left bubble comes from its own prefab at the container's position. It is
                    // parented while keeping that world position and turned 180 degrees about its
                    // up axis to face the other way.
                    GameObject go = Instantiate(MagLeftPrefab, MsgContainer.transform.position, Quaternion.identity);
                    go.transform.parent = MsgContainer.transform;
                    MessagePopup messagePopup = go.GetComponent<MessagePopup>();
                    messagePopup.OnMsgChange(_predefinedMsgs[pMsgIndex], pPlayerName);
                    msgGameObjectLeft = go;
                    msgGameObjectLeft.transform.Rotate(Vector2.up, 180);
                    go.name = "Message " + _msgGOList.Count;
                }
            }
            else
            {
                if (msgGameObjectRight != null)
                {
                    // Turning the right bubble off and on makes it pass through disable and enable
                    // even if it was still showing.
                    msgGameObjectRight.SetActive(false);
                    msgGameObjectRight.SetActive(true);
                    msgGameObjectRight.GetComponent<MessagePopup>().OnMsgChange(_predefinedMsgs[pMsgIndex], pPlayerName);

                }
                else
                {
                    GameObject go = Instantiate(MsgPrefab, MsgContainer.transform.position, Quaternion.identity);
                    go.transform.parent = MsgContainer.transform;
                    MessagePopup messagePopup = go.GetComponent<MessagePopup>();
                    messagePopup.OnMsgChange(_predefinedMsgs[pMsgIndex], pPlayerName);
                    msgGameObjectRight = go;
                    go.name = "Message " + _msgGOList.Count;
                }
            }
        }

        else
        {
            // Outside GangWars only the right bubble is used, whatever the tile.
            if (msgGameObjectRight != null)
            {
                msgGameObjectRight.SetActive(true);
                msgGameObjectRight.GetComponent<MessagePopup>().OnMsgChange(_predefinedMsgs[pMsgIndex], pPlayerName);

            }
            else
            {
                GameObject go = Instantiate(MsgPrefab, MsgContainer.transform.position, Quaternion.identity);
                go.transform.parent = MsgContainer.transform;
                MessagePopup messagePopup = go.GetComponent<MessagePopup>();
                messagePopup.OnMsgChange(_predefinedMsgs[pMsgIndex], pPlayerName);
                msgGameObjectRight = go;
                go.name = "Message " + _msgGOList.Count;
            }
        }

    }
}
