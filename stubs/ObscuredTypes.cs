// A small replacement for the Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes: values are held
// XOR-ed with a random key, so that they do not stand in memory or in PlayerPrefs as they are.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        internal static readonly System.Random random = new System.Random();
        private int cryptoKey, hiddenValue;

        private ObscuredInt(int value)
        {
            cryptoKey = random.Next();
            hiddenValue = value ^ cryptoKey;
        }

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt value) => value.hiddenValue ^ value.cryptoKey;

        public override string ToString() => ((int)this).ToString();
    }

    public struct ObscuredFloat
    {
        private ObscuredInt hiddenBits;

        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat { hiddenBits = BitConverter.SingleToInt32Bits(value) };
        public static implicit operator float(ObscuredFloat value) => BitConverter.Int32BitsToSingle(value.hiddenBits);

        public override string ToString() => ((float)this).ToString();
    }

    // Keeps values through PlayerPrefs, XOR-ed with this run's key; a key never set reads 0.
    public static class ObscuredPrefs
    {
        private static readonly int cryptoKey = ObscuredInt.random.Next();

        public static int GetInt(string key) => PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) ^ cryptoKey : 0;
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value ^ cryptoKey);
        public static float GetFloat(string key) => BitConverter.Int32BitsToSingle(GetInt(key));
        public static void SetFloat(string key, float value) => SetInt(key, BitConverter.SingleToInt32Bits(value));
    }
}
