using VelvoMex;
using UnityEngine;


/// <summary>
/// Full-screen loading cover; the back key does nothing while it shows.
/// </summary>
public class LoadingScreen : ScreenBase
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void OnBackKeyPressed()
    {
    }

    public override void Activate()
    {
        base.Activate();
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }
}
