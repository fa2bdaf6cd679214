// Stand-in for TMP_Text.enableAutoSizing: whether the text sizes itself to its box.
namespace TMPro
{
	public abstract partial class TMP_Text
	{
		public bool enableAutoSizing { get; set; }
	}
}
