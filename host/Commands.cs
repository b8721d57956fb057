// The typed commands of the start (see README): each runs on the stand-in and answers with what it shows or what changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using com.CYNORIX.GameManagerFramework;
using ElmeNex.BubbleShooter;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class Commands
{
	public const string Help = "commands: look | click <name or path> | click gui <text> | tap <x> <y> | drag <x1> <y1> <x2> <y2> | shoot <x> <y> | key <KeyCode> | type <name> <text> | wait <seconds> | quit";

	/// <summary>Runs one command line. Returns the text to show; null for quit.</summary>
	public static string Run(string line)
	{
		string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return "";
		if (a[0] == "quit") return null;
		if (a[0] == "look") return Look();
		string before = Look(), said;
		// The pop-up groups opened meanwhile, also those closed again before the command ends.
		var opened = new StringBuilder();
		Action<string> open = g => opened.Append("opened ").Append(g).Append('\n');
		PopUpsManager[] managers = UnityEngine.Object.FindObjectsOfType<PopUpsManager>();
		foreach (PopUpsManager m in managers) m.OnOpenedOk += open;
		try { said = Act(a, line.Trim().Substring(a[0].Length).Trim()); }
		catch (UsageException) { return "? " + Help + "\n"; }
		catch (Exception e)
		{
			// What a script throws from a command's input is logged and the game goes on, as in Unity.
			Engine.Exceptions.Add(e);
			Debug.LogException(e);
			said = "";
		}
		if (a[0] != "wait") Settle();
		foreach (PopUpsManager m in managers) if (m != null) m.OnOpenedOk -= open;
		return said + opened + Changes(before, Look());
	}

	// rest: the line after the command word.
	static string Act(string[] a, string rest)
	{
		switch (a[0])
		{
			case "click":
				Arg(a, 1);
				if (a[1] == "gui" && Engine.Gui.Contains("button " + rest.Substring(3).Trim()))
				{
					// A button that OnGUI drew ("gui button <text>" in look): pressed in the next frame's pass.
					Engine.PressGui(rest.Substring(3).Trim());
					Engine.Frame();
					return "clicked " + rest + "\n";
				}
				GameObject go = Find(rest, g => ExecuteEvents.GetEventHandler<IPointerClickHandler>(g) != null);
				if (go == null) return "no active " + rest + " to click\n";
				Selectable selectable = go.GetComponent<Selectable>();
				if (selectable != null && !selectable.IsInteractable()) return Path(go) + " is not interactable\n";
				GameObject took = UIInput.Click(go, ScreenPoint(go));
				return took == null ? Path(go) + " took no click\n" : "clicked " + Path(took) + "\n";
			case "tap":
				Vector2 p = Point(a, 1);
				Touch(p, p, 1);
				return "tapped " + p.x + "," + p.y + "\n";
			case "drag":
				Touch(Point(a, 1), Point(a, 3), 20);
				return "dragged\n";
			case "shoot":
				// Held 1.5 s: the shooter turns softly towards the point before the release.
				Touch(Point(a, 1), Point(a, 1), 90);
				for (int i = 0; i < 600 && BubbleShooter.exists && Busy(BubbleShooter.Instance); i++) Engine.Frame();
				return "shot\n";
			case "key":
				KeyCode key;
				if (!Enum.TryParse(Arg(a, 1), true, out key)) throw new UsageException();
				Engine.KeyDown(key);
				Engine.Frame();
				Engine.KeyUp(key);
				Engine.Frame();
				return "key " + key + "\n";
			case "type":
				GameObject fieldGo = Find(Arg(a, 1), g => g.GetComponent<InputField>() != null);
				if (fieldGo == null) return "no active input field " + a[1] + "\n";
				UIInput.Type(fieldGo.GetComponent<InputField>(), rest.Substring(a[1].Length).Trim());
				return "typed\n";
			case "wait":
				Engine.RunSeconds(Num(a, 1));
				return "waited\n";
		}
		throw new UsageException();
	}

	class UsageException : Exception { }

	static string Arg(string[] a, int i)
	{
		if (i >= a.Length) throw new UsageException();
		return a[i];
	}

	static float Num(string[] a, int i)
	{
		float f;
		if (!float.TryParse(Arg(a, i), NumberStyles.Float, CultureInfo.InvariantCulture, out f)) throw new UsageException();
		return f;
	}

	static Vector2 Point(string[] a, int i) { return new Vector2(Num(a, i), Num(a, i + 1)); }

	/// <summary>Runs frames until the scene, the loading and the pop-up managers have stayed the same for a second (at most 30 s).</summary>
	public static void Settle()
	{
		string last = null;
		for (int frames = 0, same = 0; frames < 1800 && same < 60; frames++)
		{
			Engine.Frame();
			string now = State();
			same = now == last && !now.Contains("busy") ? same + 1 : 0;
			last = now;
		}
	}

	static string State()
	{
		var sb = new StringBuilder(Application.loadedLevelName);
		if (SingletonGameManager.exists && SingletonGameManager.Instance.isLoading) sb.Append(" busy");
		// A won level's party (the shots left scored) goes on until it opens the result pop-up.
		if (BubbleShooter.exists && BubbleShooter.Instance.bubbleFinished && BubbleShooter.Instance.playing && PlayerPrefs.GetInt("WIN", 0) == 1) sb.Append(" busy");
		foreach (PopUpsManager m in UnityEngine.Object.FindObjectsOfType<PopUpsManager>())
			sb.Append(m.state == PopUpsManagerState.IDLE && m.intentions.Count == 0 ? " " : " busy").Append(m.currentGroupPopUps.Count);
		return sb.ToString();
	}

	// The shot flies, or its turns (matches, falling orphans, the game conditions' test) go on.
	static bool Busy(BubbleShooter main)
	{
		Turns turns = main.turnsProvider;
		return main.newShootersManager != null && main.newShootersManager.shootInProgress
			|| turns != null && (turns.focusDatas.Count > 0 || turns.focusDatasDepletedThisTurn || turns.triggerGameConditionsTest);
	}

	// A touch at screen pixels held for some frames, moving from p to q; on a tap the pointer handler of the world
	// object under it (3D or 2D collider seen by a camera) gets down/up/click as Unity's physics raycasters give it.
	static void Touch(Vector2 p, Vector2 q, int frames)
	{
		float distance = 0f;
		GameObject hit = p == q ? WorldHit(p, out distance) : null;
		Engine.SetTouch(p, true);
		if (hit != null) UIInput.Press(hit, p, distance);
		for (int i = 1; i <= frames; i++)
		{
			Engine.Frame();
			Engine.SetTouch(Vector2.Lerp(p, q, (float)i / frames), true);
		}
		Engine.SetTouch(q, false);
		if (hit != null) UIInput.Release();
		Engine.Frame();
	}

	static GameObject WorldHit(Vector2 p, out float distance)
	{
		distance = 0f;
		// The scene's main camera first: the gameplay camera kept over scene loads sees the map's far side.
		foreach (Camera cam in Camera.allCameras.OrderBy(c => c != Camera.main))
		{
			RaycastHit hit;
			if (Physics.Raycast(cam.ScreenPointToRay(p), out hit, 1000f, ~(1 << 2)) && Handles(hit.collider.gameObject))
			{
				distance = hit.distance;
				return hit.collider.gameObject;
			}
			Collider2D c = cam.orthographic ? Physics2D.OverlapPoint(cam.ScreenToWorldPoint(p)) : null;
			if (c != null && Handles(c.gameObject)) return c.gameObject;
		}
		return null;
	}

	static bool Handles(GameObject go)
	{
		return ExecuteEvents.GetEventHandler<IPointerClickHandler>(go) != null || ExecuteEvents.GetEventHandler<IPointerDownHandler>(go) != null;
	}

	// The active object named so (or whose path ends so) that the pointer can reach; the newest one when several.
	static GameObject Find(string name, Func<GameObject, bool> fits)
	{
		return Objects().Where(g => (g.name == name || Path(g) == name || Path(g).EndsWith("/" + name)) && fits(g))
			.OrderBy(g => UIInput.CanHit(g) ? 1 : 0).LastOrDefault();
	}

	static IEnumerable<GameObject> Objects()
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject);
	}

	static string Path(GameObject go)
	{
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}

	// Where the object is on the screen: a UI object's own position, a world object's through the camera.
	static Vector2 ScreenPoint(GameObject go)
	{
		if (go.GetComponent<RectTransform>() != null || Camera.main == null) return go.transform.position;
		return Camera.main.WorldToScreenPoint(go.transform.position);
	}

	/// <summary>The scene, the open pop-up groups, the active UI texts and buttons, what else takes clicks, what OnGUI drew, what plays, and the game.</summary>
	public static string Look()
	{
		var lines = new List<string> { "scene " + Application.loadedLevelName };
		foreach (PopUpsManager m in UnityEngine.Object.FindObjectsOfType<PopUpsManager>())
			lines.Add("pop-ups " + m.name + ": " + (m.currentGroupPopUps.Count == 0 ? "none" : string.Join(", ", m.currentGroupPopUps.Where(l => l != null).Select(l => l.name))) + " (" + m.state + ")");
		// The world map's pieces loaded now.
		string[] pieces = UnityEngine.Object.FindObjectsOfType<CylinderMapPiece>().Select(p => p.name).OrderBy(n => n).ToArray();
		if (pieces.Length > 0) lines.Add("map pieces " + string.Join(", ", pieces));
		foreach (GameObject go in Objects())
		{
			Text text = go.GetComponent<Text>();
			if (text != null && text.isActiveAndEnabled && text.GetComponentInParent<Button>() == null) lines.Add("text " + Path(go) + " \"" + text.text + "\"");
			InputField field = go.GetComponent<InputField>();
			if (field != null && field.isActiveAndEnabled) lines.Add("field " + Path(go) + " \"" + field.text + "\"");
			Button button = go.GetComponent<Button>();
			if (button != null && button.isActiveAndEnabled)
			{
				Text label = go.GetComponentInChildren<Text>();
				lines.Add("button " + Path(go) + (label != null ? " \"" + label.text + "\"" : "") + (button.IsInteractable() && UIInput.CanHit(go) ? "" : " (not interactable)"));
			}
			else if (go.GetComponent<RectTransform>() == null && go.GetComponents<MonoBehaviour>().Any(c => c is IPointerClickHandler && c.isActiveAndEnabled) && Camera.main != null)
			{
				Vector3 s = Camera.main.WorldToScreenPoint(go.transform.position);
				float distance;
				// Only what a tap there reaches (not a button behind the map's cylinder).
				if (s.z > 0 && s.x >= 0 && s.y >= 0 && s.x <= Screen.width && s.y <= Screen.height && WorldHit(s, out distance) == go) lines.Add("tap " + Path(go) + " at " + (int)s.x + " " + (int)s.y + MapButton(go));
			}
		}
		foreach (string drawn in Engine.Gui) lines.Add("gui " + drawn.Replace("\n", " / "));
		// What plays now (the stand-in's sources play nothing; short effects show in the log).
		foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>())
			if (a.isPlaying) lines.Add("audio " + Path(a.gameObject) + " " + a.clip.name + (a.mute ? " (muted)" : ""));
		LookGame(lines);
		return string.Join("\n", lines) + "\n";
	}

	// A map level button: locked or open, and the stars shown beside it.
	static string MapButton(GameObject go)
	{
		WorldButton b = go.GetComponent<WorldButton>();
		if (b == null) return "";
		Transform stars = go.transform.parent != null ? go.transform.parent.Find("Estrellas") : null;
		int shown = 0;
		for (int i = 0; stars != null && i < stars.childCount; i++) if (stars.GetChild(i).gameObject.activeInHierarchy) shown++;
		return (b.Blocked ? " locked" : " open") + " stars " + shown;
	}

	// In gameplay: each grid row by row (q,r=id:name per cell), the shooter's loaded bullets, score, shots left, time.
	static void LookGame(List<string> lines)
	{
		if (!BubbleShooter.exists) return;
		BubbleShooter bs = BubbleShooter.Instance;
		if (!bs.bubbleShooterGameStarted || bs.level == null || bs.level.hexGrids == null) return;
		for (int i = 0; i < bs.level.hexGrids.Count; i++)
		{
			HexGrid grid = bs.level.hexGrids[i];
			if (grid == null) continue;
			if (grid is HexGridRotator) lines.Add("grid " + i + " turned " + Mathf.RoundToInt(grid.transform.eulerAngles.z) + " degrees");
			foreach (var row in grid.bubbles.Where(b => b != null).GroupBy(b => b.hexCoordR).OrderBy(r => r.Key))
				lines.Add("grid " + i + " row " + row.Key + ": " + string.Join(" ", row.OrderBy(b => b.hexCoordQ).Select(b => b.hexCoordQ + "," + b.hexCoordR + "=" + Name(b.bData) + Rule(b))));
			// While the level editor edits: where the grid's cell 0,0 is on the screen, and the step to the next q and r.
			if (!bs.isEditing) continue;
			Func<int, int, Vector3> at = (q, r) => bs.camera.WorldToScreenPoint(grid.nhc.GetWorldPosition(new BSHexCoord(q, r)));
			Vector3 o = at(0, 0), dq = at(1, 0) - o, dr = at(0, 1) - o;
			lines.Add("grid " + i + " cell 0,0 at " + Mathf.RoundToInt(o.x) + " " + Mathf.RoundToInt(o.y) + ", q+1 moves " + Mathf.RoundToInt(dq.x) + " " + Mathf.RoundToInt(dq.y) + ", r+1 moves " + Mathf.RoundToInt(dr.x) + " " + Mathf.RoundToInt(dr.y));
		}
		NewShooter shooter = bs.newShootersManager != null ? bs.newShootersManager.currentShooter : null;
		if (shooter != null)
		{
			var bullets = new List<string>();
			if (shooter.selectedBubble != null) bullets.Add(Name(shooter.selectedBubble.bData));
			for (NewShooterReloadSlot slot = shooter.reloadSlot; slot != null && bullets.Count < 10; slot = slot.nextReloadSlot)
				if (slot.currentBullet != null && slot.currentBullet != shooter.selectedBubble) bullets.Add(Name(slot.currentBullet.bData));
			lines.Add("shooter " + string.Join(", ", bullets));
		}
		BShooterGameConditionsManager c = bs.gameConditionsManager;
		if (c != null) lines.Add("score " + c.score + " shots left " + c.shotsRemaining + " time " + bs.levelTime + (c.GetMaxTime() > 0 ? " of " + c.GetMaxTime() : ""));
		GameplayHud.Look(lines, bs.camera);
	}

	static string Name(BubbleData d) { return d == null ? "-" : d.id + ":" + d.descriptiveName; }

	// What a special bubble's rule keeps: the lives a hit takes, the colour a page pops to.
	static string Rule(Bubble b)
	{
		BubblePaged page = b as BubblePaged;
		if (page != null && page.parentBubble == null && page.MySelectedData != null) return "(pops to " + Name(page.MySelectedData) + ")";
		return b.getHitEvent != 0 && page == null ? "(lives " + b.life + ")" : "";
	}

	// Lines now shown that were not before (+) and lines gone (-).
	static string Changes(string before, string after)
	{
		var was = before.Split('\n').ToList();
		var now = after.Split('\n').ToList();
		var sb = new StringBuilder();
		foreach (string l in was.Where(l => l != "" && !now.Contains(l))) sb.Append("- ").Append(l).Append('\n');
		foreach (string l in now.Where(l => l != "" && !was.Contains(l))) sb.Append("+ ").Append(l).Append('\n');
		return sb.ToString();
	}
}
