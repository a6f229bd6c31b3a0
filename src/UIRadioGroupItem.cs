/*
 * Abstract interface that radio group entries implement for selection and enabled state.
 */
using UnityEngine;

public abstract class UIRadioGroupItem : MonoBehaviour
{
    public abstract void SetSelected(bool selected_);
    public abstract void SetEnabled(bool enabled_);
    public abstract bool IsEnabled();
}
