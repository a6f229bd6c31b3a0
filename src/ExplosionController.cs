/*
 * Serializable settings records that pair an explosion type with a distance band. One holds the
 * range of impulse power, the other the range of shake period and magnitude.
 */
using UnityEngine;

[System.Serializable]
public class ExplosionImpulseData
{
    public string explosioName;
    public EExplosionType explosionType;
    public float minImpulseDistance = 0;
    public float maxImpulseDistance = 5;
    public float impulsePowerMin = 0;
    public float impulsePowerMax = 800;
}

[System.Serializable]
public class ExplosionShakeData
{
    public string explosioName;
    public EExplosionType explosionType;
    public float minShakeDistance = 1.5f;
    public float maxShakeDistance = 15;

    /// <summary>
    /// Period and magnitude are each a min/max pair, like the distance band above them.
    /// </summary>
    public float periodMin = 0.002f;
    public float periodMax = 0.04f;

    public float deltaMagnitudeMin = 0.064f;
    public float deltaMagnitudeMax = 0.85f;

}
