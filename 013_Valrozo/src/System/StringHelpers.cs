namespace System
{
    using System.Diagnostics.Contracts;

    public static class StringHelpers
    {
        /// <summary>
        /// Extension form, which is also callable on a null reference.
        /// </summary>
        [Pure]
        public static bool IsNotNullOrEmpty(this string value)
        {
            return !String.IsNullOrEmpty(value);
        }

        [Pure]
        public static bool IsNullOrEmpty(this string value)
        {
            return String.IsNullOrEmpty(value);
        }
    }
}
