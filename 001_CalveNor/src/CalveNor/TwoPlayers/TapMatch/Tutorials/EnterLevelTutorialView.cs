using System.Collections;
using CalveNor.TwoPlayers.TapMatch.Levels.Controller;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Tutorials
{
	/// <summary>
	/// A tutorial that plays when the player enters its level (TutorialLevel); its steps run in OnPlayCo.
	/// </summary>
	internal abstract class EnterLevelTutorialView : TutorialView
	{
		[SerializeField]
		private protected TutorialLevel tutorialLevel;

		internal override void Register()
		{
			if (LevelExecution.Instance.level == (int)this.tutorialLevel)
			{
				this.RequestActivation();
			}
		}

		internal override void Activate()
		{
			this.StartCoroutine(this.OnPlayCo());
		}

		private protected virtual IEnumerator OnPlayCo()
		{
			this.DeactivateAllSteps();
			yield break;
		}
	}
}
