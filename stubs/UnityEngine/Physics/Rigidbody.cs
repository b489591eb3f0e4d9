// Stands in for Unity's Rigidbody: its settings and the forces applied to it are recorded; nothing is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 angularVelocity { get; set; }
        public Vector3 centerOfMass { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;

        /// <summary>A force given to AddForceAtPosition.</summary>
        public struct AppliedForce
        {
            public Vector3 force;
            public Vector3 position;
            public ForceMode mode;
        }

        /// <summary>Host side: every AddForceAtPosition call so far, in order.</summary>
        [NonSerialized] public List<AppliedForce> appliedForces = new List<AppliedForce>();

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AppliedForce f;
            f.force = force;
            f.position = position;
            f.mode = mode;
            appliedForces.Add(f);
        }
    }
}
