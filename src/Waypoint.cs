/*
 * Serializable pair of a target Transform and a float wait time.
 */
using UnityEngine;

[System.Serializable]
public class Waypoint
{
    public Transform transform;
    public float waitTime;
}
