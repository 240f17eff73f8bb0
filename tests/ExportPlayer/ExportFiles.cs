using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace Dranetia.Phoenix.Tests.ExportPlayer
{
    /// <summary>
    /// Writes small export files in a temporary folder: Matroska headers, playlists, zips, encrypted zips.
    /// </summary>
    public sealed class ExportFiles : IDisposable
    {
        /// <summary>
        /// Dates in the header are counted from this instant.
        /// </summary>
        private static readonly DateTime MatroskaEpoch = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public ExportFiles()
        {
            Folder = Path.Combine(Path.GetTempPath(), "ExportPlayerTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
        }

        public string Folder { get; }

        public string PathOf(string name) => Path.Combine(Folder, name);

        /// <summary>
        /// A Matroska file with a video track (and an audio track when asked), its duration and recording date.
        /// </summary>
        public string Mkv(string name, TimeSpan duration, DateTime recordedUtc, bool withAudio)
        {
            var tracks = new List<byte[]> { Element(0xAE, Element(0x83, new byte[] { 1 })) };
            if (withAudio)
            {
                tracks.Add(Element(0xAE, Element(0x83, new byte[] { 2 })));
            }
            // The recording time is nanoseconds since MatroskaEpoch: one tick is 100 ns, so one
            // second is 10,000,000 ticks × 100 = 1,000,000,000.
            byte[] info = Concat(
                Element(0x2AD7B1, BigEndian(1000000, 3)),
                Element(0x4489, BigEndianDouble(duration.TotalMilliseconds)),
                Element(0x4461, BigEndian((recordedUtc - MatroskaEpoch).Ticks * 100, 8)));
            byte[] file = Concat(
                Element(0x1A45DFA3, Element(0x4282, Encoding.ASCII.GetBytes("matroska"))),
                Element(0x18538067, Concat(Element(0x1549A966, info), Element(0x1654AE6B, Concat(tracks.ToArray())))));
            string path = PathOf(name);
            File.WriteAllBytes(path, file);
            return path;
        }

        public string Text(string name, string content)
        {
            string path = PathOf(name);
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// A zip of the files given (by path), stored under their names.
        /// </summary>
        public string Zip(string name, params string[] files)
        {
            string path = PathOf(name);
            using (ZipArchive archive = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                foreach (string file in files)
                {
                    archive.CreateEntryFromFile(file, Path.GetFileName(file));
                }
            }
            return path;
        }

        /// <summary>
        /// The zip encrypted the way the client exports it: AES-128-CBC keyed by the first 16 bytes of the SHA-1 of
        /// the password, the IV written before the data.
        /// </summary>
        public string Encrypt(string zipPath, string name, string password)
        {
            byte[] key = new byte[16];
            // The SHA-1 hash is 20 bytes; only the first 16 become the key.
            Array.Copy(new SHA1Managed().ComputeHash(Encoding.UTF8.GetBytes(password)), key, 16);
            string path = PathOf(name);
            using (var aes = new AesManaged { Key = key, Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
            using (var output = new FileStream(path, FileMode.Create))
            {
                // A fresh IV for each file; it is written in plain before the CryptoStream wraps
                // the output, so a reader takes the first 16 bytes as IV.
                aes.GenerateIV();
                output.Write(aes.IV, 0, aes.IV.Length);
                // Disposing the CryptoStream writes the final padded block, so the file is
                // complete only after this block ends.
                using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plain = File.ReadAllBytes(zipPath);
                    crypto.Write(plain, 0, plain.Length);
                }
            }
            return path;
        }

        public void Dispose()
        {
            try
            {
                // An IOException is ignored so a file still held open can't fail the test.
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }

        private static byte[] Element(uint id, byte[] payload)
        {
            var bytes = new List<byte>();
            // Leading zero bytes of the ID are skipped but inner ones kept: 0x4489 gives 44 89,
            // 0x83 gives 83.
            for (int shift = 24; shift >= 0; shift -= 8)
            {
                byte b = (byte)(id >> shift);
                if (bytes.Count > 0 || b != 0)
                {
                    bytes.Add(b);
                }
            }
            // Size as an 8-byte variable-length integer.
            bytes.Add(0x01);
            // Marker 0x01 plus 7 big-endian bytes: a 3-byte payload gets size 01 00 00 00 00 00 00
            // 03.
            bytes.AddRange(BigEndian(payload.Length, 7));
            bytes.AddRange(payload);
            return bytes.ToArray();
        }

        /// <summary>
        /// The low byte goes last and bytes beyond length are dropped: BigEndian(1000000, 3) gives
        /// 0F 42 40.
        /// </summary>
        private static byte[] BigEndian(long value, int length)
        {
            var bytes = new byte[length];
            for (int i = length - 1; i >= 0; i--)
            {
                bytes[i] = (byte)value;
                value >>= 8;
            }
            return bytes;
        }

        private static byte[] BigEndianDouble(double value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            // BitConverter follows the machine's byte order, so it is reversed to big-endian where
            // needed.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }

        private static byte[] Concat(params byte[][] parts)
        {
            var all = new List<byte>();
            foreach (byte[] part in parts)
            {
                all.AddRange(part);
            }
            return all.ToArray();
        }
    }
}
