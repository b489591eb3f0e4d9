// Stands in for Unity's Animator: one layer of one-second states entered by trigger name, float parameters, speed, pause, the StateMachineBehaviours on it, and the bones its clips pose (held at one pose).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float time;

        /// <summary>Progress through the state: 0 on entry, 1 after one pass, growing on past 1.</summary>
        public float normalizedTime
        {
            get { return time; }
        }

        /// <summary>Animator.StringToHash of the state's name.</summary>
        public int shortNameHash
        {
            get { return hash; }
        }
    }

    /// <summary>A script the animator controller places on an animator; it gets OnStateUpdate every
    /// frame. It must hold no state of its own per animator.</summary>
    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public sealed class Animator : Behaviour
    {
        /// <summary>The state an animator is in before its first trigger.</summary>
        public const string EntryState = "Entry";

        [NonSerialized] float playSpeed = 1f;
        [NonSerialized] bool paused;
        [NonSerialized] AnimatorStateInfo current = StateFor(EntryState);
        [NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
        BehaviourList behaviours = new BehaviourList();
        List<Transform> bones = new List<Transform>();
        List<Vector3> bonePositions = new List<Vector3>();
        List<Quaternion> boneRotations = new List<Quaternion>();

        static AnimatorStateInfo StateFor(string name)
        {
            AnimatorStateInfo s = new AnimatorStateInfo();
            s.hash = StringToHash(name);
            return s;
        }

        /// <summary>Host side: puts a StateMachineBehaviour on this animator, as the animator
        /// controller would. Instantiate gives each copy its own copies of them.</summary>
        public void AddBehaviour(StateMachineBehaviour behaviour)
        {
            if (!IsNull(behaviour)) behaviours.list.Add(behaviour);
        }

        /// <summary>Host side: a bone the controller's clips pose, held at its present local pose
        /// (the clips' pose here): every frame, after Update, the animator writes it back.</summary>
        public void AddBone(Transform bone)
        {
            bones.Add(bone);
            bonePositions.Add(bone.localPosition);
            boneRotations.Add(bone.localRotation);
        }

        public float speed
        {
            get { return playSpeed; }
            set { playSpeed = value; }
        }

        /// <summary>Enters the state of that name at normalizedTime 0.</summary>
        public void SetTrigger(string name)
        {
            current = StateFor(name);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float f;
            return floats.TryGetValue(name, out f) ? f : 0f;
        }

        /// <summary>Pauses the animator (normalizedTime holds, behaviours are not updated).</summary>
        public void StartPlayback()
        {
            paused = true;
        }

        public void StopPlayback()
        {
            paused = false;
        }

        /// <summary>States are entered at once, so there is never a transition.</summary>
        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return current;
        }

        /// <summary>The state being blended into: none, since there are no transitions.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        /// <summary>A name's hash: the CRC-32 of its UTF-8 bytes.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        /// <summary>One frame: the bones take their pose, time moves on by speed × deltaTime, then
        /// every behaviour gets OnStateUpdate for the current state.</summary>
        internal void Step()
        {
            for (int i = 0; i < bones.Count; i++)
            {
                if (IsNull(bones[i])) continue;
                bones[i].localPosition = bonePositions[i];
                bones[i].localRotation = boneRotations[i];
            }
            if (paused) return;
            current.time += playSpeed * Time.deltaTime;
            foreach (StateMachineBehaviour b in behaviours.list.ToArray())
            {
                if (IsNull(b) || destroyed) continue;
                try
                {
                    b.OnStateUpdate(this, current, 0);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>The behaviours on an animator; Instantiate gives the copy its own copies.</summary>
        sealed class BehaviourList : IInstantiateCopy
        {
            internal List<StateMachineBehaviour> list = new List<StateMachineBehaviour>();

            public object CopyFor(Func<Object, Object> remap)
            {
                BehaviourList copy = new BehaviourList();
                foreach (StateMachineBehaviour b in list)
                {
                    if (!IsNull(b)) copy.list.Add((StateMachineBehaviour)Engine.Instantiate(b));
                }
                return copy;
            }
        }
    }
}
