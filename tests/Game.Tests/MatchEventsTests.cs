namespace Game.Tests
{
	/// <summary>J19 match events, J20 death and revive, J21 end of match.</summary>
	public class MatchEventsTests
	{
	}
}
