using DG.Tweening;
using CalveNor.ObvaLix.Models;
using CalveNor.Shared.Utilities;
using CalveNor.Shared.Views;
using System.Collections;
using UnityEngine;
using static CalveNor.Shared.ObvaLix.ObvaLixUtils;

namespace CalveNor.Shared.ObvaLix {
	internal class ObvaLixPopupView : PopupView {
		
		private Transizione transizione;

		/// <summary>
		/// The popup's type, whose name keys GameManager.popupAperti.
		/// </summary>
		internal System.Type popupType => GetType();

		internal override void Awake() {
			base.Awake();
			transizione = GetComponent<Transizione>();
			// Every popup begins recorded as closed under its popupType name.
			GameManager.popupAperti[popupType.ToString()] = false;
		}

		internal override IEnumerator AnimateOpenCo() {
			// Marked open before the animation starts, but marked closed only after the close
			// animation finishes, so the popup counts as open throughout both transitions.
			GameManager.popupAperti[popupType.ToString()] = true;
			bool done = false;
			transizione.Appari(() => { done = true; });
			yield return new WaitUntil(() => done);
		}

		internal override IEnumerator AnimateCloseCo() {
			bool done = false;
			// The popup stays active: its CanvasGroup hides it once the close has finished.
			transizione.Scompari(false, () => { done = true; });
			yield return new WaitUntil(() => done);
			GameManager.popupAperti[popupType.ToString()] = false;
		}
	}
}
