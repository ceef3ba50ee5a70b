/*
 * Runs the coil library over every .txt input file in a folder and prints its results, then prints
 * the results of several library look-ups. Each file becomes a CoilInputNEW through ReadInput,
 * goes with a new CoilOutputNEW into Compute, and Print formats that output. A single CoilNEW
 * instance serves every file and every look-up.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Selleno.LordeRio;

namespace CoilHost
{
    /// <summary>
    /// Does what a COM host of the coil library does: creates CoilNEW, fills a CoilInputNEW for
    /// each coil type from an input file (one "Name=value" per line), calls Compute and prints
    /// the main results; then calls the library's look-ups.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Passed to each look-up below that takes a password argument.
        /// </summary>
        private const string ApiPassword = "YOUR_API_PASSWORD";

        public static int Main(string[] args)
        {
            // The folder comes from the first argument, or is the program's base directory when no
            // argument is given.
            string folder = args.Length > 0 ? args[0] : AppDomain.CurrentDomain.BaseDirectory;
            CoilNEW coil = new CoilNEW();
            Console.WriteLine("Coil library " + coil.GetVersionString() + ", licence expires " + coil.GetExpireDate().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));

            // Each file gets its own output object, so results of one file never show up under the
            // next one.
            foreach (string file in Directory.GetFiles(folder, "*.txt"))
            {
                CoilInputNEW input = ReadInput(file);
                CoilOutputNEW output = new CoilOutputNEW();
                coil.Compute(input, output);
                Console.WriteLine();
                Console.WriteLine("== " + Path.GetFileNameWithoutExtension(file) + " (coil type " + input.CoilType + ")");
                Print(output);
            }

            Console.WriteLine();
            Console.WriteLine("GetXT(1): " + coil.GetXT(1, ApiPassword) + " m");
            Console.WriteLine("GetNumberOfTubes(1, 1000 mm): " + coil.GetNumberOfTubes(1, 1000, ApiPassword));
            Console.WriteLine("GetGeometryName(1): " + coil.GetGeometryName(1, ApiPassword));
            Console.WriteLine("GetFluidCp(water, 20 °C): " + coil.GetFluidCp(0, 20, 0) + " J/(kg K)");
            Console.WriteLine("GetFluidRho(ethylene glycol 30 %, 0 °C): " + coil.GetFluidRho(1, 0, 30) + " kg/m³");
            Console.WriteLine("FreezingPoint(ethylene glycol 30 %): " + CoilNEW.FreezingPoint(1, 30) + " °C");
            Console.WriteLine("GetVersion: " + coil.GetVersion());
            Console.WriteLine("GetExpireDate: " + coil.GetExpireDate().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            // heater.txt must be in the folder, or File.ReadAllLines throws and Main ends with an
            // exception; it is also computed again here even when the loop above has already
            // printed it.
            CoilInputNEW trInput = ReadInput(Path.Combine(folder, "heater.txt"));
            CoilOutputNEW trOutput = new CoilOutputNEW();
            coil.Compute(trInput, trOutput);
            Console.WriteLine("GetTRList(heater): " + string.Join(" ", coil.GetTRList(trInput, trOutput)));
            return 0;
        }

        /// <summary>
        /// Turns "Name=value" lines into property values by reflection. The name must match a
        /// public CoilInputNEW property exactly (GetProperty is case-sensitive), and the value is
        /// converted to that property's type with the invariant culture. So "CoilType=1" sets
        /// CoilType, and a decimal value must use '.' whatever the machine's culture is.
        /// </summary>
        private static CoilInputNEW ReadInput(string file)
        {
            CoilInputNEW input = new CoilInputNEW();
            foreach (string line in File.ReadAllLines(file))
            {
                string text = line.Trim();
                // Blank lines and lines starting with '#' are skipped as comments; everything else
                // must contain '='.
                if (text.Length == 0 || text.StartsWith("#")) continue;
                int equals = text.IndexOf('=');
                PropertyInfo property = typeof(CoilInputNEW).GetProperty(text.Substring(0, equals).Trim());
                // An unknown name stops the whole run with the file name and the bad line, so no
                // input is half-applied without notice.
                if (property == null) throw new InvalidDataException(file + ": unknown input " + text);
                property.SetValue(input, Convert.ChangeType(text.Substring(equals + 1).Trim(), property.PropertyType, CultureInfo.InvariantCulture));
            }
            return input;
        }

        private static void Print(CoilOutputNEW output)
        {
            // A non-zero ErrorNumber means the result values are not printed; only the error
            // number and its text are shown.
            if (output.ErrorNumber != 0)
            {
                Console.WriteLine("Error " + output.ErrorNumber + ": " + output.ErrorDescription);
                return;
            }
            Line("Capacity", output.Capacity, "W");
            Line("Capacity sensible / latent", output.CapacitySensible, output.CapacityLatent, "W");
            Line("Air outlet temperature", output.AirTemperatureOutlet, "°C");
            Line("Air outlet humidity", output.AirHumidityOutlet, "%");
            Line("Air pressure drop", output.AirPressureDrop, "Pa");
            Line("Air volume / mass flow", output.AirVolumetricFlowInlet, output.AirMassFlowInlet, "m³/h / kg/h");
            Line("Air inlet / outlet enthalpy", output.AirEnthalpyInlet, output.AirEnthalpyOutlet, "J/kg");
            Line("Fluid inlet / outlet temperature", output.FldTemperatureInlet, output.FldTemperatureOutlet, "°C");
            Line("Fluid mass flow", output.FldMassFlow, "kg/h");
            Line("Fluid pressure drop", output.FldPressureDrop, "Pa");
            Line("Circuits / passes", output.CircuitCount, output.PassCount, "");
            Line("Surface reserve", output.SurfaceReserve, "%");
            // An empty WarningNumber prints "none"; any other value is printed with its
            // description.
            Console.WriteLine("  Warnings: " + (output.WarningNumber == "" ? "none" : output.WarningNumber + " " + output.WarningDescription));
        }

        private static void Line(string name, double value, string unit)
        {
            // Rounds to two decimals and formats with the invariant culture, so 1234.5678 prints
            // as "1234.57" with a dot on every machine.
            Console.WriteLine("  " + name + ": " + Math.Round(value, 2).ToString(CultureInfo.InvariantCulture) + " " + unit);
        }

        private static void Line(string name, double first, double second, string unit)
        {
            // Prints two values as "a / b" under one unit, each rounded like the single-value
            // form.
            Console.WriteLine("  " + name + ": " + Math.Round(first, 2).ToString(CultureInfo.InvariantCulture) + " / " + Math.Round(second, 2).ToString(CultureInfo.InvariantCulture) + " " + unit);
        }
    }
}
