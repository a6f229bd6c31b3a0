/// <summary>
/// Names equal the screen object names.
/// </summary>
public enum UIScreenType
{
	DeathUI
}
