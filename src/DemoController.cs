using VelvoMex;
using UnityEngine;

/// <summary>
/// Holds only the empty Unity callbacks.
/// </summary>
public class DemoController : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
