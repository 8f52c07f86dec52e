/*
 * Serializable pair of one of four facing directions and a float length, editable in the
 * inspector.
 */
using UnityEngine;


[System.Serializable]
public class AnimLengthMap
{
    public enum eAnimDirection
    {
        kBackLeft, kBackRight, kFrontLeft, kFrontRight
    }

    public eAnimDirection direction;
    public float AnimLegth;
}
