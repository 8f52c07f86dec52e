/*
 * One board square. It stores the safe-zone flag and the gangsters standing on it, and computes
 * five nearby positions at Start so several gangsters can share the square without overlapping.
 * GetLocalGangsterOnTile filters out enemy gangsters and keeps the result, and ShowHeadCountPopup
 * lists the numbers from that kept list, so it must be called after it.
 */
using UnityEngine;
using System.Collections.Generic;
using Tellazo.Session;

public class Tile : MonoBehaviour
{
	
	[SerializeField]
	private bool isSafeZone;
	[SerializeField]
	private TextMesh headCountText;
	[SerializeField]
	private GameObject HeadCountPopup;
	private int _tileID;
	private bool _isTileOccupied;
	/// <summary>
	/// A public List field is serialized by Unity, so it is normally created with the scene;
	/// ClearList and ContainsItem use it as-is.
	/// </summary>
	public List<IGangster> GangstersOnTile;
	/// <summary>
	/// Built only by GetLocalGangsterOnTile and read by ShowHeadCountPopup.
	/// </summary>
	private List<IGangster> localgangstersOnTile;
	private List<Vector3> AllAlternatePositions = new List<Vector3>();
	float _yoffset = 0.3f;
	float _zoffset = 0.25f;
	float _xoffset = 0.4f;
	/// <summary>
	/// Index 0 is the tile centre and indices 1 to 4 are offsets around it, so GetAlternatePosition
	/// accepts 0 to 4, and only after Start has run.
	/// </summary>
	void Start()
	{
		AllAlternatePositions.Add(transform.position);
		AllAlternatePositions.Add(new Vector3(transform.position.x, transform.position.y + _yoffset, transform.position.z + _zoffset));
		AllAlternatePositions.Add(new Vector3(transform.position.x + _xoffset, transform.position.y, transform.position.z + _zoffset));
		AllAlternatePositions.Add(new Vector3(transform.position.x, transform.position.y - _yoffset, transform.position.z -_zoffset));
		AllAlternatePositions.Add(new Vector3(transform.position.x - _xoffset, transform.position.y - 0.1f, transform.position.z));
	}

	public int getTileId
	{
		get
		{
			return _tileID;
		}
	}

	public bool IsOccupied
	{
		get
		{
			return _isTileOccupied;
		}

		set
		{
			_isTileOccupied = value;
		}
	}

	public Transform GetTransform
	{ 
		get
		{
			return transform;
		}
	}

	public bool IsSafeZone
	{
		get
		{
			return isSafeZone;
		}
	}
	public Vector3 GetAlternatePosition(int value)
	{
		return AllAlternatePositions[value];
	}

	public void ClearList()
	{
		GangstersOnTile.Clear();
	}

	/// <summary>
	/// Linear search by gangster id that stops at the first match.
	/// </summary>
	public bool ContainsItem(string pGangsterId)
	{
		bool isPresent = false;
		for(int i = 0; i < GangstersOnTile.Count; i++)
		{
			if(pGangsterId == GangstersOnTile[i].GangsterID)
			{
				isPresent = true;
				break;
			}
		}
		return isPresent;
	}

	/// <summary>
	/// The popup shows the local gangsters' numbers joined by commas, for example 1, 3 and 4 give
	/// "1,3,4"; an empty list still shows the popup with empty text.
	/// </summary>
	public void ShowHeadCountPopup()
	{
		string numberString = string.Empty;
		HeadCountPopup.gameObject.SetActive(true);
		for(int i = 0; i < localgangstersOnTile.Count; i++)
		{
			numberString += localgangstersOnTile[i].GangsterNumber.ToString();
			if(i != localgangstersOnTile.Count - 1)
			{
				numberString += ",";
			}
		}
		headCountText.text = numberString;
	}

	public void HideHeadCountPopup()
	{
		HeadCountPopup.gameObject.SetActive(false);
	}

	/// <summary>
	/// Each call replaces the kept list, keeping only gangsters whose IsEnenmy is false.
	/// </summary>
	public List<IGangster> GetLocalGangsterOnTile()
	{
		localgangstersOnTile = new List<IGangster>();
		Debug.Log("Tile id = " + _tileID);
		Debug.Log("Gnagster on tile coubnt = " + GangstersOnTile.Count);
		foreach(var gangster in GangstersOnTile)
		{
			if(!gangster.IsEnenmy)
			{
				localgangstersOnTile.Add(gangster);
			}
		}
		Debug.Log("LocalganfsteronTile count = " + localgangstersOnTile.Count);
		return localgangstersOnTile;
	}
}
