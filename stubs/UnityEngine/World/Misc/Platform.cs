// Stand-in for Gizmos, Application.ExternalCall, the Android bridge (AndroidJavaClass/Object, AndroidJNI: nothing answers off Android) and Unity.Mathematics' half.
using System;

namespace UnityEngine
{
	public static partial class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		/// <summary>
		/// Gizmo calls draw nothing in this stub, whereas Unity draws these shapes in the Scene
		/// view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}

	public static partial class Application
	{
		public static void ExternalCall(string functionName, params object[] args)
		{
		}
	}

	public partial class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		public T Get<T>(string fieldName) => default;
		public T GetStatic<T>(string fieldName) => default;
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) => default;
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) => default;
		public IntPtr GetRawClass() => IntPtr.Zero;
		public IntPtr GetRawObject() => IntPtr.Zero;
		public void Dispose() { }
	}

	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	public static partial class AndroidJNI
	{
		public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig) => IntPtr.Zero;

		public static int GetIntArrayElement(IntPtr array, int index)
		{
			if (array == IntPtr.Zero)
				throw new NullReferenceException("java.lang.NullPointerException: null array");
			return 0;
		}
	}
}
