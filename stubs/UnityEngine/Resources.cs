// Stand-in for UnityEngine.Resources and WWW. Resources.Load finds an asset under the host's
// Resources/ folder (beside the program) by its path without extension: the game loads only its
// music this way, so a file found is an AudioClip named after it (its blank placeholder lasts 0
// s); a path with no file gives null, as in Unity. WWW reads local files only ("file://").
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir)) { return null; }
            string[] found = Directory.GetFiles(dir, Path.GetFileName(file) + ".*");
            if (found.Length == 0) { return null; }
            return new AudioClip { name = Path.GetFileNameWithoutExtension(found[0]) };
        }

        public static void UnloadUnusedAssets() { }
    }

    public sealed class WWW
    {
        public string error { get; private set; }

        private WWW(string url)
        {
            const string FILE = "file://";
            if (!url.StartsWith(FILE)) { error = "no network here: " + url; }
            else if (!File.Exists(url.Substring(FILE.Length))) { error = "file not found: " + url; }
        }

        /// <summary>The load of a local file is done at once; yielding it waits one frame.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }
    }
}
