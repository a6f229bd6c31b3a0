// Replaces NGUI: UIRoot, the top of the UI with its virtual screen size.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	/// <summary>
	/// Height of the UI in virtual pixels: the screen height kept between minimumHeight and
	/// maximumHeight.
	/// </summary>
	public int activeHeight
	{
		get { return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight); }
	}

	protected virtual void Start()
	{
		UpdateScale();
	}

	/// <summary>
	/// Scales the root so that activeHeight virtual pixels span two world units (the height seen
	/// by an orthographic UI camera of size 1). Anchors keep no targets here, so there are none to
	/// update.
	/// </summary>
	public void UpdateScale(bool updateAnchors = true)
	{
		int h = activeHeight;
		if (h <= 0)
		{
			return;
		}
		float size = 2f / h;
		Transform t = transform;
		if (t.localScale != new Vector3(size, size, size))
		{
			t.localScale = new Vector3(size, size, size);
		}
	}

	/// <summary>
	/// Width of the UI in virtual pixels, from activeHeight and the screen's aspect.
	/// </summary>
	public float ActiveWidth
	{
		get
		{
			int h = Screen.height;
			if (h <= 0)
			{
				return activeHeight;
			}
			return activeHeight * (float)Screen.width / h;
		}
	}
}
