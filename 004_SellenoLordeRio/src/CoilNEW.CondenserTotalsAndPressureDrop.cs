/*
 * Computes condenser coil results from a chain of boundary points (point[0..NrOfIntervals]) and
 * the intervals between them (interval[0..NrOfIntervals-1]). It covers a two-phase condensation
 * coefficient, area-weighted totals with mean temperature differences, and an iterative update of
 * the guessed air outlet temperature driven by surface reserve. It also computes air-side pressure
 * drop for plain and louvred fins and fluid-side pressure drop in single-phase tubes, two-phase
 * tubes and manifolds. The pressure-drop methods scale by the SH, SC or TP share of
 * total.requiredSurface, so those surfaces must already be filled in. The two-phase smooth-tube
 * branch reads total.SC.ksimax, which only CondenserFluidSidedPTube sets, and only when it runs
 * for the subcooled zone. The zone is recognised by comparing point[0].air.T with air.o.T
 * (superheated) or point[NrOfIntervals].air.T with air.i.T (subcooled).
 */
using System;

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        // The actual calculation part of each function is now in private functions because of the split between Coil and CoilNEW

        #region Calculation functions

        private double h_cavallini_AnSt(double Gg, double dh, Refrigerant fluid, double vaporqual, double deltaT, double meanh, double Jg)
        {
            double j_an = 2.5 * Math.Pow(9.81 * dh * fluid.d.rho * (fluid.b.rho - fluid.d.rho), 0.5) / vaporqual;
            double h_an = h_cavalini_an(j_an, fluid, vaporqual, dh);

            // Single-phase coefficient of the form 0.023·(k/dh)·Re^0.8·Pr^0.4, using fluid.b
            // properties and the total mass flux Gg as if all of it flowed in that state.
            double h_sp_1 = 0.023 * (fluid.b.k / dh) * Math.Pow(Gg * dh / fluid.b.mu, 0.8) * Math.Pow((fluid.b.Cp * fluid.b.mu / fluid.b.k), 0.4);
            // The (1−x)^0.8 factor cuts this down to the part of the flow left in the fluid.b
            // state.
            double h_sp_2 = h_sp_1 * Math.Pow((1 - vaporqual), 0.8);
            // temp5 is a void-fraction-style ratio built from quality and the density ratio raised
            // to 0.66; it lies between 0 and 1 for qualities in that range.
            double temp5 = vaporqual / (vaporqual + (1 - vaporqual) * Math.Pow((fluid.d.rho / fluid.b.rho), 0.66));
            // acos(2·temp5−1)/π maps temp5 onto a fraction between 0 and 1: temp5 = 0 gives 1, 0.5
            // gives acos(0)/π = 0.5, and 1 gives 0. This fraction weights the forced-convection
            // term.
            double temp6 = Math.Acos(2 * temp5 - 1) / pi;
            double h_sp_3 = h_sp_2 * temp6;
            // Film term (k³·ρ·Δρ·g·meanh / (μ·dh·deltaT))^0.25. A deltaT of zero makes it
            // infinite.
            double h_st_1 = Math.Pow((Math.Pow(fluid.b.k, 3) * fluid.b.rho * (fluid.b.rho - fluid.d.rho) * 9.81 * meanh / (fluid.b.mu * dh * deltaT)), 0.25);
            // f2 = 1/(1 + 0.82·((1−x)/x)^0.268); for x = 0.5 the inner power is 1, so f2 = 1/1.82
            // ≈ 0.549.
            double f2 = Math.Pow(1 + 0.82 * Math.Pow((1 - vaporqual) / vaporqual, 0.268), -1);
            double h_st_2 = 0.725 * f2 * h_st_1;
            double h_st_3 = h_sp_3 + h_st_2;
            // Blends the stratified value h_st_3 (at Jg = 0) linearly into the annular value h_an
            // (at Jg = 2.5). For example, Jg = 1.25 gives their midpoint. Nothing clamps Jg, so
            // values outside 0–2.5 extrapolate along the same line.
            double h_st_4 = (h_an - h_st_3) * (Jg / 2.5) + h_st_3;

            return h_st_4;
        }

        /// <summary>
        /// Needs interval qtotal, U, hFluid and hAir plus every point's fluid and air temperature.
        /// For each interval it computes dtmx and area, then sums heat, area and UA into total,
        /// forms area-weighted U, hFluid and hAir, and repeats the temperature-difference
        /// calculation across the whole chain to get total.dtm.
        /// </summary>
        private void StepByStepCondenser2PTotalValues(
            int NrOfIntervals,
            PointData[] point,
            IntervalData[] interval,
            Air air,
            Refrigerant fluid,
            CoilProperties coil,
            TotalData total)
        {
            // These totals are built up with += below, so they have to start from zero on every
            // call.
            total.requiredSurface = 0.0;
            total.UArea = 0.0;
            total.q = 0.0;
            total.hAirArea = 0.0;
            total.hFluidArea = 0.0;

            double Ra = 0;
            double Rr = 0;
            for (int j2 = 0; j2 < NrOfIntervals; j2++)
            {
                total.q += interval[j2].qtotal;
            }
            for (int j2 = 1; j2 < NrOfIntervals + 1; j2++)
            {
                // temp1 and temp2 are the fluid-minus-air differences at the interval's start and
                // end points. When they are equal, the log-mean formula would be 0/0, so the
                // difference itself is used. For 15 and 5 the log mean is 10/ln 3 ≈ 9.10.
                double temp1 = point[j2 - 1].fluid.T - point[j2 - 1].air.T;
                double temp2 = point[j2].fluid.T - point[j2].air.T;
                double dtm = 0;
                if (temp1 == temp2)
                    dtm = temp1;
                else
                    dtm = (temp1 - temp2) / Math.Log(temp1 / temp2);

                // Both the fluid temperature drop (d12) and the air temperature rise (d23) are
                // normalised by the fluid start temperature minus the air end temperature. These
                // feed the correction factor that replaces the log mean when the fluid temperature
                // changes.
                double d12 = (point[j2 - 1].fluid.T - point[j2].fluid.T) / (point[j2 - 1].fluid.T - point[j2].air.T);
                double d23 = (point[j2 - 1].air.T - point[j2].air.T) / (point[j2 - 1].fluid.T - point[j2].air.T);
                double temp4 = 0;
                double temp3 = 0;
                if (point[j2 - 1].fluid.T == point[j2].fluid.T)
                    temp4 = 1.0;
                else
                    temp4 = Math.Max(1 - (d23 / d12) * Math.Log(1 / (1 - d12)), Math.Pow(10, -300));
                if (point[j2 - 1].fluid.T == point[j2].fluid.T)
                    temp3 = 1.0;
                else
                    temp3 = (d23) / (Math.Log(1 / temp4));

                // Only when the fluid temperature changes is the log mean overwritten, with temp3
                // × (fluid start − air end). A constant-temperature interval keeps the log mean
                // from above.
                if (point[j2 - 1].fluid.T != point[j2].fluid.T)
                    dtm = temp3 * (point[j2 - 1].fluid.T - point[j2].air.T);

                interval[j2 - 1].dtmx = dtm;

                // Required area is heat divided by U × mean difference; a zero U or dtmx gives an
                // infinite or NaN area.
                interval[j2 - 1].area = interval[j2 - 1].qtotal / (interval[j2 - 1].U * interval[j2 - 1].dtmx);
            }
            for (int j2 = 0; j2 < NrOfIntervals; j2++)
            {
                total.UArea += interval[j2].area * interval[j2].U;
                total.requiredSurface += interval[j2].area;
                total.hFluidArea += interval[j2].hFluid * interval[j2].area;
                total.hAirArea += interval[j2].hAir * interval[j2].area;
            }

            total.U = total.UArea / total.requiredSurface;
            total.hFluid = total.hFluidArea / total.requiredSurface;
            total.hAir = total.hAirArea / total.requiredSurface;
            Ra = 1 / total.hAir;
            Rr = coil.areaRatio / total.hFluid;
            // Repeats the interval logic once between point[0] and point[NrOfIntervals] to give a
            // single mean temperature difference for the whole chain.
            double temp5 = point[0].fluid.T - point[0].air.T;
            double temp6 = point[NrOfIntervals].fluid.T - point[NrOfIntervals].air.T;
            double dtm2 = 0;

            if (temp5 == temp6)
                dtm2 = temp5;
            else
                dtm2 = (temp5 - temp6) / Math.Log(temp5 / temp6);

            double d12_2 = (point[0].fluid.T - point[NrOfIntervals].fluid.T) / (point[0].fluid.T - point[NrOfIntervals].air.T);
            double d23_2 = (point[0].air.T - point[NrOfIntervals].air.T) / (point[0].fluid.T - point[NrOfIntervals].air.T);
            double temp12 = 0;
            double temp13 = 0;

            if (point[0].fluid.T == point[NrOfIntervals].fluid.T)
                temp12 = 1.0;
            else
                temp12 = Math.Max(1 - ((d23_2 / d12_2)) * Math.Log(1 / (1 - d12_2)), Math.Pow(10, -300));

            if (point[0].fluid.T == point[NrOfIntervals].fluid.T)
                temp13 = 1.0;
            else
                temp13 = (d23_2) / Math.Log(1 / temp12);

            if (point[0].fluid.T != point[NrOfIntervals].fluid.T)
                dtm2 = temp13 * (point[0].fluid.T - point[NrOfIntervals].air.T);

            total.dtm = dtm2;
        }


        /// <summary>
        /// Performs one step of a root search on the guessed air outlet temperature point[0].air.T,
        /// aiming for zero surfaceReserve. Between calls, previous carries the last temperature,
        /// the last reserve and a bracket Tmin–Tmax, so every iteration must pass the same object.
        /// The new guess is written to both point[0].air.T and air.o.T.
        /// </summary>
        private void StepByStepCondenserEstimateAirOutletTemperature(
            int iterationCount,
            int NrOfIntervals,
            double surfaceReserve,
            PointData[] point,
            Air air,
            Refrigerant fluid,
            CoilProperties coil,
            EstimationInformation previous,
            TemperatureControl control)
        {
            //Make Tmin a bit lower, Tmax a bit higher before. Makes nicer lines
            if (surfaceReserve > 0.05 && point[0].air.T < previous.Tmax && point[0].air.T > previous.Tmin)
            {
                // A reserve above +5% makes the current temperature the new lower bound, and one
                // below −5% makes it the new upper bound. Only temperatures already inside the
                // bracket narrow it; a reserve between ±0.05 leaves it unchanged.
                previous.Tmin = point[0].air.T;
            }
            else if (surfaceReserve < -0.05 && point[0].air.T > previous.Tmin && point[0].air.T < previous.Tmax)
            {
                previous.Tmax = point[0].air.T;
            }

            //The new algorithm is used only if the Control object's flag is set high, otherwise the old one is used
            bool AOTFlag = false;
            // Near-limit test: a temperature within 5% of the theoretical range from either end
            // counts as near. With a range of 20–40 that means above 39 or below 21. It only acts
            // when the last two reserves have the same sign.
            if (control.CheckForTheoMaxMin)
            {
                //Conditions are here, where the previous air outlet temperature and the theo max-min range are near to each other
                double TheoTempDiff = control.MaxT_Theoretical - control.MinT_Theoretical;
                control.AirOutTempNearTheoMax = (point[0].air.T > (control.MaxT_Theoretical - 0.05 * TheoTempDiff));
                control.AirOutTempNearTheoMin = (point[0].air.T < (control.MinT_Theoretical + 0.05 * TheoTempDiff));
                control.PositiveSR = (previous.surfaceReserve > 0) && (surfaceReserve > 0);
                control.NegativeSR = (previous.surfaceReserve < 0) && (surfaceReserve < 0);
                if (control.AirOutTempNearTheoMax && control.PositiveSR && control.CheckForTheoMaxMin)
                {
                    //To speed up the convergence a new algorithm is introduced
                    previous.T = point[0].air.T;
                    // The guess jumps to 0.1 inside the theoretical limit. AOTFlag then skips the
                    // secant step, the nudge and the bracket clamp below, so this value is kept as
                    // it is.
                    point[0].air.T = (control.MaxT_Theoretical - 0.1);
                    AOTFlag = true;
                }
                else if (control.AirOutTempNearTheoMin && control.NegativeSR && control.CheckForTheoMaxMin)
                {
                    //To speed up the convergence a new algorithm is introduced
                    previous.T = point[0].air.T;
                    point[0].air.T = (control.MinT_Theoretical + 0.1);
                    AOTFlag = true;
                }
            }

            // Applies only when the temperature actually moved. Within ±0.1 reserve, the first
            // branch catches a step where the temperature and the reserve moved in the same
            // direction. Instead of taking a secant step, it pulls the guess a third of the way
            // toward Tmin.
            if (previous.T != point[0].air.T && (!AOTFlag))
            {
                //Italian halving
                if (surfaceReserve <= 0.100 && surfaceReserve >= -0.100 &&
                    ((previous.T > point[0].air.T && previous.surfaceReserve > surfaceReserve) || (previous.T < point[0].air.T && previous.surfaceReserve < surfaceReserve)))
                {
                    double d4 = point[0].air.T;
                    // For example, Tmin = 30 and T = 36 give 10 + 24 = 34. The old value d4 then
                    // tightens whichever side of the bracket the reserve's sign points to.
                    point[0].air.T = (1.00 / 3.00) * previous.Tmin + (2.00 / 3.00) * point[0].air.T;
                    previous.T = d4;
                    if (surfaceReserve < 0 && d4 < previous.Tmax)
                        previous.Tmax = d4;
                    else if (surfaceReserve > 0 && d4 > previous.Tmin)
                        previous.Tmin = d4;
                }
                else
                {
                    double d0 = previous.surfaceReserve - surfaceReserve;
                    double d1 = point[0].air.T;
                    double d2 = d1 - previous.T;
                    point[0].air.T = previous.T + (d2 / d0) * previous.surfaceReserve;
                    previous.T = d1;
                }
            }
            else if (!AOTFlag)
            {
                // With no usable second point, as when the temperature is unchanged, a 0.5 step
                // creates one for the next secant.
                previous.T = point[0].air.T;
                point[0].air.T += 0.5;
            }

            // Any unflagged guess outside the bracket falls back to bisection.
            if ((point[0].air.T > previous.Tmax || point[0].air.T < previous.Tmin) && !AOTFlag)
            {
                point[0].air.T = (previous.Tmin + previous.Tmax) / 2;
            }

            // The reserve stored here is what the next call treats as the previous one.
            previous.surfaceReserve = surfaceReserve;
            air.o.T = point[0].air.T;
        }

        /// <summary>
        /// Returns a single air-side pressure drop. Non-louvred fins get a per-interval
        /// calculation: tube-bank plus fin-channel loss, scaled by the zone's share of surface,
        /// then averaged by area. Louvred fins use a single correlation on inlet air properties and
        /// a coil-wide mass flux, with no per-interval values.
        /// </summary>
        private double StepByStepCondenserAirSidePressureDrop(
            int NrOfIntervals,
            PointData[] point,
            IntervalData[] interval,
            Air air,
            CoilProperties coil,
            TotalDataCondenser total)
        {

            // Resets the accumulators on totals before any calculation.
            totals.dPAirTubeArea = 0;
            totals.dPAirFinArea = 0;
            totals.dPAirArea = 0;
            totals.dPAirDryArea = 0;
            double a = 0;
            double b = 0;
            if (coil.fin.type != Database.FinType.Louvred)
            {
                // vt1 is the fin thickness including coating on both faces. vt2 is the free-flow
                // fraction, tube-gap share × fin-gap share. For example, XT 25, D 10, pitch 2 and
                // thickness 0.2 give 0.6 × 0.9 = 0.54. vt3 and vt4 are the transverse and
                // longitudinal pitches over the outer diameter.
                double vt1 = coil.finThickness + 2 * coil.finCoatingThickness;
                double vt2 = (coil.geometryType.XT - coil.tubeDiameter.OuterDiameter) / coil.geometryType.XT * ((coil.finPitch - vt1) / coil.finPitch);
                double vt3 = coil.geometryType.XT / coil.tubeDiameter.OuterDiameter;
                double vt4 = coil.geometryType.XL / coil.tubeDiameter.OuterDiameter;
                double vt5 = 0;
                double vt6 = 0;
                double vt7 = 0;
                double vt8 = 0;
                double vt9 = 0;
                double vt10 = 0;
                int j2 = 1;
                for (; j2 < NrOfIntervals + 1; j2++)
                {
                    // Properties are taken at the interval's mean absolute air temperature, and
                    // the inlet humidity ratio is held for every interval.
                    double vt11 = (point[j2].air.T_K + point[j2 - 1].air.T_K) / 2;
                    double vt12 = air.i.w;
                    RefpropInterpolation.RefrigerantData vt13 = new RefpropInterpolation.RefrigerantData();
                    vt13.P = air.Patmosphere;
                    vt13.T = vt11 - 273.15;
                    // The lookup at atmospheric pressure and the mean temperature in °C supplies
                    // the viscosity and conductivity used below.
                    refpropObject.TemperaturePressure(1, vt13);
                    double vt14;
                    double vt15;
                    double vt16;
                    double vt17;
                    double vt18;
                    double vt19;
                    double vt20;

                    // Effective heat capacity is taken as the enthalpy change over the temperature
                    // change across the whole coil; equal inlet and outlet temperatures make it a
                    // division by zero.
                    vt14 = (air.i.H - air.o.H) / (air.i.T - air.o.T);
                    vt15 = vt13.rho * (1 + vt12);
                    // This overwrites the previous line. Moist-air density follows the ideal gas
                    // law, with molar masses 28.96 and 18.02 and gas constant 8314.41. For dry air
                    // at 101325 Pa and 293.15 K this gives about 1.204 kg/m³.
                    vt15 = 28.96 * air.Patmosphere / (8314.41 * vt11) * ((1 + vt12) / (1 + vt12 * 28.96 / 18.02));
                    vt16 = vt13.mu;
                    vt17 = vt13.k;
                    vt18 = vt16 * vt14 / vt17;
                    // The (1+w) factor turns air.mf into total moist-air flow. vt20 is the face
                    // velocity, and vt10 is the Reynolds number on the outer diameter at the
                    // free-flow velocity vt20/vt2.
                    vt19 = air.mf * (1 + vt12) / vt15;
                    vt20 = vt19 / coil.faceAreaTotal;
                    vt10 = vt20 * vt15 * coil.tubeDiameter.OuterDiameter / (vt2 * vt16);
                    if (coil.geometry.TubePattern == Database.TubePatternType.Inline)
                    {
                        double vt21;
                        double vt22;
                        double vt23;

                        // Inline tube-bank friction: a laminar term vt5/Re plus a turbulent term
                        // vt9. They are blended by 1−exp(−(Re+1000)/2000), so the turbulent share
                        // grows as Re rises.
                        vt21 = Power(1 - 0.94 / vt4, 0.6);
                        vt22 = Power(vt3 - 0.85, 1.3);
                        vt23 = Power(10, 0.47 * (vt4 / vt3 - 1.5));
                        vt5 = 280 * pi * (0.75 + Power(Power(vt4, 0.5) - 0.6, 2)) / (Power(vt3, 1.6) * (4 * vt3 * vt4 - pi));
                        vt8 = 0.03 * (vt3 - 1) * (vt4 - 1) + (0.22 + 1.2 * (vt21 / vt22)) * vt23;
                        vt6 = vt5 / vt10;
                        vt9 = vt8 / Power(vt10, 0.1 * vt4 / vt3) + 1 / (vt3 * vt3) * (1 / coil.rowCount - 0.1);
                        vt7 = vt6 + vt9 * (1 - Math.Exp(-((vt10 + 1000) / 2000)));
                    }
                    else
                    {
                        double vt24;
                        double vt25;
                        double vt26;

                        // Staggered banks use the same laminar term but a different turbulent term
                        // and blend 1−exp(−(Re+200)/1000).
                        vt5 = 280 * pi * (0.75 + Power(Power(vt4, 0.5) - 0.6, 2)) / (Power(vt3, 1.6) * (4 * vt3 * vt4 - pi));
                        vt24 = 1.2 / Power(vt3 - 0.85, 1.08);
                        vt25 = 0.4 * Power(vt4 / vt3 - 1, 3);
                        vt26 = 0.01 * Power(vt3 / vt4 - 1, 3);
                        vt8 = 2.5 + vt24 + vt25 - vt26;
                        vt9 = vt8 / Power(vt10, 0.25) + 1 / (vt3 * vt3) * (1 / coil.rowCount - 0.1);
                        vt6 = vt5 / vt10;
                        vt7 = vt6 + vt9 * (1 - Math.Exp(-(vt10 + 200) / 1000));
                    }

                    // Tube-bank loss = friction × rows × density × (face velocity / free-flow
                    // fraction)² / 2.
                    interval[j2 - 1].dPAirTube = vt7 * coil.rowCount * vt15 * Power(vt20, 2) / (vt2 * vt2 * 2);

                    // vt27 is the length scale of the fin channel (1.8 × fin gap + 0.1 ×
                    // diameter). vt28 is the fin gap over the tube gap, which drives the shape
                    // factor vt29 for laminar flow.
                    double vt27 = 1.8 * (coil.finPitch - vt1) + 0.1 * coil.tubeDiameter.OuterDiameter;
                    double vt28 = (coil.finPitch - vt1) / (coil.geometryType.XT - coil.tubeDiameter.OuterDiameter);

                    double vt29 = 0.84 + 0.66 * Math.Exp(-vt28 / 0.33);
                    double vt30 = vt20 * vt27 * vt15 / (vt16 * vt2);

                    // vt31 is a roughness of 0.078 × 10^-3, and vt33 is the fully rough friction
                    // factor for it.
                    double vt31 = Power(10, -3) * 0.078;
                    double vt32 = vt29 * 64 / vt30;
                    double vt33 = Power(2 * Math.Log10(vt27 / vt31) + 1.14, -2);

                    //Iterative method to get the Re and friction factor for rough tubes
                    double vt34 = 0.03;

                    // Colebrook fixed-point iteration from 0.03. It stops when two results differ
                    // by less than 0.001, or after 100 passes with the last value.
                    double vt35 = 0.03;
                    int j3 = 0;
                    for (; j3 < 100; j3++)
                    {
                        double vt36 = 2.51 / (vt30 * Power(vt35, 0.5)) + vt31 / (3.71 * vt27);
                        vt35 = Power(-2 * Math.Log10(vt36), -2);
                        if (Math.Abs(vt34 - vt35) < 0.001)
                        {
                            break;
                        }

                        vt34 = vt35;
                    }

                    // The largest of the Colebrook, laminar and fully rough factors is used.
                    double vt37 = Math.Max(vt35, vt32);
                    double vt38 = Math.Max(vt37, vt33);

                    double vt39 = 0;
                    if (coil.geometry.TubePattern == Database.TubePatternType.Inline)
                    {
                        vt39 = 0.25 + vt38 * coil.geometryType.XL / vt27;
                    }
                    else
                    {
                        // Staggered layouts multiply the channel friction term by 2/√3 compared
                        // with inline ones; both add a fixed 0.25.
                        vt39 = 0.25 + 2 / Power(3, 0.5) * (coil.geometryType.XL * vt38) / vt27;
                    }

                    interval[j2 - 1].dPAirFin = coil.factorPressureDrop * vt39 * coil.rowCount * vt15 * (Power(vt20, 2) / (vt2 * vt2 * 2));
                    interval[j2 - 1].dPair = interval[j2 - 1].dPAirFin + interval[j2 - 1].dPAirTube;
                    //Increasing air pressure drop calculation precision by multiplying the individual values by the consecutive zone surface and the total surface ratio
                    if (point[0].air.T == air.o.T)
                    {
                        interval[j2 - 1].dPair = interval[j2 - 1].dPair * total.SH.requiredSurface / total.requiredSurface;
                    }
                    else if (point[NrOfIntervals].air.T == air.i.T)
                    {
                        interval[j2 - 1].dPair = interval[j2 - 1].dPair * total.SC.requiredSurface / total.requiredSurface;
                    }
                    else
                    {
                        interval[j2 - 1].dPair = interval[j2 - 1].dPair * total.TP.requiredSurface / total.requiredSurface;
                    }

                    interval[j2 - 1].dPAirDry = interval[j2 - 1].dPair;
                }

                double vt47 = 0;
                double vt48 = 0;
                double vt49 = 0;
                double vt50 = 0;
                double vt51 = 0;
                // Area-weighted means over the intervals; a zero summed area makes them NaN.
                for (j2 = 0; j2 < NrOfIntervals; j2++)
                {
                    vt47 += interval[j2].dPAirTube * interval[j2].area;
                    vt48 += interval[j2].dPAirFin * interval[j2].area;
                    vt49 += interval[j2].dPair * interval[j2].area;
                    vt50 += interval[j2].dPAirDry * interval[j2].area;
                    vt51 += interval[j2].area;
                }

                double vt52 = vt47 / vt51;
                double vt53 = vt48 / vt51;
                a = vt50 / vt51;
                b = vt49 / vt51;
            }
            else if (coil.fin.type == Database.FinType.Louvred)
            {
                // Geometry constants vt54 and vt55 are set only for the three named geometries;
                // any other name leaves both at zero.
                double vt54 = 0;
                double vt55 = 0;
                if (coil.geometryType.name == "F25x22")
                {
                    vt54 = 0.0018;
                    vt55 = 0.00216;
                }
                else if (coil.geometryType.name == "F32x28")
                {
                    vt54 = 0.00225;
                    vt55 = 0.0012;
                }
                else if (coil.geometryType.name == "F38x33")
                {
                    vt54 = 0.0035;
                    vt55 = 0.00171;
                }

                double vt56 = coil.geometryType.XL;
                double vt57 = 30;
                double vt58 = coil.geometryType.XT - coil.tubeDiameter.OuterDiameter;
                double vt59 = coil.geometryType.XL;
                double vt60 = coil.tubeDiameter.OuterDiameter + 2 * coil.finThickness;
                // Reynolds number on the fin-collar diameter (tube plus two fin thicknesses),
                // using inlet velocity, density and viscosity.
                double vt61 = air.i.v * vt60 * air.i.rho / air.i.mu;
                double vt62 = 0;
                double vt63 = 1;
                // Row correction for F32x28 only: 0.88 for two rows, 0.9 for three, 1 otherwise.
                if (coil.geometryType.name == "F32x28")
                {
                    if (coil.rowCount == 2)
                        vt63 = 0.88;
                    else if (coil.rowCount == 3)
                        vt63 = 0.9;
                }

                double vt64;
                double vt65;
                double vt66;
                double vt67;
                double vt68;
                double vt69;
                double vt70;
                double vt71;
                double vt72;
                // Single-row and multi-row coils use different friction fits. Both take logs of
                // the Reynolds number, so Re must exceed 1. The multi-row fit also raises ln Re −
                // 4 to the −1.093 power.
                if (coil.rowCount == 1)
                {
                    vt64 = 0.1691 + 4.4118 * Power(coil.finPitch / coil.geometryType.XL, -0.3) * Power(vt55 / vt54, -2) * Math.Log(coil.geometryType.XL / coil.geometryType.XT) * Power(coil.finPitch / coil.geometryType.XT, 3);
                    vt65 = -2.6642 - 14.3809 / Math.Log(vt61);
                    vt66 = -0.6816 * Math.Log(coil.finPitch / coil.geometryType.XL);
                    vt67 = 6.4668 * Power(coil.finPitch / coil.geometryType.XT, 1.7) * Math.Log(coil.areaRatio);
                    vt62 = 0.00317 * Power(vt61, vt64) * Power(coil.finPitch / coil.geometryType.XL, vt65) * Power(coil.tubeDiameterHydraulicAirSide / vt60, vt66) * Power(vt55 / vt54, vt67) * Power(Math.Log(coil.areaRatio), -6.0483);
                }
                else
                {
                    vt68 = 0.1395 - 0.0101 * Power(coil.finPitch / coil.geometryType.XL, 0.58) * Power(vt55 / vt54, -2) * Math.Log(coil.areaRatio) * Power((coil.geometryType.XL / coil.geometryType.XT), 1.9);
                    vt69 = -6.4367 / Math.Log(vt61);
                    vt70 = 0.07191 * Math.Log(vt61);
                    vt71 = -2.0585 * Power(coil.finPitch / coil.geometryType.XT, 1.67) * Math.Log(vt61);
                    vt72 = 0.1036 * Math.Log(coil.geometryType.XL / coil.geometryType.XT);
                    vt62 = 0.06393 * Power(vt61, vt68) * Power(coil.finPitch / vt60, vt69) * Power(coil.tubeDiameterHydraulicAirSide / vt60, vt70) * Power(vt55 / vt54, vt71) * Power(coil.rowCount, vt72) * Power(Math.Log(vt61) - 4, -1.093);
                }

                vt62 *= vt63;

                // Mass flux through the minimum flow area. The drop is f·G²·A_external /
                // (2·ρ·A_min), and the same value goes into both a and b.
                double vt73 = air.mf / coil.faceAreaMinimal;
                b = vt62 * vt73 * vt73 * coil.externalAreaTotal / (2 * air.i.rho * coil.faceAreaMinimal);
                a = b;
            }
            return b;
        }

        /// <summary>
        /// Single-phase tube pressure drop for the superheated zone, or for the subcooled zone
        /// otherwise. Each interval gets a friction factor at its mean fluid temperature and writes
        /// dPTube. The result is the area-weighted sum divided by that zone's required surface.
        /// When running for the subcooled zone, it also records total.SC.ksimax, which
        /// dPTubeCondenserTwoPhase reads.
        /// </summary>
        private double CondenserFluidSidedPTube(
            int NrOfIntervals,
            PointData[] point,
            IntervalData[] interval,
            Air air,
            Refrigerant fluid,
            CoilProperties coil,
            TotalDataCondenser total)
        {
            total.dPTubeArea = 0;

            double a = 0;
            double b = 0;
            double c = 0, d = 0, e = 0, f = 0, g = 0, h = 0, i = 0;
            double k = coil.tubeFactors.k;
            // Cleared first so that it stays zero if the subcooled loop exits before its first
            // interval.
            total.SC.ksimax = 0;
            for (int j2 = 1; j2 < NrOfIntervals + 1; j2++)
            {
                double vt2 = (point[j2 - 1].fluid.T_K + point[j2].fluid.T_K) / 2;
                double vt3 = 0;
                double vt4 = 0;
                double vt5 = 0;
                double vt6 = 0;
                double vt7 = 0;
                double vt8;
                RefpropInterpolation.RefrigerantData vt9;

                // The superheated zone takes properties at fluid.d.P; the subcooled zone takes
                // them at fluid.b.P.
                if (point[0].air.T == air.o.T)
                {
                    vt8 = vt2 - point[j2].fluid.T_K;
                    vt9 = new RefpropInterpolation.RefrigerantData();
                    vt9.T = vt2 - 273.15;
                    vt9.P = fluid.d.P;
                    refpropObject.TemperaturePressure(fluid.ID, vt9);
                    vt3 = vt9.rho;
                    vt6 = vt9.Cp;
                    vt7 = vt9.k;
                    vt4 = vt9.mu;
                    vt5 = vt9.Pr;
                }
                else
                {
                    // With no subcooling the loop ends at once, so no interval is written and the
                    // result is 0 divided by the subcooled surface.
                    if (fluid.Tsubcooling == 0)
                    {
                        break;
                    }
                    // Any failure of the property lookup is reported as the condenser outlet being
                    // two-phase.
                    try
                    {
                        vt9 = new RefpropInterpolation.RefrigerantData();
                        vt9.T = vt2 - 273.15;
                        vt9.P = fluid.b.P;
                        refpropObject.TemperaturePressure(fluid.ID, vt9);
                        vt3 = vt9.rho;
                        vt6 = vt9.Cp;
                        vt7 = vt9.k;
                        vt4 = vt9.mu;
                        vt5 = vt9.Pr;
                    }
                    catch
                    {
                        throw new CalterexException(Language.Message.CondenserOutletInTwoPhase, 42);
                    }
                }

                double vt10 = vt3;
                double vt11 = vt4;
                double vt12 = vt6;
                // Volumetric flow over the total flow area of all circuits (Ai divided by 10^6)
                // gives velocity vt15; vt16 is the Reynolds number on dh.
                double vt13 = fluid.mf / vt10;
                double vt14 = coil.circuitCount * coil.tubeFactors.Ai / Power(10, 6);
                double vt15 = vt13 / vt14;
                double vt16 = vt15 * coil.tubeFactors.dh * vt10 / vt11;
                // Candidate friction factors: laminar 64/Re, Blasius 0.3164/Re^0.25, and 0.0054 +
                // 0.3964/Re^0.3.
                c = 64 / vt16;
                d = 0.3164 / Power(vt16, 0.25);
                e = 0.0054 + 0.3964 / Power(vt16, 0.3);
                double vt17 = 0.03;
                double vt18 = 0.03;
                f = 0.03;
                i = 0.03;
                int j3 = 0;
                double vt19;
                // Solves the smooth-tube relation 1/√f = 2·log10(Re·√f) − 0.8 by fixed-point
                // iteration from 0.03, with tolerance 0.001 and at most 100 passes.
                for (; j3 < 100; j3++)
                {
                    vt19 = 2 * Math.Log10(vt16 * Power(f, 0.5)) - 0.8;
                    f = Power(1 / vt19, 2);
                    if (Math.Abs(vt17 - f) < 0.001)
                    {
                        break;
                    }

                    vt17 = f;
                }

                // g is the fully rough factor for roughness k, and the next loop runs the same
                // Colebrook iteration used on the air side.
                g = 1 / Power(2 * Math.Log10(coil.tubeFactors.dh / k) + 1.14, 2);
                j3 = 0;
                for (; j3 < 100; j3++)
                {
                    vt19 = 2.51 / (vt16 * Power(i, 0.5)) + k / (3.71 * coil.tubeFactors.dh);
                    i = Power(-2 * Math.Log10(vt19), -2);
                    if (Math.Abs(vt18 - i) < 0.001)
                    {
                        break;
                    }

                    vt18 = i;
                }

                // The largest of the six factors is used.
                b = Math.Max(c, d);
                b = Math.Max(b, e);
                b = Math.Max(b, f);
                b = Math.Max(b, g);
                b = Math.Max(b, i);
                double vt20 = 0;

                if (point[0].air.T == air.o.T)//SH
                {
                    // Loss coefficient = passes × (f·L/dh + 1) + 5, scaled by the zone's surface
                    // share. For example, 4 passes, f 0.03, L 1 m and dh 0.008 m give 4 × 4.75 + 5
                    // = 24 before scaling.
                    vt20 = (coil.passCount * (b * coil.length / coil.tubeFactors.dh + 1) + 5) * (total.SH.requiredSurface / total.requiredSurface);
                }
                else
                {
                    // Only the first subcooled interval's factor is kept as ksimax.
                    if (j2 == 1)
                    {
                        total.SC.ksimax = b;
                    }
                    vt20 = (coil.passCount * (b * coil.length / coil.tubeFactors.dh + 1) + 5) * (total.SC.requiredSurface / total.requiredSurface);
                }

                // Dynamic pressure ρ·v²/2 times the loss coefficient, accumulated with area
                // weighting.
                interval[j2 - 1].dPTube = vt20 * vt10 * vt15 * vt15 * 0.5;
                total.dPTubeArea += interval[j2 - 1].dPTube * interval[j2 - 1].area;
            }

            if (point[0].air.T == air.o.T)
            {
                a = total.dPTubeArea / total.SH.requiredSurface;
            }
            else
            {
                a = total.dPTubeArea / total.SC.requiredSurface;
            }

            return a;
        }

        /// <summary>
        /// Returns the pressure drop for the two-phase zone. Grooved tubes use a liquid-only drop
        /// with a multiplier fixed at quality 0.5. Smooth tubes average a multiplier over quality
        /// and add an acceleration term.
        /// </summary>
        private double dPTubeCondenserTwoPhase(
            int NrOfIntervals,
            Refrigerant fluid,
            Air air,
            PointData[] point2P,
            IntervalData[] interval2P,
            CoilProperties coil,
            TotalDataCondenser total)
        {
            double vaporQuality = 0.5;
            double averageVaporQuality = 0;
            // ratio is the two-phase share of required surface, and vt4 is the mass flux over the
            // total flow area of all circuits.
            double ratio = total.TP.requiredSurface / total.requiredSurface;
            double MakeGood = coil.circuitCount * coil.tubeFactors.Ai / Power(10, 6);
            double vt4 = fluid.mf / MakeGood;

            double vt5 = fluid.d.H - fluid.b.H;//J/kg
            if (coil.tubeIsGrooved)//this is used for only grooved tube
            {
                // Takes the cosine of the helix angle, converted from degrees; vt11 reduces the
                // open-area fraction by the groove cross-section (heights and thicknesses divided
                // by 1000).
                double vt9 = Math.Cos(coil.tubeGrooved.Helix * pi / 180);
                double vt10 = 1 / vt9;
                double vt11 = 1 - 2 * coil.tubeGrooved.GrooveHeight / 1000 * coil.tubeGrooved.GrooveCount * coil.tubeGrooved.TubeThickness / 1000 / (pi * Power(coil.tubeDiameterInternal, 2) * vt9);
                //Re
                double vt12 = vt4 * coil.tubeDiameterInternal / fluid.b.mu;
                // Liquid-only Reynolds number with the full mass flux, then a 0.046·Re^-0.2
                // friction factor corrected for groove area, helix and the ratio of internal to
                // hydraulic diameter.
                double vt13 = 0.046 * Power(vt12, -0.2) * Power(vt11, -0.5) * Power(2 * vt10, 1.1) * Power(coil.tubeDiameterInternal / coil.tubeFactors.dh, -1);
                // Liquid-only pressure drop over the two-phase share of the pass length, at the
                // fixed quality of 0.5.
                double vt14 = 2 * vt13 * Power(vt4, 2) * Power(1 - vaporQuality, 2) * coil.length * coil.passCount * ratio / (fluid.b.rho * coil.tubeDiameterInternal);
                // vt15 is a parameter built from quality, density ratio and viscosity ratio. vt16
                // = 1.376 + 7.242/vt15^1.655 is the multiplier applied to the liquid-only drop.
                double vt15 = Power((1 - vaporQuality) / vaporQuality, 0.9) * Power(fluid.d.rho / fluid.b.rho, 0.5) * Power(fluid.b.mu / fluid.d.mu, 0.1);
                double vt16 = 1.376 + 7.242 / Power(vt15, 1.655);
                averageVaporQuality = vt16 * vt14;
            }
            else
            {
                double vt1 = fluid.b.mu / fluid.d.mu;
                double vt2 = fluid.b.rho / fluid.d.rho;
                // vt3 combines the viscosity ratio, the square root of mass flux, and the fluid.b
                // properties with gravity; it scales the (1−x)^0.5 term below.
                double vt3 = vt1 * Math.Pow(vt4, 0.5) / (62 * Math.Pow(fluid.b.mu, 1 / 6.0) * Math.Pow(9.81, 1 / 6.0) * Math.Pow(fluid.b.rho, 1 / 3.0) * Math.Pow(vt2, 0.1));

                double vt6 = 0;
                // Samples qualities 0.05, 0.15, … 0.95, ten points. The rounding keeps the 0.1
                // steps from drifting past the 0.96 limit.
                for (double vaporQuaityTest = 0.05; vaporQuaityTest < 0.96; vaporQuaityTest = Math.Round(vaporQuaityTest + 0.1, 2))
                {
                    // Each sample carries weight 0.1, so the sum is a midpoint-rule average of the
                    // multiplier over qualities 0 to 1.
                    double vt7 = 0.1 * Math.Pow(Math.Pow(vaporQuaityTest, 14 / 19.0) + vt3 * Math.Pow(vaporQuaityTest, 14 / 19.0) * Math.Pow(1 - vaporQuaityTest, 0.5), 2.375);
                    vt6 += vt7;
                }

                // Uses the subcooled zone's ksimax as the friction factor. If that was never set,
                // it is zero and only the +1 per pass and +5 terms remain.
                double vt8 = (coil.passCount * (total.SC.ksimax * coil.length / coil.tubeFactors.dh + 1) + 5) * (total.TP.requiredSurface / total.requiredSurface);
                // Friction part (loss coefficient × average multiplier × G²/(2ρ_d)) plus
                // acceleration part G²·(1/ρ_b − 1/ρ_d).
                averageVaporQuality = vt8 * vt6 * vt4 * vt4 / (2 * fluid.d.rho) + vt4 * vt4 * (1 / fluid.b.rho - 1 / fluid.d.rho);
            }

            return averageVaporQuality;
        }

        // Calculation for the pressure drop across the manifolds
        private double StepByStepCondenserFluidSidedPManifold(
            int NrOfIntervals,
            Refrigerant fluid,
            CoilProperties coil)
        {
            // Inlet and outlet pipes are treated alike: velocity from mass flow and diameter
            // (divided by 1000), Reynolds number, the largest of six friction factors, then loss
            // coefficient × ρ·v²/2. The inlet uses fluid.i properties and the outlet fluid.o. The
            // result is the sum of both drops. This also writes the two speeds and
            // manifoldSetCount into coil.
            double totaldP = 0;
            double deltaP_kayacs12 = 0;
            double deltaP_kayacs0 = 0;
            double m = fluid.mf;
            //KAYAC section for the manifold inlet
            coil.manifoldInletFluidSpeed = 4 * m / (fluid.i.rho * (coil.manifoldInletInnerDiameter / 1000) * (coil.manifoldInletInnerDiameter / 1000) * pi);
            double Re_kayacs12 = coil.manifoldInletFluidSpeed * (coil.manifoldInletInnerDiameter / 1000) * fluid.i.rho / fluid.i.mu;
            double deltaP_kayacs1 = 64 / Re_kayacs12;
            double deltaP_kayacs2 = 0.3164 / Power(Re_kayacs12, 0.25);
            double deltaP_kayacs3 = 0.0054 + 0.3964 / Power(Re_kayacs12, 0.3);
            double dP_kayacs_1 = 0.03;
            double dP_kayacs_2 = 0.03;
            double dP_kayacs_4 = 0.03;
            double dP_kayacs_5 = 0.03;
            int jjj = 0;
            double temp;
            // Same smooth-tube fixed-point solution as in the tube calculation, from 0.03,
            // tolerance 0.001, at most 100 passes.
            for (; jjj < 100; jjj++)
            {
                temp = 2 * Math.Log10(Re_kayacs12 * Power(dP_kayacs_4, 0.5));
                dP_kayacs_4 = Power(1 / temp, 2);
                if (Math.Abs(dP_kayacs_1 - dP_kayacs_4) < 0.001)
                {
                    break;
                }

                dP_kayacs_1 = dP_kayacs_4;
            }

            double deltaP_kayacs4 = 1 / Power(2 * Math.Log10(coil.manifoldInletInnerDiameter / 1000 / coil.Manifold_k) + 1.14, 2); //Nikuradse

            jjj = 0;
            // Colebrook iteration with the manifold roughness Manifold_k.
            for (; jjj < 100; jjj++)
            {
                temp = 2.51 / (Re_kayacs12 * Power(dP_kayacs_5, 0.5)) + coil.Manifold_k / (3.71 * coil.manifoldInletInnerDiameter / 1000);
                dP_kayacs_5 = Power(-2 * Math.Log10(temp), -2);
                if (Math.Abs(dP_kayacs_2 - dP_kayacs_5) < 0.001)
                {
                    break;
                }

                dP_kayacs_2 = dP_kayacs_5;
            }

            // The largest of the laminar, Blasius, third-fit, smooth-tube, rough and Colebrook
            // factors is used.
            deltaP_kayacs12 = Math.Max(deltaP_kayacs1, deltaP_kayacs2);
            deltaP_kayacs12 = Math.Max(deltaP_kayacs12, deltaP_kayacs3);
            deltaP_kayacs12 = Math.Max(deltaP_kayacs12, dP_kayacs_4);
            deltaP_kayacs12 = Math.Max(deltaP_kayacs12, deltaP_kayacs4);
            deltaP_kayacs12 = Math.Max(deltaP_kayacs12, dP_kayacs_5);

            // The set count is forced to 1 before use, so the manifold length is the coil height
            // plus 0.2.
            coil.manifoldSetCount = 1;
            double manifoldHeight = coil.height / coil.manifoldSetCount + 0.2;
            // Loss coefficient = length·f/d + 3, turned into pressure with the inlet density and
            // speed.
            deltaP_kayacs12 = manifoldHeight * deltaP_kayacs12 / (coil.manifoldInletInnerDiameter / 1000) + 3;
            double DdeltaP_kayacs12 = deltaP_kayacs12 * fluid.i.rho * coil.manifoldInletFluidSpeed * coil.manifoldInletFluidSpeed / 2;
            //KAYAC section for the manifold outlet
            coil.manifoldOutletFluidSpeed = 4 * m / (fluid.o.rho * (coil.manifoldOutletInnerDiameter / 1000) * (coil.manifoldOutletInnerDiameter / 1000) * pi);
            double Re_kayacs0 = coil.manifoldOutletFluidSpeed * (coil.manifoldOutletInnerDiameter / 1000) * fluid.o.rho / fluid.o.mu;
            deltaP_kayacs1 = 64 / Re_kayacs0;
            deltaP_kayacs2 = 0.3164 / Power(Re_kayacs0, 0.25);
            deltaP_kayacs3 = 0.0054 + 0.3964 / Power(Re_kayacs0, 0.3);
            dP_kayacs_1 = 0.03;
            dP_kayacs_2 = 0.03;
            dP_kayacs_4 = 0.03;
            dP_kayacs_5 = 0.03;

            jjj = 0;
            for (; jjj < 100; jjj++)
            {
                temp = 2 * Math.Log10(Re_kayacs0 * Power(dP_kayacs_4, 0.5));
                dP_kayacs_4 = Power(1 / temp, 2);
                if (Math.Abs(dP_kayacs_1 - dP_kayacs_4) < 0.001)
                {
                    break;
                }

                dP_kayacs_1 = dP_kayacs_4;
            }

            deltaP_kayacs4 = 1 / Power(2 * Math.Log10(coil.manifoldOutletInnerDiameter / 1000 / coil.Manifold_k) + 1.14, 2); //Nikuradse

            jjj = 0;
            for (; jjj < 100; jjj++)
            {
                temp = 2.51 / (Re_kayacs0 * Power(dP_kayacs_5, 0.5)) + coil.Manifold_k / (3.71 * coil.manifoldOutletInnerDiameter / 1000);
                dP_kayacs_5 = Power(-2 * Math.Log10(temp), -2);
                if (Math.Abs(dP_kayacs_2 - dP_kayacs_5) < 0.001)
                {
                    break;
                }
                dP_kayacs_2 = dP_kayacs_5;
            }

            deltaP_kayacs0 = Math.Max(deltaP_kayacs1, deltaP_kayacs2);
            deltaP_kayacs0 = Math.Max(deltaP_kayacs0, deltaP_kayacs3);
            deltaP_kayacs0 = Math.Max(deltaP_kayacs0, dP_kayacs_4);
            deltaP_kayacs0 = Math.Max(deltaP_kayacs0, deltaP_kayacs4);
            deltaP_kayacs0 = Math.Max(deltaP_kayacs0, dP_kayacs_5);
            deltaP_kayacs0 = deltaP_kayacs0 * manifoldHeight / (coil.manifoldOutletInnerDiameter / 1000) + 3;
            double DdeltaP_kayacs0 = deltaP_kayacs0 * fluid.o.rho * coil.manifoldOutletFluidSpeed * coil.manifoldOutletFluidSpeed / 2;

            totaldP = DdeltaP_kayacs12 + DdeltaP_kayacs0;

            return totaldP;
        }
        #endregion
    }
}
