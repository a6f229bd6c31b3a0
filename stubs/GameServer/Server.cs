// Stand-in for the game server: the zone that Sfs2X.SmartFox reaches in process (connection, login with the REST token, UDP, requests, scripted responses).
using System.Text.Json;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;

namespace GameServer
{
	/// <summary>
	/// Serves one client at a time: a new connection replaces the previous one.
	/// </summary>
	public class Server
	{
		private static Server instance;

		private MapData map;
		private SmartFox client;
		private User user;
		private Match match;
		private int lastUserId;
		private string accessToken;
		private int lastRoomId;

		public static Server Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new Server();
				}
				return instance;
			}
		}

		/// <summary>
		/// A hung server: it keeps the connection but answers nothing the client sends (the client's
		/// pending step times out); scripted responses still go out.
		/// </summary>
		public bool Hung { get; set; }

		private MapData Map
		{
			get
			{
				if (map == null)
				{
					map = MapData.Load();
				}
				return map;
			}
		}

		#region Host

		/// <summary>
		/// Sends the JSON object to the client as the extension response cmd, as a live server would.
		/// </summary>
		public void SendScripted(string cmd, string json)
		{
			if (client == null || user == null)
			{
				Debug.LogWarning("GameServer: no client logged in; " + cmd + " is not sent");
				return;
			}

			SFSObject data;
			try
			{
				data = SFSJson.Parse(json);
			}
			catch (JsonException e)
			{
				Debug.LogWarning("GameServer: " + cmd + ": bad JSON: " + e.Message);
				return;
			}

			if (match != null)
			{
				match.Scripted(cmd, Time.time);
			}
			if (cmd == "go")
			{
				CreditExperience(data.GetInt("tsexp"));
			}
			client.OnExtensionResponse(cmd, data, match != null ? match.Room : null);
		}

		/// <summary>
		/// Drops the connection from the server's side: the client gets CONNECTION_LOST.
		/// </summary>
		public void DropConnection()
		{
			if (client == null)
				return;

			SmartFox dropped = client;
			CloseSession();
			dropped.OnConnectionLost("unknown");
		}

		#endregion

		#region From the client

		internal void Connect(SmartFox newClient)
		{
			client = newClient;
			user = null;
			match = null;
			if (!Hung)
			{
				client.OnConnection();
			}
		}

		internal void Disconnect(SmartFox from)
		{
			if (from == client)
			{
				CloseSession();
			}
		}

		internal void InitUDP(SmartFox from)
		{
			if (from == client && user != null && !Hung)
			{
				client.OnUdpInit(true);
			}
		}

		/// <summary>
		/// Runs the match up to the current game time.
		/// </summary>
		internal void Update(SmartFox from)
		{
			if (from == client && match != null && !Hung)
			{
				match.Update(Time.time);
			}
		}

		internal void Receive(SmartFox from, IRequest request)
		{
			if (from != client || Hung)
				return;

			LoginRequest loginRequest = request as LoginRequest;
			if (loginRequest != null)
			{
				Login(loginRequest);
				return;
			}

			if (user == null)
				return;

			if (request is LogoutRequest)
			{
				user = null;
				match = null;
				client.OnLogout();
				return;
			}

			ExtensionRequest extensionRequest = request as ExtensionRequest;
			if (extensionRequest != null)
			{
				HandleExtensionRequest(extensionRequest);
				return;
			}

			PublicMessageRequest messageRequest = request as PublicMessageRequest;
			if (messageRequest != null && match != null && IsMatchRoom(messageRequest.Room))
			{
				client.OnPublicMessage(match.Room, user, messageRequest.Message, messageRequest.Params);
			}
		}

		#endregion

		#region Private methods

		private void Login(LoginRequest request)
		{
			string accessToken = request.Params != null ? request.Params.GetUtfString("accessToken") : null;

			Backend.BackendServer backend = Backend.BackendServer.Current;
			if (backend != null && !backend.IsValidAccessToken(accessToken))
			{
				client.OnLoginError("INVALID_ACCESS_TOKEN", 2);
				return;
			}

			this.accessToken = accessToken;
			lastUserId++;
			string nickname = backend != null ? backend.GetNickname(accessToken) : null;
			user = new User(lastUserId, nickname ?? "Player" + lastUserId);
			client.OnLogin(user, request.ZoneName);
		}

		private void HandleExtensionRequest(ExtensionRequest request)
		{
			switch (request.Command)
			{
				case "player.JoinGame":
					lastRoomId++;
					MMORoom room = new MMORoom(lastRoomId, "Game" + lastRoomId, new Vec3D(Map.AoiX, Map.AoiY, 0f));
					match = new Match(client, user, Map, room, request.Params.GetInt("level"), request.Params.GetUtfString("gameMode"));
					client.OnRoomJoin(room);
					client.OnExtensionResponse("JoinGame", new SFSObject(), null);
					break;

				case "up":
					client.OnExtensionResponse("up", new SFSObject(), null);
					break;

				default:
					if (match != null && IsMatchRoom(request.Room))
					{
						match.Handle(request.Command, request.Params, Time.time);
					}
					break;
			}
		}

		/// <summary>
		/// The round's experience goes to the user's account on the REST backend, as the live servers share it.
		/// </summary>
		private void CreditExperience(int experience)
		{
			Backend.BackendServer backend = Backend.BackendServer.Current;
			if (backend != null && experience > 0)
			{
				backend.AddExperience(accessToken, experience);
			}
		}

		private bool IsMatchRoom(Room room)
		{
			return room != null && room.Id == match.Room.Id;
		}

		private void CloseSession()
		{
			client = null;
			user = null;
			match = null;
		}

		#endregion
	}
}
