/*
 * A developer overlay drawn with immediate-mode GUI on a fixed virtual canvas scaled to the
 * screen. It lets a tester switch server environments, enter and save a manual server setup, edit
 * currency, perks, gift timer, tutorial, skin and weapon state, trigger ads and tune camera and
 * joystick values. What it shows depends on the current screen name. Static properties publish the
 * panel's toggles, its on-screen rectangle and a measured frame rate, with defaults when no
 * instance exists. In the game screen, Update draws green boxes for the colliders of enabled
 * object types that are inside the camera view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Extensions;
using UnityEngine;

public class DevUI : MonoBehaviour
{
	/// <summary>
	/// Hard-wired to false, so callers that check it treat the overlay as switched off.
	/// </summary>
	static public bool IsEnabled { get { return false; } }

	#region Singleton

	private static DevUI instance;

	/// <summary>
	/// Lazy accessor. It calls Init only while instance is null and the app is not quitting, so
	/// nothing is set up again during shutdown.
	/// </summary>
	private static DevUI Instance
	{
		get { if (instance == null && !isShuttingDown) Init(); return instance; }
	}

	public static void Init()
	{
		
	}

	/// <summary>
	/// Destroys the instance's GameObject, immediately in the editor, and clears the reference. It
	/// then sets isShuttingDown so later Instance reads skip Init.
	/// </summary>
	private void OnApplicationQuit()
	{
		if(instance != null)
		{
			if(Application.isEditor)
			{
				DestroyImmediate(instance.gameObject);
			}
			else
			{
				Destroy(instance.gameObject);
			}
			instance = null;
		}
		isShuttingDown = true;
	}

	private static bool isShuttingDown;

	#endregion

	/// <summary>
	/// PlayerPrefs keys. Renaming any of them means earlier saved values can no longer be found.
	/// </summary>
	private const string devUIPreferedServerPPrefsKey = "devUIPreferedServerPPrefsKey";
	private const string manualServerHostPPrefsKey = "manualServerTcpHost";
	private const string manualServerTcpPortPPrefsKey = "manualServerTcpPort";
	private const string manualServerUdpPortPPrefsKey = "manualServerUdpPort";
	private const string manualServerHttpPortPPrefsKey = "manualServerHttpPort";
	private const string manualServerUsesSecureHttpFlagPPrefsKey = "manualServerUsesSecureHttp";
	private const string manualRestProtocolPPrefsKey = "manualRestProtocolString";
	private const string manualRestURLPPrefsKey = "manualRestURLString";
	private const string manualRestHttpPortPPrefsKey = "manualRestHttpPortString";
	private const string manualRestAPIKeyPPrefsKey = "manualRestAPIKeyString";
	private const string manualRestAPISecretPPrefsKey = "manualRestAPISecretString";

	/// <summary>
	/// Backing fields for the manual-server text boxes. They are saved to prefs as raw strings and
	/// parsed only when the config is applied.
	/// </summary>
	private bool manualServerUsesSecureHttpFlag;
	private GameConstants.ELocale currectLocale;
	private bool isSpectator;
	private bool isRagdollDisabled;
	private bool isVisible;
	private Rect lastScreenRect;
	private int currentFPS;
	private Coroutine refreshFontsCoroutine;

	private string manualServerHostString = string.Empty;
	private string manualServerTcpPortString = string.Empty;
	private string manualServerUdpPortString = string.Empty;
	private string manualServerHttpPortString = string.Empty;
	private string manualRestProtocolString = "http";
	private string manualRestURLString = string.Empty;
	private string manualRestHttpPortString = string.Empty;
	/// <summary>
	/// Placeholder credentials. ClearManualServerConfig does not reset these two.
	/// </summary>
	private string manualRestAPIKeyString = "YOUR_REST_API_KEY";
	private string manualRestAPISecretString = "YOUR_REST_API_SECRET";

	private EServerInstanceType preferedServer = EServerInstanceType.DEVELOP;
	/// <summary>
	/// Display label to enum value, for the server selection grid. The grid index is mapped back
	/// through ElementAt, which relies on Keys and Values enumerating in the same order.
	/// </summary>
	private Dictionary<string, EServerInstanceType> possibleServers = new Dictionary<string, EServerInstanceType>();
	private Dictionary<string, GameConstants.ELocale> possibleLocales = new Dictionary<string, GameConstants.ELocale>();
	/// <summary>
	/// Per-object-type debug-draw switches. Types missing from the dictionary count as off.
	/// </summary>
	private Dictionary<EObjectType, bool> devDrawObjects = new Dictionary<EObjectType, bool>();

	private string softMoneyString = "0";
	private string hardMoneyString = "0";
	/// <summary>
	/// Per-perk text buffers. Each is seeded once from the perk's count and then owned by its text
	/// field.
	/// </summary>
	private Dictionary<EPerkType, string> perksCountStrings = new Dictionary<EPerkType, string>();
	private string giftTimerString = "0";
	private Vector2 scrollPos = Vector2.zero;

	/// <summary>
	/// Virtual GUI canvas size. OnGUI scales everything from this size to the real screen.
	/// </summary>
	private float guiResolutionH = 422.40002f;
	private float guiResolutionW = 633.60004f;
	private float openButtonWidth = 80f;
	private float openButtonHeight = 50f;

	/// <summary>
	/// Sampling interval, in seconds, for FPSCounter.
	/// </summary>
	private static float fpsCounterFrequency = 0.5f;

	public bool ShouldDrawDebugBoundsFor(EObjectType objectType)
	{
		// Returns false for a type that has no entry, rather than throwing.
		return devDrawObjects.ContainsKey(objectType) ? devDrawObjects[objectType] : false;
	}
	private void Update()
	{
		// Bounds drawing only runs in the GameUI screen.
		if (!ScreensManager.Instance.CurrentScreenName.Equals("GameUI"))
		{
			return;
		}
		// Skips walking the world objects when no object type is switched on.
		if(devDrawObjects.Any(kv => kv.Value == true))
		{
			for (int i = 0; i < GameLogic.Instance.worldController.StaticGameWorldObjects.Count; i++ )
			{
				GameWorldObjectController item = GameLogic.Instance.worldController.StaticGameWorldObjects[i];
				ProcessDevUIForGameworldObject(item);
			}
			for (int i = 0; i < GameLogic.Instance.worldController.MMOItemGameWorldObjects.Count; i++) 
			{
				// The MMO items are read by position through Values.ElementAt, so every step
				// re-enumerates the collection up to index i.
				GameWorldObjectController item = GameLogic.Instance.worldController.MMOItemGameWorldObjects.Values.ElementAt(i);
				ProcessDevUIForGameworldObject(item);
			}
		}
	}

	private void ProcessDevUIForGameworldObject(GameWorldObjectController gameWorldObjectController)
	{
		// Only active child components are gathered, because includeInactive is false.
		BaseExportData [] components = gameWorldObjectController.GetComponentsInChildren<BaseExportData>(false);
		foreach (BaseExportData component in components)
		{
			if (Instance.ShouldDrawDebugBoundsFor(component.objectType))
			{
				// Frustum planes come from the gameplay camera and are used to cull boxes that are
				// off screen.
				Plane[] planes = GeometryUtility.CalculateFrustumPlanes(GameLogic.Instance.cameraController.mCamera);
				PlayerAnimatorController parentAnimatorController = NGUITools.FindInParents<PlayerAnimatorController>(component.gameObject);
				foreach (BoxCollider boxCollider in component.boxColliders)
				{
					if (boxCollider != null)
					{
						// Colliders under a PlayerAnimatorController are placed with that parent's
						// transform, and all others with their own transform. The box is built in
						// local space from center and size, so the transform decides where it
						// lands in the world.
						Transform t = parentAnimatorController != null ? parentAnimatorController.transform : boxCollider.transform;
						Bounds bounds = new Bounds(boxCollider.center, boxCollider.size);
						Bounds testBounds = t.TransformBounds(bounds);
						// Only boxes whose world-space bounds touch the view frustum are drawn.
						// The drawing call gets the local bounds plus the transform.
						if (GeometryUtility.TestPlanesAABB(planes, testBounds))
						{
							DevDraw.DebugLocalCube(t, bounds.size, Color.green, bounds.center);
						}
					}
				}
			}
		}
	}

	private void OnGUI()
	{		
		// Scale factors from the virtual canvas to real pixels. For example, a 1920x1080 screen
		// gives rw = 1920/633.6 ≈ 3.03 and rh = 1080/422.4 ≈ 2.56.
		float rh = Screen.height / guiResolutionH;
		float rw = Screen.width / guiResolutionW;
		
		// Pivoting at (0,0) scales the GUI matrix, so every rect below is given in virtual canvas
		// units.
		GUIUtility.ScaleAroundPivot(new Vector2(rw, rh), new Vector2(0, 0));

		if (isVisible)
		{
			GUILayout.BeginArea(new Rect(0, 0, guiResolutionW, guiResolutionH));
			GUIContent content = new GUIContent();
			GUIStyle style = GUI.skin.box;
			// The panel takes a third of the canvas width and half its height, both 211.2 units,
			// and scrolls when its content is taller.
			GUILayout.BeginVertical(content, style, new GUILayoutOption[]{GUILayout.Width(guiResolutionW / 3), GUILayout.Height(guiResolutionH/2)});
			scrollPos = GUILayout.BeginScrollView(scrollPos, new GUILayoutOption[]{GUILayout.Width(guiResolutionW / 3), GUILayout.Height(guiResolutionH / 2)});

			// Button returns true only on the click event, so the panel stays open until Close is
			// pressed.
			isVisible = !GUILayout.Button("Close");
			if (GUILayout.Button("Reload app"))
			{
				ReloadApp();
			}
			if (GUILayout.Button("Clear app data"))
			{
				ClearAppData();
			}
			
			// GUI.enabled is saved and restored around a single control, so only that control is
			// greyed out while there is no connection.
			bool savedEnabled = GUI.enabled;
			GUI.enabled = SmartFoxConnection.IsConnected;
			if (GUILayout.Button("Break connection"))
			{
				BreakConnection();
			}
			GUI.enabled = savedEnabled;

			GUILayout.Label("v " + CustomBuildPipelineSettings.BuildVersion);
			GUILayout.Label("Connection: " + (SmartFoxConnection.IsConnected ? SmartFoxConnection.Address : "N/A"));
			GUILayout.Label("Lag: " + (SmartFoxConnection.IsConnected ? SmartFoxConnection.LagValue.ToString() : "N/A"));
			GUILayout.Label("FPS: " + FPS);

			GUILayout.Label("Server:");
			// Finds the saved server in the value list. If it is not found (-1), the index falls
			// back to 0 so the grid always has a valid selection.
			int serverIdx = possibleServers.Values.ToList().IndexOf(preferedServer);
			serverIdx = (serverIdx >= 0 && serverIdx < possibleServers.Count) ? serverIdx : 0;
			EServerInstanceType selectedServer = possibleServers.ElementAt(GUILayout.SelectionGrid(serverIdx, possibleServers.Keys.ToArray(), 1, GUI.skin.toggle)).Value;
			
			// OnGUI runs several times per frame, so the switch fires only on a real change. The
			// new server is persisted, then either the manual fields are applied (which reloads)
			// or the scene reloads right away.
			if (selectedServer != preferedServer)
			{
				preferedServer = selectedServer;
				PlayerPrefsManager.SetInt(devUIPreferedServerPPrefsKey, (int)preferedServer, false, true);

				ConnectionConfigManager.ServerInstanceType = preferedServer;
				if (preferedServer == EServerInstanceType.MANUAL)
				{
					SetManualServerConfig();
				}
				else
				{
					ReloadApp();
				}
			}
			// The manual fields are edited only in memory. They take effect when Setup is pressed
			// or when MANUAL is first selected.
			if (preferedServer == EServerInstanceType.MANUAL)
			{
				GUILayout.BeginHorizontal();
				GUILayout.Label("Host:");
				manualServerHostString = GUILayout.TextField(manualServerHostString,new[]{GUILayout.Width(105)});
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				GUILayout.Label("TCP Port:");
				manualServerTcpPortString = GUILayout.TextField(manualServerTcpPortString,new[]{GUILayout.Width(35)});
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				GUILayout.Label("UDP Port:");
				manualServerUdpPortString = GUILayout.TextField(manualServerUdpPortString, new[] { GUILayout.Width(35) });
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				GUILayout.Label("HTTP Port:");
				manualServerHttpPortString = GUILayout.TextField(manualServerHttpPortString, new[] { GUILayout.Width(35) });
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				manualServerUsesSecureHttpFlag = GUILayout.Toggle(manualServerUsesSecureHttpFlag, "Use HTTPS", new[] { GUILayout.Width(35) });
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				GUILayout.Label("Rest protocol:");
				manualRestProtocolString = GUILayout.TextField(manualRestProtocolString, new[] { GUILayout.Width(35) });
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				GUILayout.Label("Rest URL:");
				manualRestURLString = GUILayout.TextField(manualRestURLString, new[] { GUILayout.Width(105) });
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				GUILayout.Label("Rest Http Port:");
				manualRestHttpPortString = GUILayout.TextField(manualRestHttpPortString, new[] { GUILayout.Width(35) });
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				GUILayout.Label("Rest Key:");
				manualRestAPIKeyString = GUILayout.TextField(manualRestAPIKeyString, new[] { GUILayout.Width(105) });
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				GUILayout.Label("Rest Secret:");
				manualRestAPISecretString = GUILayout.TextField(manualRestAPISecretString, new[] { GUILayout.Width(105) });
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				if (GUILayout.Button("Clear"))
				{
					ClearManualServerConfig();
				}
				if (GUILayout.Button("Setup"))
				{
					SetManualServerConfig();
				}
				GUILayout.EndHorizontal();
			}

			// The lower part of the panel changes with the active screen. Screens not listed below
			// add nothing.
			switch (ScreensManager.Instance.CurrentScreenName) {
			case "MainLobbyUI":
				GUILayout.BeginHorizontal(); 
				softMoneyString = GUILayout.TextField(softMoneyString, new[]{GUILayout.Width(60)});
				int softAmount;
				// The text is normalised on every GUI pass. For example, "-5" becomes "0", "abc"
				// becomes "0", and an emptied field snaps back to "0" right away.
				if (int.TryParse(softMoneyString, out softAmount))
				{
					if (softAmount < 0) {
						softAmount = 0;
					}
				}
				else
				{
					softAmount = 0;
				}
				softMoneyString = softAmount.ToString();
				if (GUILayout.Button("Set SoftMoney"))
				{
					UserData.Instance.SoftMoneyCount = softAmount;
					MoneyModalWindowUIManager.Instance.UpdateMoneyCount(true, EMoneyType.SOFT, 0);
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				hardMoneyString = GUILayout.TextField(hardMoneyString, new[]{GUILayout.Width(60)});
				// The hard-money field reuses the softAmount variable with the same clamp-to-zero
				// rules.
				if (int.TryParse(hardMoneyString, out softAmount))
				{
					if (softAmount < 0) {
						softAmount = 0;
					}
				}
				else
				{
					softAmount = 0;
				}
				hardMoneyString = softAmount.ToString();
				if (GUILayout.Button("Set HardMoney"))
				{
					UserData.Instance.HardMoneyCount = softAmount;
					MoneyModalWindowUIManager.Instance.UpdateMoneyCount(true, EMoneyType.HARD, 0);
				}
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				giftTimerString = GUILayout.TextField(giftTimerString, new[]{GUILayout.Width(60)});
				int seconds;
				// The gift timer value is in seconds, and a negative or unparseable value becomes
				// 0 before it is passed on.
				if (int.TryParse(giftTimerString, out seconds))
				{
					if (seconds < 0) {
						seconds = 0;
					}
				}
				else
				{
					seconds = 0;
				}
				giftTimerString = seconds.ToString();
				if (GUILayout.Button("Set Gift Timer"))
				{
					FreeGiftData.Instance.StartFreeGiftTimer(seconds);
				}
				GUILayout.EndHorizontal();

				GUILayout.Label("Perks counters");
				if (PerkData.Instance && PerkData.Instance.PerkItems != null && PerkData.Instance.PerkItems.Count > 0)
				{
					for(int i = 0; i < PerkData.Instance.PerkItems.Count; i++)
					{
						PerkItem perkItem = PerkData.Instance.PerkItems[i];
						
						// Only perks whose TranslateToPerkType is UNDEFINED get an editor row.
						if (perkItem.TranslateToPerkType == EPerkType.UNDEFINED)
						{
							if (!perksCountStrings.ContainsKey(perkItem.PerkType)) perksCountStrings[perkItem.PerkType] = perkItem.Count.ToString();

							GUILayout.BeginHorizontal();
							perksCountStrings[perkItem.PerkType] = GUILayout.TextField(perksCountStrings[perkItem.PerkType], new[]{GUILayout.Width(60)});
							int count = 0;
							// When parsing fails, TryParse sets count to 0, so invalid text is
							// also rewritten as "0".
							if (int.TryParse(perksCountStrings[perkItem.PerkType], out count))
							{
								if (count < 0)
									count = 0;
							}
							perksCountStrings[perkItem.PerkType] = count.ToString();
							if (GUILayout.Button(string.Format("Set {0}", perkItem.PerkType)))
							{
								// Setting a perk count writes it to the PerkItem and then reloads
								// the scene.
								perkItem.Count = count;
								ReloadApp();
							}
							GUILayout.EndHorizontal();
						}
					}
				}
				if (!TutorialData.Instance.IsTutorialFinished())
				{
					if (GUILayout.Button("Finish tutorial"))
					{
						TutorialData.Instance.FinishTutorial();
						ReloadApp();
					}
				}
				else
				{
					if (GUILayout.Button("Restart tutorial"))
					{
						TutorialData.Instance.RestartTutorial();
						ReloadApp();
					}
				}
				if (!SkinData.Instance.IsAllSkinsUnlocked())
				{
					if (GUILayout.Button("Unlock All Skins"))
					{
						// Works only on SkinItemsExceptDefaultUnlockedAndCurrent, so default and
						// current skins are left as they are.
						foreach (SkinItem skin in SkinData.Instance.SkinItemsExceptDefaultUnlockedAndCurrent)
						{
							SkinData.Instance.UnlockSkin(skin.SkinType);
						}
					}
				}
				else
				{
					if (GUILayout.Button("Lock All Skins"))
					{
						foreach (SkinItem skin in SkinData.Instance.SkinItemsExceptDefaultUnlockedAndCurrent)
						{
							SkinData.Instance.LockSkin(skin.SkinType);
						}
					}
				}
				if(!WeaponData.Instance.IsAllWeaponsUnlocked())
				{
					if (GUILayout.Button("Unlock All Weapons"))
					{
						// A weapon counts as free when some start-boost shop item has a
						// rewardEntityType equal to the weapon's enum value cast to int.
						foreach(var weapon in WeaponData.Instance.WeaponItemsExceptDefaultUnlockedAndCurrent)
						{
							//so we do not unlock free weapons
							if (!ShopData<StartBoostShopData>.Instance.ShopItems.Any(i => (i.reward.rewardEntityType == (int)(weapon.WeaponType)))) 
							{
								WeaponData.Instance.UnlockWeapon(weapon.WeaponType);
							}
						}
					}
				}
				else
				{
					if (GUILayout.Button("Lock All Weapons"))
					{
						foreach(var weapon in WeaponData.Instance.WeaponItemsExceptDefaultUnlockedAndCurrent)
						{
							//so we do not lock free weapons
							if (!ShopData<StartBoostShopData>.Instance.ShopItems.Any(i => (i.reward.rewardEntityType == (int)(weapon.WeaponType))))
							{
								WeaponData.Instance.LockWeapon(weapon.WeaponType);
							}
						}
					}
				}


				if (GUILayout.Button("AD: reward video"))
				{
					// Both ad buttons show a loading indicator and wait for load callbacks instead
					// of showing the ad directly.
					TryToShowRewardableVideoAd();
				}

				if (GUILayout.Button("AD: interstitial"))
				{
					TryToShowInterstitialAd();
				}

				if (!AdvertiseManager.Instance.HasBottomBanner)
				{
					if (GUILayout.Button("AD: show bottom banner"))
					{
						AdvertiseManager.Instance.TryToShowBottomBanner();
					}
				}
				else
				{
					if (GUILayout.Button("AD: hide bottom banner"))
					{
						AdvertiseManager.Instance.HideBottomBanner();
					}
				}

				savedEnabled = GUI.enabled;
				// The spectator choice can change only while disconnected. IsSpectator exposes the
				// current value.
				GUI.enabled = !SmartFoxConnection.IsConnected;
				isSpectator = GUILayout.Toggle(isSpectator, "Play as SPECTATOR");
				GUI.enabled = savedEnabled;
				break;
			case "GameUI":
				GUILayout.Label("Controlls sensitivity:");
				GUILayout.BeginHorizontal();
				GUILayout.Label("AIM:");
				// The sliders write sensitivity straight back to the joysticks, in the range 1 to
				// 30. The label next to each shows the value formatted with "###.00".
				GameLogic.Instance.inputControllsController.aimJoystick.Sensitivity = GUILayout.HorizontalSlider(GameLogic.Instance.inputControllsController.aimJoystick.Sensitivity, 1f, 30f, new[]{GUILayout.Width(100)});
				GUILayout.Label(GameLogic.Instance.inputControllsController.aimJoystick.Sensitivity.ToString("###.00"));
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				GUILayout.Label("MOV:");
				GameLogic.Instance.inputControllsController.movementJoystick.Sensitivity = GUILayout.HorizontalSlider(GameLogic.Instance.inputControllsController.movementJoystick.Sensitivity, 1f, 30f, new[]{GUILayout.Width(100)});
				GUILayout.Label(GameLogic.Instance.inputControllsController.movementJoystick.Sensitivity.ToString("###.00"));
				GUILayout.EndHorizontal();
				GUILayout.Label("View:");
				GUILayout.BeginHorizontal();
				GUILayout.Label("Angle X:");
				// The sliders set the camera's eulerAngles fields in place, in the range 0 to 360
				// degrees.
				GameLogic.Instance.cameraController.eulerAngles.x = GUILayout.HorizontalSlider(GameLogic.Instance.cameraController.eulerAngles.x, 0, 360, new[]{GUILayout.Width(100)});
				GUILayout.Label(GameLogic.Instance.cameraController.eulerAngles.x.ToString());
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				GUILayout.Label("Angle Y:");
				GameLogic.Instance.cameraController.eulerAngles.y = GUILayout.HorizontalSlider(GameLogic.Instance.cameraController.eulerAngles.y, 0, 360, new[]{GUILayout.Width(100)});
				GUILayout.Label(GameLogic.Instance.cameraController.eulerAngles.y.ToString());
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				GUILayout.Label("Zoom:");
				float zoom = GUILayout.HorizontalSlider(GameLogic.Instance.cameraController.desiredZoom, 0.1f, 10f, new[]{GUILayout.Width(140)});
				// UpdateCamera(true) is called only when the zoom value actually changed, not on
				// every GUI pass.
				if (zoom != GameLogic.Instance.cameraController.desiredZoom) 
				{
					GameLogic.Instance.cameraController.desiredZoom = zoom;
					GameLogic.Instance.cameraController.UpdateCamera(true);
				}
				GUILayout.EndHorizontal();

				savedEnabled = GUI.enabled;
				// Disable UDP is clickable only while UDP is up.
				GUI.enabled = SmartFoxConnection.UDPIsUp;
				if (GUILayout.Button("Disable UDP"))
				{
					SmartFoxConnection.DisableUDP();
				}
				GUI.enabled = savedEnabled;

				isRagdollDisabled = GUILayout.Toggle(isRagdollDisabled, "Disable Ragdoll");
				GUILayout.Label("Draw Debug Bounds:");
				// Iterates over a copy of the keys so that writing values inside the loop doesn't
				// alter a collection that is being enumerated.
				foreach (EObjectType objectTypeKey in devDrawObjects.Keys.ToList())
				{
					bool onOff = GUILayout.Toggle(devDrawObjects[objectTypeKey], objectTypeKey.ToString());
					devDrawObjects[objectTypeKey] = onOff;
				}

				savedEnabled = GUI.enabled;
				// Suicide is enabled only in the Gaming state.
				GUI.enabled = GameLogic.Instance.State == EGameLogicState.Gaming;
				if (GUILayout.Button("Suicide"))
				{
					GameLogic.Instance.PlayerSuicide();
				}
				GUI.enabled = savedEnabled;

				break;
			case "SettingsUI":
				GUILayout.Label("App language:");
				// The locale is read from prefs on every pass, so the grid reflects changes made
				// elsewhere.
				currectLocale = PlayerPrefsManager.CurrentLocale;
				int localeIdx = possibleLocales.Values.ToList().IndexOf(currectLocale);
				localeIdx = (localeIdx >= 0 && localeIdx < possibleLocales.Count) ? localeIdx : 0;
				GameConstants.ELocale selectedLocale = possibleLocales.ElementAt(GUILayout.SelectionGrid(localeIdx, possibleLocales.Keys.ToArray(), 1, GUI.skin.toggle)).Value;
				
				// A new locale is applied with SetCustomLocale and then the scene reloads.
				if (selectedLocale != currectLocale)
				{
					currectLocale = selectedLocale;

					GameStrings.SetCustomLocale(currectLocale);
					ReloadApp();
				}
				break;
			
			default: break;
			}

			GUILayout.EndScrollView();
			GUILayout.EndVertical();

			// GetLastRect gives the real rect of the vertical group only during Repaint, so
			// lastScreenRect is updated only then.
			if (Event.current.type == EventType.Repaint)
			{
				Rect viewRect = GUILayoutUtility.GetLastRect();

				// Converts to screen pixels with a flipped y axis (origin at the bottom-left). For
				// example, a group at y=0 with height 211.2 on a 422.4 canvas gives y = (422.4 −
				// 211.2) × rh.
				lastScreenRect = new Rect(viewRect.x * rw, (guiResolutionH - (viewRect.y + viewRect.height)) * rh, viewRect.width * rw, viewRect.height*rh);
			}

			GUILayout.EndArea();
		}
		else
		{
			// When the panel is closed, an 80×50 invisible button sits in the bottom-left corner
			// of the canvas and opens it.
			Rect openButtonRect = new Rect(0, guiResolutionH - openButtonHeight, openButtonWidth, openButtonHeight);
			GUILayout.BeginArea(openButtonRect);
			// A clear background makes the open button invisible while it still receives clicks.
			GUI.backgroundColor = Color.clear;
			isVisible = GUILayout.Button(string.Empty, new[] { GUILayout.Width(openButtonWidth), GUILayout.Height(openButtonHeight) });
			if (Event.current.type == EventType.Repaint)
			{
				// For the open button, y = (422.4 − (372.4 + 50)) × rh = 0, so the recorded rect
				// sits at the bottom of the screen.
				lastScreenRect = new Rect(openButtonRect.x * rw, (guiResolutionH - (openButtonRect.y + openButtonRect.height)) * rh, openButtonRect.width * rw, openButtonRect.height * rh);
			}
			GUILayout.EndArea();
		}
	}

	/// <summary>
	/// Order matters: the indicator is shown and the handlers are attached before the load request,
	/// so a callback that fires at once is not missed.
	/// </summary>
	private void TryToShowRewardableVideoAd()
	{
		UILoadingIndicatorFactory.Show(true, true, null);
		SetRewardableVideoCallbacks();
		AdvertiseManager.Instance.TryToLoadRewardableVideoAd();
	}

	private void TryToShowInterstitialAd()
	{
		UILoadingIndicatorFactory.Show(true, true, null);
		SetInterstitialAdCallbacks();
		AdvertiseManager.Instance.TryToLoadInterstitialAd();
	}

	#region Advertise callbaks black magic

	/// <summary>
	/// Old handlers are removed before new ones are added, so pressing the button again doesn't
	/// stack duplicate handlers. Removing a handler that is not attached does nothing.
	/// </summary>
	private void SetInterstitialAdCallbacks() 
	{
		AdvertiseManager adManager = AdvertiseManager.Instance;
		RemoveInterstitialAdCallbascks();
		adManager.onInterstitialAdLoaded += OnInterstitialAdLoaded;
		adManager.onInterstitialAdNotLoaded += OnInterstitialAdNotLoaded;
		adManager.onInterstitialAdClosed += OnInterstitialAdClosed;
	}

	private void RemoveInterstitialAdCallbascks() 
	{
		AdvertiseManager adManager = AdvertiseManager.Instance;
		adManager.onInterstitialAdLoaded -= OnInterstitialAdLoaded;
		adManager.onInterstitialAdNotLoaded -= OnInterstitialAdNotLoaded;
		adManager.onInterstitialAdClosed -= OnInterstitialAdClosed;
	}

	private void SetRewardableVideoCallbacks() 
	{
		AdvertiseManager adManager = AdvertiseManager.Instance;
		RemoveRewardableVideoCallbacks();
		adManager.onRewardableVideoAdLoaded += OnRewardableVideoAdLoaded;
		adManager.onRewardableVideoAdNotLoaded += OnRewardableVideoAdNotLoaded;
		adManager.onRewardableVideoAdFinished += OnRewardedVideoFinished;
		adManager.onRewardableVideoAdClosed += OnRewardableVideoAdClosed;
	}

	private void RemoveRewardableVideoCallbacks() 
	{
		AdvertiseManager adManager = AdvertiseManager.Instance;
		adManager.onRewardableVideoAdLoaded -= OnRewardableVideoAdLoaded;
		adManager.onRewardableVideoAdNotLoaded -= OnRewardableVideoAdNotLoaded;
		adManager.onRewardableVideoAdFinished -= OnRewardedVideoFinished;
		adManager.onRewardableVideoAdClosed -= OnRewardableVideoAdClosed;
	}

	/// <summary>
	/// Shows the rewarded video as soon as it has loaded. The indicator stays up until the ad is
	/// closed.
	/// </summary>
	private void OnRewardableVideoAdLoaded() 
	{
		AdvertiseManager.Instance.ShowRewardableVideoAd();
	}

	/// <summary>
	/// When loading fails, the indicator is hidden, the handlers are detached and the user gets an
	/// alert.
	/// </summary>
	private void OnRewardableVideoAdNotLoaded() 
	{
		UILoadingIndicatorFactory.Hide();
		RemoveRewardableVideoCallbacks();
		ShowRewardAdNotAvailableAlert();
	}

	private void OnRewardedVideoFinished(int amount, string name) {
	}

	/// <summary>
	/// Restarts the font refresh, stopping any pending one first so only one runs. It then hides
	/// the indicator and detaches the handlers.
	/// </summary>
	private void OnRewardableVideoAdClosed() 
	{
		if (refreshFontsCoroutine != null) 
		{
			StopCoroutine(this.refreshFontsCoroutine);
		}
		refreshFontsCoroutine = StartCoroutine(RefreshFontsCoroutine());
		UILoadingIndicatorFactory.Hide();
		RemoveRewardableVideoCallbacks();
	}

	private void OnInterstitialAdLoaded() 
	{
		AdvertiseManager.Instance.ShowInterstitialAd();
	}

	private void OnInterstitialAdNotLoaded() 
	{
		UILoadingIndicatorFactory.Hide();
		RemoveInterstitialAdCallbascks();
	}

	/// <summary>
	/// Only a closed interstitial counts as a view. A failed load only cleans up.
	/// </summary>
	private void OnInterstitialAdClosed() 
	{
		AdsData.Instance.IncrementAdViews(EAdType.Interstitial);
		UILoadingIndicatorFactory.Hide();
		RemoveInterstitialAdCallbascks();
	}

	private void ShowRewardAdNotAvailableAlert() {
		string title = GameStrings.GetLocalizedString(GameStrings.OopsAV_Title);
		string message = GameStrings.GetLocalizedString(GameStrings.AdVideoNotAvailableAV_Message);
		string button = GameStrings.GetLocalizedString(GameStrings.Common_Continue);
		// Builds the alert from three localized strings, with this GameObject and a method name
		// passed for the button response.
		UIMessageAlertViewController.ShowTextButtonsAlert(title, message, button, null,this.gameObject,"OnRewardAdNotAvailableAlertView", null, true, false);
	}

	#endregion

	/// <summary>
	/// Copies the text fields into the manual connection config, saves the raw strings to prefs and
	/// reloads the scene.
	/// </summary>
	private void SetManualServerConfig()
	{
		ConnectionConfigManager.ManualConfig.smartfoxHostUrl = manualServerHostString;
		// TryParse leaves 0 on failure, so an empty or invalid port string becomes port 0.
		int httpPort; int.TryParse(manualServerHttpPortString, out httpPort);
		ConnectionConfigManager.ManualConfig.smartfoxHttpPort = httpPort;
		ConnectionConfigManager.ManualConfig.smartfoxUsesSecureHttp = manualServerUsesSecureHttpFlag;
		int tcpPort; int.TryParse(manualServerTcpPortString, out tcpPort);
		ConnectionConfigManager.ManualConfig.smartfoxTcpPort = tcpPort;
		int udpPort; int.TryParse(manualServerUdpPortString, out udpPort);
		ConnectionConfigManager.ManualConfig.smartfoxUdpPort = udpPort;
		ConnectionConfigManager.ManualConfig.restProtocol = manualRestProtocolString;
		ConnectionConfigManager.ManualConfig.restHostUrl = manualRestURLString;
		int restPort; int.TryParse(manualRestHttpPortString, out restPort);
		ConnectionConfigManager.ManualConfig.restPort = restPort;
		ConnectionConfigManager.ManualConfig.restApiKey = manualRestAPIKeyString;
		ConnectionConfigManager.ManualConfig.restApiSecret = manualRestAPISecretString;

		PlayerPrefsManager.SetString(manualServerHostPPrefsKey, manualServerHostString, false, true);
		PlayerPrefsManager.SetString(manualServerTcpPortPPrefsKey, manualServerTcpPortString, false, true);
		PlayerPrefsManager.SetString(manualServerUdpPortPPrefsKey, manualServerUdpPortString, false, true);
		PlayerPrefsManager.SetString(manualServerHttpPortPPrefsKey, manualServerHttpPortString, false, true);
		// The HTTPS flag is saved as an int, 1 or 0.
		PlayerPrefsManager.SetInt(manualServerUsesSecureHttpFlagPPrefsKey, manualServerUsesSecureHttpFlag ? 1 : 0, false, true);
		PlayerPrefsManager.SetString(manualRestHttpPortPPrefsKey, manualRestHttpPortString, false, true);
		PlayerPrefsManager.SetString(manualRestURLPPrefsKey, manualRestURLString, false, true);
		PlayerPrefsManager.SetString(manualRestProtocolPPrefsKey, manualRestProtocolString, false, true);
		PlayerPrefsManager.SetString(manualRestAPIKeyPPrefsKey, manualRestAPIKeyString, false, true);
		PlayerPrefsManager.SetString(manualRestAPISecretPPrefsKey, manualRestAPISecretString, false, true);
		
		ReloadApp();
	}

	/// <summary>
	/// Empties the host, ports, protocol, URL and HTTPS flag, keeps the API key and secret, and
	/// then saves and reloads through SetManualServerConfig.
	/// </summary>
	private void ClearManualServerConfig()
	{
		manualServerHostString = string.Empty;
		manualServerUdpPortString = string.Empty;
		manualServerTcpPortString = string.Empty;
		manualServerHttpPortString = string.Empty;
		manualServerUsesSecureHttpFlag = false;
		manualRestURLString = string.Empty;
		// The protocol becomes empty here, not the "http" default the field starts with.
		manualRestProtocolString = string.Empty;
		manualRestHttpPortString = string.Empty;

		SetManualServerConfig();
	}

	private void ReloadApp()
	{
		ScreensManager.Instance.ReloadScene();
	}

	private void ResetServerSettings()
	{
		//so user returns to default environment on login
		ConnectionConfigManager.ServerInstanceType = EServerInstanceType.DEFAULT;
		LocationManager.ResetLocation();
	}

	/// <summary>
	/// Server settings are reset first, then all prefs are deleted, then the scene reloads.
	/// </summary>
	private void ClearAppData()
	{
		ResetServerSettings();
		PlayerPrefsManager.DeleteAll(true);
		ReloadApp();
	}

	private void BreakConnection()
	{
		// Disconnects only when connected, so pressing this while offline does nothing.
		if (SmartFoxConnection.IsConnected)
		{
			SmartFoxConnection.Connection.Disconnect();
		}
	}

	/// <summary>
	/// Returns false when no instance exists.
	/// </summary>
	static public bool IsRagdollDisabled
	{
		get
		{
			if (instance != null)
				return instance.isRagdollDisabled;
			return false;
		}
	}

	static public bool IsSpectator
	{
		get
		{
			if (instance != null)
				return instance.isSpectator;
			return false;
		}
	}

	/// <summary>
	/// Returns an all-zero rect when no instance exists. Otherwise it is the last rect recorded
	/// during Repaint, in pixels with a bottom-left origin.
	/// </summary>
	static public Rect LastScreenRect
	{
		get
		{
			if (instance != null)
				return instance.lastScreenRect;
			return new Rect(0, 0, 0, 0);
		}
	}

	static public int FPS
	{
		get
		{
			if (instance != null) return instance.currentFPS;
			// Without an instance, this returns the app's target frame rate instead of a measured
			// value.
			return Application.targetFrameRate;
		}
	}

	/// <summary>
	/// Runs forever, measuring frames over real elapsed time. For example, 30 frames in 0.5 s gives
	/// 60. WaitForSeconds uses scaled time, so the interval follows Time.timeScale, but the result
	/// stays correct because it divides by real time.
	/// </summary>
	IEnumerator FPSCounter()
	{
		while (true)
		{
			int lastFrameCount = Time.frameCount;
			float lastTime = Time.realtimeSinceStartup;
			yield return new WaitForSeconds(fpsCounterFrequency);
			
			float timeSpan = Time.realtimeSinceStartup - lastTime;
			int frameCount = Time.frameCount - lastFrameCount;

			currentFPS = Mathf.RoundToInt((float)(frameCount) / timeSpan);
		}
	}

	/// <summary>
	/// Waits six frames and then refreshes fonts. countFrames goes 5→4, 4→3, 3→2, 2→1, 1→0 and
	/// 0→−1, with one yield each, and the loop stops at −1.
	/// </summary>
	IEnumerator RefreshFontsCoroutine() {
		int countFrames = 5;
		while (countFrames>=0) {
			countFrames--;
			yield return null;
		}
		UILabel.RefreshFonts();
	}
}
