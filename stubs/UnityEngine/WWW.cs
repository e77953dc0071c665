// Stand-in for the Unity engine: WWW does real HTTP GETs through HttpClient (which honours the
// http_proxy setting); a coroutine yielding a WWW resumes when it is done. WWWForm holds its fields.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public partial class WWWForm {
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
	}

	public partial class WWW : IDisposable {
		readonly Task<HttpResponseMessage> request;
		byte[] body;
		string failure;
		public string url { get; private set; }

		public WWW(string url) {
			this.url = url;
			var client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
			try { request = client.GetAsync(url); } catch (Exception e) { failure = e.Message; }
		}

		// Waits for the answer (the frame loop calls this when a coroutine yields the WWW).
		internal void WaitDone() {
			if (body != null || failure != null) return;
			try {
				var r = request.GetAwaiter().GetResult();
				body = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
			} catch (Exception e) {
				failure = (e.InnerException ?? e).Message;
				body = new byte[0];
			}
		}
		public string error { get { WaitDone(); return failure; } }
		public byte[] bytes { get { WaitDone(); return body ?? new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public void LoadImageIntoTexture(Texture2D t) { t.LoadImage(bytes); }
		public void Dispose() { }

		// As Unity does it: letters, digits and -_.* stay, a space is '+', the rest %xx of UTF-8.
		public static string EscapeURL(string s) {
			var sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s)) {
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
