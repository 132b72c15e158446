/*
 * Serializable record that pairs a ParticipantData with three float values, x, y and z, all set by
 * its constructor.
 */
using UnityEngine;

[System.Serializable]
public class PlayerUpdateAction
{
    public ParticipantData pd;
    public float x, y, z;

    public PlayerUpdateAction(ParticipantData pd, float x, float y, float z)
    {
        this.pd = pd;
        this.x = x;
        this.y = y;
        this.z = z;
    }
}
