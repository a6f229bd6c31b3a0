/*
 * Fills a scrollable leaderboard grid from a dictionary of records, or shows a no-data message
 * when there are none. UpdateWithData sorts the records by position and clones one cell per record
 * under the grid. It sets each cell up, remembers the current user's cell, and then repositions
 * the grid and the scroll view. When asked, it scrolls so the user's row sits near the middle of
 * the panel, using CalculateSelectRowTargetDragAmount. Row backgrounds alternate between
 * evenBgColor and oddBgColor, and the spare empty-cell sprites continue that pattern. Start fills
 * in localized column titles only for the labels that are assigned.
 */
using System;
using System.Linq;
using System.Xml.Schema;
using Extensions;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// The controller for the UI grid that represents a leaderboard table.
/// It shows a list of users names and their score in a row in a sorted order where
/// 1st is the leader.
/// </summary>
public class LeaderboardGridUIController : CachedMonoBehaviour
{
    #region Variables
    [SerializeField] protected UIGridExt grid;
    [SerializeField] protected UILabel titleLabel;
    [SerializeField] protected UILabel teamRoundScoreLabel;
    [SerializeField] protected Transform tableHeaderGroupTransform;
    [SerializeField] protected UILabel positionColumnTitleUILabel;
    [SerializeField] protected UILabel levelColumnTitleUILabel;
    [SerializeField] protected UILabel nicknameColumnTitleUILabel;
    [SerializeField] protected UILabel scoreColumnTitleUILabel;
    [SerializeField] protected UILabel roundScoreColumnTitleUILabel;
    [SerializeField] protected UILabel noDataToDisplayTextUILabel;
    [SerializeField] protected UIScrollView uiScrollView;
    [SerializeField] protected Transform[] emptyCellsGroups;
    [SerializeField] protected UISprite[] emptyCellsBgSprites;
    [SerializeField] protected UISprite cellsBgUISprite;
    [SerializeField] protected Color evenBgColor = Color.white;
    [SerializeField] protected Color oddBgColor = Color.white;
    #endregion

    #region Methods

