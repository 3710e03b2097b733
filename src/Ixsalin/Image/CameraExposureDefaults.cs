/*
 * Builds two fixed, ascending lists of exposure times once, when the type is first used, and
 * exposes them read-only. Both come from the same generator. The second differs only by a leading
 * zero entry, for callers that need a zero exposure option.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class CameraExposureDefaults
    {
        private static IArray<TimeSpan> exposureValues;
        public static IArray<TimeSpan> ExposureValues
        {
            get
            {
                return CameraExposureDefaults.exposureValues;
            }
        }

        private static IArray<TimeSpan> exposureValuesWithZero;
        public static IArray<TimeSpan> ExposureValuesWithZero
        {
            get
            {
                return CameraExposureDefaults.exposureValuesWithZero;
            }
        }

        static CameraExposureDefaults()
        {
            CameraExposureDefaults.exposureValues = CreateExposureValues(false);
            CameraExposureDefaults.exposureValuesWithZero = CreateExposureValues(true);
        }

        /// <summary>
        /// The steps get coarser as durations grow: 1, 5, 10, 50, 100 and 500 ms; 1 to 9.5 s in
        /// half seconds; 10 to 19 s in seconds; 20 to 55 s in fives; 60 to 110 s in tens; 120 to
        /// 600 s in thirties; then whole minutes. That gives 115 entries, or 116 with zero.
        /// </summary>
        private static IArray<TimeSpan> CreateExposureValues(bool withZero)
        {
            SimpleArray<TimeSpan> values = new SimpleArray<TimeSpan>();
            if (withZero)
            {
                values.Add(TimeSpan.FromSeconds(0), true);
            }
            values.Add(TimeSpan.FromMilliseconds(1), true);
            values.Add(TimeSpan.FromMilliseconds(5), true);
            values.Add(TimeSpan.FromMilliseconds(10), true);
            values.Add(TimeSpan.FromMilliseconds(50), true);
            values.Add(TimeSpan.FromMilliseconds(100), true);
            values.Add(TimeSpan.FromMilliseconds(500), true);
            for (double i = 1; i < 10; i += 0.5)
            {
                values.Add(TimeSpan.FromSeconds(i), true);
            }
            for (int i = 10; i < 20; i += 1)
            {
                values.Add(TimeSpan.FromSeconds(i), true);
            }
            for (int i = 20; i < 60; i += 5)
            {
                values.Add(TimeSpan.FromSeconds(i), true);
            }
            for (int i = 60; i < 120; i += 10)
            {
                values.Add(TimeSpan.FromSeconds(i), true);
            }
            for (int i = 120; i <= 600; i += 30)
            {
                values.Add(TimeSpan.FromSeconds(i), true);
            }
            // 600 s is 10 minutes, so the minute steps start at 11 and run to 60 without repeating
            // 10 minutes.
            for (int i = 11; i <= 60; i += 1)
            {
                values.Add(TimeSpan.FromMinutes(i), true);
            }
            return values;
        }
    }
}
