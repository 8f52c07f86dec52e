using UnityEngine;
using Tellazo.Session;

namespace Tellazo.Demo
{
	/// <summary>
	/// GetInstance creates a GameObject with a TeamController on the first read and returns it
	/// on the later ones.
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
			if (_instance == null)
			{
				GameObject teamControllerObject = new GameObject("TeamController");
				teamControllerObject.AddComponent<TeamController>();
				_instance=teamControllerObject.GetComponent<TeamController>();
			}
			return _instance;
		}
	}
	#endregion
	

}
}
