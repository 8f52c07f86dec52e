using UnityEngine;
using Tellazo.Session;

namespace Tellazo.Demo
{
	/// <summary>
	/// GetInstance creates a new GameObject with a new TeamController on every read, and _instance
	/// keeps only the latest one.
	/// </summary>
	public class TeamController : MonoBehaviour {
	
	#region Private Fields

	private enum Mode {PvsAI = 0 , PvsP = 1}

	private static TeamController _instance;
	#endregion
	#region Public Properties
	public static TeamController GetInstance  
	{	
		get {
			GameObject temp = new GameObject("TeamController");
			temp.AddComponent<TeamController>();
			_instance=temp.GetComponent<TeamController>();
			return _instance;
		}
	}
	#endregion
	

}
}
