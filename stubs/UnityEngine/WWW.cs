// Stand-in for Unity 4's WWW and WWWForm: real HTTP through HttpClient, started in the constructor
// (GET, or a form-urlencoded POST of a WWWForm); the coroutine scheduler blocks on WaitUntilDone.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task task;
		volatile bool done;
		public string url { get; }
		public string text { get; private set; } = "";
		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public bool isDone => done;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Run(form == null ? new HttpRequestMessage(HttpMethod.Get, url) : new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) });
		}

		async Task Run(HttpRequestMessage request)
		{
			try
			{
				using (var response = await client.SendAsync(request).ConfigureAwait(false))
				{
					var data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					bytes = data;
					text = Encoding.UTF8.GetString(data);
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.Message; }
			finally { done = true; }
		}

		public void WaitUntilDone() { try { task.Wait(); } catch (AggregateException) { } }

		/// <summary>
		/// Gives a 2x2 Texture2D holding the raw response bytes, where Unity's WWW decodes the
		/// downloaded image into the texture.
		/// </summary>
		public Texture2D texture => new Texture2D(2, 2) { bytes = bytes };
	}
}
