// Stand-in for UnityEngine.Object.FindFirstObjectByType: the first live object of the type.
namespace UnityEngine
{
	public partial class Object
	{
		public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>();
	}
}
