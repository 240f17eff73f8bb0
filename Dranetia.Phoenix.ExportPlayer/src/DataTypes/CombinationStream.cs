using System;
using System.Collections.Generic;
using System.IO;

namespace Dranetia.Phoenix.ExportPlayer.DataTypes
{
    /// <summary>
    /// Reads several streams one after the other as one stream; closing it closes them all.
    /// </summary>
    public class CombinationStream : Stream
    {
        private readonly IList<Stream> _streams;
        private int _current;
        private long _position;

        public CombinationStream(IList<Stream> streams)
        {
            // The list is kept by reference, so changing it after construction changes what is
            // read.
            _streams = streams ?? throw new ArgumentNullException(nameof(streams));
        }

        public override bool CanRead => true;

        public override bool CanSeek => false;

        public override bool CanWrite => false;

        public override long Length
        {
            get
            {
                long length = 0;
                foreach (Stream stream in _streams)
                {
                    // Every inner stream must report its Length; a stream that cannot seek throws
                    // here.
                    length += stream.Length;
                }
                return length;
            }
        }

        public override long Position
        {
            get => _position;
            set => throw new NotSupportedException();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            while (_current < _streams.Count)
            {
                // A read of 0 means the current stream has ended, so the next one is tried. When
                // all have ended, 0 marks the end of the whole. One read never spans two streams,
                // so it can return fewer bytes than asked.
                int read = _streams[_current].Read(buffer, offset, count);
                if (read > 0)
                {
                    // Position counts the bytes returned so far across all streams.
                    _position += read;
                    return read;
                }
                _current++;
            }
            return 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (Stream stream in _streams)
                {
                    // Disposes every inner stream, including ones not yet reached.
                    stream.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
