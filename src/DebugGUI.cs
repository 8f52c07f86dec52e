/*
 * Mirrors log messages on screen while enabled: HandleLog appends each message to one static text,
 * and OnGUI draws all of it in a scroll view nearly the size of the screen.
 */
using UnityEngine;

public class DebugGUI : MonoBehaviour
{
	/// <summary>
	/// Static and never cleared, so the text keeps growing across instances and the whole history
	/// is redrawn on each GUI pass.
	/// </summary>
	private static string myLog;

	public Vector2 scrollPosition;

	private string output = " ";

	private string stack = string.Empty;

	public DebugGUI()
	{
	}

	private void OnEnable()
	{
		Application.RegisterLogCallback(new Application.LogCallback(this.HandleLog));
	}

	private void OnDisable()
	{
		Application.RegisterLogCallback(null);
	}

	private void HandleLog(string logString, string stackTrace, LogType type)
	{
		this.output = logString;
		this.stack = stackTrace;
		DebugGUI.myLog = DebugGUI.myLog + "\n" + this.output;
	}

	private void OnGUI()
	{
		this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition, new GUILayoutOption[]
		{
			GUILayout.Width(Screen.width - 10),
			GUILayout.Height(Screen.height - 10)
		});
		GUILayout.Label(DebugGUI.myLog, new GUILayoutOption[0]);
		GUILayout.EndScrollView();
	}
}
