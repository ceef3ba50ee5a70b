/*
 * Sizes an evaporator coil when the refrigerant mass flow is not given, and picks manifold sizes
 * from material tables. EvapWithoutFlowStepByStep splits the coil into a superheat section and a
 * two-phase section, each cut into equal steps. An outer loop of up to 500 passes guesses the
 * outlet air temperature. Inside each pass, up to 10 inner runs alternate the two sections and
 * re-derive mass flow and pressure-drop temperature loss. Each pass then compares required area
 * with available area, keeps the closest pass as a backup, and writes results through its ref
 * parameters. GetManifoldProperties may call AutomaticManifoldCalculations, which calls
 * GetManifoldSizeMm repeatedly, and then caches the circuit coefficient in ManifoldCache.
 */
using System;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Resources;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.IO.Compression;

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        /// <summary>
        /// Air enters at pointSH[0] and leaves at point2P[n], while the refrigerant runs the other
        /// way, from point2P[n] to pointSH[0]. The outcome is reported in
        /// coil.SurfaceReserveErrorType. The value is 4 when the outlet air is not warmer than the
        /// refrigerant inlet, 2 or 1 when the guess is pinned at a theoretical limit, 3 when the
        /// full-load reserve exceeds ±5 %, and Zero on success.
        /// </summary>
        private void EvapWithoutFlowStepByStep(ref Air air, ref Refrigerant fluid, ref CoilProperties coil)
        {
            // These conductivities feed the series wall resistance computed further down.
            coil.tubeK = Database.Materials[(int)coil.tubeMaterial.Type].ThermalConductivity;
            coil.finK = Database.Materials[(int)coil.finMaterial.Type].ThermalConductivity;


            if (coil.finMaterial.Type == Database.MaterialType.Epoxy_Coated_Al)
            {
                coil.finCoatingThickness = 2e-6;
                coil.finCoatingK = 0.16;
            }
            else if (coil.finMaterial.Type == Database.MaterialType.Hydrophilic_Coated_Al)
            {
                coil.finCoatingThickness = 2e-6;
                coil.finCoatingK = 0.2;
            }
            else
            {
                coil.finCoatingThickness = 0;
                coil.finCoatingK = 0.01;
            }
            // A stepCount of 0 selects 15 segments; n is the index of the last point.
            int step = (coil.stepCount == 0) ? 15 : coil.stepCount;	//default step count = 15
            int n = step;

            // Points are segment boundaries, so 15 steps give 16 points and 15 intervals.
            PointData[] pointSH = new PointData[step + 1];
            PointData[] point2P = new PointData[step + 1];
            IntervalData[] intervalSH = new IntervalData[step];
            IntervalData[] interval2P = new IntervalData[step];
            TotalDataEvaporator info = new TotalDataEvaporator();

            for (int i = 0; i < step + 1; i++)
            {
                pointSH[i] = new PointData();
                point2P[i] = new PointData();
                if (i < step) intervalSH[i] = new IntervalData();
                if (i < step) interval2P[i] = new IntervalData();
            }

            for (int i = 0; i < step; i++)
            {
                // Every interval starts with a kge of 0.26 in superheat and 0.3 in two-phase.
                intervalSH[i].kge = 0.26;
                interval2P[i].kge = 0.3;
            }

            // Refrigerant outlet is evaporation plus superheat, so Tevap 5 and superheat 6 give
            // 11; the inlet sits at the evaporation temperature.
            fluid.o.T = fluid.Tsuperheating + fluid.Tevaporation;
            fluid.i.T = fluid.Tevaporation;

            pointSH[0].fluid.T = fluid.o.T;
            pointSH[n].fluid.T = fluid.Tevaporation;

            double total, ratio;
            // The area ratio scales the wall resistance below and converts between areas when the
            // heat flux is computed.
            GetTotalExternalArea(coil, out total, out ratio);

            coil.externalAreaTotal = total;
            coil.areaRatio = ratio;

            double thickness = coil.tubeThickness + coil.finCoatingThickness;
            // k is the series conductivity, total thickness / Σ(t/k). With 3e-4 m tube at k 390
            // and a 2e-6 m coating at k 0.16, Σ = 7.7e-7 + 1.25e-5 = 1.33e-5, so thickness/k
            // equals that sum.
            double k = thickness / (coil.tubeThickness / coil.tubeK + coil.finCoatingThickness / coil.finCoatingK);

            coil.tubeResistanceZeller = coil.areaRatio * (thickness / k);

            double Tcoil_guess, Tg_guess;
            double dP_guess = -1, mvf_guess = -1;
            // The predicted mass flow seeds fluid.mf. The two temperatures seed the air at the
            // superheat end and at the outlet.
            PredictUnknownConditions(air, fluid, coil, out Tcoil_guess, out Tg_guess, out dP_guess, out mvf_guess);

            fluid.mf = mvf_guess;
            bool partLoadCalculation = (air.ModeLoad == AirLoadType.Partial);
            double requiredUtility, available, utilityRatio;
            // Full load starts from the predicted air temperatures. Part load fixes the outlet air
            // temperature and gives the superheat section a share of the air temperature drop
            // equal to its share of refrigerant enthalpy change.
            if (partLoadCalculation == false)
            {

                pointSH[n].air.T = Tg_guess;
                point2P[n].air.T = Tcoil_guess;
            }
            else if (partLoadCalculation)
            {
                // For example, required 6 and available 150 give a ratio of 6/156 = 0.0385. With
                // air entering at 27 and a part-load outlet of 12, the superheat end is 27 −
                // 15·0.0385 = 26.42.
                requiredUtility = fluid.d.Cp * (pointSH[0].fluid.T - pointSH[n].fluid.T);
                available = fluid.d.H - fluid.i.H;
                total = requiredUtility + available;

                utilityRatio = requiredUtility / total;
                pointSH[n].air.T = air.i.T - (air.i.T - air.partloadOutletTemperature) * utilityRatio;
                point2P[n].air.T = air.partloadOutletTemperature;
            }

            // The outlet-air estimate is bounded by air inlet temperature above and refrigerant
            // inlet temperature below. A reserve of 100 marks "no result yet".
            EstimationInformation estimation = new EstimationInformation();
            estimation.T = point2P[n].air.T;
            estimation.Tmax = air.i.T;
            estimation.Tmin = fluid.i.T;
            estimation.surfaceReserve = 100;

            // These flags record whether the estimator has pushed the outlet air onto a
            // theoretical bound while the surface reserve still points further past it.
            TemperatureControl estLimit = new TemperatureControl();
            estLimit.MaxT_Theoretical = air.i.T;
            estLimit.MinT_Theoretical = fluid.i.T;
            estLimit.AirOutTempNearTheoMax = false;
            estLimit.PositiveSR = false;
            estLimit.AirOutTempNearTheoMin = false;
            estLimit.NegativeSR = false;
            estLimit.CheckForTheoMaxMin = true;

            // Set in an inner run when the outlet air ends up colder than the refrigerant inlet.
            bool oilReturnTemperatureLimit = false;

            // Holds the pass whose |surface reserve| is smallest, and is restored if the loop
            // limit is reached. The start value of 100 means a pass is stored only when its
            // |reserve| is below 100 and below the best so far.
            PreviousDataEvaporator backup = new PreviousDataEvaporator();
            backup.totalInfo = new TotalDataEvaporator();
            backup.pointSH = new PointData[step + 1];
            backup.point2P = new PointData[step + 1];
            backup.intervalSH = new IntervalData[step + 1];
            backup.interval2P = new IntervalData[step + 1];
            backup.minSurfaceReserve = 100.0;

            fluid.d.T = fluid.Tevaporation;
            // dTwall is the dew temperature minus the temperature returned for the same pressure
            // with phase argument 1. It is later scaled by the liquid fraction to lower the
            // refrigerant inlet temperature.
            double dTwall = (fluid.d.T_K - refpropObject.PressurePhase(fluid.ID, fluid.d.P, 1, RefpropInterpolation.Variable.T));

            double TupperLimit = fluid.Tevaporation - dTwall + 273.15;
            double DewT = fluid.d.T_K + 1;
            // PupPerT is the pressure rise for a 1 K rise in dew temperature. Dividing a pressure
            // drop by it gives a temperature shift, for example dP 30 over PupPerT 15 gives 2.
            double PupPerT = refpropObject.TemperaturePhase(fluid.ID, DewT, 2, RefpropInterpolation.Variable.P) - fluid.d.P;
            double La = fluid.d.H - fluid.b.H;
            double Lu = fluid.d.H - fluid.i.H;

            // Inlet quality is (hi − hb)/(hd − hb); with hb 200, hd 400 and hi 250 it is 0.25. It
            // stays fixed through all passes.
            point2P[n].vaporQuality = (fluid.i.H - fluid.b.H) / (fluid.d.H - fluid.b.H);

            int same_limit = 0;
            int LoopLimit = 500;
            double deltaPT = 0.0;
            // Seeding TemperatureLoss gives the first convergence comparison a reference value.
            estimation.TemperatureLoss = 0.1;

            // Each pass converges both sections for the current outlet-air guess, judges the
            // surface reserve, and either finishes or asks the estimator for a new outlet-air
            // temperature.
            for (int lp = 0; lp < LoopLimit; lp++)
            {
                double tempMax = 0;
                //superheat loop:            

                for (int i = 0; i < 10; i++) // 10 iteration
                {
                    // Each inner run recomputes superheat then two-phase. From the second run on,
                    // it stops once deltaPT changes by less than 0.01 and mass flow by less than
                    // 0.001.
                    SuperHeatingIteration(same_limit, estimation, step, coil, pointSH, intervalSH, air, fluid, info, partLoadCalculation);

                    double vaporTemp = fluid.o.H;
                    double totalSurface = 0;
                    // totalSurface is the mean of the interval U values, not an area.
                    for (int j = 0; j < step; j++)
                        totalSurface += intervalSH[j].U / step;

                    // cp is the share of the inlet air-to-evaporation difference removed over the
                    // superheat section, and ratioTemp is the superheat over that same difference.
                    // For air 27→25, Tevap 5 and superheat 6: cp = 2/22 = 0.0909 and ratioTemp =
                    // 0.2727.
                    double cp = (pointSH[0].air.T - pointSH[n].air.T) / (pointSH[0].air.T - fluid.Tevaporation);
                    double ratioTemp = fluid.Tsuperheating / (pointSH[0].air.T - fluid.Tevaporation);
                    double t = 1;
                    if (pointSH[0].air.T != pointSH[n].air.T)
                    {
                        // Continuing the example, t = 1 − 3.0·ln(1.1) = 0.714. The floor of 1e-3
                        // keeps ln(1/t) finite. When inlet and superheat-end air are equal, cp
                        // would be 0, so this branch is skipped and t stays 1.
                        double log = 1 - ratioTemp / cp * Math.Log(1 / (1 - cp));
                        t = Math.Max(log, Math.Pow(10, -3));
                    }

                    double cpRatio = 1;

                    if (pointSH[0].air.T != pointSH[n].air.T) cpRatio = ratioTemp / Math.Log(1 / t);    // Ratio from effective mean air temp to inlet air temp
                    // Continuing the example, cpRatio = 0.2727/ln(1/0.714) = 0.810, so Tavg =
                    // 0.810·22 = 17.8. When the air temperatures are equal, cpRatio stays 1 and
                    // Tavg is the full difference.
                    double Tavg = cpRatio * (pointSH[0].air.T - fluid.Tevaporation);

                    double td1 = pointSH[0].air.T - (fluid.Tevaporation + fluid.Tsuperheating);	//td1=first td
                    double td2 = pointSH[n].air.T - fluid.Tevaporation;                         //td2=last td
                    double lmtd = td1;

                    // If td1 equals td2 the log form would be 0/0, so lmtd keeps td1.
                    if (td1 != td2)
                        lmtd = (td1 - td2) / Math.Log(td1 / td2);                    //logarithmic mean/average temperature

                    info.SH.LMTD = Tavg;                                              //This is average temp difference, not LMTD,not used for area calculation

                    // The required superheat area is duty divided by the product of mean
                    // temperature difference and mean U.
                    info.SH.requiredSurface = info.SH.q / (Tavg * totalSurface);      //Required surface area in SH

                    // The two-phase start takes the air state from the end of the superheat
                    // section, so both sections share that boundary. The refrigerant there takes
                    // dew-point properties.
                    point2P[0].air.T = pointSH[n].air.T;
                    point2P[0].air.rho = pointSH[n].air.rho;
                    point2P[0].air.k = pointSH[n].air.k;
                    point2P[0].air.mu = pointSH[n].air.mu;
                    point2P[0].air.Cp = pointSH[n].air.Cp;
                    point2P[0].air.CpVapor = pointSH[n].air.CpVapor;
                    point2P[0].air.Pr = pointSH[n].air.Pr;
                    point2P[0].air.H = pointSH[n].air.H;
                    point2P[0].air.velocity = pointSH[n].air.velocity;
                    point2P[0].air.vf = pointSH[n].air.vf;
                    point2P[0].air.w = pointSH[n].air.w;

                    point2P[0].fluid.T = pointSH[n].fluid.T;
                    point2P[0].fluid.rho = fluid.d.rho;
                    point2P[0].fluid.Pr = fluid.d.Pr;
                    point2P[0].fluid.mu = fluid.d.mu;
                    point2P[0].fluid.K = fluid.d.k;
                    point2P[0].fluid.Cp = fluid.d.Cp;
                    point2P[0].fluid.H = fluid.d.H;
                    // The two-phase refrigerant inlet is seeded only on the first inner run. Later
                    // runs keep the temperature adjusted for pressure loss below.
                    if (i == 0)
                    {
                        point2P[n].fluid.T = fluid.i.T;
                        point2P[n].fluid.H = fluid.i.H;
                    }

                    TwoPhaseIteration(lp, same_limit, estimation, step, coil, point2P, interval2P, air, fluid, info, partLoadCalculation);

                    info.q = info.SH.q + info.TP.q;
                    double requiredUtility_ = fluid.d.Cp * (pointSH[0].fluid.T - pointSH[n].fluid.T);
                    double available_ = fluid.d.H - fluid.i.H;
                    double total_ = requiredUtility_ + available_;
                    // Mass flow is total duty over total refrigerant enthalpy change, for example
                    // 10/(6 + 150) = 0.0641.
                    fluid.mf = info.q / total_;

                    // Dividing the total external area by areaRatio gives the area used for the
                    // heat flux.
                    double ext_area = coil.externalAreaTotal / coil.areaRatio;
                    coil.Qflux = info.q / ext_area;

                    info.TP.dPFluid = TwoPhaseFluidSidedPTube(step, point2P, interval2P, fluid, coil, info);
                    info.SH.dPFluid = SuperHeatingFluidSidedPTube(fluid, coil, info);

                    info.dPFluid = info.TP.dPFluid + info.SH.dPFluid;
                    // This converts pressure drop to a temperature shift. The inlet temperature is
                    // then Tevap + deltaPT − dTwall·(1 − quality), for example 5 + 2 − 4·0.75 = 4.
                    // A heat-pipe coil uses a fixed factor of 0.5 instead of the liquid fraction.
                    deltaPT = info.dPFluid / PupPerT;
                    double dTHTC = point2P[n].air.T - fluid.Tevaporation;
                    point2P[n].fluid.T = fluid.Tevaporation + deltaPT - dTwall * (1 - point2P[n].vaporQuality);
                    if (coil.CoilHeatPipe == 1)  //approximate temperature
                    {
                        point2P[n].fluid.T = fluid.Tevaporation + deltaPT - dTwall * 0.5;
                    }


                    // When the outlet air would be colder than the refrigerant, the higher
                    // temperature is kept in tempMax. The inlet is reset to Tevap so the inner
                    // runs can continue, and the limit is flagged.
                    if (point2P[n].air.T < point2P[n].fluid.T)
                    {
                        tempMax = point2P[n].fluid.T;

                        point2P[n].fluid.T = fluid.Tevaporation;
                        oilReturnTemperatureLimit = true;
                    }

                    if (i != 0)
                        if ((Math.Abs(estimation.TemperatureLoss - deltaPT) < 0.01) && (Math.Abs(estimation.massFlow - fluid.mf) < (0.001))) break;

                    estimation.TemperatureLoss = deltaPT;
                    estimation.massFlow = fluid.mf;
                }

                // same_limit counts outer passes and is passed into both section iterations.
                same_limit++;

                double requiredSurface = info.SH.requiredSurface + info.TP.requiredSurface;
                bool getresult = false;

                if (oilReturnTemperatureLimit == false)
                {
                    // The reserve is available area over required area minus 1. For example,
                    // 110/100 − 1 = 0.10 means 10 % spare, and a negative value means the coil is
                    // too small.
                    coil.surfaceReserve = coil.externalAreaTotal / requiredSurface - 1;

                    if (Math.Abs(coil.surfaceReserve) < Math.Abs(backup.minSurfaceReserve))	//Store Minimum Gap
                    {
                        backup.air = air.Copy();
                        backup.coil = coil.Copy();
                        backup.fluid = fluid.Copy();
                        backup.totalInfo.SH = info.SH.Copy();
                        backup.totalInfo.TP = info.TP.Copy();
                        for (int i = 0; i <= step; i++)
                        {
                            backup.point2P[i] = point2P[i].Copy();
                            backup.pointSH[i] = pointSH[i].Copy();

                            if (i < step)
                            {
                                backup.intervalSH[i] = intervalSH[i].Copy();
                                backup.interval2P[i] = interval2P[i].Copy();
                            }
                        }
                        backup.minSurfaceReserve = coil.surfaceReserve;
                    }

                    // If the guess is pinned at the maximum with a negative reserve, or at the
                    // minimum with a positive one, it cannot move further, so the pass ends. If
                    // the reserve has changed sign instead, limit checking is turned off for the
                    // rest of the run.
                    if (estLimit.CheckForTheoMaxMin)
                    {
                        if ((estLimit.AirOutTempNearTheoMax && estLimit.NegativeSR && coil.surfaceReserve < 0) ||
                            (estLimit.AirOutTempNearTheoMin && estLimit.PositiveSR && coil.surfaceReserve > 0))
                        {
                            getresult = true;
                        }
                        else if ((estLimit.AirOutTempNearTheoMax && estLimit.NegativeSR && coil.surfaceReserve > 0) ||
                            (estLimit.AirOutTempNearTheoMin && estLimit.PositiveSR && coil.surfaceReserve < 0))
                        {
                            estLimit.CheckForTheoMaxMin = false;
                        }
                    }
                }
                else if (oilReturnTemperatureLimit == true)
                {
                    // The higher refrigerant temperature is restored and the reserve is forced to
                    // −1, which reads as too little area.
                    point2P[n].fluid.T = tempMax;
                    coil.surfaceReserve = -1;
                }

                // Part load has no outlet-air guess to adjust, so hitting the limit ends the run
                // with type 4.
                if (partLoadCalculation == true && oilReturnTemperatureLimit == true)
                {
                    coil.SurfaceReserveErrorType = 4;
                    return;
                }
                // The flag is reset so the next pass judges the limit afresh.
                oilReturnTemperatureLimit = false;

                double dcdpTot = 0;

                // A run finishes on part load (always after one pass), on a reserve within ±0.5 %,
                // on a pinned limit, or on the final pass.
                if (partLoadCalculation || Math.Abs(coil.surfaceReserve) < 0.005 || getresult || lp >= (LoopLimit - 1))
                {
                    // On the final pass, the stored best pass replaces the current state before
                    // results are written.
                    if (lp >= (LoopLimit - 1))
                    {
                        air = backup.air.Copy();
                        coil = backup.coil.Copy();
                        fluid = backup.fluid.Copy();
                        info.SH = backup.totalInfo.SH;
                        info.TP = backup.totalInfo.TP;

                        for (int i = 0; i <= step; i++)
                        {
                            pointSH[i] = backup.pointSH[i].Copy();
                            point2P[i] = backup.point2P[i].Copy();

                            if (i < step)
                            {
                                intervalSH[i] = backup.intervalSH[i].Copy();
                                interval2P[i] = backup.interval2P[i].Copy();
                            }
                        }
                    }

                    // The total fluid pressure drop is stored as an equivalent temperature, and
                    // the inlet temperature is recomputed from the final deltaPT.
                    fluid.dP_K = info.dPFluid / PupPerT;
                    point2P[n].fluid.T = fluid.Tevaporation + deltaPT - dTwall * (1 - point2P[n].vaporQuality);

                    if (point2P[n].air.T <= point2P[n].fluid.T)
                    {
                        coil.SurfaceReserveErrorType = 4;
                        return;
                    }

                    if (estLimit.AirOutTempNearTheoMax && estLimit.NegativeSR && coil.surfaceReserve < 0)
                    {
                        coil.SurfaceReserveErrorType = 2;
                        return;
                    }
                    if (estLimit.AirOutTempNearTheoMin && estLimit.PositiveSR && coil.surfaceReserve > 0)
                    {
                        coil.SurfaceReserveErrorType = 1;
                        return;
                    }

                    // The reserve is converted to percent; a restored backup with 0.08 becomes 8,
                    // which fails full load with type 3.
                    coil.surfaceReserve = coil.surfaceReserve * 100;

                    if (Math.Abs(coil.surfaceReserve) > 5 && partLoadCalculation == false)
                    {
                        coil.SurfaceReserveErrorType = 3;
                        return;
                    }
                    coil.SurfaceReserveErrorType = SurfaceReserveErrorType.Zero;

                    // Every reported load is the sum of the superheat and two-phase parts.
                    coil.Q = info.SH.q + info.TP.q;
                    coil.Qs = info.SH.qsensible + info.TP.qsensible;
                    coil.Ql = info.SH.qlatent + info.TP.qlatent;
                    coil.Qfrost = info.SH.qFrost + info.TP.qFrost;
                    coil.mCondensate = info.SH.condensingFlow + info.TP.condensingFlow;
                    coil.mFrost = info.SH.mFrost + info.TP.mFrost;

                    air.o.T = point2P[n].air.T;
                    air.o.w = point2P[n].air.w;
                    air.o.H = point2P[n].air.H;

                    // mdot is mass flux over the bore area of all circuits. rho_tp is linear in
                    // inlet quality between bubble and dew density; at quality 0.25, it is ρb +
                    // 0.25(ρd − ρb).
                    double mdot = fluid.mf / (coil.circuitCount * pi * Power(coil.tubeDiameterInternal, 2) / 4);
                    double rho_tp = fluid.b.rho + point2P[n].vaporQuality * (fluid.d.rho - fluid.b.rho);
                    coil.tubeFluidVelocityLiquid = mdot / rho_tp;
                    coil.tubeFluidVelocityVapor = mdot / fluid.d.rho;

                    coil.TSurfaceIn = pointSH[0].trx;
                    coil.TSurfaceOut = point2P[n].trx;

                    air.o.phi = AirCalculations.phi1(air.o.T_K, air.o.w, air.Patmosphere);
                    air.o.Twb_K = AirCalculations.Twb(air.o.T_K, air.o.phi, air.Patmosphere);
                    // Air LMTD is each section's mean difference weighted by that section's
                    // refrigerant enthalpy change.
                    air.LMTD = (info.SH.LMTD * (pointSH[0].fluid.H - pointSH[n].fluid.H) + info.TP.LMTD * (point2P[0].fluid.H - point2P[n].fluid.H)) / (pointSH[0].fluid.H - point2P[n].fluid.H);

                    // The global coefficient is Q/(surfaceExchange·LMTD).
                    coil.globalExchangeCoefficient = coil.Q / (coil.surfaceExchange * air.LMTD);
                    //outlet fluid's mass flow rate of unit after recalculation of UA

                    fluid.vf = fluid.mf / pointSH[0].fluid.rho;
                    // Manifold properties must be set before the manifold pressure drop is
                    // computed from them.
                    GetManifoldPropertiesEvaporator(fluid, coil);
                    dcdpTot = EvapdPManifold(step, pointSH, intervalSH, fluid, coil, info.SH);
                    coil.manifoldPressureDrop = dcdpTot;

                    // A failed distributor lookup is recorded on an empty result with the
                    // exception message, so the sizing still returns. The last argument is a fixed
                    // size string.
                    try
                    {
                        if (sporlanObject == null) sporlanObject = new Sporlan();
                        coil.distributor = sporlanObject.GetDistributorProperties(fluid.Name, coil, fluid.Tevaporation_K, fluid.Tcondensation_K - fluid.Tsubcooling, coil.circuitCount, coil.Q, coil.height, "7/8");
                    }
                    catch (Exception e)
                    {
                        coil.distributor = new Sporlan.Result();
                        coil.distributor.ErrorDescription = e.Message;
                        coil.distributor.Error = true;
                    }
                    // The total refrigerant drop adds the tube sections, the manifold and the
                    // distributor.
                    fluid.dP = info.TP.dPFluid + info.SH.dPFluid + dcdpTot + coil.distributor.dP;


                    //Air DP
                    air.dP = EvapAirSidePressureDrop(step, point2P, interval2P, air, coil, info, false);
                    // The same air-side calculation runs twice; the last argument true gives the
                    // dry value.
                    air.dP_Dry = EvapAirSidePressureDrop(step, point2P, interval2P, air, coil, info, true);

                    return;
                }

                // The pinned flags are cleared so the estimator sets them only from this pass.
                estLimit.AirOutTempNearTheoMax = false;
                estLimit.NegativeSR = false;
                estLimit.AirOutTempNearTheoMin = false;
                estLimit.PositiveSR = false;

                // The estimator receives the reserve, pass number and deltaPT to choose the next
                // outlet-air temperature.
                EvapEstimateAirOutletTemperature(lp, step, coil.surfaceReserve, point2P, air, fluid, coil, info, estimation, estLimit, deltaPT);

                double dco = fluid.o.H - fluid.d.H;       //delta heat of vapor at outlet
                double dT = fluid.d.H - fluid.i.H;	        //delta heat of 2 phase

                double requiredUtility__ = fluid.d.Cp * (pointSH[0].fluid.T - pointSH[n].fluid.T);
                double available__ = fluid.d.H - fluid.i.H;
                double total__ = requiredUtility__ + available__;
                double utilityRatio__ = requiredUtility__ / total__;

                // The air drop is re-split by the superheat enthalpy share, so the shared boundary
                // follows the new outlet guess; this is the same split as the part-load setup.
                point2P[0].air.T = air.i.T - (air.i.T - point2P[n].air.T) * utilityRatio__;
                pointSH[n].air.T = point2P[0].air.T;
            }
        }

        /// <summary>
        /// Fills coilOutput with manifold diameters and thicknesses, runs automatic sizing when the
        /// mode asks for it or a diameter is −1, rejects unsupported inner diameters, and then sets
        /// the maximum manifold velocities.
        /// </summary>
        private void GetManifoldProperties(Mixture mixture, Refrigerant refrigerant, CoilProperties coil, CoilProperties coilOutput)
        {
            Database.ManifoldProperty[] manifoldArray = Database.Manifolds[(int)coil.manifoldMaterial.Type].ManifoldArray;

            if (coil.modeManifold == ModeManifold.Automatic || coil.modeManifold == ModeManifold.AutomaticOldBug || coil.manifoldInletDiameter == -1d || coil.manifoldOutletDiameter == -1)
            {
                AutomaticManifoldCalculations(mixture, refrigerant, coil, coilOutput);
            }//end of if (modeManifold==AUTO or SET or manifoldDiameter ~ -1)

            coilOutput.manifoldInletDiameter = coil.inletManifold.OuterDiameter;
            coilOutput.manifoldInletThickness = coil.inletManifold.Thickness;
            coilOutput.manifoldInletInnerDiameter = coil.inletManifold.InnerDiameter;
            coilOutput.manifoldOutletDiameter = coil.outletManifold.OuterDiameter;
            coilOutput.manifoldOutletThickness = coil.outletManifold.Thickness;
            coilOutput.manifoldOutletInnerDiameter = coil.outletManifold.InnerDiameter;

            // For liquid-side coils, a 92 mm inlet is marked unsupported by zeroing its inner
            // diameter, which triggers the exception with code 9 below.
            if ((coil.type == CoilType.Heater || coil.type == CoilType.OilCooler || coil.type == CoilType.Cooler) && Math.Abs(coil.inletManifold.OuterDiameter - 92) < (1e-6))
                coilOutput.manifoldInletInnerDiameter = 0d;

            if (coilOutput.manifoldInletInnerDiameter == 0)
                throw new CalterexException(Language.Message.ManiFoldInDiameterNotSupported, 9);
            if (coilOutput.manifoldOutletInnerDiameter == 0)
                throw new CalterexException(Language.Message.ManifoldOutDiameterNotSupported, 10);

            //Velocity check
            if (ManifoldCache.manifoldMaterialID != coil.manifoldMaterialID || ManifoldCache.manifoldInletDiameter != coil.manifoldInletDiameter || ManifoldCache.geometryDiameter != coil.geometryDiameter)
            {
                ManifoldCache.manifoldMaterialID = coil.manifoldMaterialID;
                ManifoldCache.manifoldInletDiameter = coil.manifoldInletDiameter;
                ManifoldCache.geometryDiameter = coil.geometryDiameter;
                ManifoldCache.circuitCoefficient = coil.circuitCoefficient;
            }
            else coil.circuitCoefficient = ManifoldCache.circuitCoefficient;

            coil.manifoldInletMaxVelocity = this.GetMaxManifoldVelocity(mixture, refrigerant, coil, false);
            coil.manifoldOutletMaxVelocity = this.GetMaxManifoldVelocity(mixture, refrigerant, coil, true);
        }

        /// <summary>
        /// Only the MakeProgramSelectManifold and MultipleSetManifold modes change the manifolds
        /// here. For any other mode, both branches are skipped and the coil's existing inlet and
        /// outlet manifolds are copied out.
        /// </summary>
        private void AutomaticManifoldCalculations(Mixture fluid, Refrigerant refrigerant, CoilProperties coil, CoilProperties coilOutput)
        {
            bool OutletManifold = false;
            Database.ManifoldProperty[] database;

            // A null size means no table entry met the limits, so the last table entry is used.
            // Condensers and pumped evaporators size the outlet separately; other types reuse the
            // inlet.
            if (coil.modeManifold == ModeManifold.MakeProgramSelectManifold)
            {
                //if the user selects when designing coils, then manifold size will be determined by internal program.
                coil.inletManifold = this.GetManifoldSizeMm(fluid, refrigerant, coil, OutletManifold);

                if (coil.inletManifold == null)
                {
                    database = Database.Manifolds[(int)coil.manifoldMaterial.Type].ManifoldArray;
                    coil.inletManifold = database[database.Length - 1];
                }

                if (coil.type == CoilType.Condenser || coil.type == CoilType.PumpedEvaporator)
                {
                    OutletManifold = true;
                    coil.outletManifold = this.GetManifoldSizeMm(fluid, refrigerant, coil, OutletManifold);

                    if (coil.outletManifold == null)
                    {
                        database = Database.Manifolds[(int)coil.manifoldMaterial.Type].ManifoldArray;
                        coil.outletManifold = database[database.Length - 1];
                    }
                }
                else
                    coil.outletManifold = coil.inletManifold;

            }// end ofif (modeManifold==AUTO)
            else if (coil.modeManifold == ModeManifold.MultipleSetManifold)
            {
                // Set counts 1 to 4 are tried and the first that yields an inlet size is kept; for
                // example, if one set fails and two fit, manifoldSetCount becomes 2. Reaching 4
                // with no fit takes the last entry.
                for (int i = 0; i <= 3; i++)
                {
                    coil.manifoldSetCount = i + 1;
                    coil.inletManifold = this.GetManifoldSizeMm(fluid, refrigerant, coil, OutletManifold);

                    if (coil.inletManifold != null)
                    {
                        coil.outletManifold = coil.inletManifold;
                        break;
                    }
                    else if (coil.manifoldSetCount == 4 && coil.inletManifold == null)
                    {
                        database = Database.Manifolds[(int)coil.manifoldMaterial.Type].ManifoldArray;
                        coil.inletManifold = database[database.Length - 1];
                    }
                }

                if (coil.type == CoilType.Heater || coil.type == CoilType.OilCooler || coil.type == CoilType.Cooler)
                    coil.outletManifold = coil.inletManifold;
                else if (coil.type == CoilType.Condenser || coil.type == CoilType.PumpedEvaporator)
                {
                    // The set count is saved before outlet sizing. The outlet may raise it up to
                    // 4, and if it changes the inlet is sized again below.
                    int copyRowCount = coil.manifoldSetCount;
                    coil.manifoldOutletDiameter = -1;
                    OutletManifold = true;

                    coil.outletManifold = this.GetManifoldSizeMm(fluid, refrigerant, coil, OutletManifold);

                    if (coil.outletManifold == null)
                    {
                        if (coil.manifoldSetCount == 4)
                        {
                            database = Database.Manifolds[(int)coil.manifoldMaterial.Type].ManifoldArray;
                            coil.outletManifold = database[database.Length - 1];
                        }
                        else
                        {
                            // This continues from the current count; if 4 is reached with no fit,
                            // the last entry is used and the count is forced to 4.
                            for (int i = coil.manifoldSetCount; i <= 3; i++)
                            {
                                coil.manifoldSetCount = i + 1;
                                coil.outletManifold = this.GetManifoldSizeMm(fluid, refrigerant, coil, OutletManifold);

                                if (coil.outletManifold != null)
                                {
                                    break;
                                }
                            }
                            if (coil.outletManifold == null)
                            {
                                database = Database.Manifolds[(int)coil.manifoldMaterial.Type].ManifoldArray;
                                coil.outletManifold = database[database.Length - 1];
                                coil.manifoldSetCount = 4;
                            }
                        }
                    }
                    //If set count is changed, again inlet manifold diameter will be selected
                    if (copyRowCount != coil.manifoldSetCount)
                    {
                        OutletManifold = false;
                        coil.inletManifold = this.GetManifoldSizeMm(fluid, refrigerant, coil, OutletManifold);

                        if (coil.inletManifold == null)
                        {
                            database = Database.Manifolds[(int)coil.manifoldMaterial.Type].ManifoldArray;
                            coil.outletManifold = database[database.Length - 1];
                        }
                    }
                }

            }// end ofif (modeManifold==USING_SET_COUNT)

            // The selected outer diameters and set count are reported through coilOutput.
            coilOutput.manifoldInletDiameter = coil.inletManifold.OuterDiameter;
            coilOutput.manifoldOutletDiameter = coil.outletManifold.OuterDiameter;
            coilOutput.manifoldSetCount = coil.manifoldSetCount;


        }
        /// <summary>
        /// Returns the first table entry, in table order, whose bore velocity is within the limit
        /// and, for pumped evaporators, whose outer diameter is at least the minimum; otherwise it
        /// returns null. It also writes maximum velocities into coil on some paths.
        /// </summary>
        Database.ManifoldProperty GetManifoldSizeMm(Mixture mixture, Refrigerant refrigerant, CoilProperties coil, bool OutletManifold)
        {
            // For a stainless pumped evaporator with circuitCount/manifoldSetCount equal to 1, the
            // first table entry is returned without any velocity check.
            if (coil.type == CoilType.PumpedEvaporator && coil.circuitCount / coil.manifoldSetCount == 1 && coil.manifoldMaterial.Type == Database.MaterialType.Stainless_Steel_304)
                return Database.Manifolds[(int)Database.MaterialType.Stainless_Steel_304].ManifoldArray[0];
            else
            {
                // As a side effect, this writes a connection-pipe count of 1 onto a condenser
                // coil.
                if (coil.type == CoilType.Condenser) coil.ManifoldConnectionPipeCount = 1;

                double mdot = 0.0;
                // Mass flow per manifold divides by pipes and sets; for example, 2 over 2 pipes
                // and 2 sets gives 0.5.
                if (coil.type == CoilType.Cooler || coil.type == CoilType.Heater || coil.type == CoilType.OilCooler)
                    mdot = mixture.mf / coil.ManifoldConnectionPipeCount / coil.manifoldSetCount;
                else if (coil.type == CoilType.Condenser)
                    mdot = refrigerant.mf / coil.manifoldSetCount;
                else if (coil.type == CoilType.PumpedEvaporator)
                    mdot = refrigerant.mf / coil.ManifoldConnectionPipeCount / coil.manifoldSetCount;

                double vol = 0.0;
                double velocity = 0.0;
                double rho;
                if (coil.type == CoilType.Heater || coil.type == CoilType.OilCooler || coil.type == CoilType.Cooler)
                {
                    // Liquid mixtures take density at the mean of inlet and outlet temperature in
                    // kelvin; refrigerants use inlet density.
                    rho = FluidMixtures.GetMixtureDataSingleVariable(mixture.ID, mixture.mixtureRatio, ((mixture.i.T + mixture.o.T) / 2) + 273.15, FluidMixtures.Variable.rho); //Eg=EG-55(55% Mono Ethylene Glycol 45% water)
                    vol = mdot / rho;
                }
                else
                    vol = mdot / refrigerant.i.rho;

                // Outlets use outlet density. For a pumped evaporator, the flow divided by
                // CirculationRate is taken at dew density.
                if (OutletManifold)
                {
                    if (coil.type == CoilType.PumpedEvaporator)
                    {
                        double mdot_apvr = mdot / refrigerant.CirculationRate;
                        vol = mdot_apvr / refrigerant.d.rho;
                    }
                    else
                        vol = mdot / refrigerant.o.rho;
                }
                double maxVelocity;

                Database.ManifoldProperty[] manifold = Database.Manifolds[(int)coil.manifoldMaterial.Type].ManifoldArray;
                int length = manifold.Length;
                int i;

                /*Condenser*/
                if (coil.type == CoilType.Condenser)
                {
                    for (i = 0; i < length; i++)
                    {
                        // The bore is OD/1000 − 2·t/1000 in metres. For OD 42 and t 1.5, the bore
                        // is 0.039 m and the area 0.001195 m², so a flow of 0.002 gives 1.67 m/s.
                        velocity = vol / (pi * (Power(manifold[i].OuterDiameter / 1000 - 2 * manifold[i].Thickness / 1000, 2) / 4));

                        // Condenser limits are 0.76 at the outlet and 5 at the inlet, or 0.5 and 8
                        // for transcritical CO2.
                        if (OutletManifold)
                        {
                            maxVelocity = 0.76;
                            if (refrigerant.ID == (int)Database.RefrigerantName.CO2_Trans_Critical) maxVelocity = 0.5;
                            coil.manifoldOutletMaxVelocity = maxVelocity;
                        }
                        else
                        {
                            maxVelocity = 5;
                            if (refrigerant.ID == (int)Database.RefrigerantName.CO2_Trans_Critical) maxVelocity = 8;
                            coil.manifoldInletMaxVelocity = maxVelocity;
                        }

                        if (velocity <= maxVelocity)
                        {
                            return manifold[i];
                        }
                    }

                    return null;
                }
                else
                {
                    double factor;
                    double innerVolume, capacity;
                    double volume, tubeVelocity;

                    /*Copper*/
                    if (coil.manifoldMaterial.Type == Database.MaterialType.Copper)
                    {
                        i = 0;
                        while (i < length)
                        {
                            velocity = vol / (pi * (Power(manifold[i].OuterDiameter / 1000 - 2 * manifold[i].Thickness / 1000, 2) / 4));

                            // Pumped evaporators allow 1 at the inlet. At the outlet, the limit is
                            // the velocity of one circuit's share of the flow divided by
                            // CirculationRate at dew density in one tube bore.
                            if (coil.type == CoilType.PumpedEvaporator)
                            {
                                factor = 0.0;
                                if (OutletManifold == false)
                                {
                                    maxVelocity = 1;
                                    coil.manifoldInletMaxVelocity = maxVelocity;
                                }
                                else
                                {
                                    innerVolume = (refrigerant.mf / coil.circuitCount) / refrigerant.CirculationRate;
                                    capacity = innerVolume / refrigerant.d.rho;
                                    tubeVelocity = capacity / (pi * Math.Pow((coil.tubeDiameterInternal) / 2, 2));

                                    maxVelocity = tubeVelocity;
                                    coil.manifoldOutletMaxVelocity = maxVelocity;
                                }

                                // volume is circuits per set per row. Above 1, the minimum outer
                                // diameter depends on tube size; for example, a "3/8" tube needs
                                // 28 mm inlet and 35 mm outlet. An unlisted tube name leaves
                                // factor 0, so there is no floor.
                                volume = coil.circuitCount / coil.manifoldSetCount / coil.rowCount;
                                if (volume > 1)
                                {
                                    if (coil.tubeDiameter.name == "5/16") factor = 22; //5/16 is 9.525mm
                                    else if (coil.tubeDiameter.name == "3/8" || coil.tubeDiameter.name == "12" || coil.tubeDiameter.name == "1/2") factor = 28; //3/8 is 9.525mm, 1/2 is 12.7mm
                                    else if (coil.tubeDiameter.name == "5/8" || coil.tubeDiameter.name == "15") factor = 35; //5/8 is 15.875 mm

                                    if (OutletManifold)
                                    {
                                        if (coil.tubeDiameter.name == "5/16") factor = 28; //5/16 is 9.525mm
                                        else if (coil.tubeDiameter.name == "3/8" || coil.tubeDiameter.name == "12" || coil.tubeDiameter.name == "1/2") factor = 35; //3/8 is 9.525mm, 1/2 is 12.7mm
                                        else if (coil.tubeDiameter.name == "5/8" || coil.tubeDiameter.name == "15") factor = 42; //5/8 is 15.875 mm
                                    }
                                }
                                else
                                {
                                    factor = 12.7; //0.5inch
                                    if (coil.tubeDiameter.name == "5/8" || coil.tubeDiameter.name == "15") factor = 19;

                                    if (OutletManifold)
                                    {
                                        factor = 15.88;
                                        if (coil.tubeDiameter.name == "5/8" || coil.tubeDiameter.name == "15") factor = 22;
                                    }
                                }

                                // An entry must meet both the velocity limit and the minimum outer
                                // diameter.
                                if (velocity <= maxVelocity && manifold[i].OuterDiameter - factor >= 0)
                                    return manifold[i];
                            }
                            else
                            {
                                // 92 mm entries are skipped for copper non-pumped coils.
                                if (manifold[i].OuterDiameter == 92) { i++; continue; }  /* 3.5inch */

                                // Limits rise with diameter: 1.5 up to 54 mm, 2 or 1.8 up to 80
                                // mm, and 2.4 or 1.8 above. Inlet and outlet share the limit.
                                if (manifold[i].OuterDiameter <= 54) maxVelocity = 1.5; //2.1inch
                                else if (manifold[i].OuterDiameter <= 80)
                                {
                                    if (mixture.ID == 0 && refrigerant == null) maxVelocity = 2;
                                    else maxVelocity = 1.8;
                                } //3.1inch
                                else
                                {
                                    if (mixture.ID == 0) maxVelocity = 2.4; else maxVelocity = 1.8;
                                } //3.5inch

                                coil.manifoldInletMaxVelocity = maxVelocity;
                                coil.manifoldOutletMaxVelocity = coil.manifoldInletMaxVelocity;

                                if (velocity <= maxVelocity)
                                {
                                    return manifold[i];
                                }
                            }
                            i++;
                        }
                        return null;
                    }//end of Copper

                    /*Stainless Steel*/
                    else
                    {
                        for (i = 0; i < length; i++)
                        {
                            velocity = vol / (pi * (Power(manifold[i].OuterDiameter / 1000 - 2 * manifold[i].Thickness / 1000, 2) / 4));

                            if (!(coil.type == CoilType.PumpedEvaporator))
                            {
                                // Stainless uses the same velocity steps as copper, but with 60.3
                                // mm and 89.9 mm thresholds, and no entries are skipped.
                                if (manifold[i].OuterDiameter <= 60.3) maxVelocity = 1.5; //2.1inch
                                else if (manifold[i].OuterDiameter <= 89.9)
                                {
                                    if (mixture.ID == 0) maxVelocity = 2; else maxVelocity = 1.8;
                                } //3.1inch
                                else
                                {
                                    if (mixture.ID == 0) maxVelocity = 2.4; else maxVelocity = 1.8;
                                } //3.5inch

                                if (velocity <= maxVelocity) return manifold[i];
                            }
                            else  //Pumped Evaporator Stainless
                            {
                                // Stainless pumped evaporators use fixed minimum diameters: 26.9
                                // or 48.3 mm when there is more than one circuit per set per row,
                                // otherwise 21.3 or 33.7 mm.
                                factor = 0.0;
                                if (!OutletManifold) maxVelocity = 1;
                                else
                                {
                                    innerVolume = (refrigerant.mf / coil.circuitCount) / refrigerant.CirculationRate;
                                    capacity = innerVolume / refrigerant.d.rho;
                                    tubeVelocity = capacity / (pi * Math.Pow((coil.tubeDiameterInternal) / 2, 2));

                                    maxVelocity = tubeVelocity;
                                }

                                volume = coil.circuitCount / coil.manifoldSetCount / coil.rowCount;
                                if (volume > 1)
                                {
                                    factor = 26.9;
                                    if (OutletManifold) factor = 48.3;
                                }
                                else
                                {
                                    factor = 21.3;
                                    if (OutletManifold) factor = 33.7;
                                }

                                if (velocity <= maxVelocity && manifold[i].OuterDiameter - factor >= 0) return manifold[i];
                            }
                        }
                        return null;
                    }
                }//End of Else
            }
        }//End of GetManifoldSizeMm()
    }
}
