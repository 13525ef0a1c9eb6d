// Stand-in for Unity's textures, sprites and screenshots: sizes and RGBA pixels, PNG/JPG decoding and encoding through StbImageSharp/StbImageWriteSharp; rendered pixels are always blank.
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        // RGBA, 4 bytes a pixel, rows in image order (top row first).
        byte[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        /// <summary>
        /// Replaces the texture with a PNG or JPG image; false (and the texture kept) when there
        /// is no data. Other data throws.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length == 0)
            {
                return false;
            }
            ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            pixels = image.Data;
            return true;
        }

        /// <summary>
        /// Copies from the active render target, which the stand-in never draws to: the texture
        /// stays blank.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        public byte[] EncodeToJPG()
        {
            return EncodeToJPG(75);
        }

        public byte[] EncodeToJPG(int quality)
        {
            MemoryStream stream = new MemoryStream();
            new ImageWriter().WriteJpg(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
            return stream.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Writes a blank (black) PNG the size of the screen under Application.persistentDataPath at
        /// once. superSize is not applied: a blank 5760x3240 PNG takes about 2 s to encode here.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            string path = Application.persistentDataPath + "/" + filename;
            byte[] blank = new byte[Screen.width * Screen.height * 3];
            using (FileStream file = File.Create(path))
            {
                new ImageWriter().WritePng(blank, Screen.width, Screen.height, StbImageWriteSharp.ColorComponents.RedGreenBlue, file);
            }
        }
    }
}
