// Stand-in for Unity: ParticleSystem. Nothing is simulated or drawn: it keeps whether it plays and the particles that were
// set on it.
using System;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float remainingLifetime;
			public float startLifetime;
			public float size;
			public Color32 startColor;
		}

		/// <summary>A view of the system's emission settings, as in Unity: setting it on a copy changes the system.</summary>
		public struct EmissionModule
		{
			readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system)
			{
				this.system = system;
			}

			public bool enabled
			{
				get { return system.emissionEnabled; }
				set { system.emissionEnabled = value; }
			}
		}

		bool playing;
		bool paused;
		bool emissionEnabled = true;
		Particle[] particles = new Particle[0];

		public int maxParticles = 1000;
		public bool playOnAwake = true;

		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		public bool isPlaying
		{
			get { return playing && !paused; }
		}

		public bool isPaused
		{
			get { return paused; }
		}

		public bool isStopped
		{
			get { return !playing && particles.Length == 0; }
		}

		public bool isEmitting
		{
			get { return playing && !paused && emissionEnabled; }
		}

		public int particleCount
		{
			get { return particles.Length; }
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			playing = true;
			paused = false;
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			playing = false;
			paused = false;
		}

		public void Pause()
		{
			Pause(true);
		}

		public void Pause(bool withChildren)
		{
			paused = true;
		}

		public void Clear()
		{
			Clear(true);
		}

		public void Clear(bool withChildren)
		{
			particles = new Particle[0];
		}

		public bool IsAlive()
		{
			return IsAlive(true);
		}

		/// <summary>True while it plays or still holds particles.</summary>
		public bool IsAlive(bool withChildren)
		{
			return playing || particles.Length > 0;
		}

		/// <summary>Copies the held particles into the array; answers how many were copied.</summary>
		public int GetParticles(Particle[] particles)
		{
			int count = Math.Min(particles.Length, this.particles.Length);
			Array.Copy(this.particles, particles, count);
			return count;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			size = Math.Max(0, Math.Min(Math.Min(size, particles.Length), maxParticles));
			this.particles = new Particle[size];
			Array.Copy(particles, this.particles, size);
		}

		public void SetParticles(Particle[] particles)
		{
			SetParticles(particles, particles.Length);
		}
	}
}
