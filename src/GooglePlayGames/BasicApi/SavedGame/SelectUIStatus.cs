namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Positive values are successful outcomes and negative values are errors, so callers can test
    /// the sign. Values are explicit and must stay stable because they mirror the plugin's status
    /// codes.
    /// </summary>
    public enum SelectUIStatus {

        /// <summary>
        /// SelectUI returned a saved game.
        /// </summary>
        SavedGameSelected = 1,

        /// <summary>
        /// User closed the SelectUI dialog with the 'X' button.
        /// </summary>
        UserClosedUI = 2,

        /// <summary>
        /// UI returned an internal error.
        /// </summary>
        InternalError = -1,
        
        /// <summary>
        /// Timeout error.
        /// </summary>
        TimeoutError = -2,
        
        /// <summary>
        /// Authentication error.
        /// </summary>
        AuthenticationError = -3,

        /// <summary>
        /// In the case where two subsequent calls are made to the SelectSnapshotUI.
        /// </summary>
        BadInputError = -4,

        /// <summary>
        /// If the SelectUI is trying to be called when another UI operation was already in progress
        /// </summary>
        UiBusy = -5,
    }
}
