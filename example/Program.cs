// The start: hosts the level scene on the engine stand-in, runs the player loop at fixed steps and feeds it the
// commands a player types, one a line (README lists them). It prints the scene's log, scene loads, URLs and quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Player
{
	/// <summary>
	/// Set by Step when the scene asks to quit or asks for a scene that is not rebuilt here. It
	/// stops both wait loops and Main's loop.
	/// </summary>
	public bool Ended;

	public Player(string prefsFile)
	{
		// The prefs file is set before Level.Load, so any prefs the scene's scripts read during
		// the build come from this file.
		PlayerPrefs.File = prefsFile;
		Level.Load();
	}

	/// <summary>
	/// Looked up on every use, so after a reload it finds the new UI Root.
	/// </summary>
	static GameObject UI => GameObject.Find("UI Root");
	static HUD_CameraScript Hud => UI.GetComponent<HUD_CameraScript>();

	// NGUI's event wiring in the scene: the controls whose click or press calls a script's handler.
	static readonly Dictionary<string, Action> Clicks = new Dictionary<string, Action>
	{
		["PauseButton"] = () => Hud.OnClickPause(),
		["ShopButton"] = () => Hud.OnClickShop(),
		["GearBox"] = () => Hud.OnClickGear(),
		["CamTop"] = () => Hud.OnClickCarCam(),
		["LightButton"] = () => Hud.OnClickLightSwitch(),
		["MoreGames_btn"] = () => Hud.OnClickMoreGames(),
		["EE_Vehicle"] = () => Hud.EE_Vehicle(),
		["SkipTutorial_Btn"] = () => UI.GetComponent<TutorialScript>().SkipTutorial(),
	};

	/// <summary>
	/// Each handler gets true on press and false on release.
	/// </summary>
	static readonly Dictionary<string, Action<bool>> Presses = new Dictionary<string, Action<bool>>
	{
		["GasButton"] = down => { if (down) Hud.OnGasPress(); else Hud.OnGasRelease(); },
		["BrakeButton"] = down => { if (down) Hud.OnBrakePress(); else Hud.OnBrakeRelease(); },
		["SteeringWheel"] = down => { if (down) Hud.OnPressSteeringWheel(); else Hud.OnReleaseSteeringWheel(); },
		["LiftUp"] = down => { if (down) Hud.OnLiftUpPress(); else Hud.OnLiftUpRelease(); },
		["LiftDown"] = down => { if (down) Hud.OnLiftDownPress(); else Hud.OnLiftDownRelease(); },
	};

	/// <summary>
	/// The invariant culture makes "0.5" parse the same whatever the machine's locale is.
	/// </summary>
	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	public void Run(string line)
	{
		// Splits only at the first space: w[0] is the command and the rest stays whole as arg,
		// which is empty when the line has no second word.
		string[] w = line.Trim().Split(new[] { ' ' }, 2);
		string arg = w.Length > 1 ? w[1].Trim() : "";
		switch (w[0])
		{
			// Steps round(seconds / deltaTime) frames and stops early once Ended is set. For
			// example, "wait 1" at 0.02 s frames runs 50 steps.
			case "wait": for (int i = (int)Math.Round(F(arg) / Time.deltaTime); i > 0 && !Ended; i--) Step(); break;
			case "tap": Tap(arg); break;
			case "hold": Hold(arg, true); break;
			case "let": Hold(arg, false); break;
			case "touch": string[] xy = arg.Split(' '); Host.Touch(new Vector2(F(xy[0]), F(xy[1]))); Step(); break;
			case "untouch": Host.Untouch(); Step(); break;
			case "key": Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Step(); break;
			case "show": Show(arg); break;
			case "pref": Console.WriteLine(PlayerPrefs.HasKey(arg) ? arg + " = " + PlayerPrefs.GetString(arg) : arg + " is not set"); break;
			case "call": Call(arg); break;
			case "level": PlayerPrefs.SetInt("current_lvl", int.Parse(arg)); Level.Load(); break;
			// Blank lines are ignored, and so are lines whose first word is "#", so "# note" works
			// as a comment.
			case "": case "#": break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	}

	// One frame, then what the scene asked of its host.
	void Step()
	{
		Host.Step();
		// Each request flag is cleared as soon as it is read, so it is reported only once.
		if (Application.openedURL != null) { Console.WriteLine("[host] open URL " + Application.openedURL); Application.openedURL = null; }
		if (Application.quitRequested) { Console.WriteLine("[host] quit"); Application.quitRequested = false; Ended = true; }
		if (Application.requestedLevel != null)
		{
			string scene = Application.requestedLevel;
			Application.requestedLevel = null;
			Console.WriteLine("[host] scene " + scene + " requested");
			// && binds tighter than ||, so the level reloads when scene 4 follows this level as
			// PreviousScene, or when this level is requested directly.
			if (scene == "4" && PlayerPrefs.GetString("PreviousScene") == Level.Name || scene == Level.Name)
			{
				Console.WriteLine("[host] loading " + Level.Name + " anew");
				Level.Load();
			}
			else
			{
				Console.WriteLine("[host] scene " + scene + " is a menu scene that is not in this code: the example ends");
				Ended = true;
			}
		}
	}

	/// <summary>
	/// Falls back to Host.Find when GameObject.Find returns null.
	/// </summary>
	static GameObject Named(string name) => GameObject.Find(name) ?? Host.Find(name);

	static Vector3 ScreenPoint(GameObject go) => GameObject.Find("UICamera").GetComponent<Camera>().WorldToScreenPoint(go.GetComponent<Collider>().bounds.center);

	// Whether a click at the control's place reaches it, as NGUI's raycast decides.
	static bool Reaches(GameObject go, Vector3 point)
	{
		RaycastHit hit;
		// True only when the first collider the ray hits is this control's own, so a control
		// covered by another collider cannot be reached.
		return Physics.Raycast(GameObject.Find("UICamera").GetComponent<Camera>().ScreenPointToRay(point), out hit) && hit.transform == go.transform;
	}

	void Tap(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null || go.GetComponent<Collider>() == null) { Console.WriteLine(name + " is not on screen"); return; }
		Vector3 p = ScreenPoint(go);
		Host.Click(p);
		// The host always receives the click. The script handler runs only if the ray reaches the
		// control and the control is in Clicks.
		if (Reaches(go, p) && Clicks.ContainsKey(name)) Handle(Clicks[name]);
		Step();
	}

	void Hold(string name, bool down)
	{
		GameObject go = GameObject.Find(name);
		if (go == null || !Presses.ContainsKey(name)) { Console.WriteLine(name + " is not a control on screen"); return; }
		Vector3 p = ScreenPoint(go);
		// Only presses are tested for reach, so "let" always releases.
		if (down && !Reaches(go, p)) { Console.WriteLine(name + " does not take a press now"); return; }
		if (name == "SteeringWheel")
		{
			// The finger goes down on the wheel's top; `touch X Y` turns it, `let` lifts the finger.
			if (down) Host.Touch(new Vector2(p.x, p.y + 90)); else Host.Untouch();
		}
		Handle(() => Presses[name](down));
		Step();
	}

	// An exception in a handler is logged and the game goes on, as in Unity.
	static void Handle(Action handler)
	{
		try { handler(); }
		catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
	}

	/// <summary>
	/// Takes the form "Object.Method a b". It picks the first component that has a public method
	/// with that name and with one parameter per remaining word; m keeps that component's method
	/// because FirstOrDefault stops at the match.
	/// </summary>
	void Call(string arg)
	{
		int dot = arg.IndexOf('.');
		string[] rest = arg.Substring(dot + 1).Split(' ');
		// With no dot, or with a dot first, dot is not above 0, so no object is looked up and
		// "nothing to call" is printed.
		GameObject go = dot > 0 ? Named(arg.Substring(0, dot)) : null;
		MethodInfo m = null;
		Component target = go == null ? null : go.GetComponents<Component>().FirstOrDefault(c => (m = c.GetType().GetMethod(rest[0])) != null && m.GetParameters().Length == rest.Length - 1);
		if (target == null) { Console.WriteLine("nothing to call: " + arg); return; }
		// Converts each word to its parameter's type using the invariant culture, for example
		// "2.5" to a float.
		object[] args = m.GetParameters().Select((p, i) => Convert.ChangeType(rest[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		Handle(() => m.Invoke(target, args));
		Step();
	}

	// A material with its main texture and the customization's decal, where it has them.
	static string Textured(Material m)
	{
		if (m == null) return "none";
		Texture decal = m.GetTexture("_DecalMap");
		// Missing maps are dropped. With neither map, the result is the material's name alone;
		// otherwise it looks like "Body_1(tex decal Decal_03)".
		string maps = string.Join(" ", new[] { m.mainTexture?.name, decal == null ? null : "decal " + decal.name }.Where(t => t != null));
		return m.name + (maps == "" ? "" : "(" + maps + ")");
	}

	static void Show(string name)
	{
		GameObject go = Named(name);
		if (go == null) { Console.WriteLine(name + " is not in the scene"); return; }
		var parts = new List<string> { go.name + (go.activeInHierarchy ? ": shown" : ": hidden"), "pos " + go.transform.position, "rot " + go.transform.eulerAngles };
		if (go.transform.parent != null) parts.Add("local " + go.transform.localPosition);
		// The chain is else-if, so each component adds at most one part. UILabel, UISprite and
		// UITexture are matched before the general Behaviour case, and other UIWidgets are left
		// out of that case.
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is UILabel l) parts.Add("label \"" + l.text + "\"");
			else if (c is UISprite s) parts.Add("sprite " + s.spriteName + (s.enabled ? "" : " (off)") + " height " + s.height);
			else if (c is UITexture t) parts.Add("texture " + (t.mainTexture != null ? t.mainTexture.name : "none") + " alpha " + t.color.a);
			else if (c is Renderer r) parts.Add((r.enabled ? "materials " : "hidden materials ") + string.Join(",", r.materials.Select(Textured)));
			else if (c is AudioSource au) parts.Add("sound " + (au.clip != null ? au.clip.name : "none") + (au.isPlaying ? " (playing)" : ""));
			else if (c is TextMesh tm) parts.Add("text \"" + tm.text + "\"");
			else if (c is Animation a) parts.Add("animation " + string.Join(",", a.Cast<AnimationState>().Select(x => x.name + (x.enabled ? "(playing)" : "") + " x" + x.speed)));
			else if (c is Camera cam) parts.Add("fov " + cam.fieldOfView);
			else if (c is Rigidbody rb) parts.Add("velocity " + rb.velocity + " " + rb.constraints);
			else if (c is Collider col) parts.Add(col.GetType().Name + (col.enabled ? "" : " (off)"));
			else if (c is Behaviour b && !(c is UIWidget)) parts.Add(b.GetType().Name + (b.enabled ? "" : " (off)"));
			else if (c is HingeJoint j) parts.Add("HingeJoint to " + (j.connectedBody != null ? j.connectedBody.name : "none"));
		}
		Console.WriteLine(string.Join("; ", parts));
	}

	static void Main(string[] args)
	{
		// Uses the first argument as the prefs file, or playerprefs.txt when there is none.
		Player player = new Player(args.Length > 0 ? args[0] : "playerprefs.txt");
		string line;
		while (!player.Ended && (line = Console.ReadLine()) != null)
		{
			// Echoes the command when input comes from a file or pipe, so the output reads as a
			// transcript.
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			player.Run(line);
		}
	}
}
