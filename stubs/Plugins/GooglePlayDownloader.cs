// Stand-in for the Google Play expansion-file (OBB) downloader plug-in: it answers from
// Application.platform and from the expansion files present in its folder, obb/ under the data
// folder (persistentDataPath): the main file is main.<version>.<package>.obb, the patch file
// patch.<version>.<package>.obb. FetchOBB downloads nothing: there is no store here.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    public static bool RunningOnAndroid()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    public static string GetExpansionFilePath()
    {
        return Path.Combine(Application.persistentDataPath, "obb");
    }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        return Find(expansionFilePath, "main.*.obb");
    }

    public static string GetPatchOBBPath(string expansionFilePath)
    {
        return Find(expansionFilePath, "patch.*.obb");
    }

    private static string Find(string folder, string pattern)
    {
        if (folder == null || !Directory.Exists(folder)) { return null; }
        string[] found = Directory.GetFiles(folder, pattern);
        return found.Length == 0 ? null : found[0];
    }

    public static void FetchOBB() { }
}
