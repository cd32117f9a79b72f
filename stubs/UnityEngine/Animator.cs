// Stands in for the engine's Animator: parameters, and timed states so that scripts waiting on a
// state see it start and end.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        /// <summary>Length in seconds of each state's clip.</summary>
        public float length = 1f;
    }

    public struct AnimatorStateInfo
    {
        internal readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public bool IsName(string name)
        {
            return state == name;
        }
    }

    /// <summary>
    /// A trigger, or a bool set true, enters the state of that name ("controller_Name" when the
    /// controller has a name); it plays for the clip length (0.5 s without a controller), then
    /// the animator is back in "Default".
    /// </summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        [NonSerialized]
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();

        [NonSerialized]
        private string state = "Default";

        [NonSerialized]
        private double stateEnd;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            if (value)
            {
                Enter(name);
            }
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        /// <summary>
        /// No state here follows integer or float parameters.
        /// </summary>
        public void SetInteger(string name, int value)
        {
        }

        public void SetFloat(string name, float value)
        {
        }

        public void SetTrigger(string name)
        {
            Enter(name);
        }

        public void Play(string stateName)
        {
            state = stateName;
            stateEnd = Engine.time + (runtimeAnimatorController != null ? runtimeAnimatorController.length : 0.5f);
        }

        private void Enter(string name)
        {
            bool named = runtimeAnimatorController != null && !string.IsNullOrEmpty(runtimeAnimatorController.name);
            Play(named ? runtimeAnimatorController.name + "_" + name : name);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (Engine.time >= stateEnd - 1e-6)
            {
                state = "Default";
            }
            return new AnimatorStateInfo(state);
        }
    }
}
