/*
 * Keeps an aim marker on the UI at AimDistance from a human player's projected screen position,
 * along the aim direction. Points go from the game camera's viewport through the UI camera into
 * this object's parent space, so the marker lines up with the 3D view. On each call,
 * RepositionAimUI (also reached through UpdateAim) hides, fades in, follows or fades out the
 * marker. For magazine weapons it also swaps between a lines group and a cooldown group and shows
 * the remaining shots. State kept in the private fields between calls makes each group switch and
 * the fade-out happen once per transition.
 */
using System.Linq;
using UnityEngine;


using Extensions;


public class AimUIController : CachedMonoBehaviour
{

	[UnityEngine.SerializeField]
	protected Transform aimLinesGroupTransform;
	[UnityEngine.SerializeField]
	protected Transform aimDisableGroupTransform;
	[SerializeField]
	protected UISprite aimFilledLinesSprite;
	[SerializeField]
	protected Camera gameUICamera;
	[SerializeField]
	protected UILabel leftShootsUILabel;
	[SerializeField]
	protected Color leftShootsUILabelDefaultColor = Color.white;
	[SerializeField]
	protected Color leftShootsUILabelDisableColor = Color.gray;
	[SerializeField]
	protected float maxAimDistance = 300.0f;


	/// <summary>
	/// In hold-aim mode maxAimDistance is scaled by the movement stick's magnitude, or used in full
	/// while that stick is idle. Otherwise it is scaled by the aim stick's magnitude, so an idle
	/// aim stick gives 0. Example: 300 with aim stick magnitude 0.5 gives 150.
	/// </summary>
	private float AimDistance
	{
		get
		{
			return GameLogic.Instance.inputControllsController.IsAimHoldMode ? 

			(GameLogic.Instance.inputControllsController.movementJoystick.Position.magnitude > 0.0f ? maxAimDistance * GameLogic.Instance.inputControllsController.movementJoystick.Position.magnitude : maxAimDistance)
			:
			maxAimDistance * GameLogic.Instance.inputControllsController.aimJoystick.Position.magnitude;
		}
	}


	/// <summary>
	/// Set when the fade-out starts so later calls do not restart it; cleared on fade-in.
	/// </summary>
	private bool aimFading = false;
	private float currentAimMoveVelocity = 0.0f;
	/// <summary>
	/// After the first follow update this holds the whole offset (direction times AimDistance), not
	/// a unit vector.
	/// </summary>
	private Vector3 lastAimDirection = Vector3.zero;
	/// <summary>
	/// Starts at -1 so the first request to show 0 shots is not skipped by the cooldown branch's
	/// check.
	/// </summary>
	private int lastShowedShootsCount = -1;
	/// <summary>
	/// These two flags record which group was last switched on, so each group is toggled once per
	/// cooldown change; both are cleared when aim ends.
	/// </summary>
	private bool wasAppearedAimDisableGroup = false;
	private bool wasAppearedAimDefaultGroup = false;


	public void HideAim()
	{
		NGUITools.SetActive(CachedGameObject, false);
	}


	public void UpdateAim(HumanPlayerController humanPlayerController)
	{
		RepositionAimUI(humanPlayerController);
	}


	private void ShowShootsCount(int shootsCount, Color color)
	{
		lastShowedShootsCount = shootsCount;
		if (!NGUITools.GetActive(leftShootsUILabel.cachedGameObject))
		{
			NGUITools.SetActive(leftShootsUILabel.cachedGameObject, true);
		}

		leftShootsUILabel.InitializeLabelWithTextSafely(shootsCount.ToString());
		leftShootsUILabel.color = color;
	}


	private void HideShootsCount()
	{
		if (NGUITools.GetActive(leftShootsUILabel.cachedGameObject))
		{
			NGUITools.SetActive(leftShootsUILabel.cachedGameObject, false);
		}
	}


