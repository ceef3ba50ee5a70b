/*
 * Looks up the mixture properties rho, mu, Cp and K of fluid mixtures in tables laid out on a grid
 * of mixture percentage and temperature. It interpolates between the neighbouring grid points,
 * linearly or bilinearly, after checking the range, the freezing point and the validity of each
 * point it uses. Both lookup methods load the tables lazily on first use. They share a static
 * cache of the last fluid ID and mixture ratio, so repeated calls skip the freezing-point and
 * percentage work. The Database part turns DataTables into arrays indexed by an ID column,
 * wrapping load failures in CalterexException with a numeric code. It also resolves a password to
 * an ID by comparing a SHA-256 hash against a table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        #region FluidMixtureCode
        static partial class FluidMixtures
        {
            /// <summary>
            /// Selects which property GetMixtureDataSingleVariable returns. Vs reads the mu field
            /// of a data point. Pr is never read from the table; it is computed as Cp * mu / K from
            /// three further lookups.
            /// </summary>
            public enum Variable
            {
                rho = 0, 
                Vs = 1, 
                Cp = 2, 
                K = 3, 
                Pr = 4
            } ;
            /// <summary>
            /// Describes one fluid's table. DataPoint is a flat array made of one block of
            /// TemperatureNumberOfSteps points per percentage, each block in rising temperature
            /// order, as the index arithmetic in both lookup methods assumes.
            /// </summary>
            private class FluidInformation
            {
                public string TableName;
                public double PercentageMin;
                public double PercentageMax;
                public double PercentageStep;
                public double TemperatureMin;
                public double TemperatureMax;
                public double TemperatureStep;
                public MixtureData[] DataPoint;
                /// <summary>
                /// When true, both lookups hand off to CalculateMixtureFromFormula and none of the
                /// grid fields below are read.
                /// </summary>
                public bool UsesFormulaInCode;
                public bool IsOil;
                public int TemperatureNumberOfSteps;
                public int PercentageNumberOfSteps;
            };
            /// <summary>
            /// Serves both as a stored grid point and as the output object of
            /// GetMixtureDataAllVariables. IsValid marks the grid points that may be used; using
            /// any point with IsValid false raises NoFluidDataError with code 1000.
            /// </summary>
            public class MixtureData
            {
                public double Pr;
                public double Percentage;
                public double T;
                public double rho;
                public double mu;
                public double K;
                public double Cp;
                public bool IsValid;
                public bool IsOil;
            }
            /// <summary>
            /// Manifest resource name, built from the assembly's simple name followed by a fixed
            /// resource path suffix.
            /// </summary>
            private static string EmbeddedDatabaseLocation = Assembly.GetAssembly(typeof(CoilNEW.FluidMixtures)).GetName().Name + ".Fluid.Mixture.Fluids.xml";
            /// <summary>
            /// Stays null until LoadAllMixtures runs on the first lookup. It is indexed by fluid
            /// ID, and a null entry marks an ID that is not a mixture.
            /// </summary>
            private static FluidInformation[] fluidInfo = null;
            /// <summary>
            /// Takes Temperature in Kelvin and shifts it to Celsius, the scale of the table bounds,
            /// before anything else. The order of work is: load, formula shortcut, Pr recursion,
            /// grid index, cached or fresh percentage work, temperature checks, validity checks,
            /// then interpolation.
            /// </summary>
            public static double GetMixtureDataSingleVariable(int ID, double MixtureRatio, double Temperature, Variable variable)
            {
                // convert temperature into degree celsius
                Temperature -= 273.15d;
                // get all the info in the file
                if (fluidInfo == null)
                    LoadAllMixtures();
                // An ID at or beyond the array length raises IndexOutOfRangeException here instead
                // of this message.
                if (fluidInfo[ID] == null)
                    throw new Exception("The given fluid ID is not a valid water mixture");
                // The formula path gets the Celsius temperature and ignores MixtureRatio. For Pr,
                // each recursive call adds 273.15 back because the callee subtracts it again; the
                // result is Cp * (mu / K) at the same point.
                if (fluidInfo[ID].UsesFormulaInCode)
                    return CalculateMixtureFromFormula(ID, Temperature, variable);
                else if (variable == Variable.Pr)
                    return GetMixtureDataSingleVariable(ID, MixtureRatio, Temperature + 273.15d, Variable.Cp) * (GetMixtureDataSingleVariable(ID, MixtureRatio, Temperature + 273.15d, Variable.Vs) / GetMixtureDataSingleVariable(ID, MixtureRatio, Temperature + 273.15d, Variable.K));
                else
                {
                    int itemInArray;
                    // Builds the flat index of the lower-percentage, lower-temperature corner.
                    // Example with PercentageMin 10, PercentageStep 10, TemperatureMin -20,
                    // TemperatureStep 5 and 25 points per block, at ratio 35 and 12 °C:
                    // floor(25/10) = 2 blocks gives 50, plus floor(32/5) = 6, so the index is 56.
                    // With no percentage step, only the temperature offset counts.
                    if (fluidInfo[ID].PercentageStep != 0)
                        itemInArray = Convert.ToInt32(Math.Floor((MixtureRatio - fluidInfo[ID].PercentageMin) / fluidInfo[ID].PercentageStep) * fluidInfo[ID].TemperatureNumberOfSteps + Math.Floor((Temperature - fluidInfo[ID].TemperatureMin) / fluidInfo[ID].TemperatureStep));
                    else
                        itemInArray = Convert.ToInt32(Math.Floor((Temperature - fluidInfo[ID].TemperatureMin) / fluidInfo[ID].TemperatureStep));
                    // The four corners around the point. itemlow1 is the lower percentage at the
                    // lower temperature, itemhigh1 is the next temperature in the same block, and
                    // itemlow2 and itemhigh2 are the same two temperatures one block up. In the
                    // example above they are 56, 57, 81 and 82.
                    int itemlow1 = itemInArray;
                    int itemhigh1 = itemlow1 + 1;
                    int itemlow2 = itemInArray + fluidInfo[ID].TemperatureNumberOfSteps;
                    int itemhigh2 = itemlow2 + 1;
                    // run this check only if needed (result has been cached otherwise)
                    double FreezingTemperature;
                    bool SameWithDatabasePercentage;
                    double factorPerc;
                    // The cache hit depends only on ratio and fluid ID, which are the inputs the
                    // freezing point and percentage factor depend on. A hit therefore skips the
                    // percentage range check as well.
                    if (PreviousMixtureRatio == MixtureRatio && PreviousFluidID == ID)
                    {
                        FreezingTemperature = PreviousFreezingTemperature;
                        SameWithDatabasePercentage = PreviousSameWithDatabasePercentage;
                        factorPerc = PreviousFactorPerc;
                    }
                    else
                    {
                        // calculate this before validation below
                        FreezingTemperature = Math.Round(FreezingPoint(ID, MixtureRatio), 6);

                        #region Validate Percentage
                        // Check for valid percentage
                        bool ge_pmin = (MixtureRatio >= fluidInfo[ID].PercentageMin);
                        bool le_pmax = (MixtureRatio <= fluidInfo[ID].PercentageMax);
                        // An out-of-range ratio throws before the Previous fields are written
                        // below, so it is never cached and is checked again on every call.
                        if (!le_pmax || !ge_pmin)
                        {
                            throw new Exception("The mixture ratio is outside the calculation range for the selected fluid mixture");
                        }
                        #endregion
                        #region percentage interpolate
                        // Interpolate based on percentage
                        if (fluidInfo[ID].PercentageStep != 0 && MixtureRatio != fluidInfo[ID].PercentageMax)
                            factorPerc = (MixtureRatio - fluidInfo[ID].DataPoint[itemlow1].Percentage) / (fluidInfo[ID].DataPoint[itemlow2].Percentage - fluidInfo[ID].DataPoint[itemlow1].Percentage);
                        else
                            factorPerc = 0;
                        // A tolerance of 1e-6 treats the ratio as lying on the grid percentage. In
                        // that case no second percentage block is read, and interpolation drops to
                        // one dimension or an exact value.
                        SameWithDatabasePercentage = (Math.Abs(fluidInfo[ID].DataPoint[itemlow1].Percentage - MixtureRatio) < 0.000001d);
                        // These fields are shared with GetMixtureDataAllVariables, so whichever
                        // method last missed the cache for this ratio and ID supplies the values.
                        PreviousMixtureRatio = MixtureRatio;
                        PreviousFreezingTemperature = FreezingTemperature;
                        PreviousFactorPerc = factorPerc;
                        PreviousSameWithDatabasePercentage = SameWithDatabasePercentage;
                        PreviousFluidID = ID;
                        #endregion
                    }
                    // The temperature checks run on every call, because the cache covers only the
                    // ratio. The freezing temperature is compared after being rounded to 6
                    // decimals.
                    double result;

                    #region Validate Temperature
                    // Check for temperature validation
                    if (Temperature < fluidInfo[ID].TemperatureMin || Temperature > fluidInfo[ID].TemperatureMax)
                        throw new Exception("The temperature is outside the calculation range for the selected fluid mixture");
                    // Check for freezing temperature
                    if (Temperature < FreezingTemperature)
                        throw new Exception("The temperature is below the freezing temperature for the selected fluid mixture");
                    #endregion

                    #region Check if Valid
                    // Check for data exist/NaN
                    if (fluidInfo[ID].PercentageStep != 0)
                    {
                        // The corners that may be used are checked before any branch, including
                        // the one that returns the exact value. At TemperatureMax there is no
                        // higher temperature, and at a grid percentage no higher block is read.
                        if (!fluidInfo[ID].DataPoint[itemlow1].IsValid || (Temperature < fluidInfo[ID].TemperatureMax && !fluidInfo[ID].DataPoint[itemhigh1].IsValid) || (!SameWithDatabasePercentage && (!fluidInfo[ID].DataPoint[itemlow2].IsValid || (Temperature < fluidInfo[ID].TemperatureMax && !fluidInfo[ID].DataPoint[itemhigh2].IsValid))))
                            throw new CalterexException(Language.Message.NoFluidDataError, 1000);
                    }
                    else if (fluidInfo[ID].PercentageStep == 0)
                    {
                        // Tables without a percentage axis check only the two temperature
                        // neighbours. At TemperatureMax the higher neighbour is skipped, because
                        // it does not exist.
                        if (!fluidInfo[ID].DataPoint[itemlow1].IsValid || (Temperature < fluidInfo[ID].TemperatureMax && !fluidInfo[ID].DataPoint[itemhigh1].IsValid))
                            throw new CalterexException(Language.Message.NoFluidDataError, 1000);
                    }
                    #endregion
                    #region Temperature interpolation
                    // Interpolate
                    double Tlow1 = -1;
                    double Thigh1 = -1;
                    double Tlow2 = -1;
                    double Thigh2 = -1;
                    // Fraction of the way from the lower to the higher grid temperature. With grid
                    // temperatures 10 and 15 at 12 °C it is 2/5 = 0.4. At TemperatureMax it is 0
                    // and itemhigh1 is not read here.
                    double factorT = Temperature < fluidInfo[ID].TemperatureMax ? (Temperature - fluidInfo[ID].DataPoint[itemlow1].T) / (fluidInfo[ID].DataPoint[itemhigh1].T - fluidInfo[ID].DataPoint[itemlow1].T) : 0;
                    // True when the temperature sits on a grid point within 1e-6, which removes
                    // the temperature axis from the interpolation.
                    bool SameWithDatabaseTemperature = (Math.Abs(fluidInfo[ID].DataPoint[itemlow1].T - Temperature) < 0.000001d);
                    // Tlow1 is needed by every branch below. The other corners keep -1 unless the
                    // chosen branch reads them.
                    switch (variable)
                    {
                        case Variable.rho:
                            Tlow1 = fluidInfo[ID].DataPoint[itemlow1].rho;
                            break;
                        case Variable.Vs:
                            Tlow1 = fluidInfo[ID].DataPoint[itemlow1].mu;
                            break;
                        case Variable.Cp:
                            Tlow1 = fluidInfo[ID].DataPoint[itemlow1].Cp;
                            break;
                        case Variable.K:
                            Tlow1 = fluidInfo[ID].DataPoint[itemlow1].K;
                            break;
                    }
                    #endregion
                    // Both off-grid gives 4 points, off-grid temperature only gives 2 points along
                    // temperature, off-grid percentage only gives 2 points along percentage, and
                    // both on-grid returns the stored value.
                    if (!SameWithDatabaseTemperature && !SameWithDatabasePercentage)
                    {
                        #region 4-point interpolate
                        switch (variable)
                        {
                            case Variable.rho:
                                Thigh1 = fluidInfo[ID].DataPoint[itemhigh1].rho;
                                Tlow2 = fluidInfo[ID].DataPoint[itemlow2].rho;
                                Thigh2 = fluidInfo[ID].DataPoint[itemhigh2].rho;
                                break;
                            case Variable.Vs:
                                Thigh1 = fluidInfo[ID].DataPoint[itemhigh1].mu;
                                Tlow2 = fluidInfo[ID].DataPoint[itemlow2].mu;
                                Thigh2 = fluidInfo[ID].DataPoint[itemhigh2].mu;
                                break;
                            case Variable.Cp:
                                Thigh1 = fluidInfo[ID].DataPoint[itemhigh1].Cp;
                                Tlow2 = fluidInfo[ID].DataPoint[itemlow2].Cp;
                                Thigh2 = fluidInfo[ID].DataPoint[itemhigh2].Cp;
                                break;
                            case Variable.K:
                                Thigh1 = fluidInfo[ID].DataPoint[itemhigh1].K;
                                Tlow2 = fluidInfo[ID].DataPoint[itemlow2].K;
                                Thigh2 = fluidInfo[ID].DataPoint[itemhigh2].K;
                                break;
                        }
                        // factorT blends within each percentage block and factorPerc blends
                        // between blocks. With corners 10, 20, 30, 40 and both factors at 0.5: the
                        // low block gives 15, the high block gives 35, and the result is 25.
                        result = Interpolate4(factorT, factorPerc, Tlow1, Thigh1, Tlow2, Thigh2);
                        #endregion
                    }
                    else if (!SameWithDatabaseTemperature)
                    {
                        #region 2-point interpolate
                        switch (variable)
                        {
                            case Variable.rho:
                                Thigh1 = fluidInfo[ID].DataPoint[itemhigh1].rho;
                                break;
                            case Variable.Vs:
                                Thigh1 = fluidInfo[ID].DataPoint[itemhigh1].mu;
                                break;
                            case Variable.Cp:
                                Thigh1 = fluidInfo[ID].DataPoint[itemhigh1].Cp;
                                break;
                            case Variable.K:
                                Thigh1 = fluidInfo[ID].DataPoint[itemhigh1].K;
                                break;
                        }
                        // Linear in temperature within the one block the ratio lies on.
                        result = Interpolate2(factorT, Tlow1, Thigh1);
                        #endregion
                    }
                    else if (!SameWithDatabasePercentage)
                    {
                        #region 2-point interpolate
                        switch (variable)
                        {
                            case Variable.rho:
                                Tlow2 = fluidInfo[ID].DataPoint[itemlow2].rho;
                                break;
                            case Variable.Vs:
                                Tlow2 = fluidInfo[ID].DataPoint[itemlow2].mu;
                                break;
                            case Variable.Cp:
                                Tlow2 = fluidInfo[ID].DataPoint[itemlow2].Cp;
                                break;
                            case Variable.K:
                                Tlow2 = fluidInfo[ID].DataPoint[itemlow2].K;
                                break;
                        }
                        // Linear between the two percentage blocks at the grid temperature.
                        result = Interpolate2(factorPerc, Tlow1, Tlow2);
                        #endregion
                    }
                    else
                    {
                        #region exact results
                        // The point lies on the grid in both axes, so the stored value is returned
                        // unchanged.
                        result = Tlow1;
                        #endregion
                    }
                    return result;
                }
            }

            /// <summary>
            /// Fills Cp, K, rho, mu, Percentage, Pr and IsOil in the object passed in. It reads the
            /// temperature from mixtureData.T as it stands, with no Kelvin shift, so the caller
            /// must set T first. Unlike the single-variable method, a temperature below freezing
            /// raises CalterexException with code 70, and validity is checked only for the corners
            /// of the chosen branch.
            /// </summary>
            public static void GetMixtureDataAllVariables(int ID, double MixtureRatio, MixtureData mixtureData)
            {
                // get all the info in the file
                if (fluidInfo == null)
                    LoadAllMixtures();
                if (fluidInfo[ID] == null)
                    throw new Exception("The given fluid ID is not a valid water mixture");

                // The formula path returns before the Percentage and Pr assignments at the end of
                // this method.
                if (fluidInfo[ID].UsesFormulaInCode)
                {
                    CalculateMixtureFromFormula(ID, mixtureData);
                    mixtureData.IsOil = fluidInfo[ID].IsOil;
                    return;
                }

                mixtureData.IsOil = fluidInfo[ID].IsOil;

                // Computed ahead of time, but only consulted on a cache miss.
                bool ge_pmin = (MixtureRatio >= fluidInfo[ID].PercentageMin);
                bool le_pmax = (MixtureRatio <= fluidInfo[ID].PercentageMax);


                // Find the points above and below the needed value
                int itemInArray;
                // Here the grid index chooses its form by PercentageNumberOfSteps rather than by
                // PercentageStep. Otherwise it uses the same formula and the same example as the
                // single-variable method.
                if (fluidInfo[ID].PercentageNumberOfSteps == 0)
                    itemInArray = Convert.ToInt32(Math.Floor((mixtureData.T - fluidInfo[ID].TemperatureMin) / fluidInfo[ID].TemperatureStep));
                else
                    itemInArray = Convert.ToInt32(Math.Floor((MixtureRatio - fluidInfo[ID].PercentageMin) / fluidInfo[ID].PercentageStep) * fluidInfo[ID].TemperatureNumberOfSteps + Math.Floor((mixtureData.T - fluidInfo[ID].TemperatureMin) / fluidInfo[ID].TemperatureStep));
                int itemlow1 = itemInArray;
                int itemhigh1 = itemlow1 + 1;
                int itemlow2 = itemInArray + fluidInfo[ID].TemperatureNumberOfSteps;
                int itemhigh2 = itemlow2 + 1;
                // run this check only if needed (result has been cached otherwise)
                double FreezingTemperature;
                bool SameWithDatabasePercentage;
                // Starts at 0 and stays 0 when the ratio equals PercentageMax, so the upper block
                // gets no weight.
                double factorPerc = 0;
                // Shares its cache fields with GetMixtureDataSingleVariable.
                if (PreviousMixtureRatio == MixtureRatio && PreviousFluidID == ID)
                {
                    FreezingTemperature = PreviousFreezingTemperature;
                    SameWithDatabasePercentage = PreviousSameWithDatabasePercentage;
                    factorPerc = PreviousFactorPerc;
                }
                else
                {
                    // calculate this before validation below
                    FreezingTemperature = Math.Round(FreezingPoint(ID, MixtureRatio), 6);

                    #region Validate Percentage
                    // Check for valid percentage
                    if (!le_pmax || !ge_pmin)
                    {
                        throw new Exception("The mixture ratio is outside the calculation range for the selected fluid mixture");
                    }
                    #endregion
                    #region percentage interpolate
                    // Interpolate based on percentage
                    if (MixtureRatio != fluidInfo[ID].PercentageMax)
                        factorPerc = (MixtureRatio - fluidInfo[ID].DataPoint[itemlow1].Percentage) / (fluidInfo[ID].DataPoint[itemlow2].Percentage - fluidInfo[ID].DataPoint[itemlow1].Percentage);
                    SameWithDatabasePercentage = (Math.Abs(fluidInfo[ID].DataPoint[itemlow1].Percentage - MixtureRatio) < 0.000001d);
                    PreviousMixtureRatio = MixtureRatio;
                    PreviousFreezingTemperature = FreezingTemperature;
                    PreviousFactorPerc = factorPerc;
                    PreviousSameWithDatabasePercentage = SameWithDatabasePercentage;
                    PreviousFluidID = ID;
                    #endregion
                }

                #region Validate Temperature
                // Check for temperature validation
                if (mixtureData.T < fluidInfo[ID].TemperatureMin || mixtureData.T > fluidInfo[ID].TemperatureMax)
                    throw new Exception("The temperature is outside the calculation range for the selected fluid mixture");
                // Check for freezing temperature
                if (mixtureData.T < FreezingTemperature)
                    throw new CalterexException(Language.Message.ValidationOfFreezingTemp, 70);
                #endregion

                // Same 1e-6 grid tolerance as for percentage.
                bool SameWithDatabaseTemperature = (Math.Abs(fluidInfo[ID].DataPoint[itemlow1].T - mixtureData.T) < 0.000001d);
                double factorT = 0;
                // Left at 0 at TemperatureMax, so itemhigh1 gets no weight there.
                if (mixtureData.T < fluidInfo[ID].TemperatureMax)
                    factorT = (mixtureData.T - fluidInfo[ID].DataPoint[itemlow1].T) / (fluidInfo[ID].DataPoint[itemhigh1].T - fluidInfo[ID].DataPoint[itemlow1].T);

                // All four corners must be valid before they are blended.
                if (!SameWithDatabaseTemperature && !SameWithDatabasePercentage)
                {
                    #region Check if Valid
                    // Check for data exist/NaN
                    if (!fluidInfo[ID].DataPoint[itemlow1].IsValid || !fluidInfo[ID].DataPoint[itemhigh1].IsValid || !fluidInfo[ID].DataPoint[itemlow2].IsValid || !fluidInfo[ID].DataPoint[itemhigh2].IsValid)
                        throw new CalterexException(Language.Message.NoFluidDataError, 1000);
                    // Interpolates each of Cp, K, rho and mu separately through the scalar
                    // Interpolate4.
                    Interpolate4(factorT, factorPerc, mixtureData, fluidInfo[ID].DataPoint[itemlow1], fluidInfo[ID].DataPoint[itemhigh1], fluidInfo[ID].DataPoint[itemlow2], fluidInfo[ID].DataPoint[itemhigh2]);
                    #endregion
                }
                else if (!SameWithDatabaseTemperature)
                {
                    #region Check if Valid
                    // Check for data exist/NaN
                    if (SameWithDatabasePercentage && (!fluidInfo[ID].DataPoint[itemlow1].IsValid || !fluidInfo[ID].DataPoint[itemhigh1].IsValid))
                        throw new CalterexException(Language.Message.NoFluidDataError, 1000);
                    // The SameWithDatabasePercentage test in the check above is always true here,
                    // since the first branch took every case where it was false together with an
                    // off-grid temperature.
                    Interpolate2(factorT, mixtureData, fluidInfo[ID].DataPoint[itemlow1], fluidInfo[ID].DataPoint[itemhigh1]);
                    #endregion
                }
                else if (!SameWithDatabasePercentage)
                {
                    #region Check if Valid
                    // Check for data exist/NaN
                    if (SameWithDatabaseTemperature && (!fluidInfo[ID].DataPoint[itemlow1].IsValid || !fluidInfo[ID].DataPoint[itemlow2].IsValid))
                        throw new CalterexException(Language.Message.NoFluidDataError, 1000);
                    // Likewise, SameWithDatabaseTemperature is always true in this branch.
                    Interpolate2(factorPerc, mixtureData, fluidInfo[ID].DataPoint[itemlow1], fluidInfo[ID].DataPoint[itemlow2]);
                    #endregion
                }
                else
                {
                    #region exact results
                    // Check for data exist/NaN
                    if (!fluidInfo[ID].DataPoint[itemlow1].IsValid)
                        throw new CalterexException(Language.Message.NoFluidDataError, 1000);
                    // The point lies exactly on a grid point, so its stored properties are copied
                    // directly.
                    mixtureData.Cp = fluidInfo[ID].DataPoint[itemlow1].Cp;
                    mixtureData.K = fluidInfo[ID].DataPoint[itemlow1].K;
                    mixtureData.rho = fluidInfo[ID].DataPoint[itemlow1].rho;
                    mixtureData.mu = fluidInfo[ID].DataPoint[itemlow1].mu;
                    #endregion
                }
                mixtureData.Percentage = MixtureRatio;
                // Pr is derived from the final properties, not interpolated. For example, Cp 4
                // with mu 0.002 and K 0.5 gives 0.016.
                mixtureData.Pr = mixtureData.Cp * (mixtureData.mu / mixtureData.K);
            }
            ///<summary>
            /// interpolation of properties using 2 points
            ///</summary> 
            private static void Interpolate2(double factor, MixtureData mixtureData, MixtureData dataLow, MixtureData dataHigh)
            {
                // Writes only Cp, K, rho and mu. T, Percentage, Pr and IsValid of the output are
                // left for the caller.
                mixtureData.Cp = dataLow.Cp + (dataHigh.Cp - dataLow.Cp) * factor;
                mixtureData.K = dataLow.K + (dataHigh.K - dataLow.K) * factor;
                mixtureData.rho = dataLow.rho + (dataHigh.rho - dataLow.rho) * factor;
                mixtureData.mu = dataLow.mu + (dataHigh.mu - dataLow.mu) * factor;
            }
            ///<summary>
            /// 2d interpolation  of properties using 4 points
            ///</summary>  
            private static void Interpolate4(double factorT, double factorPerc, MixtureData mixtureData,
                MixtureData PercLow_TLow, MixtureData PercLow_THigh, MixtureData PercHigh_TLow, MixtureData PercHigh_THigh)
            {
                // Each property is blended with the same two factors. The corner arguments map to
                // the scalar overload so that factorT works within a percentage block and
                // factorPerc works across blocks.
                mixtureData.Cp = Interpolate4(factorT, factorPerc, PercLow_TLow.Cp, PercLow_THigh.Cp, PercHigh_TLow.Cp, PercHigh_THigh.Cp);
                mixtureData.K = Interpolate4(factorT, factorPerc, PercLow_TLow.K, PercLow_THigh.K, PercHigh_TLow.K, PercHigh_THigh.K);
                mixtureData.rho = Interpolate4(factorT, factorPerc, PercLow_TLow.rho, PercLow_THigh.rho, PercHigh_TLow.rho, PercHigh_THigh.rho);
                mixtureData.mu = Interpolate4(factorT, factorPerc, PercLow_TLow.mu, PercLow_THigh.mu, PercHigh_TLow.mu, PercHigh_THigh.mu);
            }
            ///<summary>
            /// 2d interpolation  of property using 2 points
            ///</summary>
            private static double Interpolate2(double factor, double dataLow, double dataHigh)
            {
                // Example: low 2, high 6 and factor 0.25 give 3. A factor of 0 returns dataLow
                // exactly, and a factor outside 0 to 1 extrapolates.
                return dataLow + (dataHigh - dataLow) * factor;
            }

            ///<summary>
            /// 2d interpolation  of property using 4 points
            ///</summary>
            private static double Interpolate4(double factorFirst, double factorSecond, double FirstLow_SecondLow, double FirstLow_SecondHigh, double FirstHigh_SecondLow, double FirstHigh_SecondHigh)
            {
                // x blends the second pair and y the first pair, both by factorFirst. The return
                // line then blends from y to x by factorSecond.
                double x = factorFirst * (FirstHigh_SecondHigh - FirstHigh_SecondLow) + FirstHigh_SecondLow;
                double y = factorFirst * (FirstLow_SecondHigh - FirstLow_SecondLow) + FirstLow_SecondLow;
                // interpolate using factor
                return factorSecond * (x - y) + y;
            }
            /// <summary>
            /// A single static flag backed by _IsOil. It is separate from the per-fluid IsOil
            /// values that the lookups above copy into MixtureData.
            /// </summary>
            public static bool IsOil { get { return _IsOil; } set { _IsOil = value; } }
        }
        #endregion

        #region DataBaseCode
        partial class Database
        {
            /// <summary>
            /// Static, so these loaded tables are shared by every CoilNEW instance in the process.
            /// </summary>
            private static bool databaseLoaded = false;
            private static Database.GeometryType[] geometryTypes;
            private static Database.Material[] materials;
            private static Database.ManifoldGroup[] manifoldGroups;
            private static Database.TubeDiameter[] tubeDiameters;
            private static Database.TubeGrooved[] groovedTubes;
            private static Database.TRandETableGroup[] tRandETableGroups;
            private static Database.DistributorDimension[] distributorDimensions;
            private static Database.Geometry[] geometries;
            private static Database.Fin[] fins;
            private static int passwordID;

            #region Data Loading
            /// <summary>
            /// Turns the distributor table into an array indexed directly by circuit count. Each
            /// diameter column is rounded to 6 decimals.
            /// </summary>
            private static DistributorDimension[] LoadDistributorDimensions(System.Data.DataTable tblDistributor)
            {
                List<DistributorDimension> arrayListInner = new List<DistributorDimension>();
                try
                {
                    // read all data and put into native datastructure
                    for (int i = 0; i < tblDistributor.Rows.Count; i++)
                    {
                        int circuitCount = Convert.ToInt32(tblDistributor.Rows[i]["CircuitCount"]);
                        double tubeDiameter1_4 = Math.Round(Convert.ToDouble(tblDistributor.Rows[i]["TubeDia1_4"]), 6);
                        double tubeDiameter3_16 = Math.Round(Convert.ToDouble(tblDistributor.Rows[i]["TubeDia3_16"]), 6);
                        double tubeDiameter5_16 = Math.Round(Convert.ToDouble(tblDistributor.Rows[i]["TubeDia5_16"]), 6);
                        // The constructor receives the diameters in the order 3/16, 1/4, 5/16,
                        // which differs from the order the columns are read.
                        arrayListInner.Add(new DistributorDimension(circuitCount, tubeDiameter3_16, tubeDiameter1_4, tubeDiameter5_16));
                    }
                    // sort for searching, (circuitCount used for sorting)
                    int maxValue = 0;
                    // The largest circuit count fixes the array length. An empty table gives a
                    // length-1 array holding only null.
                    for (int i = 0; i < arrayListInner.Count; i++)
                    {
                        if (arrayListInner[i].circuitCount > maxValue)
                            maxValue = arrayListInner[i].circuitCount;
                    }
                    // Counts with no row stay null. If two rows share a count, the later row wins.
                    DistributorDimension[] returnArray = new DistributorDimension[maxValue + 1];
                    for (int i = 0; i < arrayListInner.Count; i++)
                    {
                        returnArray[arrayListInner[i].circuitCount] = arrayListInner[i];
                    }
                    return returnArray;
                }
                catch
                {
                    // Any failure becomes code 2002, including a missing column, an unconvertible
                    // value, or a negative circuit count that indexes outside the array.
                    throw new CalterexException(Language.Message.DatabaseTblDistributorNotLoaded, 2002);
                }
            }

            /// <summary>
            /// Hashes the password and returns the PasswordID of the single table row whose Hash
            /// column matches the result.
            /// </summary>
            public static int CheckPassword(System.Data.DataTable tblPassword, string password)
            {
                byte[] combinedData;
                byte[] hash;
                try
                {
                    // UnicodeEncoding encodes the text as UTF-16 little-endian without a byte
                    // order mark. A null password makes GetBytes throw, which is reported as a
                    // missing password.
                    combinedData = new UnicodeEncoding().GetBytes(password);
                    hash = new System.Security.Cryptography.SHA256Managed().ComputeHash(combinedData);
                }
                catch
                {
                    throw new Exception("Password was not given.");
                }

                string hashStr = "";
                // Each byte becomes two lowercase hex digits, so a SHA-256 hash gives 64
                // characters to compare with the Hash column.
                foreach (byte oneByte in hash)
                {
                    hashStr += string.Format("{0:x2}", oneByte);
                }
                try
                {
                    System.Data.DataRow[] rows = tblPassword.Select("Hash='" + hashStr + "'");
                    // No match, or more than one match, both count as an incorrect password (code
                    // 1111).
                    if (rows.Length != 1)
                        throw new CalterexException(Language.Message.PasswordIncorrect, 1111);
                    int password_ID = Convert.ToInt32(rows[0]["PasswordID"]);

                    try
                    {
                        string filename1 = "C:\\CalterexDataRequest\\LordeRioDLLConfiguration.txt";
                        // The file is only written if it already exists, and it is overwritten
                        // rather than appended to.
                        if (File.Exists(filename1))
                        {
                            using (StreamWriter writer = new StreamWriter(filename1, false, Encoding.UTF8))
                            {
                                string dateFormat = "yyyy.MM.dd HH:mm:ss";
                                // Writes one pipe-separated line with the version of the assembly
                                // holding CoilProperties, the ID, the local time, and the full
                                // names of the entry and calling assemblies. If there is no
                                // managed entry assembly, GetEntryAssembly returns null and the
                                // exception is swallowed by the empty catch below.
                                writer.WriteLine("Selleno.LordeRio.DLL|" + Assembly.GetAssembly(typeof(CoilProperties)).GetName().Version.ToString() + "|CID=" + password_ID + "|" + System.DateTime.Now.ToString(dateFormat) + "|" + System.Reflection.Assembly.GetEntryAssembly().GetName().FullName + "|" + Assembly.GetCallingAssembly().GetName().FullName);
                                writer.Close();
                            }
                        }
                    }
                    catch
                    {
                    }
                    // Returned even when the write above failed.
                    return password_ID;
                }
                catch (CalterexException)
                {
                    // Rethrown so that the 1111 code above is not replaced by the generic one
                    // below.
                    throw;
                }
                catch
                {
                    // Any other failure, such as a bad filter expression or a missing column,
                    // becomes code 2004.
                    throw new CalterexException(Language.Message.DatabaseTblManifoldNotLoaded, 2004);
                }
            }

            /// <summary>
            /// Turns the grooved-tube table into an array indexed by TubeID. Each row is linked to
            /// a diameter ID by matching its diameter name against the loaded diameters.
            /// </summary>
            private static TubeGrooved[] LoadGroovedTubes(System.Data.DataTable tblTubeGrooved, TubeDiameter[] TubeDiameters)
            {
                List<TubeGrooved> arrayListInner = new List<TubeGrooved>();
                try
                {
                    // read all data and put into native datastructure
                    for (int i = 0; i < tblTubeGrooved.Rows.Count; i++)
                    {
                        int tubeID = Convert.ToInt32(tblTubeGrooved.Rows[i]["TubeID"]);
                        string tubeName = tblTubeGrooved.Rows[i]["TubeDiameterName"].ToString();
                        double thickness = Math.Round(Convert.ToDouble(tblTubeGrooved.Rows[i]["TubeThickness"]), 6);
                        int grooveCount = Convert.ToInt32(tblTubeGrooved.Rows[i]["grooveCount"]);
                        double grooveHeight = Math.Round(Convert.ToDouble(tblTubeGrooved.Rows[i]["grooveHeight"]), 6);
                        double apexAngle = Math.Round(Convert.ToDouble(tblTubeGrooved.Rows[i]["apexAngle"]), 6);
                        double helixAngle = Math.Round(Convert.ToDouble(tblTubeGrooved.Rows[i]["helixAngle"]), 6);
                        double weightPerMeter = Math.Round(Convert.ToDouble(tblTubeGrooved.Rows[i]["weightPerMeter"]), 6);
                        double thicknessBig = Math.Round(Convert.ToDouble(tblTubeGrooved.Rows[i]["TubeThicknessBig"]), 6);
                        // match diameter id
                        int tubeDiameterID = 0;
                        // Entries may be null because the diameter array is indexed by ID with
                        // gaps. The first diameter whose name matches wins.
                        for (int j = 0; j < TubeDiameters.Length; j++)
                        {
                            if (TubeDiameters[j] != null && tblTubeGrooved.Rows[i]["TubeDiameterName"].ToString() == TubeDiameters[j].name)
                            {
                                tubeDiameterID = TubeDiameters[j].ID;
                                break;
                            }
                        }
                        // Zero means no name matched, so a diameter whose own ID is 0 is also
                        // treated as unmatched.
                        if (tubeDiameterID == 0)
                        {
                            throw new CalterexException(Language.Message.DatabaseTubeGroovedDiameterNotSupported, 2007);
                        }
                        arrayListInner.Add(new TubeGrooved(tubeID, tubeName, thickness, grooveCount, grooveHeight, tubeDiameterID, apexAngle, helixAngle, weightPerMeter, thicknessBig));
                    }
                    // sort for searching, (tubeID used for sorting)
                    int maxValue = 0;
                    for (int i = 0; i < arrayListInner.Count; i++)
                    {
                        if (arrayListInner[i].ID > maxValue)
                            maxValue = arrayListInner[i].ID;
                    }
                    // Same layout as the distributor array: the length is the largest ID plus one,
                    // missing IDs are null, and the later of any duplicates wins.
                    TubeGrooved[] returnArray = new TubeGrooved[maxValue + 1];
                    for (int i = 0; i < arrayListInner.Count; i++)
                    {
                        returnArray[arrayListInner[i].ID] = arrayListInner[i];
                    }
                    return returnArray;
                }
                catch (CalterexException)
                {
                    // Keeps code 2007 for an unknown diameter instead of folding it into 2008.
                    throw;
                }
                catch (Exception)
                {
                    throw new CalterexException(Language.Message.DatabaseTblTubeGroovedNotLoaded, 2008);
                }
            }

            /// <summary>
            /// Builds one group per TRandETableType value, each holding the table rows for that
            /// geometry group indexed by manifold diameter ID.
            /// </summary>
            private static TRandETableGroup[] LoadTRandE(System.Data.DataTable tblTRandE)
            {
                try
                {
                    // Enum.GetValues returns the values sorted by unsigned magnitude. The loop
                    // starts at 1, so the smallest value gets no group and its slot stays null.
                    Array values = Enum.GetValues(typeof(TRandETableType));
                    // Sized by the number of enum members but indexed by each member's integer
                    // value. A value at or above that count indexes outside the array, which ends
                    // up as code 2002.
                    TRandETableGroup[] returnArray = new TRandETableGroup[values.Length];
                    for (int i = 1; i < values.Length; i++)
                    {
                        int thisKey = (int)values.GetValue(i);
                        List<TRandEData> arrayListInner = new List<TRandEData>();
                        // Only rows whose GeometryGroupID equals the enum value are taken, sorted
                        // by ManifoldDiameterID.
                        System.Data.DataRow[] rows = tblTRandE.Select("GeometryGroupID=" + thisKey, "ManifoldDiameterID ASC");
                        for (int j = 0; j < rows.Length; j++)
                        {
                            int ManifoldDiameterID = Convert.ToInt32(rows[j]["ManifoldDiameterID"]);
                            double E = Math.Round(Convert.ToDouble(rows[j]["E"]), 6);
                            // Slots 1 to 12 come from the columns Row1 to Row12. Slot 0 stays 0,
                            // so the row number can be used as the index.
                            double[] Row1 = new double[13];
                            for (int k = 1; k < Row1.Length; k++)
                            {
                                Row1[k] = Math.Round(Convert.ToDouble(rows[j]["Row" + k]), 6);
                            }
                            arrayListInner.Add(new TRandEData(Row1, E, ManifoldDiameterID));
                        }
                        // find the largest manifold diameter ID
                        int maxDiamID = 0;
                        for (int j = 0; j < arrayListInner.Count; j++)
                        {
                            if (arrayListInner[j].ManifoldDiameterID > maxDiamID)
                                maxDiamID = arrayListInner[j].ManifoldDiameterID;
                        }
                        // Indexed by ManifoldDiameterID, with gaps left null and the later of any
                        // duplicates winning. A group with no rows gets a length-1 array.
                        TRandEData[] specificArray = new TRandEData[maxDiamID + 1];
                        for (int j = 0; j < arrayListInner.Count; j++)
                        {
                            specificArray[arrayListInner[j].ManifoldDiameterID] = arrayListInner[j];
                        }
                        returnArray[thisKey] = new TRandETableGroup((TRandETableType)thisKey, specificArray);

                    }
                    return returnArray;
                }
                catch
                {
                    // Every failure in this loader, including a missing Row column, becomes code
                    // 2002.
                    throw new CalterexException(Language.Message.DatabaseTblTRandENotLoaded, 2002);
                }
            }
            #endregion
        }
        #endregion
    }
}
