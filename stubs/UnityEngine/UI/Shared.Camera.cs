// Stand-in for UnityEngine.Camera (placeholder for Canvas.worldCamera and RectTransformUtility; its members come with the rest of the engine).
namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
	}
}