	/// <summary>
	/// A missing, dead or evacuated player, or a weapon that is not an aiming shoot weapon,
	/// deactivates the marker at once. Only losing AimActive fades it out.
	/// </summary>
	public void RepositionAimUI(HumanPlayerController humanPlayerController)
	{
		if (CachedTransform)
		{
			if (humanPlayerController && !humanPlayerController.isDead && !humanPlayerController.isEvacuated)
			{
				if (humanPlayerController.CurrentWeaponController && humanPlayerController.CurrentWeaponController.IsShootWeapon && humanPlayerController.CurrentWeaponController.IsAimingWeapon)
				{
					if (humanPlayerController.AimActive)
					{
						Vector3 humanUILocalPosition = GetHumanUILocalPosition(humanPlayerController);
						Vector3 aimDirection = GetAimDirection(humanPlayerController);

						// First call after the marker was inactive: it fades in over 0.1 s and is
						// placed straight at the target, without smoothing.
						if (!NGUITools.GetActive(CachedGameObject))
						{
							NGUITools.SetActive(CachedGameObject, true);

							// Runs when the fade-in ends. If the cooldown group is already shown
							// by then, it shows 0 shots in the disable color.
							EventDelegate onFinished = new EventDelegate(() =>
								{
									if (humanPlayerController.HasWeaponWithMagazineReload)
									{
										ShowShootsCount(wasAppearedAimDisableGroup ? 0 : humanPlayerController.ShootCount, wasAppearedAimDisableGroup ? leftShootsUILabelDisableColor : leftShootsUILabelDefaultColor);
									}
									else
									{
										HideShootsCount();
									}
								});
							FadeGameObject(CachedGameObject, false, true, true, 0.1f, 0.0f, onFinished);

							aimFading = false;

							Vector3 selfPosition = humanUILocalPosition + aimDirection * AimDistance;
							selfPosition.z = 0.0f;
							CachedTransform.localPosition = selfPosition;
						}
						else
						{
							// Both directions become signed angles from up, and the result is
							// rebuilt as Vector3.up rotated about Z and scaled by AimDistance,
							// ready to add as the offset.
							float fromAimAngle = GetUIAngle(new Vector2(lastAimDirection.x, lastAimDirection.y));
							float toAimAngle = GetUIAngle(new Vector2(aimDirection.x, aimDirection.y));
							float aimAngle = Mathf.SmoothDampAngle(fromAimAngle, toAimAngle, ref currentAimMoveVelocity, 0.0f);
							lastAimDirection = Quaternion.Euler(0, 0, aimAngle) * Vector3.up * AimDistance;

							Vector3 selfPosition = humanUILocalPosition + lastAimDirection;
							selfPosition.z = 0.0f;
							CachedTransform.localPosition = selfPosition;
						}

						// ShootCooldownProgress below 1 means the next shot is not ready. The fill
						// then tracks CooldownProgress each call, and the count shows 0, written
						// once.
						if (humanPlayerController.HasWeaponWithMagazineReload)
						{
							if (humanPlayerController.ShootCooldownProgress < 1.0f)
							{
								if (wasAppearedAimDefaultGroup)
								{
									wasAppearedAimDefaultGroup = false;
								}
								if (!wasAppearedAimDisableGroup)
								{
									wasAppearedAimDisableGroup = true;
									NGUITools.SetActive(aimLinesGroupTransform.gameObject, false);
									NGUITools.SetActive(aimDisableGroupTransform.gameObject, true);
								}

								if (lastShowedShootsCount != 0)
								{
									ShowShootsCount(0, leftShootsUILabelDisableColor);
								}

								aimFilledLinesSprite.fillAmount = humanPlayerController.CurrentWeaponController.CooldownProgress;
							}
							else
							{
								if (wasAppearedAimDisableGroup)
								{
									wasAppearedAimDisableGroup = false;
								}
								if (!wasAppearedAimDefaultGroup)
								{
									wasAppearedAimDefaultGroup = true;
									NGUITools.SetActive(aimDisableGroupTransform.gameObject, false);
									NGUITools.SetActive(aimLinesGroupTransform.gameObject, true);
									HideAimBorder();
								}

								// Ready state: the real count is rewritten each call;
								// HideAimBorder above cleared the fill once on entry.
								ShowShootsCount(humanPlayerController.ShootCount, leftShootsUILabelDefaultColor);
							}
						}
						else
						{
							NGUITools.SetActive(aimDisableGroupTransform.gameObject, false);
							NGUITools.SetActive(aimLinesGroupTransform.gameObject, true);

							HideShootsCount();
							HideAimBorder();
						}
					}
					else
						if (!aimFading)
					{
						// Aim released: clearing both flags makes the next activation toggle the
						// groups again. The groups hide at once, and the object deactivates when
						// the fade-out ends.
						if (wasAppearedAimDefaultGroup)
						{
							wasAppearedAimDefaultGroup = false;
						}
						if (wasAppearedAimDisableGroup)
						{
							wasAppearedAimDisableGroup = false;
						}

						aimFading = true;
						EventDelegate onFinished = new EventDelegate(() =>
							{
								NGUITools.SetActive(CachedGameObject, false);
							});
						FadeGameObject(CachedGameObject, true, true, true, 0.1f, 0.0f, onFinished);

						NGUITools.SetActive(aimDisableGroupTransform.gameObject, false);
						NGUITools.SetActive(aimLinesGroupTransform.gameObject, false);

						HideAimBorder();
					}
				}
				else
				{
					NGUITools.SetActive(CachedGameObject, false);
				}
			}
			else
			{
				NGUITools.SetActive(CachedGameObject, false);
			}
		}
	}


