// The start: plays the Unity player's part. Loads the first scene, runs frames and feeds typed commands to the stand-in engine.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	const float Frame = 1f / 60f;

	static void Main(string[] args)
	{
		string data = Environment.GetEnvironmentVariable("CALVENOR_DATA");
		if (!string.IsNullOrEmpty(data))
			Application.persistentDataPath = data;
		CalveNor.Scenes.Builders.RegisterAll();
		SceneManager.LoadScene("Loader");
		RunUntilIdle();
		string line;
		while (!Application.isQuitting && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			switch (words[0])
			{
				case "wait":
					PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture), Frame);
					break;
				case "show":
					Console.Write(Show(words.Length > 1 ? words[1] : null));
					break;
				case "quit":
					return;
				default:
					Console.WriteLine("unknown command: " + words[0]);
					continue;
			}
			RunUntilIdle();
		}
	}

	/// <summary>Runs frames until animations and waits settle (at most a few seconds of game time).</summary>
	static void RunUntilIdle()
	{
		PlayerLoop.Run(2f, Frame);
	}

	static string Show(string path)
	{
		StringBuilder sb = new StringBuilder();
		if (path == null)
		{
			for (int i = 0; i < SceneManager.sceneCount; i++)
				foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects())
					Show(root.transform, 0, sb);
			return sb.ToString();
		}
		GameObject go = HostPath.Find(path);
		if (go == null)
			return "not found: " + path + "\n";
		Show(go.transform, 0, sb);
		return sb.ToString();
	}

	static void Show(Transform t, int depth, StringBuilder sb)
	{
		sb.Append(' ', depth * 2).Append(t.name);
		if (!t.gameObject.activeSelf)
			sb.Append(" [inactive]");
		Vector3 p = t.localPosition;
		if (p != Vector3.zero)
			sb.Append(string.Format(CultureInfo.InvariantCulture, " @({0:0.##},{1:0.##})", p.x, p.y));
		sb.Append('\n');
		foreach (Transform child in t)
			Show(child, depth + 1, sb);
	}
}

static class HostPath
{
	/// <summary>Finds an object by its path from a scene root, inactive ones included.</summary>
	public static GameObject Find(string path)
	{
		string[] parts = path.Split('/', 2);
		for (int i = 0; i < SceneManager.sceneCount; i++)
			foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects().Where(r => r.name == parts[0]))
			{
				Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
				if (t != null)
					return t.gameObject;
			}
		return null;
	}
}
