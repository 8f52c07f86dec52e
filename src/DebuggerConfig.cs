/*
 * Asset holding the single flag that Tellazo.Debug checks before printing anything.
 */
using UnityEngine;

public class DebuggerConfig : ScriptableObject {

	public bool IS_DEBUG;
	
}
