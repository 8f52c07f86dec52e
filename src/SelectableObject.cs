using UnityEngine;

/// <summary>
/// The tap on a local piece. A tap raises MoveSelectableObject only while the piece is offered for
/// the current throw (IGangster.IsSelectable); in the tutorial a tap on another piece says so.
/// </summary>
public class SelectableObject : MonoBehaviour
{
    public delegate void MoveSelectableObjectDelegate(SelectableObject pSelectable);
    public event MoveSelectableObjectDelegate MoveSelectableObject;

    private eSelectableObjectStatus _status = eSelectableObjectStatus.kNone;

    /// <summary>
    /// Needs a Collider2D on the piece.
    /// </summary>
    private void OnMouseDown()
    {
        if (!GetComponent<IGangster>().IsSelectable)
        {
            if (GameManager.Main.IsTutorialMode)
            {
                PopupFactory.Instance.Activate<TutorialCannotSelectGangsterPopup>();
            }
            return;
        }
        _status = eSelectableObjectStatus.kSelected;
        if (MoveSelectableObject != null)
        {
            MoveSelectableObject(this);
        }
    }

    public void Deselect()
    {
        _status = eSelectableObjectStatus.kNone;
    }
}
