// Replaces NGUI: UICamera, the event path by which a touch's press, click, drag and selection reach an object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// One touch (or the mouse) and what it is over, pressing and dragging.
	/// </summary>
	public class MouseOrTouch
	{
		public Vector2 delta;
		public GameObject pressed;
	}

	#region Static state

	/// <summary>
	/// The touch whose event is being delivered, null outside an event.
	/// </summary>
	public static MouseOrTouch currentTouch;

	static GameObject mSelected;

	/// <summary>
	/// The object that has the focus (an input being typed in). A change sends OnSelect(false) to
	/// the old object and OnSelect(true) to the new one.
	/// </summary>
	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value)
			{
				return;
			}
			GameObject old = mSelected;
			mSelected = value;
			if (old != null)
			{
				Notify(old, "OnSelect", false);
			}
			if (mSelected != null)
			{
				Notify(mSelected, "OnSelect", true);
			}
		}
	}

	#endregion

	Camera mCam;

	public Camera cachedCamera
	{
		get
		{
			if (mCam == null)
			{
				mCam = GetComponent<Camera>();
			}
			return mCam;
		}
	}

	#region Events

	/// <summary>
	/// Sends the event to the object (when it is active), as SendMessage with the argument.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy)
		{
			return;
		}
		if (obj == null)
		{
			go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// A touch going down on the object (OnPress(true)) or coming up from it (OnPress(false)).
	/// </summary>
	public static void Press(GameObject go, bool isPressed)
	{
		if (isPressed)
		{
			MouseOrTouch touch = new MouseOrTouch();
			touch.pressed = go;
			currentTouch = touch;
			Notify(go, "OnPress", true);
			selectedObject = go;
		}
		else
		{
			if (currentTouch == null)
			{
				currentTouch = new MouseOrTouch();
				currentTouch.pressed = go;
			}
			Notify(go, "OnPress", false);
			currentTouch = null;
		}
	}

	/// <summary>
	/// A touch pressed on the object moving by delta (OnDrag(delta)); presses first if needed.
	/// </summary>
	public static void Drag(GameObject go, Vector2 delta)
	{
		if (currentTouch == null || currentTouch.pressed != go)
		{
			Press(go, true);
		}
		currentTouch.delta = delta;
		Notify(go, "OnDrag", delta);
	}

	#endregion
}
