/*
 * Models an evaporative cool pad and loads the fluid mixture property data kept as static state
 * shared by every CoilNEW instance. The cool pad methods turn the inlet air volume flow into a
 * face-velocity term, then evaluate cubic curves for wetting efficiency and pressure drop; the
 * efficiency sets the outlet state. FluidMixtures.LoadAllMixtures reads an embedded XML data set
 * once, builds a FluidInformation entry per fluid ID, and for table-driven fluids loads a sorted
 * property grid that must match the declared start/step ranges exactly. FreezingPoint returns a
 * freezing temperature per fluid ID from fixed curves or breakpoint tables, and the
 * CalculateMixtureFromFormula overloads compute properties for the one formula-driven fluid.
 */
using System;
using System.Runtime.CompilerServices;
using System.Data;
using System.Reflection;
using System.IO;
using Selleno.LordeRio;

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        #region [COOLPAD]
        #region private void CoolPadOutletCondCalc(CoolPad CoolPad, Air CoolPadAir, CoilProperties coil)

        /// <summary>
        /// Moves the air from its inlet state toward the inlet wet-bulb state by the pad
        /// efficiency, applied to both dry-bulb temperature and humidity ratio. The curve result is
        /// treated as a percent, hence the division by 100. Example: inlet T 35, Twb 22 and
        /// efficiency 80 give outlet T = 35 + 0.8 * (22 - 35) = 24.6. Only the outlet T, w and phi
        /// of CoolPadAir are written. coil.faceAreaTotal must be non-zero.
        /// </summary>
        private void CoolPadOutletCondCalc(CoolPad CoolPad, Air CoolPadAir, CoilProperties coil)
        {
            // The inlet volume flow is scaled by 0.36 and divided by the total face area. Example:
            // vf 2 over a face area of 0.72 gives v_vf = 1.0. CoolPadPressureDrop repeats this
            // expression, so both curves are evaluated at the same velocity term and any change
            // must be made in both places.
            double v_vf = CoolPadAir.i.vf * 0.6 * 0.6 / coil.faceAreaTotal;
            // Cubic in v_vf with coefficients A to D taken from the pad: A + B*v + C*v^2 + D*v^3.
            double wet_effie = CoolPad.CoolPadEffA + CoolPad.CoolPadEffB * v_vf + CoolPad.CoolPadEffC * Math.Pow(v_vf, 2.0) + CoolPad.CoolPadEffD * Math.Pow(v_vf, 3.0);

            CoolPadAir.o.T = CoolPadAir.i.T + (wet_effie / 100) * (CoolPadAir.i.Twb - CoolPadAir.i.T);
            // Humidity ratio of air saturated at the inlet wet-bulb temperature. The temperature
            // is passed in Kelvin and phi as 100, and it serves as the target that the outlet
            // humidity ratio approaches.
            double wOutletTwbT = CoilNEW.AirCalculations.w(CoolPadAir.i.Twb + 273.15, 100, CoolPadAir.Patmosphere);
            CoolPadAir.o.w = CoolPadAir.i.w + (wet_effie / 100) * (wOutletTwbT - CoolPadAir.i.w);
            // Relative humidity is derived from the outlet temperature and humidity ratio, so both
            // must already be assigned above.
            CoolPadAir.o.phi = CoilNEW.AirCalculations.phi1(CoolPadAir.o.T + 273.15, CoolPadAir.o.w, CoolPadAir.Patmosphere);
        }
        #endregion
        /// <summary>
        /// Returns the pad pressure drop from a cubic in the same velocity term as
        /// CoolPadOutletCondCalc, using the pad's dP coefficients A to D. The result is in whatever
        /// units those coefficients are fitted to.
        /// </summary>
        private double CoolPadPressureDrop(CoolPad CoolPad, Air CoolPadAir, CoilProperties coil)
        {
            double v_vf = CoolPadAir.i.vf * 0.6 * 0.6 / coil.faceAreaTotal;
            return CoolPad.CoolPaddPA + CoolPad.CoolPaddPB * v_vf + CoolPad.CoolPaddPC * Math.Pow(v_vf, 2.0) + CoolPad.CoolPaddPD * Math.Pow(v_vf, 3.0);
        }
        #endregion

        #region [REFPROP]
        
        /// <summary>
        /// These caches are static, so every CoilNEW instance and every thread shares one instance,
        /// created when the type is initialized.
        /// </summary>
        private static Refrigerant RefPropCacheCondenser = new Refrigerant();
        
        private static RefpropInterpolation refpropObject = new RefpropInterpolation();
        #endregion

        #region [MIXTURE CACHING]
        /// <summary>
        /// Starts at -1. Fluid IDs index the fluidInfo array, so a valid ID is never negative and
        /// -1 cannot equal one.
        /// </summary>
        private static int PreviousFluidID = -1;
        #endregion

        private static Refrigerant RefPropCacheEvaporator = new Refrigerant();
        private static int NrOfIntervals = 15;

        private static double pi = Math.PI;
        /// <summary>
        /// These last-used values are static like the caches above, so they are shared across all
        /// instances. They start at -1 or false until some code assigns them.
        /// </summary>
        private static double PreviousMixtureRatio = -1.0;
        private static double PreviousFreezingTemperature = -1.0;
        private static double PreviousFactorPerc = -1.0;
        private static bool PreviousSameWithDatabasePercentage = false;

        /// <summary>
        /// Static DataSet shared by all instances. It is separate from the local DataSet that
        /// LoadAllMixtures fills and discards.
        /// </summary>
        private static System.Data.DataSet dataSet = new System.Data.DataSet();
        private static object LicenseLockObject = new object();

        private static partial class FluidMixtures
        {
            static bool _IsOil = false;
            /// <summary>
            /// Builds fluidInfo once per process. It reads the embedded XML, makes a first pass
            /// over tbl_FluidSettings to size an array by the highest FluidID, then makes a second
            /// pass to fill one FluidInformation per row. For each fluid not marked
            /// UsesFormulaInCode, it also loads and checks that fluid's property grid.
            /// </summary>
            public static void LoadAllMixtures()
            {
                // Serializes concurrent callers. Together with the null check inside the lock,
                // this means only the first caller does the load and later callers return at once.
                lock ("LoadAllMixturesLock")
                {
                    // fluidInfo is assigned only at the end, after every fluid has loaded. If a
                    // load throws, fluidInfo stays null and the next call tries again from
                    // scratch.
                    if (fluidInfo != null) return;
                    DataSet ds = new DataSet();
                    try
                    {
                        // The resource is looked up in the assembly that defines this class, not
                        // the calling assembly.
                        Type t = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                        var assembly = System.Reflection.Assembly.GetAssembly(t);
                        // GetManifestResourceStream returns null when no resource has that name.
                        // The StreamReader constructor then throws, and that lands in the catch
                        // below.
                        using (Stream ms = assembly.GetManifestResourceStream(EmbeddedDatabaseLocation))
                        {
                            using (System.IO.StreamReader sr = new StreamReader(ms))
                            {
                                // The whole resource is read into a string first, and ReadXml
                                // parses it from there.
                                using (System.IO.StringReader reader = new StringReader(sr.ReadToEnd()))
                                {
                                    ds.ReadXml(reader);
                                    reader.Close();
                                }
                                sr.Close();
                            }
                            ms.Close();
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure while reading or parsing is replaced by this exception with
                        // a fixed message, and the inner exception is not attached.
                        throw new Exception("The fluid mixture database could not be loaded");
                    }

                    //determine the maximum id of all the glycols in the database
                    int MaxFluidID = -1;
                    // First pass: find the largest FluidID so the array can be indexed directly by
                    // ID. If there are no settings rows, MaxFluidID stays -1 and the array has
                    // length zero.
                    for (int t = 0; t < ds.Tables.Count; t++)
                    {
                        if (ds.Tables[t].TableName == "tbl_FluidSettings")
                        {
                            for (int r = 0; r < ds.Tables[t].Rows.Count; r++)
                            {
                                int FluidID = Convert.ToInt32(ds.Tables[t].Rows[r]["FluidID"]);
                                if (FluidID > MaxFluidID) MaxFluidID = FluidID;
                            }
                        }
                    }
                    // Slots for IDs with no settings row stay null, so lookups by ID must check
                    // for null.
                    FluidInformation[] fi = new FluidInformation[MaxFluidID + 1];

                    for (int t = 0; t < ds.Tables.Count; t++)
                    {
                        if (ds.Tables[t].TableName == "tbl_FluidSettings")
                        {
                            for (int r = 0; r < ds.Tables[t].Rows.Count; r++)
                            {
                                // The second pass reads the ID from the first column, while the
                                // first pass read the FluidID column by name. The first column
                                // must therefore hold FluidID, or the index could exceed the array
                                // size.
                                int FluidID = Convert.ToInt32(ds.Tables[t].Rows[r][0]);
                                fi[FluidID] = new FluidInformation();
                                fi[FluidID].UsesFormulaInCode = Convert.ToBoolean(ds.Tables[t].Rows[r]["UsesFormulaInCode"]);
                                fi[FluidID].IsOil = Convert.ToBoolean(ds.Tables[t].Rows[r]["IsOil"]);
                                fi[FluidID].TableName = Convert.ToString(ds.Tables[t].Rows[r]["TableName"]);

                                // Ranges are rounded to 6 decimals so the grid check in
                                // LoadMixtureDataPoints can compare them with a 0.000001
                                // tolerance.
                                fi[FluidID].PercentageMax = Math.Round(Convert.ToDouble(ds.Tables[t].Rows[r]["PercEnd"]), 6);
                                fi[FluidID].PercentageMin = Math.Round(Convert.ToDouble(ds.Tables[t].Rows[r]["PercStart"]), 6);
                                fi[FluidID].TemperatureMax = Math.Round(Convert.ToDouble(ds.Tables[t].Rows[r]["TEnd"]), 6);
                                fi[FluidID].TemperatureMin = Math.Round(Convert.ToDouble(ds.Tables[t].Rows[r]["TStart"]), 6);
                                if (!fi[FluidID].UsesFormulaInCode)
                                {
                                    fi[FluidID].TemperatureStep = Math.Round(Convert.ToDouble(ds.Tables[t].Rows[r]["TStep"]), 2);
                                    // Counts grid temperatures including both ends. Example:
                                    // TStart -20, TEnd 100 and TStep 5 give 120 / 5 + 1 = 25
                                    // temperatures per percentage.
                                    fi[FluidID].TemperatureNumberOfSteps = Convert.ToInt32(Math.Round(((fi[FluidID].TemperatureMax - fi[FluidID].TemperatureMin) / fi[FluidID].TemperatureStep) / 1.0 + 1.0));

                                    // Math.Round without a digit count rounds the percentage step
                                    // to a whole number.
                                    fi[FluidID].PercentageStep = Math.Round(Convert.ToDouble(ds.Tables[t].Rows[r]["PercStep"]));
                                    // A zero step would make the division infinite, and
                                    // Convert.ToInt32 would then throw. In that case the count is
                                    // set to 0, and the grid check expects every row at
                                    // PercentageMin.
                                    if (fi[FluidID].PercentageStep != 0)
                                    {
                                        // Example: PercStart 10, PercEnd 60 and PercStep 10 give 6
                                        // percentages.
                                        fi[FluidID].PercentageNumberOfSteps = Convert.ToInt32(Math.Round(((fi[FluidID].PercentageMax - fi[FluidID].PercentageMin) / fi[FluidID].PercentageStep) / 1.0 + 1.0));
                                    }
                                    else
                                    {
                                        fi[FluidID].PercentageNumberOfSteps = 0;
                                    }
                                    // Only table-driven fluids get DataPoint filled. For formula
                                    // fluids, the step fields and DataPoint keep their defaults.
                                    fi[FluidID].DataPoint = LoadMixtureDataPoints(fi[FluidID], ds);
                                }
                            }
                        }
                    }
                    // Published only after the whole array is built, so a caller never sees a
                    // half-filled array.
                    fluidInfo = fi;
                }
            }
            /// <summary>
            /// Copies the rows of the table named by fluidInformation.TableName into a MixtureData
            /// array ordered by Percentage, then T, and checks that the rows form a complete grid.
            /// Returns null if no table has that name. If several tables match, the last one found
            /// replaces the earlier result.
            /// </summary>
            private static MixtureData[] LoadMixtureDataPoints(FluidInformation fluidInformation, DataSet ds)
            {
                MixtureData[] dps = null;
                for (int t = 0; t < ds.Tables.Count; t++)
                {
                    if (ds.Tables[t].TableName == fluidInformation.TableName)
                    {
                        // An empty filter selects all rows, sorted ascending by percentage first
                        // and then temperature. The array is therefore percentage-major, and the
                        // temperature varies fastest.
                        DataRow[] dr = ds.Tables[t].Select("", "Percentage ASC, T ASC");
                        // Sized by the table's row count. With no filter, this equals the number
                        // of selected rows.
                        dps = new MixtureData[ds.Tables[t].Rows.Count];
                        bool UseIsValid = false;
                        for (int r = 0; r < dr.Length; r++)
                        {
                            dps[r] = new MixtureData();
                            dps[r].Percentage = Math.Round(Convert.ToDouble(dr[r]["Percentage"]), 6);
                            dps[r].T = Math.Round(Convert.ToDouble(dr[r]["T"]), 6);
                            dps[r].Cp = Convert.ToDouble(dr[r]["Cp"]);
                            dps[r].rho = Convert.ToDouble(dr[r]["rho"]);
                            dps[r].IsValid = Convert.ToBoolean(dr[r]["IsValid"]);
                            // The Vs column is stored in mu.
                            dps[r].mu = Convert.ToDouble(dr[r]["Vs"]);
                            dps[r].K = Convert.ToDouble(dr[r]["K"]);

                            // Works out which grid point row r must be: the temperature index is r
                            // modulo the temperature count, and the percentage index is r divided
                            // by it, using integer division. Example with 25 temperatures: r = 27
                            // must be TStart + 2*TStep at PercStart + 1*PercStep.
                            double CalculatedT = fluidInformation.TemperatureMin + fluidInformation.TemperatureStep * (r % fluidInformation.TemperatureNumberOfSteps);
                            double CalculatedPercentage = fluidInformation.PercentageMin + fluidInformation.PercentageStep * (r / fluidInformation.TemperatureNumberOfSteps);
                            bool TSame = Math.Abs((dps[r].T - CalculatedT)) < 0.000001;
                            bool PercentageSame = Math.Abs((dps[r].Percentage - CalculatedPercentage)) < 0.000001;

                            // A missing, extra or misplaced row shifts every later index, so one
                            // mismatch rejects the whole table. After this check, a point's
                            // position in the array follows directly from its percentage and
                            // temperature indexes.
                            if (!TSame || !PercentageSame)
                            {
                                throw new Exception("The datapoint with T=" + dps[r].T.ToString() + "C and Mixture Ratio=" + dps[r].Percentage.ToString() + "% is not set correctly in the database");
                            }
                        }
                    }
                }
                return dps;
            }
            /// <summary>
            /// Returns a freezing temperature for a fluid ID and mixture ratio. It uses a
            /// polynomial fit, linear interpolation between fixed breakpoints, or a constant for
            /// IDs whose result does not depend on the ratio. Unknown IDs, and ratios outside a
            /// table's breakpoints, both return -1000, so callers cannot tell those two cases apart
            /// by the value.
            /// </summary>
            public static double FreezingPoint(int FluidID, double MixtureRatio)
            {
                if (FluidID == 0) return 0;
                else if (FluidID == 1)
                {
                    // Three ranges: a cubic up to 58, a quadratic from 78, and a flat -50 in
                    // between. Example: ratio 30 gives -2.7 - 2.79 - 10.29 = -15.78. The ends meet
                    // the flat part closely: ratio 58 gives about -49.83 and ratio 78 about
                    // -48.14.
                    if (MixtureRatio <= 58)
                    {
                       return (((((-0.0001 * Math.Pow(MixtureRatio, (3.0)))) - 0.0031 * Math.Pow(MixtureRatio, (2.0))) - (0.343 * MixtureRatio)));
                    }
                    else if (MixtureRatio >= 78)
                    {
                        return (((0.0056 * Math.Pow(MixtureRatio, (2.0))) + (0.682 * MixtureRatio)) - 135.41);
                    }
                    else
                    {
                        return (-50);
                    }
                }
                else if (FluidID == 2)
                {
                    // Only ratios above 0 and up to 60 use the fits. Every other ratio, including
                    // 0 and negative values, falls to the constant -51.1. Example: ratio 20 gives
                    // -1.6 + 1.12 - 7.072 = -7.552.
                    if ((MixtureRatio > 0) && (MixtureRatio <= 40))
                    {
                        return ((((-0.0002 * Math.Pow(MixtureRatio, (3.0))) + (0.0028 * Math.Pow(MixtureRatio, (2.0)))) - (0.3536 * MixtureRatio)));
                    }
                    else if ((MixtureRatio > 40) && (MixtureRatio <= 60))
                    {
                        return (((-0.0266 * (Math.Pow(MixtureRatio, (2.0)))) + (1.1975 * MixtureRatio)) - 26.957);
                    }
                    else
                    {
                        return (-51.1);
                    }
                }
                else if (FluidID == 4)
                {
                    double Point0 = -10;
                    double Point1 = -15;
                    double Point2 = -20;
                    double Point3 = -25;
                    double Point4 = -30;
                    double Point5 = -35;
                    double Point6 = -40;
                    double Point7 = -45;
                    double Point8 = -50;
                    double Point9 = -60;
                    // Each breakpoint is matched exactly, and each open interval between
                    // neighbouring breakpoints is interpolated. Together they cover 19 to 50 with
                    // no gaps. Example: ratio 21 gives -10 + (2/5) * (-15 - -10) = -12.
                    if ((MixtureRatio == 19)) return Point0;
                    else if ((MixtureRatio > 19) && (MixtureRatio < 24)) return Interpolate(19, 24, Point0, Point1, MixtureRatio);

                    else if ((MixtureRatio == 24)) return Point1;
                    else if ((MixtureRatio > 24) && (MixtureRatio < 29)) return Interpolate(24, 29, Point1, Point2, MixtureRatio);

                    else if ((MixtureRatio == 29)) return Point2;
                    else if ((MixtureRatio > 29) && (MixtureRatio < 34)) return Interpolate(29, 34, Point2, Point3, MixtureRatio);

                    else if ((MixtureRatio == 34)) return Point3;
                    else if ((MixtureRatio > 34) && (MixtureRatio < 37)) return Interpolate(34, 37, Point3, Point4, MixtureRatio);

                    else if ((MixtureRatio == 37)) return Point4;
                    else if ((MixtureRatio > 37) && (MixtureRatio < 40)) return Interpolate(37, 40, Point4, Point5, MixtureRatio);

                    else if ((MixtureRatio == 40)) return Point5;
                    else if ((MixtureRatio > 40) && (MixtureRatio < 43)) return Interpolate(40, 43, Point5, Point6, MixtureRatio);

                    else if ((MixtureRatio == 43)) return Point6;
                    else if ((MixtureRatio > 43) && (MixtureRatio < 45)) return Interpolate(43, 45, Point6, Point7, MixtureRatio);

                    else if ((MixtureRatio == 45)) return Point7;
                    else if ((MixtureRatio > 45) && (MixtureRatio < 47)) return Interpolate(45, 47, Point7, Point8, MixtureRatio);

                    else if ((MixtureRatio == 47)) return Point8;
                    else if ((MixtureRatio > 47) && (MixtureRatio < 50)) return Interpolate(47, 50, Point8, Point9, MixtureRatio);

                    else if ((MixtureRatio == 50)) return Point9;
                    else return -1000;
                }
                else if (FluidID == 59)
                {
                    double Point0 = 0;
                    double Point1 = -5;
                    double Point2 = -11;
                    double Point3 = -17;
                    double Point4 = -25;
                    double Point5 = -37;
                    double Point6 = -53;
                    double Point10 = -55;

                    // Same scheme over 0 to 90 in steps of 10. From 70 upward both ends of each
                    // interval are Point10, so the result stays flat at -55 up to 90.
                    if ((MixtureRatio == 0)) return Point0;
                    else if ((MixtureRatio > 0) && (MixtureRatio < 10)) return Interpolate(0, 10, Point0, Point1, MixtureRatio);

                    else if ((MixtureRatio == 10)) return Point1;
                    else if ((MixtureRatio > 10) && (MixtureRatio < 20)) return Interpolate(10, 20, Point1, Point2, MixtureRatio);

                    else if ((MixtureRatio == 20)) return Point2;
                    else if ((MixtureRatio > 20) && (MixtureRatio < 30)) return Interpolate(20, 30, Point2, Point3, MixtureRatio);

                    else if ((MixtureRatio == 30)) return Point3;
                    else if ((MixtureRatio > 30) && (MixtureRatio < 40)) return Interpolate(30, 40, Point3, Point4, MixtureRatio);

                    else if ((MixtureRatio == 40)) return Point4;
                    else if ((MixtureRatio > 40) && (MixtureRatio < 50)) return Interpolate(40, 50, Point4, Point5, MixtureRatio);

                    else if ((MixtureRatio == 50)) return Point5;
                    else if ((MixtureRatio > 50) && (MixtureRatio < 60)) return Interpolate(50, 60, Point5, Point6, MixtureRatio);

                    else if ((MixtureRatio == 60)) return Point6;
                    else if ((MixtureRatio > 60) && (MixtureRatio < 70)) return Interpolate(60, 70, Point6, Point10, MixtureRatio);

                    else if ((MixtureRatio == 70)) return Point10;
                    else if ((MixtureRatio > 70) && (MixtureRatio < 80)) return Interpolate(70, 80, Point10, Point10, MixtureRatio);

                    else if ((MixtureRatio == 80)) return Point10;
                    else if ((MixtureRatio > 80) && (MixtureRatio < 90)) return Interpolate(80, 90, Point10, Point10, MixtureRatio);

                    else if ((MixtureRatio == 90)) return Point10;
                    else return -1000;
                }
                else if (FluidID == 60)
                {
                    double Point0 = 0;
                    double Point1 = -3;
                    double Point2 = -7;
                    double Point3 = -14;
                    double Point4 = -22;
                    double Point5 = -33;
                    double Point6 = -46;
                    double Point10 = -50;

                    // Same scheme as fluid 59 with its own values. From 70 to 90 the result stays
                    // flat at -50.
                    if ((MixtureRatio == 0)) return Point0;
                    else if ((MixtureRatio > 0) && (MixtureRatio < 10)) return Interpolate(0, 10, Point0, Point1, MixtureRatio);

                    else if ((MixtureRatio == 10)) return Point1;
                    else if ((MixtureRatio > 10) && (MixtureRatio < 20)) return Interpolate(10, 20, Point1, Point2, MixtureRatio);

                    else if ((MixtureRatio == 20)) return Point2;
                    else if ((MixtureRatio > 20) && (MixtureRatio < 30)) return Interpolate(20, 30, Point2, Point3, MixtureRatio);

                    else if ((MixtureRatio == 30)) return Point3;
                    else if ((MixtureRatio > 30) && (MixtureRatio < 40)) return Interpolate(30, 40, Point3, Point4, MixtureRatio);

                    else if ((MixtureRatio == 40)) return Point4;
                    else if ((MixtureRatio > 40) && (MixtureRatio < 50)) return Interpolate(40, 50, Point4, Point5, MixtureRatio);

                    else if ((MixtureRatio == 50)) return Point5;
                    else if ((MixtureRatio > 50) && (MixtureRatio < 60)) return Interpolate(50, 60, Point5, Point6, MixtureRatio);

                    else if ((MixtureRatio == 60)) return Point6;
                    else if ((MixtureRatio > 60) && (MixtureRatio < 70)) return Interpolate(60, 70, Point6, Point10, MixtureRatio);

                    else if ((MixtureRatio == 70)) return Point10;
                    else if ((MixtureRatio > 70) && (MixtureRatio < 80)) return Interpolate(70, 80, Point10, Point10, MixtureRatio);

                    else if ((MixtureRatio == 80)) return Point10;
                    else if ((MixtureRatio > 80) && (MixtureRatio < 90)) return Interpolate(80, 90, Point10, Point10, MixtureRatio);

                    else if ((MixtureRatio == 90)) return Point10;
                    else return -1000;
                }
                else if (FluidID == 61)
                {
                    double Point0 = 0;
                    double Point1 = -4;
                    double Point2 = -9;
                    double Point3 = -15;
                    double Point4 = -23;
                    double Point5 = -32;
                    double Point6 = -37;
                    double Point7 = -48;
                    double Point8 = -59;
                    double Point9 = -73;
                    double Point10 = -114.1;

                    // Covers 0 to 100 in steps of 10, with a distinct value at every breakpoint.
                    // Example: ratio 95 gives -73 + 0.5 * (-114.1 - -73) = -93.55.
                    if ((MixtureRatio == 0)) return Point0;
                    else if ((MixtureRatio > 0) && (MixtureRatio < 10)) return Interpolate(0, 10, Point0, Point1, MixtureRatio);

                    else if ((MixtureRatio == 10)) return Point1;
                    else if ((MixtureRatio > 10) && (MixtureRatio < 20)) return Interpolate(10, 20, Point1, Point2, MixtureRatio);

                    else if ((MixtureRatio == 20)) return Point2;
                    else if ((MixtureRatio > 20) && (MixtureRatio < 30)) return Interpolate(20, 30, Point2, Point3, MixtureRatio);

                    else if ((MixtureRatio == 30)) return Point3;
                    else if ((MixtureRatio > 30) && (MixtureRatio < 40)) return Interpolate(30, 40, Point3, Point4, MixtureRatio);

                    else if ((MixtureRatio == 40)) return Point4;
                    else if ((MixtureRatio > 40) && (MixtureRatio < 50)) return Interpolate(40, 50, Point4, Point5, MixtureRatio);

                    else if ((MixtureRatio == 50)) return Point5;
                    else if ((MixtureRatio > 50) && (MixtureRatio < 60)) return Interpolate(50, 60, Point5, Point6, MixtureRatio);

                    else if ((MixtureRatio == 60)) return Point6;
                    else if ((MixtureRatio > 60) && (MixtureRatio < 70)) return Interpolate(60, 70, Point6, Point7, MixtureRatio);

                    else if ((MixtureRatio == 70)) return Point7;
                    else if ((MixtureRatio > 70) && (MixtureRatio < 80)) return Interpolate(70, 80, Point7, Point8, MixtureRatio);

                    else if ((MixtureRatio == 80)) return Point8;
                    else if ((MixtureRatio > 80) && (MixtureRatio < 90)) return Interpolate(80, 90, Point8, Point9, MixtureRatio);

                    else if ((MixtureRatio == 90)) return Point9;
                    else if ((MixtureRatio > 90) && (MixtureRatio < 100)) return Interpolate(90, 100, Point9, Point10, MixtureRatio);

                    else if ((MixtureRatio == 100)) return Point10;
                    else return -1000;
                }
                else if (FluidID == 115)
                {
                    // Each of these IDs returns a fixed value and ignores MixtureRatio.
                    return (12);
                }
                else if (FluidID == 116)
                {
                    return (4);
                }
                else if (FluidID == 117)
                {
                    return (-35);
                }
                else if (FluidID == 118)
                {
                    return (0);
                }
                else if (FluidID == 119)
                {
                    return (0);
                }
                else if (FluidID == 120)
                {
                    return (-10);
                }
                else if (FluidID == 121)
                {
                    return (-20);
                }
                else if (FluidID == 122)
                {
                    return (-30);
                }
                else if (FluidID == 123)
                {
                    return (-40);
                }
                else if (FluidID == 124)
                {
                    return (-45);
                }
                else if (FluidID == 125)
                {
                    return (-50);
                }
                else if (FluidID == 126)
                {
                    double Point0 = -10;
                    double Point1 = -15;
                    double Point2 = -20;
                    double Point3 = -25;
                    double Point4 = -30;
                    double Point5 = -40;
                    double Point6 = -50;
                    double Point7 = -60;


                    // The breakpoints from 32 to 100 are unevenly spaced, so Interpolate scales by
                    // each interval's own width. Example: ratio 70 gives -30 + (3/11) * (-10),
                    // about -32.73.
                    if ((MixtureRatio == 32)) return Point0;
                    else if ((MixtureRatio > 32) && (MixtureRatio < 43)) return Interpolate(32, 43, Point0, Point1, MixtureRatio);

                    else if ((MixtureRatio == 43)) return Point1;
                    else if ((MixtureRatio > 43) && (MixtureRatio < 54)) return Interpolate(43, 54, Point1, Point2, MixtureRatio);

                    else if ((MixtureRatio == 54)) return Point2;
                    else if ((MixtureRatio > 54) && (MixtureRatio < 61)) return Interpolate(54, 61, Point2, Point3, MixtureRatio);

                    else if ((MixtureRatio == 61)) return Point3;
                    else if ((MixtureRatio > 61) && (MixtureRatio < 67)) return Interpolate(61, 67, Point3, Point4, MixtureRatio);

                    else if ((MixtureRatio == 67)) return Point4;
                    else if ((MixtureRatio > 67) && (MixtureRatio < 78)) return Interpolate(67, 78, Point4, Point5, MixtureRatio);


                    else if ((MixtureRatio == 78)) return Point5;
                    else if ((MixtureRatio > 78) && (MixtureRatio < 85)) return Interpolate(78, 85, Point5, Point6, MixtureRatio);

                    else if ((MixtureRatio == 85)) return Point6;
                    else if ((MixtureRatio > 85) && (MixtureRatio < 100)) return Interpolate(85, 100, Point6, Point7, MixtureRatio);

                    else if ((MixtureRatio == 100)) return Point7;
                    else return -1000;
                }
                else if (FluidID == 130)
                {
                    return (-10);
                }
                else if (FluidID == 131)
                {
                    return (-15);
                }
                else if (FluidID == 132)
                {
                    return (-20);
                }
                else if (FluidID == 133)
                {
                    return (-30);
                }
                else if (FluidID == 134)
                {
                    return (-40);
                }
                else if (FluidID == 135)
                {
                    return (-55);
                }
                else if (FluidID == 151)
                {
                    double Point0 = -10.7;
                    double Point1 = -14;
                    double Point2 = -17.6;
                    double Point3 = -21.5;
                    double Point4 = -26;
                    double Point5 = -32.4;
                    double Point6 = -40.4;
                    double Point7 = -48.4;
                    // Covers 25 to 60 in steps of 5.
                    if ((MixtureRatio == 25)) return Point0;
                    else if ((MixtureRatio > 25) && (MixtureRatio < 30)) return Interpolate(25, 30, Point0, Point1, MixtureRatio);

                    else if ((MixtureRatio == 30)) return Point1;
                    else if ((MixtureRatio > 30) && (MixtureRatio < 35)) return Interpolate(30, 35, Point1, Point2, MixtureRatio);

                    else if ((MixtureRatio == 35)) return Point2;
                    else if ((MixtureRatio > 35) && (MixtureRatio < 40)) return Interpolate(35, 40, Point2, Point3, MixtureRatio);

                    else if ((MixtureRatio == 40)) return Point3;
                    else if ((MixtureRatio > 40) && (MixtureRatio < 45)) return Interpolate(40, 45, Point3, Point4, MixtureRatio);

                    else if ((MixtureRatio == 45)) return Point4;
                    else if ((MixtureRatio > 45) && (MixtureRatio < 50)) return Interpolate(45, 50, Point4, Point5, MixtureRatio);

                    else if ((MixtureRatio == 50)) return Point5;
                    else if ((MixtureRatio > 50) && (MixtureRatio < 55)) return Interpolate(50, 55, Point5, Point6, MixtureRatio);

                    else if ((MixtureRatio == 55)) return Point6;
                    else if ((MixtureRatio > 55) && (MixtureRatio < 60)) return Interpolate(55, 60, Point6, Point7, MixtureRatio);

                    else if ((MixtureRatio == 60)) return Point7;
                    else return -1000;
                }
                else if (FluidID == 152)
                {
                    double Point1 = -4.1;
                    double Point2 = -10.6;
                    double Point3 = -19.3;
                    double Point4 = -27.8;
                    double Point5 = -45;
                    double Point6 = -50;

                    // Covers 10 to 60. Below 10 there is no breakpoint, so ratios under 10 return
                    // -1000.
                    if ((MixtureRatio == 10)) return Point1;
                    else if ((MixtureRatio > 10) && (MixtureRatio < 20)) return Interpolate(10, 20, Point1, Point2, MixtureRatio);

                    else if ((MixtureRatio == 20)) return Point2;
                    else if ((MixtureRatio > 20) && (MixtureRatio < 30)) return Interpolate(20, 30, Point2, Point3, MixtureRatio);

                    else if ((MixtureRatio == 30)) return Point3;
                    else if ((MixtureRatio > 30) && (MixtureRatio < 40)) return Interpolate(30, 40, Point3, Point4, MixtureRatio);

                    else if ((MixtureRatio == 40)) return Point4;
                    else if ((MixtureRatio > 40) && (MixtureRatio < 50)) return Interpolate(40, 50, Point4, Point5, MixtureRatio);

                    else if ((MixtureRatio == 50)) return Point5;
                    else if ((MixtureRatio > 50) && (MixtureRatio < 60)) return Interpolate(50, 60, Point5, Point6, MixtureRatio);

                    else if ((MixtureRatio == 60)) return Point6;
                    else return -1000;
                }
                else if (FluidID == 153)
                {
                    return (-20);
                }
                else if (FluidID == 154)
                {
                    return (-15);
                }
                else if (FluidID == 155)
                {
                    return (-20);
                }
                else if (FluidID == 156)
                {
                    return (-30);
                }
                else if (FluidID == 157)
                {
                    return (-40);
                }
                else if (FluidID == 158)
                {
                    return (-50);
                }
                else if (FluidID == 159)
                {
                    return (-60);
                }
                else
                {
                    // Any fluid ID not listed above returns -1000.
                    return (-1000);
                }
            }
            /// <summary>
            /// Linear interpolation of the temperature at Perc_Known between (Perc_min,
            /// Tfreeze_min) and (Perc_max, Tfreeze_max). Every call above passes distinct limits,
            /// so the divisor is never zero. Example: (19, 24, -10, -15, 21) gives a factor of 0.4
            /// and a result of -12.
            /// </summary>
            static double Interpolate(double Perc_min, double Perc_max, double Tfreeze_min, double Tfreeze_max, double Perc_Known)
            {
                double FreezeT = 0;
                double FactorPercentages = 0;
                double DiffTfreeze = 0;
                FactorPercentages = (Perc_Known - Perc_min) / (Perc_max - Perc_min);
                DiffTfreeze = Tfreeze_max - Tfreeze_min;
                return (FreezeT = Tfreeze_min + (FactorPercentages * DiffTfreeze));
            }
            /// <summary>
            /// Fills rho, mu, Cp, K and Pr in mixtureData from its T, but only for ID 5. For any
            /// other ID the object is left unchanged. The order matters: mu is scaled by rho, and
            /// Pr uses Cp, mu and K, so each must be assigned before it is used. Example: T = 20
            /// gives Cp = (0.08 + 3.52) * 1000 = 3600 and K = 0.014 + 0.3992 = 0.4132.
            /// </summary>
            static private void CalculateMixtureFromFormula(int ID, MixtureData mixtureData)
            {
                if (ID == 5) //Ethylene glycol
                {
                    mixtureData.rho = (-0.0021 * Power(mixtureData.T,2) - 0.4423 * mixtureData.T + 1042.9);
                    mixtureData.mu = 14.42 * Power(2.718, (-0.068 * mixtureData.T)) / Power(10,6) * mixtureData.rho;
                    mixtureData.Cp = (0.004 * mixtureData.T + 3.52) * 1000;
                    mixtureData.K = 0.0007 * mixtureData.T + 0.3992;
                    mixtureData.Pr = mixtureData.Cp * (mixtureData.mu / mixtureData.K);
                }
            }

            /// <summary>
            /// Computes the same ID 5 properties at the given temperature and returns the one
            /// selected by variable. It returns -1 when the ID is not 5 or the variable is not one
            /// of the five handled below. All five properties are computed on every call, whichever
            /// one is requested.
            /// </summary>
            static private double CalculateMixtureFromFormula(int ID, double Temperature, Variable variable)
            {
                double value = -1;
                if (ID == 5) //Ethylene glycol
                {
                    double rho = (-0.0021 * Power(Temperature, 2) - 0.4423 * Temperature + 1042.9);
                    double mu = 14.42 * Power(2.718, (-0.068 * Temperature)) / Power(10, 6) * rho;
                    double Cp = (0.004 * Temperature + 3.52) * 1000;
                    double K = 0.0007 * Temperature + 0.3992;
                    double Pr = Cp * (mu / K);
                    // Variable.Vs returns mu, matching the loader, which fills mu from the Vs
                    // column.
                    switch (variable)
                    {
			            case Variable.rho:
			                value = rho;
			                break;
			            case Variable.Vs:
			                value = mu;
			                break;
			            case Variable.Cp:
			                value = Cp;
			                break;
			            case Variable.K:
			                value = K;
			                break;
			            case Variable.Pr:
			                value = Pr;
			                break;
                    }
                }
                return value;
            }
        }
    }
}
