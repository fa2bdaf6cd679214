// Stand-in for UnityEngine.ParticleSystem: no particle is drawn or emitted; it keeps its play state and its module settings.
using System.Linq;

namespace UnityEngine
{
	public partial class ParticleSystem : Component
	{
		internal sealed class Settings
		{
			internal float duration = 5f;
			internal bool loop = true, playOnAwake = true, emissionEnabled = true;
			internal MinMaxCurve startLifetime = 5f;
			internal MinMaxGradient startColor = new MinMaxGradient(Color.white), colorOverTrail = new MinMaxGradient(Color.white);
		}

		Settings settings = new Settings();
		bool playing, paused;
		float startedAt, pausedAt;

		public MainModule main => new MainModule(settings);
		public EmissionModule emission => new EmissionModule(settings);
		public TrailModule trails => new TrailModule(settings);

		float Elapsed => (paused ? pausedAt : Time.time) - startedAt;
		bool Alive => settings.loop || Elapsed < settings.duration + settings.startLifetime.constantMax;

		ParticleSystem[] Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

		public bool isPlaying => playing && !paused && Alive;
		public bool isPaused => paused;

		public float time
		{
			get { return playing ? (settings.loop ? Elapsed % settings.duration : Mathf.Min(Elapsed, settings.duration)) : 0f; }
			set { startedAt = (paused ? pausedAt : Time.time) - value; }
		}

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Family(withChildren))
			{
				if (ps.paused)
				{
					ps.paused = false;
					ps.startedAt += Time.time - ps.pausedAt;
				}
				else if (!ps.isPlaying)
				{
					ps.playing = true;
					ps.startedAt = Time.time;
				}
			}
		}

		public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
		{
			foreach (ParticleSystem ps in Family(withChildren))
				ps.playing = ps.paused = false;
		}

		public void Pause(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Family(withChildren).Where(p => p.playing && !p.paused))
			{
				ps.paused = true;
				ps.pausedAt = Time.time;
			}
		}

		public void Clear(bool withChildren = true)
		{
		}

		/// <summary>
		/// Nothing is emitted and the play state is untouched; Unity spawns count particles at
		/// once, even when the system is stopped.
		/// </summary>
		public void Emit(int count)
		{
		}

		public partial struct MainModule
		{
			readonly Settings s;

			internal MainModule(Settings s)
			{
				this.s = s;
			}

			public float duration { get => s.duration; set => s.duration = value; }
			public bool loop { get => s.loop; set => s.loop = value; }
			public bool playOnAwake { get => s.playOnAwake; set => s.playOnAwake = value; }
			public MinMaxCurve startLifetime { get => s.startLifetime; set => s.startLifetime = value; }
			/// <summary>
			/// Setting it replaces the whole curve with a single constant, so a TwoConstants range
			/// collapses to one value; Unity keeps the mode and scales it by the multiplier.
			/// </summary>
			public float startLifetimeMultiplier { get => s.startLifetime.constant; set => s.startLifetime = value; }
			public MinMaxGradient startColor { get => s.startColor; set => s.startColor = value; }
		}

		public partial struct EmissionModule
		{
			readonly Settings s;

			internal EmissionModule(Settings s)
			{
				this.s = s;
			}

			public bool enabled { get => s.emissionEnabled; set => s.emissionEnabled = value; }
		}

		public partial struct TrailModule
		{
			readonly Settings s;

			internal TrailModule(Settings s)
			{
				this.s = s;
			}

			public MinMaxGradient colorOverTrail { get => s.colorOverTrail; set => s.colorOverTrail = value; }
		}

		public partial struct MinMaxCurve
		{
			public ParticleSystemCurveMode mode { get; set; }
			public float constant { get; set; }
			public float constantMin { get; set; }
			public float constantMax { get; set; }
			public AnimationCurve curve { get; set; }

			public MinMaxCurve(float constant)
			{
				mode = ParticleSystemCurveMode.Constant;
				this.constant = constantMin = constantMax = constant;
				curve = null;
			}

			public MinMaxCurve(float min, float max)
			{
				mode = ParticleSystemCurveMode.TwoConstants;
				constantMin = min;
				constant = constantMax = max;
				curve = null;
			}

			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}

		public partial struct MinMaxGradient
		{
			public ParticleSystemGradientMode mode { get; set; }
			public Color color { get; set; }
			public Color colorMin { get; set; }
			public Color colorMax { get; set; }
			public Gradient gradient { get; set; }

			public MinMaxGradient(Color color)
			{
				mode = ParticleSystemGradientMode.Color;
				this.color = colorMin = colorMax = color;
				gradient = null;
			}

			public MinMaxGradient(Gradient gradient)
			{
				mode = ParticleSystemGradientMode.Gradient;
				color = colorMin = colorMax = Color.white;
				this.gradient = gradient;
			}

			public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
		}
	}

	public partial class ParticleSystemRenderer : Renderer
	{
	}

	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear,
		StopEmitting
	}

	public enum ParticleSystemCurveMode
	{
		Constant,
		Curve,
		TwoCurves,
		TwoConstants
	}

	public enum ParticleSystemGradientMode
	{
		Color,
		Gradient,
		TwoColors,
		TwoGradients,
		RandomColor
	}
}
