// Stand-in for Beebyte Obfuscator (Beebyte.Obfuscator.SkipAttribute): marks a type the obfuscator
// leaves unrenamed; no obfuscation happens here.
using System;

namespace Beebyte.Obfuscator
{
    [AttributeUsage(AttributeTargets.All)]
    public class SkipAttribute : Attribute
    {
    }
}
