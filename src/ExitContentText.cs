/// <summary>
/// The message kinds of ExitConfirmationPopup.DisplayMessage; 0 quits (or leaves the match).
/// </summary>
public enum ExitContentText
{
    kGamePlay = 0
}
