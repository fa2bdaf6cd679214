// Stand-in for Canvas's RectTransform: a canvas object's Transform is a RectTransform, as in Unity.
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed partial class Canvas
	{
	}
}
