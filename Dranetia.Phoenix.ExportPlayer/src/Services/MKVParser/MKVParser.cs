using System;
using System.IO;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.ExportPlayer.Services.MKVParser
{
    /// <summary>
    /// Reads the duration, the recording date and whether there is an audio track from the header of a Matroska
    /// (EBML) file: the Info and Tracks elements of its Segment.
    /// </summary>
    public class MKVParser : IMKVParser
    {
        /// <summary>
        /// Ids are compared with their length-marker bits kept, as ReadId returns them.
        /// </summary>
        private const uint EBML_HEADER_ID = 0x1A45DFA3;
        private const uint SEGMENT_ID = 0x18538067;
        private const uint INFO_ID = 0x1549A966;
        private const uint TIMECODE_SCALE_ID = 0x2AD7B1;
        private const uint DURATION_ID = 0x4489;
        private const uint DATE_UTC_ID = 0x4461;
        private const uint TRACKS_ID = 0x1654AE6B;
        private const uint TRACK_ENTRY_ID = 0xAE;
        private const uint TRACK_TYPE_ID = 0x83;
        private const uint CLUSTER_ID = 0x1F43B675;
        private const ulong AUDIO_TRACK = 2;
        /// <summary>
        /// ReadSize returns this for an all-ones size. A real size is at most 56 bits, so it is
        /// never negative.
        /// </summary>
        private const long UNKNOWN_SIZE = -1;

        /// <summary>
        /// Matroska dates count nanoseconds from the start of 2001 (UTC).
        /// </summary>
        private static readonly TimeSpan MATROSKA_EPOCH_SINCE_UNIX_EPOCH = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public TimeSpan Duration { get; private set; }

        public TimeSpan SinceEpoch { get; private set; }

        public bool HasAudio { get; private set; }

        /// <summary>
        /// The fields are reset before parsing so values from an earlier file never carry over.
        /// Failures come back as a faulted task, not a synchronous throw.
        /// </summary>
        public Task Open(FileInfo info)
        {
            try
            {
                Duration = TimeSpan.Zero;
                SinceEpoch = TimeSpan.Zero;
                HasAudio = false;
                using (var stream = new FileStream(info.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    Parse(stream);
                }
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }

        private void Parse(Stream stream)
        {
            if (ReadId(stream) != EBML_HEADER_ID)
            {
                throw new InvalidDataException("Not a Matroska file.");
            }
            // The EBML header's content is not needed and is skipped whole.
            Skip(stream, ReadSize(stream));

            if (ReadId(stream) != SEGMENT_ID)
            {
                throw new InvalidDataException("Matroska file has no segment.");
            }
            long segmentSize = ReadSize(stream);
            // A segment of unknown size is taken to run to the end of the stream.
            long segmentEnd = segmentSize == UNKNOWN_SIZE ? stream.Length : stream.Position + segmentSize;

            bool infoFound = false;
            while (stream.Position < segmentEnd)
            {
                uint id = ReadId(stream);
                long size = ReadSize(stream);
                if (id == CLUSTER_ID || size == UNKNOWN_SIZE)
                {
                    // The media data begins: the header elements come before it.
                    break;
                }
                long end = stream.Position + size;
                if (id == INFO_ID)
                {
                    ReadInfo(stream, end);
                    infoFound = true;
                }
                else if (id == TRACKS_ID)
                {
                    ReadTracks(stream, end);
                }
                // Moving to the element's end skips whatever its reader left, so the next id is
                // read on a boundary.
                stream.Position = end;
            }

            // Missing Tracks is not an error; in that case HasAudio stays false.
            if (!infoFound)
            {
                throw new InvalidDataException("Matroska file has no segment information.");
            }
        }

        private void ReadInfo(Stream stream, long end)
        {
            // Matroska's default scale is 1,000,000 ns per unit. Example: Duration 5000.0 gives
            // 5,000,000,000 ns, which is 50,000,000 ticks, or 5 s.
            ulong timecodeScale = 1000000;
            double duration = 0;
            while (stream.Position < end)
            {
                uint id = ReadId(stream);
                long size = ReadSize(stream);
                switch (id)
                {
                    case TIMECODE_SCALE_ID:
                        timecodeScale = ToUnsigned(ReadBytes(stream, size));
                        break;
                    case DURATION_ID:
                        duration = ToFloat(ReadBytes(stream, size));
                        break;
                    case DATE_UTC_ID:
                        // Dividing by 100 turns nanoseconds into 100 ns ticks. Example:
                        // 86,400,000,000,000 ns gives 864,000,000,000 ticks, one day after the
                        // Matroska epoch.
                        SinceEpoch = MATROSKA_EPOCH_SINCE_UNIX_EPOCH + TimeSpan.FromTicks((long)ToUnsigned(ReadBytes(stream, size)) / 100);
                        break;
                    default:
                        Skip(stream, size);
                        break;
                }
            }
            // Duration is counted in timecode scale units (nanoseconds each by default).
            Duration = TimeSpan.FromTicks((long)(duration * timecodeScale / 100));
        }

        private void ReadTracks(Stream stream, long end)
        {
            while (stream.Position < end)
            {
                uint id = ReadId(stream);
                long size = ReadSize(stream);
                long entryEnd = stream.Position + size;
                if (id == TRACK_ENTRY_ID)
                {
                    while (stream.Position < entryEnd)
                    {
                        uint entryId = ReadId(stream);
                        long entrySize = ReadSize(stream);
                        if (entryId == TRACK_TYPE_ID)
                        {
                            // The OR keeps HasAudio true once any entry is an audio track (type
                            // 2).
                            HasAudio |= ToUnsigned(ReadBytes(stream, entrySize)) == AUDIO_TRACK;
                        }
                        else
                        {
                            Skip(stream, entrySize);
                        }
                    }
                }
                // Jumps to the element's end whether or not it was a track entry.
                stream.Position = entryEnd;
            }
        }

        /// <summary>
        /// An element id: a variable-length integer whose length marker is kept.
        /// </summary>
        private static uint ReadId(Stream stream)
        {
            // Ids are at most 4 bytes. For example 0xAE is one byte and 0x1A45DFA3 is four.
            int first = ReadByte(stream);
            int length = LengthOf(first, 4);
            uint id = (uint)first;
            for (int i = 1; i < length; i++)
            {
                id = (id << 8) | (uint)ReadByte(stream);
            }
            return id;
        }

        /// <summary>
        /// An element size: a variable-length integer without its length marker; all ones means unknown.
        /// </summary>
        private static long ReadSize(Stream stream)
        {
            int first = ReadByte(stream);
            int length = LengthOf(first, 8);
            // The mask drops the marker bit. Example: 0x81 has length 1 and value 1, while 0xFF
            // has all value bits set and reads as unknown size.
            long value = first & (0xFF >> length);
            bool allOnes = value == (0xFF >> length);
            for (int i = 1; i < length; i++)
            {
                int next = ReadByte(stream);
                allOnes &= next == 0xFF;
                value = (value << 8) | (uint)next;
            }
            return allOnes ? UNKNOWN_SIZE : value;
        }

        /// <summary>
        /// The length is the position of the first set bit, counted from the top. A first byte with
        /// no set bit in range is rejected.
        /// </summary>
        private static int LengthOf(int first, int maxLength)
        {
            for (int length = 1; length <= maxLength; length++)
            {
                if ((first & (0x80 >> (length - 1))) != 0)
                {
                    return length;
                }
            }
            throw new InvalidDataException("Invalid Matroska element.");
        }

        private static int ReadByte(Stream stream)
        {
            int value = stream.ReadByte();
            if (value < 0)
            {
                throw new EndOfStreamException("Matroska file is truncated.");
            }
            return value;
        }

        private static byte[] ReadBytes(Stream stream, long size)
        {
            // Values feed a ulong or a double, so sizes over 8 bytes are rejected, and so is the
            // unknown size (-1).
            if (size < 0 || size > 8 || stream.Position + size > stream.Length)
            {
                throw new InvalidDataException("Invalid Matroska element size.");
            }
            var data = new byte[size];
            stream.Read(data, 0, data.Length);
            return data;
        }

        private static void Skip(Stream stream, long size)
        {
            // Negative sizes, which include the unknown size, and skips past the end are rejected.
            if (size < 0 || stream.Position + size > stream.Length)
            {
                throw new InvalidDataException("Invalid Matroska element size.");
            }
            stream.Position += size;
        }

        private static ulong ToUnsigned(byte[] data)
        {
            ulong value = 0;
            foreach (byte b in data)
            {
                // Big-endian. Empty data reads as 0.
                value = (value << 8) | b;
            }
            return value;
        }

        private static double ToFloat(byte[] data)
        {
            var bytes = (byte[])data.Clone();
            // Floats are stored big-endian, so they are reversed on little-endian hosts before
            // BitConverter reads them. Lengths other than 4 or 8 read as 0.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes.Length == 4 ? BitConverter.ToSingle(bytes, 0) : bytes.Length == 8 ? BitConverter.ToDouble(bytes, 0) : 0;
        }
    }
}
