/*
 * Holds the spawn transforms for each team, found through a scene search.
 */
using System.Collections.Generic;
using UnityEngine;

public class InitPosition: MonoBehaviour
{

    public List<Transform> MyTeamInitPosition;
    public List<Transform> EnemyTeamInitPosition;

    static InitPosition _instance;

    public static InitPosition GetInstance
    {
        get
        {
            // Searches the scene on every read and overwrites _instance; it returns null when no
            // InitPosition exists.
            _instance = FindObjectOfType(typeof(InitPosition)) as InitPosition;
            return _instance;
        }
    }
}
