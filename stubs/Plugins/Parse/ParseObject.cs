// Stands in for the Parse SDK's ParseObject. The Parse server is kept in memory for the run: SaveAsync
// stores a copy of the object's fields as a row, and queries answer fresh objects built from the rows.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject
	{
		internal static readonly List<ParseObject> serverRows = new List<ParseObject>();

		internal readonly string className;
		internal string objectId;
		internal Dictionary<string, object> data = new Dictionary<string, object>();

		public ParseObject(string className)
		{
			this.className = className;
		}

		public object this[string key]
		{
			set { data[key] = value; }
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		/// <summary>Reads a field, converting numbers to the asked type; a missing key throws.</summary>
		public T Get<T>(string key)
		{
			object value = data[key];
			return value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T));
		}

		public bool TryGetValue<T>(string key, out T result)
		{
			object value;
			if (data.TryGetValue(key, out value) && value is T)
			{
				result = (T)value;
				return true;
			}
			result = default(T);
			return false;
		}

		/// <summary>Creates the row on the first save, then overwrites it with the current fields.</summary>
		public Task SaveAsync()
		{
			lock (serverRows)
			{
				if (objectId == null)
					objectId = Guid.NewGuid().ToString("N").Substring(0, 10);
				serverRows.RemoveAll(r => r.objectId == objectId);
				serverRows.Add(Copy());
			}
			return Task.CompletedTask;
		}

		internal ParseObject Copy()
		{
			return new ParseObject(className) { objectId = objectId, data = new Dictionary<string, object>(data) };
		}
	}
}
