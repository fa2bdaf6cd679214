using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Games.WaterSort
{
	public partial class HideElement
	{
		// Turns the piece over: it is shown mirrored.
		void Flip()
		{
			Vector3 s = transform.localScale;
			transform.localScale = new Vector3(-s.x, s.y, s.z);
		}
	}

	/// <summary>
	/// Runs calls at the end of the current frame.
	/// </summary>
	public class PoolMaster : MonoBehaviour
	{
		static PoolMaster instance;

		public static void EndOfFrameDelayedCall(Action action)
		{
			if (instance == null)
				instance = new GameObject("PoolMaster").AddComponent<PoolMaster>();
			instance.StartCoroutine(AtEndOfFrame(action));
		}

		static IEnumerator AtEndOfFrame(Action action)
		{
			yield return new WaitForEndOfFrame();
			action();
		}
	}

	/// <summary>
	/// The player's display options: the bird view and imaginary (hidden) pipes.
	/// </summary>
	public class ProgressInfo : MonoBehaviour
	{
		public static ProgressInfo Instance;
		public Toggle birb;
		public Toggle imaginaryPipes;

		void Awake()
		{
			Instance = this;
		}
	}

	public enum Mode
	{
		Classic,
		Challenge,
	}

	/// <summary>
	/// The mode being played and the device kind.
	/// </summary>
	public static class GameState
	{
		public static bool isMobile = Application.isMobilePlatform;
		public static Mode CurMode;

		public static Mode CalCurMode()
		{
			return CurMode;
		}
	}

	public enum AspectRatio
	{
		ar16x9,
		ar18x9,
	}

	public static class JScreen
	{
		// Screens taller than 16:9 count as 18:9.
		public static AspectRatio AspectRatio => (float)Screen.height / Screen.width > 16f / 9f + 0.01f ? AspectRatio.ar18x9 : AspectRatio.ar16x9;
	}

	public static class Tube
	{
		// The colour of a piece whose real colour is not shown yet.
		public static Color GetImagineColor()
		{
			return new Color(0.5f, 0.5f, 0.5f);
		}
	}

	public static class SoundBankMgr
	{
		public static void PlaySfx(string name)
		{
			Debug.Log("Sfx " + name);
		}
	}

	/// <summary>
	/// Keeps the hint for the bottles in play: the first pour of a shortest solution.
	/// </summary>
	public class TubeManager : MonoBehaviour
	{
		public Move hint;

		public void ComputeHints()
		{
			WaterSortController controller = FindObjectOfType<WaterSortController>();
			SolutionInf s = new Solver(controller.ToState()).Solve();
			hint = new Move { from = s.bestFirstMoveFrom, to = s.bestFirstMoveTo };
		}
	}
}
