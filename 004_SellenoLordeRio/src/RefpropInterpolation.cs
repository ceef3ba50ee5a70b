/*
 * Loads saturated-state property tables for a fluid from DataSet rows and looks up properties in
 * them by interpolation. GetDataPointsBubblePointDewPoint reads one of four tables (bubble or dew
 * point, keyed by pressure or by temperature), converts each row with
 * GetDataPointBubblePointDewPointFromDataRow and checks that the rows sit on an evenly spaced
 * grid. The lookup methods first fill a fluid's slot in the shared refrigerants array through
 * LoadRefrigerant when that slot is null. They then find the grid cell around the input and
 * interpolate between its neighbours. TemperaturePressure does the same on a two-dimensional
 * pressure-by-temperature grid and hands cells whose corners differ in phase to
 * TemperaturePressureDetermineUnCommonPoints, while GetFluidInfo is a static table of four
 * constants per fluid.
 */
using System;

using System.Globalization;



using System.Data.Sql;
using System.Data.SqlTypes;
using System.Data;
using System.Data.SqlClient;

namespace Selleno.LordeRio
{
    //COM NEW aanzicht 
    public partial class CoilNEW : Coil_Interface
    {

        private partial class RefpropInterpolation
        {
            /// <summary>
            /// Builds the grid for one phase and one input type: range and step come from the fluid
            /// row, and the points come from the matching table in dsData. When filled, the data
            /// array holds one point per grid step in ascending order of the input quantity, and
            /// point i must equal min + i * stepSize.
            /// </summary>
            private BubblePointOrDewPointData GetDataPointsBubblePointDewPoint(PhaseType phaseType, InputType inputType, DataSet dsData, DataRow drFluidInformation)
            {

                BubblePointOrDewPointData bpData = new BubblePointOrDewPointData();

                bpData.dataType = phaseType;
                bpData.dataInputType = inputType;

                if (bpData.dataInputType == InputType.Pressure)
                {
                    // Bounds and step are rounded to five decimals before use, and both the step
                    // count and the per-row check below are computed from these rounded values.
                    bpData.rangeInfo.min = Math.Round(Convert.ToDouble(drFluidInformation["P_Pmin"]), 5);
                    bpData.rangeInfo.max = Math.Round(Convert.ToDouble(drFluidInformation["P_Pmax"]), 5);
                    bpData.rangeInfo.stepSize = Math.Round(Convert.ToDouble(drFluidInformation["P_Pst"]), 5);
                }
                else
                {
                    bpData.rangeInfo.min = Math.Round(Convert.ToDouble(drFluidInformation["T_Tmin"]), 5);
                    bpData.rangeInfo.max = Math.Round(Convert.ToDouble(drFluidInformation["T_Tmax"]), 5);
                    bpData.rangeInfo.stepSize = Math.Round(Convert.ToDouble(drFluidInformation["T_Tst"]), 5);
                }


                // Counts grid points including both ends: min 250, max 300 and step 5 give
                // round(10) + 1 = 11 points. Rounding absorbs small floating errors in the
                // division.
                bpData.rangeInfo.stepCount = Convert.ToInt32(Math.Round((bpData.rangeInfo.max - bpData.rangeInfo.min) / bpData.rangeInfo.stepSize) + 1);
                // A max well below min gives a negative count: min 250, max 240, step 5 gives -2 +
                // 1 = -1 and is rejected, while a count of zero passes.
                if (bpData.rangeInfo.stepCount < 0) throw new Exception("The number of steps calculated the given fluid cannot be smaller than 0");

                DataTable dataTable = null;
                // Table order in dsData is fixed: 0 is bubble point by pressure, 1 dew point by
                // pressure, 2 bubble point by temperature and 3 dew point by temperature. Any
                // other combination leaves dataTable null.
                if (phaseType == PhaseType.BubblePoint && inputType == InputType.Pressure) dataTable = dsData.Tables[0];
                if (phaseType == PhaseType.BubblePoint && inputType == InputType.Temperature) dataTable = dsData.Tables[2];
                if (phaseType == PhaseType.DewPoint && inputType == InputType.Pressure) dataTable = dsData.Tables[1];
                if (phaseType == PhaseType.DewPoint && inputType == InputType.Temperature) dataTable = dsData.Tables[3];

                string columnName = inputType == InputType.Pressure ? "P" : "T";
                // Sorts rows ascending on P or T with an empty filter, so row i can be matched to
                // grid step i.
                DataRow[] drs = dataTable.Select("", columnName + " ASC");
                // An empty table returns the range info without filling data, instead of failing
                // the count check below.
                if (drs.Length == 0) return bpData;
                // Any non-empty table must have exactly one row per grid step.
                if (drs.Length != bpData.rangeInfo.stepCount) throw new Exception("Data inconsistant for the given refrigerant in the database");
                bpData.data = new RefrigerantData[bpData.rangeInfo.stepCount];
                for (int i = 0; i < bpData.rangeInfo.stepCount; i++)
                {
                    // For pressure-keyed tables the converted P is already multiplied by 1000, so
                    // the P range from the fluid row is compared against it in those scaled units.
                    RefrigerantData data = GetDataPointBubblePointDewPointFromDataRow(drs[i], inputType);
                    if (inputType == InputType.Pressure)
                    {
                        // Each row must lie within 1e-6 of its grid position: with min 250 and
                        // step 5, row 3 must hold 265.
                        double checkValue = bpData.rangeInfo.min + i * bpData.rangeInfo.stepSize;
                        if (Math.Abs(checkValue - data.P) > 0.000001) throw new Exception("Data inconsistant for the given refrigerant in the database");
                    }
                    else
                    {
                        double checkValue = bpData.rangeInfo.min + i * bpData.rangeInfo.stepSize;
                        if (Math.Abs(checkValue - data.T) > 0.000001) throw new Exception("Data inconsistant for the given refrigerant in the database");
                    }
                    bpData.data[i] = data;
                }

                return bpData;
            }

