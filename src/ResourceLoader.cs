/*
 * Keeps the scene's inspector-assigned assets in one place: gangster and boss prefabs, spawn and
 * castle transforms for the Gangwars and Battle4Way layouts, star, cup and gangster sprites, and
 * shell sprites. Other code reaches them through the static Main accessor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResourceLoader : MonoBehaviour
{
    private static ResourceLoader _instance;
    public static ResourceLoader Main
    {
        get
        {
            // Unity's overloaded == also treats a destroyed object as null. Once the cached loader
            // is destroyed, the next read searches the scene again instead of returning the dead
            // reference.
            if (_instance == null)
            {
                // FindObjectOfType returns the first active ResourceLoader it finds, or null when
                // none is loaded. In that case Main returns null, and the search runs again on the
                // next access.
                _instance = FindObjectOfType( typeof(ResourceLoader) ) as ResourceLoader;
            }
            return _instance;
        }
    }
    public GameObject TargetTilePrefab;

   public GameObject RedMaleGangsterPrefab, RedFemaleGangsterPrefab;
   public List<GameObject> BossPrefab;
                                       
   public GameObject GreenMaleGangsterPrefab, GreenFemaleGangsterPrefab;
                                       
   public GameObject YellowMaleGangsterPrefab, YellowFemaleGangsterPrefab;
                                       
   public GameObject BlueMaleGangsterPrefab, BlueFemaleGangsterPrefab;


    //Gangwars
    [Header("Gangwars")]
    public List<Transform> MyTeamPosition;
    public List<Transform> EnemyTeamPosition;

    //Battle4Way
    [Header("Battle4Way")]
    public List<Transform> RedGangsterPosition;
    public List<Transform> YellowGangsterPosition;
    public List<Transform> GreenGangsterPosition;
    public List<Transform> BlueGangsterPosition;
    public List<Transform> EnemyTeamCastlePosition;
    public List<Transform> MyTeamCastlePosition;


    //Stars
    public Sprite RedStar, YellowStar, GreenStar, BlueStar;
    public List<Sprite> BossStars;
    [Header("Winning Cup")]
    public List<Sprite> WinningCup;

    [Header("Gangster Selectable (0 = female, 1 = male)")]
    public List<Sprite> RedGangsters;
    public Sprite MaleBossGangster, FemaleBossGangster;

    //Shell Mechanism
    [Header("Shell Mechanism")]
   public List<Sprite> UpsideShell;
   public List<Sprite> DownsideShell;

}
