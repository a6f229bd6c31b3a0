using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using SyvaNix.Common;

/// <summary>
/// Makes alert views from their Resources prefabs and keeps the one on screen. Each view's Show is
/// called with the caller's arguments in order, and a pressed button's index reaches the caller by
/// target.SendMessage(callbackMethod, buttonIndex).
/// </summary>
public class UIAlertViewFactory : MonoBehaviour
{
	/// <summary>
	/// What the caller asked for one view.
	/// </summary>
	private class AlertViewRequest
	{
		public GameObject eventsTarget;
		public string callbackMethod;
		public string updateMethod;
		public bool destroyAfterScreenSwitchOff;
	}

	private static UIAlertViewFactory instance = null;

	private static UIAlertViewControllerBase currentAlert = null;

	private Dictionary<UIAlertViewControllerBase, AlertViewRequest> requests = new Dictionary<UIAlertViewControllerBase, AlertViewRequest>();

	#region Static properties
	public static UIAlertViewFactory Instance
	{
		get
		{
			// Unity's equality treats a factory destroyed by a scene load as null, so a new one is
			// made for the new scene.
			if (instance == null)
			{
				GameObject factoryGameObject = new GameObject("UIAlertViewFactory");
				instance = factoryGameObject.AddComponent<UIAlertViewFactory>();
			}
			return instance;
		}
	}

	/// <summary>
	/// The view on screen, or null.
	/// </summary>
	public static UIAlertViewControllerBase CurrentAlert
	{
		get
		{
			return currentAlert != null ? currentAlert : null;
		}
	}
	#endregion

	#region API
	/// <summary>
	/// Closes the view on screen, without an answer, so the next one takes its place.
	/// </summary>
	public void PrepareToShow()
	{
		DestroyAlerts();
	}

	/// <summary>
	/// Loads the prefab, makes the view and calls its Show with showArgs (the Show whose
	/// parameters take them in order; missing optional ones get their defaults). isModal is passed
	/// by the perk buy alert only; every view here is shown the same way, so it changes nothing.
	/// With destroyAfterScreenSwitchOff the view goes when the screen switches.
	/// </summary>
	public T ShowAlertGeneric<T>(object[] showArgs, GameObject alertEventsTarget, string alertCallbackMethod, string alertUpdateMethod,
	                             string prefabPath, bool isModal = false, bool destroyAfterScreenSwitchOff = false) where T : UIAlertViewControllerBase
	{
		GameObject prefab = Resources.Load(prefabPath) as GameObject;
		if (prefab == null)
		{
			LogWraper.LogError("ERROR: UIAlertViewFactory: ShowAlertGeneric: no alert prefab at " + prefabPath);
			return null;
		}

		GameObject alertGameObject = Instantiate(prefab) as GameObject;
		alertGameObject.name = prefab.name;

		T alert = alertGameObject.GetComponent<T>();
		if (alert == null)
		{
			LogWraper.LogError("ERROR: UIAlertViewFactory: ShowAlertGeneric: " + prefabPath + " has no " + typeof(T).Name);
			Destroy(alertGameObject);
			return null;
		}

		AlertViewRequest request = new AlertViewRequest();
		request.eventsTarget = alertEventsTarget;
		request.callbackMethod = alertCallbackMethod;
		request.updateMethod = alertUpdateMethod;
		request.destroyAfterScreenSwitchOff = destroyAfterScreenSwitchOff;
		requests[alert] = request;

		alert.onButtonPressed = OnAlertButtonPressed;
		currentAlert = alert;

		InvokeShow(alert, showArgs != null ? showArgs : new object[0]);

		return alert;
	}

	/// <summary>
	/// Closes every view the factory made, without answers.
	/// </summary>
	public static void Destroy()
	{
		if (instance != null)
		{
			instance.DestroyAlerts();
		}
		currentAlert = null;
	}
	#endregion

