// Stands in for Google Play Games' client configuration and its builder. The stand-in platform signs
// nobody in, so the options chosen change nothing.
namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder EnableSavedGames()
			{
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}

	/// <summary>Where a saved game is read from.</summary>
	public enum DataSource
	{
		ReadCacheOrNetwork
	}
}
