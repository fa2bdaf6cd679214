// Stand-in for the immediate-mode GUI (OnGUI): labels with a style; nothing is drawn.
namespace UnityEngine
{
	public partial class GUIStyle
	{
		public int fontSize { get; set; }
	}

	public static partial class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style)
		{
		}
	}
}
