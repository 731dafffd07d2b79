using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.Video
{
    /// <summary>
    /// Capture overlay state listener.
    /// </summary>
    /// <remarks>Error or exception thrown by the methods of an instance of this class are
    /// not handled by the Play Games plugin and must be handled at the consumer (game developer) side
    /// </remarks>
    public interface CaptureOverlayStateListener
    {
        /// <summary>
        /// Called when capture overlay state changes.
        /// </summary>
        /// <param name="overlayState">New capture overlay state.</param>
        void OnCaptureOverlayStateChanged(VideoCaptureOverlayState overlayState);
    }
}
