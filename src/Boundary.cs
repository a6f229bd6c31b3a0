/*
 * Serializable pair of 2D vectors, min and max, both starting at zero.
 */
#region

using System;
using UnityEngine;

#endregion

[Serializable]
public class Boundary
{
    #region Public members

    public Vector2 min = Vector2.zero;
    public Vector2 max = Vector2.zero;

    #endregion
}
