/*
 * Shows the result of each shell roll as text and plays its reveal animation. When that animation
 * ends, it passes the outcome to ShellMechanics: the value for a local roll, or a plain notice for
 * a remote one. Handlers are attached in OnEnable and removed in OnDisable, so each enable adds
 * exactly one subscription.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShellTextController : MonoBehaviour
{
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private TextMesh _shellText;
    [SerializeField]
    private GameObject ShellMechanism;

    private ShellRoll shellroll;

    private int _shellValue;
    private int stateName;

    bool _isOtherPlayerShellRoll;

    private void Awake()
    {
        // Fetched in Awake so the ShellRoll reference is ready when OnEnable subscribes.
        shellroll = ShellMechanism.GetComponent<ShellRoll>();
    }

    private void OnEnable()
    {
        _shellText.text = string.Empty;

        shellroll.OnRollDone += Shellroll_OnRollDone;

        ShellMechanics.Main.OnResetAnimation += ShellMechanics_Main_OnResetAnimation;

    }
    private void ShellMechanics_Main_OnResetAnimation()
    {
        _animator.SetBool("ShowShellText", false);
    }
    private void Shellroll_OnRollDone(int pShellValue, bool IsOtherPlayerShellRoll)
    {
        _isOtherPlayerShellRoll = IsOtherPlayerShellRoll;
        _shellValue = pShellValue;
        //Display 5 as 5+5 bonus
        if (pShellValue == 5)
        {
            // A roll of 5 counts as 10 from here on, so ShellMechanics receives 10 for it.
            _shellValue = 10;
            _shellText.fontSize = 300;
            _shellText.text = "5 + 5 Bonus";
        }
        else
        {
            _shellText.fontSize = 400;
            _shellText.text = _shellValue.ToString();
        }
        // Since ShellRoll's sum is at most five, this is reached only through the 5 case above.
        if(_shellValue == 10)
        {
            FindObjectOfType<AudioManager>().PlaySound("PerfectTen");
        }
        _animator.SetBool("ShowShellText", true);

    }

    /// <summary>
    /// Called at shell text fade in completion event 
    /// </summary>
    public void OnShellTextAnimationDone()
    {
        if (_isOtherPlayerShellRoll)
        {
            // A remote roll passes no value on.
            ShellMechanics.Main.OnOtherPlayerShellRoll();
        }
        else
        {
            ShellMechanics.Main.OnShellAnimationDone(_shellValue);
        }
    }

    private void OnDisable()
    {
        _shellText.text = string.Empty;
        shellroll.OnRollDone -= Shellroll_OnRollDone;

        ShellMechanics.Main.OnResetAnimation -= ShellMechanics_Main_OnResetAnimation;
    }
}
