/*
 * GangsterBase subtype with no members; all behaviour and serialized fields are inherited.
 */
using UnityEngine;

public class FemaleBossGangster : GangsterBase
{

   
}
