/*
 * Data bag that Team fills and TeamPlayer.GenerateGangsters reads: spawn transforms, prefabs,
 * starting tile, enemy flag, path index.
 */
using UnityEngine;
using System.Collections.Generic;

public class GangsterGenerateInfo{
	
	public List<Transform> GangsterPosition;
	public Transform BossPosition;
	public List<Transform> CastlePosition;
	public List<GameObject> GangsterPrefab;
	public GameObject BossPrefab;
	public int InitTileId;
	public bool IsEnemyGangster;
	public GangsterColor gangsterColor;
	public int TeamPathIndex;
}
