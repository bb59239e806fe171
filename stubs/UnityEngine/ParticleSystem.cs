// Stands in for the engine's ParticleSystem: plain, it draws nothing, but it keeps the play state over time so that
// effects end: a system plays for its duration (or loops), stops emitting, and is alive until its last particles'
// lifetime has passed, all at its simulation speed.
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
        bool m_Playing;
        float m_Time;
        float m_StopTime = -1f;

        public struct Particle
        {
            public Vector3 position { get; set; }
            internal float m_Size;
            internal Color32 m_Color;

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
            public float duration
            {
                get { return m_System.m_Duration; }
                set { m_System.m_Duration = value; }
            }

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

            public float startLifetime
            {
                get { return m_System.m_Lifetime; }
                set { m_System.m_Lifetime = value; }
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
                if (!ps.m_Playing)
                    ps.m_StopTime = -1f;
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
            return 0;
        }

        internal override void HostEnable()
        {
            if (m_PlayOnAwake)
                Play(false);
        }

        internal override void HostDisable()
        {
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
                if (ps.m_Playing && !ps.m_Loop && ps.m_Time >= ps.m_Duration)
                {
                    ps.m_Playing = false;
                    ps.m_StopTime = ps.m_Duration;
                }
                if (!ps.m_Playing && !ps.HasParticles)
                    s_Running.Remove(ps);
            }
        }
    }
}
