// Stands in for Google Play Games' saved-games API (GooglePlayGames.BasicApi.SavedGame): the client
// interface, slot metadata, request status, conflict resolution and metadata updates.
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// This stub has only Success and AuthenticationError, while the real enum also has timeout,
	/// internal and bad-input errors.
	/// </summary>
	public enum SavedGameRequestStatus
	{
		Success,
		AuthenticationError
	}

	public interface ISavedGameMetadata
	{
		bool IsOpen { get; }
	}

	public interface IConflictResolver
	{
		void ChooseMetadata(ISavedGameMetadata chosenMetadata);
	}

	public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData,
		ISavedGameMetadata unmerged, byte[] unmergedData);

	public class SavedGameMetadataUpdate
	{
		public class Builder
		{
			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate();
			}
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict,
			ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}

	/// <summary>The client of a player who is not signed in: every request fails with an authentication error.</summary>
	class NotSignedInSavedGameClient : ISavedGameClient
	{
		/// <summary>
		/// Here the callback runs at once, before the call returns, while the real client answers
		/// later.
		/// </summary>
		public void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict,
			ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			completedCallback(SavedGameRequestStatus.AuthenticationError, null);
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			completedCallback(SavedGameRequestStatus.AuthenticationError, null);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			callback(SavedGameRequestStatus.AuthenticationError, null);
		}
	}
}
