/*
 * Keeps a stack of screen descriptions and makes one of the editor-listed screen GameObjects
 * active at a time, with an optional delay and a black fade. A push records the screen being left
 * as the new entry's previous name, then switches to the new screen. A pop either hands pop
 * parameters to the screen underneath or reloads the whole scene when nothing would remain or the
 * pop target is the lobby or init screen. Each switch runs SwitchScreen, then an optional delay
 * coroutine, then a fade-in tween whose finish callback swaps screens and fades back out. A static
 * start screen name outlives scene reloads, so the next Awake pushes that screen first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

using System.Linq;

public class ScreensManager : MonoBehaviour
{
	#region constant params
	/// <summary>
	/// Keys under which the death push methods below store values in the passedParams dictionary.
	/// </summary>
	public const string PASSEDPARAM_DEATH_IS_KILLED_BY_ZOMBIE = "isKilledByZombie";
	public const string PASSEDPARAM_DEATH_IS_KILLED_BY_PLAYER = "isKilledByPlayer";
	public const string PASSEDPARAM_DEATH_KILLER_NICKNAME = "killerNickname";
	public const string PASSEDPARAM_DEATH_KILLER_IS_KING = "killerIsKing";	
	public const string PASSEDPARAM_DEATH_KILLER_MODEL_ID = "killerModelId";
	public const string PASSEDPARAM_DEATH_KILLER_WEAPON_TYPE = "killerWeaponType";
	public const string PASSEDPARAM_DEATH_IS_KILLED_BY_ENVIRONMENT = "isKilledByEnvironment";
	#endregion

	#region constant screen names
	/// <summary>
	/// SwitchScreenWithoutFade matches these against the names of the GameObjects in screens, so
	/// each must equal a listed object's name exactly.
	/// </summary>
	public const string InitScreenUIScreenName		= "InitScreenUI";
	public const string MainLobbyUIScreenName		= "MainLobbyUI";
	public const string WeaponsShopUIScreenName		= "WeaponsShopUI";
	public const string SkinsShopUIScreenName		= "SkinsShopUI";
	public const string FreeGiftUIScreenName		= "FreeGiftUI";
	public const string SettingsUIScreenName		= "SettingsUI";
	public const string EndGameUIScreenName			= "EndGameUI";
	public const string DeathUIScreenName			= "DeathUI";
	public const string GameUIScreenName			= "GameUI";
	public const string GameLoadingUIScreenName		= "GameLoadingUI";
	#endregion

	#region constants
	/// <summary>
	/// Seconds used for both the fade-in and the fade-out tween when a caller passes no length.
	/// </summary>
	private const float DEFAULT_FADE_LENGTH = 0.5f;
	#endregion

	#region editable params
	/// <summary>
	/// Its colour is tweened between opaque and transparent black by SwitchScreenWithFade and
	/// FadeOut.
	/// </summary>
	public UIWidget fadeWidget = null;
	public GameObject startScreen = null;
	#endregion

	#region editor lists
	/// <summary>
	/// Every screen that can be switched to; Awake hides all of them before pushing the start
	/// screen.
	/// </summary>
	public List<GameObject> screens = new List<GameObject>();
	#endregion

	#region private members
	/// <summary>
	/// Static, so it keeps its value across SceneManager.LoadScene; null or empty means fall back
	/// to startScreen's name.
	/// </summary>
	private static string startScreenName_ = string.Empty;
	private static ScreensManager instance = null;
	private GameObject activeScreen = null;
	/// <summary>
	/// The last element is the current screen; each entry holds its name, parameters and the name
	/// of the screen shown before it.
	/// </summary>
	private List<ScreenDescription> screensStack = new List<ScreenDescription>();
	/// <summary>
	/// Disabled in Awake, enabled when a fade-in starts and disabled again when FadeOut's tween
	/// finishes.
	/// </summary>
	private Camera camera_ = null;
	/// <summary>
	/// Handle of the one pending delayed switch; a newer switch stops it, so the latest request
	/// wins.
	/// </summary>
	private Coroutine switchScreenDelayCoroutine = null;
	#endregion

	public GameObject ActiveScreen { get { return activeScreen; } }
	public ScreenUIManager ActiveScreenManager { get { return ActiveScreen != null ? ActiveScreen.GetComponent<ScreenUIManager>() : null; } }
	#region unity methods
	#region static properties
	/// <summary>
	/// Lazily caches startScreen's name; assigning null makes the next read take it from
	/// startScreen again.
	/// </summary>
	private static string StartScreenName
	{
		get
		{
			if(string.IsNullOrEmpty(startScreenName_))
			{
				startScreenName_ = Instance.startScreen != null ? Instance.startScreen.name : string.Empty;
			}
			return startScreenName_;
		}
		set
		{
			startScreenName_ = value;
		}
	}

	public static ScreensManager Instance
	{
		get
		{
			// Searches the children of the object named "Root", including inactive ones, and
			// caches the result until OnDisable clears it.
			if(instance == null)
			{
				instance = GameObject.Find("Root").GetComponentInChildren<ScreensManager>(true);
			}
			return instance;
		}
	}
	#endregion
	
	void Awake()
	{
		foreach(GameObject go in screens)
		{
			NGUITools.SetActive(go, false);
		}

		camera_ = gameObject.GetComponentInChildren<Camera>();
		camera_.enabled = false;
		// Starting fully opaque means the first push tweens from black to black, so the start
		// screen is revealed only by the FadeOut that follows.
		fadeWidget.color = new Color(0f, 0f, 0f, 1f);
		// StartScreenName is read here, which is how a name set by ReloadScene(string) before the
		// reload picks the first screen.
		PushScreen(StartScreenName, null, null, null);
	}

	void OnDisable()
	{
		// Clearing the cache lets Instance find the new object after a scene reload.
		instance = null;
	}

	public ScreenDescription CurrentScreenDescription
	{
		get
		{
			ScreenDescription description = null;
			
			// With an empty stack, a temporary description is built from the active screen with no
			// parameters; it is not added to the stack.
			if(screensStack.Count <= 0)
			{
				string screenName = CurrentScreenName;
				if(!string.IsNullOrEmpty(screenName))
				{
					description = new ScreenDescription(screenName, null, null, null);
				}
			}
			else
			{
				description = screensStack[screensStack.Count - 1];
			}
			return description;
		}
	}
	
	public string CurrentScreenName
	{
		get
		{
			string screenName = string.Empty;
			// With an empty stack, the first active screen in list order is taken; the result is
			// an empty string when none is active.
			if(screensStack.Count <= 0)
			{
				foreach(GameObject screen in screens)
				{
					if(screen.activeSelf)
					{
						screenName = screen.name;
						break;
					}
				}
			}
			else
			{
				screenName = screensStack[screensStack.Count - 1].Name;
			}
			return screenName;
		}
	}
	
	public string PreviousScreenName
	{
		get
		{
			string screenName = string.Empty;
			if(CurrentScreenDescription != null)
			{
				screenName = CurrentScreenDescription.PrevScreenName;
			}
			return screenName;
		}
	}
	#endregion

	#region screen switching methods
	
	/// <summary>
	/// passedParams go to the new screen, popParams are handed to the screen beneath when this one
	/// is popped, and popTarget redirects PopScreen.
	/// </summary>
	public void PushScreen(string screenName, Dictionary<string, object> passedParams = null, Dictionary<string, object> popParams = null, string popTarget = null, 
	                       float fadeDelay = 0f, float fadeLength = DEFAULT_FADE_LENGTH, bool manualFadeout = false)
	{
		ScreenDescription screenDescription = new ScreenDescription(screenName, passedParams, popParams, popTarget);
		// Read before Add, so it names the screen being left rather than the new one.
		screenDescription.PrevScreenName = CurrentScreenName;
		screensStack.Add(screenDescription);
		SwitchScreen(screenName, fadeDelay, fadeLength, manualFadeout);
	}

	public void PopScreen(float fadeDelay = 0f, float fadeLength = DEFAULT_FADE_LENGTH, bool manualFadeout = false)
	{
		// With one entry or none, there is nothing to go back to, so the scene is reloaded and
		// Awake starts again from startScreen.
		if(screensStack == null || screensStack.Count <= 1)
		{
			ReloadScene();
		}
		else
		{
			if(!string.IsNullOrEmpty(CurrentScreenDescription.PopTarget))
			{
				if(CurrentScreenDescription.PopTarget == MainLobbyUIScreenName ||
				   CurrentScreenDescription.PopTarget == InitScreenUIScreenName)
				{
					ReloadScene();
				}
				else
				{
					PopToScreen(CurrentScreenDescription.PopTarget, fadeDelay, fadeLength, manualFadeout);
				}
			}
			else
			{
				// The name is captured before removal so the revealed screen's PrevScreenName
				// names the popped one; non-empty pop parameters replace its PassedParams, and an
				// empty dictionary leaves the old ones.
				string current = CurrentScreenName;
				Dictionary<string, object> popParams = CurrentScreenDescription.PopParams;
				screensStack.RemoveAt(screensStack.Count - 1);
				ScreenDescription description = screensStack[screensStack.Count - 1];
				description.PrevScreenName = current;
				if(popParams != null && popParams.Count > 0)
				{
					description.PassedParams = popParams;
				}
				SwitchScreen(description.Name, fadeDelay, fadeLength, manualFadeout);
			}
		}
	}
	
	/// <summary>
	/// Example: for the stack [Lobby, Shop, Settings], PopToScreen("Shop") gives descrIndex 1 and
	/// lenToRemove 3-1-1=1, removes Settings, and sets Shop's PrevScreenName to "Settings". For
	/// [Lobby, Shop] with the target Skins, the result is [Lobby, Skins], whose PrevScreenName is
	/// Lobby because PushScreen reads it after the removal.
	/// </summary>
	public void PopToScreen(string screenName, float fadeDelay = 0f, float fadeLength = DEFAULT_FADE_LENGTH, bool manualFadeout = false, bool addToStackIfNotContains = false)
	{
		ScreenDescription descr = (screensStack == null ? null : screensStack.LastOrDefault(screenDescriptor_ => screenDescriptor_.Name.Equals(screenName)));
		// Read from the top before anything is removed; in the not-found case these become the
		// pushed screen's passedParams.
		Dictionary<string, object> popParams = CurrentScreenDescription.PopParams;

		if(descr == null)
		{
			// The target is not in the stack, so the current top is replaced by it rather than
			// stacked under it, unless addToStackIfNotContains keeps the current top below it.
			if(screensStack.Count > 0 && !addToStackIfNotContains)
			{
				screensStack.RemoveRange(screensStack.Count - 1, 1);
			}
			PushScreen(screenName, popParams, null, null, fadeDelay, fadeLength, manualFadeout);
		}
		else
		{
			string current = CurrentScreenName;
			int descrIndex = screensStack.LastIndexOf(descr);
			int lenToRemove = screensStack.Count - descrIndex - 1;
			if(lenToRemove > 0)
			{
				screensStack.RemoveRange(descrIndex + 1, lenToRemove);
			}
			ScreenDescription description = screensStack[screensStack.Count - 1];
			description.PrevScreenName = current;
			if(popParams != null && popParams.Count > 0)
			{
				description.PassedParams = popParams;
			}
			SwitchScreen(screenName, fadeDelay, fadeLength, manualFadeout);
		}
	}

	private void SwitchScreen(string screenName, float fadeDelay, float fadeLength, bool manualFadeout)
	{
		if(switchScreenDelayCoroutine != null)
		{
			StopCoroutine(switchScreenDelayCoroutine);
			switchScreenDelayCoroutine = null;
		}

		// A positive delay waits in a coroutine; otherwise the switch starts in this frame.
		if(fadeDelay > 0f)
		{
			switchScreenDelayCoroutine = StartCoroutine(SwitchScreenDelayCoroutine(screenName, fadeDelay, fadeLength, manualFadeout));
		}
		else{
			SwitchScreenWithoutDelay(screenName, fadeLength, manualFadeout);
		}
	}

	private IEnumerator SwitchScreenDelayCoroutine(string screenName, float fadeDelay, float fadeLength, bool manualFadeout)
	{
		yield return new WaitForSeconds(fadeDelay);
		SwitchScreenWithoutDelay(screenName, fadeLength, manualFadeout);
	}

	private void SwitchScreenWithoutDelay(string screenName, float fadeLength, bool manualFadeout)
	{
		// The handle is cleared on both the direct path and the coroutine's own call, so no
		// pending switch stays recorded.
		if(switchScreenDelayCoroutine != null)
		{
			StopCoroutine(switchScreenDelayCoroutine);
			switchScreenDelayCoroutine = null;
		}

		// A length of roughly zero skips tweening and swaps screens at once.
		if(!Mathf.Approximately(fadeLength, 0f)){
			SwitchScreenWithFade(screenName, fadeLength, manualFadeout);
		}
		else
		{
			SwitchScreenWithoutFade(screenName);
		}
	}
	
	
	/// <summary>
	/// The one-shot finish handler swaps the screen while the widget is fully black. With
	/// manualFadeout it leaves the screen black until FadeOut is called, as PushGameScreen and
	/// PushEndGameScreen rely on.
	/// </summary>
	private void SwitchScreenWithFade(string screenName, float fadeLength, bool manualFadeout)
	{
		UILoadingIndicatorFactory.Show();
		
		EventDelegate ed = new EventDelegate( () => 
                                     {
			SwitchScreenWithoutFade(screenName);
			
			if(!manualFadeout)
			{
				FadeOut(fadeLength);
			}
		}
		                             );
		ed.oneShot = true;
		
		TweenColor tween = UITweener.Begin<TweenColor>(fadeWidget.cachedGameObject, fadeLength);
		tween.from = fadeWidget.color;
		tween.to = new Color(0f,0f,0f,1f);
		
		EventDelegate.Set(tween.onFinished, ed);
		// Sampling at 0 puts the widget at the tween's start colour straight away.
		tween.Sample(0f, false);
		
		camera_.enabled = true;
	}
	
	public void FadeOut(float fadeLength = DEFAULT_FADE_LENGTH)
	{
		TweenColor tween = UITweener.Begin<TweenColor>(fadeWidget.cachedGameObject, fadeLength);
		tween.from = fadeWidget.color;
		tween.to = new Color(0,0,0,0);
		tween.Play(true);
		
		// The true argument registers the handler as one-shot, so a later fade does not disable
		// the camera twice.
		EventDelegate.Add(tween.onFinished, delegate(){
			camera_.enabled = false;
		}, true);
	}
	
	private void SwitchScreenWithoutFade(string screenName)
	{
		UILoadingIndicatorFactory.Show();
		
		if(activeScreen != null)
		{
			// Listeners get the switch-off broadcast while the old screen is still active.
			NGUITools.Broadcast("OnScreenWillSwitchOff", SendMessageOptions.DontRequireReceiver);
			NGUITools.SetActive(activeScreen, false);
		}
		
		// Found by exact name; if nothing matches, activeScreen becomes null, the error below is
		// logged and no screen is left active.
		activeScreen = screens.Find( (GameObject go) => { return go.name == screenName; });
		
		if(activeScreen != null)
		{
			UILoadingIndicatorFactory.Hide();
			NGUITools.SetActive(activeScreen, true);
			
			NGUITools.Broadcast("OnScreenWasSwitchOn", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			UILoadingIndicatorFactory.Hide();
			SyvaNix.Common.LogWraper.LogError("ERROR: ScreensManager: Can not switch screen: " + screenName);
		}
	}

	public void ReloadScreen()
	{
		// Finds the top entry itself, removes nothing and switches to the same screen again, so it
		// is deactivated and reactivated; the top's non-empty pop parameters become its own passed
		// parameters.
		PopToScreen(CurrentScreenName);
	}

	public void ReloadScene()
	{
		ScreenUIManager manager = ActiveScreenManager;
		if(manager != null)
		{
			manager.BroadcastMessage("OnLevelWillUnload");	
		}

		// Resetting the static name makes the reloaded scene start from startScreen.
		StartScreenName = null;

		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
	
	public void ReloadScene(string screenName)
	{
		ReloadScene();
		// Set after LoadScene, which completes on the next frame, so the new Awake reads this
		// name.
		StartScreenName = screenName;
	}

	#endregion

	#region special screen methods
	public void PushGameScreen()
	{
		// Manual fade-out keeps the game screen covered until FadeOut is called.
		PushScreen(GameUIScreenName, null, null, null, 0f, DEFAULT_FADE_LENGTH, true);
	}
	
	public void PushDeathByZombieScreen()
	{
		Dictionary<string, object> passedParams = new Dictionary<string, object>();
		passedParams.Add(PASSEDPARAM_DEATH_IS_KILLED_BY_ZOMBIE, true);
		// Death screens wait 2 seconds before the fade begins.
		PushScreen(DeathUIScreenName, passedParams, null, null, 2f);
	}
	
	public void PushDeathByPlayerScreen(string killerNickname, int modelId, bool killerIsKing, EWeaponType weaponType)
	{
		Dictionary<string, object> passedParams = new Dictionary<string, object>();
		// An empty killer nickname is replaced with a localized placeholder name.
		killerNickname = string.IsNullOrEmpty(killerNickname) ? GameStrings.GetLocalizedString(GameStrings.Game_Leaderboard_DeadPlayerName) : killerNickname;
		
		passedParams.Add(PASSEDPARAM_DEATH_IS_KILLED_BY_PLAYER, true);
		passedParams.Add(PASSEDPARAM_DEATH_KILLER_NICKNAME, killerNickname);
		passedParams.Add(PASSEDPARAM_DEATH_KILLER_IS_KING, killerIsKing);
		passedParams.Add(PASSEDPARAM_DEATH_KILLER_MODEL_ID, modelId);
		passedParams.Add(PASSEDPARAM_DEATH_KILLER_WEAPON_TYPE, (int)weaponType);
		PushScreen(DeathUIScreenName, passedParams, null, null, 2f);
	}

	public void PushDeathByEnvironmentScreen()
	{
		Dictionary<string, object> passedParams = new Dictionary<string, object>();
		passedParams.Add(PASSEDPARAM_DEATH_IS_KILLED_BY_ENVIRONMENT, true);
		PushScreen(DeathUIScreenName, passedParams, null, null, 2f);
	}
	
	public void PushEndGameScreen(float fadeDelay = 0f)
	{
		PushScreen(EndGameUIScreenName, null, null, null, fadeDelay, DEFAULT_FADE_LENGTH, true);
	}
	
	public void PushSettingsScreen()
	{
		PushScreen(SettingsUIScreenName);
	}
	
	public void PushFreeGiftScreen()
	{
		PushScreen(FreeGiftUIScreenName);
	}

	public void PushSkinsShopScreen()
	{
		PushScreen(SkinsShopUIScreenName);
	}
	
	public void PushWeaponsShopScreen()
	{
		PushScreen(WeaponsShopUIScreenName);
	}
	
	public void PushGameLoadingScreen()
	{
		PushScreen(GameLoadingUIScreenName);
	}
	#endregion
}
