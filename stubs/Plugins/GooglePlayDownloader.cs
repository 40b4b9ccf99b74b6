// Stand-in for the Google Play OBB Downloader plugin: the expansion folder is a folder under persistentDataPath.
using System;
using System.IO;
using UnityEngine;

public static class GooglePlayDownloaderData
{
    public static string BASE64_PUBLIC_KEY;
}

public static class GooglePlayDownloader
{
    const string MainObb = "main.1.obb";
    /// <summary>How long a fetch takes before the file is there, as a download does.</summary>
    public static float FetchSeconds = 2f;
    static string Folder { get { return Path.Combine(Application.persistentDataPath, "obb"); } }

    static T Log<T>(string call, T answer) { Debug.Log("[GooglePlayDownloader] " + call + " -> " + (answer == null ? "null" : answer.ToString())); return answer; }

    public static bool RunningOnAndroid() { return Log("RunningOnAndroid()", Application.platform == RuntimePlatform.Android); }
    public static string GetExpansionFilePath() { return Log("GetExpansionFilePath()", Folder); }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        string f = Path.Combine(expansionFilePath, MainObb);
        return Log("GetMainOBBPath(" + expansionFilePath + ")", File.Exists(f) ? f : null);
    }

    // The download goes on while the game runs its frames; the file is there FetchSeconds later.
    public static void FetchOBB()
    {
        string folder = Folder;
        float done = Time.realtimeSinceStartup + FetchSeconds;
        Action fetched = null;
        fetched = () =>
        {
            if (Time.realtimeSinceStartup < done) return;
            EngineHost.FrameStarting -= fetched;
            Directory.CreateDirectory(folder);
            // An empty placeholder file is written; the Google Play downloader fetches the real
            // expansion file instead.
            File.WriteAllBytes(Path.Combine(folder, MainObb), new byte[0]);
        };
        EngineHost.FrameStarting += fetched;
        Log("FetchOBB()", "fetching " + MainObb + ", there in " + FetchSeconds + " s");
    }
}
