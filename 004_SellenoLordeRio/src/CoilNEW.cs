/*
 * Wraps coil-library helpers behind a COM-visible class: version details come from the assembly
 * holding CoilProperties, licence expiry falls back to the current time, database loading turns
 * CalterexException into a localised plain exception, and freezing points are rounded to whole
 * numbers.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Selleno.LordeRio
{
    [ComVisible(true)]
    [Guid("CF66CF7B-B72D-4A68-B07E-4409A9F69ED6")]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class CoilNEW: Coil_Interface
    {
        public static string StaticGetVersionString()
        {
            return Assembly.GetAssembly(typeof(CoilNEW.CoilProperties)).GetName().Version.ToString();
        }

        public DateTime GetExpireDate()
        {
            try
            {
                return License.Status.Expiration_Date;
            }
            catch
            {
                // Any failure reading the licence status returns the current time, so callers get
                // a date that is already due rather than an exception.
                return DateTime.Now;
            }
        }

        public double ComputeAirPressureDrop(CoilInputNEW input)
        {
            return -1.0;
        }

        public Version GetVersion()
        {
            return Assembly.GetAssembly(typeof(CoilNEW.CoilProperties)).GetName().Version;
        }

        public static void LoadDataBase(string path, string password)
        {
            try
            {
                Database.LoadDatabase(password, path);
            }
            catch (CalterexException e)
            {
                string message = CoilNEW.Language.GetMessage(e.Message, 0);

                if (e.MessageValues != null)
                {
                    for (int i = 0; i < e.MessageValues.Count; i++)
                    {
                        // Placeholders are one-based: MessageValues[0] fills %1 and
                        // MessageValues[1] fills %2.
                        message = message.Replace("%" + (i + 1).ToString(), e.MessageValues[i].ToString());
                    }
                }

                // The localised text replaces the original message, and the CalterexException type
                // is not kept.
                throw new System.Exception(message);
            }
            catch (System.Exception)
            {
                // Other exceptions propagate unchanged and keep their original stack trace.
                throw;
            }
        }

        public static double FreezingPoint(int FluidID, double MixtureRatio)
        {
            // Math.Round rounds to the nearest integer with ties going to even, so -12.5 becomes
            // -12.
            return Math.Round(CoilNEW.FluidMixtures.FreezingPoint(FluidID, MixtureRatio));
        }
    }
}
