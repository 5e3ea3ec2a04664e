namespace sne
{
    /// <summary>
    /// A binary stream of records, little-endian; isInput tells a reading stream from a writing one.
    /// </summary>
    public abstract class ByteStream
    {
        public abstract bool isInput();
    }
}
