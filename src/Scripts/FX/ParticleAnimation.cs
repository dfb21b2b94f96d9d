/*
 * Reshapes the particles of every child particle system each LateUpdate. Each particle moves from
 * the last spawn point toward its system's position along Movement_Curve as its life runs out. It
 * swirls sideways by a seeded, per-index amount and shrinks near the end. SpawnParticles sets the
 * spawn point and a new seed and restarts only the first system found in Start.
 */
using UnityEngine;

namespace Fashionista.FX
{
    public class ParticleAnimation : MonoBehaviour
    {

        public AnimationCurve Particle_Curve;
        public AnimationCurve Movement_Curve;
        public float Size = 0.6f;

        private ParticleSystem Particle_System;
        private ParticleSystem[] Particle_Systems;
        private Vector3 Spawn_Point;
        private int Seed;

        void Start()
        {
            Particle_Systems = GetComponentsInChildren<ParticleSystem>();
            Particle_System = Particle_Systems[0];
        }

        public void SpawnParticles(Vector3 position)
        {
            Spawn_Point = position;

            /// to mix particle variation
            Seed = Random.Range(0, 9999);

            Particle_System.Stop();
            Particle_System.Play();
        }

        void UpdateParticleSystem(ParticleSystem particle_system)
        {
            if (particle_system.IsAlive() == false) {
                return;
            }

            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particle_system.maxParticles];

            int num_particles = particle_system.GetParticles(particles);

            Vector3 spawn_point = this.Spawn_Point;
            // The spawn point takes the system's z, so particles travel in that system's z-plane.
            spawn_point.z = particle_system.transform.position.z;

            Quaternion rotate_matrix = Quaternion.AngleAxis(90, Vector3.forward);

            for (int i = 0; i < num_particles; ++i) {

                float normalized_time = 0;
                float size = 0;

                // Life fraction runs from 0 at birth to 1 at death, before being reshaped by the
                // curve.
                normalized_time = 1 - (particles[i].remainingLifetime / particles[i].startLifetime);
                normalized_time = Movement_Curve.Evaluate(normalized_time);

                /// low center, wider edge 
                size = (Size) - Mathf.Max(normalized_time - 0.9f, 0) * (Size * 10);

                /// movement
                Vector3 position = Vector3.Lerp(spawn_point, particle_system.transform.position, normalized_time);
                // The direction toward the system is turned 90 degrees about Z, giving a sideways
                // axis in the XY plane.
                Vector3 rotation_axis = rotate_matrix * Vector3.Normalize(particle_system.transform.position - position);

                /// rotating direction(+/-)
                float rotation_direction = i % 2 == 0 ? -1 : 1;

                /// variation
                Random.seed = Seed;
                // Reseeding before every particle makes Random.Range return the same value for all
                // particles until the next SpawnParticles, so variation comes from i*i. PingPong
                // keeps the factor within 0.5 to 2.5.
                float rotation_power = Particle_Curve.Evaluate(normalized_time) * (Mathf.PingPong(i * i * Random.Range(1f, 100f), 2) + 0.5f);

                particles[i].position = position + rotation_direction * rotation_axis * rotation_power;
                // With Size 0.6, size stays 0.6 up to time 0.9; at 0.95 it is 0.6 - 0.05 * 6 =
                // 0.3, and at 1 it reaches 0.
                particles[i].size = size;
            }

            particle_system.SetParticles(particles, num_particles);
        }

        void LateUpdate()
        {
            for(int i = 0; i < Particle_Systems.Length; i++)
            {
                UpdateParticleSystem(Particle_Systems[i]);
            }
        }
    }
}
