/*
 * Shows the Unity log on screen: each message from the registered log callback is stored, and
 * OnGUI draws them in a scrollable panel over the top half of the screen, colored by severity,
 * with Hide and Clear buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnGUIConsole : MonoBehaviour
{
	private Vector2 scrollPosition;
	private bool hide;

	private List<MyLog> logs = new List<MyLog>();

	private void Awake()
	{
		Application.RegisterLogCallback(HandleLogCallback);
	}

	void HandleLogCallback (string condition, string stackTrace, LogType type)
	{
		logs.Add(new MyLog(condition, stackTrace, type));
	}

	private void OnGUI()
	{
		// Hide sits outside the scroll view, at x 62 next to Clear, so it can still be reached
		// while the panel is hidden.
		if (GUI.Button(new Rect(62, 0, 60, 30), "Hide")) hide =! hide;

		if (!hide)
		{
			// Content height is 32 pixels for the Clear button plus 95 per entry, which matches
			// the 90-pixel text areas placed at 32 + i·95.
			scrollPosition = GUI.BeginScrollView(new Rect(0,0,Screen.width, Screen.height / 2f), scrollPosition, new Rect(0,0,Screen.width, 32 + logs.Count * 95));
			
			if (GUI.Button(new Rect(0, 0, 60, 30), "Clear"))
			{
				logs.Clear();
			}

			for (int i = 0; i < logs.Count; i++)
			{
				MyLog log = logs[i];
				if (log.type == LogType.Error || log.type == LogType.Exception)
				{
					GUI.color = Color.red;
				}
				else if (log.type == LogType.Warning)
				{
					GUI.color = Color.yellow;
				}
				else
				{
					GUI.color = Color.white;
					
				}
				
				GUI.TextArea(new Rect(0, 32 + i * 95, Screen.width, 90), log.condition + " " + log.stackTrace + " ");
			}
			GUI.EndScrollView();
		}
	}

	class MyLog {
		public string condition;
		public string stackTrace;
		public LogType type;

		public MyLog(string _condition, string _stack, LogType _type) {
			condition = _condition;
			stackTrace = _stack;
			type = _type;
		}
	}
}