	#region Internal methods
	/// <summary>
	/// Called by a view when it is dismissed.
	/// </summary>
	public static void AlertViewDismissed(UIAlertViewControllerBase alert)
	{
		if (ReferenceEquals(currentAlert, alert))
		{
			currentAlert = null;
		}
		if (instance != null)
		{
			instance.requests.Remove(alert);
		}
	}

	private void OnAlertButtonPressed(UIAlertViewControllerBase alert, int buttonIndex)
	{
		AlertViewRequest request;
		if (!requests.TryGetValue(alert, out request))
		{
			return;
		}

		// The view is forgotten before the answer, so an alert opened by the callback stays.
		AlertViewDismissed(alert);

		if (request.eventsTarget != null && !string.IsNullOrEmpty(request.callbackMethod))
		{
			request.eventsTarget.SendMessage(request.callbackMethod, buttonIndex);
		}
	}

	private void DestroyAlerts()
	{
		List<UIAlertViewControllerBase> alerts = new List<UIAlertViewControllerBase>(requests.Keys);
		for (int i = 0; i < alerts.Count; i++)
		{
			if (alerts[i] != null)
			{
				alerts[i].Dismiss();
			}
		}
		requests.Clear();
		currentAlert = null;
	}

	private static void InvokeShow(UIAlertViewControllerBase alert, object[] showArgs)
	{
		MethodInfo showMethod = null;
		object[] invokeArgs = null;
		int showMethodDepth = -1;

		foreach (MethodInfo method in alert.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
		{
			if (method.Name != "Show")
			{
				continue;
			}

			object[] args = MatchArguments(method.GetParameters(), showArgs);
			if (args == null)
			{
				continue;
			}

			// The Show declared lowest in the class chain wins, e.g. the sprite alert's Show over
			// the message alert's.
			int depth = 0;
			for (Type type = method.DeclaringType; type != null; type = type.BaseType)
			{
				depth++;
			}

			if (depth > showMethodDepth)
			{
				showMethod = method;
				invokeArgs = args;
				showMethodDepth = depth;
			}
		}

		if (showMethod == null)
		{
			LogWraper.LogError("ERROR: UIAlertViewFactory: " + alert.GetType().Name + " has no Show for " + showArgs.Length + " arguments");
			return;
		}

		try
		{
			showMethod.Invoke(alert, invokeArgs);
		}
		catch (TargetInvocationException exception)
		{
			ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
		}
	}

	/// <summary>
	/// Returns the arguments for the parameters, or null when they do not fit.
	/// </summary>
	private static object[] MatchArguments(ParameterInfo[] parameters, object[] showArgs)
	{
		if (showArgs.Length > parameters.Length)
		{
			return null;
		}

		object[] args = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; i++)
		{
			Type parameterType = parameters[i].ParameterType;
			if (i < showArgs.Length)
			{
				object arg = showArgs[i];
				if (arg == null)
				{
					if (parameterType.IsValueType && Nullable.GetUnderlyingType(parameterType) == null)
					{
						return null;
					}
				}
				else if (!parameterType.IsInstanceOfType(arg))
				{
					return null;
				}
				args[i] = arg;
			}
			else if (parameters[i].IsOptional)
			{
				args[i] = parameters[i].DefaultValue;
			}
			else
			{
				return null;
			}
		}
		return args;
	}

	private void Update()
	{
		if (currentAlert == null)
		{
			return;
		}

		AlertViewRequest request;
		if (requests.TryGetValue(currentAlert, out request) &&
		    request.eventsTarget != null && !string.IsNullOrEmpty(request.updateMethod))
		{
			request.eventsTarget.SendMessage(request.updateMethod, currentAlert);
		}
	}

	/// <summary>
	/// Broadcast by ScreensManager before it switches screens.
	/// </summary>
	private void OnScreenWillSwitchOff()
	{
		List<UIAlertViewControllerBase> alerts = new List<UIAlertViewControllerBase>(requests.Keys);
		for (int i = 0; i < alerts.Count; i++)
		{
			if (requests[alerts[i]].destroyAfterScreenSwitchOff && alerts[i] != null)
			{
				alerts[i].Dismiss();
			}
		}
	}
	#endregion
}
