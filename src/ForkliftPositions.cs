/*
 * Registers itself in Dependencies on Awake and returns the position and forward direction of the
 * listed transform nearest to a given point.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spots where a stuck forklift can be put back on its wheels.
/// </summary>
public class ForkliftPositions : MonoBehaviour
{
    public struct PosRot
    {
        public Vector3 Position;
        public Vector3 Forward;
    }

    public List<Transform> Positions = new List<Transform>();

    void Awake()
    {
        Dependencies.Set<ForkliftPositions>(this);
    }

    public PosRot FindNearest(Vector3 position)
    {
        // Starting from element 0 means an empty list throws; the strict less-than keeps the
        // earliest of equally near spots, and squared distances rank the spots the same way real
        // distances would.
        Transform nearest = Positions[0];
        foreach (var t in Positions)
        {
            if ((t.position - position).sqrMagnitude < (nearest.position - position).sqrMagnitude)
                nearest = t;
        }

        return new PosRot { Position = nearest.position, Forward = nearest.forward };
    }
}
