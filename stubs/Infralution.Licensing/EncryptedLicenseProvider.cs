// Stand-in for Infralution.Licensing (licence check): it always refuses. No licence key is valid,
// so no licence is ever read, validated or made; installing and uninstalling work on the licence
// file the caller names.
namespace Infralution.Licensing
{
    using System;
    using System.IO;

    public class EncryptedLicense
    {
        public string LicenseKey { get; private set; }

        public string ProductInfo { get; private set; }
    }

    public class EncryptedLicenseProvider
    {
        /// <summary>
        /// The key in the licence file, if there is one, is validated like any other key.
        /// </summary>
        public EncryptedLicense GetLicense(string licenseParameters, string licenseFile)
        {
            return File.Exists(licenseFile) ? ValidateLicenseKey(licenseParameters, File.ReadAllText(licenseFile)) : null;
        }

        /// <summary>
        /// No key is valid: the answer is always null.
        /// </summary>
        public EncryptedLicense ValidateLicenseKey(string licenseParameters, string licenseKey)
        {
            return null;
        }

        public void InstallLicense(string licenseFile, EncryptedLicense license)
        {
            if (license == null)
            {
                throw new ArgumentNullException("license");
            }

            File.WriteAllText(licenseFile, license.LicenseKey);
        }

        public void UninstallLicense(string licenseFile)
        {
            if (File.Exists(licenseFile))
            {
                File.Delete(licenseFile);
            }
        }
    }
}
