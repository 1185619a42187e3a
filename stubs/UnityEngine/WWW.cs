// Stand-in for Unity's WWW: "file://" URLs and plain paths are read from disk at once; "http://" and
// "https://" URLs are fetched with a real GET on a background task, and isDone turns true when the
// answer is in (coroutines that yield a WWW wait for that). error is null on success, else the
// reason. By the project's network rule this stand-in only sends to loopback hosts (localhost,
// 127.0.0.0/8, ::1); any other host fails with "Cannot connect to destination host" and nothing is sent.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		byte[] mBytes = new byte[0];
		string mError;
		volatile bool mDone;

		public WWW(string url)
		{
			if (url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
			{
				Task.Run(() => Get(url));
				return;
			}
			string path = url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
			try
			{
				mBytes = File.ReadAllBytes(path);
			}
			catch (Exception e)
			{
				mError = "Couldn't open file " + path + ": " + e.Message;
			}
			mDone = true;
		}

		async Task Get(string url)
		{
			try
			{
				Uri uri = new Uri(url);
				IPAddress address;
				bool loopback = uri.IsLoopback || (IPAddress.TryParse(uri.Host.Trim('[', ']'), out address) && IPAddress.IsLoopback(address));
				if (!loopback)
				{
					mError = "Cannot connect to destination host";
					return;
				}
				using (HttpResponseMessage response = await client.GetAsync(uri))
				{
					mBytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						mError = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				mError = e.Message;
			}
			finally
			{
				mDone = true;
			}
		}

		public bool isDone { get { return mDone; } }

		public string error { get { return mError; } }

		public byte[] bytes { get { return mBytes; } }

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(mBytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		// A new texture each time, as in Unity.
		public Texture2D texture
		{
			get
			{
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(mBytes);
				return texture;
			}
		}

		public void LoadImageIntoTexture(Texture2D texture)
		{
			texture.LoadImage(mBytes);
		}

		public void Dispose() { }
	}
}
