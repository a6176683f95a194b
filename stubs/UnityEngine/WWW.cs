// Stand-in for Unity's WWW download (UnityEngine.WWW), for running the game's scripts outside Unity.
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	// A real HTTP GET, started at construction, through the proxy that http_proxy names when set. A coroutine
	// that yields it resumes on a frame after it has finished.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		// Stand-in only: the downloads under way, which the start waits for
		public static int downloads;

		private readonly Task m_Task;
		private byte[] m_Bytes = new byte[0];
		private string m_Error;

		public WWW(string url)
		{
			Interlocked.Increment(ref downloads);
			m_Task = Get(url);
		}

		private async Task Get(string url)
		{
			try
			{
				string proxy = Environment.GetEnvironmentVariable("http_proxy");
				using HttpClient client = new HttpClient(new HttpClientHandler { Proxy = proxy == null ? null : new WebProxy(proxy), UseProxy = proxy != null });
				using HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false);
				m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) m_Error = $"{(int)response.StatusCode} {response.ReasonPhrase}";
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException || e is UriFormatException)
			{
				m_Error = e.Message;
			}
			finally
			{
				Interlocked.Decrement(ref downloads);
			}
		}

		private void Finish() => m_Task.Wait();

		public string text { get { Finish(); return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
		public string error { get { Finish(); return m_Error; } }

		public override bool keepWaiting { get { return !m_Task.IsCompleted; } }

		public void Dispose() { }
	}
}
