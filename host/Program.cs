// The start: plays the Unity player's part. Loads the first scene, runs frames and feeds typed commands to the stand-in engine.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
	const float Frame = 1f / 60f;
	// Game time run after each command; `step <seconds>` changes it (a small step lets Simon's sequence or Snake's steering be followed).
	static float settle = 2f;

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
			// A path is the rest of the line (names may hold spaces); drag's last words are X Y pairs.
			int numbers = words[0] == "drag" ? Enumerable.Reverse(words).TakeWhile(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out _)).Count() / 2 * 2 : 0;
			string path = string.Join(" ", words.Skip(1).Take(words.Length - 1 - numbers));
			GameObject target = words[0] == "tap" || words[0] == "drag" ? HostPath.Find(path) : null;
			switch (words[0])
			{
				case "wait":
					PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture), Frame);
					break;
				case "show":
					Console.Write(Show(path.Length > 0 ? path : null));
					break;
				case "tap" when target != null:
					HostInput.Tap(target);
					break;
				case "drag" when target != null:
					HostInput.Drag(target, Enumerable.Range(0, numbers / 2).Select(i => new Vector3(float.Parse(words[words.Length - numbers + 2 * i], CultureInfo.InvariantCulture), float.Parse(words[words.Length - numbers + 2 * i + 1], CultureInfo.InvariantCulture))).ToArray());
					break;
				case "tap":
				case "drag":
					Console.WriteLine("not found: " + path);
					continue;
				case "key" when words.Length > 1 && Enum.TryParse(words[1], true, out KeyCode key):
					HostInput.Key(key);
					break;
				case "step":
					settle = float.Parse(words[1], CultureInfo.InvariantCulture);
					continue;
				case "quit":
					Application.Quit();
					continue;
				default:
					Console.WriteLine("unknown command: " + words[0]);
					continue;
			}
			RunUntilIdle();
		}
		// The end of input quits as `quit` does.
		if (!Application.isQuitting)
			Application.Quit();
	}

	/// <summary>Runs frames so that animations and waits settle (the step's game time, at least one frame).</summary>
	static void RunUntilIdle()
	{
		PlayerLoop.Run(Math.Max(settle, Frame), Frame);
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
		else if (t.GetComponent<CanvasGroup>()?.alpha == 0f)
			sb.Append(" [hidden]");
		Vector3 p = t.localPosition;
		if (p != Vector3.zero)
			sb.Append(string.Format(CultureInfo.InvariantCulture, " @({0:0.##},{1:0.##})", p.x, p.y));
		string text = t.GetComponent<Text>()?.text ?? t.GetComponent<TMP_Text>()?.text;
		if (text != null)
			sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
		Image image = t.GetComponent<Image>();
		if (image != null)
			sb.Append(" [image ").Append(image.sprite != null ? image.sprite.name : "none").Append(" #").Append(ColorUtility.ToHtmlStringRGBA(image.color)).Append(']');
		// A world sprite shows only where it would be drawn.
		SpriteRenderer sprite = t.GetComponent<SpriteRenderer>();
		if (sprite != null && sprite.enabled && t.gameObject.activeInHierarchy)
			sb.Append(" [sprite ").Append(sprite.sprite != null ? sprite.sprite.name : "none").Append(" #").Append(ColorUtility.ToHtmlStringRGBA(sprite.color)).Append(']');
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
