/*
 * Gangster variant with no members; all behaviour comes from GangsterBase.
 */
using UnityEngine;

public class MaleBossGangster : GangsterBase {
	

}
