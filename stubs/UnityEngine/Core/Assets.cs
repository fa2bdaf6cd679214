// Stand-in for Unity's art assets: blank placeholders that carry a name and sizes, nothing is drawn.
namespace UnityEngine
{
	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public partial class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}
}
