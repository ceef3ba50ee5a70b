/*
 * Works out pumped-evaporator coil performance by splitting the coil into NrOfIntervals slices
 * bounded by NrOfIntervals+1 points, with ammonia properties looked up through refpropObject.
 * PumpedEvapTwoPhaseIteration drives an inner loop: it refreshes temperatures, moisture and air
 * properties, gets per-slice capacities from PumpedEvapCapacity, updates fluid mass flow and heat
 * flux, then recomputes heat transfer and calls PumpedEvapTotalValuesAndLMTD until the
 * area-weighted kge settles. PumpedEvapPredictUnknownConditions gives a first outlet air
 * temperature and fluid flow, and PumpedEvapEstimateAirOutletTemperature refines that outlet
 * temperature between outer passes from the surface reserve, using bracket and secant state held
 * in EstimationInformation. PumpedEvapAirSidePressureDrop needs the slice areas written by the
 * totals step.
 */
using System;

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        // REQUIRES: NrOfIntervals, point[], interval[] with airdata,
        //           fluid.heat, coil with sizes, listofrows (TwoPhase only)
        // MODIFIES: total.reqSurface, total.UArea, (Interval) .dt
        // EFFECTS:  Calculate required surface area, UA-Value area weight
        //           and LMTD with (independently of DryEvap, WetEvap, TwoPhase)
        private void PumpedEvapTotalValuesAndLMTD(int NrOfIntervals, PointData[] point,
                                             IntervalData[] interval,
                                             Air air, Refrigerant fluid, 
                                             CoilProperties coil,
                                             TotalData total)
        {
            // Every accumulator is zeroed first because the method is called again on each inner
            // iteration and only adds to these fields.
            total.requiredSurface = 0;
            total.UArea = 0;
            total.kgeTotal = 0;
            total.q = 0;
            total.qFrost = 0;
            total.mFrost = 0;
            total.qlatent = 0;
            total.qsensible = 0;
            total.condensingFlow = 0;
            total.hAir = 0; total.hFluid = 0;
            total.hAirArea = 0; total.hFluidArea = 0;
            // Total capacity
            for (int i = 0; i < NrOfIntervals; i++)
            {
                // Summed capacities include any frost heat that PumpedEvapCapacity already added
                // into qtotal.
                total.q += interval[i].qtotal;
                total.qlatent += interval[i].qlatent;
                total.qsensible += interval[i].qsensible;
                total.qFrost += interval[i].qFrost;
                total.mFrost += interval[i].mFrost;
                total.condensingFlow += interval[i].mcondensation;
            }
            // Fluid temperature development
            point[0].TfluidCorrected = point[0].fluid.T;
            // Spreads the end-to-end fluid temperature change over the slices in proportion to
            // each slice's share of capacity, so the corrected profile still ends at
            // point[n].fluid.T. Example: ends -10 and -12, slice capacities 300 and 100 of 400
            // give -10, -11.5, -12.
            for (int i = 1; i < NrOfIntervals + 1; i++)
                point[i].TfluidCorrected = point[i - 1].TfluidCorrected - (point[0].fluid.T - point[NrOfIntervals].fluid.T) * 
                                                                    interval[i - 1].qtotal / total.q;
            // Delta temperatur for each interval
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                // Absolute differences are used here, while the whole-coil LMTD below uses the
                // signed values at the uncorrected end temperatures.
                double difference1 = Math.Abs(point[i - 1].air.T - point[i - 1].TfluidCorrected);
                double difference2 = Math.Abs(point[i].air.T - point[i].TfluidCorrected);
                if (Math.Abs(difference1 - difference2) > 1e-6) 
                {
                    // Log-mean difference per slice, e.g. differences 10 and 5 give 5/ln 2 ≈ 7.21;
                    // nearly equal differences (within 1e-6) take the first one so the logarithm
                    // is not evaluated at a ratio of one.
                    interval[i - 1].dtmx = (difference1 - difference2) / Math.Log(difference1 / difference2);
                }
                else 
                    interval[i - 1].dtmx = difference1;
                // Required slice area follows from q = U·A·ΔT, so each slice area depends on U
                // having been set by OverallHeatTransferCoefficient beforehand.
                interval[i - 1].area = interval[i - 1].qtotal / (interval[i - 1].U * interval[i - 1].dtmx);
            }
            for (int i = 0; i < NrOfIntervals; i++)
            {
                // Products with area are summed so that the divisions after the loop give
                // area-weighted means of U, hAir, hFluid and kge.
                total.UArea += interval[i].area * interval[i].U;
                total.requiredSurface += interval[i].area;
                total.kgeTotal += interval[i].kge * interval[i].area;
                total.hAirArea += interval[i].area * interval[i].hAir;
                total.hFluidArea += interval[i].area * interval[i].hFluid;
            }
            // kgeTotal is reused: first as the area-weighted sum, then overwritten with the mean,
            // which the iteration loop compares between passes.
            total.U = total.UArea / total.requiredSurface;
            total.hAir = total.hAirArea / total.requiredSurface;
            total.hFluid = total.hFluidArea / total.requiredSurface;
            total.kgeTotal = total.kgeTotal / total.requiredSurface;
            // Overall LMTD from the coil ends uses point fluid temperatures, not the corrected
            // profile; equal end differences take that common value.
            double difference01 = point[0].air.T - point[0].fluid.T;
            double difference0n = point[NrOfIntervals].air.T - point[NrOfIntervals].fluid.T;
            if (difference01 == difference0n)
            {
                total.LMTD = difference01;
            }
            else
                total.LMTD = (difference01 - difference0n) / Math.Log(difference01 / difference0n);

        }


        // PURPOSE:  Calculate Airside and Fluidside heat transfer and repeat
        //           until enough accuracy is reached
        // REQUIRES: NrOfIntervals, point[], interval[] with airdata,
        //           fluid.heat, coil with sizes, listofrows
        private void PumpedEvapTwoPhaseIteration(int iterationCount, int IterationCounter,
                                            EstimationInformation previousEstimationData,
                                            int NrOfIntervals,
                                            CoilProperties coil, PointData[] point,
                                            IntervalData[] interval, Air air,
                                            Refrigerant fluid, TotalDataEvaporator total,
                                            bool partLoadCalculation)
        {
            // Both branches give 10 inner passes; only the convergence tolerance differs between
            // part-load and normal runs.
            int internalIterationSteps;
            if (partLoadCalculation) 
                internalIterationSteps = 10;
            else
                internalIterationSteps = 10;

            for (int i = 0; i < internalIterationSteps; i++)
            {
                // The previous kge is stored in the shared estimation object before this pass
                // recomputes it, so that object's kge is overwritten on every pass.
                previousEstimationData.kge = total.TP.kgeTotal;
                EvapTemperature(air, point, interval, NrOfIntervals);
                MoistureContents(air, point, interval, NrOfIntervals);

                TwoPhaseAirProperties(air, fluid, point, interval, NrOfIntervals, coil);

                PumpedEvapCapacity(air, fluid, point, interval, NrOfIntervals);
                total.q = 0;
                for (int j = 0; j < NrOfIntervals; j++)
                    total.q += interval[j].qtotal;
                // Fluid mass flow is whatever carries the summed air-side capacity across the
                // fixed enthalpy rise from inlet to outlet state.
                fluid.mf = total.q / (fluid.o.H - fluid.i.H);
                // Internal tube surface is derived from the total external area divided by the
                // area ratio, and Qflux is the capacity per unit of that surface, set before the
                // fluid-side correlation reads coil.Qflux.
                double internalSurface = coil.externalAreaTotal / coil.areaRatio;
                coil.Qflux = total.q / internalSurface;
                

                // Order matters: air and fluid film coefficients feed the overall U, and U is
                // needed by the totals step to size each slice area.
                AirSideHeatTransfer(NrOfIntervals, point, interval, air, coil);
                PumpedEvapTwoPhaseFluidSideHeatTransfer(NrOfIntervals, point, interval, air, fluid, coil, total);
                OverallHeatTransferCoefficient(NrOfIntervals, point, interval, coil);
                CoolingGradientCalculation(NrOfIntervals, point, interval, coil);
                
                // Results go into total.TP, whose kgeTotal is the convergence measure.
                PumpedEvapTotalValuesAndLMTD(NrOfIntervals, point, interval, air, fluid, coil, total.TP);
                double tolerance;
                if (partLoadCalculation) tolerance = 0.00001;
                else tolerance = 0.001;
                // Stops early once kge changes by less than 1e-5 in part-load mode or 1e-3
                // otherwise; without that it ends after the fixed number of passes.
                if (Math.Abs(previousEstimationData.kge - total.TP.kgeTotal) < tolerance)
                    break;
            }
        }

        // Totalvalues
        private void PumpedEvapCapacity(Air air, Refrigerant fluid, PointData[] point,
                                   IntervalData[] interval, int NrOfIntervals)
        {
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                // trx is taken in Celsius and converted to Kelvin, then held at or above 273.17 K
                // so the property calls are made slightly above 0 °C even when trx is below zero.
                double temperatureClamp = point[i - 1].trx + 273.15;
                if (temperatureClamp < 273.17) 
                    temperatureClamp = 273.17;
                RefpropInterpolation.RefrigerantData dryPoint = new RefpropInterpolation.RefrigerantData();
                RefpropInterpolation.RefrigerantData saturatedPoint = new RefpropInterpolation.RefrigerantData();
                dryPoint.T = temperatureClamp - 273.15;
                saturatedPoint.T = temperatureClamp - 273.15;
                // Two lookups at the same temperature, one with the STEAM phase flag and one with
                // SATL; hfg is the SATL-phase enthalpy minus the STEAM-phase enthalpy, and the
                // local names are crossed relative to those flags.
                refpropObject.TemperaturePhase(defines.NH3, dryPoint, defines.STEAM);
                refpropObject.TemperaturePhase(defines.NH3, saturatedPoint, defines.SATL);
                double hdry_sat = saturatedPoint.H;
                double hsat_sat = dryPoint.H;
                point[i - 1].hfg = hdry_sat - hsat_sat;
                // A fixed freezing enthalpy is stored on every point and reused below for frost
                // heat and frost mass.
                point[i - 1].enthalpyOfFreezing = 333100;
                // Frost is counted when either end of the slice has trx below zero; otherwise
                // frost heat and mass are cleared so stale values from an earlier pass do not
                // remain.
                if (point[i - 1].trx < 0.0 || point[i].trx < 0.0)
                {
                    interval[i - 1].qFrost = air.mf * (point[i - 1].air.w - point[i].air.w) * 
                                             (point[i - 1].enthalpyOfFreezing - point[i - 1].fluid.T * 2060);
                    // Frost mass is frost heat divided by the freezing enthalpy, scaled by 3600.
                    interval[i - 1].mFrost = 3600 * interval[i - 1].qFrost / point[i - 1].enthalpyOfFreezing;
                }
                else
                {
                    interval[i - 1].mFrost = 0;
                    interval[i - 1].qFrost = 0;
                }
                // Total slice capacity is the air mass flow times the drop in air enthalpy across
                // the slice.
                interval[i - 1].qtotal = air.mf * (point[i - 1].air.H - point[i].air.H);
                interval[i - 1].qlatent = air.mf * (point[i - 1].air.w - point[i].air.w) * point[i - 1].hfg;
                // Sensible heat is taken before frost is added, so frost heat appears only in
                // qtotal and qFrost, not in qsensible.
                interval[i - 1].qsensible = interval[i - 1].qtotal - interval[i - 1].qlatent;
                interval[i - 1].qtotal = interval[i - 1].qtotal + interval[i - 1].qFrost;
                // Since qlatent already contains hfg, this reduces to 3600 times air mass flow
                // times the moisture drop.
                interval[i - 1].mcondensation = 3600 * interval[i - 1].qlatent / point[i - 1].hfg;
            }

        }

        // PURPOSE:  Estimate air outlet temperature and fluid mass flow
        private void PumpedEvapPredictUnknownConditions(Air air, Refrigerant fluid, CoilProperties coil,
                                out double airOutletTemperature,
                                out double fluidMassFlow)
        {
            // Assumes half of the heat the air would give up if cooled all the way to the fluid
            // inlet temperature. Example: mf 2 kg/s, Cp 1000, air 20 °C, fluid -10 °C gives 30000.
            double totalHeat = 0.5 * air.mf * air.i.Cp * (air.i.T - fluid.i.T);
            fluidMassFlow = totalHeat / (fluid.o.H - fluid.i.H);
            // Algebraically this is always the midpoint of air inlet and fluid inlet temperatures;
            // with the numbers above, 5 °C.
            airOutletTemperature = ((-totalHeat / (air.mf * air.i.Cp)) + air.i.T);
        }

        /// <summary>
        /// Updates point[n].air.T for the next outer pass and keeps Tmin/Tmax, T and surfaceReserve
        /// in the shared EstimationInformation, which must hold sensible starting values before the
        /// first call.
        /// </summary>
        private void PumpedEvapEstimateAirOutletTemperature(int iterationCount, int NrOfIntervals,
                              double surfaceReserve, PointData[] point,
                              Air air, Refrigerant fluid, CoilProperties coil, 
                              TotalDataEvaporator totals, EstimationInformation previous)
        {
            // A reserve above +5% moves the upper bound down to the current guess, and one below
            // -5% moves the lower bound up, each only when the guess lies inside the current
            // bracket.
            int n = NrOfIntervals;
            // Cut down temperature amplitude
            if (surfaceReserve > 0.05 && point[n].air.T < previous.Tmax && point[n].air.T > previous.Tmin)
            {
                // In surfacereserve Overview Temperature is too high
                previous.Tmax = point[n].air.T;
            }
            if (surfaceReserve < -0.05 && point[n].air.T > previous.Tmin && point[n].air.T < previous.Tmax)
            {
                // Temperature is too low
                previous.Tmin = point[n].air.T;
            }
            // Secant step toward zero surface reserve using this and the previous guess. Example:
            // previous 6 °C at 0.2, current 4 °C at -0.1 gives 6 − 0.2·2/0.3 ≈ 4.67 °C.
            if (previous.T != point[NrOfIntervals].air.T)
            {
                double surfaceReserveDifference = previous.surfaceReserve - surfaceReserve;
                double temperatureNew = point[n].air.T;
                double correction = previous.T - temperatureNew;
                point[n].air.T = previous.T - previous.surfaceReserve * correction / surfaceReserveDifference;
                previous.T = temperatureNew;
            }
            else
            {
                // If the guess has not changed there is no slope to use, so it is nudged up by 0.5
                // K.
                previous.T = point[n].air.T;
                point[n].air.T = point[n].air.T + 0.5;
            }
            // A secant result outside the bracket, or below the outlet fluid temperature, falls
            // back to bisection of the bracket.
            if (point[n].air.T > previous.Tmax || point[n].air.T < previous.Tmin)
                point[n].air.T = (previous.Tmin + previous.Tmax) / 2;
            if (point[n].air.T < point[n].fluid.T)
                point[n].air.T = (previous.Tmin + previous.Tmax) / 2;
            // A bracket narrower than 0.5 K is widened by 0.25 K on each side; this happens after
            // bisection, so it only affects later calls.
            if (Math.Abs(previous.Tmax - previous.Tmin) < 0.5)
            {
                previous.Tmax = previous.Tmax + 0.25;
                previous.Tmin = previous.Tmin - 0.25;
            }
            // Final guard keeps the outlet air temperature between the outlet fluid temperature
            // and the air inlet temperature by using their midpoint.
            if (point[n].air.T < point[n].fluid.T || point[n].air.T > point[0].air.T)
                point[n].air.T = (point[0].air.T + point[n].fluid.T) / 2;
            // Stored so the next call can form the secant slope.
            previous.surfaceReserve = surfaceReserve;

        }


        // Calculating incremental pressure drop with Zukauskas
        // For inline an other different for staggered arrangements
        private double PumpedEvapAirSidePressureDrop(int NrOfIntervals, PointData[] point,
                                    IntervalData[] interval, Air air,
                                    CoilProperties coil, TotalDataEvaporator totals,
                                    bool DryConditions)
        {
            // Area-weighted sums start from zero, so the slice areas from
            // PumpedEvapTotalValuesAndLMTD must already be set.
            totals.dPAirTubeArea = 0;
            totals.dPAirFinArea = 0;
            totals.dPAirArea = 0;
            totals.dPAirDryArea = 0;
            // Calculate tubedistances
            double koefficent01 = (coil.geometryType.XT - coil.tubeDiameter.OuterDiameter) / coil.geometryType.XT *
                                  ((coil.finPitch - coil.finThickness) / coil.finPitch);
            // Free-flow fraction between tubes and fins, and the transverse and longitudinal
            // pitches expressed as multiples of the tube outer diameter.
            double a = coil.geometryType.XT / coil.tubeDiameter.OuterDiameter;
            double b = coil.geometryType.XL / coil.tubeDiameter.OuterDiameter;
            double coefficent1 = 0, coefficent2 = 0, coefficent3 = 0, coefficent4 = 0, f = 0, koefficent02 = 0;
            RefpropInterpolation.RefrigerantData testAtmospheric = new RefpropInterpolation.RefrigerantData();

            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                double averageTemperatureK = (point[i].air.T_K + point[i - 1].air.T_K) / 2;
                double averageWatercontent = (point[i - 1].air.w + point[i].air.w) / 2;

                double tempCalc = averageTemperatureK;
                // Average temperatures below 273.18 K are raised to 273.5 K before the STEAM-phase
                // property lookup.
                if (averageTemperatureK < 273.18)
                {
                    tempCalc = 273.5;
                }
                testAtmospheric.T = tempCalc - 273.15;
                refpropObject.TemperaturePhase(defines.NH3, testAtmospheric, defines.STEAM);
                double cp = testAtmospheric.Cp;
                double k = testAtmospheric.k;
                double mu = testAtmospheric.mu;
                double rho = testAtmospheric.rho;
                double cphanging = (point[i - 1].air.H - point[i].air.H) / (point[i - 1].air.T - point[i].air.T);
                testAtmospheric.T = point[i].air.T;
                testAtmospheric.P = air.Patmosphere;
                // Viscosity and conductivity at the slice outlet come from the mixture lookup at
                // outlet air temperature and atmospheric pressure.
                refpropObject.TemperaturePressure(defines.EOSMIX, testAtmospheric);
                double muintervaloutlet = testAtmospheric.mu;
                // Ideal-gas density of moist air from the mean moisture content, using molar
                // masses 28.96 and 18.02 and the universal gas constant in J/(kmol·K).
                double rhooutlet = 28.96 * air.Patmosphere / (8314.41 * averageTemperatureK) * ((1 + averageWatercontent) /
                    (1 + averageWatercontent * 28.96 / 18.02));
                double kintervaloutlet = testAtmospheric.k;

                // In condensing slices, viscosity, density and conductivity are blended with the
                // looked-up phase properties, weighted by the moisture removed in the slice.
                if (interval[i - 1].condensation)
                {
                    double watercondensated = point[i - 1].air.w - point[i].air.w;
                    cphanging = cphanging * (1 - watercondensated) + cp * watercondensated;
                    muintervaloutlet = muintervaloutlet * (1 - watercondensated) + mu * watercondensated;
                    double airpart = watercondensated / rho / ((1 - watercondensated) / rhooutlet + watercondensated / rho);
                    rhooutlet = (1 - airpart) * point[i].air.rho + airpart * rho;
                    double liquidpart = 1.0;
                    // Liquid weighting rises toward 0.04 as moisture removal grows; e.g. a drop of
                    // 0.004 gives 0.04·(1 − e⁻¹) ≈ 0.025.
                    double kliqaverage = liquidpart * 0.04 * (1 - Math.Exp(-watercondensated / 0.004));
                    kintervaloutlet = kintervaloutlet * (1 - kliqaverage) + k * kliqaverage;
                }

                // Despite its name this is a volume flow (mass flow of moist air over density),
                // and dividing by the face area gives the face velocity.
                double averageSpecificVolume = air.mf * (1 + averageWatercontent) / rhooutlet;
                double velocityRow = averageSpecificVolume / coil.faceAreaTotal;
                // Reynolds number on the tube outer diameter at the free-flow velocity, i.e. face
                // velocity divided by the free-flow fraction.
                koefficent02 = velocityRow * rhooutlet * coil.tubeDiameter.OuterDiameter / (koefficent01 * muintervaloutlet);

                // Inline and staggered banks use different tube-bank friction correlations in the
                // pitch ratios a and b and in the Reynolds number; both include a row-count term.
                if (coil.geometry.TubePattern == Database.TubePatternType.Inline)
                {
                    double coefficent1num = Power((1 - 0.94 / b), 0.6);
                    double coefficent2num = Power((a - 0.85), 1.3);
                    double coefficent3num = Power(10, 0.47 * (b / a - 1.5));
                    coefficent1 = (280 * pi * (0.75 + Power((Power(b, 0.5) - 0.6), 2)) / (Power(a, 1.6) * (4 * a * b - pi)));
                    coefficent2 = (0.03 * ((a - 1) * (b - 1))) + ((0.22 + 1.2 * (coefficent1num / coefficent2num)) * coefficent3num);
                    coefficent3 = coefficent1 / (koefficent02);
                    coefficent4 = coefficent2 / Power(koefficent02, 0.1 * b / a) + 1 / (a * a) * (1 / coil.rowCount - 0.1);
                    f = coefficent3 + (coefficent4 * (1 - Math.Exp(-((koefficent02 + 1000) / 2000))));
                }
                else
                {
                    coefficent1 = (280 * pi * (0.75 + Power((Power(b, 0.5) - 0.6), 2)) / (Power(a, 1.6) * (4 * a * b - pi)));
                    double coefficent2num = 1.2 / (Power(a - 0.85, 1.08));
                    double coefficent3num = 0.4 * Power(b / a - 1, 3);
                    double coefficent4num = 0.01 * Power(a / b - 1, 3);
                    coefficent2 = 2.5 + coefficent2num + coefficent3num - coefficent4num;
                    coefficent3 = coefficent2 / Power(koefficent02, 0.25) + 1 / (a * a) * (1 / coil.rowCount - 0.1);
                    coefficent1 = coefficent1 / koefficent02;
                    f = coefficent1 + (coefficent3 * (1 - Math.Exp(-(koefficent02 + 200) / 1000)));
                }

                // Tube-bank drop is friction factor × rows × density × free-flow velocity squared
                // / 2.
                interval[i - 1].dPAirTube = (f * coil.rowCount * rhooutlet * Power(velocityRow, 2)) / (koefficent01 * koefficent01 * 2);

                // A characteristic fin-channel length from fin gap and tube diameter serves as the
                // length scale for the fin Reynolds number and friction factor.
                double nf = 1.8 * (coil.finPitch - coil.finThickness) + 0.1 * coil.tubeDiameter.OuterDiameter;
                double df = (coil.finPitch - coil.finThickness) / (coil.geometryType.XT - coil.tubeDiameter.OuterDiameter);
                double kr = 0.84 + 0.66 * Math.Exp(-df / 0.33);
                double reynoldsFinTubeAverage = velocityRow * nf * rhooutlet / (muintervaloutlet * koefficent01);
                double roughness = Power(10, -3) * 0.078;
                // Laminar friction factor 64/Re with a correction kr that falls from 1.5 toward
                // 0.84 as the fin gap grows relative to the tube gap.
                double relaminarheatxf = kr * 64 / reynoldsFinTubeAverage;
                double relturbroughheat = Power(2 * Math.Log10(nf / roughness) + 1.14, -2.0);
                double firstEstimationRelturbheatyf = 0.03;
                double firstEstimationRelturbheatxf = 0.03;
                const int iterationMaximum = 100;

                // Fixed-point iteration of the Colebrook equation, starting at 0.03 and stopping
                // when successive values differ by less than 0.001, or after 100 passes.
                for (int ialfa = 0; ialfa < iterationMaximum; ialfa++)
                {
                    double relturbheatyfmax = 2.51 / (reynoldsFinTubeAverage * Power(firstEstimationRelturbheatyf, 0.5)) +
                                              roughness / (3.71 * nf);
                    firstEstimationRelturbheatyf = Power(-2 * Math.Log10(relturbheatyfmax), -2);
                    if (Math.Abs(firstEstimationRelturbheatxf - firstEstimationRelturbheatyf) < 0.001)
                        break;
                    firstEstimationRelturbheatxf = firstEstimationRelturbheatyf;
                }

                // The fin friction factor is the largest of the smooth turbulent, laminar and
                // fully rough values.
                double ntf = Math.Max(firstEstimationRelturbheatyf, relaminarheatxf);
                double nxf = Math.Max(ntf, relturbroughheat);
                double af = 0;

                if (coil.geometry.TubePattern == Database.TubePatternType.Inline)
                {
                    af = 0.25 + nxf * coil.geometryType.XL / nf;
                }
                else
                {
                    af = 0.25 + ((2 / Power(3, 0.5)) * (coil.geometryType.XL * nxf) / nf);
                }

                // Fin drop uses the same dynamic-pressure form as the tube drop, scaled by the
                // coil's pressure-drop factor.
                interval[i - 1].dPAirFin = coil.factorPressureDrop * af * coil.rowCount * rhooutlet * ((Power(velocityRow, 2.0)) / (koefficent01 * koefficent01 * 2));
                interval[i - 1].dPair = interval[i - 1].dPAirFin + interval[i - 1].dPAirTube;
                // The dry value is copied before any wet correction, so it stays available for
                // DryConditions.
                interval[i - 1].dPAirDry = interval[i - 1].dPair;

                if (interval[i - 1].condensation)
                {
                    // Total enthalpy drop divided by the sensible drop at outlet moisture; e.g. 15
                    // over 10 raises the drop by 1.5^0.33 ≈ 1.14.
                    double enthalpyStart = AirCalculations.H(point[i - 1].air.T_K, point[i - 1].air.w);
                    double enthalpyMiddle = AirCalculations.H(point[i - 1].air.T_K, point[i].air.w);
                    double enthalpyEnd = AirCalculations.H(point[i].air.T_K, point[i].air.w);
                    double enthalpyDelta = enthalpyMiddle - enthalpyEnd;
                    double enthalpyWaterFraction = enthalpyStart - enthalpyEnd;
                    interval[i - 1].dPair = interval[i - 1].dPair * Power(enthalpyWaterFraction / enthalpyDelta, 0.33);
                }
            }


            // Slice drops are weighted by slice area and then divided by totals.requiredSurface,
            // giving an area-weighted mean drop.
            for (int i = 0; i < NrOfIntervals; i++)
            {
                totals.dPAirTubeArea += interval[i].dPAirTube * interval[i].area;
                totals.dPAirFinArea += interval[i].dPAirFin * interval[i].area;
                totals.dPAirArea += interval[i].dPair * interval[i].area;
                totals.dPAirDryArea += interval[i].dPAirDry * interval[i].area;
            }


            // DryConditions selects the mean drop without the condensation factor.
            if (DryConditions)
                return (totals.dPAirDryArea / totals.requiredSurface);
            else
                return (totals.dPAirArea / totals.requiredSurface);
        }
    }
}
