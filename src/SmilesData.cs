using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Container for Smiles sprites data
/// </summary>
public static class SmilesData
{
    /// <summary>
    /// Dictorionary of smiles and sprites
    /// </summary>
    public static readonly Dictionary<ESmileType, string> SmileSpritesDictionary = new Dictionary<ESmileType, string>()
    {
        { ESmileType.ANGER, "Smile_Angry" },
        { ESmileType.FUCKUP, "Smile_Fuk" },
        { ESmileType.NO_GUN, "Smile_NoGun" },
        { ESmileType.POOL, "Smile_Poo" },
        { ESmileType.ROFL, "Smile_ROFL" }
    };
}
