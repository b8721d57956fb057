/*
 * Captures log messages into a bounded list and draws them in an IMGUI window. Mode cycles
 * Disable, Minimized, FullScreen, then back to Disable, via F1 or the "-" button. When the window
 * goes fullscreen, its minimized position is saved; it is restored on the next switch to
 * Minimized.
 */
using UnityEngine;
using System.Collections.Generic;

public class Console : MonoBehaviour 
{

	public enum Mode
	{
		Disable = 0,
		Minimized = 1,
		FullScreen = 2,
		/// <summary>
		/// Not a display mode; ChangeMode wraps to Disable when an increment reaches it.
		/// </summary>
		ModeCounter = 3 
	}
    public Mode mode = Mode.Disable;

	private struct ConsoleMessage
	{
		public readonly string message;
		public readonly string stackTrace;
		public readonly LogType type;

		public ConsoleMessage(string message, string stackTrace, LogType type)
		{
			this.message = message;
			this.stackTrace = stackTrace;
			this.type = type;
		}
	}

	public Rect StartFrame = new Rect(0,0,0,0);

	public int MaxEntries = 25;

	private List<ConsoleMessage> entries = new List<ConsoleMessage>();
	private Vector2 scrollPos;
	private Vector2 savedPosition = new Vector2(0f,0f);
	private GUIContent clearLabel = new GUIContent("Clear", "Clear the contents of the console.");

	public Vector2 MinimizedSize = new Vector2(400f, 300f);

	void Awake() 
	{
		// RegisterLogCallback holds a single handler, so registering in both Awake and OnEnable
		// does not duplicate it, and passing null in OnDisable removes it.
		Application.RegisterLogCallback(HandleLog);
	}

	void OnEnable() 
	{
		Application.RegisterLogCallback(HandleLog);
	}

	void OnDisable() 
	{
		Application.RegisterLogCallback(null);
	}

	void Update()
	{
		// F1 toggles the console
		if (Input.GetKeyUp(KeyCode.F1))
		{
			ChangeMode ();
		}
	}

	void OnGUI()
	{
		if (mode == Mode.Disable)
		{	
			// With the console disabled, only the small toggle button is drawn.
			DrawChangeStateButton ();
			return;			
		}
		else if (mode == Mode.Minimized)
		{
			StartFrame.width = MinimizedSize.x;
			StartFrame.height = MinimizedSize.y;
		}
		else
		{
			StartFrame.x = 0f;
			StartFrame.y = 0f;
			StartFrame.width = Screen.width;
			StartFrame.height = Screen.height;
		}

		// GUILayout.Window returns the rect after dragging; assigning it back keeps the window
		// where the user dropped it.
		StartFrame = GUILayout.Window (123456, StartFrame, DrawConsole, "------GAME-CONSOLE------");
	}

	void DrawChangeStateButton()
	{
		if (GUILayout.Button ("-", GUILayout.Width (20)))
		{
			ChangeMode ();
		}
	}

	void DrawConsole(int windowID)
	{
		DrawChangeStateButton ();

		scrollPos = GUILayout.BeginScrollView(scrollPos);
		for (int i = 0; i < entries.Count; i++)
		{
			var entry = entries[i];
		
			// Colours entries by log type; the colour is reset to white after the loop so the rest
			// of the GUI is not tinted.
			switch (entry.type)
			{
			case LogType.Error: GUI.contentColor = Color.red; break;
			case LogType.Exception: GUI.contentColor = Color.magenta; break;
			case LogType.Warning: GUI.contentColor = Color.yellow; break;
			case LogType.Assert: GUI.contentColor = Color.grey; break;
			case LogType.Log: GUI.contentColor = Color.white; break;
			}

			// Plain logs show just the message; other types add a type header and the stack trace.
			if (entry.type == LogType.Log) 
			{
				GUILayout.Label(entry.message);
			}
			else
			{
				GUILayout.Label("-----------------" + "\nTYPE:" + entry.type + "\n-----------------\n" + entry.message + "\n\n" + entry.stackTrace);
			}
		}
		GUI.contentColor = Color.white;

		GUILayout.EndScrollView();

		GUILayout.BeginHorizontal();
		if (GUILayout.Button(clearLabel,GUILayout.Height(60)))
		{
			entries.Clear();
		}
		GUILayout.EndHorizontal();

		GUI.DragWindow ();
	}

	/// <summary>
	/// Removes one oldest entry per add once the count exceeds MaxEntries; with 25, the 26th
	/// message drops the first.
	/// </summary>
	public void HandleLog(string message, string stackTrace, LogType type)
	{
		var entry = new ConsoleMessage(message, stackTrace, type);
		entries.Add(entry);

		if (entries.Count > MaxEntries)
		{
			entries.RemoveAt(0);
		}
	}

	public void ChangeMode()
	{
		mode = mode + 1;

		if (mode == Mode.Minimized)
		{
			StartFrame.x = savedPosition.x;
			StartFrame.y = savedPosition.y;
		}
		else if (mode == Mode.FullScreen)
		{
			savedPosition.x = StartFrame.x;		
			savedPosition.y = StartFrame.y;		
		}

		if (mode == Mode.ModeCounter)
		{
			mode = Mode.Disable;
		}
	}
}
