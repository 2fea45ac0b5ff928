// Stand-in for the Unity engine's Animator and its state types: parameter values, layer weights and the state each layer plays, timed by the game clock (each state lasts one second, as no clips load).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        // A blank placeholder (Resources).
        internal RuntimeAnimatorController()
        {
        }
    }

    public class AnimationClip : Object
    {
        internal AnimationClip(string name)
        {
            this.name = name;
        }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        /// <summary>Whole part: loops done; fraction: progress in the current loop.</summary>
        public float normalizedTime { get; internal set; }
    }

    public class Animator : Behaviour
    {
        /// <summary>Clip length used for every state.</summary>
        internal const float StateLength = 1f;

        private sealed class LayerState
        {
            public string Name;
            public double Start;
            public float StartNormalized;
        }

        private Dictionary<string, object> parameters = new Dictionary<string, object>();
        private Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        [NonSerialized] private Dictionary<int, LayerState> layers;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>Sets the trigger; with no state graph loaded, firing it moves layer 0 into a state of that name from its start, and the trigger is used up.</summary>
        public void SetTrigger(string name)
        {
            parameters[name] = true;
            Enter(0, name, 0f);
            parameters[name] = false;
        }

        public void ResetTrigger(string name)
        {
            parameters[name] = false;
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            layerWeights[layerIndex] = weight;
        }

        /// <summary>Plays the state on the layer (-1: layer 0) from normalizedTime; without one, a state already playing keeps its time.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (layer < 0)
            {
                layer = 0;
            }
            var current = Layer(layer);
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (current.Name == stateName)
                {
                    return;
                }
                normalizedTime = 0f;
            }
            Enter(layer, stateName, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = Layer(layerIndex);
            return new AnimatorStateInfo { normalizedTime = s.StartNormalized + (float)((Time.time - s.Start) / StateLength) };
        }

        /// <summary>No transition is ever in progress, so this is always the empty state.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return default;
        }

        /// <summary>The clip of the layer's current state (named after it), or none before any state was entered.</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var s = Layer(layerIndex);
            return s.Name == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = new AnimationClip(s.Name) } };
        }

        /// <summary>Nothing is being recorded.</summary>
        public void StopRecording()
        {
        }

        private LayerState Layer(int index)
        {
            if (layers == null)
            {
                layers = new Dictionary<int, LayerState>();
            }
            LayerState s;
            if (!layers.TryGetValue(index, out s))
            {
                s = new LayerState { Start = Time.time };
                layers[index] = s;
            }
            return s;
        }

        private void Enter(int layer, string name, float normalizedTime)
        {
            var s = Layer(layer);
            s.Name = name;
            s.Start = Time.time;
            s.StartNormalized = normalizedTime;
        }
    }
}
