// Stand-in for the REST backend: an HTTP server on loopback answering the paths of RestAPICore.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace Backend
{
	/// <summary>
	/// Answers every call with {"response":{...}} or {"error":{...}} as the request classes parse them.
	/// Requests are served one at a time on a background thread.
	/// </summary>
	public class BackendServer
	{
		#region Error codes

		public const long InvalidTokenCode = 13;
		public const long FacebookIdBoundElsewhereCode = 1003;
		public const long InvalidRequestCode = 400;
		public const long AuthenticationErrorCode = 401;
		public const long NotFoundCode = 404;
		public const long InternalServerErrorCode = 500;

		#endregion

		/// <summary>
		/// The host the router gives the client for REST and the game server.
		/// </summary>
		public const string RouterHost = "localhost";

		private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
		{
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
		};

		private static BackendServer current;

		private readonly AccountStore store = new AccountStore(Path.Combine(UnityEngine.Application.persistentDataPath, "backend.json"));
		private HttpListener listener;
		private Thread thread;

		public static BackendServer Current
		{
			get { return current; }
		}

		public int Port { get; private set; }

		/// <summary>
		/// A hung server: the requests it takes meanwhile get no answer (the client's own timeout fires).
		/// </summary>
		public bool Hung { get; set; }

		/// <summary>
		/// How long an access token stays valid (default 1 hour); a test may shorten it.
		/// </summary>
		public TimeSpan TokenLifetime
		{
			get { return store.TokenLifetime; }
			set { store.TokenLifetime = value; }
		}

		#region Start and stop

		public void Start(int port)
		{
			Port = port;
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Prefixes.Add("http://localhost:" + port + "/");
			listener.Start();

			thread = new Thread(Serve);
			thread.IsBackground = true;
			thread.Name = "BackendServer";
			thread.Start();

			current = this;
		}

		public void Stop()
		{
			if (listener != null)
			{
				listener.Close();
				listener = null;
			}
			if (thread != null)
			{
				thread.Join();
				thread = null;
			}
			if (current == this)
			{
				current = null;
			}
		}

		#endregion

		/// <summary>
		/// True for an access token this server issued that has not expired.
		/// </summary>
		public bool IsValidAccessToken(string accessToken)
		{
			int accountId;
			return store.CheckAccessToken(accessToken, out accountId) == ETokenState.Valid;
		}

		/// <summary>
		/// The nickname of the account of this access token (the game server stand-in names its user so); null for a token that is not valid.
		/// </summary>
		public string GetNickname(string accessToken)
		{
			int accountId;
			if (store.CheckAccessToken(accessToken, out accountId) != ETokenState.Valid)
			{
				return null;
			}
			return (string)store.GetAccount(accountId)["nickname"];
		}

		/// <summary>
		/// Adds a round's experience to the account of this access token (the game server stand-in's call).
		/// </summary>
		public void AddExperience(string accessToken, int experience)
		{
			int accountId;
			if (store.CheckAccessToken(accessToken, out accountId) == ETokenState.Valid)
			{
				store.AddExperience(accountId, experience);
			}
		}

		#region Serving

		private void Serve()
		{
			HttpListener serving = listener;
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = serving.GetContext();
				}
				catch (HttpListenerException)
				{
					return;
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				catch (InvalidOperationException)
				{
					return;
				}

				if (Hung)
				{
					continue;
				}

				try
				{
					Answer(context);
				}
				catch (Exception exception)
				{
					// The listener may already have answered (411 for a POST without a length) and closed the response.
					try
					{
						Write(context, 500, Error(InternalServerErrorCode, "internal_error", exception.Message, context.Request.Url.AbsolutePath, 500));
					}
					catch (Exception)
					{
					}
				}
			}
		}

		private void Answer(HttpListenerContext context)
		{
			string rawUrl = context.Request.RawUrl;
			int queryStart = rawUrl.IndexOf('?');
			string path = queryStart < 0 ? rawUrl : rawUrl.Substring(0, queryStart);
			NameValueCollection query = HttpUtility.ParseQueryString(queryStart < 0 ? string.Empty : rawUrl.Substring(queryStart + 1));

			switch (path)
			{
				case "/":
					// The router, and the reachability check's plain GET.
					Write(context, 200, Response(new Dictionary<string, object> { { "host", RouterHost } }));
					return;

				case "/ping":
					Write(context, 200, Response(new Dictionary<string, object>()));
					return;

				case "/backend/auth/token":
					AnswerToken(context, path, query);
					return;

				case "/backend/api/account/me":
				case "/backend/api/account/setNickname":
				case "/backend/api/account/bindFacebook":
				case "/backend/api/global/settings":
				case "/backend/api/dev/lagMonitor/add":
				case "/backend/api/purchases/android/exists":
				case "/backend/api/purchases/ios/exists":
					AnswerApi(context, path, query);
					return;

				default:
					Write(context, 404, Error(NotFoundCode, "not_found", "No handler for " + path, path, 404));
					return;
			}
		}

		private void AnswerToken(HttpListenerContext context, string path, NameValueCollection query)
		{
			string refreshToken = query["refresh_token"];
			string fbid = query["fbid"];
			string udid = query["udid"];
			Dictionary<string, object> tokens;

			if (refreshToken != null)
			{
				tokens = store.Refresh(refreshToken);
				if (tokens == null)
				{
					Write(context, 401, Error(AuthenticationErrorCode, "invalid_grant", "Invalid refresh token: " + refreshToken, path, 401));
					return;
				}
			}
			else if (!string.IsNullOrEmpty(fbid))
			{
				tokens = store.SignInByFacebook(fbid);
			}
			else if (!string.IsNullOrEmpty(udid))
			{
				tokens = store.SignInByDevice(udid);
			}
			else
			{
				Write(context, 400, Error(InvalidRequestCode, "invalid_request", "udid, fbid or refresh_token is required", path, 400));
				return;
			}

			Write(context, 200, Response(tokens));
		}

		private void AnswerApi(HttpListenerContext context, string path, NameValueCollection query)
		{
			string accessToken = query["access_token"];
			int accountId;
			ETokenState tokenState = store.CheckAccessToken(accessToken, out accountId);
			if (tokenState != ETokenState.Valid)
			{
				string message = (tokenState == ETokenState.Expired ? "Access token expired: " : "Invalid access token: ") + accessToken;
				Write(context, 401, Error(InvalidTokenCode, "invalid_token", message, path, 401));
				return;
			}

			switch (path)
			{
				case "/backend/api/account/me":
					Write(context, 200, Response(store.GetAccount(accountId)));
					return;

				case "/backend/api/account/setNickname":
					Write(context, 200, Response(store.SetNickname(accountId, query["nickname"] ?? string.Empty)));
					return;

				case "/backend/api/account/bindFacebook":
					AnswerBindFacebook(context, path, query, accountId);
					return;

				case "/backend/api/global/settings":
					Write(context, 200, Response(new Dictionary<string, object>
					{
						{ "platform", ParseInt(query["platform"]) },
						{ "mixPanelOff", false },
						{ "mixPanelDevOff", true },
					}));
					return;

				case "/backend/api/dev/lagMonitor/add":
					Write(context, 200, Response(new Dictionary<string, object>
					{
						{ "testHash", ParseInt(query["testHash"]) },
						{ "m", ParseDouble(query["m"]) },
						{ "d", ParseDouble(query["d"]) },
						{ "cv", ParseDouble(query["cv"]) },
						{ "min", ParseDouble(query["min"]) },
						{ "max", ParseDouble(query["max"]) },
					}));
					return;

				case "/backend/api/purchases/android/exists":
					Write(context, 200, Response(new Dictionary<string, object>
					{
						{ "success", Prime31.GoogleIAB.IsIssuedPurchaseToken(query["purchase_token"]) }
					}));
					return;

				case "/backend/api/purchases/ios/exists":
					Write(context, 200, Response(new Dictionary<string, object>
					{
						{ "success", Prime31.GoogleIAB.IsIssuedPurchaseToken(ReadReceipt(context)) }
					}));
					return;
			}
		}

		private void AnswerBindFacebook(HttpListenerContext context, string path, NameValueCollection query, int accountId)
		{
			string fbid = query["fbid"];
			if (string.IsNullOrEmpty(fbid))
			{
				Write(context, 400, Error(InvalidRequestCode, "invalid_request", "fbid is required", path, 400));
				return;
			}

			bool force = string.Equals(query["force"], "true", StringComparison.OrdinalIgnoreCase);
			Dictionary<string, object> boundElsewhere;
			Dictionary<string, object> account = store.BindFacebook(accountId, fbid, force, out boundElsewhere);
			if (account == null)
			{
				Dictionary<string, object> reply = Error(FacebookIdBoundElsewhereCode, "facebook_id_exists", "Facebook id " + fbid + " belongs to another account", path, 409);
				reply["existAccount"] = boundElsewhere;
				Write(context, 409, reply);
				return;
			}

			Write(context, 200, Response(account));
		}

		/// <summary>
		/// The iOS check's body is {"receipt":"..."}.
		/// </summary>
		private static string ReadReceipt(HttpListenerContext context)
		{
			string body;
			using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			try
			{
				using (JsonDocument document = JsonDocument.Parse(body))
				{
					JsonElement receipt;
					if (document.RootElement.ValueKind == JsonValueKind.Object
						&& document.RootElement.TryGetProperty("receipt", out receipt)
						&& receipt.ValueKind == JsonValueKind.String)
					{
						return receipt.GetString();
					}
				}
			}
			catch (JsonException)
			{
			}
			return null;
		}

		#endregion

		#region Replies

		private static Dictionary<string, object> Response(Dictionary<string, object> fields)
		{
			return new Dictionary<string, object> { { "response", fields } };
		}

		private static Dictionary<string, object> Error(long code, string error, string message, string path, int status)
		{
			return new Dictionary<string, object>
			{
				{ "error", new Dictionary<string, object>
					{
						{ "code", code },
						{ "error", error },
						{ "message", message },
						{ "exception", string.Empty },
						{ "path", path },
						{ "type", string.Empty },
						{ "timestamp", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture) },
						{ "status", status.ToString(CultureInfo.InvariantCulture) },
					}
				}
			};
		}

		private static void Write(HttpListenerContext context, int status, Dictionary<string, object> reply)
		{
			byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply, jsonOptions));
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		private static int ParseInt(string value)
		{
			int result;
			int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
			return result;
		}

		private static double ParseDouble(string value)
		{
			double result;
			double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
			return result;
		}

		#endregion
	}
}
