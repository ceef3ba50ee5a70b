// Stand-in for Infralution.Licensing (LicenseUtilities): a short checksum of a text, in letters and
// digits that cannot be mistaken for one another.
namespace Infralution.Licensing
{
    using System.Globalization;
    using System.Security.Cryptography;
    using System.Text;

    public static class LicenseUtilities
    {
        private const string Alphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        /// <summary>
        /// The first <paramref name="length"/> characters (at most 20) drawn from the SHA-1 hash of
        /// the text; with <paramref name="ignoreCase"/> the text is upper-cased first.
        /// </summary>
        public static string Checksum(string text, int length, bool ignoreCase)
        {
            string input = ignoreCase ? (text ?? string.Empty).ToUpper(CultureInfo.InvariantCulture) : text ?? string.Empty;
            byte[] hash;
            using (SHA1 sha1 = SHA1.Create())
            {
                hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(input));
            }

            var checksum = new StringBuilder();
            for (int index = 0; index < length && index < hash.Length; index++)
            {
                checksum.Append(Alphabet[hash[index] % Alphabet.Length]);
            }

            return checksum.ToString();
        }
    }
}
