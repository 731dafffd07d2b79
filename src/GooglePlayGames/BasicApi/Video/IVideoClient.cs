using System;

namespace GooglePlayGames.BasicApi.Video
{
    /// <summary>
    /// Playgames platform video client.
    /// </summary>
    public interface IVideoClient
    {
        /// <summary>
        /// Requests the video capabilities.
        /// </summary>
        /// <param name="callback">Callback invoked with the support result.</param>
        void GetCaptureCapabilities(Action<ResponseStatus, VideoCapabilities> callback);

        /// <summary>
        /// Shows the capture overlay.
        /// </summary>
        void ShowCaptureOverlay();

        /// <summary>
        /// Requests the video capture state.
        /// </summary>
        /// <param name="callback">Callback invoked with the capture state.</param>
        void GetCaptureState(Action<ResponseStatus, VideoCaptureState> callback);

        /// <summary>
        /// Determines whether a capture is available for the specified capture mode.
        /// </summary>
        /// <param name="captureMode">Capture mode.</param>
        /// <param name="callback">Callback invoked with <c>true</c> if the capture mode is available; <c>false</c> otherwise.</param>
        void IsCaptureAvailable(VideoCaptureMode captureMode, Action<ResponseStatus, bool> callback);

        /// <summary>
        /// Determines whether the device supports capture.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the device supports capture; otherwise, <c>false</c>.
        /// </returns>
        bool IsCaptureSupported();

        /// <summary>
        /// Registers a capture overlay state listener.
        /// </summary>
        /// <param name="listener">Capture overlay state listener.</param>
        void RegisterCaptureOverlayStateChangedListener(CaptureOverlayStateListener listener);

        /// <summary>
        /// Unregisters a capture overlay state listener.
        /// </summary>
        void UnregisterCaptureOverlayStateChangedListener();
    }
}
