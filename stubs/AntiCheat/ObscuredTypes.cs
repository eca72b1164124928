// Stand-in for Anti-Cheat Toolkit's obscured types: plain serializable wrappers that convert to and from their value (nothing is hidden).
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        /// <summary>
        /// The toolkit keeps this field encrypted with a random key, but here it holds the plain
        /// value, so a serialized copy shows the number itself.
        /// </summary>
        [SerializeField] private int hiddenValue;

        public static implicit operator ObscuredInt(int v) => new ObscuredInt { hiddenValue = v };
        public static implicit operator int(ObscuredInt v) => v.hiddenValue;
        public override string ToString() => hiddenValue.ToString();
    }

    [Serializable]
    public struct ObscuredFloat
    {
        [SerializeField] private float hiddenValue;

        public static implicit operator ObscuredFloat(float v) => new ObscuredFloat { hiddenValue = v };
        public static implicit operator float(ObscuredFloat v) => v.hiddenValue;
        public override string ToString() => hiddenValue.ToString();
    }

    [Serializable]
    public struct ObscuredDouble
    {
        [SerializeField] private double hiddenValue;

        public static implicit operator ObscuredDouble(double v) => new ObscuredDouble { hiddenValue = v };
        public static implicit operator double(ObscuredDouble v) => v.hiddenValue;
        public override string ToString() => hiddenValue.ToString();
    }

    [Serializable]
    public struct ObscuredString
    {
        [SerializeField] private string hiddenValue;

        public static implicit operator ObscuredString(string v) => new ObscuredString { hiddenValue = v };
        public static implicit operator string(ObscuredString v) => v.hiddenValue;
        public override string ToString() => hiddenValue;
    }

    [Serializable]
    public struct ObscuredBool
    {
        [SerializeField] private bool hiddenValue;

        public static implicit operator ObscuredBool(bool v) => new ObscuredBool { hiddenValue = v };
        public static implicit operator bool(ObscuredBool v) => v.hiddenValue;
        public override string ToString() => hiddenValue.ToString();
    }
}
