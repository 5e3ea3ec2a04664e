namespace Pelteto
{
    /// <summary>
    /// A pair of strings: a form field (name, value), a server address (host, port) or an icon
    /// (atlas, sprite).
    /// </summary>
    public class KeyValue
    {
        public string key;
        public string value;

        public KeyValue(string key, string value)
        {
            this.key = key;
            this.value = value;
        }
    }
}
