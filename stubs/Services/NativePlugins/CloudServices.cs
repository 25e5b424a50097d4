// Stand-in for VoxelBusters NativePlugins cloud key-value storage: keeps the values it is given in memory.
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public class CloudServices
    {
        private readonly Dictionary<string, long> longValues = new Dictionary<string, long>();

        public void SetLong(string _key, long _value) { longValues[_key] = _value; }

        public void Synchronise() { Debug.Log("CloudServices: synchronised " + longValues.Count + " values"); }

        internal void Reset() { longValues.Clear(); }
    }
}
