// Stand-in for Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes), written from this project's callers.
// They hold their value plainly (nothing to hide from here); [Serializable] so BinaryFormatter can store their holders.
using System;
using System.Globalization;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        /// <summary>
        /// The toolkit's ObscuredInt keeps its value encrypted under a per-instance key and can
        /// report tampering to its cheating detector, whereas this field holds the number itself.
        /// </summary>
        private int value;

        private ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }

        public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.value + 1); }

        public override string ToString() { return value.ToString(CultureInfo.InvariantCulture); }
    }

    [Serializable]
    public struct ObscuredFloat
    {
        private float value;

        private ObscuredFloat(float value) { this.value = value; }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.value; }

        public string ToString(string format) { return value.ToString(format, CultureInfo.InvariantCulture); }
    }

    [Serializable]
    public struct ObscuredBool
    {
        private bool value;

        private ObscuredBool(bool value) { this.value = value; }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.value; }
    }
}
