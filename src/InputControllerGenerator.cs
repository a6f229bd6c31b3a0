using UnityEngine;

/// <summary>
/// Required next to JoysticksBasedGameControlls; the controls are driven by their joysticks, so
/// it carries nothing of its own.
/// </summary>
public class InputControllerGenerator : MonoBehaviour
{
}
