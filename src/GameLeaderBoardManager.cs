/*
 * Keeps client-side leaderboards for users and for teams in one match, filled from SmartFox
 * extension responses. Init seeds a zero-score record for each known team and then applies the
 * first snapshots. Later "lbu", "tsu" and "usu" responses rebuild the user table, merge team
 * scores, or patch one user's record. Listeners learn of changes through the two delegates. The
 * getters return either the stored records or sentinel values (-1 or 0) for unknown ids.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using System.Linq;

public class GameLeaderBoardManager 
{

    public delegate void OnUsersLeaderBoardUpdatedDelegate();
    public OnUsersLeaderBoardUpdatedDelegate onUsersLeaderBoardUpdated;

    public delegate void OnTeamsLeaderBoardUpdatedDelegate();
    public OnTeamsLeaderBoardUpdatedDelegate onTeamsLeaderBoardUpdated;

    private Dictionary<int, GameUsersLeaderBoardRecord> usersLeaderboardData = new Dictionary<int, GameUsersLeaderBoardRecord>();

    private Dictionary<int, GameTeamsLeaderBoardRecord> teamsLeaderboardData = new Dictionary<int, GameTeamsLeaderBoardRecord>();

    /// <summary>
    /// Builds a new key list on every read, and returns null rather than an empty list when no
    /// teams are stored.
    /// </summary>
    public List<int> TeamsIds
    {
        get
        {
            return teamsLeaderboardData != null && teamsLeaderboardData.Count > 0 ? teamsLeaderboardData.Keys.ToList() : null;
        }
    }

    /// <summary>
    /// Callers need at least one user record, since Max throws on an empty sequence.
    /// </summary>
    public int MaxUsersPosition
    {
        get
        {
            return usersLeaderboardData.Max(uld => uld.Value.position);
        }
    }

    /// <summary>
    /// Pair with RemoveAllEventListners. Both pass the same method group, so the removal matches
    /// the handler added here.
    /// </summary>
    public void SetupAllEventListners()
    {
        if (SmartFoxConnection.IsInitialized)
        {
            SmartFoxConnection.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnSFSEventExtensionResponse);
        }
    }

    public void RemoveAllEventListners()
    {
        if (SmartFoxConnection.IsInitialized)
        {
            SmartFoxConnection.RemoveEventListner(SFSEvent.EXTENSION_RESPONSE, OnSFSEventExtensionResponse);
        }
    }

    private void OnSFSEventExtensionResponse(BaseEvent evt)
    {
        // Responses that arrive outside the Gaming and Waiting states are dropped, so they do not
        // change the tables.
        if (GameLogic.Instance.State != EGameLogicState.Gaming && GameLogic.Instance.State != EGameLogicState.Waiting)
        {
            return;
        }

        string cmd = (string)evt.Params["cmd"];
        var eventParams = (SFSObject)evt.Params["params"];

        // Any payload that carries an "error" key is ignored whatever its cmd. Unknown cmd values
        // fall through the switch with no effect.
        if (!eventParams.ContainsKey("error"))
        {
            switch (cmd)
            {
                case "lbu":
                    UpdateUsersLeaderBoardData(eventParams.GetSFSArray("d"));
                    break;

                case "tsu":
                    UpdateTeamsLeaderBoardData(eventParams.GetSFSArray("d"));
                    break;

                case "usu":
                    UpdateUsersLeaderBoardRecord(eventParams);
                    break;
            }
        }

    }

    /// <summary>
    /// Returns the highest position held by any record on the team, not a count of records. For
    /// example, members at positions 2, 5 and 3 give 5, and a team with no records gives 0.
    /// </summary>
    public int GetTeamUsersCount(int teamId)
    {
        int teamUsersLength = 0;

        List<int> uldKeys = usersLeaderboardData.Keys.ToList();

        for (int i = 0; i < uldKeys.Count; i++)
        {
            var ulr = usersLeaderboardData[uldKeys[i]];

            if (ulr != null && ulr.teamId == teamId)
            {
                if (ulr.position > teamUsersLength)
                {
                    teamUsersLength = ulr.position;
                }
            }
        }

        return teamUsersLength;
    }

    public List<int> GetOpponentsTeamsIds(int userTeamId)
    {
        List<int> opponentsTeamsIds = new List<int>();

        if (TeamsIds != null && TeamsIds.Count > 0)
        {
            for (int i = 0; i < TeamsIds.Count; i++)
            {
                int teamId = TeamsIds[i];

                if (teamId != userTeamId)
                {
                    opponentsTeamsIds.Add(teamId);
                }
            }
        }

        return opponentsTeamsIds;
    }

    /// <summary>
    /// Only the team table is reset here. The user table is cleared inside
    /// UpdateUsersLeaderBoardData, and only when its array is not null.
    /// </summary>
    public void Init(ISFSArray usersLeaderBoardSfsArray, ISFSArray teamsLeaderBoardSfsArray)
    {
        teamsLeaderboardData = new Dictionary<int, GameTeamsLeaderBoardRecord>();

        var teamsData = GameLogic.Instance.UsersManager.GetTeamsData();

        List<int> tdKeys = teamsData.Keys.ToList();

        for (int i = 0; i < tdKeys.Count; i++)
        {
            GameTeamRecord tr = teamsData[tdKeys[i]];

            if (tr != null)
            {
                GameTeamsLeaderBoardRecord tlr = new GameTeamsLeaderBoardRecord(tr.teamId, 0);

                // Teams start at score 0, so every known team gets an entry even if the server
                // array leaves it out.
                teamsLeaderboardData[tlr.teamId] = tlr;
            }

        }

        UpdateUsersLeaderBoardData(usersLeaderBoardSfsArray);

        UpdateTeamsLeaderBoardData(teamsLeaderBoardSfsArray);

    }

    public void UpdateUsersLeaderBoardData(ISFSArray leaderBoardSfsArray)
    {
        // A null array leaves the current table in place and fires no event.
        if (leaderBoardSfsArray != null)
        {
            usersLeaderboardData.Clear();

            // Entries without "uid" are skipped. If a uid appears twice, the later entry replaces
            // the earlier one.
            foreach (SFSObject recordParams in leaderBoardSfsArray)
            {
                if (recordParams.ContainsKey("uid"))
                {
                    int userId = recordParams.GetInt("uid");

                    string nickname = GameLogic.Instance.UsersManager.GetUserNickname(userId);
                    int teamId = GameLogic.Instance.UsersManager.GetUserTeamId(userId);
                    int level = GameLogic.Instance.UsersManager.GetUserLevel(userId);

                    // Name, team and level come from UsersManager, not from the payload. The
                    // scores start at zero and are then filled from the same entry.
                    GameUsersLeaderBoardRecord ulr = new GameUsersLeaderBoardRecord(userId, nickname, 0, 0, 0, teamId, level);

                    usersLeaderboardData[userId] = ulr;

                    // This call fires onUsersLeaderBoardUpdated once per record, so listeners run
                    // n+1 times for n records, counting the final call below.
                    UpdateUsersLeaderBoardRecord(recordParams);
                }
            }

            if (onUsersLeaderBoardUpdated != null)
            {
                onUsersLeaderBoardUpdated();
            }
        }
    }

    /// <summary>
    /// Unlike the user update, this merges into the existing table without clearing it. Teams the
    /// array does not mention keep their previous scores.
    /// </summary>
    public void UpdateTeamsLeaderBoardData(ISFSArray leaderBoardSfsArray)
    {
        if (leaderBoardSfsArray != null)
        {
            foreach (SFSObject recordParams in leaderBoardSfsArray)
            {
                if (recordParams.ContainsKey("tid"))
                {
                    int teamId = recordParams.GetInt("tid");

                    if (!teamsLeaderboardData.ContainsKey(teamId))
                    {
                        teamsLeaderboardData[teamId] = new GameTeamsLeaderBoardRecord(teamId, 0);
                    }

                    // An entry without "rs" still creates a missing team at score 0, but leaves an
                    // existing score unchanged.
                    if (recordParams.ContainsKey("rs"))
                    {
                        teamsLeaderboardData[teamId].roundScore = recordParams.GetInt("rs");
                    }
                }
            }

            if (onTeamsLeaderBoardUpdated != null)
            {
                onTeamsLeaderBoardUpdated();
            }
        }
    }

    /// <summary>
    /// Patches only the fields whose keys are present. A uid with no existing record is ignored and
    /// fires no event, so an "usu" response cannot add users.
    /// </summary>
    public void UpdateUsersLeaderBoardRecord(SFSObject leaderBoardRecordSFSObject)
    {
        if (leaderBoardRecordSFSObject.ContainsKey("uid"))
        {
            int userId = leaderBoardRecordSFSObject.GetInt("uid");

            var ulr = GetUsersLeaderBoardRecord(userId);

            if (ulr != null)
            {
                if (leaderBoardRecordSFSObject.ContainsKey("p"))
                {
                    ulr.position = leaderBoardRecordSFSObject.GetInt("p");
                }

                if (leaderBoardRecordSFSObject.ContainsKey("s"))
                {
                    ulr.personalScore = leaderBoardRecordSFSObject.GetInt("s");
                }

                if (leaderBoardRecordSFSObject.ContainsKey("rs"))
                {
                    ulr.roundScore = leaderBoardRecordSFSObject.GetInt("rs");
                }

                if (onUsersLeaderBoardUpdated != null)
                {
                    onUsersLeaderBoardUpdated();
                }
            }
        }
    }

    /// <summary>
    /// Returns the live dictionary, so changes a caller makes affect the manager's state.
    /// </summary>
    public Dictionary<int, GameUsersLeaderBoardRecord> GetUsersLeaderboardData()
    {
        return usersLeaderboardData;
    }

    public Dictionary<int, GameTeamsLeaderBoardRecord> GetTeamsLeaderBoardData()
    {
        return teamsLeaderboardData;
    }

    /// <summary>
    /// Builds a new dictionary from UsersManager's team membership. Members with no leaderboard
    /// record are left out.
    /// </summary>
    public Dictionary<int, GameUsersLeaderBoardRecord> GetUsersLeaderboardTeamData(int teamId)
    {
        HashSet<int> teamUserIds = GameLogic.Instance.UsersManager.GetTeamUserIds(teamId);


        return teamUserIds.Where(uid => usersLeaderboardData.ContainsKey(uid)).ToDictionary(uid_ => uid_, uid_ => usersLeaderboardData[uid_]);
    }

    public GameUsersLeaderBoardRecord GetUsersLeaderBoardRecord(int userId)
    {
        if (usersLeaderboardData.ContainsKey(userId))
        {
            return usersLeaderboardData[userId];
        }

        return null;
    }

    /// <summary>
    /// Returns -1 for an unknown user. The score getters below return 0 instead.
    /// </summary>
    public int GetUserLeaderBoardPosition(int userId)
    {
        var ulr = GetUsersLeaderBoardRecord(userId);

        if (ulr != null)
        {
            return ulr.position;
        }

        return -1;
    }

    public int GetUserPersonalScore(int userId)
    {
        var ulr = GetUsersLeaderBoardRecord(userId);

        if (ulr != null)
        {
            return ulr.personalScore;
        }

        return 0;
    }

    public int GetUserRoundScore(int userId)
    {
        var ulr = GetUsersLeaderBoardRecord(userId);

        if (ulr != null)
        {
            return ulr.roundScore;
        }

        return 0;
    }

    public int GetUserTeamId(int userId)
    {
        var ulr = GetUsersLeaderBoardRecord(userId);

        if (ulr != null)
        {
            return ulr.teamId;
        }

        return -1;
    }

    public int GetUserLevel(int userId)
    {
        var ulr = GetUsersLeaderBoardRecord(userId);

        if (ulr != null)
        {
            return ulr.level;
        }

        return -1;
    }

    /// <summary>
    /// Returns null when the team has no record. GetTeamRoundScore turns that into 0.
    /// </summary>
    public GameTeamsLeaderBoardRecord GetTeamsLeaderboardRecord(int teamId)
    {
        if (teamsLeaderboardData.ContainsKey(teamId))
        {
            return teamsLeaderboardData[teamId];
        }

        return null;
    }

    public int GetTeamRoundScore(int teamId)
    {
        var tlr = GetTeamsLeaderboardRecord(teamId);

        if (tlr != null)
        {
            return tlr.roundScore;
        }

        return 0;
    }

}
