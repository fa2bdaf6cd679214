// Stand-in for ParticleSystem.enableEmission, the old shortcut to emission.enabled.
namespace UnityEngine
{
	public partial class ParticleSystem
	{
		public bool enableEmission
		{
			get { return settings.emissionEnabled; }
			set { settings.emissionEnabled = value; }
		}
	}
}
