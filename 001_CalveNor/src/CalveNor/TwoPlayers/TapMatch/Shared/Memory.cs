using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalveNor.Shared.Views;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch
{
	/// <summary>
	/// What the game remembers of the player: the levels completed and whether the tutorials are behind them.
	/// </summary>
	internal class Memory
	{
		internal static readonly Memory Instance = new Memory();

		internal int completedLevelsCount
		{
			get
			{
				return PlayerPrefs.GetInt("tapMatch_completed", 0);
			}
		}

		// The tutorials end with the Reshuffle power's level.
		internal bool IsTutorialDone()
		{
			return LevelController.Instance.level > (int)TutorialLevel.ReshufflePower;
		}

		internal void CompleteLevel()
		{
			PlayerPrefs.SetInt("tapMatch_completed", this.completedLevelsCount + 1);
		}

		internal void LogUpdateLevel(int levelPackNumber, int levelNumber, int stacksUsed, int backsUsed, object completesUsed, int reshufflesUsed, object hintsUsed, int undosUsed)
		{
			Debug.Log("Level " + levelPackNumber + "-" + levelNumber + ": stacks " + stacksUsed + ", backs " + backsUsed + ", reshuffles " + reshufflesUsed + ", undos " + undosUsed);
		}

		// The first tutorial level, read without taking the place of the level being played.
		internal Level GenerateTutorialLevel(bool early)
		{
			Level current = Level.Instance;
			Level tutorialLevel = Level.FindByNumber(early ? LevelBase.Type.TUTORIAL_EARLY : LevelBase.Type.TUTORIAL_LATE, (int)TutorialLevel.SolveTriple);
			Level.Instance = current;
			return tutorialLevel;
		}
	}

	internal enum SpecialSkillKey
	{
		BACK,
		RESHUFFLE
	}

	// The special skills the player owns or has switched on; none is sold here, so none unless set.
	internal class SpecialSkillManager : MonoBehaviour
	{
		internal readonly HashSet<SpecialSkillKey> ownedOrActived = new HashSet<SpecialSkillKey>();

		internal bool IsOwnedOrActived(SpecialSkillKey key)
		{
			return this.ownedOrActived.Contains(key);
		}
	}

	// The power buttons' plays, refreshed from the skills the player holds.
	internal class StackPowerController
	{
		internal static readonly StackPowerController Instance = new StackPowerController();

		internal IEnumerator RefreshBySkillInventories()
		{
			foreach (Levels.View.Powers.PowerView powerView in Levels.View.Powers.PowerView.FindAll())
			{
				powerView.UpdateState();
			}
			yield break;
		}
	}

	internal static class LorvomexLightLoadingController
	{
		internal static IDisposable Create()
		{
			return LightLoadingController.CreateFake();
		}
	}

	// The banner asking to rate the app; no ad is ever ready here, so it never shows.
	internal class MoreGoogleAdsBannerController
	{
		internal static readonly MoreGoogleAdsBannerController Instance = new MoreGoogleAdsBannerController();

		internal static IEnumerator WaitForInstance(Action<MoreGoogleAdsBannerController> onReady)
		{
			onReady?.Invoke(Instance);
			yield break;
		}

		internal bool CanShow()
		{
			return false;
		}
	}

	internal static class Sounds
	{
		// A sound tag's class: the tag without its number (icon3: icon).
		internal static string Class(string tag)
		{
			return tag.TrimEnd("0123456789".ToCharArray());
		}
	}

	// The victory voices by sound class; the app ships none.
	internal static class PlayerMaleSoundEffectClipInfo
	{
		internal static readonly Families Family = new Families();

		internal class Families
		{
			private readonly Dictionary<string, AudioClip[]> clipsByClass = new Dictionary<string, AudioClip[]>();

			internal IEnumerable<AudioClip> Get(string soundClass)
			{
				return this.clipsByClass.TryGetValue(soundClass, out AudioClip[] clips) ? clips : new AudioClip[0];
			}
		}
	}

	internal static class CollectionExtensions
	{
		internal static List<T> AnyToList<T>(this IEnumerable<T> items)
		{
			return items.ToList();
		}
	}

	// The level's transition in or out.
	internal class LevelTransition
	{
		internal bool running;

		internal void Finish()
		{
			this.running = false;
		}
	}
}
