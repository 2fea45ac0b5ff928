// Stand-in for the Unity engine's WWW: reads a local file ("file://" address or plain path) at once; no network.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly string url;
        private byte[] data;

        public WWW(string url)
        {
            this.url = url;
            string path = LocalPath(url);
            if (path == null)
            {
                error = "WWW stand-in: no network, cannot fetch " + url;
            }
            else
            {
                try
                {
                    data = File.ReadAllBytes(path);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
                {
                    error = "Cannot read " + path + ": " + e.Message;
                }
            }
            isDone = true;
        }

        /// <summary>Always true: the read finishes in the constructor.</summary>
        public bool isDone { get; private set; }

        /// <summary>Null when the read worked, otherwise what went wrong.</summary>
        public string error { get; private set; }

        public override bool keepWaiting
        {
            get { return false; }
        }

        /// <summary>The bytes as UTF-8, without a leading byte-order mark; empty after an error.</summary>
        public string text
        {
            get
            {
                if (data == null)
                {
                    return string.Empty;
                }
                string s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        /// <summary>A clip named after the file, with the length read from a WAV header (0 if not WAV); nothing is decoded or played.</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            if (data == null)
            {
                return null;
            }
            return new AudioClip(Path.GetFileNameWithoutExtension(LocalPath(url)), WavSeconds(data));
        }

        /// <summary>Walks the RIFF chunks: "fmt " gives the byte rate, "data" the sample bytes.</summary>
        private static float WavSeconds(byte[] wav)
        {
            if (wav.Length < 12 || Encoding.ASCII.GetString(wav, 0, 4) != "RIFF" || Encoding.ASCII.GetString(wav, 8, 4) != "WAVE")
            {
                return 0f;
            }
            int byteRate = 0;
            long pos = 12;
            while (pos + 8 <= wav.Length)
            {
                string id = Encoding.ASCII.GetString(wav, (int)pos, 4);
                long size = BitConverter.ToUInt32(wav, (int)pos + 4);
                if (id == "fmt " && pos + 20 <= wav.Length)
                {
                    byteRate = BitConverter.ToInt32(wav, (int)pos + 16);
                }
                else if (id == "data")
                {
                    long bytes = Math.Min(size, wav.Length - (pos + 8));
                    return byteRate > 0 ? (float)((double)bytes / byteRate) : 0f;
                }
                pos += 8 + size + (size & 1);
            }
            return 0f;
        }

        public void Dispose()
        {
            data = null;
        }

        /// <summary>"file://C:/x", "file:///home/x" and plain paths give a file path; other schemes give null.</summary>
        internal static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string rest = url.Substring(5);
                if (rest.StartsWith("//"))
                {
                    rest = rest.Substring(2);
                }
                // "file:///C:/x" leaves "/C:/x"; the drive letter path is meant.
                if (rest.Length > 2 && rest[0] == '/' && rest[2] == ':')
                {
                    rest = rest.Substring(1);
                }
                return Uri.UnescapeDataString(rest);
            }
            int scheme = url.IndexOf("://", StringComparison.Ordinal);
            return scheme > 1 ? null : url;
        }
    }
}
