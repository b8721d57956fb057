// Stands in for the Parse SDK's ParseQuery: filters the in-memory rows kept by ParseObject.SaveAsync.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly List<Func<ParseObject, bool>> conditions;

		internal ParseQuery(string className) : this(className, new List<Func<ParseObject, bool>>())
		{
		}

		ParseQuery(string className, List<Func<ParseObject, bool>> conditions)
		{
			this.className = className;
			this.conditions = conditions;
		}

		/// <summary>Queries are immutable: each condition gives a new query.</summary>
		ParseQuery<T> With(Func<ParseObject, bool> condition)
		{
			return new ParseQuery<T>(className, new List<Func<ParseObject, bool>>(conditions) { condition });
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			return With(o => o.data.ContainsKey(key) && Equals(o.data[key], value));
		}

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			return With(o => o.data.ContainsKey(key) && values.Any(v => Equals(o.data[key], v)));
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			return Task.FromResult<IEnumerable<T>>(Matches().ToList());
		}

		/// <summary>Fails with "No results matched the query." when no row matches, as the server does.</summary>
		public Task<T> FirstAsync()
		{
			T first = Matches().FirstOrDefault();
			return first != null ? Task.FromResult(first) : Task.FromException<T>(new Exception("No results matched the query."));
		}

		IEnumerable<T> Matches()
		{
			lock (ParseObject.serverRows)
				return ParseObject.serverRows.Where(r => r.className == className && conditions.All(c => c(r)))
					.Select(r => (T)r.Copy()).ToList();
		}
	}
}
