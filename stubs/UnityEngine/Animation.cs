// Stand-in for the game engine's animation types: a plain replacement written for these scripts, not the engine.
// Every clip lasts 1 s: a state's normalizedTime grows by deltaTime each frame; a trigger enters the state
// named like it without "Trigger".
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
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        int state;
        float time;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                names[h] = name;
                return h;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { hash = state, normalizedTime = time, speed = 1f };

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            state = stateNameHash;
            time = normalizedTime;
        }

        public void SetTrigger(int id)
        {
            if (!names.TryGetValue(id, out string name) || !name.StartsWith("Trigger")) return;
            state = StringToHash(name.Substring("Trigger".Length));
            time = 0f;
        }

        // A trigger is taken at once, so none is left waiting.
        public void ResetTrigger(int id) { }

        internal override void EngineUpdate() => time += Time.deltaTime;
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
