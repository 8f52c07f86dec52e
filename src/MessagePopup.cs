/*
 * Speech bubble whose text is the player name joined directly to the message, so "P1" and "Hi!"
 * give "P1Hi!"; OnAnimationEnd hides it.
 */
using UnityEngine;

public class MessagePopup : MonoBehaviour
{
    [SerializeField]
    private TextMesh _msgText;


    // Use this for initialization
    void Start()
    {
        _msgText = gameObject.transform.GetChild(0).GetComponent<TextMesh>();
    }

    public void OnMsgChange(string pMsg, string pPlayerName)
    {
        _msgText.text = pPlayerName + string.Empty + pMsg;
    }

    public void OnAnimationEnd()
    {
        gameObject.SetActive(false);
    }
}
