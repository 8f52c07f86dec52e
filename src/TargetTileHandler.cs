/*
 * Moves a single marker object onto a board tile chosen by a 1-based id, and shows or hides it.
 */
using Tellazo.Session;
using UnityEngine;

public class TargetTileHandler : MonoBehaviour
{
    [SerializeField]
    GameObject          _targetTile;
    BoardSession        _boardSession;

	// Use this for initialization
	void Start ()
    {
        _boardSession = (BoardSession)SessionsManager.Main.GetSessionType<BoardSession>();
    }

    public void Highlight(int pTileId)
    {
        // Ids start at 1 while GetTileAt takes a 0-based index, so tile 1 reads index 0.
        Vector3 position = _boardSession.GetTileAt(pTileId - 1).transform.position;
        position.z = -0.07f;
        _targetTile.transform.position = position;
        _targetTile.SetActive(true);
    }

    public void Disable()
    {
        _targetTile.SetActive(false);
    }
}
