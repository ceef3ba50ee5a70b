#pragma warning disable CS1591

using System;
using System.Windows.Forms;

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        /// <summary>
        /// Calculates the manifold pressure drop.
        /// </summary>
		/// <param name="NrOfIntervals">Number of intervals in series (in flow direction)</param>
        /// <param name="point">PointData object containing the calculation point data</param>
        /// <param name="interval">IntervalData object containing the calculation interval data</param>
        /// <param name="fluid">Refrigerant subclass of the flowFluid object</param>
        /// <param name="coil">CoilProperties subclass of the flowFluid object</param>
        /// <param name="totals">TotalData object containing the calculation totals data</param>
        /// <returns>Manifold pressure drop</returns>
        private double EvapdPManifold(int NrOfIntervals, PointData[] point, IntervalData[] interval, Refrigerant fluid, CoilProperties coil, TotalData totals)
        {
            double dPManifold = 0;                      //return value
            double fluidMassFlow = fluid.mf;
            // fluidMassFlow holds fluid.mf. So 4·mf / (sets·ρ·π·d²) is the mean
            // outlet manifold velocity in m/s. The diameter is divided by 1000, so InnerDiameter
            // is in mm. Example: mf 0.1 kg/s, 1 set, ρ 10 kg/m³, d 20 mm gives 0.4 / 0.01257 ≈
            // 31.8 m/s.
            double mManifold = 4 * fluidMassFlow / coil.manifoldSetCount / (point[0].fluid.rho * (coil.outletManifold.InnerDiameter / 1000) * (coil.outletManifold.InnerDiameter / 1000) * pi);
            // Reynolds number v·d·ρ/μ, using the point 0 refrigerant state. A zero μ or zero
            // velocity makes the friction formulas below divide by zero or take log10 of zero.
            double ReManifold = mManifold * coil.outletManifold.InnerDiameter / 1000 * point[0].fluid.rho / point[0].fluid.mu;
            // Laminar friction factor. For example, Re 2000 gives 0.032.
            double fManifoldLaminar = 64 / ReManifold;
            // Smooth-tube turbulent friction factor from the Re^-0.25 power law. For example, Re
            // 10000 gives 0.0316.
            double fManifoldSmooth = 0.3164 / Power(ReManifold, 1.0 / 4);
            double fManifoldRough = 0.0054 + 0.3964 / Power(ReManifold, 0.3);

            double fManifoldLiftPrevious = 0.03;
            double fManifoldLift = 0.03;                //dummy value
            // Fixed-point iteration of the smooth-pipe relation 1/√f = 2·log10(Re·√f) − 0.8,
            // starting from f = 0.03. It is capped at 100 passes and stops once successive values
            // differ by less than 0.001.
            for (int i = 0; i < 100; i++)
            {
                double fVariable = 2 * Math.Log10(ReManifold * Power(fManifoldLift, 0.5)) - 0.8;
                fManifoldLift = Power(1 / fVariable, 2);
                if (Math.Abs(fManifoldLiftPrevious - fManifoldLift) < 0.001)
                    break;
                fManifoldLiftPrevious = fManifoldLift;
            }
            ;

            // Fully rough friction factor from the ratio of diameter (in m) to Manifold_k. It does
            // not depend on Re.
            double ManifoldK = 1 / Power(2 * Math.Log10(coil.outletManifold.InnerDiameter / 1000 / coil.Manifold_k) + 1.14, 2);
            double fManifoldLong = 0.03;                     //dummy value
            double fManifoldAll = 0.03;
            // Iterates the roughness-plus-Reynolds implicit friction relation, starting from 0.03,
            // with the same 100-pass cap and 0.001 tolerance. This loop takes its diameter from
            // manifoldOutletInnerDiameter rather than outletManifold.InnerDiameter.
            for (int i = 0; i < 100; i++)
            {
                double fVariable = 2.51 / (ReManifold * Power(fManifoldAll, 0.5)) + coil.Manifold_k / (3.71 * coil.manifoldOutletInnerDiameter / 1000);
                fManifoldAll = Power(-2 * Math.Log10(fVariable), -2);
                if (Math.Abs(fManifoldLong - fManifoldAll) < 0.001)
                    break;
                fManifoldLong = fManifoldAll;
            }
            ;
            double fManifold;
            // The largest of all candidate friction factors is kept, so whichever regime gives the
            // highest loss governs the result.
            fManifold = Math.Max(fManifoldLaminar, fManifoldSmooth);
            fManifold = Math.Max(fManifold, fManifoldRough);
            fManifold = Math.Max(fManifold, fManifoldLift);
            fManifold = Math.Max(fManifold, ManifoldK);
            fManifold = Math.Max(fManifold, fManifoldAll);
            // Equivalent flow length is the coil height shared over the manifold sets, plus 0.2.
            double FCvar = coil.height / coil.manifoldSetCount + 0.2;
            // Converts to a total loss coefficient f·L/d plus 3 fixed loss heads. Example: f 0.03,
            // L 0.7, d 0.02 m gives 1.05 + 3 = 4.05.
            fManifold = FCvar * fManifold / (coil.outletManifold.InnerDiameter / 1000) + 3;
            // Pressure drop ζ·ρ·v²/2. Example: ζ 4.05, ρ 10, v 31.8 gives about 20.5 kPa, in Pa if
            // ρ and v are SI.
            dPManifold = fManifold * point[0].fluid.rho * mManifold * mManifold / 2;
            return dPManifold;
        }
        /// <summary>
        /// Calculates the temperatures for different calculation points.
        /// </summary>
        /// <param name="air">Air subclass of the flowFluid object</param>
        /// <param name="point">PointData object containing the calculation point data</param>
        /// <param name="interval">IntervalData object containing the calculation interval data</param>
        /// <param name="NrOfIntervals">Number of intervals in series (in flow direction)</param>
        private void EvapTemperature(Air air, PointData[] point, IntervalData[] interval, int NrOfIntervals)
        {
            int nrInt = NrOfIntervals;
            // Air-to-refrigerant difference at the last point (index NrOfIntervals). The point
            // array therefore needs NrOfIntervals + 1 entries.
            double dtm0 = point[NrOfIntervals].air.T - point[NrOfIntervals].fluid.T;
            double temperatureDepartureAir = point[0].air.T - point[nrInt].air.T;
            double temperatureDepartureFluid = point[0].fluid.T - point[NrOfIntervals].fluid.T;
            double temperatureDepartureC = point[0].air.T - point[0].fluid.T;
            double tmp;

            /* if the temperature difference at the inlet (C) and at the outlet (D) varies noticeably
             * we have to take the LMTD difference into consideration for the temperature gradients
             */
            if (Math.Abs(temperatureDepartureC - dtm0) > 0.1)
                tmp = (temperatureDepartureC - dtm0) / Math.Log(temperatureDepartureC / dtm0);
            else
                tmp = temperatureDepartureC;
            // c is the mean difference divided by how much the difference changes. With the
            // profile below, exp(−1/c) equals dtm0/temperatureDepartureC. Example: differences 10
            // and 5 give a mean of 7.21, c = 1.443 and exp(−1/c) = 0.5, so the profile ends
            // exactly at 5. Equal air and fluid drops make the denominator zero.
            double c = tmp / (temperatureDepartureAir - temperatureDepartureFluid);

            //after the desuperheater
            point[0].dtx = temperatureDepartureC;
            // Wall temperature is placed a fraction kge of the way from the refrigerant towards
            // the air.
            point[0].trx = point[0].fluid.T + interval[0].kge * temperatureDepartureC;			//temperature observed by humidity pad = temperature of wall

            //calc. humidity for surface temperature:
            double pws = AirCalculations.Pws(point[0].trx + 273.15);
            point[0].trx_humidityS = AirCalculations.w(pws, air.Patmosphere);

            //after the evaporator:
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                // The cast keeps this from being integer division. The fraction runs 1/N … 1 along
                // the coil.
                double tmpx = (double)i * 1 / NrOfIntervals;
                double Tx, F;
                if (Math.Abs(temperatureDepartureC - dtm0) > 0.1)
                {
                    point[i].dtx = temperatureDepartureC * Math.Exp(-tmpx / c);
                    // Dividing by (1 − exp(−1/c)) scales the exponential so that at tmpx = 1 the
                    // cumulative drop equals the full inlet-to-outlet air drop. Line 113 does the
                    // same for the fluid.
                    double temperatureDeparture1 = temperatureDepartureAir / (1 - Math.Exp(-1 / c));
                    double temperatureDeparture2 = temperatureDepartureFluid / (1 - Math.Exp(-1 / c));
                    Tx = temperatureDeparture1 * (1 - Math.Exp(-tmpx / c));
                    F = temperatureDeparture2 * (1 - Math.Exp(-tmpx / c));
                }
                else
                {
                    // When the end differences are within 0.1 K, the profile is treated as linear
                    // with a constant difference. This also keeps Log away from a ratio near 1.
                    point[i].dtx = temperatureDepartureC;
                    Tx = tmpx * temperatureDepartureAir;
                    F = tmpx * temperatureDepartureFluid;
                }
                point[i].air.T = point[0].air.T - Tx;
                point[i].fluid.T = point[0].fluid.T - F;
                // The wall temperature for point i uses the kge of the interval that ends at that
                // point.
                point[i].trx = point[i].fluid.T + interval[i - 1].kge * point[i].dtx;	//temperature observed by humidity pad = temperature of wall

                //calc. humidity for surface temperature:
                pws = AirCalculations.Pws(point[i].trx + 273.15);
                point[i].trx_humidityS = AirCalculations.w(pws, air.Patmosphere);
            }
        }

        /// <summary>
        /// Calculates the temperatures of the air and refrigerant inside a super heating coil for different calculation points.
        /// </summary>
        /// <param name="air">Air subclass of the flowFluid object</param>
        /// <param name="fluid">Refrigerant subclass of the flowFluid object</param>
        /// <param name="point">PointData object containing the calculation point data</param>
        /// <param name="interval">IntervalData object containing the calculation interval data</param>
        /// <param name="NrOfIntervals">Number of intervals in series (in flow direction)</param>
        /// <param name="coil">CoilProperties subclass of the flowFluid object</param>
        private void SuperHeatingPointAirAndFluidProperties(Air air, Refrigerant fluid, PointData[] point, IntervalData[] interval, int NrOfIntervals, CoilProperties coil)
        {
            RefpropInterpolation.RefrigerantData d = new RefpropInterpolation.RefrigerantData();
            for (int i = 0; i < NrOfIntervals + 1; i++)
            {
                // Point 0 is skipped because the iteration routines fill its inlet state before
                // this runs.
                if (i > 0)
                {
                    d.T = point[i].air.T;
                    d.P = air.Patmosphere;
                    // Air properties are looked up with fluid ID 1 at atmospheric pressure.
                    refpropObject.TemperaturePressure(1, d);
                    double Pws = AirCalculations.Pws(point[i].air.T_K);
                    // Moist-air density from the ideal gas law, with molar masses 28.96 (air) and
                    // 18.02 (water) and gas constant 8314.41 J/(kmol·K). w is the humidity ratio
                    // per kg of dry air.
                    point[i].air.rho = 28.96 * air.Patmosphere / 8314.41 / point[i].air.T_K * (point[i].air.w + 1) / (1 + point[i].air.w * 28.96 / 18.02);
                    point[i].air.k = d.k;
                    point[i].air.mu = d.mu;
                    point[i].air.Cp = d.Cp;
                    point[i].air.CpVapor = 1.86;
                    point[i].air.Pr = point[i].air.mu * point[i].air.Cp / point[i].air.k;
                    point[i].air.H = AirCalculations.H(point[i].air.T_K, point[i].air.w);
                    // ρ/(1+w) is the dry-air density, so air.mf is treated as a dry-air mass flow.
                    // Velocity is the face velocity over faceAreaTotal.
                    point[i].air.velocity = air.mf / (point[i].air.rho / (1 + point[i].air.w) * coil.faceAreaTotal);
                    point[i].air.vf = point[i].air.velocity * coil.faceAreaTotal;

                    // Index 15 takes the stored fluid.d state directly instead of a
                    // temperature-pressure lookup. The other points are looked up at fluid.d.P.
                    if (i != 15)
                    {
                        d.T = point[i].fluid.T;
                        d.P = fluid.d.P;
                        refpropObject.TemperaturePressure(fluid.ID, d);
                        point[i].fluid.rho = d.rho;
                        point[i].fluid.mu = d.mu;
                        point[i].fluid.K = d.k;
                        point[i].fluid.Cp = d.Cp;
                        point[i].fluid.Pr = d.Pr;
                    }
                    else
                    {
                        point[i].fluid.rho = fluid.d.rho;
                        point[i].fluid.mu = fluid.d.mu;
                        point[i].fluid.K = fluid.d.k;
                        point[i].fluid.Cp = fluid.d.Cp;
                        point[i].fluid.Pr = fluid.d.Pr;
                    }
                }
            }
        }

        /// <summary>
        /// Calculates the temperatures of the air and refrigerant inside a twophase coil for different calculation points.
        /// </summary>
        /// <param name="air">Air subclass of the flowFluid object</param>
        /// <param name="fluid">Refrigerant subclass of the flowFluid object</param>
        /// <param name="point">PointData object containing the calculation point data</param>
        /// <param name="interval">IntervalData object containing the calculation interval data</param>
        /// <param name="NrOfIntervals">Number of intervals in series (in flow direction)</param>
        /// <param name="coil">CoilProperties subclass of the flowFluid object</param>
        private void TwoPhaseAirProperties(Air air, Refrigerant fluid, PointData[] point, IntervalData[] interval, int NrOfIntervals, CoilProperties coil)
        {
            RefpropInterpolation.RefrigerantData d = new RefpropInterpolation.RefrigerantData();
            for (int i = 0; i < NrOfIntervals + 1; i++)
            {
                // For a pumped evaporator, point 0 air properties are also recomputed here.
                // Otherwise the inlet point is left as set by the caller.
                if (coil.type == CoilType.PumpedEvaporator || i != 0)
                {
                    d.T = point[i].air.T;
                    d.P = air.Patmosphere;
                    refpropObject.TemperaturePressure(1, d);
                    double Pws = AirCalculations.Pws(point[i].air.T_K);
                    point[i].air.rho = 28.96 * air.Patmosphere / 8314.41 / point[i].air.T_K * (point[i].air.w + 1) / (1 + point[i].air.w * 28.96 / 18.02);
                    point[i].air.k = d.k;
                    point[i].air.mu = d.mu;
                    point[i].air.Cp = d.Cp;
                    point[i].air.CpVapor = 1.86;
                    point[i].air.Pr = point[i].air.mu * point[i].air.Cp / point[i].air.k;
                    point[i].air.H = AirCalculations.H(point[i].air.T_K, point[i].air.w);
                    point[i].air.velocity = air.mf / (point[i].air.rho / (1 + point[i].air.w) * coil.faceAreaTotal);
                    point[i].air.vf = point[i].air.velocity * coil.faceAreaTotal;
                }
            }
        }

        /// <summary>
        /// Calculates the temperatures of the refrigerant inside a twophase coil for different calculation points.
        /// </summary>
        /// <param name="air">Air subclass of the flowFluid object</param>
        /// <param name="fluid">Refrigerant subclass of the flowFluid object</param>
        /// <param name="point">PointData object containing the calculation point data</param>
        /// <param name="interval">IntervalData object containing the calculation interval data</param>
        /// <param name="NrOfIntervals">Number of intervals in series (in flow direction)</param>
        /// <param name="coil">CoilProperties subclass of the flowFluid object</param>
        private void TwoPhaseFluidProperties(Air air, Refrigerant fluid, PointData[] point, IntervalData[] interval, int NrOfIntervals, CoilProperties coil)
        {
            for (int i = 0; i < NrOfIntervals + 1; i++)
            {
                // Hb is the reference enthalpy used as the zero of vapour quality at line 242. It
                // is looked up again on every pass through the loop.
                double Hb = refpropObject.PressurePhase(fluid.ID, fluid.d.P, 1, RefpropInterpolation.Variable.H);
                if (i > 0)
                {
                    if ((i > 0) && (i != 15))
                        point[i].fluid.H = point[i - 1].fluid.H - interval[i - 1].qtotal / fluid.mf;
                    // Properties are interpolated linearly in vapour quality between state b and
                    // state d. vaporQuality here is the value from before line 242, so it lags by
                    // one pass.
                    point[i].fluid.rho = fluid.b.rho + point[i].vaporQuality * (fluid.d.rho - fluid.b.rho);
                    point[i].fluid.mu = fluid.b.mu + point[i].vaporQuality * (fluid.d.mu - fluid.b.mu);
                    point[i].fluid.K = fluid.b.k + point[i].vaporQuality * (fluid.d.k - fluid.b.k);
                    point[i].fluid.Cp = fluid.b.Cp + point[i].vaporQuality * (fluid.d.Cp - fluid.b.Cp);
                    point[i].fluid.Pr = point[i].fluid.Cp * point[i].fluid.mu / point[i].fluid.K;
                    // A quality of 0 at H = Hb and 1 at H = fluid.d.H. Values outside 0…1 are not
                    // clamped.
                    point[i].vaporQuality = (point[i].fluid.H - Hb) / (fluid.d.H - Hb);
                }
            }
        }

        /// <summary>
        /// Calculates the refrigerant side heat transfer coefficient for superheating fluid.
        /// </summary>
        /// <param name="NrOfIntervals">Number of intervals in series (in flow direction)</param>
        /// <param name="point">PointData object containing the calculation point data</param>
        /// <param name="interval">IntervalData object containing the calculation interval data</param>
        /// <param name="air">Air subclass of the flowFluid object</param>
        /// <param name="fluid">Refrigerant subclass of the flowFluid object</param>
        /// <param name="coil">CoilProperties subclass of the flowFluid object</param>
        /// <param name="totals">TotalData object containing the calculation totals data</param>
        private void SuperHeatingFluidSideHeatTransfer(int NrOfIntervals, PointData[] point, IntervalData[] interval, Air air, Refrigerant fluid, CoilProperties coil, TotalData totals)
        {
            RefpropInterpolation.RefrigerantData d = new RefpropInterpolation.RefrigerantData();
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                double sumQtot = 0;
                // Total duty over all intervals. It is recomputed on every outer pass, although it
                // does not depend on i.
                for (int Count = 0; Count < NrOfIntervals; Count++)
                    sumQtot = sumQtot + interval[Count].qtotal;

                point[0].TfluidCorrected = point[0].fluid.T;
                point[i].TfluidCorrected = point[i - 1].TfluidCorrected - (point[0].fluid.T - point[NrOfIntervals].fluid.T) * interval[i - 1].qtotal / sumQtot;
                point[i].TfluidCorrected = point[i].fluid.T;

                double Tx = (point[i - 1].TfluidCorrected + point[i].TfluidCorrected) / 2;
                double T = (point[0].fluid.T + point[NrOfIntervals].fluid.T) / 2;
                double rho = 0, mu = 0, k = 0, cp = 0, Pr = 0;
                d.T = Tx;
                refpropObject.TemperaturePhase(fluid.ID, d, 2);
                rho = d.rho;
                mu = d.mu;
                cp = d.Cp;

                k = d.k;
                Pr = d.Pr;

                // Density and conductivity are taken from the stored fluid.d state, replacing the
                // values looked up at Tx. Viscosity, Cp and Pr keep the looked-up values.
                rho = fluid.d.rho;
                k = fluid.d.k;

                // A placeholder grooved-tube record with all-zero geometry keeps the member reads
                // below from throwing when none is set.
                if (coil.tubeGrooved == null)
                    coil.tubeGrooved = new Database.TubeGrooved(0, "", 0, 0, 0, 0, 0, 0, 0, 0);
                double helix = coil.tubeGrooved.Helix;
                double apex = coil.tubeGrooved.Apex;
                double dt_int = coil.tubeDiameterInternal - 2 * coil.tubeGrooved.GrooveHeight / 1000;
                double At = fluid.mf / rho;
                // Ai is divided by 10^6, an mm²-to-m² conversion, and multiplied by the circuit
                // count to give total flow area.
                double Ai = coil.tubeFactors.Ai * coil.circuitCount / Power(10, 6);
                // Mean refrigerant velocity mf/(A·ρ).
                double F = fluid.mf / (Ai * rho);
                double Re = F * coil.tubeFactors.dh * rho / mu;
                // Turbulent friction factor from log10(Re). Re must be above about 8, or the base
                // becomes zero or negative.
                double F1 = Power(1.82 * Math.Log10(Re) - 1.64, -2);
                // Turbulent Nusselt number with a (Re − 1000) term. It goes negative below Re
                // 1000, so the max below then falls back to the laminar forms.
                double Nus = F1 / 8 * (Re - 1000) * Pr / (1 + 12.7 * (Power(Pr, 2.0 / 3) - 1) * Power(F1 / 8, 0.5));
                // Laminar developing-flow Nusselt number. It tends to 3.66 for long tubes.
                double Nu2 = Power(Power(3.66, 3) + Power(1.61, 3) * Re * Pr * (coil.tubeFactors.dh / coil.length), 1.0 / 3);
                double Nu3 = 0.664 * Power(Pr, 1.0 / 3) * Power(Re * (coil.tubeFactors.dh / coil.length), 1.0 / 2);
                double Nu = Math.Max(Nus, Nu2);
                // The largest of the three Nusselt numbers is used, which bridges laminar and
                // turbulent flow.
                point[i - 1].fluid.Nu = Math.Max(Nu, Nu3);

                interval[i - 1].hFluid = point[i - 1].fluid.Nu * k / coil.tubeFactors.dh;
                // alfaFluid is a resistance (area ratio divided by h), not a coefficient. A zero
                // hFluid gives infinity.
                interval[i - 1].alfaFluid = coil.areaRatio / interval[i - 1].hFluid;
            }
        }

        /// <summary>
        /// Calculates the refrigerant side heat transfer coefficient for two-phase fluid.
        /// </summary>
        /// <param name="NrOfIntervals">Number of intervals in series (in flow direction)</param>
        /// <param name="point">PointData object containing the calculation point data</param>
        /// <param name="interval">IntervalData object containing the calculation interval data</param>
        /// <param name="air">Air subclass of the flowFluid object</param>
        /// <param name="fluid">Refrigerant subclass of the flowFluid object</param>
        /// <param name="coil">CoilProperties subclass of the flowFluid object</param>
        /// <param name="totals">TotalData object containing the calculation totals data</param>
        private void TwoPhaseFluidSideHeatTransfer(int NrOfIntervals, PointData[] point, IntervalData[] interval, Air air, Refrigerant fluid, CoilProperties coil, TotalDataEvaporator totals)
        {
            RefpropInterpolation.RefrigerantData d = new RefpropInterpolation.RefrigerantData();
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                // Working on a copy keeps the lookup from overwriting the shared fluid.d state.
                d = fluid.d.Copy();
                refpropObject.PressurePhase(fluid.ID, d, 1);
                double mu = d.mu;
                double rho = d.rho;
                double k = d.k;
                double sigma = d.ST;
                double Cp = d.Cp;
                double H = d.H;
                double Pr = mu * Cp / k;

                double helix = coil.tubeGrooved.Helix;
                double apex = coil.tubeGrooved.Apex;
                double dt_int = coil.tubeDiameterInternal - 2 * coil.tubeGrooved.GrooveHeight / 1000;
                double Ai = coil.tubeFactors.Ai * coil.circuitCount / Power(10, 6);
                double G = fluid.mf / Ai;

                double dh = fluid.o.H - fluid.i.H;
                // Capillary length √(2σ/(g·Δρ)) from the liquid–vapour density difference. Equal
                // densities divide by zero.
                double us = 2 * sigma / (GravityConstant * (rho - fluid.d.rho));
                us = Power(us, 0.5);
                double hlo = 0.511 * us;
                double he = 0.56 * Power(9.81 / hlo, 0.5);

                double areaRatioVar = coil.externalAreaTotal / coil.areaRatio;
                double Qflux = coil.Qflux;
                double X = point[15].vaporQuality;
                // For a heat-pipe coil, the quality is fixed at 0.5.
                if (coil.CoilHeatPipe == 1)
                    X = 0.5;
                double Xin = X;
                // A zero heat flux is replaced by 1000 so the heat-flux power terms do not
                // collapse the coefficient to zero.
                if (Qflux == 0)
                    Qflux = 1000;
                double ke = coil.tubeFactors.k;
                if (coil.tubeIsGrooved == false)
                {
                    double numerator = 2.059 * Power(k, 0.6) * Power(dh, 0.133) * Power(ke, 0.133) * Power(fluid.d.rho, 0.133);
                    double denumerator = Power(GravityConstant, 0.2) * Power(fluid.Tevaporation_K, 0.4) * Power(sigma, 0.3) * Power(he, 0.266) * Power(hlo, 0.399) * Power(rho, 0.233);
                    double hcNucS = numerator / denumerator;
                    double hcNuc = 0.9 * Power(1 - X, 0.1) * hcNucS * Power(G, 0.1) * Power(Qflux, 0.7) / Power(coil.tubeFactors.dh, 0.5);

                    double numerator2 = 0.0115 * k * Power(rho, 0.06);
                    double denumerator2 = Power(GravityConstant, 0.3) * Power(fluid.d.rho, 0.66) * Power(mu, 0.575) * Power(fluid.d.mu, 0.225);
                    double hcCbS = numerator2 / denumerator2;
                    double hcCb = 0.9 * Power(1 - X, 0.1) * hcCbS * Power(G, 1.4) / Power(coil.tubeFactors.dh, 0.5);
                    // The larger of the nucleate-boiling and convective-boiling coefficients is
                    // used for plain tubes.
                    interval[i - 1].hFluid = Math.Max(hcCb, hcNuc);
                }

                if (coil.tubeIsGrooved == true)
                {
                    // aa1, bb1 and cc1 are dimensionless groups for the groove geometry. Apex and
                    // helix are in degrees, converted with π/180.
                    double aa1 = GravityConstant * rho * coil.tubeGrooved.GrooveHeight / 1000 * pi * dt_int / (8 * sigma * coil.tubeGrooved.GrooveCount);
                    double bb1 = Power(G, 2) / (Power(fluid.d.rho, 2) * GravityConstant * dt_int);
                    double cc1 = (2 * coil.tubeGrooved.GrooveHeight / 1000 * coil.tubeGrooved.GrooveCount * (1 - Math.Sin(apex / 2 * pi / 180)) / (pi * dt_int * Math.Cos(apex / 2 * pi / 180)) + 1) / Math.Cos(helix * pi / 180);
                    double AA = 1.36, BB = 0.36, CC = 0.38, DD = 2.14, EE = -0.15, FF = 0.59, GG = 0.36;
                    double FG = Power(0.01 / dt_int, CC);
                    double FH = Power(0.01 / dt_int, FF);
                    double FI = Power(100.0 / G, GG);
                    double FF1 = 0.023 * Power(G * dt_int / mu, 0.8) * Power(Pr, 0.4) * Power(1 - Xin + 2.63 * Xin * Power(rho / fluid.d.rho, 0.5), 0.8);
                    double F4 = k / dt_int * FF1 * Power(cc1, DD) * Power(aa1 * bb1, EE) * FH * FI;
                    // Xin must lie strictly between 0 and 1. At 0 this divides by zero, and at 1
                    // F5 becomes 0.
                    double F5 = Power((1 - Xin) / Xin, 0.9) * Power(fluid.d.rho / rho, 0.5) * Power(mu / fluid.d.mu, 0.1);
                    double F6 = 0;
                    if (F5 > 1) F6 = 1;
                    F6 = AA * Power(F5, BB);
                    double M = fluid.MassMolar;
                    // Reduced pressure. It must be below 1, or log10 gives zero or a negative
                    // value and the power term fails.
                    double Pr1 = fluid.d.P / fluid.Pcritical;
                    double F7 = 55 * Power(Pr1, 0.12) * Power(-Math.Log10(Pr1), -0.55) * Power(M, -0.5) * Power(Qflux, 0.67) * F6 * FG;
                    // The two mechanisms are combined as a cube root of the sum of cubes. Example:
                    // 3000 and 4000 give about 4500.
                    interval[i - 1].hFluid = Power(Power(F7, 3) + Power(F4, 3), 1.0 / 3);
                }

                // Effective fin thickness weights df by 3/4 and ds by 1/4, converted from mm to m.
                double delta = (coil.tubeFactors.df * 3.0 / 4 + coil.tubeFactors.ds / 4) / 1000;
                double N = delta * Power(2 * interval[i - 1].hFluid / (coil.tubeK * delta), 0.5);
                double FinTmp;
                // Without grooves, fin efficiency is taken as 1, which leaves hFluid unchanged.
                if (coil.tubeGrooved.GrooveHeight == 0)
                {
                    FinTmp = 1;
                    interval[i - 1].hFluid = interval[i - 1].hFluid * (1 - (1 - FinTmp) * coil.tubeFactors.Fr / coil.tubeFactors.Fi);
                }
                else
                {
                    // Straight-fin efficiency tanh(N)/N. For example, N = 1 gives 0.762. N = 0
                    // would give NaN.
                    FinTmp = Math.Tanh(N) / N;
                    interval[i - 1].hFluid = interval[i - 1].hFluid * (1 - (1 - FinTmp) * coil.tubeFactors.Fr / coil.tubeFactors.Fi);
                }
                interval[i - 1].alfaFluid = coil.areaRatio / interval[i - 1].hFluid;
            }
        }

        /// <summary>
        /// Calculates totals and the LMTD of the evaporating coil for all calculation total calculation points.
        /// </summary>
        /// <param name="NrOfIntervals">Number of intervals in series (in flow direction)</param>
        /// <param name="point">PointData object containing the calculation point data</param>
        /// <param name="interval">IntervalData object containing the calculation interval data</param>
        /// <param name="air">Air subclass of the flowFluid object</param>
        /// <param name="fluid">Refrigerant subclass of the flowFluid object</param>
        /// <param name="coil">CoilProperties subclass of the flowFluid object</param>
        /// <param name="total">TotalData object containing the calculation total data</param>
        private void EvapTotalValuesAndLMTD(int NrOfIntervals, PointData[] point, IntervalData[] interval, Air air, Refrigerant fluid, CoilProperties coil, TotalData total)
        {
            // Totals are reset because this runs on every iteration pass.
            total.requiredSurface = 0;
            total.kgeTotal = 0;
            total.UArea = 0;
            total.q = 0;
            total.qFrost = 0;
            total.mFrost = 0;
            total.qlatent = 0;
            total.qsensible = 0;
            total.condensingFlow = 0;
            total.hAir = 0;
            total.hFluid = 0;
            for (int i = 0; i < NrOfIntervals; i++)
            {
                total.q += interval[i].qtotal;
                total.qlatent += interval[i].qlatent;
                total.qsensible += interval[i].qsensible;
                total.qFrost += interval[i].qFrost;
                total.mFrost += interval[i].mFrost;
                total.condensingFlow += interval[i].mcondensation;
                total.hAir += interval[i].hAir;
                total.hFluid += interval[i].hFluid;
            }

            point[0].TfluidCorrected = point[0].fluid.T;
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                double dtm0 = point[i - 1].air.T - point[i - 1].fluid.T;
                double dtmx = point[i].air.T - point[i].fluid.T;
                double dtm = 0;
                // Equal end differences would give 0/0 in the log mean, so the plain difference is
                // used.
                if (dtm0 == dtmx)
                    dtm = dtm0;
                else
                    dtm = (dtm0 - dtmx) / Math.Log(dtm0 / dtmx);
                double c = (point[i - 1].air.T - point[i].air.T) / (point[i - 1].air.T - point[i].fluid.T);
                double p = (point[i].fluid.T - point[i - 1].fluid.T) / (point[i - 1].air.T - point[i].fluid.T);
                double pp = 0;
                if (point[i - 1].air.T == point[i].air.T)
                    pp = 1;
                else
                    pp = Math.Max(1 - (p / c) * Math.Log(1 / (1 - c)), Math.Pow(10, -300));
                double dtme = 0;
                if (point[i - 1].air.T == point[i].air.T)
                    dtme = 1;
                else
                    dtme = p / Math.Log(1 / pp);
                // When the refrigerant temperature changes across the interval, the
                // effectiveness-based mean replaces the log mean.
                if (Math.Abs(point[i - 1].fluid.T - point[i].fluid.T) > 0.000001)
                    dtm = dtme * (point[i - 1].air.T - point[i].fluid.T);
                // total.dtm ends up holding the last interval's value.
                total.dtm = dtm;
                interval[i - 1].dtmx = dtm;

                //External Area Required
                interval[i - 1].area = interval[i - 1].qtotal / (interval[i - 1].U * interval[i - 1].dtmx);
            }

            for (int i = 0; i < NrOfIntervals; i++)
            {
                total.UArea = total.UArea + interval[i].area * interval[i].U;
                total.requiredSurface += interval[i].area;
                total.kgeTotal += interval[i].kge * interval[i].area;
            }

            // Area-weighted overall coefficient.
            total.U = total.UArea / total.requiredSurface;
            total.hAir = total.hAir / NrOfIntervals;
            total.hFluid = total.hFluid / NrOfIntervals;
            // Area-weighted mean of kge.
            total.kgeTotal = total.kgeTotal / total.requiredSurface;

            //LMTD without desuperheating and subcooling
            double dtm01 = point[0].air.T - point[0].fluid.T;
            double dtmx1 = point[NrOfIntervals].air.T - point[NrOfIntervals].fluid.T;
            double dtm1 = 0;
            if (dtm01 == dtmx1)
                dtm1 = dtm01;
            else
                dtm1 = (dtm01 - dtmx1) / Math.Log(dtm01 / dtmx1);
            // This outer-coil version computes c1 and p1 from the fluid temperature change, with
            // the roles of air and fluid swapped compared with the per-interval version above.
            double c1 = (point[0].fluid.T - point[NrOfIntervals].fluid.T) / (point[0].fluid.T - point[NrOfIntervals].air.T);
            double p1 = (point[0].air.T - point[NrOfIntervals].air.T) / (point[0].fluid.T - point[NrOfIntervals].air.T);
            double pp1 = 0;
            if (point[0].fluid.T == point[NrOfIntervals].fluid.T)
                pp1 = 1;
            else
                pp1 = Math.Max(1 - (p1 / c1) * Math.Log(1 / (1 - c1)), Math.Pow(10, -300));
            double dtme1 = 0;
            if (point[0].fluid.T == point[NrOfIntervals].fluid.T)
                dtme1 = 1;
            else
                dtme1 = p1 / Math.Log(1 / pp1);
            if (point[0].fluid.T != point[NrOfIntervals].fluid.T)
                dtm1 = dtme1 * (point[NrOfIntervals].air.T - point[0].fluid.T);
            total.LMTD = dtm1;
        }

        /// <summary>
        /// Iteration function for a superheating coil.
        /// </summary>
        /// <param name="IterationCounter">Status of the IterationCounter</param>
        /// <param name="previousEstimationData">EstimationInformation subclass of the flowFluid object</param>
        /// <param name="NrOfIntervals">Number of intervals in series (in flow direction)</param>
        /// <param name="coil">CoilProperties subclass of the flowFluid object</param>
        /// <param name="point">PointData object containing the calculation point data</param>
        /// <param name="interval">IntervalData object containing the calculation interval data</param>
        /// <param name="air">Air subclass of the flowFluid object</param>
        /// <param name="fluid">Refrigerant subclass of the flowFluid object</param>
        /// <param name="total">TotalData object containing the calculation total data</param>
        private void SuperHeatingIteration(int IterationCounter, EstimationInformation previousEstimationData, int NrOfIntervals, CoilProperties coil, PointData[] point, IntervalData[] interval, Air air, Refrigerant fluid, TotalDataEvaporator total, bool partLoadCalculation)
        {
            RefpropInterpolation.RefrigerantData d = new RefpropInterpolation.RefrigerantData();
            // Part-load runs allow 10 passes with a 1e-5 tolerance. Otherwise, 2 passes with 1e-3.
            int numIterations = partLoadCalculation ? 10 : 2;
            for (int i = 0; i < numIterations; i++)
            {
                // This equals NrOfIntervals, which is the index of the last
                // point.
                int lastPointIndex = NrOfIntervals;
                point[0].air.T = air.i.T;
                double Pws = AirCalculations.Pws(point[0].air.T_K);
                point[0].air.phi = air.i.phi;
                point[0].air.w = air.i.w;
                point[0].air.rho = air.i.rhoMixture;
                point[0].air.k = air.i.k;
                point[0].air.mu = air.i.mu;
                point[0].air.Cp = air.i.Cp;
                point[0].air.CpVapor = 1.86;
                point[0].air.Pr = point[0].air.mu * point[0].air.Cp / point[0].air.k;
                point[0].air.H = air.i.H;
                point[0].air.vf = air.i.vf;

                d.T = point[0].fluid.T;
                d.P = fluid.d.P;
                refpropObject.TemperaturePressure(fluid.ID, d);
                point[0].fluid.rho = d.rho;
                point[0].fluid.Pr = d.Pr;
                point[0].fluid.mu = d.mu;
                point[0].fluid.K = d.k;
                point[0].fluid.Cp = d.Cp;
                point[0].fluid.H = d.H;

                // The outlet point gets the stored fluid.d properties directly.
                point[lastPointIndex].fluid.rho = fluid.d.rho;
                point[lastPointIndex].fluid.mu = fluid.d.mu;
                point[lastPointIndex].fluid.K = fluid.d.k;
                point[lastPointIndex].fluid.H = fluid.d.H;
                point[lastPointIndex].fluid.Cp = fluid.d.Cp;
                point[lastPointIndex].fluid.Pr = fluid.d.Pr;
                // Records kgeTotal from the previous pass so the end-of-pass comparison measures
                // how much it changed.
                previousEstimationData.kge = total.SH.kgeTotal;

                // The order matters. Temperatures feed moisture and properties, which feed
                // capacity, then the heat transfer coefficients, U, and finally the totals.
                EvapTemperature(air, point, interval, NrOfIntervals);
                MoistureContents(air, point, interval, NrOfIntervals);
                SuperHeatingPointAirAndFluidProperties(air, fluid, point, interval, NrOfIntervals, coil);
                CoolerAndEvapCapacity(air, point, interval, NrOfIntervals);
                AirSideHeatTransfer(NrOfIntervals, point, interval, air, coil);
                SuperHeatingFluidSideHeatTransfer(NrOfIntervals, point, interval, air, fluid, coil, total);
                OverallHeatTransferCoefficient(NrOfIntervals, point, interval, coil);
                CoolingGradientCalculation(NrOfIntervals, point, interval, coil);
                EvapTotalValuesAndLMTD(NrOfIntervals, point, interval, air, fluid, coil, total.SH);

                // IterationCounter is a value parameter, so the increment is not seen by the
                // caller.
                IterationCounter += 1;
                double threshold = partLoadCalculation ? 0.00001 : 0.001;
                if (Math.Abs(previousEstimationData.kge - total.SH.kgeTotal) < threshold)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Iteration function for a twophase coil.
        /// </summary>
        /// <param name="IterationCounter">Status of the IterationCounter</param>
        /// <param name="previousEstimationData">EstimationInformation subclass of the flowFluid object</param>
        /// <param name="NrOfIntervals">Number of intervals in series (in flow direction)</param>
        /// <param name="coil">CoilProperties subclass of the flowFluid object</param>
        /// <param name="point">PointData object containing the calculation point data</param>
        /// <param name="interval">IntervalData object containing the calculation interval data</param>
        /// <param name="air">Air subclass of the flowFluid object</param>
        /// <param name="fluid">Refrigerant subclass of the flowFluid object</param>
        /// <param name="total">TotalData object containing the calculation total data</param>
        private void TwoPhaseIteration(int iterationCount, int IterationCounter, EstimationInformation previousEstimationData, int NrOfIntervals, CoilProperties coil, PointData[] point, IntervalData[] interval, Air air, Refrigerant fluid, TotalDataEvaporator total, bool partLoadCalculation)
        {
            int numIterations = partLoadCalculation ? 10 : 2;
            for (int i = 0; i < numIterations; i++)
            {
                previousEstimationData.kge = total.TP.kgeTotal;
                // The inlet point is set to a vapour quality of 1 before each pass.
                point[0].vaporQuality = 1;
                EvapTemperature(air, point, interval, NrOfIntervals);
                MoistureContents(air, point, interval, NrOfIntervals);
                TwoPhaseAirProperties(air, fluid, point, interval, NrOfIntervals, coil);
                CoolerAndEvapCapacity(air, point, interval, NrOfIntervals);
                // Fluid properties come after capacity because the enthalpy march needs this
                // pass's interval duties.
                TwoPhaseFluidProperties(air, fluid, point, interval, NrOfIntervals, coil);
                AirSideHeatTransfer(NrOfIntervals, point, interval, air, coil);
                TwoPhaseFluidSideHeatTransfer(NrOfIntervals, point, interval, air, fluid, coil, total);
                OverallHeatTransferCoefficient(NrOfIntervals, point, interval, coil);
                CoolingGradientCalculation(NrOfIntervals, point, interval, coil);
                EvapTotalValuesAndLMTD(NrOfIntervals, point, interval, air, fluid, coil, total.TP);
                double threshold = partLoadCalculation ? 0.00001 : 0.001;
                if (Math.Abs(previousEstimationData.kge - total.TP.kgeTotal) < threshold)
                {
                    break;
                }
            }
        }
    }
    #pragma warning restore 1591
}
