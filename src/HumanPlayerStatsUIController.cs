/*
 * Adds the human-only parts of the player stats overlay: nickname, king crown, perk icons and a
 * timed smile. Setup must run first; it stores the player as a HumanPlayerController, resets perk
 * state, and hides perks and smile. Each DoLateUpdate then runs the base update and refreshes
 * nickname, perks and smile in that order. Being king shows the crown, swaps health bar and
 * nickname scales and tints the health bar. Perk icons are rebuilt only when the perk list
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


using Extensions;


public class HumanPlayerStatsUIController : PlayerStatsUIController
{

	[UnityEngine.SerializeField]
	protected UILabel nicknameLabel;
	[SerializeField]
	protected Transform nicknameGroupTransform;
	[SerializeField]
	protected UISprite crownIconSprite;
	[SerializeField]
	protected SmileUIController smileController;
	public SmileUIController SmileController { get { return smileController; } }
	[SerializeField]
	protected Color userTeamNicknameColor = Color.white;
	[SerializeField]
	protected Color userTeamNicknameBorderColor = Color.white;
	[SerializeField]
	protected Color opponentTeamNicknameColor = Color.white;
	[SerializeField]
	protected Color opponentTeamNicknameBorderColor = Color.white;
	[SerializeField]
	protected Vector3 defaultHealthBarLocalScale = Vector3.one;
	[SerializeField]
	protected Vector3 kingHealthBarLocalScale = Vector3.one;
	[SerializeField]
	protected Vector3 defaultNicknameLocalScale = Vector3.one;
	[SerializeField]
	protected Vector3 kingNicknameLocalScale = Vector3.one;
	[SerializeField]
	protected Color kingHealthColor = Color.green;

	[SerializeField]
	protected UIAnchor2D smileAnchor;

	[SerializeField]
	protected UIGridExt perksGrid;


	/// <summary>
	/// Maps each perk type to its icon cell, built from the current perk list; a duplicated perk
	/// keeps only the later cell.
	/// </summary>
	private Dictionary<EPerkType, HumanPlayerPerkCellUIController> perksControllers = new Dictionary<EPerkType, HumanPlayerPerkCellUIController>();
	/// <summary>
	/// Holds a copy of the last perk list seen, compared in order, so the same perks in a new order
	/// also trigger a rebuild.
	/// </summary>
	private List<EPerkType> lastActivePerks = new List<EPerkType>();

	/// <summary>
	/// Perks whose icons hide while the player has no armor points.
	/// </summary>
	private readonly List<EPerkType> armorPerksTypes = new List <EPerkType>()
	{
		EPerkType.DAMAGE_REDUCE_20,
		EPerkType.DAMAGE_REDUCE_40
	};

	private HumanPlayerController humanPlayerController;


	/// <summary>
	/// True when any armor perk has a cell among the current perk icons.
	/// </summary>
	protected bool HasArmorPerk
	{
		get
		{
			if (perksControllers != null && perksControllers.Count > 0)
			{
				for (int i = 0; i < armorPerksTypes.Count; i++)
				{
					if (perksControllers.ContainsKey(armorPerksTypes[i]))
					{
						return true;
					}
				}
			}

			return false;
		}
	}


	protected override void DoLateUpdate()
	{
		base.DoLateUpdate();

		UpdateNickname();
		UpdatePerks();
		UpdateSmile();
	}


	public override void Setup(PlayerController playerController)
	{
		base.Setup(playerController);

		// The explicit cast throws if a non-null player is not a HumanPlayerController.
		humanPlayerController = (HumanPlayerController)playerController;

		NGUITools.SetActive(perksGrid.gameObject, false);
		perksControllers.Clear();
		lastActivePerks.Clear();
		
		NGUITools.SetActive(nicknameLabel.cachedGameObject, !humanPlayerController.isMe);
			
		if (smileAnchor != null)
		{
			smileAnchor.enabled = true;
		}

		NGUITools.SetActive(smileController.CachedGameObject, false);
	}


	private void UpdateSmile()
	{
		if (smileController != null && NGUITools.GetActive(smileController.CachedGameObject))
		{
			// IsHideSent lets the 0.2 s fade-out start only once; the smile is deactivated when it
			// ends.
			if (smileController.IsLifeTimeOver && !smileController.IsHideSent)
			{
				smileController.IsHideSent = true;

				EventDelegate onFinished = new EventDelegate(() => 
				{
					NGUITools.SetActive(smileController.CachedGameObject, false);
				});
				smileController.FadeGameObject(true, true, true, 0.2f, 0.0f, onFinished);
			}
		}
	}


	public override void UpdateHealthBar()
	{
		base.UpdateHealthBar();

		// Runs after the base sets the bar, so the king color overrides it.
		if (humanPlayerController != null && humanPlayerController.isKing)
		{
			healthBar.foregroundWidget.color = kingHealthColor;
		}
	}

	
	private void UpdateNickname()
	{
		// Nickname and crown show only for a living, non-evacuated player whose object is active;
		// otherwise both are hidden.
		if (humanPlayerController != null && !humanPlayerController.isDead && !humanPlayerController.isEvacuated && NGUITools.GetActive(humanPlayerController.CachedGameObject))
		{
			if (!humanPlayerController.isMe)
			{
				string nickname = GameLogic.Instance.UsersManager.GetUserNickname(humanPlayerController.userId);
				// The text is set only when it changed, while the team colors are reapplied each
				// call.
				if (nicknameLabel.text != nickname)
				{
					nicknameLabel.InitializeLabelWithTextSafely(nickname);
				}
				nicknameLabel.color = GameLogic.Instance.UsersManager.IsUserTeammate(humanPlayerController.userId) ? userTeamNicknameColor : opponentTeamNicknameColor;
				nicknameLabel.effectColor = GameLogic.Instance.UsersManager.IsUserTeammate(humanPlayerController.userId) ? userTeamNicknameBorderColor : opponentTeamNicknameBorderColor;

				if (!NGUITools.GetActive(nicknameLabel.cachedGameObject))
				{
					NGUITools.SetActive(nicknameLabel.cachedGameObject, true);
				}
			}
			else
				if (NGUITools.GetActive(nicknameLabel.cachedGameObject))
			{
				NGUITools.SetActive(nicknameLabel.cachedGameObject, false);
			}

			if (NGUITools.GetActive(crownIconSprite.cachedGameObject) != humanPlayerController.isKing)
			{
				NGUITools.SetActive(crownIconSprite.cachedGameObject, humanPlayerController.isKing);
			}

			// Scales are applied every call, so a change in king status shows at once.
			healthBar.cachedTransform.localScale = humanPlayerController.isKing ? kingHealthBarLocalScale : defaultHealthBarLocalScale;
			nicknameGroupTransform.localScale = humanPlayerController.isKing ? kingNicknameLocalScale : defaultNicknameLocalScale;
		}
		else
		{
			if (NGUITools.GetActive(nicknameLabel.cachedGameObject))
			{
				NGUITools.SetActive(nicknameLabel.cachedGameObject, false);
			}
			if (NGUITools.GetActive(crownIconSprite.cachedGameObject))
			{
				NGUITools.SetActive(crownIconSprite.cachedGameObject, false);
			}
		}
    }


	private void UpdatePerks()
	{
		// Perk icons show only while the player holds a hand weapon and has at least one active
		// perk.
		if (humanPlayerController != null && !humanPlayerController.isDead && !humanPlayerController.isEvacuated && humanPlayerController.CurrentWeaponController != null && NGUITools.GetActive(humanPlayerController.CachedGameObject))
		{
			if (humanPlayerController.CurrentWeaponController.IsHandWeapon)
			{
				if (humanPlayerController.activePerks != null && humanPlayerController.activePerks.Count > 0)
				{
					if (!NGUITools.GetActive(perksGrid.gameObject))
					{
						NGUITools.SetActive(perksGrid.gameObject, true);
					}

					// Rebuild: one cloned cell per perk, paired by index. Cells without the
					// component and UNDEFINED perks are neither set up nor registered.
					if (!lastActivePerks.SequenceEqual(humanPlayerController.activePerks))
					{
						lastActivePerks = new List<EPerkType>(humanPlayerController.activePerks);
						perksControllers.Clear();

						List<GameObject> cells = UIManager.CloneChildrens(perksGrid.transform, humanPlayerController.activePerks.Count);
						for (int i = 0; i < cells.Count; i++)
						{
							GameObject cell = cells[i];
							HumanPlayerPerkCellUIController humanPlayerPerkCell = cell.GetComponent<HumanPlayerPerkCellUIController>();
							EPerkType perkType = humanPlayerController.activePerks[i];
							if (humanPlayerPerkCell && perkType != EPerkType.UNDEFINED)
							{
								humanPlayerPerkCell.Setup(perkType);
								perksControllers[perkType] = humanPlayerPerkCell;
							}
						}
						perksGrid.Reposition();
					}

					// Runs every call so armor icons follow armor points even when the perk list
					// is unchanged.
					CheckArmorPerks();
				}
				else
				{
					if (NGUITools.GetActive(perksGrid.gameObject))
					{
						NGUITools.SetActive(perksGrid.gameObject, false);
					}
				}
			}
			else
			{
				if (NGUITools.GetActive(perksGrid.gameObject))
				{
					NGUITools.SetActive(perksGrid.gameObject, false);
				}
			}
		}
		else
		{
			if (NGUITools.GetActive(perksGrid.gameObject))
			{
				NGUITools.SetActive(perksGrid.gameObject, false);
			}
		}
	}


	/// <summary>
	/// With an armor perk present, armor points of exactly 0 hide its icons and any other value
	/// shows them. The grid is repositioned only when an icon toggles. Example: with
	/// DAMAGE_REDUCE_20 active, armor falling to 0 hides its icon and repositions the grid; nonzero
	/// armor shows it again.
	/// </summary>
	private void CheckArmorPerks()
	{
		if (HasArmorPerk)
		{
			if (humanPlayerController.armorPoints == 0)
			{
				for (int i = 0; i < armorPerksTypes.Count; i++)
				{
					if (perksControllers.ContainsKey(armorPerksTypes[i]))
					{
						if (perksControllers[armorPerksTypes[i]] && NGUITools.GetActive(perksControllers[armorPerksTypes[i]]))
						{
							NGUITools.SetActive(perksControllers[armorPerksTypes[i]].CachedGameObject, false);
							perksGrid.Reposition();
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < armorPerksTypes.Count; i++)
				{
					if (perksControllers.ContainsKey(armorPerksTypes[i]))
					{
						if (perksControllers[armorPerksTypes[i]] && !NGUITools.GetActive(perksControllers[armorPerksTypes[i]]))
						{
							NGUITools.SetActive(perksControllers[armorPerksTypes[i]].CachedGameObject, true);
							perksGrid.Reposition();
						}
					}
				}
			}
		}
	}

}
