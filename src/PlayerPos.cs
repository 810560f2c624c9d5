/*
 * Serializable player position tagged with a user id; GetPos rebuilds it as a Vector3.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerPos
{
    public string UserId;

    public float vx;
    public float vy;

    public float vz;


    public Vector3 GetPos()
    {
        return new Vector3(vx, vy, vz);
    }
}
