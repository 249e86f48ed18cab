using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace BriveVik.Common.IO
{
  /// <summary>
  /// Read-only view of the next <c>length</c> bytes of a stream, from its current position: reading
  /// stops there, so a reader (e.g. a DeflateStream) can't run into the data that follows. The
  /// underlying stream is neither closed nor repositioned by this view.
  /// </summary>
  public class PartialStream : Stream
  {
    private readonly Stream m_BaseStream;
    private readonly long m_Length;
    private long m_Position;

    public PartialStream(Stream baseStream, long length)
    {
      m_BaseStream = baseStream ?? throw new ArgumentNullException(nameof(baseStream));
      m_Length = length;
    }

    public override bool CanRead => m_BaseStream.CanRead;

    public override bool CanSeek => false;

    public override bool CanWrite => false;

    public override long Length => m_Length;

    public override long Position
    {
      get => m_Position;
      set => throw new NotSupportedException();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
      int read = m_BaseStream.Read(buffer, offset, LimitCount(count));
      m_Position += read;
      return read;
    }

    public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
    {
      int read = await m_BaseStream.ReadAsync(buffer, offset, LimitCount(count), cancellationToken).ConfigureAwait(false);
      m_Position += read;
      return read;
    }

    private int LimitCount(int count)
    {
      long remaining = m_Length - m_Position;
      return remaining <= 0 ? 0 : (int)Math.Min(count, remaining);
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
