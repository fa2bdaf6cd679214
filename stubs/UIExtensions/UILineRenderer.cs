// Stand-in for Unity UI Extensions' UILineRenderer: a UI graphic that holds its line's points and thickness; nothing is drawn.
namespace UnityEngine.UI.Extensions
{
	public class UILineRenderer : MaskableGraphic
	{
		[SerializeField] private Vector2[] m_points = new Vector2[0];
		[SerializeField] private float lineThickness = 2f;

		public Vector2[] Points
		{
			get => m_points;
			set => m_points = value;
		}

		public float LineThickness
		{
			get => lineThickness;
			set => lineThickness = value;
		}
	}
}
