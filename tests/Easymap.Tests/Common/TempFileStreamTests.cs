/*
 * Checks that a temp stream created with auto-delete off leaves its file on disk, holding the
 * written byte, after Close.
 */
using System.IO;
using BriveVik.Common.IO;
using Xunit;

namespace Easymap.Tests.Common
{
    public class TempFileStreamTests
    {
        [Fact]
        public void ATempStreamMadeWithoutAutoDeleteKeepsItsFileWhenClosed()
        {
            var stream = TempFileStream.Create(false);
            string file = stream.Filename;
            try
            {
                stream.WriteByte(42);
                stream.Close();
                Assert.Equal(new byte[] { 42 }, File.ReadAllBytes(file));
            }
            finally
            {
                // The stream was made without auto-delete, so the test removes the file itself,
                // even when an assert fails.
                File.Delete(file);
            }
        }
    }
}
