/*
 * Writes 32-bit integers little-endian through a BinaryWriter over the given stream, and answers
 * false to isInput as ByteStream's output side.
 */
using System.IO;

namespace sne
{
    public class OutputStream : ByteStream
    {
        private readonly BinaryWriter _writer;

        public OutputStream(Stream stream)
        {
            _writer = new BinaryWriter(stream);
        }

        public override bool isInput()
        {
            return false;
        }

        public void write(int value)
        {
            _writer.Write(value);
        }
    }
}
