/*
 * Relays a shell roll between game code and a scene object named ShellMechanismPrefab.
 * OnPlayerShellRoll shows the object, asks ShellRoll to roll the given value and stores a
 * callback. OnShellAnimationDone records the value and raises OnShellRollComplete.
 * OnOtherPlayerShellRoll hides the object and runs the stored callback. Start must run before any
 * of these, because it finds the object by name while it is still active and then hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShellMechanics : MonoBehaviour
{
    #region Delegates
    public delegate void OnShellRolled(int shellValue);
    public delegate void OnResetAnimationDelegates();
    #endregion

    #region Events
    public event OnShellRolled OnShellRollComplete = null;
    public event OnResetAnimationDelegates OnResetAnimation = null;
    #endregion

    #region Widgets

    private GameObject _shellMechanicsPrefab;

    #endregion
    public int ShellValue { get; private set; }
    private System.Action CallBack;

    private static ShellMechanics _shellMechanics;

    /// <summary>
    /// Searches the scene on every access and overwrites the cached reference with the result.
    /// </summary>
    public static ShellMechanics Main
    {
        get {
            _shellMechanics = FindObjectOfType(typeof(ShellMechanics)) as ShellMechanics;
            return _shellMechanics;
        }
    }

    void Awake()
    {
        if(_shellMechanics == null)
        {
            _shellMechanics = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        _shellMechanicsPrefab = GameObject.Find("ShellMechanismPrefab");
        _shellMechanicsPrefab.SetActive(false);
    }

    #region GET SHELL VALUE>

    public void OnShellAnimationDone(int pShellValue)
    {
        this.ShellValue = pShellValue;
        if(OnShellRollComplete != null)
        {
            OnShellRollComplete(pShellValue);

        }
    }

    /// <summary>
    /// Subscribers reset their animation before the object is shown or hidden.
    /// </summary>
    public void EnableShellMechanism(bool isOn)
    {
        if(OnResetAnimation != null)
        {
            OnResetAnimation();
        }
        _shellMechanicsPrefab.SetActive(isOn);
    }

    #endregion

    public void OnPlayerShellRoll(int pShellvalue,System.Action pCallBack)
    {
        EnableShellMechanism(true);
        ShellRoll.Instance.RollTheShell(pShellvalue);
        CallBack = pCallBack;
    }

    public void OnOtherPlayerShellRoll()
    {
        EnableShellMechanism(false);
        // Requires an earlier OnPlayerShellRoll call to have stored the callback.
        CallBack();
    }

    void OnDestroy()
    {
        _shellMechanics = null;
    }
}
