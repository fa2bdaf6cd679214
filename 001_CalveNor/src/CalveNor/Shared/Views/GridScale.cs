/*
 * Exposes a container object and a cell count, and its Update does nothing.
 */
namespace CalveNor.Shared.Views {
    using UnityEngine;
    using UnityEngine.UI;

    public class GridScale : MonoBehaviour {
        public GameObject container;
        public int cellCount;

        private void Update() {
        }
    }
}
