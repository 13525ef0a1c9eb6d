// Stand-in for Unity's WWW: reads a local file, given as a plain path or a file:// address, at once
// when made (so it is done before the first yield); there is no network, so any other address ends
// with an error and no bytes.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly byte[] data = new byte[0];
        private readonly string load_error;

        public WWW(string url)
        {
            string path = ToPath(url);
            if (path == null)
            {
                load_error = "Cannot connect to destination host";
                return;
            }
            try
            {
                data = File.ReadAllBytes(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                load_error = "Couldn't open file " + path;
            }
        }

        // The file's bytes; empty after an error.
        public byte[] bytes
        {
            get { return data; }
        }

        // Null when the file was read.
        public string error
        {
            get { return load_error; }
        }

        public bool isDone
        {
            get { return true; }
        }

        // A new texture from the bytes each time it is asked for, as in Unity; 2x2 when they are
        // not an image.
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                if (data.Length > 0)
                {
                    t.LoadImage(data);
                }
                return t;
            }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        public void Dispose()
        {
        }

        // The file path for a plain path or a file:// address; null for any other address.
        private static string ToPath(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = url.Substring("file://".Length);
                // file:///C:/dir on Windows.
                if (path.Length > 2 && path[0] == '/' && path[2] == ':')
                {
                    path = path.Substring(1);
                }
                if (!File.Exists(path))
                {
                    path = Uri.UnescapeDataString(path);
                }
                return path;
            }
            if (url.Contains("://"))
            {
                return null;
            }
            return url;
        }
    }
}
