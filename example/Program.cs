// Plays the Unity host's part: the player's input devices (mouse, keyboard, touch screen) on an
// 800x480 screen, driven by typed commands, and what the screen shows, printed after each command.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Example
{
	public static void Main(string[] args)
	{
		Start(Array.IndexOf(args, "--android") >= 0);
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null)
			Command(line);
	}

	// Plays the commands from Splash and returns everything printed meanwhile.
	public static string Run(bool android, params string[] commands)
	{
		TextWriter old = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Start(android);
			foreach (string c in commands)
				if (!Host.quit) Command(c);
		}
		finally { Console.SetOut(old); }
		return output.ToString();
	}

	static void Start(bool android)
	{
		Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;
		Host.quit = false;
		Host.touches = new Touch[0];
		Time.timeScale = 1;
		Scenes.Register();
		Host.Begin("Splash");
	}

	public static void Command(string line)
	{
		string[] a = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return;
		Console.WriteLine("> " + line.Trim());
		try
		{
			switch (a[0])
			{
				case "wait": Frames(float.Parse(a[1])); break;
				case "field": Host.TypeIntoField(int.Parse(a[1]), a.Length > 2 ? a[2] : ""); Host.Frame(); break;
				case "key": Press(Key(a[1]), 0); break;
				case "hold": Press(Key(a[1]), float.Parse(a[2])); break;
				case "click": Click(Where(a[1])); break;
				case "touch": Touch(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)); break;
				default: throw new Exception("unknown command " + a[0]);
			}
		}
		catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		Show();
	}

	static void Frames(float seconds)
	{
		for (int i = Mathf.RoundToInt(seconds / Host.step); i > 0 && !Host.quit; i--)
			Host.Frame();
	}

	static KeyCode Key(string name)
	{
		KeyCode k;
		if (!Enum.TryParse(name, out k)) throw new Exception("unknown key " + name);
		return k;
	}

	// Down for one frame (or held for the given time), up the next.
	static void Press(KeyCode k, float seconds)
	{
		Host.KeyDown(k);
		Host.Frame();
		Frames(seconds);
		Host.KeyUp(k);
		Host.Frame();
	}

	static void Click(Vector3 p)
	{
		Host.MouseDown(p);
		Host.Frame();
		Host.MouseUp(p);
		Host.Frame();
		Frames(1);
	}

	// touch NAME SECONDS [DX DY]: one finger held there, Began, Moved..., Ended.
	static void Touch(string[] a)
	{
		Vector3 p = Where(a[1]);
		if (a.Length > 4) p += new Vector3(float.Parse(a[3]), float.Parse(a[4]), 0);
		int n = Math.Max(2, Mathf.RoundToInt(float.Parse(a[2]) / Host.step));
		for (int i = 0; i < n && !Host.quit; i++)
		{
			Touch t = new Touch();
			t.position = p;
			t.phase = i == 0 ? TouchPhase.Began : i == n - 1 ? TouchPhase.Ended : TouchPhase.Moved;
			Host.touches = new Touch[] { t };
			Host.Frame();
		}
		Host.touches = new Touch[0];
		Host.Frame();
	}

	// The screen point of the active object NAME (or its clone): a GUITexture's rect centre, else
	// the centre of its collider (or renderer) projected through the main camera. Among namesakes
	// the one a ray from that point really hits wins.
	static Vector3 Where(string name)
	{
		Camera cam = Camera.main;
		Vector3 best = Vector3.zero;
		int score = -1;
		foreach (GameObject go in Host.Objects())
		{
			if (go.name != name && go.name != name + "(Clone)") continue;
			Vector3 p;
			int s;
			Collider col = go.GetComponent<Collider>();
			Renderer r = go.GetComponent<Renderer>();
			GUITexture g = go.GetComponent<GUITexture>();
			RaycastHit hit;
			if (g != null)
			{
				Rect rect = g.GetScreenRect();
				p = new Vector3(rect.center.x, rect.center.y, 0);
				s = 2;
			}
			else if (cam != null && (col != null || r != null))
			{
				p = cam.WorldToScreenPoint(col != null ? col.bounds.center : r.bounds.center);
				s = p.z <= 0 ? 0 : col != null && Physics.Raycast(cam.ScreenPointToRay(p), out hit, 1000) && hit.collider == col ? 3 : 1;
			}
			else continue;
			if (s > score) { score = s; best = new Vector3(p.x, p.y, 0); }
		}
		if (score < 0) throw new Exception("no active object " + name);
		return best;
	}

	// The loaded scene, every active TextMesh and GUIText, and the GUI fields drawn last frame.
	static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName);
		foreach (GameObject go in Host.Objects())
		{
			TextMesh t = go.GetComponent<TextMesh>();
			GUIText g = go.GetComponent<GUIText>();
			if (t != null) Console.WriteLine("  " + go.name + ": " + t.text.Replace("\n", "\\n"));
			if (g != null) Console.WriteLine("  " + go.name + ": " + g.text.Replace("\n", "\\n"));
		}
		List<Field> fields = Host.fields;
		for (int i = 0; fields != null && i < fields.Count; i++)
			Console.WriteLine("  field " + i + ": " + (fields[i].password ? new string('*', fields[i].text.Length) : fields[i].text));
	}
}
