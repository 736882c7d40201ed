/*
 * Rounds a float to the nearest int through Mathf.RoundToInt.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Assets.Vendor.TLPLib.Extensions {
    public static class FloatExts {
        public static int roundToInt(this float number) => Mathf.RoundToInt(number);
    }
}
