// Stand-in for the licensing component of the coil library (License.Status). It always refuses:
// no licence is valid, and loading a licence changes nothing.
using System;

namespace License
{
    public static class Status
    {
        public static bool Licensed
        {
            get { return false; }
        }

        /// <summary>
        /// No licence is held, so it has expired before any date.
        /// </summary>
        public static DateTime Expiration_Date
        {
            get { return DateTime.MinValue; }
        }

        public static void LoadLicense(string fileName)
        {
        }

        public static void LoadLicense(byte[] license)
        {
        }
    }
}
