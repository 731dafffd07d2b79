// Stand-in for Unity's web requests, for the game's unused URL-loading path: the address is a
// folder, read as the file loader reads it.
namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        internal AssetBundle bundle;

        public bool isNetworkError => bundle == null;
        public bool isHttpError => false;
        public string error => bundle == null ? "Cannot connect to destination host" : null;

        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation();
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation { }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) => new UnityWebRequest { bundle = AssetBundle.Open(uri) };
    }

    public static class DownloadHandlerAssetBundle
    {
        public static AssetBundle GetContent(UnityWebRequest www) => www.bundle;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The scripts name this namespace and none of its members.</summary>
    public struct Scene { }
}
