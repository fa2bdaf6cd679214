// Stand-in for UnityEngine.Sprite (placeholder for Image.sprite; its members come with the rest of the engine).
namespace UnityEngine
{
	public partial class Sprite : Object
	{
	}
}