            /// <summary>
            /// Converts one row into a RefrigerantData point, scaling units and rounding each
            /// field. Values are parsed with the invariant culture, so string cells must use a dot
            /// as decimal separator whatever the machine locale is.
            /// </summary>
            private RefrigerantData GetDataPointBubblePointDewPointFromDataRow(DataRow dr, InputType dataInputType)
            {
                RefrigerantData data = new RefrigerantData();

                // P is multiplied by 1000 only for pressure-keyed tables; temperature-keyed tables
                // keep the stored pressure unscaled.
                data.P = Math.Round(Convert.ToDouble(dr["P"], CultureInfo.InvariantCulture) * (dataInputType == InputType.Pressure ? 1000 : 1), 8);
                data.T = Math.Round(Convert.ToDouble(dr["T"], CultureInfo.InvariantCulture), 12);
                data.rho = Math.Round(Convert.ToDouble(dr["r"], CultureInfo.InvariantCulture), 10); // unit: kg/m3

                //Cs stands for centistoke in refprop --> mm2/s convert to m2/s --> x * 1e-6
                data.mu = Math.Round(Convert.ToDouble(dr["u"], CultureInfo.InvariantCulture) / 1000000, 12);

                //Cp is in kJ/(kg*degK) convert to J/(kg*degK) --> x* 1000
                data.Cp = Math.Round(Convert.ToDouble(dr["C"], CultureInfo.InvariantCulture) * 1000, 12);

                // m/k is in W/m degK
                data.k = Math.Round(Convert.ToDouble(dr["k"], CultureInfo.InvariantCulture), 12);

                //Hv is in kJ/kg
                data.H = Math.Round(Convert.ToDouble(dr["H"], CultureInfo.InvariantCulture) * 1000, 12);
                data.ST = Math.Round(Convert.ToDouble(dr["st"], CultureInfo.InvariantCulture) / 1000, 12);

                // Pr is derived from the already rounded Cp, mu and k rather than read from the
                // row; a k of zero gives an infinite or NaN result rather than an exception,
                // because this is double division.
                data.Pr = data.Cp * data.mu / data.k;

                return data;
            }

            private CriticalPointData GetCriticalPointData(DataRow dr)
            {
                CriticalPointData criticalPointData = new CriticalPointData();

                if (dr["Cr"] != DBNull.Value && dr["CrT"] != DBNull.Value)
                {
                    criticalPointData.UseDataAboveCriticalPoint = true;
                    criticalPointData.Pressure = Convert.ToDouble(dr["Cr"]);
                    criticalPointData.Temperature = Convert.ToDouble(dr["CrT"]);
                    criticalPointData.DeadAreaPressureStart = Convert.ToDouble(dr["CrPs"]);
                    criticalPointData.DeadAreaPressureEnd = Convert.ToDouble(dr["CrPe"]);
                    criticalPointData.DeadAreaEnthalpyStart = Convert.ToDouble(dr["CrHs"]);
                    criticalPointData.DeadAreaEnthalpyEnd = Convert.ToDouble(dr["CrHe"]);
                }
                else
                {
                    // Only the flag is set here; pressure, temperature and dead-area fields keep
                    // whatever the CriticalPointData constructor gives them.
                    criticalPointData.UseDataAboveCriticalPoint = false;
                }

                return criticalPointData;
            }

