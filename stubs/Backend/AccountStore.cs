// Stand-in for the REST backend: the accounts, kept in a file of the data folder, and their tokens, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;

namespace Backend
{
	/// <summary>
	/// One player account as the backend keeps it.
	/// </summary>
	public class Account
	{
		public int Id;
		public string DeviceId = string.Empty;
		public string FacebookId = string.Empty;
		public string Nickname = string.Empty;
		public int Level = 1;
		public int Experience = 0;
		public int MaxHealth = 100;
		public int CurrentLevelExperience = 0;
		public int NextLevelExperience = 100;

		/// <summary>
		/// The fields of AccountResponse, by their wire names.
		/// </summary>
		public Dictionary<string, object> ToReply()
		{
			return new Dictionary<string, object>
			{
				{ "id", Id },
				{ "experience", Experience },
				{ "level", Level },
				{ "max_health", MaxHealth },
				{ "cur_lvl_exp", CurrentLevelExperience },
				{ "next_lvl_exp", NextLevelExperience },
				{ "nickname", Nickname },
				{ "facebookId", FacebookId },
				{ "deviceId", DeviceId },
			};
		}
	}

	/// <summary>
	/// What an access token check found.
	/// </summary>
	public enum ETokenState
	{
		Valid,
		Unknown,
		Expired,
	}

	/// <summary>
	/// Accounts by device id and Facebook id, with the access tokens (which expire) and refresh tokens
	/// issued for them. The accounts are read from the file when the store is made and written to it on each change.
	/// Every member locks, since the server thread and the game server stand-in both call in.
	/// </summary>
	public class AccountStore
	{
		private class AccessGrant
		{
			public int AccountId;
			public DateTime ExpiresAt;
		}

		private static readonly JsonSerializerOptions fileOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		private readonly object sync = new object();
		private readonly string filePath;
		private readonly Dictionary<int, Account> accounts = new Dictionary<int, Account>();
		private readonly Dictionary<string, AccessGrant> accessTokens = new Dictionary<string, AccessGrant>();
		private readonly Dictionary<string, int> refreshTokens = new Dictionary<string, int>();
		private int lastAccountId = 0;
		private TimeSpan tokenLifetime = TimeSpan.FromHours(1);

		public AccountStore(string filePath)
		{
			this.filePath = filePath;
			if (File.Exists(filePath))
			{
				foreach (Account account in JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(filePath), fileOptions))
				{
					accounts[account.Id] = account;
					lastAccountId = Math.Max(lastAccountId, account.Id);
				}
			}
		}

		public TimeSpan TokenLifetime
		{
			get { lock (sync) { return tokenLifetime; } }
			set { lock (sync) { tokenLifetime = value; } }
		}

		#region Sign-in

		/// <summary>
		/// Signs in the account of this device, made on the first sign-in. Returns the token reply.
		/// </summary>
		public Dictionary<string, object> SignInByDevice(string deviceId)
		{
			lock (sync)
			{
				Account account = Find(a => a.DeviceId == deviceId);
				if (account == null)
				{
					account = Create();
					account.DeviceId = deviceId;
					Save();
				}
				return IssueTokens(account.Id, NewToken());
			}
		}

		/// <summary>
		/// Signs in the account bound to this Facebook id, made on the first sign-in. Returns the token reply.
		/// </summary>
		public Dictionary<string, object> SignInByFacebook(string facebookId)
		{
			lock (sync)
			{
				Account account = Find(a => a.FacebookId == facebookId);
				if (account == null)
				{
					account = Create();
					account.FacebookId = facebookId;
					Save();
				}
				return IssueTokens(account.Id, NewToken());
			}
		}

		/// <summary>
		/// A new access token for a known refresh token (the refresh token stays); null for an unknown one.
		/// </summary>
		public Dictionary<string, object> Refresh(string refreshToken)
		{
			lock (sync)
			{
				int accountId;
				if (refreshToken == null || !refreshTokens.TryGetValue(refreshToken, out accountId))
				{
					return null;
				}
				return IssueTokens(accountId, refreshToken);
			}
		}

		private Dictionary<string, object> IssueTokens(int accountId, string refreshToken)
		{
			string accessToken = NewToken();
			accessTokens[accessToken] = new AccessGrant { AccountId = accountId, ExpiresAt = DateTime.UtcNow + tokenLifetime };
			refreshTokens[refreshToken] = accountId;

			return new Dictionary<string, object>
			{
				{ "access_token", accessToken },
				{ "refresh_token", refreshToken },
				{ "token_type", "bearer" },
				{ "scope", "read write" },
				{ "expires_in", (int)Math.Ceiling(tokenLifetime.TotalSeconds) },
			};
		}

		#endregion

		#region Tokens

		public ETokenState CheckAccessToken(string accessToken, out int accountId)
		{
			lock (sync)
			{
				accountId = 0;
				AccessGrant grant;
				if (accessToken == null || !accessTokens.TryGetValue(accessToken, out grant))
				{
					return ETokenState.Unknown;
				}
				if (DateTime.UtcNow >= grant.ExpiresAt)
				{
					return ETokenState.Expired;
				}
				accountId = grant.AccountId;
				return ETokenState.Valid;
			}
		}

		#endregion

		#region Account

		public Dictionary<string, object> GetAccount(int accountId)
		{
			lock (sync)
			{
				return accounts[accountId].ToReply();
			}
		}

		/// <summary>
		/// The level bounds are totals of experience: reaching the next bound starts the next level, whose
		/// bound lies as far on again.
		/// </summary>
		public void AddExperience(int accountId, int experience)
		{
			lock (sync)
			{
				Account account = accounts[accountId];
				account.Experience += experience;
				while (account.Experience >= account.NextLevelExperience)
				{
					int levelExperience = account.NextLevelExperience - account.CurrentLevelExperience;
					account.CurrentLevelExperience = account.NextLevelExperience;
					account.NextLevelExperience += levelExperience;
					account.Level++;
				}
				Save();
			}
		}

		public Dictionary<string, object> SetNickname(int accountId, string nickname)
		{
			lock (sync)
			{
				Account account = accounts[accountId];
				account.Nickname = nickname;
				Save();
				return account.ToReply();
			}
		}

		/// <summary>
		/// Binds the Facebook id to the account. When another account holds it and force is false, nothing
		/// changes and that other account is given in boundElsewhere; with force the id moves.
		/// </summary>
		public Dictionary<string, object> BindFacebook(int accountId, string facebookId, bool force, out Dictionary<string, object> boundElsewhere)
		{
			lock (sync)
			{
				boundElsewhere = null;
				Account account = accounts[accountId];
				Account holder = Find(a => a.FacebookId == facebookId && a.Id != accountId);
				if (holder != null)
				{
					if (!force)
					{
						boundElsewhere = holder.ToReply();
						return null;
					}
					holder.FacebookId = string.Empty;
				}
				account.FacebookId = facebookId;
				Save();
				return account.ToReply();
			}
		}

		private Account Find(Predicate<Account> match)
		{
			foreach (Account account in accounts.Values)
			{
				if (match(account))
				{
					return account;
				}
			}
			return null;
		}

		private Account Create()
		{
			lastAccountId++;
			Account account = new Account { Id = lastAccountId, Nickname = "Player" + lastAccountId };
			accounts[account.Id] = account;
			return account;
		}

		private void Save()
		{
			File.WriteAllText(filePath, JsonSerializer.Serialize(accounts.Values, fileOptions));
		}

		private static string NewToken()
		{
			return RandomNumberGenerator.GetHexString(32, true);
		}

		#endregion
	}
}
