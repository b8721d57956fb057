// Stands in for the Parse SDK's ParseFile. Saving stores the bytes as a file on this machine, standing in
// for Parse's file host, and Url then points at it (file://) so the game's WWW download reads them back.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseFile
	{
		readonly string name;
		readonly byte[] data;

		public ParseFile(string name, byte[] data)
		{
			this.name = name;
			this.data = data;
		}

		/// <summary>Null until the file is saved.</summary>
		public Uri Url { get; private set; }

		public Task SaveAsync()
		{
			string folder = Path.Combine(Path.GetTempPath(), "ParseFiles");
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, Guid.NewGuid().ToString("N") + "-" + name);
			File.WriteAllBytes(path, data);
			Url = new Uri(path);
			return Task.CompletedTask;
		}
	}
}
