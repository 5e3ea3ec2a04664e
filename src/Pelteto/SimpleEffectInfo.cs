/*
 * Splits a table cell into an effect name and an optional scale, with a default scale of 1.
 */
using System;
using System.Globalization;

namespace Pelteto
{
    /// <summary>
    /// An effect written as "name" or "name/scale" in a table, e.g. "fx_spawn/1.5".
    /// </summary>
    public class SimpleEffectInfo
    {
        public string name { get; private set; }
        public float scale { get; private set; }

        public SimpleEffectInfo(string value)
        {
            scale = 1f;
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            string[] parts = value.Split('/');
            name = parts[0];
            if (parts.Length >= 2)
            {
                // The invariant culture makes "1.5" parse the same on every device locale; a part
                // that is not a number throws.
                scale = Convert.ToSingle(parts[1], CultureInfo.InvariantCulture);
            }
        }

        public bool isValid()
        {
            // A null or empty value leaves name null, so it is invalid.
            return !string.IsNullOrEmpty(name) && name != "0";
        }
    }
}
