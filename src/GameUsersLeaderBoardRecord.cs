/// <summary>
/// Plain record for one user's leaderboard row: rank position, id, nickname, personal and round
/// scores, team and level. The constructor sets every field, replacing the -1 and empty defaults.
/// </summary>
public class GameUsersLeaderBoardRecord
{
	public int position = -1;

	public int userId = -1;

	public string nickname = string.Empty;

	public int personalScore = -1;

	public int roundScore = -1;

	public int teamId = -1;

	public int level = -1;

	public GameUsersLeaderBoardRecord(int userId, string nickname, int position, int personalScore, int roundScore, int teamId, int level)
	{
		this.position = position;
		this.userId = userId;
		this.nickname = nickname;
		this.personalScore = personalScore;
		this.roundScore = roundScore;
		this.teamId = teamId;
		this.level = level;
	}
}
