/*
 * Checks coil input values and computes condenser heat transfer over a coil split into
 * NrOfIntervals segments. Point arrays hold NrOfIntervals+1 boundary states of air and
 * refrigerant, and interval arrays hold one value set per segment. Temperature, property, air-side
 * and fluid-side methods fill these arrays in place. StepByStepCondenserTotalValues then reads
 * each interval's qtotal, U, hAir and hFluid and writes sums and area-weighted averages into a
 * TotalData. Property lookups go through refpropObject, and failed checks throw CalterexException
 * with localized message arguments and an error number.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Security.AccessControl;
using Selleno.LordeRio;

namespace Selleno.LordeRio
{
    public partial class CoilNEW:Coil_Interface
    {
        #region Private Methods

        #region ValidateParameter

        /// <summary>
        /// Checks value against three rules in a fixed order and throws on the first that fails: a
        /// fractional part when isDecimal is false, then value below minValue, then value above
        /// maxValue. Both bounds are inclusive, so value == minValue passes. For example, value 2.5
        /// with isDecimal false raises ValidationNotDecimal even if 2.5 is also out of range.
        /// </summary>
        private void ValidateParameter(double value, Language.Message message, int LanguageID, string varUnit, bool isDecimal, double minValue, double maxValue, int ErrorNumber)
        {

            // On a double, value % 1 is the fractional part, so 3.0 and -3.0 pass and 2.5 fails.
            // NaN gives NaN here, which is != 0, so it fails this rule. With isDecimal true, NaN
            // passes all three checks because every comparison with NaN is false.
            if (!isDecimal && value % 1 != 0)
            {
                Language.Message messageParameter = Language.Message.ValidationNotDecimal;

                List<string> messageArray = new List<string>();
                // The first message argument is always the localized parameter name, followed by
                // the offending value and its unit.
                messageArray.Add(Language.GetMessage(message, LanguageID));
                messageArray.Add(value.ToString());
                messageArray.Add(varUnit);

                throw new CalterexException(messageParameter, messageArray, ErrorNumber);
            }
            if (value < minValue)
            {
                Language.Message messageParameter = Language.Message.ValidationMinimumParameter;

                List<string> messageArray = new List<string>();
                messageArray.Add(Language.GetMessage(message, LanguageID));
                // Argument order is name, limit, unit, actual value, unit. The maximum branch
                // below uses the same order with maxValue.
                messageArray.Add(minValue.ToString());
                messageArray.Add(varUnit);
                messageArray.Add(value.ToString());
                messageArray.Add(varUnit);

                throw new CalterexException(messageParameter, messageArray, ErrorNumber);
            }
            if (value > maxValue)
            {
                Language.Message messageParameter = Language.Message.ValidationMaximumParameter;

                List<string> messageArray = new List<string>();
                messageArray.Add(Language.GetMessage(message, LanguageID));
                messageArray.Add(maxValue.ToString());
                messageArray.Add(varUnit);
                messageArray.Add(value.ToString());
                messageArray.Add(varUnit);

                throw new CalterexException(messageParameter, messageArray, ErrorNumber);
            }
        }

        /// <summary>
        /// Passes only if value exactly equals one entry of possibleValues, compared with == on
        /// doubles. For example, with {0.5, 1}, the value 1.0 passes but 0.9999999 fails. An empty
        /// array always throws ValidationParameterSet.
        /// </summary>
        private void ValidateParameter(double value, Language.Message message, int LanguageID, string varUnit, double[] possibleValues, int ErrorNumber)
        {
            bool isIn = false;

            for (int i = 0; i < possibleValues.Length; i++)
            {
                if (possibleValues[i] == value)
                {
                    isIn = true;
                    break;
                }
            }
            if (!isIn)
            {
                Language.Message messageParameter = Language.Message.ValidationParameterSet;

                List<string> messageArray = new List<string>();
                messageArray.Add(Language.GetMessage(message, LanguageID));
                messageArray.Add(value.ToString());
                messageArray.Add(varUnit);

                throw new CalterexException(messageParameter, messageArray, ErrorNumber);
            }
        }

        #endregion

        #region ValidateCoolPadAirOutlet

        /// <summary>
        /// The checks depend on CoilType and ModeFluidFlow. Types 1 and 7 compare the cool-pad
        /// outlet air with fluid temperatures, type 4 compares it with the subcooled condensation
        /// temperature, and every other type returns without checking.
        /// </summary>
        private void ValidateCoolPadOutletCond(CoilInputNEW input, Air CoolPadAir)
        {

            if ((input.CoilType == 1) || (input.CoilType == 7))
            {
                // Outside modes 3 and 4, the air must be strictly cooler than FldTemperatureInlet,
                // so equal temperatures fail with error 66.
                if ((CoolPadAir.o.T >= input.FldTemperatureInlet) && (input.ModeFluidFlow != 3 && input.ModeFluidFlow != 4))
                    throw new CalterexException(Language.Message.CoolPadAirOutletHigherThanFluidInlet, 66);

                // In mode 2 the air must also be strictly below FldTemperatureOutlet, and the
                // fluid must cool as it flows, with inlet strictly above outlet (error 68).
                if (input.ModeFluidFlow == 2)
                {
                    if (CoolPadAir.o.T >= input.FldTemperatureOutlet)
                        throw new CalterexException(Language.Message.CoolPadAirOutletHigherThanFluidOutlet, 67);
                    if (input.FldTemperatureInlet <= input.FldTemperatureOutlet)
                        throw new CalterexException(Language.Message.FluidInletLowerThanOutlet, 68);
                }

                // Modes 3 and 4 skip the inlet check above and test only against
                // FldTemperatureOutlet.
                if ((input.ModeFluidFlow == 3) || (input.ModeFluidFlow == 4))
                {
                    if (CoolPadAir.o.T >= input.FldTemperatureOutlet)
                        throw new CalterexException(Language.Message.CoolPadAirOutletHigherThanFluidOutlet, 67);
                }
            }
            else if (input.CoilType == 4)
            {
                // Condensation minus subcooling must stay strictly above the pad air. For example,
                // condensation 45 and subcooling 5 with air at 40 gives 40 <= 40 and throws error
                // 69, while air at 39.9 passes.
                if ((input.FldTemperatureCondensation - input.FldTemperatureSubCooling) <= CoolPadAir.o.T)
                    throw new CalterexException(Language.Message.ValidationCondenserSubCoolingCoolPadAirOutlet, 69);
            }
        }

        #endregion

        #region StepByStepCondenserPointTemperature, CondenserAirAndFluidProperties, CondenserIntervalCapacityAndLMTD, CondenserTotalValues

        /// <summary>
        /// Fills the interior temperatures of points 1..NrOfIntervals-1 from the two end points,
        /// which must already be set and are not changed. The profile is exponential in the
        /// fractional position, built from the log-mean of the end differences, so each curve meets
        /// both end values.
        /// </summary>
        private void StepByStepCondenserPointTemperature(Air air, PointData[] point, int NrOfIntervals)
        {
            int condenserIndex = NrOfIntervals;
            // tcondenser and tondenser are the fluid-minus-air differences at index NrOfIntervals
            // and index 0. tair and tfluid are the total drops of air and fluid from index 0 to
            // the last index.
            double tcondenser = point[condenserIndex].fluid.T - point[condenserIndex].air.T;
            double tair = point[0].air.T - point[condenserIndex].air.T;
            double tfluid = point[0].fluid.T - point[condenserIndex].fluid.T;
            double tondenser = point[0].fluid.T - point[0].air.T;

            double tm;
            double const_a;

            // The log mean is used only when the end differences differ by more than 0.1;
            // otherwise the ratio would be near 1 and the log near 0. For example, differences 10
            // and 4 give tm = 6 / ln 2.5 ≈ 6.55.
            if (Math.Abs(tondenser - tcondenser) > 0.1)
                tm = (tondenser - tcondenser) / Math.Log((tondenser / tcondenser));
            else
                tm = tondenser;

            for (int i = 1; i < NrOfIntervals; i++)
            {
                // Fractional position along the coil. For example, NrOfIntervals 10 and i 3 give k
                // = 0.3.
                double k = i * 1.0 / (double)NrOfIntervals;
                double t1;
                double t2;
                if (Math.Abs(tondenser - tcondenser) > 0.1)
                {
                    // tondenser - tcondenser equals tfluid - tair, so the 0.1 guard above also
                    // keeps this denominator away from zero. const_k1 and const_k2 are scaled so
                    // that at k = 1 the drops equal tair and tfluid exactly.
                    const_a = tm / (tfluid - tair);
                    double const_k1 = tair / (1 - Math.Exp(-1 / const_a));
                    double const_k2 = tfluid / (1 - Math.Exp(-1 / const_a));
                    t1 = const_k1 * (1 - Math.Exp(-k / const_a));
                    t2 = const_k2 * (1 - Math.Exp(-k / const_a));
                }
                else
                {
                    // When the end differences are nearly equal, both temperatures fall linearly
                    // with position.
                    t1 = k * tair;
                    t2 = k * tfluid;
                }

                // Each interior temperature is the index-0 value minus the cumulative drop, so
                // both fall along the index when the total drops are positive.
                point[i].air.T = point[0].air.T - t1;
                point[i].fluid.T = point[0].fluid.T - t2;

                // Copies the inlet humidity ratio air.i.w onto points 0 through NrOfIntervals-2 as
                // the loop advances.
                point[i - 1].air.w = air.i.w;
            }
        }

        /// <summary>
        /// Air properties are filled at every point. Fluid properties are filled according to which
        /// end state the point arrays match: air.o.T at index 0, air.i.T at the last index, or
        /// pointSH's last air temperature. These tests use exact double equality, so a point set
        /// that matches none of them gets no fluid properties here.
        /// </summary>
        private void StepByStepCondenserAirAndFluidProperties(Air air, Refrigerant fluid, PointData[] point, int NrOfIntervals, CoilProperties coil, PointData[] pointSH)
        {
            for (int i = 0; i < NrOfIntervals + 1; i++)
            {
                RefpropInterpolation.RefrigerantData refrigerant = new RefpropInterpolation.RefrigerantData();
                refrigerant.P = air.Patmosphere;
                refrigerant.T = point[i].air.T;
                // Fluid ID 1 is used for air properties throughout this file, at atmospheric
                // pressure and the point's air temperature. The call fills rho, k, mu and Cp on
                // the object passed in.
                refpropObject.TemperaturePressure(1, refrigerant);

                double pws = AirCalculations.Pws(point[i].air.T_K);

                point[i].air.rho = refrigerant.rho * (1 + air.i.w);
                // Density comes from atmospheric pressure over the point's absolute temperature,
                // adjusted by the point's humidity ratio w. It is this expression's result that
                // stays in rho.
                point[i].air.rho = 28.96 * air.Patmosphere / 8314.41 / point[i].air.T_K * (point[i].air.w + 1) / (1 + point[i].air.w * 28.96 / 18.02);
                point[i].air.k = refrigerant.k;
                point[i].air.mu = refrigerant.mu;
                point[i].air.Cp = refrigerant.Cp;
                // The Prandtl number is derived from the looked-up viscosity, heat capacity and
                // conductivity.
                point[i].air.Pr = point[i].air.mu * point[i].air.Cp / point[i].air.k;
                point[i].air.H = AirCalculations.H(point[i].air.T_K, air.i.w);
                // Face velocity is mass flow over the looked-up density and the total face area.
                // For example, mf 2, rho 1.2 and face area 1 give v ≈ 1.667, and vf gives back the
                // volume flow v × area.
                point[i].air.v = air.mf / refrigerant.rho / coil.faceAreaTotal;
                point[i].air.vf = point[i].air.v * coil.faceAreaTotal;
                point[i].air.w = air.i.w;
            }

            for (int i = 0; i < NrOfIntervals + 1; i++)
            {
                RefpropInterpolation.RefrigerantData tmpFluid;
                if (point[0].air.T == air.o.T)
                {
                    // In this branch, points 0..NrOfIntervals-1 are looked up at pressure
                    // fluid.d.P, and the last point takes the stored fluid.d state directly.
                    if (i < NrOfIntervals)
                    {
                        tmpFluid = new RefpropInterpolation.RefrigerantData();
                        tmpFluid.P = fluid.d.P;
                        tmpFluid.T = point[i].fluid.T;
                        refpropObject.TemperaturePressure(fluid.ID, tmpFluid);

                        point[i].fluid.rho = tmpFluid.rho;
                        point[i].fluid.Cp = tmpFluid.Cp;
                        point[i].fluid.K = tmpFluid.k;
                        point[i].fluid.mu = tmpFluid.mu;
                        point[i].fluid.Pr = tmpFluid.Pr;
                        point[i].fluid.H = tmpFluid.H;
                    }
                    else
                    {
                        point[i].fluid.rho = fluid.d.rho;
                        point[i].fluid.Cp = fluid.d.Cp;
                        point[i].fluid.K = fluid.d.k;
                        point[i].fluid.mu = fluid.d.mu;
                        point[i].fluid.Pr = fluid.d.Pr;
                        point[i].fluid.H = fluid.d.H;
                    }
                }
                else if (point[NrOfIntervals].air.T == air.i.T)
                {
                    // A zero Tsubcooling returns from the whole method at the first index, leaving
                    // all fluid properties untouched.
                    if (fluid.Tsubcooling == 0) //When no subcooling and t with no subscript
                    {
                        return;
                    }
                    else if (i == 0) //if there is subcooling and t with subscript
                    {
                        // With subcooling, index 0 takes the stored fluid.b state, and the other
                        // points are looked up at fluid.d.P.
                        point[i].fluid.rho = fluid.b.rho;
                        point[i].fluid.Cp = fluid.b.Cp;
                        point[i].fluid.K = fluid.b.k;
                        point[i].fluid.mu = fluid.b.mu;
                        point[i].fluid.Pr = fluid.b.Pr;
                        point[i].fluid.H = fluid.b.H;
                    }
                    else
                    {
                        //through refprop get values
                        try
                        {
                            tmpFluid = new RefpropInterpolation.RefrigerantData();
                            tmpFluid.P = fluid.d.P;
                            tmpFluid.T = point[i].fluid.T;
                            refpropObject.TemperaturePressure(fluid.ID, tmpFluid);

                            point[i].fluid.rho = tmpFluid.rho;
                            point[i].fluid.Cp = tmpFluid.Cp;
                            point[i].fluid.K = tmpFluid.k;
                            point[i].fluid.mu = tmpFluid.mu;
                            point[i].fluid.Pr = tmpFluid.Pr;
                            point[i].fluid.H = tmpFluid.H;
                            // Surface tension ST is copied only in this branch.
                            point[i].fluid.ST = tmpFluid.ST;

                        }
                        catch
                        {
                            // Any exception from the lookup is replaced by
                            // CondenserOutletInTwoPhase with error 42, and the original exception
                            // is not kept.
                            throw new CalterexException(Language.Message.CondenserOutletInTwoPhase, 42);
                        }
                    }
                }
                else if (point[0].air.T == pointSH[NrOfIntervals].air.T)
                {
                    // A point set whose index-0 air temperature matches pointSH's last point
                    // returns at once without setting fluid properties.
                    return;
                }   
            }
        }

        /// <summary>
        /// Interval capacity is air mass flow times the air enthalpy drop from point i-1 to point
        /// i, and it is positive when enthalpy falls along the index. For example, mf 1.5 with H 50
        /// then 46 gives qtotal 6 in the units of mf × H.
        /// </summary>
        private void StepByStepCondenserIntervalCapacityAndLMTD(Air air, Refrigerant fluid, PointData[] point, IntervalData[] interval, int NrOfIntervals)
        {
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                interval[i - 1].qtotal = air.mf * (point[i - 1].air.H - point[i].air.H);
            }
        }

        /// <summary>
        /// Requires qtotal, U, hFluid and hAir to be set on every interval beforehand. It sums
        /// capacities, derives each interval's mean temperature difference and required area,
        /// computes a whole-coil corrected mean difference, and forms area-weighted averages.
        /// </summary>
        private void StepByStepCondenserTotalValues(int NrOfIntervals, PointData[] point, IntervalData[] interval, Air air, Refrigerant fluid, CoilProperties coil, TotalData total)
        {
            total.requiredSurface = 0;
            total.UArea = 0;
            total.q = 0;
            total.hAirArea = 0;
            total.hFluidArea = 0;

            double one;
            double two;

            for (int i = 0; i < NrOfIntervals; i++)
            {
                total.q = total.q + interval[i].qtotal;
            }

            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                one = point[i - 1].fluid.T - point[i - 1].air.T;
                two = point[i].fluid.T - point[i].air.T;

                // Per interval, a log-mean difference is used unless the end differences are
                // within 1e-6. For example, 8 and 5 give 3 / ln 1.6 ≈ 6.38. If the two differences
                // have opposite signs, the log argument is negative and Math.Log returns NaN.
                if (Math.Abs(one - two) > 0.000001)
                {
                    interval[i - 1].dtmx = (one - two) / Math.Log(one / two);
                }
                else
                {
                    interval[i - 1].dtmx = one;
                }

                // Area is the interval capacity over U × dtmx. For example, qtotal 2000, U 40 and
                // dtmx 6.38 give about 7.84.
                interval[i - 1].area = interval[i - 1].qtotal / (interval[i - 1].U * interval[i - 1].dtmx);
            }

            one = point[0].fluid.T - point[0].air.T;
            two = point[NrOfIntervals].fluid.T - point[NrOfIntervals].air.T;

            double tm = 0;
            // Exact equality of the end differences falls back to the difference itself, which
            // avoids 0/0.
            if (one == two)
                tm = one;
            else
                tm = (one - two) / Math.Log(one / two);

            // S and R are the fluid drop and the air change, each taken over the difference
            // between fluid at index 0 and air at the last index. X is clamped to at least 1e-300,
            // so ln(1/X) stays finite.
            double S = (point[0].fluid.T - point[NrOfIntervals].fluid.T) / (point[0].fluid.T - point[NrOfIntervals].air.T);
            double R = (point[0].air.T - point[NrOfIntervals].air.T) / (point[0].fluid.T - point[NrOfIntervals].air.T);
            double X;
            double A;
            if (point[0].fluid.T == point[NrOfIntervals].fluid.T)
                X = 1d;
            else
                X = Math.Max(1 - R / S * Math.Log(1 / (1 - S)), Math.Pow(10, -300));
            if (point[0].fluid.T == point[NrOfIntervals].fluid.T)
                A = 1;
            else
                A = R / Math.Log(1 / X);

            // When the fluid temperature differs between the ends, the log mean is replaced by A ×
            // (fluid at 0 − air at end). For example, fluid 50→40 with air 35→20 gives S ≈ 0.333,
            // R = 0.5, X ≈ 0.392, A ≈ 0.534 and tm ≈ 16.0, against a plain log mean of about 17.4.
            if (!(point[0].fluid.T == point[NrOfIntervals].fluid.T))
                tm = A * (point[0].fluid.T - point[NrOfIntervals].air.T);

            total.dtm = tm;

            for (int i = 0; i < NrOfIntervals; i++)
            {
                total.UArea = total.UArea + interval[i].area * interval[i].U;
                total.requiredSurface = total.requiredSurface + interval[i].area;
                total.hFluidArea = total.hFluidArea + interval[i].hFluid * interval[i].area;
                total.hAirArea = total.hAirArea + interval[i].hAir * interval[i].area;
            }

            // U, hFluid and hAir are area-weighted means, each a sum of value × area divided by
            // the summed area. A zero summed area therefore gives NaN or infinity.
            total.U = total.UArea / total.requiredSurface;
            total.hFluid = total.hFluidArea / total.requiredSurface;
            total.hAir = total.hAirArea / total.requiredSurface;

            double alfaAir = 1 / total.hAir;
            double alfaFluid = coil.areaRatio / total.hFluid;
        }
        #endregion

        #region StepByStepCondenserFluidSideHeatTransfer, CondenserAirSideHeatTransfer
        /// <summary>
        /// For each interval this computes a single-phase tube-side coefficient at the interval's
        /// mean fluid temperature. Properties come from fluid.d, from fluid.b, or from a lookup,
        /// chosen by the same end tests as StepByStepCondenserAirAndFluidProperties. The result is
        /// the largest of three Nusselt forms, converted to hFluid, with an optional groove
        /// correction.
        /// </summary>
        private void StepByStepCondenserFluidSideHeatTransfer(int NrOfIntervals, PointData[] point, IntervalData[] interval, Air air, Refrigerant fluid, CoilProperties coil)
        {
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                // The mean is taken on T_K, and 273.15 is subtracted before each lookup to return
                // to the T scale.
                double Tm = (point[i - 1].fluid.T_K + point[i].fluid.T_K) / 2;
                double rhoR = 0;
                double miR = 0;
                double prR = 0;
                double cpR = 0;
                double kR = 0;

                if (point[0].air.T == air.o.T)
                {
                    // The last interval takes the stored fluid.d state, and the other intervals
                    // are looked up at fluid.d.P.
                    if (i == NrOfIntervals)
                    {
                        rhoR = fluid.d.rho;
                        miR = fluid.d.mu;
                        prR = fluid.d.Pr;
                        cpR = fluid.d.Cp;
                        kR = fluid.d.k;
                    }
                    else
                    {
                        RefpropInterpolation.RefrigerantData refrigerant = new RefpropInterpolation.RefrigerantData();
                        refrigerant.P = fluid.d.P;
                        refrigerant.T = Tm - 273.15;
                        refpropObject.TemperaturePressure(fluid.ID, refrigerant);
                        rhoR = refrigerant.rho;
                        cpR = refrigerant.Cp;
                        kR = refrigerant.k;
                        miR = refrigerant.mu;
                        prR = refrigerant.Pr;
                    }
                }
                else
                {
                    // A zero Tsubcooling loads the fluid.b values and then returns from the whole
                    // method, so no interval receives a coefficient.
                    if (fluid.Tsubcooling == 0)
                    {
                        rhoR = fluid.b.rho;
                        miR = fluid.b.mu;
                        prR = fluid.b.Pr;
                        cpR = fluid.b.Cp;
                        kR = fluid.b.k;
                        return;
                    }
                    else if (i == 0)
                    {
                        rhoR = fluid.b.rho;
                        miR = fluid.b.mu;
                        prR = fluid.b.Pr;
                        cpR = fluid.b.Cp;
                        kR = fluid.b.k;
                    }
                    else
                    {
                        try
                        {
                            RefpropInterpolation.RefrigerantData refrigerant = new RefpropInterpolation.RefrigerantData();
                            // The lookup here uses pressure fluid.b.P, and a failed lookup is
                            // reported as error 42.
                            refrigerant.P = fluid.b.P;
                            refrigerant.T = Tm - 273.15;
                            refpropObject.TemperaturePressure(fluid.ID, refrigerant);
                            rhoR = refrigerant.rho;
                            cpR = refrigerant.Cp;
                            kR = refrigerant.k;
                            miR = refrigerant.mu;
                            prR = refrigerant.Pr;
                        }
                        catch
                        {
                            throw new CalterexException(Language.Message.CondenserOutletInTwoPhase, 42);
                        }
                        
                    }
                }

                double qtotal = 0;
                for (int j = 0; j < NrOfIntervals; j++)
                {
                    qtotal = qtotal + interval[j].qtotal;
                }

                double vR = fluid.mf / rhoR;
                // Tube flow area is tubeFactors.Ai times circuitCount, divided by 10^6. wR is the
                // mean velocity, mass flow over area × density, and ReR is built on the hydraulic
                // diameter dh.
                double aiR = coil.tubeFactors.Ai * coil.circuitCount / Power(10, 6);
                double wR = fluid.mf / (aiR * rhoR);
                double ReR = wR * coil.tubeFactors.dh * rhoR / miR;
                // Friction factor is (1.82 log10 Re − 1.64)^−2. For example, Re 10000 gives
                // 5.64^−2 ≈ 0.0314. The turbulent form has an (Re − 1000) factor, which turns
                // negative below Re 1000, so the laminar terms then win the Math.Max.
                double fwR = Power(1.82 * Math.Log10(ReR) - 1.64, -2);
                double NuReARAL = fwR / 8 * (ReR - 1000) * prR / (1 + 12.7 * (Power(prR, 2d / 3d) - 1) * Power(fwR / 8, 0.5));
                // This developing-flow form never falls below 3.66 when Re × Pr is positive,
                // because the cube root of 3.66³ is 3.66.
                double NuReaRAL = Power(Power(3.66, 3) + Power(1.61, 3) * ReR * prR * (coil.tubeFactors.dh / coil.length), 1d / 3d);
                double NuReAR = 0.664 * Power(prR, 1d / 3d) * Power(ReR * (coil.tubeFactors.dh / coil.length), 0.5);
                double NuReR = Math.Max(NuReARAL, NuReaRAL);
                point[i - 1].fluid.Nu = Math.Max(NuReR, NuReAR);
                // h = Nu × k / dh. alfaFluid is the inside resistance referred to the outer
                // surface through areaRatio.
                interval[i - 1].hFluid = point[i - 1].fluid.Nu * kR / coil.tubeFactors.dh;
                interval[i - 1].alfaFluid = coil.areaRatio / interval[i - 1].hFluid;

                // When the tube is grooved, hFluid is lowered by a fin-efficiency factor. YX =
                // tanh(n)/n lies between 0 and 1, so the multiplier lies between 1 − Fr/Fi and 1.
                // For example, YX 0.8 and Fr/Fi 0.5 give 0.9.
                if (!(coil.tubeGrooved.GrooveHeight == 0))
                {
                    double deqX = (coil.tubeFactors.df * (3d / 4d) + coil.tubeFactors.ds * 4d) / 1000d;
                    double nX = deqX * Math.Pow((2 * interval[i - 1].hFluid / coil.tubeK / deqX), 0.5);
                    double YX = Math.Tanh(nX) / nX;
                    interval[i - 1].hFluid = interval[i - 1].hFluid * (1 - (1 - YX) * (coil.tubeFactors.Fr / coil.tubeFactors.Fi));
                }
            }
        }

        #endregion

        #region FluidGlideTemperature, StepByStepCondenser2PVaporQuality, StepByStep2PAirSideHeatTransfer

        /// <summary>
        /// Only the two end fluid temperatures are set here; interior points come from
        /// StepByStepCondenser2PVaporQuality.
        /// </summary>
        private void FluidGlideTemperature(PointData[] point2P, Refrigerant fluid, CoilProperties coil, int NrOfIntervals)
        {
            // The inlet is set to the discharge temperature. The outlet lies deltaT
            // below it, where deltaT is the difference between that temperature and the
            // temperature returned by the phase-1 lookup at discharge pressure.
            point2P[0].fluid.T = fluid.d.T;
            RefpropInterpolation.RefrigerantData refrigerant = new RefpropInterpolation.RefrigerantData();
            refrigerant.P = fluid.d.P;
            refpropObject.PressurePhase(fluid.ID, refrigerant, 1);
            double deltaT = point2P[0].fluid.T_K - refrigerant.T;
            // For example, a T_K of 333.15 and a looked-up T of 328.15 give deltaT 5, so the last
            // point lies 5 below point 0.
            point2P[NrOfIntervals].fluid.T = point2P[0].fluid.T - deltaT;
        }

        /// <summary>
        /// Marches vapor quality from 1 at index 0 to 0 at the last index. Each interior point's
        /// properties are linear blends of fluid.b and fluid.d weighted by quality. Each interval's
        /// heat comes from the fluid enthalpy drop, and the air temperature follows from an energy
        /// balance on the air.
        /// </summary>
        private void StepByStepCondenser2PVaporQuality(Air air, Refrigerant fluid, PointData[] point2P, IntervalData[] interval2P, int NrOfIntervals, CoilProperties coil)
        {
            point2P[0].vaporQuality = 1;
            point2P[NrOfIntervals].vaporQuality = 0;

            for (int i = 1; i < NrOfIntervals; i++)
            {

                // Quality falls by a fixed 0.066 per step regardless of NrOfIntervals. For
                // example, i 5 gives 0.67 and i 15 gives 0.01.
                point2P[i].vaporQuality = 1 - (i) * 0.066;
                point2P[i].fluid.Cp = fluid.b.Cp + point2P[i].vaporQuality * (fluid.d.Cp - fluid.b.Cp);
                point2P[i].fluid.K = fluid.b.k + point2P[i].vaporQuality * (fluid.d.k - fluid.b.k);
                point2P[i].fluid.mu = fluid.b.mu + point2P[i].vaporQuality * (fluid.d.mu - fluid.b.mu);
                point2P[i].fluid.rho = fluid.b.rho + point2P[i].vaporQuality * (fluid.d.rho - fluid.b.rho);
                point2P[i].fluid.Pr = point2P[i].fluid.mu * point2P[i].fluid.Cp / point2P[i].fluid.K;
                point2P[i].fluid.H = fluid.b.H + point2P[i].vaporQuality * (fluid.d.H - fluid.b.H);

                // Interval 1 uses point2P[0].fluid.H, which this method does not set, so the
                // caller must fill it first.
                interval2P[i - 1].q = fluid.mf * (point2P[i - 1].fluid.H - point2P[i].fluid.H);

                RefpropInterpolation.RefrigerantData refrigerant = new RefpropInterpolation.RefrigerantData();
                refrigerant.P = air.Patmosphere;
                refrigerant.T = point2P[i - 1].air.T;
                refpropObject.TemperaturePressure(1, refrigerant);

                point2P[i - 1].air.Cp = refrigerant.Cp;

                // Air temperature falls by q / (mf × Cp), with Cp taken at the previous point. For
                // example, q 500, mf 1 and Cp 1005 lower it by about 0.5.
                point2P[i].air.T = point2P[i - 1].air.T - interval2P[i - 1].q / (air.mf * point2P[i - 1].air.Cp);

                // Fluid temperature is linear in quality between fluid.b.T and fluid.d.T.
                point2P[i].fluid.T = point2P[i].vaporQuality * (fluid.d.T - fluid.b.T) + fluid.b.T;
            }
        }

        /// <summary>
        /// For each interval this combines two fin-corrected air-side coefficients. hAir1 is based
        /// on coil.l, and hAir2 on the tube outer diameter with a row- and pattern-dependent
        /// constant. Their weighted mean is hAir, and alfaAir is its reciprocal.
        /// </summary>
        private void StepByStep2PAirSideHeatTransfer(int NrOfIntervals, PointData[] point, IntervalData[] interval, Air air, CoilProperties coil)
        {
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                double Tm = (point[i].air.T_K + point[i - 1].air.T_K) / 2;
                double pwsm = AirCalculations.Pws(Tm);
                // Mean humidity is capped at saturation at the interval's mean temperature.
                double wm = (point[i - 1].air.w + point[i].air.w) / 2;
                double wSat = AirCalculations.w(pwsm, air.Patmosphere);
                wm = Math.Min(wm, wSat);

                RefpropInterpolation.RefrigerantData refrigerant = new RefpropInterpolation.RefrigerantData();
                refrigerant.T = Tm - 273.15;
                refrigerant.P = air.Patmosphere;
                refpropObject.TemperaturePressure(1, refrigerant);

                // Sn is the enthalpy change per degree across the whole coil, used as the heat
                // capacity in PrN, so it is the same for every interval. Equal end temperatures
                // divide by zero here.
                double Sn = (point[0].air.H - point[NrOfIntervals].air.H) / (point[0].air.T - point[NrOfIntervals].air.T);

                double miN = refrigerant.mu;
                double rhoN = refrigerant.rho * (1 + wm);
                double kN = refrigerant.k;
                // Volume flow includes the water vapour through (1 + wm). The Reynolds number uses
                // coil.l and is divided by coil.fi.
                double vN = air.mf * (1 + wm) / rhoN;
                double wN = vN * (1 / coil.faceAreaTotal);
                double ReN = wN * coil.l * rhoN / (coil.fi * miN);
                double PrN = miN * Sn / kN;

                double Nu1N = 0.664 * Power(ReN, 0.5) * Power(PrN, (double)1 / 3);
                double Nu2N = 0.037 * Power(ReN, 0.8) * PrN / (1 + 2.443 * Power(ReN, -0.1) * (Power(PrN, (double)2 / 3) - 1));
                // The two forms are combined as 0.3 + √(Nu1² + Nu2²) and scaled by coil.fk. For
                // example, ReN 1000 and PrN 0.7 give Nu1 ≈ 18.7, Nu2 ≈ 8.8 and NuMax ≈ 20.9.
                double NuMax = 0.3 + Power(Power(Nu1N, 2) + Power(Nu2N, 2), 0.5);
                double NuN = coil.fk * NuMax;

                interval[i - 1].hAir1 = coil.factorHeatTransfer * NuN * kN / coil.l;

                // s1 and r1 give an equivalent fin radius from the pitches XL and XT and the outer
                // diameter. phi1 scales the tanh(n)/n fin efficiency.
                double phi1 = 0.98;
                double s1 = 1.28 * (coil.geometryType.XL / coil.tubeDiameter.OuterDiameter) * Power(coil.geometryType.XT / coil.geometryType.XL - 0.2, 0.5);
                double r1 = coil.tubeDiameter.OuterDiameter / 2 * (s1 - 1) * (1 + 0.35 * Math.Log(s1));

                double lambdaX = (coil.finThickness + 2 * coil.finCoatingThickness);
                // Fin and coating layers are treated in series: the total thickness is divided by
                // the sum of thickness-over-conductivity terms.
                double lambdaK1 = lambdaX / (coil.finThickness / coil.finK + 2 * coil.finCoatingThickness / Power(coil.finCoatingK * coil.finK * coil.finK, (double)1 / 3));

                double nRo11 = r1 * Power(2 * interval[i - 1].hAir1 / (lambdaK1 * lambdaX), 0.5);
                double YRo11 = Math.Tanh(nRo11) / nRo11 * phi1;

                double Ak1 = 2 * (coil.geometryType.XT * coil.geometryType.XL - Power(coil.tubeDiameter.OuterDiameter, 2) * pi / 4);
                // As1 adds to the fin area the bare tube surface between fins, π × OD × (finPitch
                // − coated fin thickness).
                double As1 = 2 * (coil.geometryType.XT * coil.geometryType.XL - Power(coil.tubeDiameter.OuterDiameter, 2) * pi / 4) + coil.tubeDiameter.OuterDiameter * pi * (coil.finPitch - (coil.finThickness + 2 * coil.finCoatingThickness));
                // Surface efficiency is 1 − (Ak/As)(1 − Y). For example, Y 0.8 with Ak/As 0.9
                // gives 0.82.
                double phi2 = 1 - (Ak1 / As1) * (1 - YRo11);

                interval[i - 1].hAir1 = interval[i - 1].hAir1 * phi2;

                // rhoT is a velocity, mass flow over density and the minimal flow area, and ReT
                // uses the outer diameter.
                double rhoT = air.mf / (rhoN * coil.faceAreaMinimal);
                double ReT = rhoT * coil.tubeDiameter.OuterDiameter * rhoN / miN;

                // CN by pattern and rows: inline with up to 3 rows gives 0.1, otherwise 0.22;
                // other patterns give 0.33 for up to 2 rows, 0.36 for 3 rows and 0.38 above.
                double CN = 1;
                if (coil.geometry.TubePattern == Database.TubePatternType.Inline)
                {
                    if (coil.rowCount <= 3)
                        CN = 0.1;
                    else
                        CN = 0.22;
                }
                else
                {
                    if (coil.rowCount <= 2)
                        CN = 0.33;
                    else if (coil.rowCount == 3)
                        CN = 0.36;
                    else
                        CN = 0.38;
                }

                double XA = pi * coil.tubeDiameter.OuterDiameter * coil.tubeLengthTotal;
                // The ratio of external area to bare tube area XA enters with exponent −0.15.
                double NuGT = CN * Power(ReT, 0.6) * Power(coil.externalAreaTotal / XA, -0.15) * Power(PrN, (double)1 / 3);
                interval[i - 1].hAir2 = coil.factorHeatTransfer * NuGT * kN / coil.tubeDiameter.OuterDiameter;

                double s2;
                double r2;
                double XD;

                // Inline coils reuse the s1 form. Other patterns use the diagonal pitch XD =
                // √((XT/2)² + XL²) and pick a form by whether XL is at least XT/2.
                if (coil.geometry.TubePattern == Database.TubePatternType.Inline)
                {
                    s2 = 1.28 * (coil.geometryType.XL / coil.tubeDiameter.OuterDiameter) * Power(coil.geometryType.XT / coil.geometryType.XL - 0.2, 0.5);
                }
                else
                {
                    XD = Math.Pow(Math.Pow(coil.geometryType.XT / 2, 2) + Math.Pow(coil.geometryType.XL, 2), 0.5);
                    if (coil.geometryType.XL >= coil.geometryType.XT / 2)
                    {
                        s2 = 1.27 * (coil.geometryType.XT / coil.tubeDiameter.OuterDiameter) * Power(XD / coil.geometryType.XT - 0.3, 0.5);
                    }
                    else
                    {
                        s2 = 1.27 * (2 * coil.geometryType.XL / coil.tubeDiameter.OuterDiameter) * Math.Pow(XD / (2 * coil.geometryType.XL) - 0.3, 0.5);
                    }
                }

                r2 = coil.tubeDiameter.OuterDiameter / 2 * (s2 - 1) * (1 + 0.35 * Math.Log(s2));

                double nRo12 = r2 * Power(2 * interval[i - 1].hAir2 / (lambdaK1 * lambdaX), 0.5);
                double YRo12 = Math.Tanh(nRo12) / nRo12 * phi1;
                phi2 = 1 - (Ak1 / As1) * (1 - YRo12);

                interval[i - 1].hAir2 = phi2 * interval[i - 1].hAir2;

                // The weights are 8:1 toward hAir1 by default and 1:1 for inline. For example,
                // hAir1 50 and hAir2 40 give about 48.9 for the default pattern and 45 for inline.
                double c3 = 8;
                double c4 = 1;

                if (coil.geometry.TubePattern == Database.TubePatternType.Inline)
                {
                    c3 = 1;
                    c4 = 1;
                }

                interval[i - 1].hAir = (c3 * interval[i - 1].hAir1 + c4 * interval[i - 1].hAir2) / (c3 + c4);
                interval[i - 1].alfaAir = 1 / interval[i - 1].hAir;
            }
        }

        #endregion

        #region StepByStepCondenser2PFluidSideHeatTransfer

        /// <summary>
        /// For each interval this computes a condensation coefficient from film forms, using liquid
        /// properties from fluid.b, a heat capacity looked up at the mean of fluid.b.T and
        /// fluid.o.T, and the latent difference d.H − b.H. TwallIteration 0 uses a fixed tenth of
        /// the mean difference as driving temperature. Later passes use the resistance split from
        /// the hFluid stored by an earlier pass, so a zero pass must run first.
        /// </summary>
        private void StepByStepCondenser2PFluidSideHeatTransfer(PointData[] point2P, IntervalData[] interval2P, Refrigerant fluid, CoilProperties coil, int NrOfIntervals, int TwallIteration)
        {
            int asa=0;
            int sad=0;

            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                double x = 0.5;
                double ifg = fluid.d.H - fluid.b.H;
                double Tm = (fluid.b.T + fluid.o.T) / 2;
                RefpropInterpolation.RefrigerantData refrigerant = new RefpropInterpolation.RefrigerantData();
                refrigerant.P = fluid.b.P;
                refrigerant.T = Tm;
                refpropObject.TemperaturePressure(fluid.ID, refrigerant);
                
                double Cpl = refrigerant.Cp;
                double kl = fluid.b.k;
                double mil = fluid.b.mu;
                double ril = fluid.b.rho;
                double Prl = mil * Cpl / kl;
                double H2ofg;
                double At = coil.tubeFactors.Ai * coil.circuitCount / Power(10, 6);
                double vf = fluid.mf / At;
                // Outside resistances are added in series: 1/hAir, tube resistance, outside
                // fouling, and inside fouling scaled by areaRatio. For example, 0.02 + 0.001 +
                // 0.0002 + 0.0003 = 0.0215 gives Utubeair ≈ 46.5.
                double U2H2O = 1 / interval2P[i - 1].hAir;
                double U1 = coil.tubeResistanceZeller;
                double U3 = coil.areaRatio * coil.foulingFactorInside;
                double U4 = U2H2O + U1 + coil.foulingFactorOutside + U3;
                interval2P[i - 1].Utubeair = 1 / U4;

                double alfa2 = 0;
                double qtotalTemp;

                if (TwallIteration == 0)
                {
                    qtotalTemp = interval2P[i - 1].qtotal / coil.Q * coil.externalAreaTotal;
                    // qtotalTemp is the interval's share of externalAreaTotal by capacity. The
                    // interval capacity then cancels, so the wall sits Q/(U × area) above the air.
                    // For example, Q 10000, U 46.5 and area 20 put it about 10.75 above.
                    point2P[i].Twinner = point2P[i].air.T + interval2P[i - 1].qtotal / (interval2P[i - 1].Utubeair * qtotalTemp);
                }
                else
                {
                    interval2P[i - 1].alfaFluid = coil.areaRatio / interval2P[i - 1].hFluid;
                    alfa2 = interval2P[i - 1].alfaFluid;
                    // The wall temperature splits the fluid-air difference by alfa2 / (U4 +
                    // alfa2). For example, 0.001 over 0.0225 with fluid 45 and air 30 gives about
                    // 44.33.
                    point2P[i].Twinner = point2P[i].fluid.T - alfa2 / (U4 + alfa2) * (point2P[i].fluid.T - point2P[i].air.T);
                }

                double one = point2P[i - 1].fluid.T - point2P[i - 1].air.T;
                double two = point2P[i].fluid.T - point2P[i].air.T;

                double tm = 0;
                if (one == two)
                    tm = one;
                else
                    tm = (one - two) / Math.Log(one / two);

                // This is the same S/R/X/A correction as in StepByStepCondenserTotalValues,
                // applied to this interval's two end points.
                double S = (point2P[i - 1].fluid.T - point2P[i].fluid.T) / (point2P[i - 1].fluid.T - point2P[i].air.T);
                double R = (point2P[i - 1].air.T - point2P[i].air.T) / (point2P[i - 1].fluid.T - point2P[i].air.T);
                double X;
                double A;
                if (point2P[i - 1].fluid.T == point2P[i].fluid.T)
                    X = 1;
                else
                    X = Math.Max(1 - R / S * Math.Log(1 / (1 - S)), Math.Pow(10, -300));
                if (point2P[i - 1].fluid.T == point2P[i].fluid.T)
                    A = 1;
                else
                    A = R / Math.Log(1 / X);

                if (!(point2P[i - 1].fluid.T == point2P[i].fluid.T))
                    tm = A * (point2P[i - 1].fluid.T - point2P[i].air.T);

                double NuN;
                double ReR;
                if (TwallIteration == 0)
                {
                    NuN = 0.943 * Math.Pow(Math.Pow(kl, 3) * Math.Pow(ril, 2) * ifg * 9.81 * (tm * 0.1) / mil / coil.length, 0.25);
                    ReR = 0.003 * Math.Pow(Math.Pow(kl, 3) * Math.Pow(ril, 2) * coil.length * 9.81 * (tm * 0.1) / Math.Pow(mil, 3) / ifg, 0.5);
                }
                else
                {
                    NuN = 0.943 * Math.Pow(Math.Pow(kl, 3) * Math.Pow(ril, 2) * ifg * 9.81 * (tm * alfa2 / (U4 + alfa2)) / mil / coil.length, 0.25);
                    ReR = 0.003 * Math.Pow(Math.Pow(kl, 3) * Math.Pow(ril, 2) * coil.length * 9.81 * (tm * alfa2 / (U4 + alfa2)) / Math.Pow(mil, 3) / ifg, 0.5);
                }

                // The larger of the two forms is kept. The counters record how often each one wins
                // during this call and are written to coil.Test2 and coil.Test3.
                H2ofg = Math.Max(NuN,ReR);

                if (H2ofg == NuN) asa++; else sad++;
                coil.Test2 = asa;
                coil.Test3 = sad;

                // The groove correction has the same form as in the single-phase method, with the
                // same bounds on the multiplier.
                if (!(coil.tubeGrooved.GrooveHeight == 0))
                {
                    double deqX = (coil.tubeFactors.df * (3d / 4d) + coil.tubeFactors.ds * 4d) / 1000d;
                    double nX = deqX * Math.Pow((2 * H2ofg / coil.tubeK / deqX), 0.5);
                    double YX = Math.Tanh(nX) / nX;
                    H2ofg = H2ofg * (1 - (1 - YX) * (coil.tubeFactors.Fr / coil.tubeFactors.Fi));
                }

                alfa2 = coil.areaRatio / H2ofg;

                // The stored hFluid feeds alfa2 on the next pass with TwallIteration nonzero.
                interval2P[i - 1].hFluid = H2ofg;
            }
        }

        #endregion

        #region Cavallini

        /// <summary>
        /// Returns a coefficient from mass flux Gg, vapor quality and hydraulic diameter. It builds
        /// a liquid-film Reynolds number and dimensionless thickness fs1, a piecewise jl, and a
        /// two-phase friction pressure gradient. The wall shear derived from that gradient gives h
        /// = rho × Cp × √(shear/rho) / jl. At vaporqual 1, Re1 and jl are 0, so the division makes
        /// h infinite.
        /// </summary>
        private double h_cavalini_an(double Gg, Refrigerant fluid, double vaporqual, double dh)
        {
            double Re1 = Gg * (1 - vaporqual) * dh / fluid.b.mu;
            double fs1;
                        
            // The two fs1 forms meet at 1145. For example, √572.5 ≈ 23.93 and 0.0504 × 1145^0.875
            // ≈ 23.94, so fs1 is continuous.
            if (Re1 <= 1145)
                fs1 = Math.Pow(Re1 / 2, 0.5);
            else
                fs1 = 0.0504 * Math.Pow(Re1, 7.0 / 8.0);

            double jl;

            // jl is continuous at both breakpoints. At fs1 5 both forms give 5Pr, and at fs1 30
            // the log term 0.495 ln(fs1/30) is zero.
            if (fs1 <= 5)
                jl = fs1 * fluid.b.Pr;
            else if (fs1 >= 30)
                jl = 5 * (fluid.b.Pr + Math.Log(1 + 5 * fluid.b.Pr) + 0.495 * Math.Log(fs1 / 30));
            else
                jl = 5 * (fluid.b.Pr + Math.Log(1 + fluid.b.Pr * (fs1 / 5 - 1)));

            double frL, frG;

            double ReL = Gg * dh / fluid.b.mu;
            double ReG = Gg * dh / fluid.d.mu;

            // The laminar or turbulent friction law is chosen by the liquid Reynolds number alone,
            // and both phases use the full mass flux.
            if (ReL <= 2000)
            {
                frL = 16 / ReL;
                frG = 16 / ReG;
            }
            else
            {
                frL = 0.046 * Power(ReL, -0.2);
                frG = 0.046 * Power(ReG, -0.2);
            }

            double XVL = Math.Pow(fluid.b.rho / fluid.d.rho, 0.3278) * Math.Pow(fluid.d.mu / fluid.b.mu, -1.181) * Math.Pow(1 - fluid.d.mu / fluid.b.mu, 3.477);
            double FRth = Math.Pow(Gg, 2) * dh / (fluid.d.rho * fluid.b.ST);
            double KV = Math.Pow(vaporqual, 0.6978);
            double phiV2 = Math.Pow(1 - vaporqual, 2) + Math.Pow(vaporqual, 2) * fluid.b.rho * frG / (fluid.d.rho * frL);
            // The two-phase multiplier adds to phiV2 a term that grows with quality through KV and
            // shrinks with FRth, which uses fluid.b.ST.
            double phiV2KV = phiV2 + 1.262 * KV * XVL / Math.Pow(FRth, 0.1458);
            double dpV = phiV2KV * 2 * frL * Math.Pow(Gg, 2) / (dh * fluid.b.rho);


            // Wall shear from a force balance on the tube: pressure gradient × dh / 4.
            double alfa_i = dpV * dh / 4;

            double h = fluid.b.rho * fluid.b.Cp * Math.Pow(alfa_i / fluid.b.rho, 0.5) / jl;
            return h;
        }
        #endregion Cavallini
        #endregion
    }
}
