// Stand-in for Material.SetVector: a vector property kept with the material's other values.
namespace UnityEngine
{
	public partial class Material
	{
		public void SetVector(string name, Vector4 value) => Set(name, value);
	}
}
