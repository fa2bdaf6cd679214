using UnityEngine;

namespace CalveNor.Core.View
{
	internal static class GameObjectExtensions
	{
		// The child at the path under the object, or null.
		internal static GameObject FindChild(this GameObject gameObject, string path)
		{
			Transform child = gameObject.transform.Find(path);
			return child != null ? child.gameObject : null;
		}
	}
}
