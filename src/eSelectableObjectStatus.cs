/// <summary>
/// Selection state of an object: kNone at zero, or kSelected.
/// </summary>
public enum eSelectableObjectStatus
{
    kNone = 0,
    kSelected
}
