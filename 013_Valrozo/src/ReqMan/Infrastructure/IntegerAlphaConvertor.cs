namespace Valrozo.ReqMan.Infrastructure {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Provides helper methods to convert integers to alphanumeric strings.
    /// </summary>
    /// <remarks>
    /// The alphanumbers are calculated using a base of 26.
    /// </remarks>
    public static class IntegerAlphaConvertor {
        #region Constants and Fields

        /// <summary>
        /// The number of available alphanumbers for each position.
        /// </summary>
        private const int BaseValue = 26;
        #endregion

        #region Public Methods
        /// <summary>
        /// Convert an integer to lowercase alpha character equivalent.
        /// For example, using this method a 1 will output 'a', and 52 would output 'az'.
        /// The method returns appropriate results from 1 - Int.MaxValue.
        /// </summary>
        /// <param name="value"> An integer greater than 0 to be converted. </param>
        /// <returns> The lowercase alpha character equivalent as an string. </returns>
        public static string IntegerToLowerAlpha(int value) {
            return IntegerToUpperAlpha(value).ToLower();
        }

        /// <summary>
        /// Convert an integer to uppercase alpha character equivalent.
        /// For example, using this method a 1 will output 'A', and 52 would output 'AZ'.
        /// The method returns appropriate results from 1 - Int.MaxValue.
        /// </summary>
        /// <param name="value"> An integer greater than 0 to be converted. </param>
        /// <returns> The uppercase alpha character equivalent as an string. </returns>
        public static string IntegerToUpperAlpha(int value) {
            if (value < 1) {
                // Requested value is not supported.
                throw new ArgumentOutOfRangeException("remainder", "value must be a positive value");
            }

            // Number of base-26 digits minus one; for 52, log26(52) is about 1.21, giving position
            // 1.
            int position = (int)Math.Floor((Math.Log10(value) / Math.Log10(BaseValue)));
            var characterList = new List<int>(position);
            // Plain base-26 digits first; 52 becomes [2, 0].
            for (int curPosition = position; curPosition >= 0; curPosition--) {
                int exponent = (int)Math.Pow(BaseValue, curPosition);
                int curValue = value / exponent;

                value -= (curValue * exponent);

                characterList.Add(curValue);
            }

            // Normalize the list since there is no 'zero' representation
            // in alphanumeric strings, and shift the preceding values by 26
            for (int index = characterList.Count - 1; index >= 0; index--) {
                // A zero digit borrows one from its left neighbour and becomes 26, so [2, 0]
                // becomes [1, 26], which is "AZ".
                if (characterList[index] <= 0 && index > 0) {
                    characterList[index - 1] = characterList[index - 1] - 1;
                    characterList[index] = characterList[index] + BaseValue;
                }
            }

            // drop a leading zero left over by the normalization
            characterList.Remove(0);

            string result = string.Empty;
            foreach (int character in characterList) {
                // Adding 64 maps 1..26 to 'A'..'Z'.
                result += (char)(character + 64);
            }

            return result;
        }
        #endregion
    }
}
