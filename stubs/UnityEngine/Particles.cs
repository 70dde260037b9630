// Stand-in for Unity's particles: ParticleSystem keeps its start colour and the module values set on it,
// and playing or stopping it does nothing; the legacy ParticleEmitter emits nothing; nothing is drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private float duration = 5f;
		private float emissionRate = 10f;

		public Color startColor { get; set; } = Color.white;

		// Like Unity's modules, these are views on the system: what is set on them is kept by it.
		public MainModule main
		{
			get { return new MainModule(this); }
		}

		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
		}

		public struct MainModule
		{
			private readonly ParticleSystem system;

			internal MainModule(ParticleSystem system)
			{
				this.system = system;
			}

			public float duration
			{
				get { return system.duration; }
				set { system.duration = value; }
			}
		}

		public struct EmissionModule
		{
			private readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system)
			{
				this.system = system;
			}

			public float rate
			{
				get { return system.emissionRate; }
				set { system.emissionRate = value; }
			}
		}
	}

	public class ParticleEmitter : Component
	{
		public void Emit()
		{
		}
	}

	public class ParticleSystemRenderer : Renderer
	{
	}
}
