// Stand-in for UnityEngine.Camera: holds its settings; screen space equals world space in x and y (Screen is 1080x1920).
using System.Linq;

namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
		public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
		public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled && c.gameObject.Live).ToArray();

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }

		public float aspect => (float)pixelWidth / pixelHeight;
		public int pixelWidth => (int)(Screen.width * rect.width);
		public int pixelHeight => (int)(Screen.height * rect.height);

		float Z => transform.position.z;

		/// <summary>
		/// Screen and world share x and y here, ignoring orthographicSize, fieldOfView, rect and
		/// the camera's x and y position, unlike Unity, which projects through the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x, position.y, Z + position.z);
		public Vector3 WorldToScreenPoint(Vector3 position) => new Vector3(position.x, position.y, position.z - Z);
		public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
		public Vector3 ViewportToWorldPoint(Vector3 position) => ScreenToWorldPoint(ViewportToScreenPoint(position));
		public Vector3 WorldToViewportPoint(Vector3 position) => ScreenToViewportPoint(WorldToScreenPoint(position));
		public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, Z), Vector3.forward);

		public void Render()
		{
		}
	}
}
