/*
 * Sets up one questionnaire option. Initialize replaces any earlier click handlers with the given
 * callback, sets the label text and starts deselected. SetSelected shows or hides every object in
 * activate.
 */
using UnityEngine;
using Extensions;

[ExecuteInEditMode]
[RequireComponent(typeof(UIButton))]
public class UIQuestionnaireToggleItem : MonoBehaviour
{
	public UILabel label;

	public GameObject[]	activate;

	public void Initialize(string text, EventDelegate.Callback onClickCallback)
	{
		UIButton button = GetComponent<UIButton>();
		button.onClick.Clear();
		EventDelegate.Add(button.onClick, onClickCallback);

		label.InitializeLabelWithTextSafely(text);

		SetSelected(false);
	}

    public void SetSelected(bool selected)
    {
        for(int i = 0; i < activate.Length; i++)
        {
			NGUITools.SetActive(activate[i], selected);
		}
	}
}
