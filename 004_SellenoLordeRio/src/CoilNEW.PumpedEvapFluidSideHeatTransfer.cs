/*
 * Computes a refrigerant-side heat transfer coefficient for each interval of a pumped two-phase
 * evaporator coil and stores it in interval[].hFluid. Each pass reads fluid properties through
 * refpropObject.PressurePhase and derives groove geometry and mass flux from coil. It then sorts
 * the flow into a regime using transition mass fluxes computed in the block marked Wojtan. For
 * regimes that set interrupted4, a second block recomputes the transitions with iterative solvers,
 * and its coefficient replaces or caps the first one. Regime names, IDs and transition values go
 * into totals, and coil.tubeDiameterInternal is rewritten. Grooved tubes get a fin-efficiency
 * correction at the end.
 */
using System;
using System.Linq;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Timers;
using System.Runtime.CompilerServices;

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        /// <summary>
        /// The method fills interval[0] to interval[NrOfIntervals - 1].hFluid, one loop pass per
        /// interval, so interval needs at least NrOfIntervals entries. It also writes regime labels
        /// and transition values into totals; within a pass the last assignment wins. Each
        /// iterative solver below throws a plain Exception after 101 passes that miss its
        /// tolerance. That ends the method, leaving the intervals of earlier passes already
        /// written.
        /// </summary>
        private void PumpedEvapTwoPhaseFluidSideHeatTransfer(int NrOfIntervals, PointData[] point, IntervalData[] interval, Air air, Refrigerant fluid, CoilProperties coil, TotalDataEvaporator totals)
        {
            RefpropInterpolation.RefrigerantData Refdata = new RefpropInterpolation.RefrigerantData();
            // XhsatL and XhsatV live outside the loop so that the XhsatAvg block can carry an
            // enthalpy and a quality from one interval into the next.
            double XhsatL = 0, XhsatV = 0;
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                // Refdata is rebuilt from fluid.d.Copy() on every pass and passed to
                // refpropObject.PressurePhase with phase argument 1. The six property values read
                // next come from it, while the formulas below keep reading fluid.d, fluid.b and
                // fluid.i directly.
                Refdata = fluid.d.Copy();
                refpropObject.PressurePhase(fluid.ID, Refdata, 1);
                // rofluid - fluid.d.rho appears under fractional powers and as a divisor in many
                // formulas below, so the code relies on rofluid being larger than fluid.d.rho.
                double mifluid = Refdata.mu;
                double rofluid = Refdata.rho;
                double kfluid = Refdata.k;
                double stfluid = Refdata.ST;
                double cpfluid = Refdata.Cp;
                double hfluid = Refdata.H;

                double n = coil.tubeGrooved.Helix;
                // dt is used in degrees: every Tan and Cos of it below converts with pi / 180.
                double dt = coil.tubeGrooved.Apex;
                double Dif = coil.tubeDiameterInternal - 2 * coil.tubeGrooved.GrooveHeight / 1000;
                // The shared coil object is changed here: tubeDiameterInternal becomes the outer
                // diameter minus two wall thicknesses, and the caller sees that change. Every
                // later use in this method, Di included, reads the new value, while Dif on the
                // line above used the value from before.
                coil.tubeDiameterInternal = coil.tubeDiameter.OuterDiameter - 2*coil.tubeThickness;
                // GrooveHeight is taken in millimetres (divided by 1000) while diameters are in
                // metres. Example: D = 0.008 m and a groove height of 0.2 mm give Di = 0.0076 m.
                double Di = coil.tubeDiameterInternal - 2 * coil.tubeGrooved.GrooveHeight / 1000;

                double AF = 0;
                // Di equals the internal diameter exactly when GrooveHeight is zero, so a smooth
                // tube keeps AF at 0.
                if (Di == coil.tubeDiameterInternal)
                {
                    AF = 0;
                }
                else
                {
                    // AF is in millimetres and equals half of the mean-diameter circumference
                    // divided by GrooveCount. Example: D = 0.008 and Di = 0.0076 give 15.6 mm,
                    // times pi / 60 grooves = 0.8168, divided by 4 = 0.2042 mm.
                    AF = ((coil.tubeDiameterInternal + Di) * 1000) * (pi/ coil.tubeGrooved.GrooveCount)/ 4;
                }
                double bs = AF - coil.tubeGrooved.GrooveHeight * Math.Tan(dt * pi / 180);
                double bf = AF + coil.tubeGrooved.GrooveHeight * Math.Tan(dt * pi / 180);
                double Sp = (Math.Pow(1000, 2) * Math.Pow(coil.tubeDiameterInternal + Di, 2) * pi) / 16;
                double LtCs = (2 * coil.tubeGrooved.GrooveHeight / (Math.Cos(dt * pi / 180)) + AF- coil.tubeGrooved.GrooveHeight * Math.Tan(dt * pi / 180))*coil.tubeGrooved.GrooveCount;
                double C = 0;
                if (coil.tubeDiameterInternal == Di)
                {
                    C = pi * coil.tubeDiameterInternal;
                }
                else
                {
                    C = LtCs + coil.tubeGrooved.GrooveCount * (AF - coil.tubeGrooved.GrooveHeight * Math.Tan(dt * pi / 180));
                }
                // dg is four times area over wetted length, converted from mm to metres. It is
                // read only by the smoothTubeCorrelation and tubeCorrelation blocks.
                double dg = 4 * Sp / C / 1000;  // Эквивалентный диаметр
                if (coil.tubeGrooved.GrooveHeight == 0)
                {
                    dg = coil.tubeDiameterInternal;
                }


                //Determine flow regime
                bool intermittent = false;
                bool annular = false;
                bool stratWavy = false;
                bool Xhsat = false;
                // Gstrat is compared with Wv only on the paths guarded by Xhsat.
                double Gstrat = 40;
                bool qflux = false;
                bool tubeCorrelation = false;
                bool stratified = false;
                bool smoothTubeCorrelation = false;
                bool interrupted4 = false;
                bool XhsatAvg = false;
                bool heatTransfer = false;
                bool stratWavyInterval = false;
                // With heatTransfer and qflux set true here, stratified becomes true. Xhsat,
                // XhsatAvg, stratWavyInterval, smoothTubeCorrelation and tubeCorrelation stay
                // false. So each pass runs the Wojtan block, then the interrupted4 block whenever
                // a regime branch sets it, then the fin correction. qflux can still be cleared by
                // the regime branches.
                heatTransfer = true;
                qflux = true;
                if (heatTransfer) stratified = true;
                // sigmaTetaL is declared anew on every pass, so the += in the two correlation
                // blocks does not pile up across intervals.
                double sigmaTetaL = coil.tubeFactors.k;
                double h_wet = 0;
                // Ai converts Sp from mm² to m² and multiplies by circuitCount, giving the flow
                // area of all circuits together. Wv is then the mass flux compared with every
                // transition value below. Example: 47.78 mm² and 10 circuits give 4.778e-4 m², so
                // fluid.mf = 0.1 gives Wv ≈ 209.3.
                double Ai = Sp * coil.circuitCount / Power(10, 6);
                double Wv = fluid.mf / Ai;
                // Latent heat (as in Kutl below); o.H - i.H is only the share that one pass evaporates.
                double lwat = fluid.d.H - fluid.i.H; // Изменение энтальпии жидкости
                // nustar becomes the square root of 2·stfluid / (g·(rofluid - fluid.d.rho)), a
                // length. netaL and UND are derived from it and feed only hL1 in the two
                // correlation blocks.
                double nustar = 2 * stfluid / (GravityConstant * (rofluid - fluid.d.rho));
                nustar = Power(nustar, 0.5);
                double netaL = 0.511 * nustar;
                double UND = 0.56 * Power(9.81 / netaL, 0.5);
                double h_w = coil.externalAreaTotal / coil.areaRatio;
                double q_flux = coil.Qflux;

                // x - безразмерная характеристика процесса
                double x = point[0].vaporQuality / 2;
                // The XhsatAvg block starts from point[15].fluid.H on the first pass, so point
                // then needs at least 16 entries. It adds interval qtotal / fluid.mf while walking
                // intervals from the last index down, turns that enthalpy into a quality between
                // fluid.b.H and fluid.d.H, and averages it with the previous pass's quality (0 on
                // the first pass). Example: b.H 200, d.H 400 and XhsatL 300 give XhsatV = 1 -
                // 100/200 = 0.5.
                if (XhsatAvg)
                {
                    double qL = 0;
                    if (i == 1) qL = point[15].fluid.H;
                    else qL = XhsatL;
                    XhsatL = qL + interval[NrOfIntervals - i].qtotal / fluid.mf;
                    double xL = 0;
                    if (!(i == 1)) xL = XhsatV;
                    XhsatV = 1 - (fluid.d.H - XhsatL) / (fluid.d.H - fluid.b.H);
                    x = (xL + XhsatV) / 2;
                }
                // Gtr carries the same quality as x and is the name used by most map formulas
                // below.
                double Gtr = x;

                //Wojtan
                double aplhaWJT, XtrWJT, UdWJT, UdsWJT, ReLOWJT, spVj4WJT, UtrWJT, GZrWJT, AtutaDryVJ4WJT, CWJTdash;
                bool slug4, strat4, stratWavy4, slugStratWavy4, intermittent4, annular4, mist4;
                double Gdeta, Gstr, tetaDry;
                if (stratified)
                {
                    aplhaWJT = (1 + 0.12 * (1 - Gtr)) * (Gtr / fluid.d.rho + (1 - Gtr) / rofluid);
                    spVj4WJT = 1.18 * (1 - Gtr) / Wv * Power(GravityConstant * stfluid * (rofluid - fluid.d.rho), 0.25) / Power(rofluid, 0.5);
                    // XtrWJT is a drift-flux void fraction: (x / fluid.d.rho) divided by the sum
                    // of aplhaWJT and the drift term spVj4WJT. Because Wv divides spVj4WJT, a zero
                    // mass flux cannot pass through here.
                    XtrWJT = x / fluid.d.rho * Power(aplhaWJT + spVj4WJT, -1);
                    AtutaDryVJ4WJT = pi * Power(coil.tubeDiameterInternal, 2) / 4;
                    // UdWJT and UdsWJT are the liquid and vapour shares of the tube area divided
                    // by D², so together they add up to pi/4.
                    UdWJT = AtutaDryVJ4WJT * (1 - XtrWJT) / Power(coil.tubeDiameterInternal, 2);
                    UdsWJT = AtutaDryVJ4WJT * XtrWJT / Power(coil.tubeDiameterInternal, 2);
                    // UtrWJT is a closed-form stratified angle in radians between 0 and 2·pi.
                    // Example: XtrWJT = 0.5 makes the cube-root bracket and the 0.005 term vanish,
                    // so the inner sum is pi/2 and UtrWJT = pi.
                    UtrWJT = 2 * pi - 2 * (pi * (1 - XtrWJT) + Power(3 * pi / 2, 1.0 / 3) * (1 - 2 * (1 - XtrWJT) + Power(1 - XtrWJT, 1.0 / 3) - Power(XtrWJT, 1.0 / 3)) - 0.005 * (1 - XtrWJT) * XtrWJT * (1 - 2 * (1 - XtrWJT)) * (1 + 4 * (Power(1 - XtrWJT, 2) + XtrWJT * XtrWJT)));
                    // GZrWJT = (1 - cos((2pi - θ)/2)) / 2 and ReLOWJT = sin of the same angle; at
                    // θ = pi they are 0.5 and 1.
                    GZrWJT = 0.5 * (1 - Math.Cos((2 * pi - UtrWJT) / 2));
                    ReLOWJT = Math.Sin((2 * pi - UtrWJT) / 2);
                    double q1 = 16 * Power(UdsWJT, 3) * GravityConstant * coil.tubeDiameterInternal * rofluid * fluid.d.rho;
                    double q2 = Gtr * Gtr * pi * pi * Power(1 - Power(2 * GZrWJT - 1, 2), 0.5);
                    double BondWJT = GravityConstant * Power(coil.tubeDiameterInternal, 2) * rofluid / stfluid;
                    double q3 = pi * pi / (25 * Power(GZrWJT, 2)) * Power(BondWJT, -1) + 1;
                    // CWJTdash is the square root of q1 / q2 · q3 plus a fixed 50. Here q3 uses
                    // the inverse of BondWJT, that is stfluid / (g·D²·rofluid). It is the upper
                    // limit of the stratified-wavy tier above spFforQfS and of the slug tier below
                    // it.
                    CWJTdash = Power(q1 / q2 * q3, 0.5) + 50;
                    double HST = 51211.69 * UdWJT * UdsWJT * UdsWJT * fluid.d.rho * (rofluid - fluid.d.rho) * mifluid * GravityConstant;
                    // WeIStrat is the cube-root stratified boundary at quality Gtr. Wv at or below
                    // it means stratified flow when Gtr is above spFforQfS.
                    double WeIStrat = Power(HST / (Gtr * Gtr * (1 - Gtr) * Power(pi, 3)), 1.0 / 3);
                    double Wolf = Power(0.34, 8.0 / 7) * Power(fluid.d.rho / rofluid, -4.0 / 7) * Power(mifluid / fluid.d.mu, -1.0 / 7);
                    double spFforQfS = Power(Wolf + 1, -1);
                    // Kutl is a limiting heat flux built from the same latent heat as lwat. q_flux
                    // / Kutl enters Bo_Y and Bombage with negative exponents, so a higher flux
                    // lowers those terms.
                    double Kutl = 0.131 * Power(fluid.d.rho, 0.5) * (fluid.d.H - fluid.i.H) * Power(GravityConstant * (rofluid - fluid.d.rho) * stfluid, 0.25);
                    double Bo_X = 4.25531914893617 * (Math.Log(0.58 / Gtr) + 0.52) * Power(coil.tubeDiameterInternal / (fluid.d.rho * stfluid), -0.17);
                    double Bo_Y = Power(1 / (GravityConstant * coil.tubeDiameterInternal * fluid.d.rho * (rofluid - fluid.d.rho)), -37.0 / 100) * Power(fluid.d.rho / rofluid, -1.0 / 4) * Power(q_flux / Kutl, -7.0 / 10);
                    double spD_BoStr = Power(Bo_X * Bo_Y, 0.926);
                    double HBombageMist = 172.41379310344828 * (Math.Log(0.61 / Gtr) + 0.57) * Power(coil.tubeDiameterInternal / (fluid.d.rho * stfluid), -38.0 / 100);
                    double Bombage = Power(1 / (GravityConstant * coil.tubeDiameterInternal * fluid.d.rho * (rofluid - fluid.d.rho)), -15.0 / 100) * Power(fluid.d.rho / rofluid, 0.09) * Power(q_flux / Kutl, -0.27);
                    double UTRZ = Power(HBombageMist * Bombage, 0.943);
                    double alphaStWavy = (1 + 0.12 * (1 - spFforQfS)) * (spFforQfS / fluid.d.rho + (1 - spFforQfS) / rofluid);
                    double spVjg = 1.18 * (1 - spFforQfS) / Wv * Power(GravityConstant * stfluid * (rofluid - fluid.d.rho), 0.25) / Power(rofluid, 0.5);
                    double Xst_wavy = spFforQfS / fluid.d.rho * Power(alphaStWavy + spVjg, -1);
                    double spUdilg = AtutaDryVJ4WJT * (1 - Xst_wavy) / Power(coil.tubeDiameterInternal, 2);
                    double spUdstwavy = AtutaDryVJ4WJT * Xst_wavy / Power(coil.tubeDiameterInternal, 2);
                    double spUtrast = 2 * pi - 2 * (pi * (1 - Xst_wavy) + Power(3 * pi / 2, 1.0 / 3) * (1 - 2 * (1 - Xst_wavy) + Power(1 - Xst_wavy, 1.0 / 3) - Power(Xst_wavy, 1.0 / 3)) - 0.005 * (1 - Xst_wavy) * Xst_wavy * (1 - 2 * (1 - Xst_wavy)) * (1 + 4 * (Power(1 - Xst_wavy, 2) + Xst_wavy * Xst_wavy)));
                    double spUzast = 0.5 * (1 - Math.Cos((2 * pi - spUtrast) / 2));
                    double Wbeken = Math.Sin((2 * pi - spUtrast) / 2);
                    double sHST = 16 * Power(spUdstwavy, 3) * GravityConstant * coil.tubeDiameterInternal * rofluid * fluid.d.rho;
                    double sNtrT = spFforQfS * spFforQfS * pi * pi * Power(1 - Power(2 * spUzast - 1, 2), 0.5);
                    double sCdash = Power(sHST / sNtrT * (pi * pi / (25 * Power(spUzast, 2)) * Power(BondWJT, -1) + 1), 0.5) + 50;
                    double WeIStratCIAter = 51211.69 * spUdilg * spUdstwavy * spUdstwavy * fluid.d.rho * (rofluid - fluid.d.rho) * mifluid * GravityConstant;
                    double WeIStratCIAt = Power(WeIStratCIAter / (spFforQfS * spFforQfS * (1 - spFforQfS) * Power(pi, 3)), 1.0 / 3);
                    // All regime flags and Gstr and Gdeta are reset on every pass, so no
                    // classification leaks from one interval into the next.
                    slug4 = false;
                    strat4 = false;
                    stratWavy4 = false;
                    slugStratWavy4 = false;
                    intermittent4 = false;
                    annular4 = false;
                    mist4 = false;
                    Gstr = 0;
                    Gdeta = 0;
                    // At or below spFforQfS, Wv is tested against the boundaries evaluated at
                    // spFforQfS. Above it, Wv is tested against those at Gtr. In both cases the
                    // tiers rise from stratified to higher-flux regimes.
                    if (Gtr <= spFforQfS)
                    {
                        if (Wv <= WeIStratCIAt)
                        {
                            strat4 = true;
                            totals.flowtype = "stratifiedFlow";
                            totals.flowtypeID = 1;
                            qflux = false;
                        }
                        else if (Wv <= sCdash)
                        {
                            if (heatTransfer)
                            {
                                if (Xhsat)
                                {
                                    if (Wv >= Gstrat)
                                    {
                                        interrupted4 = true;
                                        intermittent = true;
                                    }
                                    else
                                    {
                                        if (stratWavyInterval)
                                        {
                                            interrupted4 = true;
                                            stratWavy = true;
                                        }
                                        else
                                        {
                                            slugStratWavy4 = true;
                                            totals.flowtype = "slugStratifiedWavyFlow";
                                            totals.flowtypeID = 2;
                                        }
                                    }
                                }
                                else if (qflux)
                                {
                                    slugStratWavy4 = true;
                                    totals.flowtype = "slugStratifiedWavyFlow";
                                    totals.flowtypeID = 2;
                                    interrupted4 = true;
                                    intermittent = true;
                                }
                                else
                                {
                                    interrupted4 = true;
                                    intermittent = true;
                                }
                            }
                            else
                            {
                                slugStratWavy4 = true;
                                totals.flowtype = "slugStratifiedWavyFlow";
                                totals.flowtypeID = 2;
                            }
                        }
                        else if (Wv <= CWJTdash)
                        {
                            if (heatTransfer)
                            {
                                interrupted4 = true;
                                intermittent = true;
                                qflux = false;
                            }
                            else
                            {
                                slug4 = true;
                                totals.flowtype = "slugFlow";
                                totals.flowtypeID = 3;
                            }
                        }
                        else
                        {
                            if (heatTransfer)
                            {
                                // Above CWJTdash the low-quality side is handled like the tier
                                // before: intermittent, qflux cleared, coefficient from the
                                // interrupted4 block only.
                                interrupted4 = true;
                                intermittent = true;
                                qflux = false;
                            }
                            else
                            {
                                intermittent4 = true;
                                totals.flowtype = "intermittentFlow";
                                totals.flowtypeID = 5;
                            }
                        }
                    }
                    else
                    {
                        // Above spFforQfS, Wv at or below WeIStrat gives stratified flow, ID 1.
                        if (Wv <= WeIStrat)
                        {
                            strat4 = true;
                            totals.flowtype = "stratifiedFlow";
                            totals.flowtypeID = 1;
                            qflux = false;
                        }
                        else if (Wv <= CWJTdash)
                        {
                            if (heatTransfer)
                            {
                                if (Xhsat)
                                {
                                    if (Wv >= Gstrat)
                                    {
                                        interrupted4 = true;
                                        annular = true;
                                    }
                                    else
                                    {
                                        stratWavy4 = true;
                                        totals.flowtype = "stratifiedWavyFlow";
                                        totals.flowtypeID = 4;
                                    }
                                }
                                else if (qflux)
                                {
                                    stratWavy4 = true;
                                    totals.flowtype = "stratifiedWavyFlow";
                                    totals.flowtypeID = 4;
                                    interrupted4 = true;
                                    annular = true;
                                }
                                else
                                {
                                    interrupted4 = true;
                                    annular = true;
                                }
                            }
                            else
                            {
                                stratWavy4 = true;
                                totals.flowtype = "stratifiedWavyFlow";
                                totals.flowtypeID = 4;
                            }
                        }
                        else if (Wv <= UTRZ)
                        {
                            if (heatTransfer)
                            {
                                // Between CWJTdash and UTRZ the flow is sent on as annular with
                                // qflux cleared, so the interrupted4 coefficient is used outright.
                                interrupted4 = true;
                                annular = true;
                                qflux = false;
                            }
                            else
                            {
                                annular4 = true;
                                totals.flowtype = "annularFlow";
                                totals.flowtypeID = 6;
                            }
                        }
                        else
                        { 
                            mist4 = true;
                            totals.flowtype = "mistFlow"; totals.flowtypeID = 7;
                        }
                    }
                    // The heat transfer coefficient is now calculated for the stratified region....
                    tetaDry = 0;
                    // This runs for regimes without an interrupt flag (stratified, mist) and for
                    // those where qflux is still true. Intermittent or annular flow with qflux
                    // cleared skips it, which leaves h_wet at 0 until the interrupted4 block sets
                    // it.
                    if ((!intermittent && !annular && !stratWavy) || qflux)
                    {
                        if (slug4 || annular4 || intermittent4 || mist4)
                        { 
                            tetaDry = 0; 
                        }
                        else if (stratWavy4)
                        {
                            // The dry angle shrinks from UtrWJT toward 0 as Wv rises from WeIStrat
                            // to CWJTdash. Example: Wv halfway between them gives 0.5^0.61 ≈ 0.655
                            // of UtrWJT.
                            tetaDry = UtrWJT * Power((CWJTdash - Wv) / (CWJTdash - WeIStrat), 61.0 / 100);
                        }
                        else if (slugStratWavy4)
                        {
                            // The extra factor Gtr / spFforQfS is at most 1 here, because this
                            // branch is reached only when Gtr ≤ spFforQfS.
                            tetaDry = UtrWJT * (Gtr/spFforQfS)*Power((sCdash - Wv) / (sCdash - WeIStratCIAt), 61.0 / 100);
                        }
                        else if (strat4)
                        {
                            tetaDry = UtrWJT;
                        }
                        else throw new Exception("TetaDry did not determine.");
                        // Pstar must lie strictly between 0 and 1. At 1 the Log10 term is 0, and
                        // above 1 it turns negative before it is raised to -0.55.
                        double Pstar = fluid.Pevaporation/fluid.Pcritical;
                        // qchmax grows with q_flux^0.67, so doubling the flux multiplies it by
                        // about 1.59.
                        double qchmax = 55 * Power(Pstar, 12.0 / 100) * Power(-Math.Log10(Pstar), -55.0 / 100) * Power(fluid.MassMolar, -0.5) * Power(q_flux, 67.0 / 100);
                        // WCIrc spreads the liquid share of the tube area over the wetted arc;
                        // with tetaDry = 0 it reduces to D·(1 - XtrWJT)/4.
                        double WCIrc = pi * coil.tubeDiameterInternal*(1-XtrWJT) / (2 * (2 * pi - tetaDry));
                        // Re_vap is 4·Wv·(1 - x)·WCIrc / ((1 - XtrWJT)·mifluid), a Reynolds number
                        // of the wetted film.
                        double Re_vap = 4 * Wv * (1 - x) * WCIrc / ((1 - XtrWJT) * mifluid);
                        double prF = cpfluid * mifluid / kfluid;
                        double NuFT = 0.0133 * Power(Re_vap, 0.69) * Power(prF, 0.4) * kfluid / WCIrc;
                        // The cubic blend is never below the larger of its two terms. Example:
                        // 3000 and 4000 give (2.7e10 + 6.4e10)^(1/3) ≈ 4498.
                        double NU2ph = Power(Power(NuFT, 3) + Power(qchmax, 3), 1.0 / 3);
                        double Re = Wv * Gtr * coil.tubeDiameterInternal/ (XtrWJT * fluid.d.mu);
                        double Pr = fluid.d.Cp * fluid.d.mu / fluid.d.k;
                        // The dry-zone coefficient uses only fluid.d properties, the full internal
                        // diameter and a Reynolds number divided by the void fraction XtrWJT.
                        double Nudry = 0.023 * Power(Re, 0.8) * Power(Pr, 0.4) * fluid.d.k / coil.tubeDiameterInternal;
                        // The two coefficients are averaged by their perimeter shares. tetaDry =
                        // pi gives their plain mean, and tetaDry = 0 gives NU2ph alone.
                        double alphaHoleWJT = (tetaDry * Nudry + (2 * pi - tetaDry) * NU2ph) / (2 * pi);// result
                        h_wet = alphaHoleWJT;
                    }
                }
                // This runs only if smoothTubeCorrelation is true and the tube is not grooved.
                // h_wet becomes the larger of a flux-driven estimate qk (q_flux^0.7) and a
                // flow-driven estimate hHole (Wv^1.4), both scaled by (1 - x)^0.1 and dg^-0.5.
                if (smoothTubeCorrelation)
                {
                    if (!coil.tubeIsGrooved)
                    {
                        n = coil.tubeGrooved.Helix;
                        sigmaTetaL += coil.tubeGrooved.GrooveHeight * 1000 * Power(coil.tubeGrooved.Helix, 4);
                        double Nu1 = 2.059 * Power(kfluid, 0.6) * Power(lwat, 0.133) * Power(sigmaTetaL, 0.133) * Power(fluid.d.rho, 0.133);
                        double hL1 = Power(GravityConstant, 0.2) * Power(fluid.Tevaporation_K, 0.4) * Power(stfluid, 0.3) * Power(UND, 0.266) * Power(netaL, 0.399) * Power(rofluid, 0.233);
                        double d1 = Nu1 / hL1;
                        double qk = 0.9 * Power(1 - x, 0.1) * d1 * Power(Wv, 0.1) * Power(q_flux, 0.7) / Power(dg, 0.5);
                        double Nu2 = 0.0115 * kfluid * Power(rofluid, 0.06);
                        double hL2 = Power(GravityConstant, 0.3) * Power(fluid.d.rho, 0.66) * Power(mifluid, 0.575) * Power(fluid.d.mu, 0.225);
                        double d2 = Nu2 / hL2;
                        double hHole = 0.9 * Power(1 - x, 0.1) * d2 * Power(Wv, 1.4) / Power(dg, 0.5);
                        h_wet = Math.Max(hHole, qk); // результат
                    }
                }
                // This block recomputes the transitions with fluid.b properties where the Wojtan
                // block used rofluid and mifluid. It solves four iterative problems, picks a
                // regime, builds hTotalZ, and then merges that with h_wet.
                if (interrupted4)
                {
                    bool zStrat = false;
                    bool zStratWavy = false;
                    bool zIntermittent = false;
                    bool zAnnular = false;
                    double GstratZ = 0;
                    double Gwavy = 0;
                    double xIA = 0;
                    double Gmist = 0;
                    double Pdry = 0;
                    double Pwet = 0;
                    double Pint = 0;
                    double Avap = 0;
                    double thetaStrat = 0;
                    double sinTheta = 0;
                    double sinHalfTheta = 0;
                    double cosHalfTheta = 0;
                    double cosTheta = 0;
                    // WeFr = stfluid-like surface tension of fluid.b over g·D²·fluid.b.rho; it
                    // feeds w3 in the Gwavy loop and rootTerm in the Gmist loop.
                    double WeFr = fluid.b.ST / (GravityConstant * Math.Pow(coil.tubeDiameterInternal, 2) * fluid.b.rho);
                    double voidStrat = 0;
                    double ReL = 0;
                    aplhaWJT = (1 + 0.12 * (1 - Gtr)) * (Gtr / fluid.d.rho + (1 - Gtr) / rofluid);
                    spVj4WJT = 1.18 * (1 - Gtr) / Wv * Power(GravityConstant * stfluid * (rofluid - fluid.d.rho), 0.25) / Power(rofluid, 0.5);
                    XtrWJT = x / fluid.d.rho * Power(aplhaWJT + spVj4WJT, -1);
                    thetaStrat = 2 * pi - 2 * (pi * (1 - XtrWJT) + Power(3 * pi / 2, 1.0 / 3) * (1 - 2 * (1 - XtrWJT) + Power(1 - XtrWJT, 1.0 / 3) - Power(XtrWJT, 1.0 / 3)) - 0.005 * (1 - XtrWJT) * XtrWJT * (1 - 2 * (1 - XtrWJT)) * (1 + 4 * (Power(1 - XtrWJT, 2) + XtrWJT * XtrWJT)));
                    double thetaLow = 0;
                    double thetaHigh = 2 * pi;
                    // Bisection on the dry angle within [0, 2·pi]. The first evaluation uses the
                    // closed-form guess; after that each pass halves the bracket. It stops when
                    // |residual| ≤ 0.001. Because the break comes before the update, sinTheta,
                    // voidStrat, Pdry, Pwet and Pint still belong to the final thetaStrat that
                    // later blocks read.
                    for (int iter = 0; iter <= 100; iter++)
                    {
                        sinTheta = Math.Round(Math.Sin(thetaStrat), 15);
                        sinHalfTheta = Math.Round(Math.Sin(thetaStrat / 2), 15);
                        // voidStrat is the vapour share of the cross-section for dry angle θ; θ =
                        // pi gives 0.5. Pdry + Pwet always equals pi·D.
                        voidStrat = (2 * pi - thetaStrat + sinTheta) / (2 * pi);
                        Pdry = coil.tubeDiameterInternal * thetaStrat / 2;
                        Pwet = coil.tubeDiameterInternal * (pi - thetaStrat / 2);
                        Pint = coil.tubeDiameterInternal * sinHalfTheta;
                        double Xtt = Math.Pow(fluid.b.mu / fluid.d.mu, 0.125) * Math.Pow((1 - Gtr) / Gtr, 0.875) * Math.Pow(fluid.d.rho / fluid.b.rho, 0.5);
                        double termA = Math.Pow(Pdry, 1.2) / Math.Pow(1 - voidStrat, 3);
                        double termB = Math.Pow(Pwet + Pint, 0.2) / Math.Pow(voidStrat, 2);
                        double termC = (Pwet + Pint) / voidStrat + Pint / (1 - voidStrat);
                        double residual = Math.Pow(Xtt, 2) * termA - termB * termC;
                        if (Math.Abs(residual) <= 0.001)
                        {
                            break;
                        }
                        // A negative residual moves the upper bound down to the current angle;
                        // otherwise the lower bound moves up.
                        if (residual < 0) thetaHigh = thetaStrat; else thetaLow = thetaStrat;
                        thetaStrat = (thetaHigh + thetaLow) / 2;
                        if (iter == 100) throw new Exception("Error of calculation od tetawet at stratified");
                    }
                    double areaRatioStrat = Math.Pow(voidStrat, 2) * (1 - voidStrat) / (Math.Pow(Gtr, 2) * (1 - Gtr));
                    double Cfactor = 1;
                    // GstratZ is a cube root of the area ratio times density, gravity and
                    // viscosity terms; Cfactor is fixed at 1.
                    GstratZ = Math.Pow(800 * areaRatioStrat * fluid.d.rho * GravityConstant * (fluid.b.rho - fluid.d.rho) * fluid.b.mu * Cfactor, 1.0 / 3);

                    // Bisection on quality within [0, 1], starting at Gtr, for the point where
                    // XttIter equals 0.34. XttIter falls as quality rises, so a value below 0.34
                    // means the quality is too high and the upper bound moves down.
                    xIA = Gtr;
                    double xLow = 0;
                    double xHigh = 1;
                    for (int iter = 0; iter <= 100; iter++)
                    {
                        double XttIA = 0.34;
                        double XttIter = Math.Pow(fluid.b.mu / fluid.d.mu, 0.125) * Math.Pow((1 - xIA) / xIA, 0.875) * Math.Pow(fluid.d.rho / fluid.b.rho, 0.5);
                        if (Math.Abs(XttIter - XttIA) < 0.001)
                        {
                            break;
                        }
                        if (XttIter < XttIA) xHigh = xIA; else xLow = xIA;
                        xIA = (xLow + xHigh) / 2;
                        if (iter == 100) throw new Exception("Error of Vapor Quality of Annular/Intermittent Transition Convergence");
                    }

                    // Fixed-point iteration from 1000 that stops when Gwavy changes by less than
                    // 1. When ReL ≤ 650 it takes the flux at which ReL equals 650. Example: mu
                    // 2e-4, x 0.5 and D 0.0076 give 650·2e-4/0.0038 ≈ 34.2.
                    Gwavy = 1000;
                    for (int iter = 0; iter <= 100; iter++)
                    {
                        double GwavyPrev = Gwavy;
                        double c1 = 1 + 0.12 * (1 - Gtr);
                        double c2 = Gtr / fluid.d.rho + (1 - Gtr) / fluid.b.rho;
                        double c3 = Math.Pow(GravityConstant * fluid.b.ST * (fluid.b.rho - fluid.d.rho), 0.25);
                        double c4 = Gwavy * Math.Pow(fluid.b.rho, 0.5);
                        double voidWavy = Gtr / fluid.d.rho * Math.Pow(c1 * c2 + 1.18 * (1 - Gtr) * c3 / c4, -1);
                        ReL = Gwavy * (1 - Gtr) * coil.tubeDiameterInternal / fluid.b.mu;
                        if (ReL > 650)
                        {
                            double fluxTerm = Math.Pow(GravityConstant * (fluid.b.rho - fluid.d.rho) * fluid.b.ST, 0.25);
                            double qDNB = 0.131 * Math.Pow(fluid.d.rho, 0.5) * lwat * fluxTerm;
                            double qRatio = coil.Qflux / qDNB;
                            double F1 = 0;
                            double F2 = 0;
                            // From q_flux / qDNB ≥ 0.0374 upward, F1 and F2 scale with the ratio;
                            // below it they are 0 and 1, which leaves WeFr and the (1 - Gtr)
                            // factor unscaled in w3.
                            if (qRatio >= 0.0374)
                            {
                                F1 = -24.12 * qRatio;
                                F2 = 4.825 * qRatio + 1;
                            }
                            else
                            {
                                F1 = 0;
                                F2 = 1;
                            }
                            // cosHalfTheta and cosTheta are set only here, in the ReL > 650 path,
                            // from the converged angle. The stratified block later reads
                            // cosHalfTheta, which keeps its initial 0 if this path never runs.
                            cosHalfTheta = Math.Round(Math.Cos(thetaStrat / 2), 15);
                            cosTheta = Math.Round(Math.Cos(thetaStrat), 15);
                            double hLD = coil.tubeDiameterInternal / 2 * (1 - cosHalfTheta);
                            double hLDrel = hLD / coil.tubeDiameterInternal;
                            // frictionL depends on ReL above 650. Example: ReL = 1000 gives (5.4 -
                            // 1.64)^-2 ≈ 0.0707.
                            double frictionL = Math.Pow(1.8 * Math.Log10(ReL) - 1.64, -2);
                            double kFactor = 3;
                            double w1 = GravityConstant * coil.tubeDiameterInternal * fluid.b.rho * fluid.d.rho * Math.Pow(voidWavy, 3) * pi;
                            double w2 = 2 * Math.Pow(Gtr, 2) * Math.Pow(2 * (1 - cosTheta), 0.5);
                            double w3 = Math.Pow(pi, 2) / (25 * Math.Pow(hLDrel, 2)) * Math.Pow(1 - Gtr, F1) * Math.Pow(WeFr, F2);
                            double w4 = hLDrel * frictionL * Math.Pow(Gwavy, 2) * Math.Pow(Gtr, 2) / (kFactor * fluid.d.rho * Math.Pow(voidWavy, 2.5));
                            Gwavy = Math.Pow(w1 / w2 * (1 + w3 + w4), 0.5);
                        }
                        else Gwavy = 650 * fluid.b.mu / ((1 - Gtr) * coil.tubeDiameterInternal);
                        if (Math.Abs(Gwavy - GwavyPrev) < 1)
                        {
                            break;
                        }
                        if (iter == 100) throw new Exception("Error of Gwavy calculation.");
                    }

                    // Fixed-point iteration from 1000 that stops when Gmist changes by less than
                    // 1; voidMist is recomputed from the current Gmist on each pass.
                    Gmist = 1000;
                    for (int iter = 0; iter <= 100; iter++)
                    {
                        double GmistPrev = Gmist;
                        double c1 = 1 + 0.12 * (1 - Gtr);
                        double c2 = Gtr / fluid.d.rho + (1 - Gtr) / fluid.b.rho;
                        double c3 = Math.Pow(GravityConstant * fluid.b.ST * (fluid.b.rho - fluid.d.rho), 0.25);
                        double c4 = Gmist * Math.Pow(fluid.b.rho, 0.5);
                        double voidMist = Gtr / fluid.d.rho * Math.Pow(c1 * c2 + 1.18 * (1 - Gtr) * c3 / c4, -1);
                        double logTerm = 1.138 + 2 * Math.Log10(8 / (3 * (1 - voidMist)));
                        double rootTerm = Math.Pow(480 * GravityConstant * coil.tubeDiameterInternal * fluid.b.rho * fluid.d.rho * WeFr, 0.5);
                        Gmist = voidMist / Gtr * logTerm * rootTerm;
                        if (Math.Abs(GmistPrev - Gmist) < 1)
                        {
                            break;
                        }
                        if (iter == 100) throw new Exception("Error of Gmist calculation");
                    }

                    // Flags set in the Wojtan block decide the regime directly; otherwise the
                    // transition values just computed decide it. Either way exactly one z flag is
                    // set, so exactly one of the four coefficient blocks below runs.
                    if (intermittent || annular || stratWavy)
                    {
                        if (intermittent)
                        {
                            zIntermittent = true;
                            totals.flowtype = "Intermittent";
                            totals.flowtypeID = 5;
                        }
                        else if (annular)
                        {
                            zAnnular = true;
                            totals.flowtype = "Annular";
                            totals.flowtypeID = 6;
                        }
                        else if (stratWavy)
                        {
                            zStratWavy = true;
                            totals.flowtype = "Stratified_Wavy";
                            totals.flowtypeID = 4;
                        }
                    }
                    else
                    {
                        // Gwavy is capped at Gmist before the comparisons, and the capped value is
                        // what goes into totals.Gwavy.
                        if (Gwavy > Gmist) Gwavy = Gmist;
                        if (Wv < GstratZ)
                        {
                            zStrat = true;
                            totals.flowtype = "Stratified";
                            totals.flowtypeID = 1;
                        }
                        else if (Wv < Gwavy)
                        {
                            zStratWavy = true;
                            totals.flowtype = "Stratified_Wavy";
                            totals.flowtypeID = 4;
                        }
                        else
                        {
                            if (Gtr < xIA)
                            {
                                zIntermittent = true;
                                totals.flowtype = "Intermittent";
                                totals.flowtypeID = 5;
                            }
                            else
                            {
                                zAnnular = true;
                                totals.flowtype = "Annular";
                                totals.flowtypeID = 6;
                            }
                        }
                    }
                    // These four totals are overwritten on every pass that reaches this block, so
                    // after the loop they describe the last such interval.
                    totals.Gstrat = GstratZ;
                    totals.Gwavy = Gwavy;
                    totals.Gmist = Gmist;
                    totals.xIA = xIA;
                    double hWetZ = 0;
                    double hTotalZ = 0;
                    if (zStrat)
                    {
                        // Avap is the vapour area for dry angle thetaStrat, and dhVap is its
                        // hydraulic diameter over the dry wall plus the interface.
                        Avap = Math.Pow(coil.tubeDiameterInternal, 2) / 8 * (2 * pi - thetaStrat + sinTheta);
                        double dhVap = 4 * Avap / (Pdry + Pint);
                        double filmStrat = coil.tubeDiameterInternal / 2 * (1 - cosHalfTheta);
                        // ReL is recomputed with the actual Wv, replacing the last value left by
                        // the Gwavy loop.
                        ReL = Wv * (1 - Gtr) * coil.tubeDiameterInternal / fluid.b.mu;
                        double hLiqConv = 0.01361 * Math.Pow(ReL, 0.6965) * Math.Pow(fluid.b.Pr, 0.4) * fluid.b.k / filmStrat;
                        double rCavity = 0.38 * Math.Pow(10, -6);
                        // qOnset is the nucleation threshold for a 0.38 µm cavity radius; the
                        // nucleate term counts only when qWet exceeds it.
                        double qOnset = 2 * fluid.b.ST * fluid.Tevaporation_K * hLiqConv / (rCavity * fluid.d.rho * lwat);
                        double hVap = 0;
                        hWetZ = 1000;
                        // Fixed-point iteration from 1000, stopping on a change below 0.01. hWetZ
                        // feeds finTerm, then qWet, then hNucl. If qWet stays at or below qOnset,
                        // hNucl is 0, hWetZ equals hConv, and the loop exits on its second pass.
                        for (int iter = 0; iter <= 100; iter++)
                        {
                            double hWetPrev = hWetZ;
                            double dMean = (coil.tubeDiameterInternal + coil.tubeDiameter.OuterDiameter) / 2;
                            double finTerm = hWetZ / coil.tubeK * 0.5 * (pi - thetaStrat / 2) * (dMean / 2);
                            double finEff = 1 / (1 + finTerm);
                            double finExp = -0.561 * Gtr + 0.519;
                            // qWet divides q_flux by 1 - ((2pi - θ)/(2pi))·finEff^finExp. finExp =
                            // 0.519 - 0.561·Gtr turns negative above a quality of about 0.925.
                            double qWet = q_flux / (1 - (2 * pi - thetaStrat) / (2 * pi) * Math.Pow(finEff, finExp));
                            double hNucl = 0;
                            double pRed = fluid.Pevaporation / fluid.Pcritical;
                            if (qWet > qOnset) hNucl = 55 * Math.Pow(pRed, 0.12) * Math.Pow(-1 * Math.Log10(pRed), -0.55) * Math.Pow(fluid.MassMolar, -0.5) * Math.Pow(qWet, 0.67);
                            double ReVap = Wv * Gtr * coil.tubeDiameterInternal / (voidStrat * fluid.d.mu);
                            hVap = 0.023 * Math.Pow(ReVap, 0.8) * Math.Pow(fluid.d.Pr, 0.4) * (fluid.d.k / dhVap);
                            double film = coil.tubeDiameterInternal / 2 * (1 - cosHalfTheta);
                            double hConv = 0.01361 * Math.Pow(ReL, 0.6965) * Math.Pow(fluid.b.Pr, 0.4) * (fluid.b.k / film);
                            hWetZ = Math.Pow(Math.Pow(hConv, 3) + Math.Pow(hNucl, 3), 1.0 / 3);
                            if (Math.Abs(hWetZ - hWetPrev) < 0.01)
                            {
                                break;
                            }
                            if (iter == 100) throw new Exception("h_wet of Zürcher error");
                        }
                        // hWetZ is weighted by thetaStrat and hVap by the rest of the circle.
                        hTotalZ = (thetaStrat * hWetZ + (2 * pi - thetaStrat) * hVap) / (2 * pi);
                    }
                    // The annular angle is fixed at 2·pi, so hVap gets zero weight and hTotalZ
                    // equals hWetZ. The film is D/2·(1 - √void); a void of 0.81 gives a core of
                    // 0.9·D and a film of 0.05·D. There is no iteration here, and qWet is q_flux.
                    if (zAnnular)
                    {
                        double c1 = 1 + 0.12 * (1 - Gtr);
                        double c2 = Gtr / fluid.d.rho + (1 - Gtr) / fluid.b.rho;
                        double c3 = Math.Pow(GravityConstant * fluid.b.ST * (fluid.b.rho - fluid.d.rho), 0.25);
                        double c4 = Wv * Math.Pow(fluid.b.rho, 0.5);
                        double voidAnn = Gtr / fluid.d.rho * Math.Pow(c1 * c2 + 1.18 * (1 - Gtr) * c3 / c4, -1);
                        double thetaAnn = 2 * pi;
                        double cosHalfAnn = Math.Round(Math.Cos(thetaAnn / 2), 15);
                        double dCore = Math.Pow(voidAnn, 0.5) * coil.tubeDiameterInternal;
                        Avap = pi * Math.Pow(dCore / 2, 2);
                        Pint = pi * dCore;
                        double dhVap = 4 * Avap / Pint;
                        double filmAnn = coil.tubeDiameterInternal / 2 * (1 - Math.Pow(voidAnn, 0.5));
                        ReL = Wv * (1 - Gtr) * coil.tubeDiameterInternal / fluid.b.mu;
                        double hLiqConv = 0.01361 * Math.Pow(ReL, 0.6965) * Math.Pow(fluid.b.Pr, 0.4) * fluid.b.k / filmAnn;
                        double rCavity = 0.38 * Math.Pow(10, -6);
                        double qOnset = 2 * fluid.b.ST * fluid.Tevaporation_K * hLiqConv / (rCavity * fluid.d.rho * lwat);
                        double qWet = q_flux;
                        double hNucl = 0;
                        double pRed = fluid.Pevaporation / fluid.Pcritical;
                        if (qWet > qOnset) hNucl = 55 * Math.Pow(pRed, 0.12) * Math.Pow(-1 * Math.Log10(pRed), -0.55) * Math.Pow(fluid.MassMolar, -0.5) * Math.Pow(qWet, 0.67);
                        double ReVap = Wv * Gtr * coil.tubeDiameterInternal / (voidAnn * fluid.d.mu);
                        double hVap = 0.023 * Math.Pow(ReVap, 0.8) * Math.Pow(fluid.d.Pr, 0.4) * (fluid.d.k / dhVap);
                        double film = filmAnn;
                        double hConv = 0.01361 * Math.Pow(ReL, 0.6965) * Math.Pow(fluid.b.Pr, 0.4) * (fluid.b.k / film);
                        hWetZ = Math.Pow(Math.Pow(hConv, 3) + Math.Pow(hNucl, 3), 1.0 / 3);
                        hTotalZ = (thetaAnn * hWetZ + (2 * pi - thetaAnn) * hVap) / (2 * pi);
                    }
                    // Same as the annular path except for the film length; as there, hTotalZ
                    // equals hWetZ.
                    if (zIntermittent)
                    {
                        double c1 = 1 + 0.12 * (1 - Gtr);
                        double c2 = Gtr / fluid.d.rho + (1 - Gtr) / fluid.b.rho;
                        double c3 = Math.Pow(GravityConstant * fluid.b.ST * (fluid.b.rho - fluid.d.rho), 0.25);
                        double c4 = Wv * Math.Pow(fluid.b.rho, 0.5);
                        double voidInt = Gtr / fluid.d.rho * Math.Pow(c1 * c2 + 1.18 * (1 - Gtr) * c3 / c4, -1);
                        double thetaInt = 2 * pi;
                        // cos(π) is -1, so filmInt equals the full internal diameter.
                        double cosHalfInt = Math.Round(Math.Cos(thetaInt / 2), 15);
                        double dCore = Math.Pow(voidInt, 0.5) * coil.tubeDiameterInternal;
                        Avap = pi * Math.Pow(dCore / 2, 2);
                        Pint = pi * dCore;
                        double dhVap = 4 * Avap / Pint;
                        double filmInt = coil.tubeDiameterInternal / 2 * (1 - cosHalfInt);
                        ReL = Wv * (1 - Gtr) * coil.tubeDiameterInternal / fluid.b.mu;
                        double hLiqConv = 0.01361 * Math.Pow(ReL, 0.6965) * Math.Pow(fluid.b.Pr, 0.4) * fluid.b.k / filmInt;
                        double rCavity = 0.38 * Math.Pow(10, -6);
                        double qOnset = 2 * fluid.b.ST * fluid.Tevaporation_K * hLiqConv / (rCavity * fluid.d.rho * lwat);
                        double qWet = q_flux;
                        double hNucl = 0;
                        double pRed = fluid.Pevaporation / fluid.Pcritical;
                        if (qWet > qOnset) hNucl = 55 * Math.Pow(pRed, 0.12) * Math.Pow(-1 * Math.Log10(pRed), -0.55) * Math.Pow(fluid.MassMolar, -0.5) * Math.Pow(qWet, 0.67);
                        double ReVap = Wv * Gtr * coil.tubeDiameterInternal / (voidInt * fluid.d.mu);
                        double hVap = 0.023 * Math.Pow(ReVap, 0.8) * Math.Pow(fluid.d.Pr, 0.4) * (fluid.d.k / dhVap);
                        double film = coil.tubeDiameterInternal / 2 * (1 - cosHalfInt);
                        double hConv = 0.01361 * Math.Pow(ReL, 0.6965) * Math.Pow(fluid.b.Pr, 0.4) * (fluid.b.k / film);
                        hWetZ = Math.Pow(Math.Pow(hConv, 3) + Math.Pow(hNucl, 3), 1.0 / 3);
                        hTotalZ = (thetaInt * hWetZ + (2 * pi - thetaInt) * hVap) / (2 * pi);
                    }
                    if (zStratWavy)
                    {
                        // Bisection on C0 within [0, 1], starting at 0.12, until the void fraction
                        // at GstratZ matches voidStrat. Void falls as C0 rises, so voidStrat above
                        // voidCheck lowers the upper bound.
                        double Cstrat = 0;
                        double C0 = 0.12;
                        double C0High = 1;
                        double C0Low = 0;
                        for (int iter = 0; iter <= 100; iter++)
                        {
                            Cstrat = 1 + C0 * (1 - Gtr);
                            double c2 = Gtr / fluid.d.rho + (1 - Gtr) / fluid.b.rho;
                            double c3 = Math.Pow(GravityConstant * fluid.b.ST * (fluid.b.rho - fluid.d.rho), 0.25);
                            double c4 = GstratZ * Math.Pow(fluid.b.rho, 0.5);
                            double voidCheck = Gtr / fluid.d.rho * Math.Pow(Cstrat * c2 + 1.18 * (1 - Gtr) * c3 / c4, -1);
                            if (Math.Abs(voidStrat - voidCheck) < 0.001)
                            {
                                break;
                            }
                            if (voidStrat > voidCheck) C0High = C0; else C0Low = C0;
                            C0 = (C0Low + C0High) / 2;
                            if (iter == 100) throw new Exception("Eror  of C_strat (distribution factor of stratified) calculation");
                        }
                        double Cannular = 1 + 0.12 * (1 - Gtr);
                        double gRel = (Wv - GstratZ) / (Gwavy - GstratZ);
                        double Cwavy = Cstrat + gRel * (Cannular - Cstrat);
                        double c2w = Gtr / fluid.d.rho + (1 - Gtr) / fluid.b.rho;
                        double c3w = Math.Pow(GravityConstant * fluid.b.ST * (fluid.b.rho - fluid.d.rho), 0.25);
                        double c4w = Wv * Math.Pow(fluid.b.rho, 0.5);
                        double voidWavy = Gtr / fluid.d.rho * Math.Pow(Cwavy * c2w + 1.18 * (1 - Gtr) * c3w / c4w, -1);
                        double expWavy = 38.127 * Math.Pow(Gtr, 2) * (1 - Gtr);
                        double weight = Math.Pow(gRel, expWavy);
                        // The angle moves from thetaStrat toward 2·pi by gRel raised to
                        // 38.127·Gtr²·(1 - Gtr). Example: Gtr 0.5 gives an exponent of 4.766, so
                        // gRel 0.5 moves it only 0.0368 of the way.
                        double thetaWavy = weight * (2 * pi - thetaStrat) + thetaStrat;
                        double sinWavy = Math.Round(Math.Sin(thetaWavy), 15);
                        double sinHalfWavy = Math.Round(Math.Sin(thetaWavy / 2), 15);
                        Avap = Math.Pow(coil.tubeDiameterInternal, 2) / 8 * (2 * pi - thetaWavy + sinWavy);
                        Pdry = coil.tubeDiameterInternal * thetaWavy / 2;
                        Pint = coil.tubeDiameterInternal * sinHalfWavy;
                        double dhVap = 4 * Avap / (Pdry + Pint);
                        double halfAngle = thetaWavy / 2;
                        double angle = halfAngle / 2;
                        double angleLow = 0;
                        double angleHigh = halfAngle;
                        // Bisection for an angle within [0, halfAngle], starting at halfAngle/2,
                        // until voidCalc matches voidWavy within 0.001. voidCalc below the target
                        // raises the lower bound.
                        for (int iter = 0; iter <= 100; iter++)
                        {
                            double s1 = Math.Round(Math.Sin(2 * halfAngle), 15);
                            double s2 = Math.Round(Math.Sin(halfAngle), 15);
                            double s3 = Math.Round(Math.Sin(angle), 15);
                            double s4 = Math.Round(Math.Sin(2 * angle), 15);
                            double t1 = halfAngle - 0.5 * s1;
                            double t2 = Math.Pow(s2, 2) / Math.Pow(s3, 2);
                            double t3 = angle - 0.5 * s4;
                            double voidCalc = 1 - 1 / pi * (t1 - t2 * t3);
                            if (Math.Abs(voidCalc - voidWavy) < 0.001)
                            {
                                break;
                            }
                            if (voidCalc < voidWavy) angleLow = angle; else angleHigh = angle;
                            angle = (angleHigh + angleLow) / 2;
                            if (iter == 100) throw new Exception("Error of stratified-wavy angle");
                        }
                        double angleDiff = halfAngle - angle;
                        double cosHalf = Math.Round(Math.Cos(halfAngle), 15);
                        double cosDiff = Math.Round(Math.Cos(angleDiff), 15);
                        double cosAngle = Math.Round(Math.Cos(angle), 15);
                        double ratioCos = (cosHalf + cosDiff) / (1 + cosAngle);
                        // filmWavy comes from the solved angle and feeds only hLiqConv and qOnset.
                        // The loop below builds hConv from a film based on cos(thetaWavy/2).
                        double filmWavy = coil.tubeDiameterInternal / 2 * (1 - ratioCos);
                        ReL = Wv * (1 - Gtr) * coil.tubeDiameterInternal / fluid.b.mu;
                        double hLiqConv = 0.01361 * Math.Pow(ReL, 0.6965) * Math.Pow(fluid.b.Pr, 0.4) * fluid.b.k / filmWavy;
                        double rCavity = 0.38 * Math.Pow(10, -6);
                        double qOnset = 2 * fluid.b.ST * fluid.Tevaporation_K * hLiqConv / (rCavity * fluid.d.rho * lwat);
                        double hVap = 0;
                        hWetZ = 1000;
                        for (int iter = 0; iter <= 100; iter++)
                        {
                            double hWetPrev = hWetZ;
                            double dMean = (coil.tubeDiameterInternal + coil.tubeDiameter.OuterDiameter) / 2;
                            double finTerm = hWetZ / coil.tubeK * 0.5 * (pi - thetaWavy / 2) * (dMean / 2);
                            double finEff = 1 / (1 + finTerm);
                            double finExp = -0.561 * Gtr + 0.519;
                            double qWet = q_flux / (1 - (2 * pi - thetaWavy) / (2 * pi) * Math.Pow(finEff, finExp));
                            double hNucl = 0;
                            double pRed = fluid.Pevaporation / fluid.Pcritical;
                            if (qWet > qOnset) hNucl = 55 * Math.Pow(pRed, 0.12) * Math.Pow(-1 * Math.Log10(pRed), -0.55) * Math.Pow(fluid.MassMolar, -0.5) * Math.Pow(qWet, 0.67);
                            double ReVap = Wv * Gtr * coil.tubeDiameterInternal / (voidWavy * fluid.d.mu);
                            hVap = 0.023 * Math.Pow(ReVap, 0.8) * Math.Pow(fluid.d.Pr, 0.4) * (fluid.d.k / dhVap);
                            double cosHalfWavy = Math.Round(Math.Cos(thetaWavy / 2), 15);
                            double film = coil.tubeDiameterInternal / 2 * (1 - cosHalfWavy);
                            double hConv = 0.01361 * Math.Pow(ReL, 0.6965) * Math.Pow(fluid.b.Pr, 0.4) * (fluid.b.k / film);
                            hWetZ = Math.Pow(Math.Pow(hConv, 3) + Math.Pow(hNucl, 3), 1.0 / 3);
                            if (Math.Abs(hWetZ - hWetPrev) < 0.01)
                            {
                                break;
                            }
                            if (iter == 100) throw new Exception("h_wet of Zürcher error");
                        }
                        hTotalZ = (thetaWavy * hWetZ + (2 * pi - thetaWavy) * hVap) / (2 * pi);
                        // teta_stratwavy is written only when this regime is chosen, so it may
                        // hold a value from an earlier interval.
                        totals.teta_stratwavy = thetaWavy;
                    }
                    if (qflux) h_wet = Math.Min(hTotalZ, h_wet); else h_wet = hTotalZ;
                    // Math.Min returns one of its arguments, so this equality holds when hTotalZ
                    // was chosen or qflux was false. Example: h_wet 2500 and hTotalZ 3100 keep
                    // 2500, so an annular-flagged interval is relabelled Stratified_Wavy with ID
                    // 4.
                    if (h_wet == hTotalZ)
                    {
                        if (annular)
                        {
                            totals.flowtypeID = 6;
                            totals.flowtype = "annularFlow";
                        }
                        else if (intermittent)
                        {
                            totals.flowtypeID = 5;
                            totals.flowtype = "Intermittent";
                        }
                    }
                    else
                    {
                        if (annular)
                        {
                            totals.flowtype = "Stratified_Wavy";
                            totals.flowtypeID = 4;
                        }
                        else if (intermittent)
                        {
                            totals.flowtype = "slugStratifiedWavyFlow";
                            totals.flowtypeID = 2;
                        }
                    }
                }
                // This runs only if tubeCorrelation is true, with the same two estimates as the
                // smooth-tube block but without the grooved-tube check.
                if (tubeCorrelation)
                {
                    n = coil.tubeGrooved.Helix;
                    sigmaTetaL += coil.tubeGrooved.GrooveHeight * 1000 * Power(coil.tubeGrooved.Helix, 4);
                    double Nu1 = 2.059 * Power(kfluid, 0.6) * Power(lwat, 0.133) * Power(sigmaTetaL, 0.133) * Power(fluid.d.rho, 0.133);
                    double hL1 = Power(GravityConstant, 0.2) * Power(fluid.Tevaporation_K, 0.4) * Power(stfluid, 0.3) * Power(UND, 0.266) * Power(netaL, 0.399) * Power(rofluid, 0.233);
                    double d1 = Nu1 / hL1;
                    double qk = 0.9 * Power(1 - x, 0.1) * d1 * Power(Wv, 0.1) * Power(q_flux, 0.7) / Power(dg, 0.5);
                    double Nu2 = 0.0115 * kfluid * Power(rofluid, 0.06);
                    double hL2 = Power(GravityConstant, 0.3) * Power(fluid.d.rho, 0.66) * Power(mifluid, 0.575) * Power(fluid.d.mu, 0.225);
                    double d2 = Nu2 / hL2;
                    double hHole = 0.9 * Power(1 - x, 0.1) * d2 * Power(Wv, 1.4) / Power(dg, 0.5);
                    h_wet = Math.Max(hHole, qk); // результат
                }
                // Gr is the groove fin width in metres, weighted 3:1 toward bf. m1 works out to
                // √(2·h_wet·Gr / tubeK).
                double Gr = (bf * 3 / 4 + bs / 4) / 1000;
                double m1 = Gr * Power(2 * h_wet / (coil.tubeK * Gr), 0.5);
                double b1 = 1;
                if (!(coil.tubeGrooved.GrooveHeight == 0))
                {
                    // b1 = tanh(m1)/m1 is below 1 for any positive m1; m1 = 0.5 gives 0.4621/0.5 ≈
                    // 0.924.
                    b1 = Math.Tanh(m1) / m1;
                    // Only the fin share LtCs / C of the surface loses efficiency. Example: b1
                    // 0.924 and LtCs / C 0.6 give h_wet·(1 - 0.076·0.6) ≈ 0.954·h_wet.
                    interval[i - 1].hFluid = h_wet * (1 - (1 - b1) * LtCs / C);
                }
                else
                {
                    // A smooth tube stores h_wet unchanged; when XhsatAvg is set, the same value
                    // also goes to the mirrored index that the marching block used.
                    interval[i - 1].hFluid = h_wet; // результат
                    if (XhsatAvg) interval[NrOfIntervals - i].hFluid = h_wet; // результат
                }
            }
        }
    }
}
