/*
 * Declares empty Start and Update methods; the class has no base type.
 */
using UnityEngine;
using Tellazo.Session;


public class EnemyTeam
{

	void Start () {
		
	}
	
	void Update () {
		
	}	
 	
}
