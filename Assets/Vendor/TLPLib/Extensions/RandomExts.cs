/*
 * Maps NextDouble's [0, 1) onto a float range: 0.25 between 2 and 6 gives 3, and one-argument
 * calls start at 0.
 */
using System;

namespace Assets.Vendor.TLPLib.Extensions {
    public static class RandomExts {
        public static float nextFloat(this Random random, float upperBound) {
            return nextFloat(random, 0, upperBound);
        }

        public static float nextFloat(this Random random, float lowerBound, float upperBound) {
            return (float) (lowerBound + random.NextDouble() * (upperBound - lowerBound));
        }
    }
}
