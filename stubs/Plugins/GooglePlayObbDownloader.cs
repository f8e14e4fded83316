// Stand-in for the Google Play OBB downloader plugin (GooglePlayObbDownloadManager, IGooglePlayObbDownloader): no expansion file is on this machine, and the licence server refuses every download.
using System.IO;
using UnityEngine;

public interface IGooglePlayObbDownloader
{
    string PublicKey { get; set; }

    string GetExpansionFilePath();

    string GetMainOBBPath();

    string GetPatchOBBPath();

    void FetchOBB();
}

public static class GooglePlayObbDownloadManager
{
    public static IGooglePlayObbDownloader GetGooglePlayObbDownloader() { return new ObbDownloader(); }

    sealed class ObbDownloader : IGooglePlayObbDownloader
    {
        public string PublicKey { get; set; }

        public string GetExpansionFilePath() { return Path.Combine(Application.persistentDataPath, "obb"); }

        public string GetMainOBBPath() { return Existing("main"); }

        public string GetPatchOBBPath() { return Existing("patch"); }

        string Existing(string kind)
        {
            string dir = GetExpansionFilePath();
            if (!Directory.Exists(dir)) return null;
            string[] found = Directory.GetFiles(dir, kind + ".*.obb");
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>The download needs the licence server's approval, which it refuses: nothing is fetched.</summary>
        public void FetchOBB()
        {
            Debug.Log("[GooglePlayObbDownloader] licence check: NOT_LICENSED; no expansion file downloaded");
        }
    }
}