            /// <summary>
            /// Returns a new MolarMassAndCriticalPoint built from fixed constants for each listed
            /// fluid, with no database access. Each call creates a fresh instance, so callers may
            /// change it without affecting others.
            /// </summary>
            public static MolarMassAndCriticalPoint GetFluidInfo(Fluid fluid)
            {
                MolarMassAndCriticalPoint m = null;
                switch (fluid)
                {
                    case Fluid.Water: m = new MolarMassAndCriticalPoint(373.95, 220.64 * 100000, 322, 18.015); break;
                    case Fluid.CO2: m = new MolarMassAndCriticalPoint(30.978, 73.773 * 100000, 467.6, 44.01); break;
                    case Fluid.Ammonia: m = new MolarMassAndCriticalPoint(132.25, 113.33 * 100000, 225, 17.03); break;
                    case Fluid.Propane: m = new MolarMassAndCriticalPoint(96.74, 42.512 * 100000, 220.48, 44.096); break;
                    case Fluid.Propylene: m = new MolarMassAndCriticalPoint(91.061, 45.550 * 100000, 229.63, 42.08); break;
                    case Fluid.R124: m = new MolarMassAndCriticalPoint(122.28, 36.243 * 100000, 560, 136.48); break;
                    case Fluid.R125: m = new MolarMassAndCriticalPoint(66.023, 36.177 * 100000, 573.58, 120.02); break;
                    case Fluid.R134A: m = new MolarMassAndCriticalPoint(101.06, 40.593 * 100000, 511.9, 102.03); break;
                    case Fluid.R22: m = new MolarMassAndCriticalPoint(96.145, 49.9 * 100000, 523.84, 86.468); break;
                    case Fluid.R227EA: m = new MolarMassAndCriticalPoint(101.75, 29.25 * 100000, 594.25, 170.03); break;
                    case Fluid.R23: m = new MolarMassAndCriticalPoint(26.143, 48.320 * 100000, 526.5, 70.014); break;
                    case Fluid.R401A: m = new MolarMassAndCriticalPoint(107.34, 46.08 * 100000, 497.38, 94.438); break;
                    case Fluid.R402A: m = new MolarMassAndCriticalPoint(75.817, 42.194 * 100000, 547.05, 101.55); break;
                    case Fluid.R404A: m = new MolarMassAndCriticalPoint(72.046, 37.289 * 100000, 486.54, 97.604); break;
                    case Fluid.R407A: m = new MolarMassAndCriticalPoint(82.257, 45.152 * 100000, 498.86, 90.111); break;
                    case Fluid.R407C: m = new MolarMassAndCriticalPoint(86.029, 46.293 * 100000, 484.2, 86.204); break;
                    case Fluid.R408A: m = new MolarMassAndCriticalPoint(83.14, 42.945 * 100000, 485.09, 87.015); break;
                    case Fluid.R409A: m = new MolarMassAndCriticalPoint(109.26, 46.986 * 100000, 508.92, 97.433); break;
                    case Fluid.R410A: m = new MolarMassAndCriticalPoint(71.35, 49.019 * 100000, 459.53, 72.585); break;
                    case Fluid.R417A: m = new MolarMassAndCriticalPoint(87.138, 40.359 * 100000, 520.6, 106.75); break;
                    case Fluid.R422A: m = new MolarMassAndCriticalPoint(71.727, 37.462 * 100000, 538.71, 113.6); break;
                    case Fluid.R422D: m = new MolarMassAndCriticalPoint(79.578, 39.052 * 100000, 529.14, 109.94); break;
                    case Fluid.R502: m = new MolarMassAndCriticalPoint(81.507, 40.168 * 100000, 568.7, 111.63); break;
                    case Fluid.R507A: m = new MolarMassAndCriticalPoint(70.617, 37.05 * 100000, 490.77, 98.859); break;
                    case Fluid.R508B: m = new MolarMassAndCriticalPoint(11.205, 37.716 * 100000, 568.45, 95.394); break;
                    case Fluid.R245fa: m = new MolarMassAndCriticalPoint(154.01, 36.510 * 100000, 516.08, 134.05); break;
                    case Fluid.Butane: m = new MolarMassAndCriticalPoint(151.98, 37.960 * 100000, 228, 58.122); break;
                    case Fluid.R407F: m = new MolarMassAndCriticalPoint(82.656, 47.548 * 100000, 477.34, 82.058); break;
                    case Fluid.R32: m = new MolarMassAndCriticalPoint(78.105, 57.82 * 100000, 424, 52.024); break;
                    // WaterSteam uses the same four constants as Water.
                    case Fluid.WaterSteam: m = new MolarMassAndCriticalPoint(373.95, 220.64 * 100000, 322, 18.015); break;


                    // Fluids without a case get -1 in all four arguments, so m is never returned
                    // null and callers must test for -1 instead.
                    default: m = new MolarMassAndCriticalPoint(-1, -1, -1, -1); break;


                }
                return m;
            }

