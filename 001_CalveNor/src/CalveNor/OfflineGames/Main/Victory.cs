/*
 * Shows one finishing-place object: SetPosition activates the places entry at that index and hides
 * the rest, or hides all of them if the index is out of range.
 */
using CalveNor.OfflineGames.Main;
using UnityEngine;

namespace CalveNor.OfflineGames.Main;

public class Victory : MonoBehaviour {
    [SerializeField] GameObject[] places;
    
    public void SetPosition(int position) {
        for (int i = 0; i < places.Length; i++)
            places[i].SetActive(i == position);
    }
}
