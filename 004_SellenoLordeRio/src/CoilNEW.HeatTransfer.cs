/*
 * Works out per-interval heat transfer coefficients for a finned-tube coil modelled as a chain of
 * points, where interval n-1 spans point[n-1] to point[n]. FluidSideHeatTransfer sets the
 * tube-side Nusselt number and hFluid. It picks a twisted-tape, wire-matrix or plain-tube
 * correlation, and its wall temperature estimate reuses hAir and hFluid from the previous pass.
 * MoistureContents carries air humidity downstream and sets each interval's condensation and frost
 * flags. AirSideHeatTransfer reads those flags, combines two fin-side coefficients into hAir and
 * alfaAir, and CoolingGradientCalculation turns hAir, hFluid, tube and fouling resistances into
 * kge.
 */
using System;
namespace Selleno.LordeRio {
    public partial class CoilNEW : Coil_Interface {
        #region Local Methods
        /// <summary>
        /// Writes fluid.mf, point[n].TfluidCorrected, point[n].Twinner, point[n-1].fluid.Nu and
        /// interval[n-1].hFluid for every interval. A later TwallIteration reads interval hAir and
        /// hFluid, so AirSideHeatTransfer and a first pass of this method must already have filled
        /// them.
        /// </summary>
        private void FluidSideHeatTransfer(int NrOfIntervals, PointData[] point, IntervalData[] interval, Air air, Mixture fluid, CoilProperties coil, TotalData totals, int TwallIteration) {

            // Runs n from 1 to NrOfIntervals, so point needs NrOfIntervals+1 entries and interval
            // needs NrOfIntervals. With zero intervals nothing is written.
            for (int n = 1; n < NrOfIntervals + 1; n++) {
                double Qtl = 0;
                double BeaunackerExpansionHT = 1.0;
                double BeaunackerExpansionPL = 1.0;
                double TurbulatorTTeffect = 0;
                // Qtl is the total heat of all intervals; it is rebuilt from zero for each n and
                // has the same value every time.
                for (int i = 0; i < NrOfIntervals; i++) {
                    Qtl += interval[i].qtotal;
                }
                point[0].TfluidCorrected = point[0].fluid.T;
                // Splits the whole fluid temperature drop between intervals by their share of Qtl,
                // starting from the inlet temperature. Example: an 8 K total drop and an interval
                // holding 25% of Qtl lowers the corrected temperature by 2 K across that interval.
                point[n].TfluidCorrected = point[n - 1].TfluidCorrected - (point[0].fluid.T - point[NrOfIntervals].fluid.T) * interval[n - 1].qtotal / Qtl;  //Corrected Temperature
                // Bulk temperature is the arithmetic mean of the two end temperatures in kelvin;
                // it is shifted back by 273.15 for the property lookup.
                double TLogAvgCorrected = (point[n - 1].fluid.T_K + point[n].fluid.T_K) / 2;
                #region Fluid data
                FluidMixtures.MixtureData mixtureData = new FluidMixtures.MixtureData();
                mixtureData.T = TLogAvgCorrected - 273.15;
                // Fills rho, mu, Pr, Cp and K of the mixture at the bulk temperature. These values
                // feed every correlation below.
                FluidMixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, mixtureData);
                double density_tm = mixtureData.rho;
                double dynVisc_tm = mixtureData.mu;
                double Pr_tm = mixtureData.Pr;
                double Cp_tm = mixtureData.Cp;
                double K_tm = mixtureData.K;
                #endregion
                #region FlowRate mass calculation
                // Heater, OilCooler and Cooler keep the given mass flow in MassFlow or
                // VolumetricFlow mode; all other cases derive it from the energy balance with the
                // mean of the end Cp values. Example: Qtl 10000, Cp 4000 at both ends and a 5 K
                // drop give 2·10000/(8000·5) = 0.5. The result is stored on the shared fluid
                // object.
                if (coil.type == CoilType.Heater || coil.type == CoilType.OilCooler || coil.type == CoilType.Cooler) {
                    if (fluid.CalculationMode == FluidCalculationMode.MassFlow ||
                        fluid.CalculationMode == FluidCalculationMode.VolumetricFlow)
                        fluid.mf = fluid.mf;
                    else
                        fluid.mf = 2 * Qtl / ((point[NrOfIntervals].fluid.Cp + point[0].fluid.Cp) * (point[0].fluid.T - point[NrOfIntervals].fluid.T));
                }//if-else
                else {
                    fluid.mf = 2 * Qtl / ((point[NrOfIntervals].fluid.Cp + point[0].fluid.Cp) * (point[0].fluid.T - point[NrOfIntervals].fluid.T));
                }
                #endregion FlowRate mass calculation
                #region Calculation of flow velocity
                // Turns mass flow into volumetric flow, then into velocity per circuit through the
                // scaled tube flow area. The Reynolds number is based on the internal diameter.
                double Vtm = fluid.mf / density_tm;
                double FlowAreaTube = coil.tubeFactors.Ai / Power(10, 6);
                double VelocityIn = Vtm / (coil.circuitCount * FlowAreaTube);
                // Calculation of Reynolds number
                double Re = VelocityIn * coil.tubeDiameterInternal * density_tm / dynVisc_tm;
                #endregion Calculation of flow velocity
                #region Condition for fluid
                // A wall temperature is needed only for oil or turbulator tubes, because only
                // these paths use the bulk-to-wall property ratios.
                if (fluid.IsOil || coil.TurbulatorTwistedTape.IsTwistedTape || coil.TurbulatorWireMatrix.IsWireMatrix) {
                    double dT1 = point[n - 1].fluid.T - point[n - 1].air.T;
                    double dT2 = point[n].fluid.T - point[n].air.T;
                    double logAvg = 0;
                    // Log-mean of the two fluid-to-air differences, with equal differences taken
                    // as is. Example: 20 and 10 give 10/ln 2 ≈ 14.4.
                    if (dT1 == dT2) logAvg = dT1;
                    else logAvg = (dT1 - dT2) / Math.Log(dT1 / dT2);
                    // q is the fluid temperature change and R the air temperature change, each as
                    // a share of the span from fluid inlet to air outlet.
                    double q = (point[n - 1].fluid.T - point[n].fluid.T) / (point[n - 1].fluid.T - point[n].air.T);
                    double R = (point[n - 1].air.T - point[n].air.T) / (point[n - 1].fluid.T - point[n].air.T);
                    // When the fluid temperature changes, s is floored at 1e-300 so that log(1/s)
                    // stays finite. Equal fluid temperatures set s and f to 1.
                    double s = 0;
                    if (point[n - 1].fluid.T == point[n].fluid.T) s = 1.0;
                    else s = Math.Max(1.0 - R / q * Math.Log(1.0 / (1 - q)), Math.Pow(10, -300));
                    double f = 0;
                    if (point[n - 1].fluid.T == point[n].fluid.T) f = 1.0;
                    else f = R / Math.Log(1.0 / s);
                    // When the fluid temperature changes, the log-mean found above is replaced by
                    // f times the fluid-inlet-to-air-outlet span.
                    if (point[n - 1].fluid.T != point[n].fluid.T)
                        logAvg = f * (point[n - 1].fluid.T - point[n].air.T);
                    double Ui, Rtub, Rfi, Rfh, Rtot;
                    // On the first wall iteration no coefficients exist yet, so the wall is placed
                    // a tenth of the mean difference above the air temperature.
                    if (TwallIteration == 0) {
                        point[n].Twinner = point[n].air.T + logAvg * 0.1;
                    } else {
                        // Later iterations place the wall at the share of the series resistance
                        // lying on the air side. These are air film plus tube, out of air, tube,
                        // outside fouling, area-scaled inside fouling and area-scaled fluid film.
                        Ui = 1.0 / interval[n - 1].hAir;
                        Rtub = coil.tubeResistanceZeller;
                        Rfi = coil.areaRatio * coil.foulingFactorInside;
                        Rfh = coil.areaRatio / interval[n - 1].hFluid;
                        Rtot = Ui + Rtub + coil.foulingFactorOutside + Rfi + Rfh;
                        point[n].Twinner = point[n].air.T + logAvg * (Ui + Rtub) / Rtot;
                    }
                    FluidMixtures.MixtureData mixtureData2 = new FluidMixtures.MixtureData();
                    mixtureData2.T = point[n].Twinner;
                    FluidMixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, mixtureData2);
                    // The Prandtl ratio exponent 0.11 applies only to oil. The viscosity ratio
                    // BeaunackerExpansionPL is set for all three cases that reach this block;
                    // otherwise both stay 1.0.
                    if (fluid.IsOil)
                        BeaunackerExpansionHT = Math.Pow(Pr_tm / mixtureData2.Pr, 0.11);
                    BeaunackerExpansionPL = dynVisc_tm / mixtureData2.mu;
                }
                #endregion Condition for fluid
                #region Turbulator Twisted Tape
                // The twisted-tape path stores its Nusselt number directly; it neither uses nor
                // sets TurbulatorTTeffect.
                if (coil.TurbulatorTwistedTape.IsTwistedTape) {
                    FluidMixtures.MixtureData TfluidCorrected_plus1 = new FluidMixtures.MixtureData();
                    // Properties at 1 K above and below the bulk temperature give a central
                    // difference of density.
                    TfluidCorrected_plus1.T = TLogAvgCorrected - 273.15 + 1;
                    FluidMixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, TfluidCorrected_plus1);
                    double rho_I = TfluidCorrected_plus1.rho; // Inner density
                    FluidMixtures.MixtureData TfluidCorrected_minus1 = new FluidMixtures.MixtureData();
                    TfluidCorrected_minus1.T = TLogAvgCorrected - 273.15 - 1;
                    FluidMixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, TfluidCorrected_minus1);
                    double rho_O = TfluidCorrected_minus1.rho; // Outer density
                    // Vt groups the mass flow per circuit, Cp, conductivity, coil length and pass
                    // count into one dimensionless value for the laminar swirl correlation.
                    double Vt = (fluid.mf / coil.circuitCount) * Cp_tm / (K_tm * coil.length * coil.passCount);
                    // Density change over the 2 K span, divided by twice the bulk density, so it
                    // is a relative change per kelvin.
                    double Ddensity = (rho_O - rho_I) / (density_tm * 2); // Density Differential Number
                    double Pitch = coil.TurbulatorTwistedTape.Pitch / coil.tubeDiameterInternal; // Twister Coefficient Pitch (TT)
                    // Swirl number grows with Re, falls with the square root of the relative
                    // pitch, and rises with tape thickness through the blockage term.
                    double Tst = Re / Math.Pow(Pitch, 0.5) * (Math.PI / (Math.PI - (4 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal))) * Math.Pow(1 + Math.Pow(Math.PI / (2.0 * Pitch), 2.0), 0.5); // Swrl Number by Manglik
                    // The tape's cross-section, thickness times internal diameter, is removed from
                    // the tube flow area. This raises the velocity and the Reynolds number used in
                    // the laminar branch.
                    double Freearea = (coil.tubeFactors.Ai / Power(10, 6)) - (coil.TurbulatorTwistedTape.Thickness * coil.tubeDiameterInternal);
                    double VelocityInTT = Vtm / (coil.circuitCount * Freearea);
                    double ReTT = VelocityInTT * coil.tubeDiameterInternal * density_tm / dynVisc_tm; // Reynolds number
                    // M combines gravity, density squared, the cube of the diameter, Ddensity, the
                    // wall-to-bulk temperature gap and Pr, over viscosity squared, to bring free
                    // convection into the laminar correlation.
                    double M = GravityConstant * Math.Pow(density_tm, 2.0) * Math.Pow(coil.tubeDiameterInternal, 3.0) * Ddensity * Math.Abs(point[n].Twinner - mixtureData.T) * Pr_tm / Math.Pow(dynVisc_tm, 2.0); //Rayleigh Number
                    double NuSwrl = 0;
                    // The branches are checked in order. If Tst ≤ 1400 and Re > 10000 both hold,
                    // the turbulent result overwrites the laminar one.
                    if (Tst <= 1400.0) {
                        NuSwrl = 4.612 * Math.Pow(Math.Pow(Math.Pow(1 + 0.0951 * Math.Pow(Vt, 0.894), 2.5) + 6.413 * Math.Pow(10, -9) * Math.Pow(Tst * Math.Pow(Pr_tm, 0.391), 3.835), 2.0) + 2.132 * Math.Pow(10, -14) * Math.Pow(ReTT * M, 2.23), 0.1) * Math.Pow(BeaunackerExpansionPL, 0.14);
                    }
                    if (Re > 10000) {
                        NuSwrl = 0.023 * Math.Pow(Re, 0.8) * Math.Pow(Pr_tm, 0.4) * Math.Pow(Math.PI / (Math.PI - (4 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal)), 0.8) *
                            Math.Pow((Math.PI + 2.0 - 2.0 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal) / (Math.PI - 4 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal), 0.2) * Math.Pow(BeaunackerExpansionPL, 0.3) * (1 + 0.769 / Pitch);
                    }
                    // Between the two regimes the value is blended linearly in Re from the laminar
                    // result at Tst = 1400 to the turbulent result at Re = 10000.
                    if ((Tst > 1400.0) && (Re <= 10000)) {
                        // Tst10000 is the Reynolds number at which the swirl-number formula above
                        // gives exactly 1400. It is found by solving that formula for Re.
                        double Tst10000 = 1400.0 * Math.Pow(Pitch, 0.5) / (Math.PI / (Math.PI - (4 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal)) * Math.Pow(1 + Math.Pow(Math.PI / (2.0 * Pitch), 2.0), 0.5));

                        double NuSwrl1400 = 4.612 * Math.Pow(
                            Math.Pow(Math.Pow(1 + 0.0951 * Math.Pow(Vt, 0.894), 2.5) + 6.413 * Math.Pow(10, -9) * Math.Pow(1400 * Math.Pow(Pr_tm, 0.391), 3.835), 2) +
                            2.132 * Math.Pow(10, -14) * Math.Pow(ReTT * M, 2.23), 0.1) * Math.Pow(BeaunackerExpansionPL, 0.14);

                        double NuSwrl10000 = 0.023 * Math.Pow(10000, 0.8) * Math.Pow(Pr_tm, 0.4) * Math.Pow(Math.PI / (Math.PI - (4 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal)), 0.8) *
                            Math.Pow(
                                (Math.PI + 2 - 2 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal) /
                                (Math.PI - 4 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal), 0.2) * Math.Pow(BeaunackerExpansionPL, 0.3) * (1 + 0.769 / Pitch);

                        // At Re = Tst10000 this yields NuSwrl1400, and at Re = 10000 it yields
                        // NuSwrl10000. Halfway between them it gives the mean of the two.
                        NuSwrl = NuSwrl10000 - (10000 - Re) * (NuSwrl10000 - NuSwrl1400) / (10000 - Tst10000);

                    }
                    // Nu is stored on the interval's inlet point, point[n-1], and not on point[n].
                    point[n - 1].fluid.Nu = NuSwrl;
                } else if (coil.TurbulatorWireMatrix.IsWireMatrix) {
                    double wireMatrixturbulator = 0;
                    // If several TD flags are set, the last one checked wins: TD6 over TD4 over
                    // TD2. With none set the factor stays 0.
                    if (coil.TurbulatorWireMatrix.TD2) {
                        wireMatrixturbulator = 0.3692 * Math.Pow(Re, 0.5956);
                    }
                    if (coil.TurbulatorWireMatrix.TD4) {
                        wireMatrixturbulator = 0.3939 * Math.Pow(Re, 0.6273);
                    }
                    if (coil.TurbulatorWireMatrix.TD6) {
                        wireMatrixturbulator = 0.781 * Math.Pow(Re, 0.5791);
                    }
                    // Kept for the wire-matrix step after the correlation branches, where it
                    // becomes hFluid and Nu.
                    TurbulatorTTeffect = wireMatrixturbulator;
                } else {
                    #region Using Seider-Tate correlation to calculate
                    // Plain-tube path: a laminar blend and a turbulent value are computed and the
                    // larger is used.
                    double Nu1 = 0; //Stable viscosity
                    double Nu2 = 0; //Unstable viscosity
                    double Nu3 = 3.66; //Nu for laminar flow
                    // Nu4 and Nu5 are entrance-length terms driven by Re·Pr·d/L, with Nu5 also
                    // weighted by a Prandtl factor.
                    double Nu4 = 1.615 * Power(Re * Pr_tm * coil.tubeDiameterInternal / coil.length, 0.3333333333333333);
                    double Nu5 = Power(2 / (1 + 22 * Pr_tm), 1.0 / 6.0) * Power(Re * Pr_tm * coil.tubeDiameterInternal / coil.length, 0.5);
                    // The exponent 3/9 is a cube root, so Nu1 is the cube-root sum of cubes of the
                    // laminar parts. The 0.7 pair offsets Nu4, and the result is scaled by the oil
                    // Prandtl ratio.
                    Nu1 = Power(Power(Nu3, 3) + Power(0.7, 3) + Power(Nu4 - 0.7, 3) + Power(Nu5, 3), 3.0 / 9.0) * BeaunackerExpansionHT;
                    // Nu_02 = (1.8·log10 Re − 1.5)^-2 serves as the friction factor of the
                    // turbulent formula.
                    double Nu_01 = 1.8 * Math.Log10(Re) - 1.5;
                    double Nu_02 = Power(Nu_01, -2);
                    // The (Re − 1000) factor makes Nu2 negative below Re = 1000, so the Math.Max
                    // below then picks the laminar Nu1.
                    Nu2 = (1 + Power(coil.tubeDiameterInternal / coil.length, 2.0 / 3.0)) * (Nu_02 / 8) * (Re - 1000) * Pr_tm / (1 + 12.7 * Power(Nu_02 / 8, 0.5) * (Power(Pr_tm, 2.0 / 3.0) - 1)) * BeaunackerExpansionHT;
                    point[n - 1].fluid.Nu = Math.Max(Nu1, Nu2);
                    #endregion Using Seider-Tate correlation to calculate
                }
                #endregion Turbulator
                #region WireMatrix heat transfer
                // For wire matrix, Nu is set to TurbulatorTTeffect·Pr^(1/3)·(viscosity
                // ratio)^0.14. The general Nu·K/d step that follows then reproduces the same
                // hFluid set here.
                if (coil.TurbulatorWireMatrix.IsWireMatrix) {
                    interval[n - 1].hFluid = TurbulatorTTeffect * K_tm * Math.Pow(Pr_tm, 0.3333333333333333) * Math.Pow(BeaunackerExpansionPL, 0.14) / coil.tubeDiameterInternal;
                    point[n - 1].fluid.Nu = TurbulatorTTeffect * Math.Pow(Pr_tm, 0.3333333333333333) * Math.Pow(BeaunackerExpansionPL, 0.14);
                }
                #endregion WireMatrix heat transfer
                // fluid side heat transfer rate
                interval[n - 1].hFluid = point[n - 1].fluid.Nu * K_tm / coil.tubeDiameterInternal;
                // Internal tube grooving
                if (coil.tubeIsGrooved == true) {
                    // Internal grooves are treated as small fins: efinh is an effective fin height
                    // built from df and ds, divided by 1000.
                    double efinh = (coil.tubeFactors.df * 3.00 / 4.00 + coil.tubeFactors.ds * 4) / 1000.00;
                    // Fin parameter m·L for a fin of height efinh with film coefficient hFluid and
                    // tube conductivity tubeK.
                    double fin_m = efinh * Math.Pow(2 * interval[n - 1].hFluid / coil.tubeK / efinh, 0.5);
                    double fin_efficiency = Math.Tanh(fin_m) / fin_m;
                    // Only the ungrooved share of area is penalised by the fin inefficiency.
                    // Example: efficiency 0.9 and Fr/Fi 0.5 give hFluid × 0.95.
                    interval[n - 1].hFluid = interval[n - 1].hFluid * (1 - (1 - fin_efficiency) * coil.tubeFactors.Fr / coil.tubeFactors.Fi);
                }
            }//for
        }//FluidSideHeatTransfer()
        /// <summary>
        /// Marches downstream: each outlet humidity point[n].air.w becomes the inlet of the next
        /// interval. The condensation flags set here are read by AirSideHeatTransfer.
        /// </summary>
        private void MoistureContents(Air air, PointData[] point, IntervalData[] interval, int NrOfIntervals) {
            for (int n = 1; n < NrOfIntervals + 1; n++) {
                // wo is the saturated humidity at the outlet air temperature.
                double Psat_Twinner = AirCalculations.Pws(point[n].air.T_K);
                double wo = AirCalculations.w(Psat_Twinner, air.Patmosphere);
                double DryLength = point[n - 1].air.w - point[n - 1].trx_humidityS;
                // rSat is how far the air has cooled from its inlet temperature toward trx. wSat
                // moves humidity the same share toward trx_humidityS. Example: 30 → 20 °C with trx
                // 10 gives 0.5, and w 0.015 with trx_humidityS 0.009 gives wSat 0.012.
                double rSat = (point[n - 1].air.T - point[n].air.T) / (point[n - 1].air.T - point[n - 1].trx);
                double wSat = point[n - 1].air.w - DryLength * rSat;
                double wInput = point[n - 1].air.w;
                double wmax = Math.Min(wo, wSat);
                // The outlet humidity is the smallest of the saturation limit, the line value and
                // the inlet humidity, so it never rises across an interval.
                point[n].air.w = Math.Min(wmax, wInput);
                // Condensation means the humidity dropped. It is counted as frost when trx is at
                // or below 0.001.
                bool condensation = point[n - 1].air.w > point[n].air.w;
                bool Temperaturepresence = point[n].trx > 0.001;
                interval[n - 1].condensation = condensation;
                interval[n - 1].frost = condensation && (!Temperaturepresence);
            }//for
        }//MoistureContents()
        /// <summary>
        /// For each interval, builds hAir1 from a fin correlation and hAir2 from a tube-bank
        /// correlation, each scaled by fin surface efficiency. It blends them into hAir; louvred
        /// fins replace that blend, and alfaAir = 1/hAir.
        /// </summary>
        private void AirSideHeatTransfer(int NrOfIntervals, PointData[] point, IntervalData[] interval, Air air, CoilProperties coil) {
            // Bare-tube outer area from outer diameter and total tube length; the ratio of
            // externalAreaTotal to it enters the wet and tube-bank correlations.
            double OUTER_SURFACE_AREA_No_Fins = pi * coil.tubeDiameter.OuterDiameter * coil.tubeLengthTotal; //Outer surface area of the tube with no fins
            for (int n = 1; n < NrOfIntervals + 1; n++) {
                double T_Avg_K = (point[n].air.T_K + point[n - 1].air.T_K) / 2;
                double T_Twinner = -1.0, Rho_Twinner = -1.0, Mu_Twinner = -1.0, K_Twinner = -1.0, Cp_Twinner = -1.0;
                // Cooler-type coils fetch FluidMixtures properties for ID 0, ratio 0. The average
                // temperature is clamped to at least 273.17 K before lookup; these values are
                // blended into the air properties when the interval condenses.
                if (coil.type == CoilType.Cooler || coil.type == CoilType.Evaporator || coil.type == CoilType.PumpedEvaporator) {
                    T_Twinner = T_Avg_K;
                    if (T_Twinner <= 273.170)
                        T_Twinner = 273.170;
                    FluidMixtures.MixtureData mixtureData = new FluidMixtures.MixtureData();
                    mixtureData.T = T_Twinner - 273.15;
                    FluidMixtures.GetMixtureDataAllVariables(0, 0, mixtureData);
                    Rho_Twinner = mixtureData.rho;
                    Mu_Twinner = mixtureData.mu;
                    K_Twinner = mixtureData.K;
                    Cp_Twinner = mixtureData.Cp;
                }//if coolt.type == cooler || evaporator || pumpedevaporator
                // For coils other than Heater, OilCooler and Condenser, the mean humidity is
                // capped at saturation for the average temperature.
                double Psat_T_avg_K = AirCalculations.Pws(T_Avg_K); //Saturation pressure of water at avg temp in K
                double moisture_content_avg = (point[n - 1].air.w + point[n].air.w) / 2;
                double wo = AirCalculations.w(Psat_T_avg_K, air.Patmosphere); //Moisture content of saturated air at avg temp
                if (coil.type != CoilType.Heater && coil.type != CoilType.OilCooler && coil.type != CoilType.Condenser)
                    moisture_content_avg = Math.Min(moisture_content_avg, wo);
                //The humidity could be saturated in the last heat exchanger. Hence the condition is used to take under consideration the saturation
                RefpropInterpolation.RefrigerantData airData = new RefpropInterpolation.RefrigerantData();
                // Viscosity and conductivity come from the refpropObject lookup at the average
                // temperature and atmospheric pressure.
                airData.P = air.Patmosphere;
                airData.T = T_Avg_K - 273.15;
                refpropObject.TemperaturePressure(1, airData);
                // Cp is taken as the secant enthalpy change over the temperature change of the
                // interval.
                double airCp = (point[n - 1].air.H - point[n].air.H) / (point[n - 1].air.T - point[n].air.T);
                double airMu = airData.mu;
                // Ideal-gas density with a humidity correction; (1+w) and the molar-mass ratio
                // shift the value as vapour is added.
                double airRhogas = 28.96 * air.Patmosphere / 8314.41 / T_Avg_K * (moisture_content_avg + 1) / (1 + moisture_content_avg * 28.96 / 18.02);
                double airK = airData.k;
                // This is a volumetric flow in m³/s. Dividing by faceAreaTotal
                // turns it into face velocity G.
                double airVolumeFlow = air.mf * (1 + moisture_content_avg) / airRhogas;
                double factorMoist;
                #region Effectiveness correction when condensation and fluid is cooler, evaporator or pumpedEvaporator
                // For condensing cooler-type coils, Cp and viscosity are mass-weighted with
                // ratio_moist. Density is weighted by the volume share Ratio_Vwater.
                if (interval[n - 1].condensation && (coil.type == CoilType.Cooler || coil.type == CoilType.Evaporator || coil.type == CoilType.PumpedEvaporator)) {
                    double ratio_moist = point[n - 1].air.w - point[n].air.w;
                    airCp = airCp * (1.0 - ratio_moist) + Cp_Twinner * ratio_moist;
                    airMu = airMu * (1 - ratio_moist) + Mu_Twinner * ratio_moist;
                    double Ratio_Vwater = ratio_moist / (Rho_Twinner) / ((1 - ratio_moist) / (airRhogas) + ratio_moist / Rho_Twinner);
                    airRhogas = (1 - Ratio_Vwater) * airRhogas + Ratio_Vwater * Rho_Twinner;
                    double Frost_factor = 1.0;
                    // Conductivity weight rises with the humidity drop and levels off at 0.04.
                    // Example: a drop of 0.004 gives 0.04·(1 − e^-1) ≈ 0.025. Frost_factor is
                    // fixed at 1.0.
                    factorMoist = Frost_factor * 0.040 * (1.0 - Math.Exp(-ratio_moist / 0.004));
                    airK = airK * (1 - factorMoist) + K_Twinner * factorMoist;
                }
                #endregion
                // G is the face velocity, which drives the fin Reynolds number based on coil.l and
                // coil.fi.
                double G = airVolumeFlow * (1.0 / coil.faceAreaTotal);
                double REVDI = G * coil.l * airRhogas / (coil.fi * airMu);
                double Pr = airMu * airCp / airK;
                // Laminar and turbulent plate terms are combined by root-sum-square plus 0.3. The
                // result is scaled by fk, factorHeatTransfer and airK/l to give hAir1.
                double NuP = 0.664 * Power(REVDI, 0.5) * Power(Pr, 1.0 / 3.0);
                double NuT = 0.037 * Power(REVDI, 0.8) * Pr / (1 + 2.443 * Power(REVDI, -0.1) * (Power(Pr, 2.0 / 3.0) - 1.0));
                double NuC = 0.3 + Power(Power(NuP, 2) + Power(NuT, 2), 0.5);
                double NuCa = coil.fk * NuC;
                interval[n - 1].hAir1 = coil.factorHeatTransfer * NuCa * airK / coil.l; //sensible heat fin side
                double T_MEAN_AIR_FLM, NU_REC;
                // Wet Cooler intervals multiply hAir1 by NU_OL, which adds hfg times the humidity
                // excess over trx_humidityS. That excess is divided by NU_MS and the enthalpy gap
                // to saturated air at trx.
                if (interval[n - 1].condensation && coil.type == CoilType.Cooler) {
                    T_MEAN_AIR_FLM = 0.0239 * coil.rowCount + 0.4332;
                    NU_REC = 0.0321 * coil.rowCount + 0.0747;
                    // The two XL/OD terms share a sign, so together they act as one −0.03272·XL/OD
                    // term.
                    double B = -0.01833 * coil.rowCount + 0.194 * coil.finPitch / coil.tubeDiameter.OuterDiameter - 0.0026 * coil.geometryType.XL / coil.tubeDiameter.OuterDiameter - 0.03012 * coil.geometryType.XL / coil.tubeDiameter.OuterDiameter + 0.0418;
                    double mf = G * coil.tubeDiameter.OuterDiameter * airRhogas / airMu;
                    double NU_MS = 2.28 * Power(coil.rowCount, 0.2393) * Power(coil.finPitch / coil.tubeDiameter.OuterDiameter, T_MEAN_AIR_FLM) * Power(coil.externalAreaTotal / OUTER_SURFACE_AREA_No_Fins, NU_REC) * Power(mf, B);
                    // NU_MS depends on row count, fin pitch, area ratio and a Reynolds number on
                    // the outer diameter. That Reynolds number is held in the local named mf.
                    double NU_OL = 1.0 + point[n - 1].hfg / NU_MS * (point[n - 1].air.w - point[n - 1].trx_humidityS) / (point[n - 1].air.H - AirCalculations.H(point[n - 1].trx + 273.15, point[n - 1].trx_humidityS));
                    interval[n - 1].hAir1 = interval[n - 1].hAir1 * NU_OL;
                }
                // Every fin efficiency below is multiplied by 0.98.
                double xi = 0.98;
                double APX;
                #region Calculation of Xm
                // APX is the equivalent-to-tube radius ratio from tube pitches. RMX turns it into
                // the effective fin height (radius·(APX − 1)·(1 + 0.35·ln APX)).
                APX = 1.28 * (coil.geometryType.XL / coil.tubeDiameter.OuterDiameter) * Power(coil.geometryType.XT / coil.geometryType.XL - 0.2, 0.5);
                #endregion Calculation of Xm
                double RMX = coil.tubeDiameter.OuterDiameter / 2 * (APX - 1) * (1 + 0.35 * Math.Log(APX));
                double buf1 = coil.finThickness + 2 * coil.finCoatingThickness;
                // buf1 is fin plus coating thickness; buf2 is an effective conductivity with fin
                // and coating in series.
                double buf2 = buf1 / (coil.finThickness / coil.finK + 2 * coil.finCoatingThickness / Power(coil.finCoatingK * coil.finK * coil.finK, 0.3333333333333333));
                double XI = RMX * Power(2 * interval[n - 1].hAir1 / (buf2 * buf1), 0.5);
                // Fin efficiency tanh(X)/X with X = RMX·sqrt(2h/(k·t)).
                double EFINV = Math.Tanh(XI) / XI * xi;
                double Area_No_Fin = 2 * (coil.geometryType.XT * coil.geometryType.XL - Power(coil.tubeDiameter.OuterDiameter, 2) * pi / 4);
                double Area_With_Fin = 2 * (coil.geometryType.XT * coil.geometryType.XL - Power(coil.tubeDiameter.OuterDiameter, 2) * pi / 4) + coil.tubeDiameter.OuterDiameter * pi * (coil.finPitch - (coil.finThickness + 2 * coil.finCoatingThickness));
                // Surface efficiency 1 − (Area_No_Fin/Area_With_Fin)·(1 − η). Area_With_Fin adds
                // the tube surface exposed between fins to Area_No_Fin.
                double ETA_OV = 1 - Area_No_Fin / Area_With_Fin * (1.0 - EFINV);
                interval[n - 1].hAir1 *= ETA_OV;

                #region Latent Heat Transfer Coefficient
                // Velocity through the minimal face area, used for the tube-bank Reynolds number
                // and later for the louvred coefficient.
                double W_COTR = air.mf / (airRhogas * coil.faceAreaMinimal);
                double REDO = W_COTR * coil.tubeDiameter.OuterDiameter * airRhogas / airMu;
                double C1;
                // Tube-bank constant: inline 0.10 up to 3 rows, else 0.22. Staggered 0.33 up to 2
                // rows, 0.36 at 3, else 0.38.
                if (coil.geometry.TubePattern == Database.TubePatternType.Inline) {
                    if (coil.rowCount <= 3)
                        C1 = 0.10;
                    else
                        C1 = 0.22;
                } else {
                    if (coil.rowCount <= 2)
                        C1 = 0.33;
                    else if (coil.rowCount == 3)
                        C1 = 0.36;
                    else
                        C1 = 0.38;
                }
                OUTER_SURFACE_AREA_No_Fins = pi * coil.tubeDiameter.OuterDiameter * coil.tubeLengthTotal;
                double NUHTDOT = C1 * Power(REDO, 0.6) * Power(coil.externalAreaTotal / OUTER_SURFACE_AREA_No_Fins, -0.15) * Power(Pr, 1.0 / 3.0);
                interval[n - 1].hAir2 = coil.factorHeatTransfer * NUHTDOT * airK / coil.tubeDiameter.OuterDiameter;
                #endregion Latent Heat Transfer Coefficient
                #region Condenser Correction
                double XMM;
                // Only condensers recompute APX from the pitch layout. Other coils keep the
                // earlier APX, so hAir2 is derated with the same fin geometry as hAir1.
                if (coil.type == CoilType.Condenser) {
                    if (coil.geometry.TubePattern == Database.TubePatternType.Inline) {
                        // Calculation of Xm for the condenser
                        if (coil.geometryType.XT >= coil.geometryType.XL)
                            APX = 1.28 * (coil.geometryType.XL / coil.tubeDiameter.OuterDiameter) * Power(coil.geometryType.XT / coil.geometryType.XL - 0.2, 0.5);
                        else
                            APX = 1.28 * (coil.geometryType.XT / coil.tubeDiameter.OuterDiameter) * Power(coil.geometryType.XL / coil.geometryType.XT - 0.2, 0.5);
                    } else {
                        XMM = Math.Pow(Math.Pow(coil.geometryType.XT / 2, 2) + Math.Pow(coil.geometryType.XL, 2), 0.5);
                        if (coil.geometryType.XL >= coil.geometryType.XT / 2)
                            //Calculation of Xm for the condenser
                            APX = 1.27 * (coil.geometryType.XT / coil.tubeDiameter.OuterDiameter) * Power(XMM / coil.geometryType.XT - 0.3, 0.5);
                        else
                            APX = 1.27 * (2 * coil.geometryType.XL / coil.tubeDiameter.OuterDiameter) * Math.Pow(XMM / 2 / coil.geometryType.XL - 0.3, 0.5);
                    }
                }
                // RMX from this APX is also what the louvred path below uses.
                RMX = coil.tubeDiameter.OuterDiameter / 2 * (APX - 1) * (1 + 0.35 * Math.Log(APX));
                XI = RMX * Power(2 * interval[n - 1].hAir2 / (buf2 * buf1), 0.5);
                EFINV = Math.Tanh(XI) / XI * xi;
                ETA_OV = 1 - Area_No_Fin / Area_With_Fin * (1.0 - EFINV);
                interval[n - 1].hAir2 = ETA_OV * interval[n - 1].hAir2;
                #endregion Condenser Correction
                double Latent, Sensible;
                // Latent weights hAir1 and Sensible weights hAir2. Staggered Cooler, Heater,
                // OilCooler and Condenser coils default to 8:1, others to 1:1, unless
                // givenVDIratio supplies c1 and c2. Example: 60 and 42 at 8:1 give (480 + 42)/9 =
                // 58.
                if (!coil.givenVDIratio) {
                    if (coil.type == CoilType.Cooler || coil.type == CoilType.Heater || coil.type == CoilType.OilCooler || coil.type == CoilType.Condenser) {
                        if (coil.geometry.TubePattern == Database.TubePatternType.Staggered) {
                            Latent = 8;
                            Sensible = 1;
                        } else {
                            Latent = 1;
                            Sensible = 1;
                        }
                    } else {
                        Latent = 1;
                        Sensible = 1;
                    }
                } else {
                    Latent = coil.c1;
                    Sensible = coil.c2;
                }
                //End VDI 2055 differentiation
                interval[n - 1].hAir = (Latent * interval[n - 1].hAir1 + Sensible * interval[n - 1].hAir2) / (Latent + Sensible);
                // These four geometry IDs get a 10% higher coefficient.
                if (coil.geometry.ID == 60 || coil.geometry.ID == 61 || coil.geometry.ID == 41 || coil.geometry.ID == 42) {
                    interval[n - 1].hAir = interval[n - 1].hAir * 1.1;
                }
                #region IF-Air-side heat transfer
                // Louvred fins discard the blended hAir and recompute it from a louvre
                // correlation, then derate it by fin efficiency.
                if (coil.fin.type == Database.FinType.Louvred) {
                    #region Coefficient-Louvred Fins
                    double LOUVEREDLENGTH = 0.0, LOUVERPITCH = 0.0;
                    // Louvre length and pitch depend on the geometry name; only their ratio enters
                    // the correlation.
                    if (coil.geometryType.name == ("F25x22")) {
                        LOUVEREDLENGTH = 0.0018;
                        LOUVERPITCH = 0.00216;
                    } else if (coil.geometryType.name == ("F32x28")) {
                        LOUVEREDLENGTH = 0.00225;
                        LOUVERPITCH = 0.0012;
                    } else if (coil.geometryType.name == ("F38x33")) {
                        LOUVEREDLENGTH = 0.0035;
                        LOUVERPITCH = 0.00171;
                    }
                    double XD = coil.geometryType.XT - coil.tubeDiameter.OuterDiameter;
                    //Width of passage
                    double finSpacing = coil.tubeDiameter.OuterDiameter + 2 * coil.finThickness;
                    // Reynolds number for louvers
                    double RE = G * finSpacing * airRhogas / airMu;
                    // Exponents of the low-Re form (FK1–FK3, BEPSI) and of the high-Re form
                    // (BEPSI1, BFUN, BFUNMIN, BFUN1). All depend on Reynolds number, row count,
                    // pitch ratios and the louvre ratio.
                    double FK2 = -0.991 - 0.1055 * Power(coil.geometryType.XL / coil.geometryType.XT, 3.1) * Math.Log(LOUVERPITCH / LOUVEREDLENGTH);
                    double FK1 = -0.7344 + 2.1059 * Power(coil.rowCount, 0.55) / (Math.Log(RE) - 3.2);
                    double FK3 = 0.08485 * Power(coil.geometryType.XL / coil.geometryType.XT, -4.4) * Power(coil.rowCount, -0.68);
                    double BEPSI = -0.1741 * Math.Log(coil.rowCount);
                    double BEPSI1 = -0.6027 + 0.02593 * Power(coil.geometryType.XL / coil.tubeDiameterHydraulicAirSide, 0.52) * Power(coil.rowCount, -0.5) * Math.Log(LOUVERPITCH / LOUVEREDLENGTH);
                    double BFUN = -0.4776 + 0.40774 * Power(coil.rowCount, 0.7) / (Math.Log(RE) - 4.4);
                    double BFUNMIN = -0.58655 * Power(coil.finPitch / coil.tubeDiameterHydraulicAirSide, 2.3) * Power(coil.geometryType.XL / coil.geometryType.XT, -1.6) * Power(coil.rowCount, -0.65);
                    double BFUN1 = 0.0814 * (Math.Log(RE) - 3);
                    double NU = 0.00, NU_A = 1;
                    // F32x28 is scaled by 1.22 above Re 800 and by 1.35 below it.
                    if (coil.geometryType.name == ("F32x28")) {
                        NU_A = 1.22;
                    }
                    // Reynolds number 800 on the passage width selects the correlation.
                    if (RE < 800) {
                        NU = 14.3117 * Power(RE, FK2) * Power(coil.finPitch / finSpacing, FK1) * Power(LOUVERPITCH / LOUVEREDLENGTH, FK3) * Power(coil.finPitch / coil.geometryType.XL, BEPSI) * Power(coil.geometryType.XL / coil.geometryType.XT, -1.724);
                        if (coil.geometryType.name == ("F32x28")) NU_A = 1.35;
                        NU = NU * NU_A;
                    } else {
                        NU = 1.1373 * Power(RE, BEPSI1) * Power(coil.finPitch / coil.geometryType.XL, BFUN) * Power(LOUVERPITCH / LOUVEREDLENGTH, BFUNMIN) * Power(coil.geometryType.XL / coil.geometryType.XT, BFUN1) * Power(coil.rowCount, 0.3545);
                        NU = NU * NU_A;
                    }
                    // NU is used as a Colburn factor: h = NU·ρ·velocity·Cp/Pr^(2/3).
                    interval[n - 1].hAir = NU * airRhogas * W_COTR * airCp / Power(Pr, 2.0 / 3.0);
                    // Calculation of efficiency for cooler
                    XI = RMX * Power(2 * (interval[n - 1].hAir) / (buf2 * buf1), 0.5);
                    // Same efficiency chain as before, now applied to the louvred coefficient with
                    // the RMX set above.
                    EFINV = Math.Tanh(XI) / XI * xi;
                    Area_No_Fin = 2 * (coil.geometryType.XT * coil.geometryType.XL - Power(coil.tubeDiameter.OuterDiameter, 2) * pi / 4);
                    Area_With_Fin = 2 * (coil.geometryType.XT * coil.geometryType.XL - Power(coil.tubeDiameter.OuterDiameter, 2) * pi / 4) + coil.tubeDiameter.OuterDiameter * pi * (coil.finPitch - (coil.finThickness + 2 * coil.finCoatingThickness));
                    ETA_OV = 1 - Area_No_Fin / Area_With_Fin * (1.0 - EFINV);
                    interval[n - 1].hAir *= ETA_OV;
                    #endregion
                }//if condition
                #endregion
                // alfaAir stores the air-side resistance, the reciprocal of the final hAir.
                interval[n - 1].alfaAir = 1.0 / interval[n - 1].hAir;
            }//for
        }//AirSideHeatTransfer()
        /// <summary>
        /// For each interval, kge is the non-air share of the total thermal resistance, raised to
        /// e⁴, where e comes from HXEfficiency.
        /// </summary>
        private void CoolingGradientCalculation(int NrOfIntervals, PointData[] point, IntervalData[] interval, CoilProperties coil) {
            for (int n = 1; n < NrOfIntervals + 1; n++) {//cooling gradiant from interval for air
                double d = 0, f = 0, e = 0, eta_hx = 0;
                // Of the HXEfficiency outputs, only e is used here.
                HXEfficiency(coil, out d, out f, out e, out eta_hx);
                double c = Power(e, 4);
                double TEST_A = 1 / interval[n - 1].hAir;
                double TEST_TUB = coil.tubeResistanceZeller;
                double TEST_H = coil.areaRatio / interval[n - 1].hFluid;
                double TEST_FI = coil.areaRatio * coil.foulingFactorInside;
                double TEST_KL = TEST_A + TEST_TUB + TEST_H + coil.foulingFactorOutside + TEST_FI;
                // Example: air resistance 0.02 and other resistances totalling 0.005 give
                // 0.005/0.025 = 0.2. With e = 1 it stays 0.2; with e = 0.9 the exponent 0.656
                // raises it to about 0.35.
                interval[n - 1].kge = (TEST_KL - TEST_A) / TEST_KL;
                interval[n - 1].kge = Power(interval[n - 1].kge, c);
            }//cooling gradiant from interval ends
        }//CoolingGradientCalculation()
        #endregion Local Methods
    } //CoilNEW
} //namespace
