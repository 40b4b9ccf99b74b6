// Stand-in for the Unity engine: animation (Animator, AnimatorStateInfo, AnimatorClipInfo, AnimationClip, RuntimeAnimatorController).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class AnimationClip : Object
    {
        public bool isLooping { get; set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool loop { get; internal set; }
    }

    // No state machine: a played state is the current one and counts as finished at once.
    public class Animator : Behaviour
    {
        Dictionary<int, float> parameters_ = new Dictionary<int, float>();
        int state_;

        public static int StringToHash(string name) { byte[] b = Encoding.UTF8.GetBytes(name); return (int)Texture2D.Crc32(b, 0, b.Length); }

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public int layerCount { get { return 1; } }

        public void Play(int stateNameHash) { state_ = stateNameHash; }
        /// <summary>
        /// Switches state at once; the transition length is ignored, where Unity blends over it.
        /// </summary>
        public void CrossFade(int stateHashName, float normalizedTransitionDuration) { state_ = stateHashName; }
        public void SetBool(int id, bool value) { parameters_[id] = value ? 1f : 0f; }
        /// <summary>
        /// The trigger stays set: nothing resets it, unlike Unity, which clears it when a
        /// transition consumes it.
        /// </summary>
        public void SetTrigger(int id) { parameters_[id] = 1f; }
        public float GetFloat(int id) { parameters_.TryGetValue(id, out float v); return v; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { shortNameHash = state_, normalizedTime = 1f }; }
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }

        internal override void ResetEngineState() { base.ResetEngineState(); parameters_ = new Dictionary<int, float>(parameters_); }
    }
}
