// Part of the stand-in for the Unity engine: WWW. file:// URLs and local paths are read for real; http(s) gives the bundle the host built for that address (AssetBundle) or goes to a stand-in server
// registered for it (UnityEngine.StandIn.Web), otherwise it fails as an unreachable server would. Done at once.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public readonly string url;
		byte[] data;
		AssetBundle bundle;
		public string error { get; private set; }

		readonly int frame = Time.frameCount;

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				data = AssetBundle.Served(url);
				if (data != null) return;
				var answer = StandIn.Web.Answer(url);
				if (answer == null) error = "Cannot resolve destination host";
				else if (answer.error != null) error = answer.error;
				else data = answer.bytes;
				return;
			}
			string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
			try { data = File.ReadAllBytes(path); }
			catch (Exception) { error = "Couldn't open file " + path; }
		}

		// Done from the next frame on, as a download never ends in the frame that starts it.
		public bool isDone { get { return Time.frameCount > frame; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public override bool keepWaiting { get { return !isDone; } }
		public byte[] bytes { get { return data ?? new byte[0]; } }
		public string text { get { return Decode(data); } }

		/// <summary>The size is read from a PNG header; other data gives Unity's 8x8 "?" texture.</summary>
		public Texture2D texture
		{
			get
			{
				byte[] b = bytes;
				bool png = b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G';
				return png ? new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) : new Texture2D(8, 8);
			}
		}

		/// <summary>The downloaded bundle (the one the host built for it, or an empty one), null after an error.</summary>
		public AssetBundle assetBundle { get { return error == null ? bundle ?? (bundle = AssetBundle.Open(url, data)) : null; } }
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public void Dispose() { }

		static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }

		internal static string Decode(byte[] b)
		{
			if (b == null) return "";
			int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(b, skip, b.Length - skip);
		}
	}
}
