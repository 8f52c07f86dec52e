/*
 * Scene component holding the ordered tile path; GetInstance searches the scene with
 * FindObjectOfType on every read and returns null if none exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileManager : MonoBehaviour
{
	private static TileManager _instance;
	public List<Tile> tilepath;


	public static TileManager GetInstance
	{
		get
		{
			_instance=GameObject.FindObjectOfType(typeof(TileManager)) as TileManager;
			return _instance;
		}
	}
	public int GetTotalTileCount
	{ 
		get 
		{ 
			return tilepath.Count; 

		}
	}
	void Start () 
	{

		
	}

	void Update () 
	{
		
	}
	

}