    private void Start()
    {
        if (positionColumnTitleUILabel)
        {
            positionColumnTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_LeaderboardPositionTitle));
        }

        if (levelColumnTitleUILabel)
        {
            levelColumnTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_LeaderboardLevelTitle));
        }

        if (nicknameColumnTitleUILabel)
        {
            nicknameColumnTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_LeaderboardNicknameTitle));
        }

        if (scoreColumnTitleUILabel)
        {
            scoreColumnTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_LeaderboardScoreTitle));
        }

        if (roundScoreColumnTitleUILabel)
        {
            roundScoreColumnTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_LeaderboardScoreRoundTitle));
        }
    }

    /// <summary>
    /// Updates the team round score label.
    /// </summary>
    public void UpdateTeamRoundScore(int teamRoundScore)
    {
        if (teamRoundScoreLabel)
        {
            teamRoundScoreLabel.InitializeLabelWithTextSafely(teamRoundScore.ToString());
        }
    }

    /// <summary>
    /// Updates table with some title and score data.
    /// </summary>
    public void UpdateWithData(string title, Dictionary<int, GameUsersLeaderBoardRecord> leaderboardData, bool selectUserCell = false)
    {
        if (titleLabel)
        {
            titleLabel.InitializeLabelWithTextSafely(title);
        }

        // A null or empty dictionary hides the header, the grid and the empty cells, and leaves
        // any earlier rows as they were under the hidden grid.
        if (leaderboardData == null || leaderboardData.Count == 0)
        {
            ShowNoDataToDisplayText();
            return;
        }

        // This must run before filling, because an earlier empty update may have hidden the header
        // and the grid.
        HideNoDataToDisplayText();

        // Order by position
        leaderboardData = leaderboardData.OrderBy(kv => kv.Value.position).ToDictionary(lbd => lbd.Key, lbd => lbd.Value);

        // Clone array
        UILeaderboardCell selectedUserLeaderboardCell = null;
        List<GameObject> clonedCells = UIManager.CloneChildrens(grid.transform, leaderboardData.Count);
        if (clonedCells != null && clonedCells.Count > 0)
        {
            List<int> keys = leaderboardData.Keys.ToList();
            for (int i = 0; i < clonedCells.Count; i++)
            {
                // Row i reads the i-th key in position order, so cell order matches leaderboard
                // order only while clonedCells.Count equals the record count.
                GameUsersLeaderBoardRecord rec = leaderboardData[keys[i]];
                UILeaderboardCell uiLeaderboardCell = clonedCells[i].GetComponent<UILeaderboardCell>();
                NGUITools.SetActive(uiLeaderboardCell.gameObject, true);

                bool nicknameEmpty = String.IsNullOrEmpty(rec.nickname);
                int position = rec.position;
                // The level is looked up per user through the leaderboard manager and is not read
                // from the record.
                int level= GameLogic.Instance.LeaderBoardManager.GetUserLevel(rec.userId);
                // Records with no nickname show the localized dead-player name instead.
                string nickname = nicknameEmpty ? GameStrings.GetLocalizedString(GameStrings.Game_Leaderboard_DeadPlayerName) : rec.nickname;
                int score = rec.personalScore;
                bool isCurrentUser = rec.userId == GameLogic.Instance.UserId;
                // An assigned round-score column title selects the Setup overload that also takes
                // roundScore, so the rows match the header.
                if(roundScoreColumnTitleUILabel)
                {
                    int roundScore = rec.roundScore;
                    // The background parity comes from the record's position, not the row index:
                    // position 1 gets oddBgColor and position 2 gets evenBgColor.
                    uiLeaderboardCell.Setup(position,
                                            level,
                                            nickname,
                                            score,
                                            roundScore,
                                            position % 2 == 0 ? evenBgColor : oddBgColor,
                                            isCurrentUser);    
                }
                else
                {
                    uiLeaderboardCell.Setup(position,
                                            level,
                                            nickname,
                                            score,
                                            position % 2 == 0 ? evenBgColor : oddBgColor,
                                            isCurrentUser);
                }

                // If several records match the current user, the last one in position order is
                // kept.
                if (isCurrentUser)
                {
                    selectedUserLeaderboardCell = uiLeaderboardCell;
                }
            }
        }

        // hideInactive makes Reposition lay out only active cells, so any inactive cells are
        // skipped.
        grid.hideInactive = true;
        grid.Reposition();

        // The anchor refresh comes before the scroll checks below, which read the panel's height.
        if (cellsBgUISprite)
        {
            cellsBgUISprite.UpdateAnchors();
            uiScrollView.panel.UpdateAnchors();
        }

        uiScrollView.ResetPosition();
        // Scrolling happens only when it is requested, when the rows are taller than the panel
        // (cell count times cell height), and when the user's row was found; otherwise the view
        // stays at its reset position.
        if (selectUserCell && uiScrollView.panel.height < grid.GetCells().Count * grid.cellHeight && selectedUserLeaderboardCell)
        {
            uiScrollView.SetDragAmount(0, CalculateSelectRowTargetDragAmount(selectedUserLeaderboardCell.CachedTransform.position), false);
        }

        if (emptyCellsBgSprites != null && emptyCellsBgSprites.Length > 0)
        {
            // A null clone result counts as zero rows, so the empty cells then start the
            // alternation themselves.
            int clonedCellsCount = (clonedCells != null) ? clonedCells.Count : 0;
            for (int i = 0; i < emptyCellsBgSprites.Length; i++)
            {
                if (emptyCellsBgSprites[i])
                {
                    // Empty cells continue the alternation after the rows: with 5 rows, sprite 0
                    // gets index 5, which is odd, so oddBgColor, and sprite 1 gets evenBgColor.
                    emptyCellsBgSprites[i].color = ((i + clonedCellsCount)%2 == 0) ? evenBgColor : oddBgColor;
                }
            }
        }
    }

    /// <summary>
    /// Returns a vertical drag amount between 0 and 1, the two scroll ends, that places the row
    /// near the panel's middle. With a 400 high panel, a 1000 high grid and a row 700 from the grid
    /// origin, it gives (700 - 200) / (1000 - 400) ≈ 0.83. Rows within half a panel of the origin
    /// clamp to 0, and a grid no taller than the panel gives 0.
    /// </summary>
    private float CalculateSelectRowTargetDragAmount(Vector3 globalPosition)
    {
        float panelHeight = uiScrollView.panel.baseClipRegion.w;
        float gridHeight = uiScrollView.bounds.size.y;
        // Abs turns the row's local y into a distance from the grid origin, whatever its sign.
        float targetHeight = Mathf.Abs(grid.transform.InverseTransformPoint(globalPosition).y);

        return (gridHeight <= panelHeight) ? 0 : Mathf.Clamp01((targetHeight - panelHeight * 0.5f) / (gridHeight - panelHeight));
    }

    /// <summary>
    /// Besides showing the message, this hides the header, the grid and every assigned empty-cell
    /// group.
    /// </summary>
    private void ShowNoDataToDisplayText()
    {
        NGUITools.SetActive(tableHeaderGroupTransform.gameObject, false);
        NGUITools.SetActive(grid.gameObject, false);
        NGUITools.SetActive(noDataToDisplayTextUILabel.gameObject, true);
        noDataToDisplayTextUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_LeaderboardNoDataToDisplayText));

        if (emptyCellsGroups != null && emptyCellsGroups.Length > 0)
        {
            for (int i = 0; i < emptyCellsGroups.Length; i++)
            {
                if (emptyCellsGroups[i])
                {
                    NGUITools.SetActive(emptyCellsGroups[i].gameObject, false);
                }
            }
        }
    }

    /// <summary>
    /// Undoes ShowNoDataToDisplayText by reactivating the same objects it hid and hiding the
    /// message.
    /// </summary>
    private void HideNoDataToDisplayText()
    {
        NGUITools.SetActive(noDataToDisplayTextUILabel.gameObject, false);
        NGUITools.SetActive(tableHeaderGroupTransform.gameObject, true);
        NGUITools.SetActive(grid.gameObject, true);

        if (emptyCellsGroups != null && emptyCellsGroups.Length > 0)
        {
            for (int i = 0; i < emptyCellsGroups.Length; i++)
            {
                if (emptyCellsGroups[i])
                {
                    NGUITools.SetActive(emptyCellsGroups[i].gameObject, true);
                }
            }
        }
    }
    #endregion
}
