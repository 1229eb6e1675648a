// Stand-in for the Unity player: loads the game (Game.dll), runs its start (the methods marked
// [RuntimeInitializeOnLoadMethod]), runs the frames in real time, prints Debug output, and reads
// a person's commands from standard input, one a line:
//   show                 the top view, the header, the dashboard and any open alert: each active
//                        object with its text, input, toggle and button state, a list's rows by name
//   tap NAME             a pointer click on that object: a Button clicks, a Toggle flips
//                        (NAME#2: the second object so named, in show's order)
//   call TYPE.METHOD ... a public method of the active component of that type (a scene button);
//   call NAME TYPE.METHOD ...  the one on that object or under it, e.g. a row's button:
//                        call ShopTableViewCell_8/buyButton BuyButtonController.BuyProduct
//   type NAME TEXT       an InputField's text, then its onEndEdit; else the on-screen keyboard's
//   swipe ID ID ...      a finger down on the first tile (0-15, row by row), over each, up on the last
//   back                 the Escape key
//   ring                 a phone call comes in and ends (the game loses focus and gets it back)
//   wait SECONDS         frames run on without commands
//   quit                 ends the player (so does the end of the input)
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
	static readonly BlockingCollection<string> s_commands = new BlockingCollection<string>();
	static readonly Queue<Action> s_frames = new Queue<Action>();
	static float s_waitUntil;
	static Assembly s_game;

	static int Main()
	{
		Console.OutputEncoding = Encoding.UTF8;
		s_game = Assembly.Load("Game");
		foreach (Type type in s_game.GetTypes())
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
					method.Invoke(null, null);

		var reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) s_commands.Add(line);
			s_commands.Add("quit");
		}) { IsBackground = true };
		reader.Start();

		EngineLoop.RunRealTime(BetweenFrames);
		return 0;
	}

	// Runs after each frame: the next step of a swipe, else the next command once a wait is over.
	static bool BetweenFrames()
	{
		if (s_frames.Count > 0) { s_frames.Dequeue()(); return true; }
		if (Time.unscaledTime < s_waitUntil) return true;
		string line;
		if (!s_commands.TryTake(out line)) return true;
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return true;
		Console.WriteLine("> " + line);
		try { return Execute(line); }
		catch (Exception e) { Console.WriteLine("! " + (e.InnerException ?? e).GetType().Name + ": " + (e.InnerException ?? e).Message); }
		return true;
	}

	static bool Execute(string line)
	{
		string[] words = line.Split(' ', 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "show": Show(); break;
			case "tap": Tap(Find(rest)); break;
			case "call": Call(rest); break;
			case "type": Type(rest); break;
			case "swipe": Swipe(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray()); break;
			case "back": Input.PressKey(KeyCode.Escape); break;
			case "ring": AndroidJavaObject.IncomingCall(); break;
			case "wait": s_waitUntil = Time.unscaledTime + float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture); break;
			case "quit": Application.Quit(); return false;
			default: Console.WriteLine("! unknown command: " + words[0]); break;
		}
		return true;
	}

	#region Screen

	// The objects a person sees: the open alert first, then the top view, the header and the dashboard.
	static IEnumerable<GameObject> Screens()
	{
		var alerts = Fenlera.AlertViewManagerNew.Instance;
		if (alerts != null && alerts.IsShowingAlert)
			foreach (Transform child in alerts.transform)
				if (child.gameObject.activeInHierarchy) yield return child.gameObject;
		var navigation = Fenlera.NavigationManager.Instance;
		if (navigation != null && navigation.CurrentView != null) yield return navigation.CurrentView.gameObject;
		HeaderController header = UnityEngine.Object.FindObjectOfType<HeaderController>();
		if (header != null) yield return header.gameObject;
		// The dashboard under the view: the round's widgets.
		DashboardController dashboard = UnityEngine.Object.FindObjectOfType<DashboardController>();
		if (dashboard != null) yield return dashboard.gameObject;
	}

	static void Show()
	{
		foreach (GameObject screen in Screens())
		{
			Console.WriteLine("[" + screen.name + "]");
			// The methods that the scene's buttons call: `call TYPE.METHOD`.
			foreach (MonoBehaviour script in screen.GetComponents<MonoBehaviour>().Where(s => s.GetType().Assembly == s_game))
			{
				var actions = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
					.Where(m => !m.IsSpecialName && m.ReturnType == typeof(void) && m.GetParameters().All(p => p.ParameterType.IsPrimitive || p.ParameterType == typeof(string)))
					.Select(m => m.Name).Distinct().ToList();
				if (actions.Count > 0) Console.WriteLine("  " + script.GetType().Name + ": " + string.Join(", ", actions));
			}
			Print(screen.transform, 1);
		}
	}

	static void Print(Transform t, int depth)
	{
		foreach (Transform child in t)
		{
			if (!child.gameObject.activeSelf) continue;
			string state = State(child.gameObject);
			// A list's row by its name, for `call NAME TYPE.METHOD`.
			if (state == null && child.GetComponent<Tacticsoft.TableViewCell>() != null) state = "row";
			if (state != null) Console.WriteLine(new string(' ', depth * 2) + child.name + ": " + state);
			Print(child, state != null ? depth + 1 : depth);
		}
	}

	static string State(GameObject go)
	{
		var parts = new List<string>();
		InputField input = go.GetComponent<InputField>();
		if (input != null) parts.Add("input \"" + input.text + "\"");
		Toggle toggle = go.GetComponent<Toggle>();
		if (toggle != null) parts.Add("toggle " + (toggle.isOn ? "[x]" : "[ ]"));
		Button button = go.GetComponent<Button>();
		if (button != null) parts.Add(button.interactable ? "button" : "button (disabled)");
		Text text = go.GetComponent<Text>();
		if (text != null && input == null && !string.IsNullOrEmpty(text.text)) parts.Add("\"" + text.text + "\"");
		return parts.Count > 0 ? string.Join(", ", parts) : null;
	}

	// An active object by name ("Parent/Child" for a path's end, "NAME#2" for the second so named
	// in show's order), on the screens first.
	static GameObject Find(string name)
	{
		int nth;
		int hash = name.LastIndexOf('#');
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
		else nth = 1;
		var candidates = Screens().SelectMany(s => s.GetComponentsInChildren<Transform>()).ToList();
		candidates.AddRange(UnityEngine.Object.FindObjectsOfType<Transform>());
		Transform found = candidates.Distinct().Where(t => t.gameObject.activeInHierarchy && PathEndsWith(t, name)).Skip(nth - 1).FirstOrDefault();
		if (found == null) throw new ArgumentException("no active object named " + name + (nth > 1 ? " #" + nth : ""));
		return found.gameObject;
	}

	static bool PathEndsWith(Transform t, string path)
	{
		string[] names = path.Split('/');
		for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
			if (t == null || t.name != names[i]) return false;
		return true;
	}

	#endregion

	#region Commands

	// A pointer click, as a finger's tap: a Button clicks and a Toggle flips unless it is not interactable.
	static void Tap(GameObject go)
	{
		var data = new PointerEventData(EventSystem.current);
		foreach (IPointerClickHandler handler in go.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(data);
	}

	static void Type(string rest)
	{
		string[] words = rest.Split(' ', 2);
		string text = words.Length > 1 ? words[1] : "";
		InputField field = Find(words[0]).GetComponent<InputField>();
		if (field == null)
		{
			// A label fed by the on-screen keyboard.
			TouchScreenKeyboard.Submit(text);
			return;
		}
		Tap(field.gameObject);
		field.text = text;
		field.onEndEdit.Invoke(field.text);
	}

	static void Call(string rest)
	{
		string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// An object named first (a name has no dot): the component is looked for on it and under it.
		GameObject named = words.Length > 1 && !words[0].Contains('.') ? Find(words[0]) : null;
		if (named != null) words = words.Skip(1).ToArray();
		int dot = words[0].LastIndexOf('.');
		Type type = s_game.GetTypes().First(t => t.Name == words[0].Substring(0, dot) || t.FullName == words[0].Substring(0, dot));
		string[] args = words.Skip(1).ToArray();
		MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
			.First(m => m.Name == words[0].Substring(dot + 1) && m.GetParameters().Length == args.Length);
		object target = null;
		if (!method.IsStatic)
		{
			var active = (named != null ? new[] { named } : Screens()).SelectMany(s => s.GetComponentsInChildren(type)).ToList();
			if (named == null) active.AddRange(UnityEngine.Object.FindObjectsOfType(type).Cast<Component>());
			target = active.FirstOrDefault(c => ((Component)c).gameObject.activeInHierarchy);
			if (target == null) throw new ArgumentException("no active " + type.Name);
		}
		object[] values = method.GetParameters().Select((p, i) => p.ParameterType.IsEnum
			? Enum.Parse(p.ParameterType, args[i])
			: Convert.ChangeType(args[i], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
		object result = method.Invoke(target, values);
		if (result is System.Collections.IEnumerator routine && target is MonoBehaviour behaviour) behaviour.StartCoroutine(routine);
	}

	// A finger down on the first tile, over each, up on the last: one frame a step, through Input.
	static void Swipe(int[] ids)
	{
		TileController[] tiles = UnityEngine.Object.FindObjectsOfType<TileController>()
			.OrderByDescending(t => t.transform.position.y).ThenBy(t => t.transform.position.x).ToArray();
		Vector3[] points = ids.Select(id => tiles[id].transform.position).ToArray();
		Input.SetMouse(points[0], true);
		foreach (Vector3 point in points.Skip(1)) s_frames.Enqueue(() => Input.SetMouse(point, true));
		s_frames.Enqueue(() => Input.SetMouse(points[points.Length - 1], false));
	}

	#endregion
}
