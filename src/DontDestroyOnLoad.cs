/*
 * Marks its object to survive scene loads as soon as Awake runs.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {
	void Awake () {
		DontDestroyOnLoad(this);
    }
}
