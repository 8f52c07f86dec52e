/*
 * Sends a key to the open popup if there is one, and otherwise to the screen factory.
 */
using UnityEngine;

public class OnBackKey : MonoBehaviour , IInputObserver
{
    public void Notify(KeyCode keyCode)
    {
        if(null != PopupFactory.Instance.CurrentPopup)
        {
            PopupFactory.Instance.Notify(keyCode);
        }
        else
        {
            ScreenFactory.Instance.Notify(keyCode);
        }
        
    }

}
