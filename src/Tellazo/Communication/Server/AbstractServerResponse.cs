namespace Tellazo.Communication.Server {
	/// <summary>
	/// Base of the REST response classes; each subclass declares the fields of its answer.
	/// </summary>
	[System.Serializable]
	public abstract class AbstractServerResponse {
	}
}
