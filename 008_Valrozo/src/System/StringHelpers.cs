namespace System
{
    using System.Diagnostics.Contracts;

    /// <summary>
    ///   Provides convenient methods on strings.
    /// </summary>
    public static class StringHelpers
    {
        #region Public Methods and Operators

        /// <summary>
        ///   Determines whether the string is not null or empty.
        /// </summary>
        /// <param name="value">
        ///   The string.
        /// </param>
        /// <returns>
        ///   <see langword="true" /> if the value is not null or empty; otherwise, <see langword="false" /> .
        /// </returns>
        [Pure]
        public static bool IsNotNullOrEmpty(this string value)
        {
            // Marked [Pure] so it can appear inside Contract.Requires, where only side-effect-free
            // calls are allowed. Null and "" both count as empty.
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>
        ///   Determines whether the string is null or empty.
        /// </summary>
        /// <param name="value">
        ///   The string.
        /// </param>
        /// <returns>
        ///   <see langword="true" /> if the value is null or empty; otherwise, <see langword="false" /> .
        /// </returns>
        [Pure]
        public static bool IsNullOrEmpty(this string value)
        {
            // An extension form of string.IsNullOrEmpty. It works when the receiver is null,
            // because extension methods run without dereferencing it.
            return string.IsNullOrEmpty(value);
        }

        #endregion
    }
}
