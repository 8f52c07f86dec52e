using UnityEngine;


/// <summary>
/// Ordinary gangster; all movement and animation logic lives in GangsterBase.
/// </summary>
public class Gangster : GangsterBase
{
   
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
