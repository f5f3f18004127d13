// Stand-in for the game engine's animation types: a plain replacement written for these scripts, not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int hash;
        public float normalizedTime { get; internal set; }
        public float speed { get; internal set; }
        public int fullPathHash => hash;
        public bool IsName(string name) => Animator.StringToHash(name) == hash;
    }

    public class RuntimeAnimatorController : Object { }

    public class AnimatorOverrideController : RuntimeAnimatorController { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { speed = 1f };
        public void Play(int stateNameHash, int layer, float normalizedTime) { }
        public void SetTrigger(int id) { }
        public void ResetTrigger(int id) { }
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            public int maxParticles { get; set; }
        }

        public MainModule main => new MainModule();

        public void Play() { }
    }
}
