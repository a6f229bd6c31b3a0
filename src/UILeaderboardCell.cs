/*
 * Fills one leaderboard row with the position, level, nickname, score and, optionally, a round
 * score. It also tints the row's background and shows the current-user marker only on that user's
 * row.
 */
using Extensions;
using UnityEngine;

public class UILeaderboardCell : CachedMonoBehaviour
{
	[SerializeField]
	protected UISprite bgUISprite;
	[SerializeField]
	protected UILabel positionUILabel;
	[SerializeField]
	protected UILabel levelUILabel;
	[SerializeField]
	protected UILabel nicknameUILabel;
	[SerializeField]
	protected UILabel scoreUILabel;
	[SerializeField]
	protected UILabel roundScoreUILabel;
	[SerializeField]
	protected Transform currentUserGroupTransform;

	public void Setup( int position, int level, string nickname, int score, int roundScore, Color color, 
		bool isCurrentUser = false )
	{
		// The round score is set first, and then the shared overload fills in everything else.
		SetRoundScore( roundScore );
		Setup( position, level, nickname, score, color, isCurrentUser );
	}

	public void Setup( int position, int level, string nickname, int score, Color color, 
		bool isCurrentUser = false )
	{
		// The position, level and nickname labels, the background and the marker are required. The
		// score and round score labels may be missing, because SetScore and SetRoundScore check
		// for them.
		positionUILabel.InitializeLabelWithTextSafely( position.ToString() );
		levelUILabel.InitializeLabelWithTextSafely( level.ToString() );
		nicknameUILabel.InitializeLabelWithTextSafely( nickname );

		SetScore( score );

		bgUISprite.color = color;

		NGUITools.SetActive( currentUserGroupTransform.gameObject, isCurrentUser );
	}

	public void SetScore( int score )
	{
		if ( scoreUILabel )
		{
			scoreUILabel.InitializeLabelWithTextSafely( score.ToString() );
		}
	}

	public void SetRoundScore( int roundScore )
	{
		if ( roundScoreUILabel )
		{
			roundScoreUILabel.InitializeLabelWithTextSafely( roundScore.ToString() );
		}
	}
}
