// Stand-in for GeometryUtility.CalculateFrustumPlanes: the camera's six view planes (left, right, bottom, top, near, far), normals inward.
namespace UnityEngine
{
	public static partial class GeometryUtility
	{
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Vector3 p = t.position, f = t.forward, r = t.right, u = t.up;
			// The planes come only from fieldOfView or orthographicSize, aspect and the transform,
			// so a custom projectionMatrix, which Unity would use, has no effect here.
			float halfH = camera.orthographic ? camera.orthographicSize : Mathf.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2f);
			float halfW = halfH * camera.aspect;
			Plane[] planes = new Plane[6];
			if (camera.orthographic)
			{
				planes[0] = new Plane(r, p - r * halfW);
				planes[1] = new Plane(-r, p + r * halfW);
				planes[2] = new Plane(u, p - u * halfH);
				planes[3] = new Plane(-u, p + u * halfH);
			}
			else
			{
				planes[0] = new Plane(Vector3.Cross(u, f - r * halfW).normalized, p);
				planes[1] = new Plane(Vector3.Cross(f + r * halfW, u).normalized, p);
				planes[2] = new Plane(Vector3.Cross(f - u * halfH, r).normalized, p);
				planes[3] = new Plane(Vector3.Cross(r, f + u * halfH).normalized, p);
			}
			planes[4] = new Plane(f, p + f * camera.nearClipPlane);
			planes[5] = new Plane(-f, p + f * camera.farClipPlane);
			return planes;
		}
	}
}
