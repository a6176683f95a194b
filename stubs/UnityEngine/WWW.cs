// Stand-in for Unity's WWW download (UnityEngine.WWW), for running the game's scripts outside Unity.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	// A real HTTP GET, started at construction. A coroutine that yields it resumes once it has finished.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		private readonly Task m_Task;
		private byte[] m_Bytes = new byte[0];
		private string m_Error;

		public WWW(string url)
		{
			m_Task = Get(url);
		}

		private async Task Get(string url)
		{
			try
			{
				using HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false);
				m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) m_Error = $"{(int)response.StatusCode} {response.ReasonPhrase}";
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException || e is UriFormatException)
			{
				m_Error = e.Message;
			}
		}

		private void Finish() => m_Task.Wait();

		public string text { get { Finish(); return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
		public string error { get { Finish(); return m_Error; } }

		// The frame loop waits here for the download, so it is done when the coroutine goes on.
		public override bool keepWaiting { get { Finish(); return false; } }

		public void Dispose() { }
	}
}
