// Stand-in for Unity's legacy WWW and WWWForm. There is no network here: every request ends, on a
// later frame, with an error and no text. A coroutine waits on it with `yield return www`.
using System.Collections.Generic;

namespace UnityEngine
{
	public class WWWForm
	{
		private readonly Dictionary<string, string> fields = new Dictionary<string, string>();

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
		private readonly int startFrame;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			startFrame = Time.frameCount;
		}

		public WWW(string url, WWWForm form)
			: this(url)
		{
		}

		public bool isDone
		{
			get { return Time.frameCount > startFrame; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		// Null while the request runs, as in Unity.
		public string error
		{
			get { return isDone ? "Cannot connect to destination host: there is no network" : null; }
		}

		public string text
		{
			get { return ""; }
		}
	}
}
