// Stand-in for the Play Games plugin: the types that its interfaces under src/GooglePlayGames
// name. Nothing calls their members, so they are declared and no more.
namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus { }

    public enum VideoCaptureOverlayState { }
}

namespace GooglePlayGames.BasicApi.Video
{
    public class VideoCapabilities { }

    public class VideoCaptureState { }

    public enum VideoCaptureMode { }
}
