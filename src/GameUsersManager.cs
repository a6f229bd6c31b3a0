using System.Collections.Generic;
using System.Linq;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using Sfs2X.Util;
using SyvaNix.Common;

/// <summary>
/// Запись с информацией об игроке.
/// </summary>
public class GameUserRecord
{
    public bool isLeftGame;
    public int userId = -1;
    public int teamId = -1;
    public string nickname = string.Empty;
    public int level = 1;

    public GameUserRecord(int userId, int teamId, string nickname, int level)
    {
        this.userId = userId;
        this.teamId = teamId;
        this.nickname = nickname;
        this.level = level;
        // A new record always starts as still in the game; only a "ru" entry from the server sets
        // isLeftGame.
        isLeftGame = false;
    }
}



/// <summary>
/// Запись с информацией о команде.
/// </summary>
public class GameTeamRecord
{
    public int teamId = -1;
    public HashSet<int> userIds = new HashSet<int>();

    public GameTeamRecord(int teamId, HashSet<int> userIds)
    {
        this.teamId = teamId;
        // The set is copied, so later changes to the caller's set do not reach this record.
        this.userIds = new HashSet<int>(userIds);
    }
}



/// <summary>
/// Хранит в себе все сохраненные переменные с информацие о игроках, которые находятся на скрин в игровом лоббе.
/// </summary>
public class GameUsersManager
{
    /// <summary>
    /// Информация об игроках в лобби.
    /// </summary>
    private Dictionary<int, GameUserRecord> usersData = new Dictionary<int, GameUserRecord>();



    /// <summary>
    /// Информация о командах в лобби.
    /// </summary>
    private Dictionary<int, GameTeamRecord> teamsData = new Dictionary<int, GameTeamRecord>();



