// Stand-in for UnityEngine.Texture (placeholder for RawImage.texture; its members come with the rest of the engine).
namespace UnityEngine
{
	public partial class Texture : Object
	{
	}
}
