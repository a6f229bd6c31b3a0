/// <summary>
/// Declares a player controller subclass that adds no members of its own.
/// </summary>
public class MinionController : PlayerController
{
	
}
