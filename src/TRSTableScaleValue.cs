/*
 * Serializable entry pairing a float value with translate, rotate and scale vectors.
 */
using UnityEngine;

[System.Serializable]
public struct TRSTableScaleValue {

    public float value;

    public Vector3 translate;
    public Vector3 rotate;
    public Vector3 scale;
}
