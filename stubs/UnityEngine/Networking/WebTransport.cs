// Stand-in for the Unity engine: the HTTP transport under UnityWebRequest and WWW (real requests through HttpClient).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	/// <summary>What came back from one request: an HTTP reply (code > 0) or a transport error text.</summary>
	internal sealed class WebResult
	{
		public long responseCode;
		public string statusLine;
		public byte[] body = new byte[0];
		public Dictionary<string, string> headers = new Dictionary<string, string>();
		public string transportError;
	}

	internal static class WebTransport
	{
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false, UseProxy = false })
		{
			Timeout = Timeout.InfiniteTimeSpan
		};

		/// <summary>Starts the request at once; the task never faults (errors come back as transportError).</summary>
		internal static Task<WebResult> Send(string method, string url, byte[] body, IDictionary<string, string> headers, int timeoutSeconds, CancellationTokenSource cancel)
		{
			if (timeoutSeconds > 0)
			{
				cancel.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
			}
			EngineHost.WebRequestStarted();
			Task<WebResult> task = Task.Run(() => Run(method, url, body, headers, cancel.Token));
			// Counted as finished only once the task shows as completed, so a frame that stops
			// waiting always finds the answer.
			task.ContinueWith(done => EngineHost.WebRequestFinished(), TaskContinuationOptions.ExecuteSynchronously);
			return task;
		}

		static async Task<WebResult> Run(string method, string url, byte[] body, IDictionary<string, string> headers, CancellationToken token)
		{
			WebResult result = new WebResult();
			try
			{
				using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(string.IsNullOrEmpty(method) ? "GET" : method), url))
				{
					if (body != null)
					{
						request.Content = new ByteArrayContent(body);
					}
					else if (request.Method == HttpMethod.Post || request.Method == HttpMethod.Put)
					{
						request.Content = new ByteArrayContent(new byte[0]);
					}
					if (headers != null)
					{
						foreach (KeyValuePair<string, string> header in headers)
						{
							if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
							{
								request.Content.Headers.Remove(header.Key);
								request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
							}
						}
					}
					using (HttpResponseMessage response = await s_Client.SendAsync(request, token).ConfigureAwait(false))
					{
						result.body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
						result.responseCode = (long)response.StatusCode;
						result.statusLine = string.Format("HTTP/{0} {1} {2}", response.Version, (int)response.StatusCode, response.ReasonPhrase);
						AddHeaders(result.headers, response.Headers);
						AddHeaders(result.headers, response.Content.Headers);
					}
				}
			}
			catch (OperationCanceledException)
			{
				result.transportError = "Request timeout";
			}
			catch (HttpRequestException e)
			{
				result.transportError = e.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host" : "Cannot connect to destination host";
			}
			catch (Exception)
			{
				result.transportError = "Unknown Error";
			}
			return result;
		}

		static void AddHeaders(Dictionary<string, string> into, HttpHeaders headers)
		{
			foreach (KeyValuePair<string, IEnumerable<string>> header in headers)
			{
				into[header.Key] = string.Join(", ", header.Value);
			}
		}

		/// <summary>
		/// Always decodes as UTF-8, dropping a leading UTF-8 byte-order mark and ignoring any
		/// charset in the reply's Content-Type header, unlike Unity's DownloadHandler, which uses
		/// that charset when one is given and otherwise falls back to UTF-8.
		/// </summary>
		internal static string DecodeText(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				return string.Empty;
			}
			int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
			return System.Text.Encoding.UTF8.GetString(data, start, data.Length - start);
		}
	}
}