            /// <summary>
            /// Saturation lookup keyed by temperature: reads refrigerantData.T_K and fills the
            /// other fields of the same object. Setting 1 selects the temperature-keyed tables.
            /// </summary>
            public void TemperaturePhase(int fluidID, RefrigerantData refrigerantData, int phase)
            {
                PressureTemperaturePhase(fluidID, refrigerantData, refrigerantData.T_K, 1, phase);
            }

            /// <summary>
            /// Same lookup keyed by refrigerantData.P through the pressure-keyed tables (setting
            /// 2). P must be in the grid's units, which for these tables are the stored value times
            /// 1000.
            /// </summary>
            public void PressurePhase(int fluidID, RefrigerantData refrigerantData, int phase)
            {
                PressureTemperaturePhase(fluidID, refrigerantData, refrigerantData.P, 2, phase);
            }

            /// <summary>
            /// Shared body of the two overloads above. TemperatureOrPressureSetting 1 means
            /// temperature and any other value pressure; phase 1 means bubble point and any other
            /// value dew point. Results are written into refrigerantData in place.
            /// </summary>
            private void PressureTemperaturePhase(int fluidID, RefrigerantData refrigerantData, double TemperatureOrPressure, int TemperatureOrPressureSetting, int phase)
            {
                // A fluid is loaded on first use and kept in the shared refrigerants array, so
                // later calls reuse its tables.
                if (refrigerants[fluidID] == null) LoadRefrigerant(fluidID);

                BubblePointOrDewPointData data;
                if (TemperatureOrPressureSetting == 1)
                {
                    if (phase == 1) data = refrigerants[fluidID].bubblePointT;
                    else data = refrigerants[fluidID].dewPointT;
                }
                else
                {
                    if (phase == 1) data = refrigerants[fluidID].bubblePointP;
                    else data = refrigerants[fluidID].dewPointP;
                }



                // Turns the input into a fractional grid position. With min 250, step 5 and input
                // 263, the position is 2.6, so refIndex is 2; a position a rounding error short of
                // a grid point counts as that point. Anything below min gives a negative
                // position and is rejected.
                double indexDouble = (TemperatureOrPressure - data.rangeInfo.min) / data.rangeInfo.stepSize;
                if (indexDouble < 0.0) throw new Exception("The fluid properties cannot be calculated for the given condition");
                int refIndex = (int)Math.Round(indexDouble, 9);
                // The upper neighbour is the next grid point, except when the input equals max
                // exactly, where both neighbours are the last point. With 11 points (indices 0 to
                // 10), min 250 and step 5: 299 gives 9 and 10, 300 gives 10 and 10, and 301 gives
                // 10 and 11 and is rejected below.
                int refIndexPlusOne = refIndex + (TemperatureOrPressure == data.rangeInfo.max ? 0 : 1);
                if (refIndexPlusOne > data.rangeInfo.stepCount - 1) throw new Exception("The fluid properties cannot be calculated for the given condition");

                RefrigerantData refData = data.data[refIndex];


                // Fraction of a step past the lower point, measured from its stored grid value:
                // input 263 with refData.T 260 and step 5 gives 0.6. An input a rounding error
                // below a grid point yields a tiny negative fraction against that point.
                double PercentageBetweenPoint = (TemperatureOrPressure - (TemperatureOrPressureSetting == 1 ? refData.T : refData.P)) / data.rangeInfo.stepSize;
                // A fraction of exactly zero copies the grid point's values and never reads the
                // upper neighbour.
                if (PercentageBetweenPoint != 0)
                {
                    RefrigerantData refDataPlusOne = data.data[refIndexPlusOne];

                    // Only the quantity that was not the input is written: a pressure lookup sets
                    // T, a temperature lookup sets P.
                    if (TemperatureOrPressureSetting == 2) refrigerantData.T = InterpolateTwoPoints(PercentageBetweenPoint, refData.T, refDataPlusOne.T);
                    else if (TemperatureOrPressureSetting == 1) refrigerantData.P = InterpolateTwoPoints(PercentageBetweenPoint, refData.P, refDataPlusOne.P);

                    refrigerantData.rho = InterpolateTwoPoints(PercentageBetweenPoint, refData.rho, refDataPlusOne.rho);
                    refrigerantData.mu = InterpolateTwoPoints(PercentageBetweenPoint, refData.mu, refDataPlusOne.mu);
                    refrigerantData.Cp = InterpolateTwoPoints(PercentageBetweenPoint, refData.Cp, refDataPlusOne.Cp);
                    refrigerantData.k = InterpolateTwoPoints(PercentageBetweenPoint, refData.k, refDataPlusOne.k);
                    refrigerantData.H = InterpolateTwoPoints(PercentageBetweenPoint, refData.H, refDataPlusOne.H);
                    // Pr is recomputed from the interpolated Cp, mu and k instead of being
                    // interpolated itself.
                    refrigerantData.Pr = refrigerantData.Cp * refrigerantData.mu / refrigerantData.k;
                    refrigerantData.ST = InterpolateTwoPoints(PercentageBetweenPoint, refData.ST, refDataPlusOne.ST);
                }
                else
                {
                    if (TemperatureOrPressureSetting == 2) refrigerantData.T = refData.T;
                    else if (TemperatureOrPressureSetting == 1) refrigerantData.P = refData.P;

                    refrigerantData.rho = refData.rho;
                    refrigerantData.mu = refData.mu;
                    refrigerantData.Cp = refData.Cp;
                    refrigerantData.k = refData.k;
                    refrigerantData.H = refData.H;
                    refrigerantData.ST = refData.ST;
                    // On a grid point the stored Pr is copied; it was computed from Cp, mu and k
                    // when the row was read.
                    refrigerantData.Pr = refData.Pr;
                }
            }

