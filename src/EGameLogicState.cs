/// <summary>
/// Inited after game.Init is sent, Waiting after the Init answer (game.Ready sent), Gaming once the
/// local player exists, Stopped at the end.
/// </summary>
public enum EGameLogicState
{
	Inited = 0,
	Waiting = 1,
	Gaming = 2,
	Stopped = 3
}
