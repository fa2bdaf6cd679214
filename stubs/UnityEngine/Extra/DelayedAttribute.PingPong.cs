// Stand-in for UnityEngine.DelayedAttribute: an inspector hint, no effect at run time.
namespace UnityEngine
{
	public class DelayedAttribute : PropertyAttribute
	{
	}
}