	/// <summary>
	/// Vector2.Angle is unsigned, so the sign of the cross product's Z picks the side. Example:
	/// (1,0) gives 90 with cross Z -1, so the result is -90. Quaternion.Euler(0,0,-90) turns up
	/// back into (1,0), matching the rebuild above.
	/// </summary>
	private float GetUIAngle(Vector2 toVector)
	{
		float angle = Vector2.Angle(Vector2.up, toVector);
		angle = (Vector3.Cross(Vector2.up, toVector).z > 0) ? angle : -angle;

		return angle;
	}


	private void HideAimBorder()
	{
		aimFilledLinesSprite.fillAmount = 0.0f;
	}


	/// <summary>
	/// Uses the input aim direction, or the player's forward flattened to XZ when input is zero. It
	/// marks a point one unit along it in the player's parent space at shoot height and maps it
	/// into UI space as GetHumanUILocalPosition does. It returns zero when the player, its
	/// transform or its parent is missing.
	/// </summary>
	private Vector3 GetAimDirection(HumanPlayerController humanPlayerController)
	{
		Vector3 resultDirection = Vector3.zero;

		if (humanPlayerController && humanPlayerController.CachedTransform && humanPlayerController.CachedTransform.parent)
		{
			Vector2 aimDirection = GameLogic.Instance.inputControllsController.AimDirection != Vector2.zero ? GameLogic.Instance.inputControllsController.AimDirection : new Vector2(humanPlayerController.CachedTransform.forward.x, humanPlayerController.CachedTransform.forward.z);
			Vector3 targetPoint = humanPlayerController.CachedTransform.parent.TransformPoint(humanPlayerController.CachedTransform.localPosition + new Vector3(aimDirection.x, 0.0f, aimDirection.y));
			targetPoint.y = humanPlayerController.CurrentWeaponController.ShootHeight;
			Vector3 targetViewportPoint = GameLogic.Instance.cameraController.mCamera.WorldToViewportPoint(targetPoint);
			// Zeroing viewport Z keeps the game camera's depth out of the UI camera's conversion.
			targetViewportPoint.z = 0.0f;
			Vector3 targetLocalPoint = CachedTransform.parent.InverseTransformPoint(gameUICamera.ViewportToWorldPoint(targetViewportPoint));
			Vector3 selfLocalPoint = GetHumanUILocalPosition(humanPlayerController);
			resultDirection = (targetLocalPoint - selfLocalPoint).normalized;
		}

		return resultDirection;
	}


	/// <summary>
	/// Needs the player transform to have a parent and a current weapon controller, as the position
	/// is raised to its shoot height.
	/// </summary>
	private Vector3 GetHumanUILocalPosition(HumanPlayerController humanPlayerController)
	{
		Vector3 humanLocalPosition = humanPlayerController.CachedTransform.parent.TransformPoint(humanPlayerController.CachedTransform.localPosition);
		humanLocalPosition.y = humanPlayerController.CurrentWeaponController.ShootHeight;
		Vector3 humanLocalViewportPosition = GameLogic.Instance.cameraController.mCamera.WorldToViewportPoint(humanLocalPosition);
		humanLocalViewportPosition.z = 0.0f;
		return CachedTransform.parent.InverseTransformPoint(gameUICamera.ViewportToWorldPoint(humanLocalViewportPosition));
	}


	/// <summary>
	/// With fromBeginning and toBeginning set, fade true runs alpha 1 to 0 and false runs 0 to 1;
	/// an unset end keeps the tween's current alpha. Sample(0) applies the start alpha before any
	/// delay.
	/// </summary>
	private void FadeGameObject(GameObject target, bool fade, bool fromBeginning, bool toBeginning, float duration, float delay, EventDelegate onFinished)
	{
		UIMultiAlphaTween tweener = UITweener.Begin<UIMultiAlphaTween>(target, duration);
		tweener.delay = delay;
		tweener.from = fromBeginning ? (fade ? 1.0f : 0.0f) : tweener.alpha;
		tweener.to = toBeginning ? (fade ? 0.0f : 1.0f) : tweener.alpha;
		tweener.Sample(0.0f, false);
		tweener.SetOnFinished(onFinished);
	}

}
