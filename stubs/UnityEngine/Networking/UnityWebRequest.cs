// Stand-in for the Unity engine: UnityWebRequest with its upload and download handlers (a real HTTP request, polled per frame).
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	#region Handlers

	public class UploadHandler : IDisposable
	{
		internal byte[] m_Data;

		public byte[] data { get { return m_Data; } }

		public string contentType { get; set; }

		public void Dispose()
		{
		}
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data)
		{
			m_Data = data;
			contentType = "application/octet-stream";
		}
	}

	public class DownloadHandler : IDisposable
	{
		internal byte[] m_Data;
		internal bool m_Done;

		public bool isDone { get { return m_Done; } }

		public byte[] data { get { return m_Data; } }

		public string text { get { return m_Data != null ? WebTransport.DecodeText(m_Data) : null; } }

		public void Dispose()
		{
		}
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
	}

	#endregion

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }

		public override bool isDone { get { return webRequest.isDone; } }
	}

	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbPOST = "POST";
		public const string kHttpVerbPUT = "PUT";

		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		CancellationTokenSource m_Cancel;
		Task<WebResult> m_Task;
		WebResult m_Result;
		bool m_Aborted;

		#region Construction

		public UnityWebRequest()
		{
			method = kHttpVerbGET;
		}

		public UnityWebRequest(string url)
		{
			this.url = url;
			method = kHttpVerbGET;
		}

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
		}

		public static UnityWebRequest Post(string uri, string postData)
		{
			byte[] body = string.IsNullOrEmpty(postData) ? null : System.Text.Encoding.UTF8.GetBytes(WWWForm.Escape(postData));
			UnityWebRequest request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), body != null ? new UploadHandlerRaw(body) : null);
			request.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
			return request;
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			byte[] body = formData.data;
			UnityWebRequest request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), body.Length > 0 ? new UploadHandlerRaw(body) : null);
			foreach (KeyValuePair<string, string> header in formData.headers)
			{
				request.SetRequestHeader(header.Key, header.Value);
			}
			return request;
		}

		#endregion

		#region Settings

		public string url { get; set; }
		public string method { get; set; }

		/// <summary>Seconds; 0 waits for ever.</summary>
		public int timeout { get; set; }

		public UploadHandler uploadHandler { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public bool chunkedTransfer { get; set; }
		public bool useHttpContinue { get; set; } = true;
		public int redirectLimit { get; set; } = 32;

		public void SetRequestHeader(string name, string value)
		{
			m_Headers[name] = value;
		}

		public string GetRequestHeader(string name)
		{
			string value;
			return m_Headers.TryGetValue(name, out value) ? value : null;
		}

		#endregion

		#region Sending

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (m_Task == null && !m_Aborted)
			{
				Dictionary<string, string> headers = new Dictionary<string, string>();
				byte[] body = null;
				if (uploadHandler != null && uploadHandler.data != null)
				{
					body = uploadHandler.data;
					headers["Content-Type"] = uploadHandler.contentType ?? "application/octet-stream";
				}
				foreach (KeyValuePair<string, string> header in m_Headers)
				{
					headers[header.Key] = header.Value;
				}
				m_Cancel = new CancellationTokenSource();
				m_Task = WebTransport.Send(method, url, body, headers, timeout, m_Cancel);
			}
			return new UnityWebRequestAsyncOperation { webRequest = this };
		}

		public AsyncOperation Send()
		{
			return SendWebRequest();
		}

		public void Abort()
		{
			if (!Poll())
			{
				m_Aborted = true;
				if (m_Cancel != null)
				{
					m_Cancel.Cancel();
				}
				m_Result = new WebResult { transportError = "Request aborted" };
			}
		}

		public void Dispose()
		{
			Abort();
			if (m_Cancel != null)
			{
				m_Cancel.Dispose();
				m_Cancel = null;
			}
		}

		/// <summary>Takes the reply over on the calling (main) thread once the transfer has ended.</summary>
		bool Poll()
		{
			if (m_Result != null)
			{
				return true;
			}
			if (m_Task == null || !m_Task.IsCompleted)
			{
				return false;
			}
			m_Result = m_Task.Result;
			if (downloadHandler != null)
			{
				downloadHandler.m_Data = m_Result.body;
				downloadHandler.m_Done = true;
			}
			return true;
		}

		#endregion

		#region Result

		public bool isDone { get { return Poll(); } }

		public bool isNetworkError { get { return Poll() && m_Result.transportError != null; } }

		public bool isError { get { return isNetworkError; } }

		public bool isHttpError { get { return Poll() && m_Result.responseCode >= 400; } }

		public bool isModifiable { get { return m_Task == null; } }

		public long responseCode { get { return Poll() ? m_Result.responseCode : -1; } }

		public string error
		{
			get
			{
				if (!Poll())
				{
					return null;
				}
				if (m_Result.transportError != null)
				{
					return m_Result.transportError;
				}
				return m_Result.responseCode >= 400 ? m_Result.statusLine : null;
			}
		}

		public float downloadProgress { get { return Poll() ? 1f : (m_Task == null ? -1f : 0f); } }

		public float uploadProgress { get { return Poll() ? 1f : (m_Task == null ? -1f : 0f); } }

		public ulong downloadedBytes { get { return Poll() ? (ulong)m_Result.body.Length : 0UL; } }

		public string GetResponseHeader(string name)
		{
			if (!Poll())
			{
				return null;
			}
			foreach (KeyValuePair<string, string> header in m_Result.headers)
			{
				if (string.Equals(header.Key, name, StringComparison.OrdinalIgnoreCase))
				{
					return header.Value;
				}
			}
			return null;
		}

		public Dictionary<string, string> GetResponseHeaders()
		{
			return Poll() && m_Result.responseCode > 0 ? new Dictionary<string, string>(m_Result.headers) : null;
		}

		#endregion
	}
}
