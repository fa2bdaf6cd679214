// Stand-in for UnityEngine.Networking and WWWForm: real HTTP through HttpClient, finished in the player loop; with no network it ends in its error result.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public partial class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

		public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
		public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))));
	}
}

namespace UnityEngine.Networking
{
	public partial class DownloadHandler : IDisposable
	{
		internal byte[] bytes = new byte[0];

		public byte[] data => bytes;
		public string text => Encoding.UTF8.GetString(bytes);
		public bool isDone { get; internal set; }
		public void Dispose() { }
	}

	public partial class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public partial class UploadHandler : IDisposable
	{
		public byte[] data { get; protected set; }
		public string contentType { get; set; }
		public void Dispose() { }
	}

	public partial class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data)
		{
			this.data = data;
		}
	}

	public partial class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public partial class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT";

		static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
		static readonly List<UnityWebRequest> running = new List<UnityWebRequest>();
		static bool hooked;

		readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
		Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
		Task<HttpResponseMessage> task;
		Task<byte[]> body;
		CancellationTokenSource cancel;
		UnityWebRequestAsyncOperation operation;

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
		{
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public string url { get; set; }
		public string method { get; set; }
		public int timeout { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public Result result { get; private set; } = Result.InProgress;
		public string error { get; private set; }
		public long responseCode { get; private set; }
		public bool isDone { get; private set; }
		public ulong downloadedBytes => (ulong)(downloadHandler?.bytes.Length ?? 0);

		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

		public static UnityWebRequest Put(string uri, byte[] bodyData) => new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			UnityWebRequest request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data) { contentType = "application/x-www-form-urlencoded" });
			return request;
		}

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

		public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;
		public string GetResponseHeader(string name) => responseHeaders.FirstOrDefault(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)).Value;

		/// <summary>
		/// A second call on the same request sends it again in this stub, whereas Unity throws
		/// InvalidOperationException because a request can be sent only once.
		/// </summary>
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			operation = new UnityWebRequestAsyncOperation { webRequest = this };
			HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
			string contentType = uploadHandler?.contentType;
			if (uploadHandler != null)
				message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
			foreach (KeyValuePair<string, string> h in requestHeaders)
			{
				if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
					contentType = h.Value;
				else
					message.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			if (message.Content != null && contentType != null)
				message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
			cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
			try
			{
				task = client.SendAsync(message, cancel.Token);
			}
			catch (Exception e)
			{
				task = Task.FromException<HttpResponseMessage>(e);
			}
			if (!hooked)
			{
				hooked = true;
				PlayerLoop.FrameStart += Poll;
			}
			running.Add(this);
			return operation;
		}

		static void Poll()
		{
			foreach (UnityWebRequest r in running.ToArray())
				if (r.Advance())
					running.Remove(r);
		}

		bool Advance()
		{
			if (!task.IsCompleted)
				return false;
			if (task.IsCompletedSuccessfully && body == null)
			{
				HttpResponseMessage response = task.Result;
				responseCode = (long)response.StatusCode;
				responseHeaders = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key, h => string.Join(", ", h.Value));
				body = response.Content.ReadAsByteArrayAsync(cancel.Token);
			}
			if (body != null && !body.IsCompleted)
				return false;
			if (!task.IsCompletedSuccessfully)
				Finish(Result.ConnectionError, cancel.IsCancellationRequested ? "Request timeout" : "Cannot connect to destination host");
			else if (!body.IsCompletedSuccessfully)
				Finish(Result.ConnectionError, "Cannot connect to destination host");
			else
			{
				if (downloadHandler != null)
					downloadHandler.bytes = body.Result;
				if (responseCode >= 400)
					Finish(Result.ProtocolError, "HTTP/1.1 " + responseCode + " " + task.Result.ReasonPhrase);
				else
					Finish(Result.Success, null);
			}
			return true;
		}

		void Finish(Result outcome, string message)
		{
			result = outcome;
			error = message;
			isDone = true;
			if (downloadHandler != null)
				downloadHandler.isDone = true;
			operation.Complete();
		}

		/// <summary>
		/// Abort only cancels the token, so on a later Poll the request ends as ConnectionError
		/// with "Request timeout", because Advance cannot tell a cancel from a timeout; Unity
		/// reports "Request aborted" after Abort.
		/// </summary>
		public void Abort()
		{
			cancel?.Cancel();
		}

		public void Dispose()
		{
			running.Remove(this);
			cancel?.Dispose();
		}

		public enum Result
		{
			InProgress,
			Success,
			ConnectionError,
			ProtocolError,
			DataProcessingError
		}
	}
}
