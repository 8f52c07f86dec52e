/*
 * Shared behaviour for a gangster on the board: walking tile by tile, facing along its route,
 * shooting, dying, and number, message and highlight cues. MoveToTile turns a target into a list
 * of steps; p_MoveToPos walks one step through the m_MoveGangster coroutine and calls itself from
 * that coroutine's completion until the list is used up, then runs the caller's callback. Game
 * mode and tile layout come from sessions that MoveToTile caches, and facing comes from fixed
 * tile-id ranges, rotated per seat in four-way mode. Awake builds the animation-length dictionary
 * from four serialized lists. Players is a plain record of a player's id, name and team.
 */
using Tellazo.Session;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class GangsterBase : MonoBehaviour, IGangster
{
    #region PRIVATE_VARIABLES

    private string _teamId;
    private string _ownwerId;
    private string _ownwerName;
    private string _gangsterId;

    /// <summary>
    /// Tile id that MoveToHome restores as CurrentTileID.
    /// </summary>
    private int _intialTileId;
    private bool IsGangsterMoved;
    private bool IsEnemyGangster;

    /// <summary>
    /// Arrival tolerance for a walk step: m_MoveGangster stops once within 0.02 units and does not
    /// snap, so the gangster may rest up to that far from the tile's position.
    /// </summary>
    private const float _distanceOffSet = 0.02f;
    /// <summary>
    /// World units per second while walking, e.g. 0.02 units per frame at 60 frames per second;
    /// MoveToAlternatePosition uses it instead as a single maximum jump.
    /// </summary>
    private const float _speed = 1.2f;
    /// <summary>
    /// 1-based tile id in the board's own numbering, already mirrored for enemies in gang wars;
    /// CurrentTileID exposes it.
    /// </summary>
    private int _currentTileId;
    /// <summary>
    /// These four fields hold the one walk in progress, shared by MoveToTile and every p_MoveToPos
    /// step; calling MoveToTile again before its callback overwrites them while the running step
    /// coroutine still reads them on completion.
    /// </summary>
    private int _totalPathCount;
    private int _travelledPathCount;
    private List<int> _tempPathList;
    private Action<bool> _tempCallbackRef;
    /// <summary>
    /// When true, the end of the walk plays the effect and deactivates the gangster instead of
    /// turning it to face its route.
    /// </summary>
    private bool IsMoveToCastle;
    private bool isSelectable;

    /// <summary>
    /// Cached only by MoveToTile; p_GetPathList, p_MoveToPos, m_TeleportToPosition,
    /// m_SetGangsterDirection and Dead read them, so they rely on MoveToTile having run first.
    /// </summary>
    private BoardSession _boardSession;
    private RoomSession _roomSesssion;

    #endregion

    #region Caching

    /// <summary>
    /// Set lazily by GetGangsterController and directly by MoveToTile; m_MoveAnim,
    /// m_SetGangsterDirection, Dead and m_InitSide read the field without fetching it.
    /// </summary>
    private GangsterController gangsterController;
    private ParticleEffectHandler particleEffecthandler;
    private PredefinedMsgHandler predefinedMsgHandler;

    #endregion

    #region ANIMATION_SETTINGS

    /// <summary>
    /// Prefixes joined with a direction name to make dictionary keys, so case matters: "walk" and
    /// "die" are lower-case unlike "Idle" and "Shoot". KillGangster also passes SHOOT_KEY to
    /// AudioManager as a sound name.
    /// </summary>
    private const string IDLE_KEY = "Idle";
    private const string SHOOT_KEY = "Shoot";
    private const string WALK_KEY = "walk";
    private const string DIE_KEY = "die";

     /// <summary>
     /// Key is an action prefix plus a direction enum name, e.g. "ShootkFrontLeft"; the value is
     /// used as seconds, for instance the delay KillGangster waits.
     /// </summary>
     protected Dictionary<string, float> _AnimLengthMappingDict;

  


    /// <summary>
    /// At most one entry per direction in each list: a repeated direction produces a duplicate key,
    /// and Dictionary.Add in Awake throws.
    /// </summary>
    [SerializeField] protected List<AnimLengthMap> walkAnims;
    [SerializeField] protected List<AnimLengthMap> shootAnims;
    [SerializeField] protected List<AnimLengthMap> dieAnims;
    [SerializeField] protected List<AnimLengthMap> idleAnims;

    #endregion

    #region INTERFACE_PROPERTIES
    public int GangsterNumber { get; set; }
    /// <summary>
    /// Unity's == null also treats a destroyed component as null, so the component is fetched again
    /// in that case; it stays null if none is attached.
    /// </summary>
    public GangsterController GetGangsterController
    {
        get
        {
            if (gangsterController == null)
            {
                gangsterController = GetComponent<GangsterController>();
            }
            return gangsterController;
        }
    }
    public ParticleEffectHandler GetParticleEffectHandler
    {
        get
        {
            if (particleEffecthandler == null)
            {
                particleEffecthandler = GetComponent<ParticleEffectHandler>();
            }
            return particleEffecthandler;
        }
    }
    public Vector3 InitialPosition { get; set; }

    #region ANIMATION_LENGTH_FUNCTIONS
    /// <summary>
    /// Appends the direction name to the caller's key, so the key must match a prefix exactly:
    /// ("walk", 1, 0) looks up "walkkFrontLeft". A missing key returns 0 rather than throwing.
    /// </summary>
    public float GetAnimLength(string key, float pDirx, float pDirY)
    {
        key += GetDirection(pDirx, pDirY);

        return _AnimLengthMappingDict.ContainsKey(key) ? _AnimLengthMappingDict[key] : 0;

    }

    /// <summary>
    /// The four typed getters from here on are GetAnimLength with the prefix fixed, and they
    /// likewise return 0 for a missing entry.
    /// </summary>
    public float GetIdleAnimationLength(float pDirX, float pDirY)
    {

        string key = IDLE_KEY + GetDirection(pDirX, pDirY);

        return _AnimLengthMappingDict.ContainsKey(key) ? _AnimLengthMappingDict[key] : 0;
    }

    public float GetShootAnimationLength(float pDirX, float pDirY)
    {
        string key = SHOOT_KEY + GetDirection(pDirX, pDirY);


        return _AnimLengthMappingDict.ContainsKey(key) ? _AnimLengthMappingDict[key] : 0;
    }

    public float GetDieAnimationLength(float pDirX, float pDirY)
    {
        string key = DIE_KEY + GetDirection(pDirX, pDirY);


        return _AnimLengthMappingDict.ContainsKey(key) ? _AnimLengthMappingDict[key] : 0;
    }

    public float GetWalkAnimationLength(float pDirX, float pDirY)
    {
        string key = WALK_KEY + GetDirection(pDirX, pDirY);

        return _AnimLengthMappingDict.ContainsKey(key) ? _AnimLengthMappingDict[key] : 0;
    }

    /// <summary>
    /// Maps a unit step to a direction by exact float comparison: (-1,0) kBackLeft, (0,-1)
    /// kBackRight, (1,0) kFrontLeft, (0,1) kFrontRight. Any other pair, such as (0,0) or (0.5,0),
    /// falls back to kBackLeft.
    /// </summary>
    AnimLengthMap.eAnimDirection GetDirection(float pDirX, float pDixY)
    {
        AnimLengthMap.eAnimDirection direction = AnimLengthMap.eAnimDirection.kBackLeft;

        if (pDirX == -1.0f && pDixY == 0)
        {
            direction = AnimLengthMap.eAnimDirection.kBackLeft;
        }
        else if (pDirX == 0 && pDixY == -1)
        {
            direction = AnimLengthMap.eAnimDirection.kBackRight;

        }
        else if (pDirX == 1.0f && pDixY == 0)
        {
            direction = AnimLengthMap.eAnimDirection.kFrontLeft;

        }
        else if (pDirX == 0 && pDixY == 1)
        {
            direction = AnimLengthMap.eAnimDirection.kFrontRight;

        }

        return direction;
    }


    /// <summary>
    /// Takes a full key with the direction already in it, e.g. "IdlekFrontRight"; nothing is
    /// appended.
    /// </summary>
    public float GetAnimationLength(string pAnimName)
    {
        return _AnimLengthMappingDict.ContainsKey(pAnimName) ? _AnimLengthMappingDict[pAnimName] : 0;
    }

    #endregion
    /// <summary>
    /// Builds _AnimLengthMappingDict, which every length getter depends on, so none of them may run
    /// before Awake.
    /// </summary>
    void Awake()
    {

        _AnimLengthMappingDict = new Dictionary<string, float>();

        foreach (AnimLengthMap _map in idleAnims)
        {

            // Concatenating an enum with a string uses its name, so an entry with direction
            // kBackRight is stored under "IdlekBackRight".
            _AnimLengthMappingDict.Add(IDLE_KEY + _map.direction, _map.AnimLegth);

        }

        foreach (AnimLengthMap _Smap in shootAnims)
        {

            _AnimLengthMappingDict.Add(SHOOT_KEY + _Smap.direction, _Smap.AnimLegth);
        }

        foreach (AnimLengthMap _Wmap in walkAnims)
        {
            _AnimLengthMappingDict.Add(WALK_KEY + _Wmap.direction, _Wmap.AnimLegth);
        }

        foreach (AnimLengthMap _Dmap in dieAnims)
        {
            _AnimLengthMappingDict.Add(DIE_KEY + _Dmap.direction, _Dmap.AnimLegth);
        }



    }
    private void FillAnimationDictionary()
    {
    }

    /// <summary>
    /// Seat 0 to 3 in four-way mode: it picks the row of positionIndex and the rotation of facing;
    /// any other value matches no facing branch, so the facing is left as it was.
    /// </summary>
    public int PositionIndex { get; set; }
    /// <summary>
    /// Callback contract: false at once for an off-board or same-tile target, true at once for a
    /// teleport, true after a normal walk, and false one second after a walk into the castle. Only
    /// the walking cases run the callback later.
    /// </summary>
    public void MoveToTile(int pTargetTile, bool pIsMoveToCastle, bool pIsTeleport, Action<bool> pCallback)
    {

        // Fetched on every move; the other methods use these cached references afterwards.
        _boardSession = (BoardSession)SessionsManager.Main.GetSessionType<BoardSession>();
        _roomSesssion = (RoomSession)SessionsManager.Main.GetSessionType<RoomSession>();
      

        int nextTileId = 0;
        

        if (_roomSesssion.GameMode == GameMode.GangWars)
        {
          
                if (IsEnenmy)
                {
                    // Enemies in gang wars count from the far end: with GetTotalTileCount()
                    // returning 36, target 5 becomes 36 + 1 - 5 = 32.
                    nextTileId = _boardSession.GetTotalTileCount() + 1 - pTargetTile;
                }
                else
                {
                    nextTileId = pTargetTile;
                }
           
        }

        else
        {
            nextTileId = pTargetTile;
        }

        // Ids 0 and total + 1 lie just outside the numbered tiles, so such a target is refused;
        // with 36 tiles, a target that works out to 37 returns false here.
        if (nextTileId == 0 || nextTileId == ( _boardSession.GetTotalTileCount() + 1))
        {
            pCallback(false);
            return;
        }

       

        // Compared after mirroring, because CurrentTileID is stored in board numbering.
        if (nextTileId == CurrentTileID)
        {
            pCallback(false);
            return;
        }

        gangsterController = GetComponent<GangsterController>();
        IsMoveToCastle = pIsMoveToCastle;
        // Reset before either branch so each walk starts at its first step.
        _travelledPathCount = 0;

        // Stepping from 0 onto 1 or from 37 onto 36, or an explicit teleport, jumps straight to
        // the tile instead of walking, and the callback runs before returning.
        if (((_currentTileId == 0 && nextTileId == 1)
            || (_currentTileId == 37 && nextTileId == 36)
            || (pIsTeleport)))
        {
            m_TeleportToPosition(nextTileId);
            pCallback(true);
            return;
        }

        // p_GetPathList also sets CurrentTileID to the target, so the id is already the
        // destination while the walk animates.
        _tempPathList = p_GetPathList(nextTileId);
        _totalPathCount = _tempPathList.Count;
        // Kept in a field because it is invoked from the last step's coroutine, after this method
        // has returned.
        _tempCallbackRef = pCallback;
        p_MoveToPos();
    }

    /// <summary>
    /// Returns 0-based tile indexes, one per step, each being the tile that step ends on. Walking
    /// from 5 to 8 gives 5, 6, 7, which are tiles 6, 7 and 8; a mode other than the two handled
    /// gives an empty list.
    /// </summary>
    protected List<int> p_GetPathList(int pNextTileID)
    {
        List<int> _pathList = new List<int>();

        if (_roomSesssion.GameMode == GameMode.GangWars)
        {
            if (CurrentTileID < pNextTileID)
            {
                for (int i = CurrentTileID; i < pNextTileID; i++)
                    _pathList.Add(i);
            }
            else if (CurrentTileID > pNextTileID)
            {
                // Counting down needs the offset of 2: from 32 to 28 it gives 30, 29, 28, 27, the
                // indexes of tiles 31 down to 28.
                for (int i = CurrentTileID - 2; i > pNextTileID - 2; i--)
                    _pathList.Add(i);
            }
        }

        else if (_roomSesssion.GameMode == GameMode.Battle4Way)
        {
            // Four-way moves only count upward, and these indexes are seat-relative; p_MoveToPos
            // maps them through positionIndex.
            for (int i = CurrentTileID; i < pNextTileID; i++)
                _pathList.Add(i);
        }


        CurrentTileID = pNextTileID;

        return _pathList;
    }

    /// <summary>
    /// Walks exactly one step, the one at _travelledPathCount, then continues from the coroutine's
    /// completion; it needs a non-empty path list.
    /// </summary>
    protected void p_MoveToPos()
    {
        // The walking sound is requested at every step and stopped only once, after the last.
        if (_tempPathList.Count >= 1)
        {
            FindObjectOfType<AudioManager>().PlaySound("Walking");
        }

        // _tileId is the 0-based index used for the tile lookup; _nextTileId is the same tile's
        // 1-based id, which the direction ranges test.
        int _tileId = _tempPathList[_travelledPathCount];
        int _nextTileId = _tileId + 1;

        // Enemies walk toward lower ids, so their ranges use lower-inclusive bounds: stepping onto
        // tile 33 uses (-1,0), onto 28 uses (0,1), and onto 3 uses (1,0).
        if (_roomSesssion.GameMode == GameMode.GangWars)
        {
            if (IsEnenmy)
            {
                if ((_nextTileId < 36 && _nextTileId >= 31) || (_nextTileId < 16 && _nextTileId >= 11))
                {
                    m_MoveAnim(-1, 0);
                }
                else if ((_nextTileId < 31 && _nextTileId >= 26) || (_nextTileId < 21 && _nextTileId >= 16) || (_nextTileId < 11 && _nextTileId >= 6))
                {
                    m_MoveAnim(0, 1);
                }
                else if ((_nextTileId < 26 && _nextTileId >= 21) || (_nextTileId < 6 && _nextTileId >= 1))
                {
                    m_MoveAnim(1, 0);
                }
            }
            else //Player Movement
            {
                // Players walk toward higher ids with upper-inclusive bounds: onto 4 uses (-1,0),
                // onto 9 uses (0,-1), onto 14 uses (1,0); tile 1 matches nothing, so no m_MoveAnim
                // call is made.
                if ((_nextTileId > 1 && _nextTileId <= 6) || (_nextTileId > 21 && _nextTileId <= 26))
                {
                    m_MoveAnim(-1, 0);
                }
                else if ((_nextTileId > 6 && _nextTileId <= 11) || (_nextTileId > 16 && _nextTileId <= 21) || (_nextTileId > 26 && _nextTileId <= 31))
                {
                    m_MoveAnim(0, -1);
                }
                else if ((_nextTileId > 11 && _nextTileId <= 16) || (_nextTileId > 31 && _nextTileId <= 36))
                {
                    m_MoveAnim(1, 0);
                }
            }
        }

        else
        {
            // Four-way mode uses the same tile groups for every seat, and each seat's direction is
            // the previous seat's turned a quarter turn: for tiles 2 to 3, seat 0 moves (1,0),
            // seat 1 (0,-1), seat 2 (-1,0) and seat 3 (0,1).
            switch (PositionIndex)
            {
                case 0:
                    {
                        if ((_nextTileId > 1 && _nextTileId <= 3) || (_nextTileId > 15 && _nextTileId <= 16) || (_nextTileId > 19 && _nextTileId <= 21))
                        {
                            m_MoveAnim(1, 0);
                        }
                        else if ((_nextTileId > 3 && _nextTileId <= 7) || (_nextTileId > 16 && _nextTileId <= 19) || (_nextTileId == 25))
                        {
                            m_MoveAnim(0, -1);
                        }
                        else if ((_nextTileId > 7 && _nextTileId <= 11) || (_nextTileId > 23 && _nextTileId <= 24))
                        {
                            m_MoveAnim(-1, 0);
                        }
                        else if ((_nextTileId > 11 && _nextTileId <= 15) || (_nextTileId > 21 && _nextTileId <= 23))
                        {
                            m_MoveAnim(0, 1);
                        }
                        break;
                    }

                case 1:
                    {
                        if ((_nextTileId > 1 && _nextTileId <= 3) || (_nextTileId > 15 && _nextTileId <= 16) || (_nextTileId > 19 && _nextTileId <= 21))
                        {
                            m_MoveAnim(0, -1);
                        }
                        else if ((_nextTileId > 3 && _nextTileId <= 7) || (_nextTileId > 16 && _nextTileId <= 19) || (_nextTileId == 25))
                        {
                            m_MoveAnim(-1, 0);
                        }
                        else if ((_nextTileId > 7 && _nextTileId <= 11) || (_nextTileId > 23 && _nextTileId <= 24))
                        {
                            m_MoveAnim(0, 1);
                        }
                        else if ((_nextTileId > 11 && _nextTileId <= 15) || (_nextTileId > 21 && _nextTileId <= 23))
                        {
                            m_MoveAnim(1, 0);
                        }
                        break;
                    }

                case 2:
                    {
                        if ((_nextTileId > 1 && _nextTileId <= 3) || (_nextTileId > 15 && _nextTileId <= 16) || (_nextTileId > 19 && _nextTileId <= 21))
                        {
                            m_MoveAnim(-1, 0);
                        }
                        else if ((_nextTileId > 3 && _nextTileId <= 7) || (_nextTileId > 16 && _nextTileId <= 19) || (_nextTileId == 25))
                        {
                            m_MoveAnim(0, 1);
                        }
                        else if ((_nextTileId > 7 && _nextTileId <= 11) || (_nextTileId > 23 && _nextTileId <= 24))
                        {
                            m_MoveAnim(1, 0);
                        }
                        else if ((_nextTileId > 11 && _nextTileId <= 15) || (_nextTileId > 21 && _nextTileId <= 23))
                        {
                            m_MoveAnim(0, -1);
                        }
                        break;
                    }

                case 3:
                    {
                        if ((_nextTileId > 1 && _nextTileId <= 3) || (_nextTileId > 15 && _nextTileId <= 16) || (_nextTileId > 19 && _nextTileId <= 21))
                        {
                            m_MoveAnim(0, 1);
                        }
                        else if ((_nextTileId > 3 && _nextTileId <= 7) || (_nextTileId > 16 && _nextTileId <= 19) || (_nextTileId == 25))
                        {
                            m_MoveAnim(1, 0);
                        }
                        else if ((_nextTileId > 7 && _nextTileId <= 11) || (_nextTileId > 23 && _nextTileId <= 24))
                        {
                            m_MoveAnim(0, -1);
                        }
                        else if ((_nextTileId > 11 && _nextTileId <= 15) || (_nextTileId > 21 && _nextTileId <= 23))
                        {
                            m_MoveAnim(-1, 0);
                        }
                        break;
                    }

            }
        }

        Vector3 _pos = new Vector3();


        if (_roomSesssion.GameMode == GameMode.GangWars)
        {
            // Gang wars index the board directly, so index 31 is the tile with id 32.
            _pos = (_boardSession.GetTileAt(_tileId).transform.position);
        }
        else
        {
            // Entries of positionIndex are used as 1-based board ids, so 1 is subtracted before
            // GetTileAt, as in m_TeleportToPosition.
            _pos = _boardSession.GetTileAt(_boardSession.positionIndex[PositionIndex][_tileId] - 1).transform.position;
        }


        // The completion runs once the gangster is within _distanceOffSet of the tile; it advances
        // the step count and either starts the next step or finishes the walk.
        StartCoroutine(m_MoveGangster(_pos, () =>
        {

            

            _travelledPathCount++;

            if (_travelledPathCount < _totalPathCount)
            {
                p_MoveToPos();
            }
            else
            {
                FindObjectOfType<AudioManager>().StopSound("Walking");
                Idle();

                // Castle exit: play the effect, hide the first child at once, then after one
                // second deactivate the whole object and report false.
                if (IsMoveToCastle)
                {
                    GetParticleEffectHandler.PlayParticleEffect(IsEnenmy);
                    gameObject.transform.GetChild(0).gameObject.SetActive(false);
                    StartCoroutine(WaitForSeconds(1.0f, () =>
                    {
                        gameObject.SetActive(false);
                       
                        _tempCallbackRef(false);
                    }));
                }
                else
                {
                    // A normal finish turns the gangster to face its next step from CurrentTileID,
                    // which is already the destination.
                    m_SetGangsterDirection();

                    if (_tempCallbackRef != null)
                        _tempCallbackRef(true);
                }
            }
        }));

    }
    private void m_MoveAnim(float pDx, float pDy)
    {
        gangsterController.Move(pDx, pDy);
    }

    /// <summary>
    /// Moves at most Time.deltaTime * 1.2 units per frame toward pPosition; because MoveTowards
    /// never overshoots, the loop ends within 0.02 units.
    /// </summary>
    IEnumerator m_MoveGangster(Vector3 pPosition, Action onMoveDone)
    {
        while (Vector3.Distance(transform.position, pPosition) > _distanceOffSet)
        {
            transform.position = Vector3.MoveTowards(transform.position, pPosition, Time.deltaTime * _speed);
            yield return null;
        }
        if (onMoveDone != null)
            onMoveDone();
    }
    /// <summary>
    /// Sets the standing direction to the one the next step from the current tile would use. A
    /// player on tile 6 faces (0,-1), the direction for walking onto 7; an enemy on 6 faces (1,0),
    /// the direction for walking onto 5. Ids outside every range leave the facing unchanged.
    /// </summary>
    private void m_SetGangsterDirection()
    {
        if (_roomSesssion.GameMode == GameMode.GangWars)
        {
            if (IsEnenmy)
            {
                if ((CurrentTileID <= 6 && CurrentTileID >= 1) || (_currentTileId <= 26 && _currentTileId >21))
                {
                    gangsterController.SetGangsterSide(1.0f, 0);
                }
                else if ((CurrentTileID <= 11 && CurrentTileID > 6) || (CurrentTileID <= 21 && CurrentTileID > 16)
                    || (CurrentTileID <= 31 && CurrentTileID > 26))
                {
                    gangsterController.SetGangsterSide(0, 1.0f);
                }
                else if ((CurrentTileID <= 36 && CurrentTileID > 31) || CurrentTileID <= 16 && CurrentTileID > 11)
                {
                    gangsterController.SetGangsterSide(-1.0f, 0);
                }
            }
            else
            {
                if ((CurrentTileID >= 6 && CurrentTileID < 11) || (CurrentTileID >= 16 && CurrentTileID < 21)
                    || (CurrentTileID >= 26 && CurrentTileID < 31))
                {
                    gangsterController.SetGangsterSide(0, -1.0f);
                }
                else if ((CurrentTileID >= 11 && CurrentTileID < 16) || CurrentTileID >= 31 && CurrentTileID < 36)
                {
                    gangsterController.SetGangsterSide(1.0f, 0);
                }
                else if ((CurrentTileID >= 1 && CurrentTileID < 6) || CurrentTileID >= 21 && CurrentTileID < 26)
                {
                    gangsterController.SetGangsterSide(-1.0f, 0);
                }
            }
        }
        else
        {
            // Four-way groups are the walk groups shifted to the tile stood on: standing on 3 uses
            // the group that stepping onto 4 uses, so seat 0 faces (0,-1).
            if ((_currentTileId >= 1 && _currentTileId < 3) || (_currentTileId >= 15 && _currentTileId < 16) || (_currentTileId >= 19 && _currentTileId < 21))
            {
                if (PositionIndex == 0)
                {
                    gangsterController.SetGangsterSide(1.0f, 0);
                }
                else if (PositionIndex == 1)
                {
                    gangsterController.SetGangsterSide(0, -1.0f);
                }
                else if (PositionIndex == 2)
                {
                    gangsterController.SetGangsterSide(-1.0f, 0);
                }
                else if (PositionIndex == 3)
                {
                    gangsterController.SetGangsterSide(0, 1.0f);
                }
            }
            else if ((_currentTileId >= 3 && _currentTileId < 7) || ((_currentTileId >= 16 && _currentTileId < 19) || (_currentTileId == 24)))
            {
                if (PositionIndex == 0)
                {
                    gangsterController.SetGangsterSide(0, -1.0f);
                }
                else if (PositionIndex == 1)
                {
                    gangsterController.SetGangsterSide(-1.0f, 0);
                }
                else if (PositionIndex == 2)
                {
                    gangsterController.SetGangsterSide(0, 1.0f);
                }
                else if (PositionIndex == 3)
                {
                    gangsterController.SetGangsterSide(1.0f, 0);
                }
            }
            else if ((_currentTileId >= 7 && _currentTileId < 11) || (_currentTileId >= 23 && _currentTileId < 24))
            {
                if (PositionIndex == 0)
                {
                    gangsterController.SetGangsterSide(-1.0f, 0);
                }
                else if (PositionIndex == 1)
                {
                    gangsterController.SetGangsterSide(0, 1.0f);
                }
                else if (PositionIndex == 2)
                {
                    gangsterController.SetGangsterSide(1.0f, 0);
                }
                else if (PositionIndex == 3)
                {
                    gangsterController.SetGangsterSide(0, -1.0f);
                }
            }
            else if ((_currentTileId >= 11 && _currentTileId < 15) || (_currentTileId >= 21 && _currentTileId < 23))
            {
                if (PositionIndex == 0)
                {
                    gangsterController.SetGangsterSide(0, 1.0f);
                }
                else if (PositionIndex == 1)
                {
                    gangsterController.SetGangsterSide(1.0f, 0);
                }
                else if (PositionIndex == 2)
                {
                    gangsterController.SetGangsterSide(0, -1.0f);
                }
                else if (PositionIndex == 3)
                {
                    gangsterController.SetGangsterSide(-1.0f, 0);
                }
            }
        }
    }

    public int CurrentTileID { get => _currentTileId; set => _currentTileId = value; }

    public bool IsBoss { get; set; }

    [SerializeField] private GameObject numberBubble;
    [SerializeField] private TextMesh textBubble;

    #endregion
    /// <summary>
    /// Keeps the bubble text and GangsterNumber in step; textBubble must be assigned in the
    /// inspector.
    /// </summary>
    public void SetGangsterNumber(int pNumber)
    {
        textBubble.text = pNumber.ToString();
        GangsterNumber = pNumber;
    }

    public void ShowBubble()
    {
        numberBubble.SetActive(true);
    }

    public void HideBubble()
    {
        numberBubble.SetActive(false);
    }

    /// <summary>
    /// Plays the shoot animation and sound, then runs the callback after the shoot clip length for
    /// the current facing; with no matching entry the delay is 0.
    /// </summary>
    public void KillGangster(Action callback)
    {
        FindObjectOfType<AudioManager>().PlaySound(SHOOT_KEY);
        GetGangsterController.Shoot();
        GetGangsterController.Shoot();

        float _animLength = GetShootAnimationLength(GetGangsterController.GetDirectionXValue(), GetGangsterController.GetDirectionYValue());

        StartCoroutine(WaitForSeconds(_animLength, callback));

    }

    /// <summary>
    /// Inside this coroutine, new WaitForSeconds refers to Unity's class, because a constructor
    /// call needs a type and not this method.
    /// </summary>
    IEnumerator WaitForSeconds(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback(); 
    }


    /// <summary>
    /// Turns before dying only in four-way mode, by tile group and seat, with the same quarter-turn
    /// rotation between seats; tiles in no group, such as 1, 20 or 25, keep their facing, as does
    /// gang wars.
    /// </summary>
    public void Dead()
    {
        if (_roomSesssion.GameMode == GameMode.Battle4Way)
        {
            if(_currentTileId==3 || _currentTileId==16 ||_currentTileId==21||_currentTileId==2)
            {
                if(PositionIndex == 0)
                {
                    gangsterController.SetGangsterSide(-1.0f, 0);
                }
                else if (PositionIndex == 1)
                {
                    gangsterController.SetGangsterSide(0, 1.0f);
                }
                else if (PositionIndex == 2)
                {
                    gangsterController.SetGangsterSide(1.0f, 0);
                }
                else if (PositionIndex == 3)
                {
                    gangsterController.SetGangsterSide(0, -1.0f);
                }
            }
            else if(_currentTileId == 17 || _currentTileId == 24 || (_currentTileId > 7 && _currentTileId <=11) )
            {
                if (PositionIndex == 0)
                {
                    gangsterController.SetGangsterSide(1.0f, 0);
                }
                else if (PositionIndex == 1)
                {
                    gangsterController.SetGangsterSide(0, -1.0f);
                }
                else if (PositionIndex == 2)
                {
                    gangsterController.SetGangsterSide(-1.0f, 0);
                }
                else if (PositionIndex == 3)
                {
                    gangsterController.SetGangsterSide(0, 1.0f);
                }
            }
            else if(( _currentTileId > 3 && _currentTileId <= 7) || (_currentTileId==18 || _currentTileId == 15 || _currentTileId==23 || _currentTileId== 19))
            {
                if (PositionIndex == 0)
                {
                    gangsterController.SetGangsterSide(0, 1.0f);

                }
                else if (PositionIndex == 1)
                {
                    gangsterController.SetGangsterSide(1.0f,0);

                }
                else if (PositionIndex == 2)
                {
                    gangsterController.SetGangsterSide(0, -1.0f);
                }
                else if (PositionIndex == 3)
                {
                    gangsterController.SetGangsterSide(-1.0f, 0);
                }
            }
            else if((_currentTileId > 11 && _currentTileId < 15) || (_currentTileId==22))
            {
                if (PositionIndex == 0)
                {
                    gangsterController.SetGangsterSide(0, -1.0f);

                }
                else if (PositionIndex == 1)
                {
                    gangsterController.SetGangsterSide(-1.0f, 0);
                }
                else if (PositionIndex == 2)
                {
                    gangsterController.SetGangsterSide(0,1.0f);
                }
                else if (PositionIndex == 3)
                {
                    gangsterController.SetGangsterSide(1.0f, 0);
                }
            }
        }
        
        GetGangsterController.Die();

    }

    public void Idle()
    {
        GetGangsterController.Idle();
    }


    /// <summary>
    /// Resets facing to (0,1), idles, then places the gangster at InitialPosition with
    /// InitialTileID; it does not read the sessions.
    /// </summary>
    public void MoveToHome()
    {
        m_InitSide();
        Idle();
        transform.position = InitialPosition;
        CurrentTileID = InitialTileID;
    }

    /// <summary>
    /// Jumps without animation, then idles and faces the next step. pNextTileId is 1-based, so in
    /// gang wars tile 1 is GetTileAt(0).
    /// </summary>
    public void m_TeleportToPosition(int pNextTileId)
    {
        if (_roomSesssion.GameMode == GameMode.GangWars)
        {
            transform.position = _boardSession.GetTileAt(pNextTileId - 1).transform.position;
        }
        else
        {
            // pNextTileId - 1 is the seat-relative index; it maps through positionIndex to a
            // 1-based board id, and 1 is subtracted again.
            transform.position = _boardSession.GetTileAt(_boardSession.positionIndex[PositionIndex][pNextTileId - 1] - 1).transform.position;
        }

        CurrentTileID = pNextTileId;
        Idle();
        m_SetGangsterDirection();
    }
    /// <summary>
    /// One call moves at most 1.2 units toward the alternate spot and is not animated, so a farther
    /// spot takes several calls.
    /// </summary>
    public void MoveToAlternatePosition(int index, Tile pTile)
    {
        transform.position = Vector3.MoveTowards(transform.position, pTile.GetAlternatePosition(index), _speed);
    }

    /// <summary>
    /// Die clip length for the controller's current facing, or 0 if the dictionary has no entry.
    /// </summary>
    public float GetDieAnimLength()
    {
        return GetDieAnimationLength(GetGangsterController.GetDirectionXValue(), GetGangsterController.GetDirectionYValue());
    }
    public string GangsterID { get => _gangsterId; set => _gangsterId = value; }
    /// <summary>
    /// In gang wars this flag decides both the mirrored target id and the enemy direction ranges.
    /// </summary>
    public bool IsEnenmy { get => IsEnemyGangster; set => IsEnemyGangster = value; }
    public List<IGangster> Teammates { get; set; }
    public string OwnerName { get => _ownwerName; set => _ownwerName = value; }
    public string TeamID { get => _teamId; set => _teamId = value; }
    public string OwnerID { get => _ownwerId; set => _ownwerId = value; }
    public bool IsMoved { get => IsGangsterMoved; set => IsGangsterMoved = value; }
    public int InitialTileID { get => _intialTileId; set => _intialTileId = value; }
    public bool IsSelectable { get => isSelectable; set => isSelectable = value; }

    /// <summary>
    /// Plays the sound and forwards the index and name to the PredefinedMsgHandler on this object.
    /// </summary>
    public void PopMessage(int msgIndex, string pPlayerName)
    {
        FindObjectOfType<AudioManager>().PlaySound("ChatMessage");
        gameObject.GetComponent<PredefinedMsgHandler>().OnMsgReceived(msgIndex, pPlayerName);

    }

    /// <summary>
    /// Acts only when a GangsterHighlight component is attached, then drives the TargetTileHandler
    /// on the same object.
    /// </summary>
    public void HighlightTargetTile(int pTileId)
    {
        if (gameObject.GetComponent<GangsterHighlight>() != null)
        {
            TargetTileHandler _targetTile = gameObject.GetComponent<TargetTileHandler>();
            _targetTile.Highlight(pTileId);
        }

    }

    public void DisableHighlightTargetTile()
    {
        if (gameObject.GetComponent<GangsterHighlight>() != null)
        {
            TargetTileHandler _targetTile = gameObject.GetComponent<TargetTileHandler>();
            _targetTile.Disable();
        }
    }

    public void HighlightGangster()
    {
        if (gameObject.GetComponent<GangsterHighlight>() != null)
        {
            GangsterHighlight _gangster = gameObject.GetComponent<GangsterHighlight>();
            _gangster.StartHighlightGangster();
        }
    }

    public void StopHighlightGangster()
    {
        if (gameObject.GetComponent<GangsterHighlight>() != null)
        {
            GangsterHighlight _gangster = gameObject.GetComponent<GangsterHighlight>();
            _gangster.StopHighlightGangster();
        }
    }

    /// <summary>
    /// Does nothing if no SelectableObject is attached.
    /// </summary>
    public void DeselectSelectable()
    {
        if (gameObject.GetComponent<SelectableObject>() != null)
        {
            SelectableObject _selectable = gameObject.GetComponent<SelectableObject>();
            _selectable.Deselect();
        }
    }

    /// <summary>
    /// Default facing (0,1), used by MoveToHome.
    /// </summary>
    private void m_InitSide()
    {
        gangsterController.SetGangsterSide(0, 1.0f);
    }




}

/// <summary>
/// Plain record of a player's id, name and team, with no behaviour.
/// </summary>
public class Players
{
    public string playerID;
    public string playerName;
    public string playerTeam;
}
