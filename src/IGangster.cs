/*
 * Contract for a board piece that moves between numbered tiles. It covers identity and ownership
 * properties, current and initial tile tracking, movement, kill and death actions, and highlight
 * and bubble display toggles. Movement and killing report completion through callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IGangster
{
    string TeamID { get; set; }

    string OwnerID { get; set; }

    string OwnerName { get; set; }

    string GangsterID { get; set; }

    int PositionIndex { get; set; }

    int GangsterNumber { get; set; }

    /// <summary>
    /// pCallback defaults to null, so implementations must handle a missing callback; its bool
    /// carries the move's outcome.
    /// </summary>
    void MoveToTile(int pTargetTile, bool pIsMoveToCastle, bool pIsTeleport, Action<bool> pCallback = null);

    void MoveToAlternatePosition(int index, Tile ptile);

    void KillGangster(Action callback);

    void Dead();

    void Idle();

    void MoveToHome();

    int CurrentTileID { get; set; }

    int InitialTileID { get; set; }

    bool IsSelectable { get; set; }

    bool IsMoved { get; set; }

    bool IsEnenmy { get; set; }

    bool IsBoss { get; set; }

    List<IGangster> Teammates { get; set; }

    void PopMessage(int msgId, string pPlayerName);

    void HighlightGangster();

    void StopHighlightGangster();

    void DeselectSelectable();

    void HighlightTargetTile(int pTileId);

    void DisableHighlightTargetTile();

    float GetDieAnimLength();

    void ShowBubble();

    void HideBubble();

    void SetGangsterNumber(int pNumber);
}
