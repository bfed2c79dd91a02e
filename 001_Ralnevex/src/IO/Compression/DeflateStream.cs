/*
 * Wraps a deflate stream that the static Create factory builds from the constructor's arguments,
 * and forwards reads, writes, flushes and disposal to it. Create must be set before any instance
 * is made. Seek, SetLength, Length and Position always throw, and CanSeek is always false.
 */
using System;
using System.IO;

namespace Ralnevex.IO.Compression
{
	/// <summary>
	/// Deflate stream of the core. The platform sets Create, and every instance reads or writes
	/// through the stream that Create makes.
	/// </summary>
	public class DeflateStream : Stream
	{
		protected static Func<Stream, bool, bool, Stream> Create;

		readonly Stream _stream;

		public DeflateStream(Stream input, bool decompress, bool leaveopen)
		{
			// If Create is still unset, this line throws a NullReferenceException, so the platform
			// has to assign the factory first.
			_stream = Create(input, decompress, leaveopen);
		}

		public override bool CanRead { get { return _stream.CanRead; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return _stream.CanWrite; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

		public override void Flush()
		{
			_stream.Flush();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return _stream.Read(buffer, offset, count);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			_stream.Write(buffer, offset, count);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		protected override void Dispose(bool disposing)
		{
			// The inner stream is disposed only on an explicit Dispose, not when the finalizer
			// runs.
			if (disposing)
				_stream.Dispose();
			base.Dispose(disposing);
		}
	}
}
