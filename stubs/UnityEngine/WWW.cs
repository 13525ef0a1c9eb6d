// Stand-in for Unity's WWW: reads a local file, given as a plain path or a file:// address, at once
// when made (so it is done before the first yield); there is no network, so any other address, like
// a missing file, gives no bytes.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : YieldInstruction, IDisposable
    {
        private readonly byte[] data = new byte[0];

        public WWW(string url)
        {
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring("file://".Length) : url;
            if (!path.Contains("://") && File.Exists(path))
            {
                data = File.ReadAllBytes(path);
            }
        }

        // A new texture from the bytes each time it is asked for, as in Unity; 2x2 when there are
        // none.
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(data);
                return t;
            }
        }

        public void Dispose()
        {
        }
    }
}
