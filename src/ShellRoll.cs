/*
 * Plays a five-shell roll, decides which shells land face up, and reports how many through
 * OnRollDone. A local roll starts from a click on this object or from the screen panel, and a
 * remote roll starts from RollTheShell with the server's value. Both set the animator's ShellRoll
 * flag, and the animation's end event calls OnShellRollDone. That method gives the shells up or
 * down sprites from ResourceLoader at shuffled child positions and sends the face-up count to
 * subscribers, flagged as remote or local. In tutorial mode a hand glow and a prompt panel show
 * until a roll starts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShellRoll : MonoBehaviour
{
    #region VARIBALES
    [SerializeField]
    private Animator _animator;

    private SpriteRenderer _shellRollHand;

    private List<SpriteRenderer> _shells;
    private List<int> _uniquePositions;

    /// <summary>
    /// Number of shells drawn per roll; this object needs at least this many children.
    /// </summary>
    private const int _shellCount = 5;
    /// <summary>
    /// 99 marks that no server value is pending, which makes OnShellRollDone treat the roll as
    /// local.
    /// </summary>
    private int _shellValue = 99;
    private int _localPlayerShellValue;

    /// <summary>
    /// Scripted values for local tutorial rolls, taken in order, one per roll.
    /// </summary>
    private int[] _shellValueList = new int[] { 3, 1, 10, 2, 2 };
    /// <summary>
    /// A local roll picks one entry at random, and its value is how many shells land face up.
    /// Repeats make a value likelier: 1 appears seven times and 5 four times among the 24 entries.
    /// </summary>
    private int[] _randomShellList = new int[] { 2, 1, 4, 3, 1, 2, 4, 1, 5, 3, 2, 5, 1, 4, 3, 4, 1, 5, 2, 3, 1, 1, 3, 5 };

    // TUTORIAL MODE ONLY
    [SerializeField]
    private GameObject tutorialRoolTheDicePanel;
    private HandGlow handGlow;
    #endregion

    public delegate void OnRollAnimationDone(int shellVallue, bool IsOtherPlayerShellRoll);
    public event OnRollAnimationDone OnRollDone;

    #region SINGLETON PATTERN

    public static ShellRoll Instance;

    private void Awake()
    {
       // The most recent instance to wake is the one reachable through Instance.
       Instance = this;  
    }

    #endregion

    #region UNITY CALLBACK METHODS

    private void Start()
    {
        _shellRollHand = gameObject.GetComponent<SpriteRenderer>();
       
        _shells = new List<SpriteRenderer>();

        //Getting sprit renderers of shells
        for (int i = 0; i < transform.childCount; i++)
        {
            // One renderer per child, in child order; the shuffled positions index into this list.
            _shells.Add(transform.GetChild(i).GetComponent<SpriteRenderer>());
        }
        //Tutorial mode varibales
        if (GameManager.Main.IsTutorialMode)
        {
            handGlow = _shellRollHand.gameObject.GetComponent<HandGlow>();
            handGlow.StartGlow();
            tutorialRoolTheDicePanel.SetActive(true);
        }
    }
    private int _shellRollCount;
    private int _tutorialShellValueIndex;

    private bool _isOtherPlayerShellRoll = false;

    private void OnEnable()
    {
        //Tutorial mode varibales
        if (GameManager.Main.IsTutorialMode)
        {
            // The first enable comes before Start, which sets _shellRollHand (this object's renderer).
            handGlow = gameObject.GetComponent<HandGlow>();
            handGlow.StartGlow();
            tutorialRoolTheDicePanel.SetActive(true);
        }
        // Re-enabling is the only step that returns the object to accepting local input after a
        // remote roll.
        _isOtherPlayerShellRoll = false;
    }

    private void OnMouseDown()
    {
        if (!_isOtherPlayerShellRoll)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D colliderHit = Physics2D.Raycast(ray.origin, ray.direction);

            // Only a 2D ray hit on this object's own collider starts the roll, and only while no
            // remote roll is showing.
            if (colliderHit != null && colliderHit.collider != null && colliderHit.collider.gameObject == gameObject)
            {
                DoDiceRoll();
            }
        }
    }

    public void OnScreenPanelClick()
    {
        DoDiceRoll();
    }

    private void DoDiceRoll()
    {
        if (!_isOtherPlayerShellRoll)
        {
            // Shuffled positions are drawn before the animation starts so OnShellRollDone can
            // place sprites when it ends.
            _uniquePositions = m_GenerateUniqueNumbers();
            FindObjectOfType<AudioManager>().PlaySound("ShellRoll");

            // This call runs outside tutorial mode too, so a HandGlow component must sit on this
            // object.
            gameObject.GetComponent<HandGlow>().StopGlow();
            tutorialRoolTheDicePanel.SetActive(false);

            _isOtherPlayerShellRoll = false;
            _animator.SetBool("ShellRoll", true);
        }
    }

    private void OnDisable()
    {
        // Clearing the sprites on disable leaves the shells blank for the next roll.
        m_Reset();
    }

    #endregion

    public void RollTheShell(int pShellValue)
    {
        // Storing the server value replaces the 99 marker, which routes OnShellRollDone to the
        // remote branch.
        _shellValue = pShellValue;
        _uniquePositions = m_GenerateUniqueNumbers();
        _animator.SetBool("ShellRoll", true);
        FindObjectOfType<AudioManager>().PlaySound("ShellRoll");
        // Set after the animation starts, this blocks local clicks until OnEnable clears it.
        _isOtherPlayerShellRoll = true;

        if (GameManager.Main.IsTutorialMode)
        {
            handGlow = _shellRollHand.gameObject.GetComponent<HandGlow>();
            handGlow.StopGlow();
            tutorialRoolTheDicePanel.SetActive(false);
        }
    }

    /// <summary>
    /// Called in shell roll animation event end
    /// </summary>
    public void OnShellRollDone()
    {
        // The room session's game mode chooses the tutorial layout below.
        var roomSession = (Tellazo.Session.RoomSession)Tellazo.Session.SessionsManager.Main.GetSessionType<Tellazo.Session.RoomSession>();
        var isTutorial = GameManager.Main.IsTutorialMode;

        int assignElements = 0;
        
        List<int> assignElementsList = new List<int>();

        if (isTutorial && !_isOtherPlayerShellRoll)
        {
            // Each local tutorial roll takes the next scripted value: 3, then 1, then 10, and so
            // on.
            _shellValue = _shellValueList[_tutorialShellValueIndex];
            _tutorialShellValueIndex++;
        }
        else
        {
            _localPlayerShellValue = _randomShellList[UnityEngine.Random.Range(0, _randomShellList.Length)];
        }
        
        for (int i = 0; i < _shellCount; i++)
        {
            //Tutorial Mode -Checking if its a tutorial mode
            if (isTutorial && !_isOtherPlayerShellRoll)
            {
                // GangWars turns the first _shellValue shells face up, with 10 shown as all five.
                if (roomSession.GameMode == GameMode.GangWars)
                {
                    if (_shellValue == 10)
                    {
                        _shellValue = 5;
                    }
                    if (i < _shellValue)
                    {
                        assignElements = 1;
                    }
                    else
                    {
                        assignElements = 0;
                    }
                }
                else if (roomSession.GameMode == GameMode.Battle4Way)
                {
                    // Battle4Way tutorial rolls turn up only the second shell, so they always sum
                    // to 1.
                    if (i == 1)
                    {
                        assignElements = 1;
                    }
                    else
                    {
                        assignElements = 0;
                    }
                }
            }
            //-------LOCAL PLAYER------
            else if (_shellValue == 99)
            {
                assignElements = UnityEngine.Random.Range(0, 2);

                // Example: a pick of 3 turns up shells 0 to 2 and leaves 3 and 4 down, giving 3; a
                // pick of 5 turns all of them up.
                if (i < _localPlayerShellValue)
                {
                    assignElements = 1;
                }
                else
                {
                    assignElements = 0;
                }
            }
            // -------OTHER PLAYER--------
            else
            {
                // A server value of 10 maps to five face-up shells, and any other value turns up
                // that many shells, capped at five by the loop.
                if (_shellValue == 10)
                {
                    _shellValue = 5;
                }
                if (i < _shellValue)
                {
                    assignElements = 1;
                }
                else
                {
                    assignElements = 0;
                }
            }
            if (assignElements == 0)
            {
                // _uniquePositions moves the i-th result to a random child, so face-up shells do
                // not always sit in the same places; the sprite variant is also chosen at random.
                _shells[_uniquePositions[i]].sprite = ResourceLoader.Main.DownsideShell[UnityEngine.Random.Range(0, ResourceLoader.Main.DownsideShell.Count)];
            }
            else
            {
                _shells[_uniquePositions[i]].sprite = ResourceLoader.Main.UpsideShell[UnityEngine.Random.Range(0, ResourceLoader.Main.UpsideShell.Count)];
            }
            assignElementsList.Add(assignElements);
        }

        //After collecting all the shell values add to get the final shell value
        var shellValue = 0;
        // The reported roll is the count of face-up shells, between 0 and 5.
        foreach (var assignElementValue in assignElementsList)
        {
            shellValue = shellValue + assignElementValue;
        }

        // Resetting to 99 makes the next roll local unless RollTheShell is called again first.
        _shellValue = 99;

        // The flag lets listeners tell a remote player's roll from the local one.
        if (OnRollDone != null)
            OnRollDone(shellValue, _isOtherPlayerShellRoll);
    }

    private void m_Reset()
    {
        // Guards against a disable that happens before Start has filled the list.
        if (_shells != null)
        {
            foreach (var shell in _shells)
            {
                shell.sprite = null;
            }
        }
    }

    /// <summary>
    /// Returns list of unique numbers
    /// </summary>
    /// <returns></returns>
    private List<int> m_GenerateUniqueNumbers()
    {
        List<int> uniqueNumbers = new List<int>();
        // Draws distinct child indices by redrawing any repeat, so the result is a random choice
        // of _shellCount children in random order.
        for (int i = 0; i < _shellCount; i++)
        {
            var val = UnityEngine.Random.Range(0, _shells.Count);
            while (uniqueNumbers.Contains(val))
            {
                val = UnityEngine.Random.Range(0, _shells.Count);
            }
            uniqueNumbers.Add(val);
        }

        return uniqueNumbers;
    }
}
