// Stand-in for Code Stage Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): each obscured type
// holds its plain value (no encryption); SetNewCryptoKey only keeps the key.
using System;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IObscuredValue
    {
        static int cryptoKey;
        int value;

        public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; }
        public static implicit operator ObscuredInt(int value) => new ObscuredInt { value = value };
        public static implicit operator int(ObscuredInt value) => value.value;
        public static ObscuredInt operator ++(ObscuredInt a) => a.value + 1;
        public static ObscuredInt operator --(ObscuredInt a) => a.value - 1;
        public bool Equals(ObscuredInt other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredInt o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
        object IObscuredValue.PlainValue => value;
    }

    [Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IObscuredValue
    {
        static int cryptoKey;
        float value;

        public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; }
        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat { value = value };
        public static implicit operator float(ObscuredFloat value) => value.value;
        public static ObscuredFloat operator ++(ObscuredFloat a) => a.value + 1f;
        public static ObscuredFloat operator --(ObscuredFloat a) => a.value - 1f;
        public bool Equals(ObscuredFloat other) => value.Equals(other.value);
        public override bool Equals(object obj) => obj is ObscuredFloat o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
        object IObscuredValue.PlainValue => value;
    }

    [Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredBool : IEquatable<ObscuredBool>, IObscuredValue
    {
        static byte cryptoKey;
        bool value;

        public static void SetNewCryptoKey(byte newKey) { cryptoKey = newKey; }
        public static implicit operator ObscuredBool(bool value) => new ObscuredBool { value = value };
        public static implicit operator bool(ObscuredBool value) => value.value;
        public bool Equals(ObscuredBool other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredBool o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
        object IObscuredValue.PlainValue => value;
    }

    [Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredUInt : IEquatable<ObscuredUInt>, IObscuredValue
    {
        static uint cryptoKey;
        uint value;

        public static void SetNewCryptoKey(uint newKey) { cryptoKey = newKey; }
        public static implicit operator ObscuredUInt(uint value) => new ObscuredUInt { value = value };
        public static implicit operator uint(ObscuredUInt value) => value.value;
        public bool Equals(ObscuredUInt other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredUInt o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
        object IObscuredValue.PlainValue => value;
    }

    [Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredULong : IEquatable<ObscuredULong>, IObscuredValue
    {
        static ulong cryptoKey;
        ulong value;

        public static void SetNewCryptoKey(ulong newKey) { cryptoKey = newKey; }
        public static implicit operator ObscuredULong(ulong value) => new ObscuredULong { value = value };
        public static implicit operator ulong(ObscuredULong value) => value.value;
        public bool Equals(ObscuredULong other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredULong o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
        object IObscuredValue.PlainValue => value;
    }

    [Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredUShort : IEquatable<ObscuredUShort>, IObscuredValue
    {
        static ushort cryptoKey;
        ushort value;

        public static void SetNewCryptoKey(ushort newKey) { cryptoKey = newKey; }
        public static implicit operator ObscuredUShort(ushort value) => new ObscuredUShort { value = value };
        public static implicit operator ushort(ObscuredUShort value) => value.value;
        public bool Equals(ObscuredUShort other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredUShort o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
        object IObscuredValue.PlainValue => value;
    }

    [Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
    public sealed class ObscuredString : IEquatable<ObscuredString>, IObscuredValue
    {
        readonly string value;

        ObscuredString(string value) { this.value = value; }

        public static implicit operator ObscuredString(string value) => value == null ? null : new ObscuredString(value);
        public static implicit operator string(ObscuredString value) => value?.value;
        public bool Equals(ObscuredString other) => other != null && value == other.value;
        public override bool Equals(object obj) => Equals(obj as ObscuredString);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value;
        object IObscuredValue.PlainValue => value;
    }
}
