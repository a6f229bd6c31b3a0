/*
 * Controls an ejected cartridge case. Setup reactivates it and throws it with a randomised spin
 * and impulse, and the first collision after each Setup plays the fall sound once. SleeveLifeTime
 * tells the spawner how long to keep the case before removing it.
 */
using System;
using UnityEngine;
using SyvaNix.Common;

[RequireComponent(typeof(Rigidbody))]
public class BaseSleeveController : CachedMonoBehaviour
{
	/// <summary>
	/// Filled on first use by the Rigidbody property; RequireComponent keeps the component present.
	/// </summary>
	private Rigidbody rigidbody_                     = null;
    private bool      isFallen                      = false;

	[SerializeField]
    protected AudioClip fallAudioClip                = null;
    [SerializeField]
    protected float speed                           = -1f;
    [SerializeField]
    protected Vector3 rotationEulerAngles           = Vector3.zero;
    [SerializeField]
    protected float sleeveLifeTime                  = 2.0f;



    /// <summary>
    /// Rigidbody.
    /// </summary>
    protected Rigidbody Rigidbody
    {
        get
        {
			rigidbody_ = null != rigidbody_ ? rigidbody_ : GetComponent<Rigidbody>();
			return rigidbody_;
        }
    }



    /// <summary>
    /// SleeveLifeTime.
    /// </summary>
    public float SleeveLifeTime
    {
        get
        {
            return sleeveLifeTime;
        }
    }



	/// <summary>
	/// Setup.
	/// </summary>
	/// <param name="direction">Direction.</param>
    /// <param name="parentVelocity">Скорость того, кто пустил гильзу.</param>
    public void Setup(Vector3 direction, Vector3 parentVelocity)
    {
        isFallen = false;
        gameObject.SetActive(true);
        if (null != Rigidbody)
        {
            // Velocity is cleared first so a reused sleeve starts from rest. Spin and push are
            // each scaled by a random factor between 0.8 and 1.2, and a negative speed, like the
            // default -1, throws against direction. Only 5% of the shooter's velocity is added:
            // moving at 10 units per second adds 0.5 to the impulse.
            Rigidbody.velocity  = Vector3.zero;
            Rigidbody.AddRelativeTorque(UnityEngine.Random.Range(0.8f, 1.2f) * rotationEulerAngles, ForceMode.Impulse);
            Rigidbody.AddForce(UnityEngine.Random.Range(0.8f, 1.2f) * direction.normalized * speed + parentVelocity * 0.05f, ForceMode.Impulse);
        }
    }



    /// <summary>
    /// OnCollisionEnter.
    /// </summary>
    /// <param name="collision">Collision.</param>
    void OnCollisionEnter(Collision collision)
    {
        // проигрываем звук только один раз
        if (!isFallen && fallAudioClip)
        {
            isFallen = true;
            AudioManager.PlaySfxClip(fallAudioClip, -1f, CachedTransform, 0f, false);
        }
    }
}
