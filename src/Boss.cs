/*
 * Gangster subtype whose Start and Update are empty, so all behaviour comes from GangsterBase.
 */
using UnityEngine;

public class Boss : GangsterBase
{
    void Start()
    {
    }

    void Update()
    {
    }
}
