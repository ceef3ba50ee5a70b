// Stand-in for Infralution.Licensing (evaluation monitors): counts the real days since the first
// use, which is recorded (with the last use) in the current user's registry under Software\ and
// the key the caller names. A record that cannot be read, or a clock set back before the last use,
// makes the evaluation invalid.
namespace Infralution.Licensing
{
    using System;
    using System.Globalization;
    using Microsoft.Win32;

    public abstract class EvaluationMonitor
    {
        public DateTime FirstUseDate { get; protected set; }

        public bool Invalid { get; protected set; }

        /// <summary>
        /// The day of first use counts as day 1.
        /// </summary>
        public int DaysInUse
        {
            get { return (DateTime.Today - FirstUseDate.Date).Days + 1; }
        }
    }

    public class RegistryEvaluationMonitor : EvaluationMonitor
    {
        private const string FirstUseName = "FirstUse";
        private const string LastUseName = "LastUse";

        public RegistryEvaluationMonitor(string productId)
        {
            if (string.IsNullOrEmpty(productId))
            {
                throw new ArgumentException("productId is null or empty.", "productId");
            }

            DateTime now = DateTime.Now;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\" + productId))
            {
                DateTime firstUse;
                DateTime lastUse;
                object firstUseValue = key.GetValue(FirstUseName);
                if (firstUseValue == null)
                {
                    firstUse = lastUse = now;
                    key.SetValue(FirstUseName, firstUse.ToString("o", CultureInfo.InvariantCulture));
                }
                else if (!TryParse(firstUseValue, out firstUse) || !TryParse(key.GetValue(LastUseName), out lastUse))
                {
                    Invalid = true;
                    FirstUseDate = DateTime.MinValue;
                    return;
                }

                Invalid = now < lastUse || lastUse < firstUse;
                FirstUseDate = firstUse;
                if (now >= lastUse)
                {
                    key.SetValue(LastUseName, now.ToString("o", CultureInfo.InvariantCulture));
                }
            }
        }

        private static bool TryParse(object value, out DateTime date)
        {
            return DateTime.TryParseExact(value as string, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date);
        }
    }
}
