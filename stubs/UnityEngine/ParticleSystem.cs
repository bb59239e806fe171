// Stands in for the engine's ParticleSystem: plain, it draws nothing, but it keeps the play state over time so that
// effects end: a system plays for its duration (or loops), stops emitting, and is alive until its last particles'
// lifetime has passed, all at its simulation speed. While playing it emits particles at its rate from the engine's
// default shape, a cone along the system's forward (base radius 1, 25 degrees), each at the start speed with its start
// size and colour for its lifetime, kept in the system's local space (or the world's, for World); GetParticles reads them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
    }

    public class ParticleSystem : Component
    {
        static readonly List<ParticleSystem> s_Running = new List<ParticleSystem>();

        internal float m_Duration = 1f;
        internal float m_Lifetime = 0.5f;
        internal bool m_Loop;
        internal bool m_PlayOnAwake = true;
        internal float m_SimulationSpeed = 1f;
        internal float m_Rate = 10f;
        internal Color m_StartColor = Color.white;
        internal ParticleSystemSimulationSpace m_Space;
        const float StartSpeed = 5f, StartSize = 1f;
        readonly List<Particle> m_Particles = new List<Particle>();
        float m_Emit;
        int m_Emitted;
        bool m_Playing;
        float m_Time;
        float m_StopTime = -1f;

        public struct Particle
        {
            public Vector3 position { get; set; }
            internal float m_Size, m_Age;
            internal Color32 m_Color;
            internal Vector3 m_Velocity;

            public float GetCurrentSize(ParticleSystem system)
            {
                return m_Size;
            }

            public Color32 GetCurrentColor(ParticleSystem system)
            {
                return m_Color;
            }
        }

        public struct MinMaxGradient
        {
            internal Color m_Color;

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient { m_Color = color };
            }
        }

        public struct MainModule
        {
            internal ParticleSystem m_System;

            public float simulationSpeed
            {
                get { return m_System.m_SimulationSpeed; }
                set { m_System.m_SimulationSpeed = value; }
            }

            public MinMaxGradient startColor
            {
                get { return m_System.m_StartColor; }
                set { m_System.m_StartColor = value.m_Color; }
            }

            public ParticleSystemSimulationSpace simulationSpace
            {
                get { return m_System.m_Space; }
                set { m_System.m_Space = value; }
            }

            // The host's part: how the builder sets an effect up, as its asset would.
            public bool loop
            {
                get { return m_System.m_Loop; }
                set { m_System.m_Loop = value; }
            }

            public bool playOnAwake
            {
                get { return m_System.m_PlayOnAwake; }
                set { m_System.m_PlayOnAwake = value; }
            }
        }

        public struct EmissionModule
        {
            internal ParticleSystem m_System;

            public float rateOverTimeMultiplier
            {
                get { return m_System.m_Rate; }
                set { m_System.m_Rate = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule { m_System = this }; }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule { m_System = this }; }
        }

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public bool isStopped
        {
            get { return !m_Playing; }
        }

        bool HasParticles
        {
            get { return m_StopTime >= 0f && m_Time - m_StopTime < m_Lifetime; }
        }

        IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                if (!ps.m_Playing)
                {
                    ps.m_Playing = true;
                    ps.m_Time = 0f;
                    ps.m_StopTime = -1f;
                }
                if (!s_Running.Contains(ps))
                    s_Running.Add(ps);
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
                if (ps.m_Playing)
                {
                    ps.m_Playing = false;
                    ps.m_StopTime = ps.m_Time;
                }
        }

        public void Clear(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.m_Particles.Clear();
                if (!ps.m_Playing)
                    ps.m_StopTime = -1f;
            }
        }

        public bool IsAlive(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
                if (ps.m_Playing || ps.HasParticles)
                    return true;
            return false;
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Mathf.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, n);
            return n;
        }

        void Simulate(float dt)
        {
            for (int i = m_Particles.Count - 1; i >= 0; i--)
            {
                var p = m_Particles[i];
                p.m_Age += dt;
                p.position += p.m_Velocity * dt;
                if (p.m_Age >= m_Lifetime)
                    m_Particles.RemoveAt(i);
                else
                    m_Particles[i] = p;
            }
            for (m_Emit += m_Playing ? m_Rate * dt : 0f; m_Emit >= 1f; m_Emit--)
            {
                // The cone's base (radius 1) filled by the golden angle, each tilted out by its distance from the axis,
                // so a run is the same every time.
                int k = m_Emitted++;
                float reach = Mathf.Sqrt(k * 0.618034f % 1f), turn = k * 137.5f * Mathf.Deg2Rad, tilt = 25f * Mathf.Deg2Rad * reach;
                var ring = new Vector3(Mathf.Cos(turn), Mathf.Sin(turn), 0f);
                var dir = ring * Mathf.Sin(tilt) + new Vector3(0f, 0f, Mathf.Cos(tilt));
                bool world = m_Space == ParticleSystemSimulationSpace.World;
                var c = m_StartColor;
                m_Particles.Add(new Particle
                {
                    position = world ? transform.TransformPoint(ring * reach) : ring * reach,
                    m_Velocity = (world ? transform.rotation * dir : dir) * StartSpeed,
                    m_Size = StartSize,
                    m_Color = new Color32((byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255), (byte)(c.a * 255)),
                });
            }
        }

        internal override void HostEnable()
        {
            if (m_PlayOnAwake)
                Play(false);
        }

        internal override void HostDisable()
        {
            m_Particles.Clear();
            m_Playing = false;
            m_StopTime = -1f;
            s_Running.Remove(this);
        }

        internal static void Tick(float deltaTime)
        {
            foreach (var ps in s_Running.ToArray())
            {
                if (!ps)
                {
                    s_Running.Remove(ps);
                    continue;
                }
                ps.m_Time += deltaTime * ps.m_SimulationSpeed;
                ps.Simulate(deltaTime * ps.m_SimulationSpeed);
                if (ps.m_Playing && !ps.m_Loop && ps.m_Time >= ps.m_Duration)
                {
                    ps.m_Playing = false;
                    ps.m_StopTime = ps.m_Duration;
                }
                if (!ps.m_Playing && !ps.HasParticles)
                {
                    ps.m_Particles.Clear();
                    s_Running.Remove(ps);
                }
            }
        }
    }
}