    /// <summary>
    /// Настройка слушателей.
    /// </summary>
    public void SetupAllEventListners()
    {
        if (SmartFoxConnection.IsInitialized)
        {
            SmartFoxConnection.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnSFSEventExtensionResponse);
        }
    }



    /// <summary>
    /// Удаление слушателей.
    /// </summary>
    public void RemoveAllEventListners()
    {
        if (SmartFoxConnection.IsInitialized)
        {
            SmartFoxConnection.RemoveEventListner(SFSEvent.EXTENSION_RESPONSE, OnSFSEventExtensionResponse);
        }
    }



    /// <summary>
    /// Обработка ответов от сервера по extension-событиям.
    /// </summary>
    /// <param name="evt">Событие.</param>
    private void OnSFSEventExtensionResponse(BaseEvent evt)
    {
        // Responses that arrive outside lobby or battle are ignored, so nothing is recorded
        // between matches.
        EGameLogicState state = GameLogic.Instance.State;

        // shit control
        if (EGameLogicState.Gaming != state && EGameLogicState.Waiting != state)
            return;

        string cmd = (string)evt.Params["cmd"];
        SFSObject param = (SFSObject)evt.Params["params"];

        // A response carrying an "error" key is dropped whole, including any added or removed
        // users it holds.
        if (false == param.ContainsKey("error"))
        {
            switch (cmd)
            {
                case "ulu":
                    {
                        if (param.ContainsKey("au"))
                        {
                            ISFSArray addedUsersListData = param.GetSFSArray("au");
                            if (null != addedUsersListData)
                            {
                                foreach (SFSObject obj in addedUsersListData)
                                {
                                    AddUser(obj);
                                }
                            }
                        }

                        if (param.ContainsKey("ru"))
                        {
                            int[] removedUsersIds = param.GetIntArray("ru");
                            if (null != removedUsersIds && removedUsersIds.Length > 0)
                            {
                                foreach (int userId in removedUsersIds)
                                {
                                    // Leaving players are only flagged, not removed, so their
                                    // nickname and team stay readable for the rest of the match.
                                    GameUserRecord userRecord = this.GetUserRecord(userId);
                                    if (null != userRecord)
                                        userRecord.isLeftGame = true;
                                }
                            }
                        }
                        
                        break;
                    }
            }
        }
    }



    /// <summary>
    /// Инициализация.
    /// </summary>
    /// <param name="usersListSFSArray">Список игроко в лобби.</param>
    /// <param name="teamIds">Список команд в лобби.</param>
    public void Init(ISFSArray usersListSFSArray, int[] teamIds)
    {
        // Teams are rebuilt before users; AddUser then fills each team's userIds, and creates any
        // team missing from the list.
        UpdateTeamsData(teamIds);
        UpdateUsersData(usersListSFSArray);
    }



    /// <summary>
    /// Обновление списка игроков в логике.
    /// </summary>
    /// <param name="usersListSFSArray">Список игроков в лобби.</param>
    public void UpdateUsersData(ISFSArray usersListSFSArray)
    {
        // A null list leaves the current data untouched; an empty list clears every user.
        if (null != usersListSFSArray)
        {
            // Keys are copied with ToList because RemoveUser changes the dictionary during the
            // loop.
            foreach (int uid in usersData.Keys.ToList())
            {
                RemoveUser(uid);
            }

            foreach (SFSObject li in usersListSFSArray)
            {
                AddUser(li);
            }
        }
    }



    /// <summary>
    /// Обновление списка команд в логике.
    /// </summary>
    /// <param name="teamIds">Список команд в лобби.</param>
    public void UpdateTeamsData(int[] teamIds)
    {
        // A null array keeps the current teams; an empty array removes all of them.
        if (null != teamIds)
        {
            foreach (int tid in teamsData.Keys.ToList())
            {
                RemoveTeam(tid);
            }

            foreach (int teamId in teamIds)
            {
                AddTeam(teamId);
            }
        }
    }



    /// <summary>
    /// Добавление игрока.
    /// </summary>
    /// <param name="userSFSObject">SFSObject с информацией о добавляемом игроке.</param>
    public void AddUser(SFSObject userSFSObject)
    {
        // "lvl" is not checked here, so a record with uid, nn and tid but no level still reaches
        // GetInt("lvl").
        if (true == userSFSObject.ContainsKey("uid") && true == userSFSObject.ContainsKey("nn") && true == userSFSObject.ContainsKey("tid"))
        {
            int userId = userSFSObject.GetInt("uid");
            int teamId = userSFSObject.GetInt("tid");
            string nickname = userSFSObject.GetUtfString("nn");
            int level = userSFSObject.GetInt("lvl");

            // A repeated uid replaces the earlier record and is first taken out of its old team.
            RemoveUser(userId);
            usersData[userId] = new GameUserRecord(userId, teamId, nickname, level);

            if (false == teamsData.ContainsKey(teamId))
            {
                teamsData[teamId] = new GameTeamRecord(teamId, new HashSet<int>());
            }

            teamsData[teamId].userIds.Add(userId);
        }
        else
        {
            SyvaNix.Common.LogWraper.LogError("ERROR: GameUsersManager: AddUser: Wrong user list record format: " + userSFSObject.GetDump());
        }
    }



    /// <summary>
    /// Удаление игрока.
    /// </summary>
    /// <param name="userId">Идентификатор удалляемого игрока.</param>
    public void RemoveUser(int userId)
    {
        if (true == usersData.ContainsKey(userId))
        {
            int teamId = usersData[userId].teamId;
            if (true == teamsData.ContainsKey(teamId))
            {
                teamsData[teamId].userIds.Remove(userId);
            }

            usersData.Remove(userId);
        }
    }



    /// <summary>
    /// Добавление команды.
    /// </summary>
    /// <param name="teamId">Идентификатор добавляемой команды.</param>
    private void AddTeam(int teamId)
    {
        // A new team takes in every already known user with this teamId, so team membership
        // survives a team list refresh.
        HashSet<int> userIds = new HashSet<int>(this.usersData.Keys.Where(uid => ( this.usersData[uid].teamId == teamId )));

        teamsData[teamId] = new GameTeamRecord(teamId, userIds);
    }



    /// <summary>
    /// Удаление команды.
    /// </summary>
    /// <param name="teamId">Идентификатор удаляемой команды.</param>
    private void RemoveTeam(int teamId)
    {
        teamsData.Remove(teamId);
    }



    /// <summary>
    /// Возвращает словарь составленный из соответствия id игрока к записи состоящей из ID игрока и его ником.
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, GameUserRecord> GetUsersData()
    {
        // The live dictionary is returned, so callers' changes affect the manager directly.
        return usersData;
    }



    /// <summary>
    /// Получить данные об игроке.
    /// </summary>
    /// <param name="userId">Идентификатор игрока.</param>
    /// <returns>Данные об игроке или <c>null</c> в случае ошибки.</returns>
    public GameUserRecord GetUserRecord(int userId)
    {
        return ( ( true == usersData.ContainsKey(userId) ) ? usersData[userId] : null );
    }



    /// <summary>
    /// Получить никнейм игрока.
    /// </summary>
    /// <param name="userId">Идентификатор игрока.</param>
    /// <returns>Никнейм игрока или пустая строка в случае ошибки.</returns>
    public string GetUserNickname(int userId)
    {
        GameUserRecord record = GetUserRecord(userId);

        return ( ( null != record ) ? record.nickname : string.Empty );
    }



    /// <summary>
    /// Получение идентификатора команды игрока.
    /// </summary>
    /// <param name="userId">Идентификтор игрока.</param>
    /// <returns>Идентификатор команды игрока или -1 в случае ошибки.</returns>
    public int GetUserTeamId(int userId)
    {
        GameUserRecord record = GetUserRecord(userId);

        return ( ( null != record ) ? record.teamId : -1 );
    }



    /// <summary>
    /// Получить уровень игрока.
    /// </summary>
    /// <param name="userId">Идентификатор игрока.</param>
    /// <returns>Уровень игрока или 1 в случае ошибки.</returns>
    public int GetUserLevel(int userId)
    {
        GameUserRecord record = GetUserRecord(userId);

        return ( ( null != record ) ? record.level : 1 );
    }



    /// <summary>
    /// Check if current user team match.
    /// </summary>
    /// <param name="userId">Идентификатор игрока.</param>
    /// <returns>Состоит ли игрок в одной команде с текущим.</returns>
    public bool IsUserTeammate(int userId)
    {
        // Get current user teamId.
        int curTeamId = GetUserTeamId(GameLogic.Instance.UserId);

        // Get target user teamId.
        int targetUserTeamId = GetUserTeamId(userId);

        // Return result.
        return ( ( -1 != curTeamId ) && ( -1 != targetUserTeamId ) && ( curTeamId == targetUserTeamId ) );
    }



    /// <summary>
    /// Check if current players are partners.
    /// </summary>
    /// <param name="userId1">Идентификатор игрока.</param>
    /// <param name="userId2">Идентификатор игрока.</param>
    /// <returns>Состоят ли игроки в одной команде.</returns>
    public bool IsTeammate(int userId1, int userId2)
    {
        // Get teams of players
        int teamId1 = GetUserTeamId(userId1);
        int teamId2 = GetUserTeamId(userId2);

        // Return result.
        return ( ( -1 != teamId1 ) && ( -1 != teamId2 ) && ( teamId1 == teamId2 ) );
    }



    /// <summary>
    /// Возвращает словарь связывающий id команды с соответствующей записью.
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, GameTeamRecord> GetTeamsData()
    {
        return teamsData;
    }



    /// <summary>
    /// Получение количества команд игроков в лоббе/бое.
    /// </summary>
    /// <returns></returns>
    public int GetTeamsCount()
    {
        return teamsData.Count;
    }



    /// <summary>
    /// Возвращает запись о принадлежности команды к игрокам.
    /// </summary>
    /// <param name="teamId">Id команды.</param>
    public GameTeamRecord GetTeamRecord(int teamId)
    {
        return ( ( true == teamsData.ContainsKey(teamId) ) ? teamsData[teamId] : null );
    }



    /// <summary>
    /// Возвращает множество Id игроков, которые входят данную в команду.
    /// </summary>
    /// <param name="teamId">Id команды.</param>
    public HashSet<int> GetTeamUserIds(int teamId)
    {
        // An unknown team gives a fresh empty set, so adding to it changes nothing stored here.
        return ( ( true == teamsData.ContainsKey(teamId) ) ? teamsData[teamId].userIds : new HashSet<int>() );
    }
}
