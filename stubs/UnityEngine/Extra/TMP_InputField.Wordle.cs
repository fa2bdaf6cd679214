// Stand-in for TextMeshPro's input field: holds its text and limit; activating it only marks it focused.
namespace TMPro
{
	public partial class TMP_InputField : UnityEngine.MonoBehaviour
	{
		public string text = "";
		public int characterLimit;
		public bool isFocused { get; private set; }

		public void ActivateInputField() => isFocused = true;
	}
}
