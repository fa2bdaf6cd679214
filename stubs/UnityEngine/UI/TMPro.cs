// Stand-in for TextMesh Pro (TMPro): text components hold their text and settings; nothing is drawn.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract partial class TMP_Text : MaskableGraphic
	{
		[SerializeField] string m_text = "";
		[SerializeField] float m_fontSize = 36f;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value ?? ""; }
		}

		public float fontSize
		{
			get { return m_fontSize; }
			set { m_fontSize = value; }
		}

		// Nothing is laid out: a line is taken as half an em per character, 1.2 em high.
		public float preferredWidth => m_text.Split('\n').Max(l => l.Length) * m_fontSize * 0.5f;
		public float preferredHeight => m_text.Split('\n').Length * m_fontSize * 1.2f;
	}

	public partial class TextMeshProUGUI : TMP_Text
	{
	}

	public partial class TextMeshPro : TMP_Text
	{
	}
}
