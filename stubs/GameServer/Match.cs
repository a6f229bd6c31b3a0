// Stand-in for the game server: one match in an MMO room (Init, the user's player item and its variables, shots and reloads, death and revive, round end).
using System;
using System.Collections.Generic;
using System.Text.Json;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace GameServer
{
	/// <summary>
	/// The user's item is id 1; the map's other items follow. Positions are on the ground plane
	/// (x, y = the client's x, z). The player moves at the map's speed in the last direction sent,
	/// and each request brings the position up to the request's time.
	/// </summary>
	internal class Match
	{
		#region Constants

		private const int PlayerItemId = 1;
		private const int TeamId = 1;

		private const int DeadFlag = 2;
		private const int FirstPerkBit = 8;
		private const int PerkBits = 24;

		private const float MaxCoordinate = 327f;

		#endregion

		#region Fields

		private readonly SmartFox client;
		private readonly User user;
		private readonly MapData map;
		private readonly MMORoom room;
		private readonly int level;
		private readonly string gameMode;

		private float roundStartTime = -1f;
		private bool over;

		private int[] perkIds = new int[0];

		private bool spawned;
		private int playerMapId;
		private float x;
		private float y;
		private float dirX;
		private float dirY;
		private float heading;
		private bool aiming;
		private bool sprinting;
		private float lastMoveTime;
		private int stamina;
		private int health;
		private int weaponType;
		private int flags;

		private bool shooting;
		private int shotsLeft;
		private float nextShotTime;

		#endregion

		internal Match(SmartFox client, User user, MapData map, MMORoom room, int level, string gameMode)
		{
			this.client = client;
			this.user = user;
			this.map = map;
			this.room = room;
			this.level = level;
			this.gameMode = gameMode;
		}

		internal MMORoom Room
		{
			get { return room; }
		}

		private bool IsDead
		{
			get { return (flags & DeadFlag) != 0; }
		}

		private bool IsMoving
		{
			get { return dirX != 0f || dirY != 0f; }
		}

		#region Requests

		/// <summary>
		/// A held trigger fires at the weapon's rate; the round ends when its time has passed.
		/// </summary>
		internal void Update(float now)
		{
			if (!over && shooting)
			{
				Shoot(now);
			}
			if (!over && roundStartTime >= 0f && map.RoundTime > 0 && (now - roundStartTime) * 1000f >= map.RoundTime)
			{
				GameOver();
			}
		}

		internal void Handle(string command, ISFSObject data, float now)
		{
			if (over)
				return;

			switch (command)
			{
				case "game.Init":
					Init(data, now);
					break;
				case "game.Ready":
					Ready(now);
					break;
				case "game.Move":
					Move(data.GetFloat("x"), data.GetFloat("y"), now);
					break;
				case "game.Aim":
					Aim(data.GetFloat("x"), data.GetFloat("y"), now);
					shooting = data.GetBool("s") && aiming && !IsDead;
					if (shooting)
					{
						Shoot(now);
					}
					break;
				case "game.WeaponReload":
					Reload(now);
					break;
				case "game.Sprint":
					Sprint(data.GetBool("a"), now);
					break;
				case "game.Suicide":
					Suicide(now);
					break;
				case "game.Revive":
					Revive(data, now);
					break;
				case "game.GetLeaderboard":
					SFSObject response = new SFSObject();
					response.PutSFSArray("d", LeaderBoard());
					client.OnExtensionResponse("lbu", response, room);
					break;
				case "game.Leave":
					GameOver();
					break;
			}
		}

		private void Init(ISFSObject data, float now)
		{
			TakeWeapons(data);

			if (roundStartTime < 0f)
			{
				roundStartTime = now;
			}

			SFSObject response = map.Init.ValueKind == JsonValueKind.Object ? SFSJson.ToSFSObject(map.Init) : new SFSObject();

			SFSObject mapObjects = new SFSObject();
			int lastMapId = 0;
			if (map.Player.ValueKind == JsonValueKind.Object)
			{
				SFSObject player = AddMapObject(mapObjects, map.Player, ref lastMapId);
				playerMapId = player.GetInt("mapId");
				stamina = player.GetInt("baseStamina");
			}
			foreach (JsonElement mapObject in map.Objects)
			{
				AddMapObject(mapObjects, mapObject, ref lastMapId);
			}
			if (map.Weapon.ValueKind == JsonValueKind.Object)
			{
				// Every weapon: the client reads a weapon's magazine and times from here when it is picked later in the match.
				foreach (int type in Enum.GetValues(typeof(EWeaponType)))
				{
					if (type > 0)
					{
						SFSObject weapon = SFSJson.ToSFSObject(map.Weapon);
						lastMapId++;
						weapon.PutInt("mapId", lastMapId);
						weapon.PutInt("modelId", type);
						mapObjects.PutSFSObject(lastMapId.ToString(), weapon);
					}
				}
			}
			response.PutSFSObject("mapObjects", mapObjects);

			if (map.RoundTime > 0)
			{
				response.PutInt("roundTime", map.RoundTime);
				response.PutInt("roundHurryTime", map.RoundHurryTime);
				response.PutInt("roundTimeLeft", Math.Max(0, map.RoundTime - (int)((now - roundStartTime) * 1000f)));
			}

			SFSArray users = new SFSArray();
			SFSObject userRecord = new SFSObject();
			userRecord.PutInt("uid", user.Id);
			userRecord.PutUtfString("nn", user.Name);
			userRecord.PutInt("tid", TeamId);
			userRecord.PutInt("lvl", level);
			users.AddSFSObject(userRecord);
			response.PutSFSArray("ul", users);
			response.PutIntArray("tids", new int[] { TeamId });

			JsonElement tasks = default(JsonElement);
			bool hasTasks = map.Tasks.ValueKind == JsonValueKind.Object && gameMode != null && map.Tasks.TryGetProperty(gameMode, out tasks);
			response.PutSFSArray("tasks", hasTasks ? SFSJson.ToSFSArray(tasks) : new SFSArray());

			client.OnExtensionResponse("Init", response, room);
		}

		/// <summary>
		/// The user's item enters the area first; the map's other items follow in a second update.
		/// </summary>
		private void Ready(float now)
		{
			if (spawned)
				return;

			spawned = true;
			x = map.SpawnX;
			y = map.SpawnY;
			lastMoveTime = now;
			health = map.Health;
			shotsLeft = Magazine;

			MMOItem playerItem = new MMOItem(PlayerItemId);
			playerItem.AOIEntryPoint = new Vec3D(x, y, 0f);
			foreach (IMMOItemVariable variable in PlayerVariables("id", "uid", "st", "d", "f", "p", "v"))
			{
				playerItem.SetVariable(variable);
			}
			client.OnProximityListUpdate(room.Id, new List<MMOItem> { playerItem }, new List<int>());

			if (map.Items.Count > 0)
			{
				List<MMOItem> items = new List<MMOItem>();
				int itemId = PlayerItemId;
				foreach (JsonElement itemData in map.Items)
				{
					itemId++;
					MMOItem item = new MMOItem(itemId);
					item.AOIEntryPoint = new Vec3D(itemData.GetProperty("x").GetSingle(), itemData.GetProperty("y").GetSingle(), 0f);
					item.SetVariable(IntVariable("id", itemData.GetProperty("mapId").GetInt32()));
					JsonElement variables;
					if (itemData.TryGetProperty("variables", out variables))
					{
						foreach (JsonProperty variable in variables.EnumerateObject())
						{
							item.SetVariable(IntVariable(variable.Name, variable.Value.GetInt32()));
						}
					}
					items.Add(item);
				}
				client.OnProximityListUpdate(room.Id, items, new List<int>());
			}
		}

		private void Move(float moveX, float moveY, float now)
		{
			if (!spawned)
				return;

			float length = (float)Math.Sqrt(moveX * moveX + moveY * moveY);
			if (length >= 0.1f && IsDead)
				return;

			Advance(now);
			if (length < 0.1f)
			{
				dirX = 0f;
				dirY = 0f;
			}
			else
			{
				dirX = moveX / length;
				dirY = moveY / length;
				if (!aiming)
				{
					heading = Angle(dirX, dirY);
				}
			}
			SendPlayerVariables("p", "v");
		}

		private void Aim(float aimX, float aimY, float now)
		{
			if (!spawned || IsDead)
				return;

			Advance(now);
			aiming = aimX * aimX + aimY * aimY >= 0.01f;
			if (aiming)
			{
				heading = Angle(aimX, aimY);
			}
			else if (IsMoving)
			{
				heading = Angle(dirX, dirY);
			}
			SendPlayerVariables("p", "v");
		}

		private void Sprint(bool sprint, float now)
		{
			if (!spawned)
				return;

			Advance(now);
			sprinting = sprint;
			SendPlayerVariables("p", "v");
		}

		/// <summary>
		/// A response the host sends as this server: the match follows it (a death kills the user's
		/// player, a game over ends the round).
		/// </summary>
		internal void Scripted(string command, float now)
		{
			switch (command)
			{
				case "d":
					Die(now);
					break;
				case "go":
					over = true;
					break;
			}
		}

		private void Suicide(float now)
		{
			if (!Die(now))
				return;

			SFSObject death = map.Death.ValueKind == JsonValueKind.Object ? SFSJson.ToSFSObject(map.Death) : new SFSObject();
			if (!death.ContainsKey("pfr"))
			{
				death.PutInt("pfr", 0);
			}
			if (!death.ContainsKey("zfr"))
			{
				death.PutInt("zfr", 0);
			}
			client.OnExtensionResponse("d", death, room);
		}

		/// <summary>
		/// Stops the living user's player with no health and the dead bit; false if it is not alive.
		/// </summary>
		private bool Die(float now)
		{
			if (!spawned || IsDead)
				return false;

			Advance(now);
			dirX = 0f;
			dirY = 0f;
			sprinting = false;
			shooting = false;
			health = 0;
			flags |= DeadFlag;
			SendPlayerVariables("p", "v", "d", "f");
			return true;
		}

		private void Revive(ISFSObject data, float now)
		{
			if (!spawned || !IsDead)
				return;

			TakeWeapons(data);
			x = map.SpawnX;
			y = map.SpawnY;
			dirX = 0f;
			dirY = 0f;
			aiming = false;
			sprinting = false;
			lastMoveTime = now;
			health = map.Health;
			shotsLeft = Magazine;
			nextShotTime = now;
			flags &= ~DeadFlag;

			client.OnExtensionResponse("Revive", new SFSObject(), room);
			SendPlayerVariables("p", "v", "d", "f");
		}

		/// <summary>
		/// One shot when the weapon is ready: "sh" with the shot's cooldown, then the rounds left; an
		/// empty magazine is reloaded.
		/// </summary>
		private void Shoot(float now)
		{
			if (!spawned || IsDead || shotsLeft <= 0 || now < nextShotTime)
				return;

			shotsLeft--;
			int shootTime = WeaponValue("shootTime");
			nextShotTime = now + shootTime / 1000f;
			SFSObject response = new SFSObject();
			response.PutInt("t", shootTime);
			client.OnExtensionResponse("sh", response, room);
			SendPlayerVariables("d");
			if (shotsLeft == 0)
			{
				Reload(now);
			}
		}

		/// <summary>
		/// Refills a magazine that is not full: "WeaponReload" with the reload time, then the full count.
		/// </summary>
		private void Reload(float now)
		{
			if (!spawned || IsDead || shotsLeft >= Magazine)
				return;

			shotsLeft = Magazine;
			int reloadingTime = WeaponValue("reloadingTime");
			nextShotTime = now + reloadingTime / 1000f;
			SFSObject response = new SFSObject();
			response.PutInt("t", reloadingTime);
			client.OnExtensionResponse("WeaponReload", response, room);
			SendPlayerVariables("d");
		}

		private void GameOver()
		{
			over = true;

			SFSObject response = new SFSObject();
			response.PutSFSArray("lb", LeaderBoard());
			client.OnExtensionResponse("go", response, room);
		}

		#endregion

		#region Private methods

		private void TakeWeapons(ISFSObject data)
		{
			int defaultWeaponType = data.GetInt("defaultWeaponType");
			int boostWeaponType = data.GetInt("boostWeaponType");
			perkIds = data.GetIntArray("perkIds") ?? new int[0];
			weaponType = boostWeaponType > 0 ? boostWeaponType : defaultWeaponType;
		}

		private static SFSObject AddMapObject(SFSObject mapObjects, JsonElement entry, ref int lastMapId)
		{
			SFSObject mapObject = SFSJson.ToSFSObject(entry);
			int mapId = mapObject.GetInt("mapId");
			lastMapId = Math.Max(lastMapId, mapId);
			mapObjects.PutSFSObject(mapId.ToString(), mapObject);
			return mapObject;
		}

		private int Magazine
		{
			get { return WeaponValue("magazine"); }
		}

		private int WeaponValue(string key)
		{
			JsonElement value;
			return map.Weapon.ValueKind == JsonValueKind.Object && map.Weapon.TryGetProperty(key, out value) ? value.GetInt32() : 0;
		}

		private SFSArray LeaderBoard()
		{
			SFSArray records = new SFSArray();
			SFSObject record = new SFSObject();
			record.PutInt("uid", user.Id);
			record.PutInt("p", 1);
			record.PutInt("s", 0);
			record.PutInt("rs", 0);
			records.AddSFSObject(record);
			return records;
		}

		/// <summary>
		/// Brings the position up to now along the current direction.
		/// </summary>
		private void Advance(float now)
		{
			float elapsed = now - lastMoveTime;
			lastMoveTime = now;
			if (elapsed > 0f && IsMoving && !IsDead)
			{
				float speed = sprinting ? map.SprintSpeed : map.Speed;
				x = Math.Clamp(x + dirX * speed * elapsed, -MaxCoordinate, MaxCoordinate);
				y = Math.Clamp(y + dirY * speed * elapsed, -MaxCoordinate, MaxCoordinate);
			}
		}

		private void SendPlayerVariables(params string[] names)
		{
			client.OnMMOItemVariablesUpdate(room.Id, PlayerItemId, PlayerVariables(names));
		}

		private List<IMMOItemVariable> PlayerVariables(params string[] names)
		{
			List<IMMOItemVariable> variables = new List<IMMOItemVariable>();
			foreach (string name in names)
			{
				int value = 0;
				switch (name)
				{
					case "id":
						value = playerMapId;
						break;
					case "uid":
						value = user.Id;
						break;
					case "st":
						value = stamina;
						break;
					case "d":
						value = PackData();
						break;
					case "f":
						value = PackFlags();
						break;
					case "p":
						value = PackPosition();
						break;
					case "v":
						value = PackVelocityAndHeading();
						break;
				}
				variables.Add(IntVariable(name, value));
			}
			return variables;
		}

		private static MMOItemVariable IntVariable(string name, int value)
		{
			return new MMOItemVariable(name, value, (int)VariableType.INT);
		}

		#endregion

		#region Packing

		/// <summary>
		/// Health bits 0-6, armour 7-13 (none), weapon type 14-18, rounds left 19-26 (0: a full magazine).
		/// </summary>
		private int PackData()
		{
			int roundsLeft = shotsLeft < Magazine ? shotsLeft : 0;
			return (health & 0x7F) | ((weaponType & 0x1F) << 14) | ((roundsLeft & 0xFF) << 19);
		}

		/// <summary>
		/// Invulnerable bit 0, dead 1, spectator 2, king 3; perk n at bit 8 + n.
		/// </summary>
		private int PackFlags()
		{
			int value = flags;
			foreach (int perkId in perkIds)
			{
				if (perkId >= 0 && perkId < PerkBits)
				{
					value |= 1 << (FirstPerkBit + perkId);
				}
			}
			return value;
		}

		/// <summary>
		/// x and y in signed 16-bit hundredths: x in the low half, y in the high half.
		/// </summary>
		private int PackPosition()
		{
			short packedX = (short)Math.Round(x * 100f);
			short packedY = (short)Math.Round(y * 100f);
			return (ushort)packedX | (packedY << 16);
		}

		/// <summary>
		/// Heading bits 0-9, velocity direction 10-19, speed in tenths 22-31; angles in 1024 steps
		/// clockwise from +Y.
		/// </summary>
		private int PackVelocityAndHeading()
		{
			int value = AngleSteps(heading);
			if (IsMoving)
			{
				int speedTenths = (int)Math.Round((sprinting ? map.SprintSpeed : map.Speed) * 10f) & 0x3FF;
				value |= AngleSteps(Angle(dirX, dirY)) << 10;
				value |= speedTenths << 22;
			}
			return value;
		}

		private static int AngleSteps(float degrees)
		{
			int steps = (int)Math.Round(degrees / 360f * 1024f) % 1024;
			return steps < 0 ? steps + 1024 : steps;
		}

		/// <summary>
		/// Degrees clockwise from +Y, 0..360.
		/// </summary>
		private static float Angle(float directionX, float directionY)
		{
			float degrees = (float)(Math.Atan2(directionX, directionY) * 180.0 / Math.PI);
			return degrees < 0f ? degrees + 360f : degrees;
		}

		#endregion
	}
}
