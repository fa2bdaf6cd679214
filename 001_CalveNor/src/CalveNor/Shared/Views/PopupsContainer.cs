/*
 * Registers this object's popup views with the shared PopupManager, waiting frame by frame from
 * Start until the manager reports itself initialized.
 */
using System.Collections;
using UnityEngine;

namespace CalveNor.Shared.Views {
    internal class PopupsContainer : MonoBehaviour {
        internal void Start() {
            StartCoroutine(AddPopupsCo());
        }

        private IEnumerator AddPopupsCo() {
            while (!PopupManager.instance.initialized) {
                yield return null;
            }
            PopupManager.instance.AddPopupsContainer(gameObject);
        }
    }
}
