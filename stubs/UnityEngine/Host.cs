// Not Unity's API: the small part that the program hosting the scene uses with this engine stand-in
// (build a scene, register assets, step the loop, feed input). Unity's own player does this part.
using System;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		// Clears the scene, runs the build, then wakes what it built (Awake, OnEnable), as a scene load does.
		public static void Load(Action build)
		{
			Scene.Clear();
			Scene.building = true;
			try { build(); }
			finally { Scene.building = false; }
			Scene.WakeAll(Scene.objects);
		}

		// Registers an asset for Resources.Load; a game object becomes a prefab and leaves the scene.
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject go)
				foreach (Transform t in go.transform.Subtree().ToList()) { t.gameObject.asset = true; Scene.objects.Remove(t.gameObject); }
			Resources.assets[path] = asset;
		}

		// Finds a scene object by name or path, inactive ones too.
		public static GameObject Find(string name) => GameObject.Find(name, false);

		public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Scene.Step(); }

		public static void PressKey(KeyCode key) => Input.keysDown.Add(key);

		public static void Click(Vector3 screenPoint) { Input.mouse = screenPoint; Input.mouseDown = true; }

		// One finger: down, moved, or lifted; a finger going down also clicks, as on a phone.
		public static void Touch(Vector2 position)
		{
			if (Input.touchList.Length == 0)
			{
				Input.touchList = new[] { new Touch { position = position, phase = TouchPhase.Began } };
				Input.mouseDown = true;
				return;
			}
			Touch t = Input.touchList[0];
			t.deltaPosition = position - t.position;
			t.position = position;
			t.phase = TouchPhase.Moved;
			Input.touchList[0] = t;
		}

		public static void Untouch()
		{
			if (Input.touchList.Length == 0) return;
			Input.mouse = Input.touchList[0].position;
			Input.touchList[0].phase = TouchPhase.Ended;
		}
	}
}