            /// <summary>
            /// Single-value variants: the same lookup as the void overloads, but they return only
            /// the requested property and write nothing.
            /// </summary>
            public double TemperaturePhase(int fluidID, double Temperature, int phase, Variable variable)
            {
                return PressureTemperaturePhase(fluidID, Temperature, 1, phase, variable);
            }

            public double PressurePhase(int fluidID, double Pressure, int phase, Variable variable)
            {
                return PressureTemperaturePhase(fluidID, Pressure, 2, phase, variable);
            }

            /// <summary>
            /// Uses the same table choice, index checks and fraction as the void
            /// PressureTemperaturePhase, so the same range rules and exceptions apply. Any Variable
            /// without a case returns -1 instead of throwing.
            /// </summary>
            private double PressureTemperaturePhase(int fluidID, double TemperatureOrPressure, int TemperatureOrPressureSetting, int phase, Variable variable)
            {
                if (refrigerants[fluidID] == null) LoadRefrigerant(fluidID);

                BubblePointOrDewPointData data;
                if (TemperatureOrPressureSetting == 1)
                {
                    if (phase == 1) data = refrigerants[fluidID].bubblePointT;
                    else data = refrigerants[fluidID].dewPointT;
                }
                else
                {
                    if (phase == 1) data = refrigerants[fluidID].bubblePointP;
                    else data = refrigerants[fluidID].dewPointP;
                }


                double indexDouble = (TemperatureOrPressure - data.rangeInfo.min) / data.rangeInfo.stepSize;
                if (indexDouble < 0.0) throw new Exception("The fluid properties cannot be calculated for the given condition");
                int refIndex = (int)Math.Round(indexDouble, 9);
                int refIndexPlusOne = refIndex + (TemperatureOrPressure == data.rangeInfo.max ? 0 : 1);
                if (refIndexPlusOne > data.rangeInfo.stepCount - 1) throw new Exception("The fluid properties cannot be calculated for the given condition");

                RefrigerantData refData = data.data[refIndex];

                double PercentageBetweenPoint = (TemperatureOrPressure - (TemperatureOrPressureSetting == 1 ? refData.T : refData.P)) / data.rangeInfo.stepSize;
                if (PercentageBetweenPoint != 0)
                {
                    RefrigerantData refDataPlusOne = data.data[refIndexPlusOne];
                    switch (variable)
                    {
                        case Variable.T: return InterpolateTwoPoints(PercentageBetweenPoint, refData.T, refDataPlusOne.T);
                        case Variable.P: return InterpolateTwoPoints(PercentageBetweenPoint, refData.P, refDataPlusOne.P);
                        case Variable.rho: return InterpolateTwoPoints(PercentageBetweenPoint, refData.rho, refDataPlusOne.rho);
                        case Variable.mu: return InterpolateTwoPoints(PercentageBetweenPoint, refData.mu, refDataPlusOne.mu);
                        case Variable.Cp: return InterpolateTwoPoints(PercentageBetweenPoint, refData.Cp, refDataPlusOne.Cp);
                        case Variable.k: return InterpolateTwoPoints(PercentageBetweenPoint, refData.k, refDataPlusOne.k);
                        case Variable.H: return InterpolateTwoPoints(PercentageBetweenPoint, refData.H, refDataPlusOne.H);
                        case Variable.SurfaceTension: return InterpolateTwoPoints(PercentageBetweenPoint, refData.ST, refDataPlusOne.ST);
                        default: return -1;
                    }
                }
                else
                {
                    switch (variable)
                    {
                        case Variable.T: return refData.T;
                        case Variable.P: return refData.P;
                        case Variable.rho: return refData.rho;
                        case Variable.mu: return refData.mu;
                        case Variable.Cp: return refData.Cp;
                        case Variable.k: return refData.k;
                        case Variable.H: return refData.H;
                        case Variable.SurfaceTension: return refData.ST;
                        default: return -1;
                    }
                }
            }


