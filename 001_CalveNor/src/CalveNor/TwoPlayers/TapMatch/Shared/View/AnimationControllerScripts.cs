/*
 * Shows a prefab under this object, found by the prefab's name: an existing child with that name
 * is re-enabled and returned, and only otherwise is a new copy created.
 */
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Shared.View
{
	public class AnimationControllerScripts : MonoBehaviour
	{
		internal GameObject PlayPrefab(GameObject gameObject)
		{
			transform.Find(gameObject.name)?.gameObject.SetActive(true);
			var existing = transform.Find(gameObject.name)?.gameObject;
			if (existing != null) return existing;
			var copy = Instantiate(gameObject, transform);
			// Renamed to the prefab's name so that the next Find by that name returns this copy.
			copy.name = gameObject.name;
			return copy;
		}

		internal GameObject PlayPrefabDetached(GameObject gameObject)
		{
			transform.Find(gameObject.name)?.gameObject.SetActive(true);
			return transform.Find(gameObject.name)?.gameObject ?? Instantiate(gameObject);
		}
	}
}
