// Stand-in for UnityEngine.Animator and the legacy Animation: no pose changes; they keep parameters, the current state and its play time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public partial class AnimationClip : Object
	{
		public float length { get; set; }
		public bool legacy { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public partial class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public partial struct AnimatorStateInfo
	{
		internal string name;

		public int fullPathHash { get; internal set; }
		public int shortNameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public float speed { get; internal set; }
		public bool loop { get; internal set; }

		public bool IsName(string name) => name == this.name || name == Animator.BaseLayer + "." + this.name;
	}

	public partial struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
		public float weight { get; internal set; }
	}

	public partial class Animator : Behaviour
	{
		internal const string BaseLayer = "Base Layer";
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		readonly Dictionary<int, string> names = new Dictionary<int, string>();
		string state = "";
		float stateStart;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public AnimatorUpdateMode updateMode { get; set; }
		/// <summary>
		/// Always one layer here; Unity reports however many layers the controller has.
		/// </summary>
		public int layerCount => 1;

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		float Now => updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time;

		AnimationClip Clip => runtimeAnimatorController?.animationClips.FirstOrDefault(c => c != null && c.name == state);

		public string GetLayerName(int layerIndex) => layerIndex == 0 ? BaseLayer : null;
		public int GetLayerIndex(string layerName) => layerName == BaseLayer ? 0 : -1;
		/// <summary>
		/// Always false, because states switch at once and there is never a transition, unlike
		/// Unity during a crossfade.
		/// </summary>
		public bool IsInTransition(int layerIndex) => false;

		/// <summary>
		/// A trigger is stored as a bool and stays set because no transition reads it; in Unity, a
		/// transition that fires on a trigger resets it.
		/// </summary>
		public void SetTrigger(string name) => parameters[StringToHash(name)] = true;
		public void SetTrigger(int id) => parameters[id] = true;
		public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
		public void SetBool(int id, bool value) => parameters[id] = value;
		public bool GetBool(string name) => GetBool(StringToHash(name));
		public bool GetBool(int id) => parameters.TryGetValue(id, out object v) && v is bool b && b;
		public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;
		public void SetFloat(int id, float value) => parameters[id] = value;
		public float GetFloat(string name) => GetFloat(StringToHash(name));
		public float GetFloat(int id) => parameters.TryGetValue(id, out object v) && v is float f ? f : 0f;
		public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
		public void SetInteger(int id, int value) => parameters[id] = value;
		public int GetInteger(string name) => GetInteger(StringToHash(name));
		public int GetInteger(int id) => parameters.TryGetValue(id, out object v) && v is int i ? i : 0;

		string NameOf(int hash)
		{
			if (names.TryGetValue(hash, out string n))
				return n;
			AnimationClip clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c != null && (StringToHash(c.name) == hash || StringToHash(BaseLayer + "." + c.name) == hash));
			return clip != null ? clip.name : hash.ToString();
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			int dot = stateName.LastIndexOf('.');
			string shortName = dot >= 0 ? stateName.Substring(dot + 1) : stateName;
			names[StringToHash(shortName)] = names[StringToHash(BaseLayer + "." + shortName)] = shortName;
			Play(StringToHash(shortName), layer, normalizedTime);
		}

		/// <summary>
		/// The layer argument is ignored, as there is only the base layer.
		/// </summary>
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			state = NameOf(stateNameHash);
			float length = Clip != null && Clip.length > 0f ? Clip.length : 1f;
			stateStart = Now - (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * length / Mathf.Max(speed, 0.0001f));
		}

		/// <summary>
		/// Both overloads jump straight to the state and ignore the transition duration; Unity
		/// blends from the old state over that time.
		/// </summary>
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Play(stateName, layer, normalizedTimeOffset);
		public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Play(stateHashName, layer, normalizedTimeOffset);

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimationClip clip = Clip;
			float length = clip != null && clip.length > 0f ? clip.length : 1f;
			return new AnimatorStateInfo
			{
				name = state,
				fullPathHash = StringToHash(BaseLayer + "." + state),
				shortNameHash = StringToHash(state),
				normalizedTime = (Now - stateStart) * speed / length,
				length = length,
				speed = speed,
				loop = clip != null && clip.wrapMode == WrapMode.Loop
			};
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			AnimationClip clip = Clip;
			return clip != null ? new[] { new AnimatorClipInfo { clip = clip, weight = 1f } } : new AnimatorClipInfo[0];
		}
	}

	public enum AnimatorUpdateMode
	{
		Normal,
		AnimatePhysics,
		UnscaledTime
	}

	public partial class AnimationState
	{
		float startedAt;
		internal bool playing;

		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; } = 1f;
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length => clip != null ? clip.length : 0f;

		public float time
		{
			get { return playing ? (Time.time - startedAt) * speed : 0f; }
			set { startedAt = Time.time - value / Mathf.Max(speed, 0.0001f); }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal bool Running => playing && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || clip != null && clip.wrapMode == WrapMode.Loop || time < length);

		internal void Start(bool rewind)
		{
			if (rewind || !playing)
				startedAt = Time.time;
			playing = enabled = true;
		}
	}

	public partial class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);

		public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip, wrapMode = wrapMode });
		}

		public void RemoveClip(AnimationClip clip) => states.RemoveAll(s => s.clip == clip);
		public void RemoveClip(string clipName) => states.RemoveAll(s => s.name == clipName);

		public bool isPlaying => states.Any(s => s.Running);

		public bool Play(PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = clip != null ? states.FirstOrDefault(x => x.clip == clip) ?? this[clip.name] : states.FirstOrDefault();
			return s != null && Play(s.name, mode);
		}

		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = this[animation];
			if (s == null)
				return false;
			// The play mode is ignored: every other state stops and is disabled.
			foreach (AnimationState other in states)
				if (other != s)
					other.playing = other.enabled = false;
			s.Start(false);
			return true;
		}

		/// <summary>
		/// The fade length is ignored and the animation starts at once, where Unity fades it in
		/// over that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(animation, mode);

		public void Stop()
		{
			foreach (AnimationState s in states)
				s.playing = s.enabled = false;
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null)
				s.playing = s.enabled = false;
		}

		public void Rewind()
		{
			foreach (AnimationState s in states)
				s.time = 0f;
		}
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}
}
