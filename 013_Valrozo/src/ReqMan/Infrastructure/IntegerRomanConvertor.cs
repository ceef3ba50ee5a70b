namespace Valrozo.ReqMan.Infrastructure {
    using System;
    using System.Collections;
    using System.Text;

    public static class IntegerRomanConvertor {
        public static string IntegerToLowerRoman(int number) {
            return IntegerToUpperRoman(number).ToLower();
        }

        public static string IntegerToUpperRoman(int number) {
            // The standard numerals here have no form above 3999, and no zero.
            if (number < 1 || number > 3999) {
                throw new ArgumentException("Value must be in the range 1 - 3,999.");
            }
            int[] values = new int[13] { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
            string[] numerals = new string[13] { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
            StringBuilder result = new StringBuilder();
            // Greedy subtraction from the largest value, so 1994 becomes M, CM, XC, IV.
            for (int i = 0; i < 13; i++) {
                while ((number - values[i]) >= 0) {
                    number -= values[i];
                    result.Append(numerals[i]);
                }
            }
            return result.ToString();
        }

        private enum RomanDigit {
            I = 1, V = 5, X = 10, L = 50, C = 100, D = 500, M = 1000
        }

        /// <summary>
        /// Converts a Roman numeral string to an interger.
        /// </summary>
        /// <param name="roman">
        /// A string representation of a Roman numeral.
        /// </param>
        /// <returns>
        /// The numeric integer value of the Roman numeral.
        /// </returns>
        public static int RomanToInteger(string roman) {
            #region Validation And Filtering
            // make sure the string is valid
            if (String.IsNullOrEmpty(roman)) {
                throw new ArgumentException("roman is null or empty.", "roman");
            }

            // Input is case-insensitive and surrounding spaces are ignored.
            roman = roman.ToUpper().Trim();

            if (String.IsNullOrEmpty(roman)) {
                throw new ArgumentException("roman is null or empty.", "roman");
            }

            // "N" is accepted as zero.
            if (roman == "N") {
                return 0;
            }
            #endregion

            #region Rule 6
            // numerals 5 (V, L, D) may only occur once, check to make sure
            if (roman.Split(new char[] { 'V' }).Length > 2 ||
                roman.Split(new char[] { 'L' }).Length > 2 ||
                roman.Split(new char[] { 'D' }).Length > 2) {

                throw new ArgumentException("The numerals that represent " +
                    "numbers beginning with a '5' (V, L and D) may only appear " +
                    "once in each Roman numeral");
            }
            #endregion

            #region Rule 4
            // easy rule first, allowed symbols
            int consecutiveCount = 1;
            // 'Z' is never a valid numeral, so the first character always starts a new run.
            char lastChar = 'Z';
            foreach (char c in roman) {
                if (!"IVXLCDM".Contains(c.ToString())) {
                    throw new ArgumentException("Invalid numeral");
                }

                if (c == lastChar) {
                    consecutiveCount++;

                    if (consecutiveCount == 4) {
                        throw new ArgumentException("A single letter may " +
                            "be repeated up to three times consecutively " +
                            "with each occurrence of the value being additive.");
                    }
                }
                else {
                    consecutiveCount = 1;
                    lastChar = c;
                }
            }
            #endregion

            #region Main Loop
            // this should do most of the work, check combinations
            // an ArrayList is used because we aren't sure how
            // long the roman is, and arrays would need resizing constantly.
            int i = 0;
            ArrayList digits = new ArrayList();
            int lastValue = 1000;
            while (i < roman.Length) {
                char c = roman[i];

                // Get the value of the Roman numeral
                int value = (int)Enum.Parse(typeof(RomanDigit), c.ToString());

                // Make sure current value is less than or equal to previous
                if (value > lastValue) {
                    throw new ArgumentException("Rule 3");
                }

                int combinedValue = 0;
                if (i < roman.Length - 1) {
                    char comboChar = roman[i + 1];
                    combinedValue = (int)Enum.Parse(typeof(RomanDigit), comboChar.ToString());
                    if (combinedValue > value) {
                        // check combination
                        if (!"IXC".Contains(c.ToString()) ||
                            combinedValue > value * 10 ||
                            roman.Split(new char[] { c }).Length > 3) {
                            // not a valid combination
                            throw new ArgumentException("Rule 3");
                        }

                        // set the lastValue to one less than this
                        // value so we won't allow certain combinations
                        // like 'IVI' = 4 + 1
                        lastValue = value - 1;

                        // valid combination, subtract left from right
                        value = combinedValue - value;

                        // skip to next
                        i++;
                    }
                }

                digits.Add(value);
                i++;
            }
            #endregion

            #region Rule 5
            // make sure digits don't increase (except for those
            // combinations that were consolidated earlier such as 4
            // which was created from a value of 1 and 5, so they can't
            // be put back into an array to make a combination such as
            //'IVI' which would be seen as two combinations, 4 + 1)
            for (i = 0; i < digits.Count - 1; i++) {
                // Pairs are merged into one value, so "XIV" gives 10, 4, which must not increase.
                if ((int)digits[i] < (int)digits[i + 1]) {
                    throw new ArgumentException("Rule 5");
                }
            }
            #endregion

            // add them up to get the integer value
            int total = 0;
            foreach (int digit in digits) {
                total += digit;
            }

            // send on its way
            return total;
        }
    }
}
