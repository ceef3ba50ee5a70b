/*
 * Computes fluid-side pressure drops and the operating point of finned tube coils. The two heater
 * methods take, for each flow section, the largest of several laminar, smooth-pipe and rough-pipe
 * friction factors and turn it into a loss using density and velocity. The tube method also
 * area-weights its result into a TotalData. CoolerFluidInletOutletTemperature first estimates the
 * cooler's unknown outlet temperature or mass flow from an energy balance and runs initial
 * step-by-step passes. It then repeats a fixed sequence of per-interval calculations up to 500
 * times until the surface reserve is near zero, keeping the best pass as a fallback. Points run
 * from 0 to N, with air entering at point 0 and fluid entering at point N, so the two streams flow
 * in opposite directions.
 */
using System;

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        #region TUBE FLUID SIDE CALCULATIONS
        /// <summary>
        /// Returns the area-weighted mean tube-side pressure drop. For each interval it reads fluid
        /// properties at the mean of the interval's two end temperatures, derives velocity and a
        /// Reynolds number, takes the largest friction factor and stores the loss in
        /// interval[i-1].dPTube. point needs NrOfIntervals+1 entries and interval needs
        /// NrOfIntervals. Each loss is added onto whatever totals.dPTubeArea already holds, and the
        /// sum is divided by totals.requiredSurface.
        /// </summary>
        private double HeaterFluidSidedPTube(int NrOfIntervals, PointData[] point, IntervalData[] interval, Mixture fluid, CoilProperties coil, TotalData totals)
        // =================================
        {
            double localPTube = 0.0;
            double f1 = 0.0, f2 = 0.0, f4 = 0.0, f5 = 0.0, f7 = 0.0, f8 = 0.0, f9 = 0.0, dr = 0.0, kn = 0.0;
            double k = 0.0, Re = 0.0;
            double A1 = 0.0, thau2 = 0.0;
            double r0 = 0.0;

            // Only material IDs 1 and 2 set a wall roughness. For any other ID r0 stays 0, and the
            // roughness terms below use zero roughness.
            if (coil.tubeMaterialID == 1) r0 = 0.04 * Power(10, -3);
            if (coil.tubeMaterialID == 2) r0 = 0.0015 * Power(10, -3);    //copper

            // Flow area of one tube; for example, an internal diameter of 0.01 gives about
            // 7.85e-5.
            double Atube = pi * coil.tubeDiameterInternal * coil.tubeDiameterInternal / 4; // Ai = PI·D²/4;

            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                // Interval i-1 lies between points i-1 and i, so its properties are looked up at
                // the mean of their kelvin temperatures.
                double b1 = (point[i].fluid.T_K + point[i - 1].fluid.T_K) / 2; // temperaturea reală  
                double Roe = 0.0;
                double Vis = 0.0;
                double Cp = 0.0;

                FluidMixtures.MixtureData var = new FluidMixtures.MixtureData();
                var.T = b1;
                FluidMixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, var);
                Roe = var.rho;
                Vis = var.mu;
                Cp = var.Cp;

                // Volume flow is mass flow over density, and Fi0 is the velocity when that flow
                // splits evenly over circuitCount parallel tubes. For example, mf 0.5, Roe 1000, 4
                // circuits and Atube 7.85e-5 give about 1.59.
                double fp1 = fluid.mf / Roe;     // cubajul debit vol. pe l. piese

                double Fi0 = fp1 / (coil.circuitCount * Atube);

                // dr is the Reynolds number, velocity times diameter times density over viscosity,
                // and every friction factor below is a function of it.
                dr = Fi0 * coil.tubeDiameterInternal * Roe / Vis;

                // f1, f2 and f4 are explicit in dr. f7 and f9 hold the previous iterate of the two
                // implicit loops below, and they start from 0.03 together with f8 and k.
                f1 = 64 / dr;
                f2 = 0.3164 / Power(dr, 0.25);
                f4 = 0.0054 + 0.3964 / Power(dr, 0.30);
                f7 = 0.03;
                f9 = 0.03;

                k = 0.03;
                f8 = 0.03;
                Re = 0;
                // Solves the smooth-pipe relation 1/sqrt(f) = 2 log10(dr sqrt(f)) by fixed-point
                // iteration, stopping when two iterates differ by less than 1e-6 or after 100
                // passes. Re is not a Reynolds number here: it keeps f8 from before the update.
                // From the second pass on, the square root uses the mean of that value and f7,
                // which averages the last two iterates.
                for (int j = 0; j < 100; j++)
                {
                    if (j == 0)
                    {
                        kn = 2 * Math.Log10(dr * Power(f8, 0.5));
                        Re = f8;
                        f8 = Power(1 / kn, 2);
                    }
                    else
                    {
                        kn = 2 * Math.Log10(dr * Power(((Re + f7) / 2), 0.5));
                        Re = f8;
                        f8 = Power(1 / kn, 2);
                    };
                    if (Math.Abs(f7 - f8) < 0.000001) break; else f7 = f8;
                }
                // f5 depends only on diameter over roughness, so it does not change with dr.
                f5 = 1 / Power((2 * Math.Log10(coil.tubeDiameterInternal / r0) + 1.14), 2);

                Re = 0;
                // The same averaged fixed-point scheme, now with both the 2.51/(dr sqrt f) term
                // and the roughness term r0/(3.71 D) in the Colebrook form. This makes k sensitive
                // to both dr and wall roughness.
                for (int j = 0; j < 100; j++)
                {
                    if (j == 0)
                    {
                        kn = 2.51 / (dr * Power(k, 0.5)) + r0 / (3.71 * coil.tubeDiameterInternal);
                        Re = k;
                        k = Power(-2 * Math.Log10(kn), -2);
                    }
                    else
                    {
                        kn = 2.51 / (dr * Power(((Re + f9) / 2), 0.5)) + r0 / (3.71 * coil.tubeDiameterInternal);
                        Re = k;
                        k = Power(-2 * Math.Log10(kn), -2);
                    }
                    if (Math.Abs(f9 - k) < 0.000001) break; else f9 = k;
                }
                // The largest candidate governs. For example, at dr = 1000, f1 = 0.064 beats f2 =
                // 0.3164/1000^0.25 ≈ 0.056, so the laminar value is used.
                A1 = Math.Max(f1, f2);
                A1 = Math.Max(A1, f4);
                A1 = Math.Max(A1, f8);
                A1 = Math.Max(A1, f5);
                A1 = Math.Max(A1, k);

                // The loss coefficient is passCount times friction times length over diameter,
                // plus 1 for each change of pass. For example, 4 passes, A1 0.03, length 1 and
                // diameter 0.01 give 12 + 3 = 15.
                thau2 = coil.passCount * A1 * coil.length / coil.tubeDiameterInternal + (coil.passCount - 1.0);

                // Loss = coefficient × density × velocity² / 2. With the coefficient 15, density
                // 1000 and velocity 1, this gives 7500.
                interval[i - 1].dPTube = thau2 * Roe * Fi0 * Fi0 * 0.5;

                // Weighting by interval area makes the final division an area average over
                // requiredSurface.
                totals.dPTubeArea += interval[i - 1].dPTube * interval[i - 1].area;
            }
            localPTube = totals.dPTubeArea / totals.requiredSurface;

            return localPTube;
        }
        #endregion

        #region MANIFOLD FLUID SIDED PRESSURE DROP CALCULATION
        /// <summary>
        /// Returns the sum of the inlet and outlet manifold pressure drops. As a side effect it
        /// writes coil.manifoldInletFluidSpeed and coil.manifoldOutletFluidSpeed. The inlet uses
        /// the fluid properties at point[0] and the outlet uses those at point[NrOfIntervals].
        /// Manifold diameters are divided by 1000 at every use, while Manifold_k is used unscaled
        /// against the converted diameter.
        /// </summary>
        private double HeaterFluidSidedPManifold(int NrOfIntervals, PointData[] point, Mixture fluid, CoilProperties coil)
        {
            double localPManifold = 0.0;
            double pManifoldInlet = 0.0;
            double pManifoldOutlet = 0.0;
            double flowMan = fluid.mf;
            // The mass flow is shared evenly by ManifoldConnectionPipeCount pipes, giving v =
            // 4(mf/n)/(rho d² pi). For example, mf 2, 2 pipes, rho 1000 and d 50 give
            // 4/(1000·0.0025·pi) ≈ 0.51.
            coil.manifoldInletFluidSpeed = 4 * (flowMan / coil.ManifoldConnectionPipeCount) / (point[0].fluid.rho * (coil.manifoldInletInnerDiameter / 1000) * (coil.manifoldInletInnerDiameter / 1000) * pi);



            // Reynolds number of the inlet pipe, from the same converted diameter and the point[0]
            // properties.
            double Reman = coil.manifoldInletFluidSpeed * coil.manifoldInletInnerDiameter / 1000 * point[0].fluid.rho / point[0].fluid.mu;

            double f1, f2, f4, f7, f8, f17, f18;
            int j;

            // Non-oil fluids use the same candidate set as the tube method. These loops stop at a
            // change below 0.001 rather than 1e-6, and they do not average iterates.
            if (!fluid.IsOil)
            {

                f1 = 64 / Reman;
                f2 = 0.3164 / Power(Reman, 0.25);
                f4 = 0.0054 + 0.3964 / Power(Reman, 0.30);
                f7 = 0.03;
                f17 = 0.03;
                f18 = 0.03;         //Manifold value

                f8 = 0.03;
                // f18 is updated directly while f8 keeps the previous value for the convergence
                // test. The loop exits after 100 passes if it has not converged.
                for (j = 0; j < 100; j++)
                {
                    double kn;
                    kn = 2 * Math.Log10(Reman * Power(f18, 0.5));
                    f18 = Power(1 / kn, 2);					    //  4.96c
                    if (Math.Abs(f8 - f18) < 0.001) break; else f8 = f18;

                }
                // This is the diameter-over-roughness factor, independent of the Reynolds number.
                double f5 = 1 / Power((2 * Math.Log10(coil.manifoldInletInnerDiameter / 1000 / coil.Manifold_k) + 1.14), 2);
                j = 0;
                // Colebrook-form iteration for f17, with f7 as the previous value. j is reset
                // first because the loop above left it at its exit count.
                for (; j < 100; j++)
                {
                    double kn;
                    kn = 2.51 / (Reman * Power(f17, 0.5)) + coil.Manifold_k / (3.71 * coil.manifoldInletInnerDiameter / 1000);
                    f17 = Power(-2 * Math.Log10(kn), -2);
                    if (Math.Abs(f7 - f17) < 0.001) break; else f7 = f17;
                }


                // The largest of the five candidates becomes the friction factor for the inlet
                // pipe.
                pManifoldInlet = Math.Max(f1, f2);      //   5.02a 
                pManifoldInlet = Math.Max(pManifoldInlet, f4);      //   5.02a 
                pManifoldInlet = Math.Max(pManifoldInlet, f18);
                pManifoldInlet = Math.Max(pManifoldInlet, f5);
                pManifoldInlet = Math.Max(pManifoldInlet, f17);



            }
            else
            {

                // Oil skips iteration and uses one closed-form expression. It combines an 8/Re
                // term raised to 12 with k1 + k2 raised to -1.5, then takes the 1/12 power of the
                // sum and multiplies by 8.
                double k1 = Math.Pow(-2.457 * Math.Log(Math.Pow(7 / Reman, 0.9) + 0.27 * (coil.Manifold_k / (coil.manifoldInletInnerDiameter / 1000))), 16);
                double k2 = Math.Pow(37530 / Reman, 16);
                pManifoldInlet = 8 * Math.Pow(Math.Pow(8 / Reman, 12) + Math.Pow(k1 + k2, -1.5), 1.0 / 12);
            }


            // Hheat stands in for the length in f·L/d, with 3 added as a fixed coefficient. For
            // example, f 0.03, height 1.0 and d 50 give 0.03·1.2/0.05 + 3 = 3.72.
            double Hheat = coil.height + 0.2;
            pManifoldInlet = Hheat * pManifoldInlet / (coil.manifoldInletInnerDiameter / 1000) + 3;
            // Inlet loss = coefficient × density × velocity² / 2, using the properties at
            // point[0].
            double deltaPManifoldInlet = pManifoldInlet * point[0].fluid.rho * coil.manifoldInletFluidSpeed * coil.manifoldInletFluidSpeed / 2;


            //******************************

            coil.manifoldOutletFluidSpeed = 4 * (flowMan / coil.ManifoldConnectionPipeCount) / (point[NrOfIntervals].fluid.rho * coil.manifoldOutletInnerDiameter / 1000 * coil.manifoldOutletInnerDiameter / 1000 * pi);
            // The outlet side repeats the inlet steps using the outlet diameter and the properties
            // at the last point.
            double Remanout = coil.manifoldOutletFluidSpeed * coil.manifoldOutletInnerDiameter / 1000 * point[NrOfIntervals].fluid.rho / point[NrOfIntervals].fluid.mu;

            // Same non-oil candidate set and 0.001 tolerances as the inlet.
            if (!fluid.IsOil)
            {
                f1 = 64 / Remanout;
                f2 = 0.3164 / Power(Remanout, 0.25);
                f4 = 0.0054 + 0.3964 / Power(Remanout, 0.30);
                f7 = 0.03;
                f17 = 0.03;
                f18 = 0.03;

                f8 = 0.03;
                for (j = 0; j < 100; j++)
                {
                    double kn;
                    kn = 2 * Math.Log10(Remanout * Power(f18, 0.5));
                    f18 = Power(1 / kn, 2);
                    if (Math.Abs(f8 - f18) < 0.001) break; else f8 = f18;

                }
                double f5 = 1 / Power((2 * Math.Log10(coil.manifoldOutletInnerDiameter / 1000 / coil.Manifold_k) + 1.14), 2);


                j = 0;
                for (; j < 100; j++)
                {
                    double kn;
                    kn = 2.51 / (Remanout * Power(f17, 0.5)) + coil.Manifold_k / (3.71 * coil.manifoldOutletInnerDiameter / 1000);
                    f17 = Power(-2 * Math.Log10(kn), -2);
                    if (Math.Abs(f7 - f17) < 0.001) break; else f7 = f17;
                }


                pManifoldOutlet = Math.Max(f1, f2);      //   5.02a 
                pManifoldOutlet = Math.Max(pManifoldOutlet, f4);      //   5.02a 
                pManifoldOutlet = Math.Max(pManifoldOutlet, f18);
                pManifoldOutlet = Math.Max(pManifoldOutlet, f5);
                pManifoldOutlet = Math.Max(pManifoldOutlet, f17);
            }
            else
            {

                double k1 = Math.Pow(-2.457 * Math.Log(Math.Pow(7 / Remanout, 0.9) + 0.27 * (coil.Manifold_k / (coil.manifoldOutletInnerDiameter / 1000))), 16);
                double k2 = Math.Pow(37530 / Remanout, 16);
                pManifoldOutlet = 8 * Math.Pow(Math.Pow(8 / Remanout, 12) + Math.Pow(k1 + k2, -1.5), 1.0 / 12);
            }

            // The same Hheat and the same added 3 apply to the outlet pipe.
            pManifoldOutlet = pManifoldOutlet * (Hheat) / (coil.manifoldOutletInnerDiameter / 1000) + 3;

            //    ******************
            double deltaPManifoldOutlet = pManifoldOutlet * point[NrOfIntervals].fluid.rho * coil.manifoldOutletFluidSpeed * coil.manifoldOutletFluidSpeed / 2;

            // Результат
            double deltaPManifold = deltaPManifoldInlet + deltaPManifoldOutlet;
            return deltaPManifold;
        }
        #endregion

        #region INLET/OUTLET TEMPERATURES CALCULATIONS
        /// <summary>
        /// Solves a cooling coil for a given geometry and writes duties, outlet states, pressure
        /// drops, surface reserve and SurfaceReserveErrorType into coil, air and fluid. The three
        /// are passed by ref because, on fallback, they are replaced by stored copies, so the
        /// caller's variables can end up referring to new objects. The method works on the class's
        /// point and interval arrays. It can return early with error type 1 in the part-load air
        /// branch, and it throws if the fluid outlet stays at or above the air inlet after repeated
        /// effectiveness halving.
        /// </summary>
        private void CoolerFluidInletOutletTemperature(ref Air air, ref Mixture fluid, ref CoilProperties coil)
        {
            #region Initialization
            // Materiale
            coil.tubeK = Database.Materials[(int)coil.tubeMaterial.Type].ThermalConductivity;
            coil.finK = Database.Materials[(int)coil.finMaterial.Type].ThermalConductivity;

            double externalArea, areaRatio;
            // The external area and area ratio must be on coil before the wall resistance below,
            // which reads coil.areaRatio.
            GetTotalExternalArea(coil, out externalArea, out areaRatio);
            coil.externalAreaTotal = externalArea;
            coil.areaRatio = areaRatio;

             // Coating
            if (coil.finMaterial.Type == Database.MaterialType.Epoxy_Coated_Al)
            {
                // Coated fins add a thin layer whose conductivity enters the wall resistance as a
                // second layer in series.
                coil.finCoatingThickness = 0.000002;
                coil.finCoatingK = 0.16;
            }
            else if (coil.finMaterial.Type == Database.MaterialType.Hydrophilic_Coated_Al)
            {
                coil.finCoatingThickness = 0.000002;
                coil.finCoatingK = 0.2;
            }
            else
            {
                // With zero thickness the coating term is 0/0.01 = 0. Any non-zero value works
                // here, but a zero conductivity would make it 0/0.
                coil.finCoatingThickness = 0.0;
                coil.finCoatingK = 0.01;
            }

            double innerTubeThickness = coil.tubeThickness + coil.finCoatingThickness;
            // The base value is the effective conductivity of tube and coating in series. The next
            // line turns it back into areaRatio × (t/k + tc/kc). For example, t 0.0004 and k 400
            // give 1e-6, plus 2e-6/0.16 = 1.25e-5, for 1.35e-5 times areaRatio.
            double tubeResistanceZeller_base = innerTubeThickness / (coil.tubeThickness / coil.tubeK + coil.finCoatingThickness / coil.finCoatingK);
            coil.tubeResistanceZeller = coil.areaRatio * (innerTubeThickness / tubeResistanceZeller_base);
            #endregion

            // Intervals
            int nrOfIntervals = (coil.stepCount == 0) ? 15 : coil.stepCount;    //19.02.08    for calibration of PAC Designer calculations
            int intervalCount = nrOfIntervals;

            TotalData total = new TotalData();

            //   *******************
            #region VARIABLE DECLARATIONS
            double Qmax = 0.0;

            // In partial air load the air outlet temperature is fixed and the fluid side is solved
            // to match it. Otherwise the fluid side sets the load.
            bool loadSideAir = (air.ModeLoad == AirLoadType.Partial);

            double E = 0;
            double Ey = 0.0;
            #endregion

            //   *******************

            #region Calculation

            if (!loadSideAir)
            {
                #region Load Side Fluid
                // Here the fluid flow is known and the outlet temperatures are not, so an
                // effectiveness-NTU estimate seeds the fluid outlet.
                if (fluid.CalculationMode==FluidCalculationMode.MassFlow || fluid.CalculationMode == FluidCalculationMode.VolumetricFlow)
                {
                    // Air Inlet & Fluid Inlet Temperatures are Fixed
                    // Calculate Fluid Outlet Temperature and Air Outlet Temperature

                    // Capacity Rates
                    double Cair = air.mf * air.i.Cp;
                    double Cfluid = fluid.mf * fluid.i.Cp;
                    double Cmin = Math.Min(Cair, Cfluid);
                    double Cmax = Math.Max(Cair, Cfluid);
                    // Qmax is positive only when the air enters warmer than the fluid.
                    Qmax = Cmin * (air.i.T - fluid.i.T);
                    // Air Inlet & Fluid Inlet Temperatures

                    point[0].air.T = air.i.T;
                    // Fluid inlet conditions sit at the last point and air inlet conditions at
                    // point 0.
                    point[intervalCount].fluid.T = fluid.i.T;
                    // *****1
                    StepByStepAirSideHeatTransferCoolerInitial(nrOfIntervals, point, interval, air, coil);
                    StepByStepFluidSideHeatTransferCoolerInitial(nrOfIntervals, point, interval, air, fluid, coil, total);
                    // ********2
                    StepByStepOverallHeatTransferCoefficientCoolerInitial(nrOfIntervals, point, interval, coil);
                    // *****3
                    CoolingGradientCalculationInitial(nrOfIntervals, point, interval, coil);

                    // iniatial fluid side gradient
                    for (int i = 0; i < nrOfIntervals; i++) interval[i].kge = interval[0].kge;
                    // Every interval's kge is set to interval 0's value, and the total starts from
                    // that same value.
                    total.kgeTotal = interval[0].kge;
                    //iniatial overall heat transfer coef.
                    double U1 = interval[0].U;
                    double NTU1 = U1 * coil.externalAreaTotal / Cmin;
                    // When Rc is below 1, the counterflow effectiveness formula is used; when Rc
                    // equals 1, NTU/(1+NTU) is used. For example, NTU1 2 and Rc 0.5 give
                    // (1−e^-1)/(1−0.5e^-1) ≈ 0.775. E below is the duty, Ey times Qmax.
                    double Rc = Cmin / Cmax;
                    // Iniatial effectiveness, E, using Kays and London Eq.
                    if (Rc < 1) Ey = (1 - Math.Exp(-NTU1 * (1 - Rc))) / (1 - Rc * Math.Exp(-NTU1 * (1 - Rc)));
                    else Ey = NTU1 / (1 + NTU1);

                    // Iniatial Capacity Rate
                    Qmax = Cmin * (air.i.T - fluid.i.T);
                    // Iniatial Qhx
                    E = Ey * Qmax;

                    // Runs up to kit+1 = 11 passes. If the fluid outlet derived from duty E
                    // reaches the air inlet temperature, Ey is halved and the pass repeats. On
                    // pass 9 the duty is forced to 1e-4·Qmax, and pass 10 throws if the outlet is
                    // still too warm.
                    int kit = 10;
                    for (int kk = 0; kk <= kit; kk++)
                    {
                        // The first outlet estimate uses the inlet Cp; the loop below corrects it
                        // with an averaged Cp.
                        fluid.o.T = fluid.i.T + E / (fluid.mf * fluid.i.Cp);
                        point[0].fluid.T = fluid.o.T;

                        // Up to 10 refinements: Cp is looked up at the current outlet temperature,
                        // averaged with the inlet Cp, and the outlet is recomputed until it moves
                        // less than 0.01.
                        for (int k = 0; k < 10; k++)
                        {
                            double t2 = point[0].fluid.T;   //Teta[NrOfIntervals, Fluid]

                            point[0].fluid.Cp = FluidMixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, point[0].fluid.T_K, FluidMixtures.Variable.Cp);

                            //Calculate the average temperature through the heat exchanger
                            fluid.o.Cp = point[0].fluid.Cp;
                            double Cpavg = (fluid.i.Cp + fluid.o.Cp) / 2;
                            fluid.o.T = fluid.i.T + E / (fluid.mf * Cpavg);
                            point[0].fluid.T = fluid.o.T;
                            if (Math.Abs(t2 - point[0].fluid.T) < 0.01) break;
                        }
                        //Loading the airoutlet and checking that the fluidoutlet by changing ncalc(2)
                        if (fluid.o.T >= air.i.T)
                        {
                            // Halving the effectiveness, for example 0.775 to 0.387, lowers the
                            // duty and therefore the fluid outlet temperature.
                            Ey = Ey / 2;
                            E = Ey * Qmax;
                            if (kk == kit - 1) E = Qmax * 0.0001;
                            if (kk == kit) throw new Exception("Coil surface area is too large.");
                        } else break;
                    }
                }
                else
                {
                    // Air Inlet & Fluid Outlet Temperatures are Fixed
                    // Calculate Fluid Mass flow (iteratively) and Air Outlet Temperature
                    // p.2.36 Ea=0.5*m·Cp*(Tin-tr) [ W ]
                    E = 0.5 * air.mf * air.i.Cp * (air.i.T - fluid.i.T);
                    // The fluid outlet temperature is given, so the duty is guessed at half the
                    // air's capacity times the inlet temperature difference. The mass flow is then
                    // solved from that duty. For example, air mf 1, Cp 1006, air 27 and fluid 7
                    // give E = 10060. With an average Cp of 4190 and a 5 K rise, mf ≈ 0.48.
                    fluid.o.Cp = FluidMixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, fluid.o.T_K, FluidMixtures.Variable.Cp);   
                    double Cpavg = (fluid.i.Cp + fluid.o.Cp) / 2;
                    // An outlet temperature equal to the inlet temperature makes the divisor zero.
                    fluid.mf = E / ((fluid.o.T - fluid.i.T) * Cpavg);		    //Loading specified fluidoutletTemperature

                    // Air Inlet & Fluid Inlet Temperatures
                    point[0].air.T = air.i.T;
                    point[intervalCount].fluid.T = fluid.i.T;

                    StepByStepAirSideHeatTransferCoolerInitial(nrOfIntervals, point, interval, air, coil);
                    StepByStepFluidSideHeatTransferCoolerInitial(nrOfIntervals, point, interval, air, fluid, coil, total);
                    CoolingGradientCalculationInitial(nrOfIntervals, point, interval, coil);
                    // iniatial fluid side gradient
                    for (int i = 0; i < nrOfIntervals; i++) interval[i].kge = interval[0].kge;
                    total.kgeTotal = interval[0].kge;
                }

                double An = -1;
                // Air outlet from the air-side energy balance; the example above gives 27 −
                // 10060/1006 = 17.
                An = (-E / (air.mf * air.i.Cp)) + air.i.T;
                point[intervalCount].air.T = An;
            }
            #endregion
            else
            {
                #region Load Side Air
                // The air outlet temperature is fixed by the part-load setting, and the duty comes
                // from the enthalpy drop across the air.
                point[intervalCount].air.T = air.partloadOutletTemperature;

                // The outlet enthalpy uses the inlet humidity ratio, so this duty assumes no
                // moisture change at this stage.
                point[intervalCount].air.H =AirCalculations.H(point[intervalCount].air.T + 273.15, air.i.w);

                point[0].air.T = air.i.T;
                point[0].air.H = AirCalculations.H(point[0].air.T_K, air.i.w);
                // Duty = air mass flow × (inlet enthalpy − outlet enthalpy).
                double Qhrt = air.mf * (point[0].air.H - point[intervalCount].air.H);
                if (fluid.CalculationMode==FluidCalculationMode.MassFlow || fluid.CalculationMode==FluidCalculationMode.VolumetricFlow)
                {
                    // Same outlet-temperature refinement as the fluid-load branch, with a tighter
                    // 1e-4 stop and the Cp looked up at fluid.o.T_K.
                    fluid.o.T = fluid.i.T + Qhrt / (fluid.mf * fluid.i.Cp);
                    point[0].fluid.T = fluid.o.T;

                    for (int k = 0; k < 10; k++)
                    {
                        double t2 = point[0].fluid.T;       //Teta[NrOfIntervals, Fluid]
                        fluid.o.Cp = FluidMixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, fluid.o.T_K, FluidMixtures.Variable.Cp);

                        double Cpavg = (fluid.i.Cp + fluid.o.Cp) / 2;
                        fluid.o.T = fluid.i.T + Qhrt / (fluid.mf * Cpavg);
                        point[0].fluid.T = fluid.o.T;	//Teta[NrOfIntervals, Fluid]

                        if (Math.Abs(t2 - point[0].fluid.T) < 0.0001) break;
                    }

                    // A fluid outlet at or above the air inlet means this fluid cannot take the
                    // load. The method returns here, leaving the other results unset.
                    if (fluid.o.T >= air.i.T)
                    {
                        coil.SurfaceReserveErrorType=1;
                        return;    //No cooling for the liquid present
                    }
                }
                else
                {
                    fluid.o.Cp = FluidMixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, fluid.o.T_K, FluidMixtures.Variable.Cp);
                    double Cpavg = (fluid.i.Cp + fluid.o.Cp) / 2;
                    // In outlet-temperature mode the mass flow is solved from the part-load duty.
                    fluid.mf = Qhrt / ((fluid.o.T - fluid.i.T) * Cpavg);
                }

                // The same initial passes as the fluid-load branch, now with the part-load duty.
                point[0].air.T = air.i.T;
                point[intervalCount].fluid.T = fluid.i.T;
                StepByStepAirSideHeatTransferCoolerInitial(nrOfIntervals, point, interval, air, coil);
                StepByStepFluidSideHeatTransferCoolerInitial(nrOfIntervals, point, interval, air, fluid, coil, total);
                StepByStepOverallHeatTransferCoefficientCoolerInitial(nrOfIntervals, point, interval, coil);
                CoolingGradientCalculationInitial(nrOfIntervals, point, interval, coil);
                //iniatial fluid side gradient
                for (int i = 0; i < nrOfIntervals; i++) interval[i].kge = interval[0].kge;
                total.kgeTotal = interval[0].kge;
                #endregion
            }
            #endregion

            // Nm caps the outer iteration. On its last pass the loop always finishes and restores
            // the best snapshot.
            int Nm = 500;
            point[0].air.T = air.i.T;
            // Humidity @ Air Inlet
            double pws = AirCalculations.Pws(point[0].air.T_K);      //pws  [ N/m² ]
            point[0].air.phi = air.i.phi;               //w        [ kg/kgas ]
            // The inlet humidity ratio comes from temperature, relative humidity and atmospheric
            // pressure.
            point[0].air.w = AirCalculations.w(point[0].air.T_K, point[0].air.phi, air.Patmosphere);
            // Scales the inlet air density by a humidity factor; at w = 0 the factor is 1.
            point[0].air.rho = air.i.rho * (1 + point[0].air.w) / (1 + point[0].air.w * 18.02 / 28.96);
            point[0].air.k = air.i.k;
            point[0].air.mu = air.i.mu;
            point[0].air.Cp = air.i.Cp;
            // Prandtl number = mu·Cp/k.
            point[0].air.Pr = point[0].air.mu * point[0].air.Cp / point[0].air.k;
            point[0].air.H = AirCalculations.H(point[0].air.T_K, point[0].air.w);

            point[0].fluid.T = fluid.o.T;
            // point[0] gets all fluid properties at the estimated outlet temperature, while the
            // last point copies the known inlet properties.
            FluidMixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, point[0].fluid);
            //temperatura fluidului după schimbul de căldură
            point[intervalCount].fluid.T = fluid.i.T;
            point[intervalCount].fluid.rho = fluid.i.rho;
            point[intervalCount].fluid.mu = fluid.i.mu;
            point[intervalCount].fluid.K = fluid.i.K;
            point[intervalCount].fluid.Cp = fluid.i.Cp;
            point[intervalCount].fluid.Pr = fluid.i.Pr;
            //determină datele de intrare ale fluidului
            EstimationInformation estInfo = new EstimationInformation();
            // The estimator starts from the current air outlet temperature, bounded by the air
            // inlet above and the fluid inlet below. epsilon receives Ey, which only the mass- or
            // volumetric-flow fluid-load branch sets; otherwise it receives 0.
            estInfo.T = point[intervalCount].air.T;
            estInfo.Tmax = air.i.T;               //   altfel nu avem valorile initiale ale TSH(1) & Tdp(1)
            estInfo.Tmin = fluid.i.T;
            estInfo.surfaceReserve = 100;
            estInfo.epsilon = Ey;
            estInfo.MinPozitiveSR = 100;
            estInfo.MaxNegaticeSR = -100;

            //  *******
            TemperatureControl temp = new TemperatureControl();
            // The theoretical limits are the two inlet temperatures. Every flag starts false
            // except CheckForTheoMaxMin.
            temp.MaxT_Theoretical = air.i.T;
            temp.MinT_Theoretical = fluid.i.T;
            temp.AirOutTempNearTheoMax = false;
            temp.PositiveSR = false;
            temp.AirOutTempNearTheoMin = false;
            temp.NegativeSR = false;
            temp.CheckForTheoMaxMin = true;
            temp.EpsilonNearTheoMax = false;
            temp.eps_max = 0.9999; // '0.999999; 28.10.09
            temp.eps_min = 0.0001; // '0.000001; 28.10.09

            // prevData keeps the pass with the smallest absolute surface reserve. Starting
            // minSurfaceReserve at 100 means any pass with |SR| below 100 replaces it.
            PreviousDataHeaterCooler prevData = new PreviousDataHeaterCooler();
            prevData.totalInfo = new TotalData();
            prevData.point = new PointData[intervalCount + 1];
            prevData.interval = new IntervalData[intervalCount];
            prevData.minSurfaceReserve = 100;
            prevData.air = new Air();
            prevData.fluid = new Mixture();
            prevData.coil = new CoilProperties();

            int M = 0;

            //        * begin loop
            
            for (int nnm = 0; nnm < Nm; nnm++)
            {
                // app set to true ends the loop on this pass.
                bool app = false;
                // Recalculates only while the fluid outlet lies strictly between the fluid inlet
                // and air inlet temperatures. Otherwise the pass sets app and coil.surfaceReserve
                // keeps its previous value.
                if ((fluid.o.T > temp.MinT_Theoretical) && (fluid.o.T < temp.MaxT_Theoretical))
                {
                    // Part-load air allows up to 10 inner steps with a 1e-5 kge tolerance;
                    // fluid-side load allows 2 steps with 1e-3.
                    int heat_steps = (loadSideAir) ? 10 : 2;
                    for (int j = 0; j < heat_steps; j++)
                    {
                        estInfo.kge = total.kgeTotal;

                        // Runs in this fixed order on every inner step: point temperatures,
                        // moisture, properties, capacity, air and fluid heat transfer, overall
                        // coefficient, gradient, then totals and LMTD.
                        CoolerPointTemperature(air, point, interval, intervalCount);
                        MoistureContents(air, point, interval, intervalCount);
                        AirAndFluidProperties(air, fluid, point, interval, intervalCount, coil);
                        CoolerAndEvapCapacity(air, point, interval, intervalCount);
                        AirSideHeatTransfer(intervalCount, point, interval, air, coil);
                        FluidSideHeatTransfer(intervalCount, point, interval, air, fluid, coil, total, 0);
                        OverallHeatTransferCoefficient(intervalCount, point, interval, coil);
                        CoolingGradientCalculation(intervalCount, point, interval, coil);
                        TotalValuesAndLMTD(intervalCount, point, interval, air, fluid, coil, total);
            
                        M = M + 1;
                        
                        if(System.Math.Abs(estInfo.kge - total.kgeTotal) < ((loadSideAir) ? 0.00001 : 0.001)) break;
                    }
                    // Surface reserve is available area over required area minus 1. For example,
                    // 12 over 10 gives 0.2.
                    coil.surfaceReserve = (coil.externalAreaTotal / total.requiredSurface) - 1;

                    // Each part is copied so that later passes, which overwrite point and
                    // interval, leave the snapshot intact.
                    if (Math.Abs(coil.surfaceReserve) < Math.Abs(prevData.minSurfaceReserve))
                    {
                        prevData.air = air.Copy();
                        prevData.coil = coil.Copy();
                        prevData.fluid = fluid.Copy();
                        prevData.totalInfo = total.Copy();
            
                        for (int j = 0; j <= intervalCount; j++)
                        {
                            prevData.point[j] = new PointData();
                            prevData.point[j] = point[j].Copy();
                            if (j < intervalCount) prevData.interval[j] = interval[j].Copy();
                        }
                        prevData.minSurfaceReserve = coil.surfaceReserve;
                    }
                } else app = true;

                if ((fluid.o.T > temp.MinT_Theoretical) && (fluid.o.T < temp.MaxT_Theoretical))
                {
                    // Near-maximum effectiveness with a positive reserve ends the loop.
                    if (temp.EpsilonNearTheoMax && (coil.surfaceReserve > 0)) app = true;      //SR=[62%]
                    if (temp.CheckForTheoMaxMin)
                    {
                        // && binds tighter than ||. The loop ends if the outlet is near the
                        // maximum with a still negative reserve, or near the minimum with a still
                        // positive reserve. If the reserve has changed sign instead, these checks
                        // are switched off for the remaining passes.
                        if (temp.AirOutTempNearTheoMax && temp.NegativeSR && (coil.surfaceReserve < 0)||temp.AirOutTempNearTheoMin && temp.PositiveSR && (coil.surfaceReserve > 0)) app = true;
                        else if (temp.AirOutTempNearTheoMax && temp.NegativeSR && (coil.surfaceReserve > 0)||temp.AirOutTempNearTheoMin && temp.PositiveSR && (coil.surfaceReserve < 0)) temp.CheckForTheoMaxMin = false;
                    }
                }

                // Part-load air always finishes on the first pass. Otherwise the loop ends at a
                // reserve under 0.001, a stop flag, or the last pass.
                if (loadSideAir || Math.Abs(coil.surfaceReserve) < 0.001 || app || nnm >= Nm - 1)
                {
                    // On the last pass, or when the fluid outlet left its limits, the best
                    // snapshot replaces the current state before results are written.
                    if (nnm >= Nm - 1 || temp.FldOutletTempOutsideLimits)
                    {
                        air = prevData.air.Copy();
                        coil = prevData.coil.Copy();
                        fluid = prevData.fluid.Copy();
                        total = prevData.totalInfo;
                        for (int j = 0; j <= intervalCount; j++)
                        {
                            point[j] = prevData.point[j].Copy();
                            if (j < intervalCount) interval[j] = prevData.interval[j].Copy();
                        }
                    }
            
                    coil.Q = total.q;
                    coil.Qs = total.qsensible;
                    coil.Ql = total.qlatent;
                    // Converts the fraction to a percentage, for example 0.034 to 3.4. The check
                    // against 5 below compares percentages.
                    coil.surfaceReserve = coil.surfaceReserve * 100;  //10.05 [x.xx%]->[x.xx]
                    // The frost duty is divided by 1000 before it is stored.
                    coil.Qfrost = total.qFrost / 1000;
                    coil.mFrost = total.mFrost;
                    coil.mCondensate = total.condensingFlow;

                    // p.2.25
                    double Tp = (point[0].fluid.T_K + point[intervalCount].fluid.T_K) / 2;
                    // Density and the Vs variable are read at the mean of the end fluid
                    // temperatures in kelvin.
                    double DensityTp = FluidMixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, Tp, FluidMixtures.Variable.rho);
                    double VisspecificTp = FluidMixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, Tp, FluidMixtures.Variable.Vs);
            
                    // p.2.27b Fluid in Tubes
                    fluid.vf = fluid.mf / fluid.i.rho;   //Tfi;   //DensityInlet[T]
                    // Ai is scaled by 1e-6, so tubeFactors.Ai is expected in mm², and the velocity
                    // is per circuit.
                    coil.tubeFluidVelocityLiquid = fluid.vf / (coil.circuitCount * coil.tubeFactors.Ai * Power(10,-6));
                    // Reynolds number from mass flow per circuit, using the mean of
                    // tubeDiameterInternal and tubeFactors.dr as the diameter.
                    fluid.Re = 4 * fluid.mf / coil.circuitCount / (pi * ((coil.tubeDiameterInternal + coil.tubeFactors.dr) / 2) * VisspecificTp);
            
                    GetManifoldProperties(fluid, null /*refrigerant*/, coil, coil);

                    double[] tubeCountTab = new double[coil.manifoldSetCount];
                    double[] circuitCountTab = new double[coil.manifoldSetCount];
                    // Tubes and circuits are shared out over the manifold sets: each set gets the
                    // floor of the quotient, and the last remainder sets get one more. For
                    // example, 10 tubes over 3 sets gives 3, 3 and 4.
                    double rm1 = coil.tubeCount % coil.manifoldSetCount;
                    double rm2 = coil.circuitCount % coil.manifoldSetCount;
            
                    bool validManifoldTest = (rm1 == 0 && rm2 == 0);
                    double[] pManifoldTab = new double[coil.manifoldSetCount];

                    for (int i = 0; i < coil.manifoldSetCount; i++)
                    {
                        double a1 =  System.Math.Floor(System.Convert.ToDouble(coil.tubeCount) / coil.manifoldSetCount);
                        tubeCountTab[i] = a1;
                        if ((i + 1) > coil.manifoldSetCount - rm1) tubeCountTab[i]++;
            
                        double a2 =  System.Math.Floor(System.Convert.ToDouble(coil.circuitCount) / coil.manifoldSetCount);
                        circuitCountTab[i] = a2;
                        if ((i + 1) > coil.manifoldSetCount - rm2) circuitCountTab[i]++;
                    }
            
                    // Working copies, so per-set tube and circuit counts never overwrite coil.
                    Mixture fluidTab = fluid.Copy();
                    CoilProperties coilTab = coil.Copy();
                    double PManifoldInlet = 0.0;
                    double pManifoldStep = 0.0;
                    double pManifold = 0.0;
                    double pManifoldOutlet = 0.0;
                    double RatioTube = 0.0;
                    double RatioCircuit = 0.0;
                    coil.manifoldInletFluidSpeed = 0.0;
                    coil.manifoldOutletFluidSpeed = 0.0;
            
                    for (int i = 0; i < coil.manifoldSetCount; i++)
                    {
                        RatioTube = tubeCountTab[i] / coil.tubeCount;
                        RatioCircuit = circuitCountTab[i] / coil.circuitCount;
                        // Each set's mass flow is proportional to its share of the tubes.
                        fluidTab.mf = fluid.mf * RatioTube;      ///    flux^s
                        coilTab.tubeCount = tubeCountTab[i];
                        coilTab.circuitCount = circuitCountTab[i];
                        pManifoldStep = StepByStepCoolerdPManifold(intervalCount, point, interval, fluidTab, coilTab, total);
                        pManifold = pManifold + PManifoldInlet * RatioCircuit;
                        // The total outlet manifold drop and both manifold speeds are averaged
                        // over the sets, weighted by tube share.
                        pManifoldOutlet = pManifoldOutlet + pManifoldStep * RatioTube;
                        coil.manifoldInletFluidSpeed = coil.manifoldInletFluidSpeed + coilTab.manifoldInletFluidSpeed * RatioTube;
                        coil.manifoldOutletFluidSpeed = coil.manifoldOutletFluidSpeed + coilTab.manifoldOutletFluidSpeed * RatioTube;
                    }
                    coil.manifoldPressureDrop = pManifoldOutlet;
                    // Tube-side drop computed from the finished point and interval state; it is
                    // added to the manifold drop in fluid.dP below.
                    pManifold = FluidSidedPTube(intervalCount, point, interval, fluid, coil, total);
                    fluid.o.T = point[0].fluid.T;                       //t[0, Fluid]
                    // Outlet enthalpy = inlet enthalpy plus duty per unit mass flow.
                    fluid.o.H = fluid.i.H + coil.Q / fluid.mf;
                    fluid.dP = pManifold + pManifoldOutlet;
                    // Air outlet temperature
                    air.o.T = point[intervalCount].air.T;
                    // Air outlet state is read from the last point, where the air leaves.
                    air.o.w = point[intervalCount].air.w;
                    air.o.H = point[intervalCount].air.H;

                    // Relative humidity and wet-bulb temperature derived from the outlet
                    // temperature, humidity ratio and pressure.
                    air.o.phi = AirCalculations.phi1(air.o.T_K, air.o.w, air.Patmosphere);
                    air.o.Twb_K = AirCalculations.Twb(air.o.T_K, air.o.phi, air.Patmosphere);
            
                    coil.TSurfaceIn = point[0].trx;
                    coil.TSurfaceOut = point[intervalCount].trx;
                    // Called twice, once with the dry flag false and once with it true, to give
                    // the wet and dry air-side pressure drops.
                    air.dP = StepByStepCoolerAirSidePressureDrop(intervalCount, point, interval, air, coil, total, false);
                    air.dP_Dry = StepByStepCoolerAirSidePressureDrop(intervalCount, point, interval, air, coil, total, true);
                    coil.globalExchangeCoefficient = total.U;
                    // LMTD is back-calculated from Q = U·A·LMTD, so it needs a non-zero U and
                    // surfaceExchange.
                    air.LMTD = coil.Q / (coil.globalExchangeCoefficient * coil.surfaceExchange);
            
                    //SurfaceReserveError: 'coil surface is not adequate to the running conditions
                    if (temp.AirOutTempNearTheoMax && temp.NegativeSR && coil.surfaceReserve < 0)
                    {
                        // The checks run in order and the first match returns, so flags near the
                        // theoretical limits take precedence over the size check.
                        coil.SurfaceReserveErrorType = 2; // '2       'when estimated fluid outlet T is outside the design limits (MaxT -> MinPozitiveSR)    //  coil too small
                        return;
                    }
                    if (temp.AirOutTempNearTheoMin && temp.PositiveSR && coil.surfaceReserve > 0)
                    {
                        coil.SurfaceReserveErrorType = 1; // '1          'when estimated fluid outlet T is outside the design limits (MinT -> MaxNegaticeSR)     //  coil too big
                        return;
                    }
                    if (temp.EpsilonNearTheoMax || temp.FldOutletTempOutsideLimits)
                    {
                        coil.SurfaceReserveErrorType = 1; // ' 1       'when estimated fluid outlet T is outside the design limits (MinT -> MaxNegaticeSR)
                        return;
                    }
                    // Compares against the percentage; for example, 7.0 gives type 3. It is never
                    // raised for part-load air or near-maximum effectiveness.
                    if (Math.Abs(coil.surfaceReserve) > 5 && !loadSideAir && !temp.EpsilonNearTheoMax)
                    {
                        coil.SurfaceReserveErrorType = 3; // ' 3          'when surface reserve is to big (> 5%) and size of the coil could be smaller
                        return;
                    }
                    coil.SurfaceReserveErrorType = SurfaceReserveErrorType.Zero; // '0          'when surface reserve is OK and needs no correction
                    return;
                }
                else
                {
                    // The proximity flags are cleared before the estimator runs, so each pass
                    // judges them afresh.
                    temp.AirOutTempNearTheoMax = false;
                    temp.NegativeSR = false;
                    temp.AirOutTempNearTheoMin = false;
                    temp.PositiveSR = false;
                    temp.EpsilonNearTheoMax = false;
                }
                // Passes the pass number, current reserve and the shared estInfo and temp state to
                // the estimator before the next pass.
                StepByStepEstimateAirOutletTemperature(nnm, intervalCount, coil.surfaceReserve, point, air, fluid, coil, total, estInfo, temp);
                if (nnm >= Nm - 1 && fluid.CalculationMode != FluidCalculationMode.MassFlow) throw new Exception("Maximum number of iterations reached");
            }
        }
        #endregion
    }
}
