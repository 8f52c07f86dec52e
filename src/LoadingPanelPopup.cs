/*
 * Loading popup that spins rectComponent about z at 200 degrees per second while active. It
 * ignores the back key.
 */
using UnityEngine;
using VelvoMex;
using UnityEngine.UI;

public class LoadingPanelPopup : PopupBase
{
    [SerializeField]
    private RectTransform rectComponent;

    public static LoadingPanelPopup _instance;

    private float rotateSpeed = 200f;

    public override void Activate()
    {
        base.Activate();
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }

    /// <summary>
    /// Left empty, so the back key does nothing while loading shows.
    /// </summary>
    public override void OnBackKeyPressed()
    {
    }

    void Awake()
    {
        // If several exist, _instance holds the last one to run Awake.
        _instance = this;
    }

    void Update() {
        rectComponent.Rotate(0f, 0f, rotateSpeed * Time.deltaTime);
    }
}
