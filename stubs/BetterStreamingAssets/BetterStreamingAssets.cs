// Stand-in for the BetterStreamingAssets package: plain file access under Application.streamingAssetsPath; a relative path is taken from that folder, an absolute one as it is.
using System;
using System.IO;

public static class BetterStreamingAssets
{
    public static void Initialize()
    {
    }

    /// <summary>
    /// The files under path that match pattern, each as path + "/" + its path below it ('/'
    /// between parts), sorted ordinally; empty when the folder does not exist.
    /// </summary>
    public static string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
    {
        string root = FullPath(path);
        if (!Directory.Exists(root))
        {
            return new string[0];
        }
        EnumerationOptions options = new EnumerationOptions
        {
            RecurseSubdirectories = searchOption == SearchOption.AllDirectories,
            MatchCasing = MatchCasing.CaseInsensitive
        };
        string[] files = Directory.GetFiles(root, searchPattern, options);
        string prefix = path.Replace('\\', '/').TrimEnd('/');
        for (int i = 0; i < files.Length; i++)
        {
            string below = Path.GetRelativePath(root, files[i]).Replace('\\', '/');
            files[i] = prefix + "/" + below;
        }
        Array.Sort(files, StringComparer.Ordinal);
        return files;
    }

    public static bool FileExists(string path)
    {
        return File.Exists(FullPath(path));
    }

    public static Stream OpenRead(string path)
    {
        return File.OpenRead(FullPath(path));
    }

    public static byte[] ReadAllBytes(string path)
    {
        return File.ReadAllBytes(FullPath(path));
    }

    static string FullPath(string path)
    {
        return Path.IsPathRooted(path) ? path : Path.Combine(UnityEngine.Application.streamingAssetsPath, path);
    }
}
