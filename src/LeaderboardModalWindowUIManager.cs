/*
 * Controls an in-game leaderboard window. Show brings up the window and its timer widget with the
 * table panel hidden, and OnCountersClicked then toggles the tables on and off. Which grids appear
 * depends on the last game mode: one shared grid for FreeForAll and KillingTram, or a user team
 * grid and an opponent team grid for TeamDeathMatch. Leaderboard manager events always refresh the
 * timer widget's counters but touch the tables only while they are visible. While the tables are
 * shown, drag rotation on the active screen is turned off.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardModalWindowUIManager : ModalWindowUIManager
{
	[SerializeField] protected LeaderboardGridUIController singleLeaderboardGridUIController;
	 
	[SerializeField] protected LeaderboardGridUIController userTeamLeaderboardGridUIController;
	 
	[SerializeField] protected LeaderboardGridUIController opponentsTeamLeaderboardGridUIController;

	public UILeaderboardTimerWidget leaderboardTimerWidget;

	public UIButtonExt backButton;

    public UIPanel mainPanel;

    private static LeaderboardModalWindowUIManager instance = null;

    /// <summary>
    /// The instance is found lazily under the object named Root, including inactive children, and
    /// then cached. If no match is found it stays null, and the search runs again on the next
    /// access.
    /// </summary>
    public static LeaderboardModalWindowUIManager Instance {
        get {
            if (instance == null) {
                instance = GameObject.Find ("Root").GetComponentInChildren<LeaderboardModalWindowUIManager> (true);
            }
            return instance;
        }
    }

    public bool IsLeaderboardTableVisible { get { return NGUITools.GetActive(mainPanel.gameObject); } }

    public void Show()
    {
        NGUITools.SetActive(gameObject, true);
        leaderboardTimerWidget.Show();
        NGUITools.SetActive(mainPanel.cachedGameObject, false);
    }
    
    public void Hide()
    {
        // Hiding the tables through this path turns drag rotation back on before the whole window
        // is deactivated.
        if (IsLeaderboardTableVisible) {
            HideLeaderboardTables();
        }
        NGUITools.SetActive(gameObject, false);
        leaderboardTimerWidget.Hide();
    }
    
    public void OnBackButton()
    {
        HideLeaderboardTables();
    }

    public void ShowLeaderboardTables() {
		NGUITools.SetActive(mainPanel.gameObject, true);
        SetActiveTouchDragRotation(false);

		// Any other game mode leaves each grid's active state as it was.
		switch(GameStatisticsData.Instance.LastGameMode) {
			case EGameModeType.KillingTram: case EGameModeType.FreeForAll:
				NGUITools.SetActive(userTeamLeaderboardGridUIController.gameObject, false);
				NGUITools.SetActive(opponentsTeamLeaderboardGridUIController.gameObject, false);
				NGUITools.SetActive(singleLeaderboardGridUIController.gameObject, true);
			break;

			case EGameModeType.TeamDeathMatch:
				NGUITools.SetActive(singleLeaderboardGridUIController.gameObject, false);
				NGUITools.SetActive(userTeamLeaderboardGridUIController.gameObject, true);
				NGUITools.SetActive(opponentsTeamLeaderboardGridUIController.gameObject, true);
			break;
		}

		// Passing true selects the user's own cell when the tables open; later live refreshes use
		// the default of false.
		UpdateLeaderboards(true);

        UpdateTeamsScoresTableCounters();
	}

    public void HideLeaderboardTables() {
		NGUITools.SetActive(mainPanel.gameObject, false);
        SetActiveTouchDragRotation(true);
    }

    private void SetActiveTouchDragRotation(bool active)
    {
        // With no active screen there is nothing to toggle, so the call does nothing.
        if(ScreensManager.Instance.ActiveScreen != null) {
            TouchDragRotation[] results = ScreensManager.Instance.ActiveScreen.GetComponentsInChildren<TouchDragRotation> ();
            foreach (TouchDragRotation t in results) {
                t.enabled = active;
            }
        }
    }

    public void OnCountersClicked() {
		if(!IsLeaderboardTableVisible) {
			ShowLeaderboardTables();
		} else {
			HideLeaderboardTables();
		}
	}

    private void OnLeaderBoardUpdated() {
        leaderboardTimerWidget.UpdateUserPositionCounter ();
        leaderboardTimerWidget.UpdateTeamsScoresCounters ();

        //If leaderboard is ON then update data
        if (IsLeaderboardTableVisible)
        {
            UpdateLeaderboards();
        }
    }

    private void OnTeamsLeaderBoardUpdated()
    {
        leaderboardTimerWidget.UpdateUserPositionCounter ();
        leaderboardTimerWidget.UpdateTeamsScoresCounters ();

        //If leaderboard is ON then update data
        if (IsLeaderboardTableVisible)
        {
            // Team events refresh only the round scores; the grids themselves are refreshed by the
            // users event.
            UpdateTeamsScoresTableCounters();
        }
    }

    private void UpdateTeamsScoresTableCounters()
    {
        // Round scores are shown only for TeamDeathMatch; in any other mode this method does
        // nothing.
        if (GameStatisticsData.Instance.LastGameMode == EGameModeType.TeamDeathMatch)
        {
            //User team
            int userTeamId = GameLogic.Instance.LeaderBoardManager.GetUserTeamId(GameLogic.Instance.UserId);		
            userTeamLeaderboardGridUIController.UpdateTeamRoundScore(GameLogic.Instance.LeaderBoardManager.GetTeamRoundScore(userTeamId));

            //Opponent team
            List<int> enemyTeamIds = GameLogic.Instance.LeaderBoardManager.GetOpponentsTeamsIds (userTeamId);		
            // Only the first opponent team is used. If the list is null or empty, the id -1 is
            // passed to GetTeamRoundScore.
            int enemyTeamId = (enemyTeamIds != null && enemyTeamIds.Count > 0) ? enemyTeamIds[0] : -1;
            opponentsTeamLeaderboardGridUIController.UpdateTeamRoundScore(GameLogic.Instance.LeaderBoardManager.GetTeamRoundScore(enemyTeamId)); 
        }
    }

    private void UpdateLeaderboards(bool selectUserCell = false) {
        switch(GameStatisticsData.Instance.LastGameMode) {
            case EGameModeType.FreeForAll:
            case EGameModeType.KillingTram: {
                    string title = GameStrings.GetLocalizedString(GameStrings.Game_LeaderboardTitle);
                                        
                    singleLeaderboardGridUIController.UpdateWithData(title, GameLogic.Instance.LeaderBoardManager.GetUsersLeaderboardData(), selectUserCell);
                    break;
                }
            case EGameModeType.TeamDeathMatch: {
                    int userTeamId = GameLogic.Instance.LeaderBoardManager.GetUserTeamId(GameLogic.Instance.UserId);
                    string userTeamTitle = GameStrings.GetLocalizedString(GameStrings.Game_LeaderboardUserTeamTitle);
                    userTeamLeaderboardGridUIController.UpdateWithData(userTeamTitle, GameLogic.Instance.LeaderBoardManager.GetUsersLeaderboardTeamData(userTeamId), selectUserCell);

                    List<int> enemyTeamIds = GameLogic.Instance.LeaderBoardManager.GetOpponentsTeamsIds (userTeamId);
                    // This picks the opponent team the same way as the score update: the first id,
                    // or -1 when there is none.
                    int enemyTeamId = (enemyTeamIds != null && enemyTeamIds.Count > 0) ? enemyTeamIds[0] : -1;
                    string opponentsTeamTitle = GameStrings.GetLocalizedString(GameStrings.Game_LeaderboardOpponentsTeamTitle);
                    // selectUserCell reaches only the user team grid; the opponents grid always
                    // gets false.
                    opponentsTeamLeaderboardGridUIController.UpdateWithData(opponentsTeamTitle, GameLogic.Instance.LeaderBoardManager.GetUsersLeaderboardTeamData(enemyTeamId), false);
                    break;
                }
        }
    }

    protected override void SetupAllEventListners()
	{
		base.SetupAllEventListners();

        // Users events drive the player grids and teams events drive the round scores. Both
        // handlers are detached again in RemoveAllEventListeners.
        GameLogic.Instance.LeaderBoardManager.onUsersLeaderBoardUpdated += OnLeaderBoardUpdated;
		GameLogic.Instance.LeaderBoardManager.onTeamsLeaderBoardUpdated += OnTeamsLeaderBoardUpdated;

	}
	
	protected override void RemoveAllEventListeners()
	{
        base.RemoveAllEventListeners();

        GameLogic.Instance.LeaderBoardManager.onUsersLeaderBoardUpdated -= OnLeaderBoardUpdated;
		GameLogic.Instance.LeaderBoardManager.onTeamsLeaderBoardUpdated -= OnTeamsLeaderBoardUpdated;
	}

}
