// Stand-in for Unity's WWW: a real HTTP GET on a background task through one shared HttpClient,
// whose default handler honours the http_proxy/no_proxy environment variables.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly string m_Url;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		byte[] m_Bytes;
		string m_Error;
		volatile bool m_Done; // written last, so the fields above are complete once it reads true

		public WWW(string url)
		{
			m_Url = url;
			Task.Run(Fetch);
		}

		async Task Fetch()
		{
			try
			{
				using (HttpResponseMessage response = await s_Client.GetAsync(m_Url, m_Cancel.Token))
				{
					m_Bytes = await response.Content.ReadAsByteArrayAsync(m_Cancel.Token);
					if (!response.IsSuccessStatusCode)
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			m_Done = true;
		}

		public bool isDone { get { return m_Done; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done && m_Bytes != null ? m_Bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

		// Cancels a request still running.
		public void Dispose() { m_Cancel.Cancel(); }
	}
}
