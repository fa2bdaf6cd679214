/*
 * Replaces the base loader's DOTween fades with Transizione's Appari and Scompari, clearing
 * Intensity.EJECTION_SEAT first. Each override yields one frame and does not wait for the
 * transition to finish.
 */
using System.Collections;
using DG.Tweening;
using CalveNor.ObvaLix.Models;
using CalveNor.Shared.Loader;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Shared.ObvaLix {
	abstract internal class ObvaLixLoaderView : LoaderView {
		[SerializeField] private Transizione loaderCoverTransizione;

		internal override IEnumerator FadeInCoverCo() {
			Intensity.EJECTION_SEAT = false;
			loaderCoverTransizione.Appari();
			yield return null;
		}

		internal override IEnumerator FadeOutCoverCo() {
			Intensity.EJECTION_SEAT = false;
			loaderCoverTransizione.Scompari();
			yield return null;
		}
	}
}
