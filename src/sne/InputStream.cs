/*
 * Reads little-endian 32-bit integers through a BinaryReader over the given stream, and answers
 * true to isInput as ByteStream's input side.
 */
using System.IO;

namespace sne
{
    public class InputStream : ByteStream
    {
        private readonly BinaryReader _reader;

        public InputStream(Stream stream)
        {
            _reader = new BinaryReader(stream);
        }

        public override bool isInput()
        {
            return true;
        }

        public int readInt32()
        {
            return _reader.ReadInt32();
        }
    }
}
