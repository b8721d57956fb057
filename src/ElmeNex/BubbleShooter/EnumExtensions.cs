using System;

namespace ElmeNex.BubbleShooter
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The next value in declaration order; the last one wraps to the first.
        /// </summary>
        public static T NextEnumValue<T>(this T value) where T : struct, Enum
        {
            T[] values = (T[])Enum.GetValues(typeof(T));
            int next = Array.IndexOf(values, value) + 1;
            return next == values.Length ? values[0] : values[next];
        }
    }
}
