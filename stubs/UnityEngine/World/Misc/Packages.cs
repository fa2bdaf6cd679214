// Stand-in for MissingReferenceException, PreferBinarySerialization and Unity's Video, Playables, Rendering (SortingGroup, URP), Assertions and Profiling namespaces: state holders and plain checks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class MissingReferenceException : Exception
	{
		public MissingReferenceException() { }
		public MissingReferenceException(string message) : base(message) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class PreferBinarySerialization : Attribute
	{
	}
}

namespace UnityEngine.Video
{
	public partial class VideoClip : Object
	{
		public double length { get; set; }
	}

	public enum VideoSource
	{
		VideoClip,
		Url
	}

	public partial class VideoPlayer : Behaviour
	{
		bool playing;

		public VideoSource source { get; set; }
		public VideoClip clip { get; set; }
		public string url { get; set; }
		public bool isLooping { get; set; }
		public long frame { get; set; } = -1;
		public bool isPlaying => playing;

		public void Play() => playing = true;
		public void Pause() => playing = false;

		public void Stop()
		{
			playing = false;
			frame = -1;
		}
	}
}

namespace UnityEngine.Playables
{
	public partial class PlayableDirector : Behaviour
	{
	}
}

namespace UnityEngine.Rendering
{
	public partial class SortingGroup : Behaviour
	{
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }

		public string sortingLayerName
		{
			get { return SortingLayer.IDToName(sortingLayerID); }
			set { sortingLayerID = SortingLayer.NameToID(value); }
		}
	}

	public partial class RenderPipelineAsset : ScriptableObject
	{
	}

	public static partial class GraphicsSettings
	{
		/// <summary>
		/// Settable in this stub, whereas in Unity this property is read-only and reports the
		/// render pipeline asset in use.
		/// </summary>
		public static RenderPipelineAsset currentRenderPipeline { get; set; }
	}
}

namespace UnityEngine.Rendering.Universal
{
	public partial class UniversalRenderPipelineAsset : RenderPipelineAsset
	{
		public float renderScale { get; set; } = 1f;
	}
}

namespace UnityEngine.Assertions
{
	public partial class AssertionException : Exception
	{
		public AssertionException(string message, string userMessage) : base(userMessage != null ? message + "\n" + userMessage : message)
		{
		}
	}

	public static partial class Assert
	{
		static void Fail(string message, string userMessage) => throw new AssertionException(message, userMessage);

		static bool Same<T>(T a, T b) => a is Object oa && b is Object ob ? oa == ob : EqualityComparer<T>.Default.Equals(a, b);

		public static void IsTrue(bool condition, string message = null)
		{
			if (!condition)
				Fail("Value was False", message);
		}

		public static void IsNotNull(object value, string message = null)
		{
			if (value == null || value is Object o && !o)
				Fail("Value was Null", message);
		}

		public static void AreEqual<T>(T expected, T actual, string message = null)
		{
			if (!Same(expected, actual))
				Fail("Values are not equal.\nExpected: " + expected + " == " + actual, message);
		}

		public static void AreNotEqual<T>(T expected, T actual, string message = null)
		{
			if (Same(expected, actual))
				Fail("Values are equal.\nExpected: " + expected + " != " + actual, message);
		}
	}
}

namespace UnityEngine.Profiling
{
	public static partial class Profiler
	{
		/// <summary>
		/// Profiler samples record nothing in this stub, whereas Unity's Profiler collects timing
		/// for the block between BeginSample and EndSample.
		/// </summary>
		public static void BeginSample(string name)
		{
		}

		public static void BeginSample(string name, Object targetObject)
		{
		}

		public static void EndSample()
		{
		}
	}
}
