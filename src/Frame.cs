/*
 * Plain pose holder pairing a world position with a rotation.
 */
using UnityEngine;

public class Frame
{
    public Vector3 Position;
    public Quaternion Rotation;
}
