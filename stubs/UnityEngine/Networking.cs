// Stand-in for Unity's legacy WWW and WWWForm. Only this machine can be reached: a URL whose host is 127.0.0.1,
// ::1 or localhost gets a real HTTP GET (a POST of the form's fields, URL-encoded, when a form is given), run in
// the background; the WWW is done on a later frame once the answer is in (or the 10 s timeout has passed). Then
// error is null for a 2xx answer, else the status ("404 Not Found") or the connection error, and text is the
// body. A URL with any other host ends, on the next frame, with an error and no text: there is no other network.
// A coroutine waits on it with `yield return www`.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();

		public void AddField(string fieldName, string value)
		{
			fields[fieldName] = value;
		}

		public void AddField(string fieldName, int i)
		{
			fields[fieldName] = i.ToString();
		}
	}

	public class WWW : CustomYieldInstruction
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		private readonly int startFrame;
		// The error and the body; null when the host is not this machine.
		private readonly Task<string[]> request;

		public WWW(string url)
			: this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			startFrame = Time.frameCount;
			if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && (uri.Host == "127.0.0.1" || uri.Host == "[::1]" || uri.Host == "localhost"))
			{
				request = Task.Run(() => Fetch(uri, form));
			}
		}

		private static async Task<string[]> Fetch(Uri uri, WWWForm form)
		{
			try
			{
				using (HttpResponseMessage response = form == null ? await client.GetAsync(uri) : await client.PostAsync(uri, new FormUrlEncodedContent(form.fields)))
				{
					string body = await response.Content.ReadAsStringAsync();
					string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
					return new[] { error, body };
				}
			}
			catch (Exception e)
			{
				return new[] { e.Message, "" };
			}
		}

		internal bool isDone
		{
			get { return Time.frameCount > startFrame && (request == null || request.IsCompleted); }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		// Null while the request runs, as in Unity.
		public string error
		{
			get
			{
				if (!isDone)
					return null;
				return request == null ? "Cannot connect to destination host: there is no network" : request.Result[0];
			}
		}

		public string text
		{
			get { return isDone && request != null ? request.Result[1] : ""; }
		}
	}
}
