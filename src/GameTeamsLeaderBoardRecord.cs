/// <summary>
/// Plain record pairing a team id with its round score; -1 marks unset values.
/// </summary>
public class GameTeamsLeaderBoardRecord
{
	public int teamId = -1;

	public int roundScore = -1;

	public GameTeamsLeaderBoardRecord(int teamId, int roundScore)
	{
		this.teamId = teamId;
		this.roundScore = roundScore;
	}
}
