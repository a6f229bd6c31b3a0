// Replaces NGUI: UIButtonMessage, which sends a named message to a target when its object is clicked (or pressed, hovered).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnRelease,
	}

	/// <summary>
	/// The receiver (this object when not set).
	/// </summary>
	[NoPlaceholder]
	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)))
		{
			Send();
		}
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
		{
			Send();
		}
	}

	/// <summary>
	/// Sends functionName with this object as the argument to the target (and its children when
	/// includeChildren).
	/// </summary>
	void Send()
	{
		if (string.IsNullOrEmpty(functionName))
		{
			return;
		}
		GameObject receiver = target != null ? target : gameObject;
		if (includeChildren)
		{
			foreach (Transform t in receiver.GetComponentsInChildren<Transform>())
			{
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
