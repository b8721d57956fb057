// Stands in for Google Play Games' PlayGamesPlatform. The player is never signed in, so its saved-game
// client answers every request with an authentication error.
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;

		public static PlayGamesPlatform Instance { get; private set; }

		readonly ISavedGameClient savedGame = new NotSignedInSavedGameClient();

		PlayGamesPlatform()
		{
		}

		public ISavedGameClient SavedGame
		{
			get { return savedGame; }
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			Instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			if (Instance == null)
				Instance = new PlayGamesPlatform();
			return Instance;
		}
	}
}
