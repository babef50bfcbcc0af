/*
 * Stand-in for Unity's Resources and its asset types. Load(path) looks for
 * Application.dataPath/Resources/path.* : a .prefab gives an inert GameObject, a .bytes or .txt
 * file a TextAsset, a .png a Sprite (its size read from the PNG header, 100 pixels per unit) and
 * a .wav an AudioClip (its length read from the WAV header). It returns null when there is none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, Object> sCache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            path = path.Replace('\\', '/');
            Object asset;
            if (sCache.TryGetValue(path, out asset))
            {
                return asset;
            }
            string file = FindFile(path);
            if (file == null)
            {
                return null;
            }
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".prefab":
                    asset = PrefabLoader.LoadAsset(path);
                    break;
                case ".png":
                    asset = Sprite.FromPng(name, File.ReadAllBytes(file));
                    break;
                case ".wav":
                    asset = AudioClip.FromWav(name, File.ReadAllBytes(file));
                    break;
                default:
                    asset = new TextAsset(File.ReadAllBytes(file));
                    break;
            }
            asset.name = name;
            sCache[path] = asset;
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        /** Forgets the loaded assets, so that later loads read their files again. */
        public static void UnloadUnusedAssets()
        {
            sCache.Clear();
        }

        internal static string FindFile(string path)
        {
            string full = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string ext in new string[] { ".prefab", ".bytes", ".txt", ".png", ".wav" })
            {
                if (File.Exists(full + ext))
                {
                    return full + ext;
                }
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        byte[] mBytes;

        internal TextAsset(byte[] bytes)
        {
            mBytes = bytes;
        }

        /** A new copy of the file's bytes on each read. */
        public byte[] bytes
        {
            get { return (byte[])mBytes.Clone(); }
        }
    }

    public class Sprite : Object
    {
        Rect mRect;

        public Rect rect
        {
            get { return mRect; }
        }

        public float pixelsPerUnit
        {
            get { return 100f; }
        }

        internal static Sprite FromPng(string name, byte[] png)
        {
            Sprite sprite = new Sprite();
            // The IHDR chunk holds the width and height, big-endian, at bytes 16 and 20.
            sprite.mRect = new Rect(0, 0, ReadBigEndian(png, 16), ReadBigEndian(png, 20));
            return sprite;
        }

        static int ReadBigEndian(byte[] bytes, int offset)
        {
            return bytes.Length < offset + 4 ? 0 : (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }
    }

    public class AudioClip : Object
    {
        float mLength;

        /** Seconds of sound. */
        public float length
        {
            get { return mLength; }
        }

        internal static AudioClip FromWav(string name, byte[] wav)
        {
            AudioClip clip = new AudioClip();
            int byteRate = 0;
            // RIFF chunks follow the 12-byte header: "fmt " holds the byte rate, "data" the samples.
            for (int pos = 12; pos + 8 <= wav.Length;)
            {
                string id = Encoding.ASCII.GetString(wav, pos, 4);
                int size = BitConverter.ToInt32(wav, pos + 4);
                if (id == "fmt " && pos + 20 <= wav.Length)
                {
                    byteRate = BitConverter.ToInt32(wav, pos + 16);
                }
                else if (id == "data" && byteRate > 0)
                {
                    clip.mLength = (float)size / byteRate;
                }
                pos += 8 + size + (size & 1);
            }
            return clip;
        }
    }
}
