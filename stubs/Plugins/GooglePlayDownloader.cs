// Stand-in for the Google Play OBB Downloader plugin: the expansion folder is a folder under persistentDataPath.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloaderData
{
    public static string BASE64_PUBLIC_KEY;
}

public static class GooglePlayDownloader
{
    const string MainObb = "main.1.obb";
    static string Folder { get { return Path.Combine(Application.persistentDataPath, "obb"); } }

    static T Log<T>(string call, T answer) { Debug.Log("[GooglePlayDownloader] " + call + " -> " + (answer == null ? "null" : answer.ToString())); return answer; }

    public static bool RunningOnAndroid() { return Log("RunningOnAndroid()", Application.platform == RuntimePlatform.Android); }
    public static string GetExpansionFilePath() { return Log("GetExpansionFilePath()", Folder); }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        string f = Path.Combine(expansionFilePath, MainObb);
        return Log("GetMainOBBPath(" + expansionFilePath + ")", File.Exists(f) ? f : null);
    }

    public static void FetchOBB()
    {
        Directory.CreateDirectory(Folder);
        File.WriteAllBytes(Path.Combine(Folder, MainObb), new byte[0]);
        Log("FetchOBB()", "fetched " + MainObb);
    }
}
