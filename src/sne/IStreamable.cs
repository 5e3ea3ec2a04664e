namespace sne
{
    /// <summary>
    /// A record that reads itself from an input stream or writes itself to an output stream, with
    /// the same serialize for both directions.
    /// </summary>
    public interface IStreamable
    {
        void serialize(ByteStream stream);
    }
}