            /// <summary>
            /// Single-phase lookup on the two-dimensional grid tpd.data, indexed [pressure
            /// step][temperature step], using refrigerantData.P and refrigerantData.T_K. It fills
            /// rho, mu, Cp, k, H, Pr and phase when the four surrounding corners share one phase
            /// and delegates otherwise.
            /// </summary>
            public void TemperaturePressure(int fluidID, RefrigerantData refrigerantData)
            {
                if (refrigerants[fluidID] == null) LoadRefrigerant(fluidID);
                TemperaturePressureData tpd = refrigerants[fluidID].tp;
                double indexDoublePressure = (refrigerantData.P - tpd.rangeInfoPressure.min) / tpd.rangeInfoPressure.stepSize;
                if (indexDoublePressure < 0.0) throw new Exception("The fluid properties cannot be calculated for the given condition");
                // The index is a plain truncation of the position, without the nine-digit rounding
                // used in the one-dimensional lookup. With pressure min 100, step 50 and P 180,
                // the position is 1.6 and the cell spans steps 1 and 2.
                int refIndexPressure = (int)indexDoublePressure;
                // As in the one-dimensional lookup, an input exactly at max uses the last step for
                // both neighbours, and anything past it throws on the next line.
                int refIndexPlusOnePressure = refIndexPressure + (refrigerantData.P == tpd.rangeInfoPressure.max ? 0 : 1);
                if (refIndexPlusOnePressure > tpd.rangeInfoPressure.stepCount - 1) throw new Exception("The fluid properties cannot be calculated for the given condition");

                double indexDoubleTemperature = (refrigerantData.T_K - tpd.rangeInfoTemperature.min) / tpd.rangeInfoTemperature.stepSize;
                if (indexDoubleTemperature < 0.0) throw new Exception("The fluid properties cannot be calculated for the given condition");
                int refIndexTemperature = (int)indexDoubleTemperature;
                int refIndexPlusOneTemperature = refIndexTemperature + (refrigerantData.T_K == tpd.rangeInfoTemperature.max ? 0 : 1);
                if (refIndexPlusOneTemperature > tpd.rangeInfoTemperature.stepCount - 1) throw new Exception("The fluid properties cannot be calculated for the given condition");

                // Corners are named pressure first, then temperature: REF11 is low/low, REF12 low
                // pressure and high temperature, REF21 high pressure and low temperature, REF22
                // high/high. A null corner makes the lookup fail.
                RefrigerantData REF11 = tpd.data[refIndexPressure][refIndexTemperature];
                RefrigerantData REF12 = tpd.data[refIndexPressure][refIndexPlusOneTemperature];
                RefrigerantData REF21 = tpd.data[refIndexPlusOnePressure][refIndexTemperature];
                RefrigerantData REF22 = tpd.data[refIndexPlusOnePressure][refIndexPlusOneTemperature];
                if (REF11 == null || REF21 == null || REF12 == null || REF22 == null) throw new Exception("The fluid properties cannot be calculated for the given condition");

                if (REF11.phase == Phase.unknown || REF21.phase == Phase.unknown || REF12.phase == Phase.unknown || REF22.phase == Phase.unknown)
                {
                    // Up to two corners with unknown phase are tolerated; three or four make the
                    // cell unusable.
                    int numberOfUnknown = 0;
                    if (REF11.phase == Phase.unknown) numberOfUnknown++;
                    if (REF21.phase == Phase.unknown) numberOfUnknown++;
                    if (REF12.phase == Phase.unknown) numberOfUnknown++;
                    if (REF22.phase == Phase.unknown) numberOfUnknown++;
                    if (numberOfUnknown > 2) throw new Exception("The fluid properties cannot be calculated for the given condition");
                }

                // The pressure fraction is measured from REF11's stored pressure: with REF11.P
                // 150, P 180 and step 50 it is 0.6.
                double PercentageBetweenPointPressure = (refrigerantData.P - REF11.P) / tpd.rangeInfoPressure.stepSize;




                // The three equalities together mean all four corners share one phase. Since four
                // unknown corners were rejected above, this branch never sees the unknown phase.
                bool samePhase = (REF11.phase == REF12.phase) && (REF21.phase == REF22.phase) && (REF12.phase == REF22.phase);

                if (samePhase)
                {
                    // A cell lying entirely in the two-phase region is not handled and throws.
                    if (REF11.phase == Phase.TwoPhase) throw new Exception("Two phase region not implemented");

                    // The temperature fraction is measured from REF11's stored T, the same corner
                    // as the pressure fraction, so both fractions place the point inside this one
                    // cell.
                    double PercentageBetweenPointTemperature = (refrigerantData.T_K - REF11.T) / tpd.rangeInfoTemperature.stepSize;
                    // Arguments go temperature fraction first, then pressure fraction, then the
                    // corners in the order 11, 12, 21, 22, matching the naming above.
                    refrigerantData.rho = InterpolateFourPoints(PercentageBetweenPointTemperature, PercentageBetweenPointPressure, REF11.rho, REF12.rho, REF21.rho, REF22.rho);
                    refrigerantData.mu = InterpolateFourPoints(PercentageBetweenPointTemperature, PercentageBetweenPointPressure, REF11.mu, REF12.mu, REF21.mu, REF22.mu);
                    refrigerantData.Cp = InterpolateFourPoints(PercentageBetweenPointTemperature, PercentageBetweenPointPressure, REF11.Cp, REF12.Cp, REF21.Cp, REF22.Cp);
                    refrigerantData.k = InterpolateFourPoints(PercentageBetweenPointTemperature, PercentageBetweenPointPressure, REF11.k, REF12.k, REF21.k, REF22.k);
                    refrigerantData.H = InterpolateFourPoints(PercentageBetweenPointTemperature, PercentageBetweenPointPressure, REF11.H, REF12.H, REF21.H, REF22.H);
                    // Pr is again derived from the interpolated Cp, mu and k, and the cell's
                    // common phase is copied onto the result.
                    refrigerantData.Pr = refrigerantData.Cp * refrigerantData.mu / refrigerantData.k;
                    refrigerantData.phase = REF11.phase;
                }
                else
                {
                    // Corners in different phases are resolved by
                    // TemperaturePressureDetermineUnCommonPoints, which receives the pressure
                    // fraction, both index pairs and all four corners; no temperature fraction is
                    // computed on this path.
                    TemperaturePressureDetermineUnCommonPoints(fluidID, refrigerantData, tpd, PercentageBetweenPointPressure, refIndexTemperature, refIndexPlusOneTemperature, refIndexPressure, refIndexPlusOnePressure, REF11, REF12, REF21, REF22);
                }
            }
        }
    }
}
