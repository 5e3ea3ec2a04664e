// Stand-in for Code Stage Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): each obscured type
// holds its plain value (no encryption); SetNewCryptoKey only keeps the key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        static int cryptoKey;
        /// <summary>
        /// The plain value is the only copy kept, with no hidden fake value beside it, so nothing
        /// here ever reports a change made to memory, unlike Anti-Cheat Toolkit, whose obscured
        /// types keep a fake value and report it to ObscuredCheatingDetector.
        /// </summary>
        int value;

        public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; }
        public static implicit operator ObscuredInt(int value) => new ObscuredInt { value = value };
        public static implicit operator int(ObscuredInt value) => value.value;
        public static ObscuredInt operator ++(ObscuredInt a) => a.value + 1;
        public static ObscuredInt operator --(ObscuredInt a) => a.value - 1;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredFloat
    {
        static int cryptoKey;
        float value;

        public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; }
        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat { value = value };
        public static implicit operator float(ObscuredFloat value) => value.value;
        public static ObscuredFloat operator ++(ObscuredFloat a) => a.value + 1f;
        public static ObscuredFloat operator --(ObscuredFloat a) => a.value - 1f;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredBool
    {
        static byte cryptoKey;
        bool value;

        public static void SetNewCryptoKey(byte newKey) { cryptoKey = newKey; }
        public static implicit operator ObscuredBool(bool value) => new ObscuredBool { value = value };
        public static implicit operator bool(ObscuredBool value) => value.value;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredUInt
    {
        static uint cryptoKey;
        uint value;

        public static void SetNewCryptoKey(uint newKey) { cryptoKey = newKey; }
        public static implicit operator ObscuredUInt(uint value) => new ObscuredUInt { value = value };
        public static implicit operator uint(ObscuredUInt value) => value.value;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredULong
    {
        static ulong cryptoKey;
        ulong value;

        public static void SetNewCryptoKey(ulong newKey) { cryptoKey = newKey; }
        public static implicit operator ObscuredULong(ulong value) => new ObscuredULong { value = value };
        public static implicit operator ulong(ObscuredULong value) => value.value;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredUShort
    {
        static ushort cryptoKey;
        ushort value;

        public static void SetNewCryptoKey(ushort newKey) { cryptoKey = newKey; }
        public static implicit operator ObscuredUShort(ushort value) => new ObscuredUShort { value = value };
        public static implicit operator ushort(ObscuredUShort value) => value.value;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public sealed class ObscuredString
    {
        readonly string value;

        ObscuredString(string value) { this.value = value; }

        public static implicit operator ObscuredString(string value) => value == null ? null : new ObscuredString(value);
        public static implicit operator string(ObscuredString value) => value?.value;
        public override string ToString() => value;
    }
}
