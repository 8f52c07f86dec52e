/*
 * Slides a panel between two pages with an Animator on the same GameObject. Each arrow tap sets
 * one of the SlideNext and SlidePrevious bools true and the other false, and swaps which arrow is
 * shown. Every enable starts from the first-page arrow state.
 */
using UnityEngine;
using UnityEngine.UI;
using Tellazo.UI;

public class RoomTransition : MonoBehaviour
{
    [SerializeField]
    Button moveNextBtn;
    [SerializeField]
    Button movePreviousBtn;

    Animator _sliderAnimator;

    void Start()
    {
        // Fetched in Start, which runs after the first OnEnable; the Animator must sit on this
        // same GameObject.
        _sliderAnimator = this.gameObject.GetComponent<Animator>();
        moveNextBtn.onClick.AddListener(() => { OnMoveNextBtnClick(); });
        movePreviousBtn.onClick.AddListener(() => { OnMovePreviousBtnClick(); });
    }

    /// <summary>
    /// Runs on every enable, so reopening the panel always shows only the next arrow.
    /// </summary>
    private void OnEnable()
    {
        movePreviousBtn.gameObject.SetActive(false);
        moveNextBtn.gameObject.SetActive(true);
    }

    void OnMoveNextBtnClick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        _sliderAnimator.SetBool("SlideNext", true);
        _sliderAnimator.SetBool("SlidePrevious", false);
        movePreviousBtn.gameObject.SetActive(true);
        moveNextBtn.gameObject.SetActive(false);

    }

    void OnMovePreviousBtnClick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        _sliderAnimator.SetBool("SlidePrevious", true);
        _sliderAnimator.SetBool("SlideNext", false);
        movePreviousBtn.gameObject.SetActive(false);
        moveNextBtn.gameObject.SetActive(true);
    }
    void Destroy()
    {
        moveNextBtn.onClick.RemoveAllListeners();
        movePreviousBtn.onClick.RemoveAllListeners();
    }
    /// <summary>
    /// Clears both slide parameters by name when the object is disabled.
    /// </summary>
    void OnDisable()
    {
        Debug.Log("Room transition disabled");
        _sliderAnimator.ResetTrigger("SlidePrevious");
        _sliderAnimator.ResetTrigger("SlideNext");
    }
}
