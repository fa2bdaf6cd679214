/*
 * Helpers over Unity transform hierarchies for paths, child enumeration, component gathering,
 * destruction, alpha, audio prefabs, sorting order and paired activation. The recursive helpers
 * walk the tree depth first through GetChildren, handling a node before its children in
 * child-index order. Alpha helpers only change the alpha channel and keep the RGB values of each
 * Graphic or SpriteRenderer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Shared.Utils
{
	public class GameObjectUtil
	{
		public static string GetPath(GameObject gameObject)
		{
			return GameObjectUtil.GetPath(gameObject.transform);
		}

		/// <summary>
		/// Recurses up to the root, so a child "Arm" under the root "Body" gives "/Body/Arm".
		/// </summary>
		internal static string GetPath(Transform transform)
		{
			string text;
			if (transform.parent == null)
			{
				text = "/" + transform.name;
			}
			else
			{
				text = GameObjectUtil.GetPath(transform.parent) + "/" + transform.name;
			}
			return text;
		}

		/// <summary>
		/// Lazy iterator over direct children only; childCount is read again on each step.
		/// </summary>
		internal static IEnumerable<Transform> GetChildren(Transform transform)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				yield return transform.GetChild(i);
			}
			yield break;
		}

		/// <summary>
		/// Collects the components of type T on every descendant, not on the transform itself,
		/// appending to target when one is given; for A with child B with child C, B's components
		/// come before C's.
		/// </summary>
		internal static List<T> GetComponentsInChildren<T>(Transform transform, [Optional] List<T> target) where T : Component
		{
			List<T> list;
			if (target == null)
			{
				list = new List<T>();
			}
			else
			{
				list = target;
			}
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				T[] components = child.GetComponents<T>();
				list.AddRange(components);
				GameObjectUtil.GetComponentsInChildren<T>(child, list);
			}
			return list;
		}

		internal static void DeleteAllChildren(Transform transform)
		{
			foreach (Transform child in GameObjectUtil.GetChildren(transform))
			{
				// Object.Destroy takes effect after the current frame's update, so the children
				// stay in the hierarchy while the iterator walks them.
				Object.Destroy(child.gameObject);
			}
		}

		public static void SetAlpha(Graphic graphic, float alpha)
		{
			Color color = graphic.color;
			color.a = alpha;
			graphic.color = color;
		}

		internal static void SetAlpha(SpriteRenderer spriteRenderer, float alpha)
		{
			Color color = spriteRenderer.color;
			color.a = alpha;
			spriteRenderer.color = color;
		}

		/// <summary>
		/// Sets the alpha on this object's Graphic, if it has one, and recursively on every
		/// descendant's Graphic; SpriteRenderers are not touched.
		/// </summary>
		internal static void SetAlpha(Transform transform, float alpha)
		{
			Graphic component = transform.gameObject.GetComponent<Graphic>();
			if (component != null)
			{
				GameObjectUtil.SetAlpha(component, alpha);
			}
			foreach (Transform child in GameObjectUtil.GetChildren(transform))
			{
				GameObjectUtil.SetAlpha(child, alpha);
			}
		}

		internal static void CrossFadeAlpha(Graphic graphic, float from, float to, float duration)
		{
			GameObjectUtil.SetAlpha(graphic, from);
			// The true argument makes the fade ignore Time.timeScale, and the alpha is first set
			// to the starting value.
			graphic.CrossFadeAlpha(to, duration, true);
		}

		internal static IEnumerator CrossFadeAlphaCo(Transform transform, float from, float to, float duration)
		{
			// All the work runs on the coroutine's first step, after which it ends; the fade
			// itself is started on this object's own Graphic.
			GameObjectUtil.SetAlpha(transform, from);
			Graphic graphic;
			if ((graphic = transform.gameObject.GetComponent<Graphic>()) != null)
			{
				graphic.CrossFadeAlpha(to, duration, true);
			}
			foreach (Transform child in GameObjectUtil.GetChildren(transform))
			{
				GameObjectUtil.SetAlpha(child, from);
			}
			yield break;
		}

		internal static float GetPrefabDuration(GameObject gameObject)
		{
			AudioClip audioClip;
			gameObject.GetClips(out audioClip);
			// A missing clip gives 0 seconds plus a warning; otherwise the result is the clip's
			// length in seconds.
			if (audioClip == null)
			{
				Debug.LogWarning("GetPrefabDuration called on a gameObject which doesn't have an audioClip in its hierarcy");
				return 0f;
			}
			return audioClip.length;
		}

		internal static GameObject PlayPrefab(GameObject gameObject, Transform parent)
		{
			AudioClip audioClip;
			gameObject.GetClips(out audioClip);
			if (audioClip == null)
			{
				Debug.LogWarning("PlayPrefab called on a gameObject which doesn't have an audioClip in its hierarcy");
			}
			// The prefab is instantiated under parent even when no clip was found; the check above
			// only logs.
			GameObject instance = Object.Instantiate<GameObject>(gameObject, parent);
			return instance;
		}

		/// <summary>
		/// Gives each Renderer in the subtree the next sorting order, depth first, and returns the
		/// highest one used; e.g. starting at 5 with a renderer on the root and on its one child,
		/// they get 6 and 7 and 7 is returned.
		/// </summary>
		internal static int UpdateLayerOrder(Transform transform, int topmostLayerOrder)
		{
			Renderer component;
			if (transform.TryGetComponent<Renderer>(out component))
			{
				component.sortingOrder = topmostLayerOrder + 1;
				topmostLayerOrder = component.sortingOrder;
			}
			foreach (Transform child in GameObjectUtil.GetChildren(transform))
			{
				topmostLayerOrder = GameObjectUtil.UpdateLayerOrder(child, topmostLayerOrder);
			}
			return topmostLayerOrder;
		}

		internal static void ActivateIfElse(bool active, Transform activeTransform, Transform inactiveTransform)
		{
			// In both branches the object being turned on is activated before the other is
			// deactivated; activeTransform must not be null, while inactiveTransform may be.
			if (active)
			{
				activeTransform.gameObject.SetActive(active);
				if (inactiveTransform != null)
				{
					inactiveTransform.gameObject.SetActive(!active);
				}
			}
			else
			{
				if (inactiveTransform != null)
				{
					inactiveTransform.gameObject.SetActive(!active);
				}
				activeTransform.gameObject.SetActive(active);
			}
		}

		static GameObjectUtil()
		{
		}

		private static readonly float PARTICLE_SYSTEM_ALPHA_CAP;
	}
}
