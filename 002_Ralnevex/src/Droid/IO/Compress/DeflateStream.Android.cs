/*
 * Registers the platform's System.IO.Compression.DeflateStream with the library. Init assigns
 * CreateStream to the inherited static Create, and CreateStream builds a stream that decompresses
 * or compresses by the flag and keeps leaveOpen.
 */
using System.IO;

namespace Ralnevex.Droid.IO.Compress
{
    public class DeflateStream:Ralnevex.IO.Compression.DeflateStream
    {

        public static void Init()
        {
            Create = CreateStream;
        }

        public DeflateStream(Stream input, bool decompress, bool leaveopen):base(input,decompress,leaveopen)
        {
        }

        private static Stream CreateStream(Stream input, bool decompress, bool leaveOpen)
        {
            return new System.IO.Compression.DeflateStream(
                input,
                decompress ? System.IO.Compression.CompressionMode.Decompress : System.IO.Compression.CompressionMode.Compress,
                leaveOpen);
        }
    }
}
