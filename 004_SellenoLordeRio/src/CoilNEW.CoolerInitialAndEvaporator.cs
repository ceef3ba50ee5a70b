/*
 * Computes air-side and fluid-side heat transfer coefficients, overall conductance and a cooling
 * gradient for the first interval of a finned-tube coil, and adds evaporator helpers: a first
 * guess of outlet conditions, an iterative update of the air outlet temperature driven by surface
 * reserve, an air-side pressure drop averaged over intervals, and refrigerant-side pressure drops
 * for the superheated and two-phase zones. The "Initial" air and fluid methods fill
 * interval[0].hAir and interval[NrOfIntervals - 1].hFluid, which the overall-coefficient and
 * cooling-gradient methods then read, so those two must run first. TwoPhaseFluidSidedPTube sets
 * total.requiredSurface, which SuperHeatingFluidSidedPTube divides by.
 */
using System;

namespace Selleno.LordeRio
{
    /// <summary>
    /// Calculator for a heat exchanger. 
    /// </summary>
    public partial class CoilNEW : Coil_Interface
    {
        #region Private Functions
        /// <summary>
        /// Builds interval[0].hAir from the inlet air state in point[0] by two correlations: a
        /// flow-length Nusselt blend with a row correction, and a tube-diameter correlation. Each
        /// is reduced by its own surface efficiency, and the two are then averaged with weights aC1
        /// and aC2. Only point[0] and interval[0] are touched. alfaAir ends up as the resistance
        /// 1/hAir.
        /// </summary>
        private void StepByStepAirSideHeatTransferCoolerInitial(int NrOfIntervals, PointData[] point, IntervalData[] interval,
            Air air, CoilProperties coil)
        {
            //Distance between tubes ratios
            double aKvot = coil.geometryType.XT/coil.tubeDiameter.OuterDiameter;
            // aKvot and bKvot are the transverse and longitudinal pitches divided by the tube
            // outer diameter. Both must be positive, or the divisions below give infinity or NaN.
            double bKvot = coil.geometryType.XL/coil.tubeDiameter.OuterDiameter;

            //Reduction factor calculations
            double ksiGamma = 0.0;
            double Psi = 0.0;
            // ksiGamma divides the face velocity in the Reynolds number below. For bKvot >= 1 it
            // also carries the fin gap share (finPitch - finThickness)/finPitch. Example: aKvot =
            // 2, bKvot = 1.5 and a fin share of 0.9 give (1 - pi/8)*0.9 ≈ 0.547.
            if (bKvot >= 1.0)
            {
                ksiGamma = (1.0 - (pi/(4.0*aKvot))) * ((coil.finPitch - coil.finThickness)/coil.finPitch);
            }
            else
            {
                ksiGamma = 1.0 - (pi/(4.0*aKvot*bKvot));
            }

            // alfa and beta only feed Psi in the inline branch; the staggered branch uses bKvot
            // alone.
            double alfa = 0.7*(bKvot/aKvot - 0.3);
            double beta = Power(ksiGamma, 1.5)*Power((bKvot/aKvot+0.7), 2);
            if (coil.geometry.TubePattern == Database.TubePatternType.Inline)
            {
                // Psi weights every row after the first through Cf = (1 + Psi*(rowCount -
                // 1))/rowCount. Example: Psi = 1.2 with 4 rows gives Cf = 4.6/4 = 1.15, and a
                // single row gives Cf = 1 whatever Psi is.
                Psi = 1.0 + alfa/beta;
            }
            else
            {
                Psi = 1.0 + 2.0/(3.0*bKvot);
            }
            //Correction factor
            double Cf = (1.0 + Psi*(coil.rowCount - 1.0))/coil.rowCount;

            // Characteristic flow length
            double flowLength = pi/2.0*coil.tubeDiameter.OuterDiameter;
            // FC is the bare outer tube surface. It is recomputed with the same value before the
            // second correlation uses it.
            double FC = pi*coil.tubeDiameter.OuterDiameter*coil.tubeLengthTotal;

            // Air heat transfer coefficient - dry surfaces.
            double tad = point[0].air.T_K;
            double ccc3 = -1.0, ccc2 = -1.0, ccc1 = -1.0, ccc6 = -1.0, ccc5 = -1.0;
            if (coil.type == CoilType.Cooler || coil.type == CoilType.Evaporator)
            {
                ccc3 = tad;
                if (ccc3 <= 273.17)
                {
                    ccc3 = 273.17;
                }
                FluidMixtures.MixtureData mixData = new FluidMixtures.MixtureData();
                mixData.T = ccc3 - 273.15;
                FluidMixtures.GetMixtureDataAllVariables(0, 0.0, mixData);
                ccc2 = mixData.rho;
                ccc1 = mixData.mu;
                ccc5 = mixData.K;
                ccc6 = mixData.Cp;
            }
            // The saturation humidity ratio u1 at the inlet temperature caps DryRS for every coil
            // type except Heater, so a supersaturated inlet is handled as saturated air.
            double tps = AirCalculations.Pws(tad);
            double DryRS = point[0].air.w;
            double u1 = AirCalculations.w(tps, air.Patmosphere);
            if ( coil.type != CoilType.Heater)
                DryRS = Math.Min(DryRS, u1);
            // Properties at atmospheric pressure and the inlet temperature, converted from kelvin
            // to Celsius, give the Cp, viscosity (w0) and conductivity (xlam) used in Re and Pr.
            RefpropInterpolation.RefrigerantData tadData = new RefpropInterpolation.RefrigerantData();
            tadData.P = air.Patmosphere;
            tadData.T = tad - 273.15;
            refpropObject.TemperaturePressure(1, tadData);
            double springCpDry = tadData.Cp;
            double w0 = tadData.mu;
            // ccc4 serves as the moist-air density: it turns mass flow into volume flow (tarea)
            // and multiplies velocity in Re. Example: Patmosphere = 101325, tad = 293.15 and DryRS
            // = 0 give about 1.204.
            double ccc4 = 28.96*air.Patmosphere/8314.41/tad*(DryRS + 1.0)/(1.0 + DryRS*28.96/18.02);
            double xlam = tadData.k;
            // tarea is the volume flow including vapour (mf*(1 + w)/density), and v2 is that flow
            // spread over the total face area.
            double tarea = air.mf*(1 + DryRS)/ccc4;
            double v2 = tarea*(1.0/coil.faceAreaTotal);

            // Reynolds number.
            double Re = v2*flowLength*ccc4/(ksiGamma*w0);
            // Prandtl number.
            double Pr = w0*springCpDry/xlam;
            // Nusselt Number.
            double Nu1 = 0.664*Math.Pow(Re, 0.5)*Math.Pow(Pr, 1.0/3.0);
            // Nu adds the laminar term Nu1 and the turbulent term Nu2 as a root-sum-of-squares
            // plus 0.3, so whichever is larger dominates. Re uses v2/ksiGamma, the velocity in the
            // reduced free area.
            double Nu2 = 0.037*Math.Pow(Re, 0.8)*Pr/(1.0 + 2.443*Math.Pow(Re, -0.1)*(Math.Pow(Pr, 2.0/3.0) - 1.0));
            double Nu = 0.3 + Math.Pow(Nu1*Nu1 + Nu2*Nu2, 0.5);

            // Convective heat transfer coefficient.
            double tht1 = Cf*Nu;
            // hAir1 is stored before the fin-efficiency step because row reads it there.
            // Afterwards it is multiplied by etat.
            interval[0].hAir1 = coil.factorHeatTransfer*tht1*xlam/flowLength;

            // Fin efficiency.
            double Pfktor = 0.98;
            // mki and phi give an effective fin length. With row = phi*sqrt(2h/(TINFRD*dbq)), the
            // fin efficiency is tanh(row)/row scaled by Pfktor. XT/XL must exceed 0.2 and mki must
            // be positive, or Pow and Log return NaN.
            double mki = 1.28*(coil.geometryType.XL/coil.tubeDiameter.OuterDiameter)*Math.Pow(coil.geometryType.XT/coil.geometryType.XL - 0.2, 0.5);
            double phi = coil.tubeDiameter.OuterDiameter /2.0*(mki - 1.0)*(1.0 + 0.35*Math.Log(mki));
            double dbq = coil.finThickness + 2.0*coil.finCoatingThickness;
            // wRes adds the conduction resistance of the fin to that of two coating layers. TINFRD
            // = dbq/wRes is then an effective conductivity over the whole coated thickness.
            double wRes = coil.finThickness/coil.finK + 2.0*coil.finCoatingThickness/Power(coil.finCoatingK*coil.finK*coil.finK, 1.0/3.0);
            double TINFRD = dbq/wRes;
            double row = phi*Math.Pow(2.0*interval[0].hAir1/(TINFRD*dbq), 0.5);
            // Example: row = 1 gives tanh(1)*0.98 ≈ 0.746. As row shrinks the value tends to 0.98,
            // but row = 0, which happens when hAir1 is 0, yields 0/0.
            double etaf = Math.Tanh(row)/row*Pfktor;

            // Total efficiency.
            double AIBAI1 = 2.0*(coil.geometryType.XT*coil.geometryType.XL - Power(coil.tubeDiameter.OuterDiameter, 2)*pi/4.0);
            // AIBAI1 is the fin area per tube cell (two faces of XT*XL minus the tube hole).
            // AIBAI2 adds the bare tube between fins. etat = 1 - (fin/total)*(1 - etaf). Example:
            // ratio 0.9 and etaf 0.75 give 0.775.
            double AIBAI2 = 2.0*(coil.geometryType.XT*coil.geometryType.XL - Power(coil.tubeDiameter.OuterDiameter, 2)*pi/4.0)
                +coil.tubeDiameter.OuterDiameter*pi*(coil.finPitch - (coil.finThickness+2.0*coil.finCoatingThickness));
            double etat = 1.0 - AIBAI1/AIBAI2*(1.0 - etaf);

            // Corrected convective heat transfer coefficient
            interval[0].hAir1 = interval[0].hAir1*etat;

            // tta is the velocity through faceAreaMinimal, and tta1 is the Reynolds number on the
            // tube outer diameter with that velocity.
            double tta = air.mf/(ccc4*coil.faceAreaMinimal);
            double tta1 = tta*coil.tubeDiameter.OuterDiameter*ccc4/w0;
            double tta2 = 1.0;
            // tta2 is chosen by pattern and row count: inline uses 0.1 up to 3 rows and 0.22
            // beyond; staggered uses 0.33 up to 2 rows, 0.36 for exactly 3 and 0.38 otherwise.
            if (coil.geometry.TubePattern == Database.TubePatternType.Inline)
            {
                if (coil.rowCount <= 3.0)
                    tta2 = 0.1;
                else
                    tta2 = 0.22;
            }
            else
            {
                if (coil.rowCount <= 2.0)
                    tta2 = 0.33;
                else if (coil.rowCount == 3.0)
                    tta2 = 0.36;
                else
                    tta2 = 0.38;
            }

            //Modified areaTotal
            FC = pi*coil.tubeDiameter.OuterDiameter*coil.tubeLengthTotal;
            // thta is a Nusselt number from tta1^0.6, the finned-to-bare area ratio to the power
            // -0.15, and Pr^(1/3). hAir2 uses the tube outer diameter as its length.
            double thta = tta2*Math.Pow(tta1, 0.6)*Math.Pow((coil.externalAreaTotal/FC), -0.15)*Math.Pow(Pr, 1.0/3.0);
            interval[0].hAir2 = coil.factorHeatTransfer*thta*xlam/coil.tubeDiameter.OuterDiameter;

            //Fin efficiency for the second correlation
            if (coil.type == CoilType.Condenser)
            {
                if (coil.geometry.TubePattern == Database.TubePatternType.Inline)
                {
                    if (coil.geometryType.XT >= coil.geometryType.XL)
                        mki = 1.28*(coil.geometryType.XL/coil.tubeDiameter.OuterDiameter)*Math.Pow(coil.geometryType.XT/coil.geometryType.XL - 0.2, 0.5);
                    else
                        mki = 1.28*(coil.geometryType.XT/coil.tubeDiameter.OuterDiameter)*Math.Pow(coil.geometryType.XL/coil.geometryType.XT - 0.2, 0.5);
                }
                else
                {
                    // piden2 is the diagonal pitch to a staggered neighbour, sqrt((XT/2)^2 +
                    // XL^2). The branch takes XT or 2*XL as the reference, whichever is smaller.
                    double piden2 = Math.Pow(Math.Pow(coil.geometryType.XT/2.0, 2.0) + Math.Pow(coil.geometryType.XL, 2.0), 0.5);
                    if (coil.geometryType.XL >= coil.geometryType.XT/2.0)
                        mki = 1.27*(coil.geometryType.XT/coil.tubeDiameter.OuterDiameter)*Math.Pow(piden2/coil.geometryType.XT - 0.3, 0.5);
                    else
                        mki = 1.27*(2.0*coil.geometryType.XL/coil.tubeDiameter.OuterDiameter)*Math.Pow(piden2/2.0/coil.geometryType.XL - 0.3, 0.5);
                }
            }
            phi = coil.tubeDiameter.OuterDiameter/2.0*(mki - 1.0)*(1.0 + 0.35*Math.Log(mki));
            row = phi*Math.Pow(2.0*interval[0].hAir2/(TINFRD*dbq), 0.5);
            etaf = Math.Tanh(row)/row*Pfktor;

            // Corrected convective heat transfer coefficient
            etat = 1.0 - AIBAI1/AIBAI2*(1.0 - etaf);
            interval[0].hAir2 = etat*interval[0].hAir2;

            double aC1 = 0.0;
            double aC2 = 0.0;
            // Unless coil.givenVDIratio is set, staggered Cooler, Heater and Condenser coils
            // weight the first correlation 8:1, and all other cases weight them equally. Example:
            // hAir1 = 50 and hAir2 = 68 at 8:1 give (400 + 68)/9 = 52.
            if (coil.givenVDIratio == false)
            {
                if (coil.type == CoilType.Cooler || coil.type == CoilType.Heater || coil.type == CoilType.Condenser)
                {
                    if (coil.geometry.TubePattern == Database.TubePatternType.Staggered)
                    {
                        aC1 = 8.0;
                        aC2 = 1.0;
                    }
                    else
                    {
                        aC1 = 1.0;
                        aC2 = 1.0;
                    }
                }
                else
                {
                    aC1 = 1.0;
                    aC2 = 1.0;
                }
            }
            else
            {
                // With a given ratio, coil.c1 and coil.c2 are the weights. Their sum is the
                // divisor below, so both being zero gives NaN.
                aC1 = coil.c1;
                aC2 = coil.c2;
            }

            interval[0].hAir = (aC1*interval[0].hAir1 + aC2*interval[0].hAir2)/(aC1 + aC2);

            //Kontroll av tjockleksförändring av vertikala tubrader
            if (coil.geometryID == 60 || coil.geometryID == 61 || coil.geometryID == 41 || coil.geometryID == 42)
            {
                // Only the four listed geometryID values get this 10% increase. It is applied
                // after the weighting, so it scales the combined coefficient.
                interval[0].hAir = interval[0].hAir*1.1;
            }
            // alfaAir holds the air-side resistance, the reciprocal of hAir, and not the
            // coefficient itself.
            interval[0].alfaAir = 1.0/interval[0].hAir;
        }

        /// <summary>
        /// Evaluates fluid properties at point[NrOfIntervals] and writes hFluid and alfaFluid into
        /// the last interval, so NrOfIntervals must be at least 1. The Nusselt number is the larger
        /// of a developing laminar value and a turbulent value.
        /// </summary>
        private void StepByStepFluidSideHeatTransferCoolerInitial(int NrOfIntervals, PointData[] point, IntervalData[] interval, Air air,
            Mixture fluid, CoilProperties coil, TotalData totals)
        {
            FluidMixtures.MixtureData mixData = new FluidMixtures.MixtureData();
            double tim1k = point[NrOfIntervals].fluid.T_K;
            mixData.T = tim1k - 273.15;
            FluidMixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, mixData);
            double vol = mixData.rho;
            double w0k = mixData.mu;
            double pr = mixData.Pr;
            double springCp = mixData.Cp;
            double xlamk = mixData.K;

            //Fluid Reynolds number
            double tvgpg = fluid.mf/vol;
            double faw = pi*coil.tubeDiameterInternal*coil.tubeDiameterInternal/4.0;
            double vfg = tvgpg/(coil.circuitCount*faw);
            double rey = vfg*coil.tubeDiameterInternal*vol/w0k;

            // Fluid Nusselt number
            double fnus1 = 0.0;
            double fnus2 = 0.0;
            double c01 = 3.66;
            // fnus1 takes the cube root of a sum of cubes of 3.66 and the developing-flow terms
            // built from rey*pr*d/length, so the largest term governs.
            double rarg = 1.615*Math.Pow(rey*pr*coil.tubeDiameterInternal/coil.length, 1.0/3.0);
            double ksigamma = Math.Pow((2.0/(1.0 + 22.0*pr)), 1.0/6.0)*Math.Pow((rey*pr*coil.tubeDiameterInternal/coil.length), 0.5);
            fnus1 = Math.Pow((Power(c01, 3) + Power(0.7, 3) + Power((rarg - 0.7), 3) + Power(ksigamma, 3)), 1.0/3.0);
            // ksigamma2 is a friction factor from 1.8*log10(rey) - 1.5; rey = 10000 gives 5.7^-2 ≈
            // 0.0308. Because fnus2 carries (rey - 1000), it turns negative below rey = 1000, and
            // Math.Max then picks fnus1.
            double ksigamma2 = Power(1.8*Math.Log10(rey) - 1.5, -2);
            fnus2 = (1.0 + Power(coil.tubeDiameterInternal/coil.length, 2.0/3.0))*ksigamma2/8.0
                *(rey - 1000.0)*pr/(1.0 + 12.7*Math.Pow(ksigamma2/8.0, 0.5)*(Math.Pow(pr, 2.0/3.0) - 1.0));
            point[NrOfIntervals].fluid.Nu = Math.Max(fnus1, fnus2);   //Select the highest Nusselt number

            // Convective heat transfer coefficient - fluid side.
            interval[NrOfIntervals - 1].hFluid = point[NrOfIntervals].fluid.Nu*xlamk/coil.tubeDiameterInternal;
            // Scaling 1/hFluid by areaRatio refers the inside resistance to the outer surface, the
            // same form as r3 in the overall coefficient.
            interval[NrOfIntervals - 1].alfaFluid = coil.areaRatio/interval[NrOfIntervals - 1].hFluid;
        }

        /// <summary>
        /// U is the reciprocal of the summed resistances referred to the outer surface. Example:
        /// hAir = 50 (0.02), tube 0.0001, areaRatio 20 with hFluid 2000 (0.01) and no fouling give
        /// tr = 0.0301 and U ≈ 33.2.
        /// </summary>
        private void StepByStepOverallHeatTransferCoefficientCoolerInitial(int NrOfIntervals, PointData[] point, IntervalData[] interval, CoilProperties coil)
        {
            // Overall heat transfer coefficient.
            double r1 = 1.0/interval[0].hAir;
            double r2 = coil.tubeResistanceZeller;
            double r3 = coil.areaRatio/interval[NrOfIntervals - 1].hFluid;
            double r5 = coil.areaRatio*coil.foulingFactorInside;
            double tr = r1 + r2 + r3 + coil.foulingFactorOutside + r5;
            interval[0].U = 1.0/tr;
        }

        /// <summary>
        /// kge is the share of the total resistance that lies outside the air film, raised to
        /// CRatio^4; only CRatio is used from HXEfficiency. Example: tr = 0.0301 and r1 = 0.02 give
        /// 0.336, and CRatio = 0 makes the exponent 0, so kge = 1.
        /// </summary>
        private void CoolingGradientCalculationInitial(int NrOfIntervals, PointData[] point, IntervalData[] interval, CoilProperties coil)
        {
            //Check HxEfficiency
            double effective = 0.0, efficiency = 0.0, CRatio = 0.0, dummy = 0.0;
            HXEfficiency(coil, out effective, out efficiency, out CRatio, out dummy);
            double ccc4 = Power(CRatio, 4);

            // Overall heat transfer coefficient.
            double r1 = 1.0/interval[0].hAir;
            double r2 = coil.tubeResistanceZeller;
            double r3 = coil.areaRatio/interval[NrOfIntervals - 1].hFluid;
            double r5 = coil.areaRatio*coil.foulingFactorInside;
            double tr = r1 + r2 + r3 + coil.foulingFactorOutside + r5;

            //Cooling gradient
            interval[0].kge = (tr - r1)/tr;
            interval[0].kge = Power(interval[0].kge, ccc4);
        }
        #endregion
        #region Constants
        /// <summary>
        /// Gravity in m/s², used in PSIA of the two-phase pressure drop.
        /// </summary>
        private static double GravityConstant
        {
            get
            {
                return 9.80665;
            }
        }
        #endregion
        #region Math functions
        /// <summary>
        /// Overload resolution sends integer exponents such as Power(x, 2) to the loop version and
        /// fractional ones such as Power(x, 0.5) to Math.Pow.
        /// </summary>
        private static double Power(double x, double y)
        {
            return Math.Pow(x, y);
        }

        /// <summary>
        /// Exponentiation by squaring, after inverting x for a negative exponent. Example x = 3, y
        /// = 5: p = 3, x = 9; y = 2 squares x to 81; y = 1 gives p = 243. y = 0 returns 1.
        /// </summary>
        private static double Power(double x, int y)
        {
            if (y < 0)
            {
                x = 1.0/x;
                y = y*-1;
            }
            double p = 1.0;
            while (y > 0)
            {
                if (y%2 == 1)
                    p *= x;
                y >>= 1;
                x *= x;
            }
            return p;
        }

        /// <summary>
        /// exp and ln are short aliases so formulas read like their mathematical form.
        /// </summary>
        private static double exp(double d)
        {
            return Math.Exp(d);
        }

        private static double ln(double d)
        {
            return Math.Log(d);
        }
        #endregion
        #region Evaporator functions
        /// <summary>
        /// The first guess assumes half the largest possible duty, 0.5*mf*Cp*(air inlet T - fluid
        /// inlet T). Example: mf = 2, Cp = 1006 and a 20 K difference give DOT = 20120, an air drop
        /// of 10 K, and a fluid flow of DOT divided by the enthalpy rise.
        /// </summary>
        private void PredictUnknownConditions(Air air, Refrigerant fluid, CoilProperties coil, out double airOutletTemperature,
            out double airShOutletTemperature, out double fluidOutletTemperature, out double fluidMassFlow)
        {
            // Fluid mass flow rate
            double DOT = 0.5*air.mf*air.i.Cp*(air.i.T - fluid.i.T);
            fluidMassFlow = DOT/(fluid.o.H - fluid.i.H);

            // Air outlet temperature
            airOutletTemperature = -DOT/(air.mf*air.i.Cp) + air.i.T;

            // The superheat share (o.H - d.H)/(o.H - i.H) splits the air temperature drop. With a
            // share of 0.1 and a 10 K drop, airShOutletTemperature lies 1 K below the air inlet.
            // fluidOutletTemperature gets -1 rather than an estimate.
            double ddd1 = fluid.o.H - fluid.d.H;
            double ddd2 = fluid.o.H - fluid.i.H;
            double total = ddd1/ddd2;
            airShOutletTemperature = air.i.T - (air.i.T - airOutletTemperature)*total;

            // Fluid outlet temperature
            fluidOutletTemperature = -1.0;
        }

        /// <summary>
        /// Updates the guessed air outlet temperature point[NrOfIntervals].air.T from
        /// surfaceReserve, keeping a bracket in previous.Tmin and previous.Tmax and the last guess
        /// in previous.T. A positive reserve above 0.05 moves Tmax down to the current guess, a
        /// negative one moves Tmin up, and secant steps are clamped into the bracket.
        /// </summary>
        private void EvapEstimateAirOutletTemperature(int iterationCount, int NrOfIntervals, double surfaceReserve, PointData[] point,
            Air air, Refrigerant fluid, CoilProperties coil, TotalDataEvaporator totals, EstimationInformation previous,
            TemperatureControl control, double TemperatureLoss)
        {
            int airOut = NrOfIntervals;

            // Bool of the need to calculate a new value of a smaller variable later
            bool colderThanFluid = false;

            // An outlet guess at or below the fluid temperature cannot occur physically. It
            // becomes Tmin, the guess moves halfway toward Tmax, the fluid temperature is reset to
            // Tevaporation, and the rest of the update, including storing surfaceReserve, is
            // skipped for this call.
            if (point[airOut].air.T <= point[airOut].fluid.T)
            {
                colderThanFluid = true;
                previous.Tmin = point[airOut].air.T;
                if (point[airOut].fluid.T < previous.Tmax)
                    point[airOut].air.T = (point[airOut].fluid.T + previous.Tmax)/2.0;
                else
                    point[airOut].air.T = (previous.Tmin + previous.Tmax)/2.0;
                point[airOut].fluid.T = fluid.Tevaporation;
            }
            if (!colderThanFluid)
            {
                // The bracket only narrows when |surfaceReserve| > 0.05 and the guess lies
                // strictly inside it.
                if (surfaceReserve > 0.05 && point[airOut].air.T < previous.Tmax && point[airOut].air.T > previous.Tmin)
                {
                    previous.Tmax = point[airOut].air.T;
                }
                else if (surfaceReserve < -0.05 && point[airOut].air.T > previous.Tmin && point[airOut].air.T < previous.Tmax)
                {
                    previous.Tmin = point[airOut].air.T;
                }

                // Extreme condition handling
                bool skipEstimationBecauseMinMax = false;
                // Within 5% of the theoretical span from either limit, and with two successive
                // reserves of the same sign, the guess jumps just inside that limit and skips the
                // secant step and the clamps. Example: limits 5 and 25 give a 1 K band, so 5.8
                // with positive reserves becomes 5.01, or 5.1 when MinT_Theoretical is not above
                // the fluid inlet temperature.
                if (control.CheckForTheoMaxMin)
                {
                    double deltaT = control.MaxT_Theoretical - control.MinT_Theoretical;
                    control.AirOutTempNearTheoMax = point[NrOfIntervals].air.T > control.MaxT_Theoretical - (deltaT*0.05);
                    control.AirOutTempNearTheoMin = point[NrOfIntervals].air.T < control.MinT_Theoretical + (deltaT*0.05);
                    control.PositiveSR = (previous.surfaceReserve > 0.0) && (surfaceReserve > 0.0);
                    control.NegativeSR = (previous.surfaceReserve < 0.0) && (surfaceReserve < 0.0);
                    if (control.AirOutTempNearTheoMin && control.PositiveSR && control.CheckForTheoMaxMin)
                    {
                        previous.T = point[NrOfIntervals].air.T;

                        // Because of constraints of the air it's not acutally the theoretical point we want to find. It's the maximums
                        // possible air outlet temperature using the specific constraints of the coil.
                        //
                        // Since is estimating the air inlet temperatures we can't try the min temperature just for checking the value
                        // We need to get closer first showing that we are close to the minimum

                        // If the theoretical min is below the fluid temperature we cant set the temperature to the fluid temperature
                        // if so p1.air.T will become equal to point[NrOfIntervals].fluid.T and the iteration will be in a infinite lock
                        if (control.MinT_Theoretical > fluid.i.T)
                            point[NrOfIntervals].air.T = control.MinT_Theoretical + 0.01;
                        else
                            point[NrOfIntervals].air.T = control.MinT_Theoretical + 0.1;

                        skipEstimationBecauseMinMax = true;
                    }
                    else if (control.AirOutTempNearTheoMax && control.NegativeSR && control.CheckForTheoMaxMin)
                    {
                        previous.T = point[NrOfIntervals].air.T;

                        // Because of constraints of the air it's not acutally the theoretical point we want to find. It's the maximums
                        // possible air outlet temperature using the specific constraints of the coil.
                        //
                        // Since is estimating the air inlet temperatures we can't try the max temperature just for checking the value
                        // We need to get closer first showing that we are close to the maximum
                        point[NrOfIntervals].air.T = control.MaxT_Theoretical - 0.1;

                        skipEstimationBecauseMinMax = true;
                    }
                }

                // A secant step needs two distinct temperatures. When previous.T equals the
                // current guess, the guess is nudged up by 0.5 K instead.
                if (previous.T != point[airOut].air.T && !skipEstimationBecauseMinMax)
                {
                    double old_T, delta_surfaceReserve;
                    // When |reserve| <= 0.1 but the reserve moved the same way as the temperature,
                    // a secant step would head the wrong way. The guess is moved a third of the
                    // way toward Tmax instead, and the bracket is tightened by the reserve's sign.
                    // Example: Tmax = 15 and T = 9 give 11.
                    if (surfaceReserve <= 0.1 && surfaceReserve >= -0.1 && ((previous.T > point[airOut].air.T
                        && previous.surfaceReserve < surfaceReserve) || (previous.T < point[airOut].air.T
                        && previous.surfaceReserve > surfaceReserve)))
                    {
                        old_T = point[airOut].air.T;
                        point[airOut].air.T = 1.0/3.0*previous.Tmax + 2.0/3.0*point[airOut].air.T;
                        previous.T = old_T;
                        //Fulhack för att säkert komma i rätt riktning med tmin och tmax
                        if (surfaceReserve < 0.0 && old_T > previous.Tmin)
                            previous.Tmin = old_T;
                        else if (surfaceReserve > 0.0 && old_T < previous.Tmax)
                            previous.Tmax = old_T;
                    }
                    else
                    {
                        // Secant root of the reserve: T_prev - SR_prev*(T_prev - T)/(SR_prev -
                        // SR). Example: T_prev = 10 with SR 0.2, and T = 12 with SR -0.1, give 10
                        // + 0.4/0.3 ≈ 11.33.
                        delta_surfaceReserve = (previous.surfaceReserve - surfaceReserve);
                        old_T = point[airOut].air.T;

                        double diff_T = previous.T - old_T;
                        point[airOut].air.T = previous.T - (previous.surfaceReserve*diff_T)/delta_surfaceReserve;
                        previous.T = old_T;
                    }
                }
                else if (!skipEstimationBecauseMinMax)
                {
                    previous.T = point[airOut].air.T;
                    point[airOut].air.T = point[airOut].air.T + 0.5;
                }

                // The clamps run in order, and each sees the result of the one before: outside the
                // bracket goes to its midpoint; below the fluid temperature goes halfway to Tmax;
                // still below the fluid or above the air inlet goes to the mean of inlet air and
                // fluid temperatures.
                if ((point[airOut].air.T > previous.Tmax || point[airOut].air.T < previous.Tmin) && !skipEstimationBecauseMinMax)
                {
                    point[airOut].air.T = (previous.Tmin + previous.Tmax)/2.0;
                }
                if (point[airOut].air.T < point[airOut].fluid.T && !skipEstimationBecauseMinMax)
                {
                    point[airOut].air.T = (point[airOut].fluid.T + previous.Tmax)/2.0;
                }
                if ((point[airOut].air.T < point[airOut].fluid.T || point[airOut].air.T > point[0].air.T) && !skipEstimationBecauseMinMax)
                {
                    point[airOut].air.T = (point[0].air.T + point[airOut].fluid.T)/2.0;
                }
                // surfaceReserve is stored only on this path, so the next secant step pairs it
                // with previous.T.
                previous.surfaceReserve = surfaceReserve;
            }
            colderThanFluid = false;
        }

        /// <summary>
        /// For each interval, sums tube-bundle and fin friction drops, applies a wet multiplier to
        /// condensing intervals, weights the results by interval area, and divides by
        /// totals.requiredSurface, which must be nonzero. It sets vf and v for point[0] only; later
        /// points' vf must already be filled.
        /// </summary>
        private double EvapAirSidePressureDrop(int NrOfIntervals, PointData[] point, IntervalData[] interval, Air air,
            CoilProperties coil, TotalData totals, bool DryConditions)
        {
            totals.dPAirTubeArea = 0.0;
            totals.dPAirFinArea = 0.0;
            totals.dPAirArea = 0.0;
            totals.dPAirDryArea = 0.0;

            //Free area over total area
            double ekat = ((coil.geometryType.XT - coil.tubeDiameter.OuterDiameter)/coil.geometryType.XT)
                *((coil.finPitch - coil.finThickness)/coil.finPitch);
            point[0].air.vf = air.mf*(1.0 + point[0].air.w)/point[0].air.rho;
            point[0].air.v = point[0].air.vf/coil.faceAreaTotal;
            double x = coil.geometryType.XT/coil.tubeDiameter.OuterDiameter;
            double y = coil.geometryType.XL/coil.tubeDiameter.OuterDiameter;

            //d is the base resistance
            double d = 0.0;
            double e = 0.0, f = 0.0, g = 0.0, i = 0.0;
            double k = 0.0;
            RefpropInterpolation.RefrigerantData tmpData = new RefpropInterpolation.RefrigerantData();
            int i1 = 1;
            for (; i1 < NrOfIntervals + 1; i1++)
            {
                double T, vf, PrMix, w, TAir, cPair, xmydml, YC, vt2, fh, FM, M, PHI,
                    deltaH, cliqw, H2, H3;
                double denso2, Zw, Twat, aaaa, bbb, ccc, t1, t2, t3;

                //Average temperature
                T = (point[i1].air.T_K + point[i1 - 1].air.T_K)/2.0;
                //Mean volume flow
                vf = (point[i1 - 1].air.vf + point[i1].air.vf)/2.0;
                PrMix = (point[i1 - 1].PrMix + point[i1].PrMix)/2.0;
                w = (point[i1 - 1].air.w + point[i1].air.w)/2.0;

                //Protection against temperatures below freezing
                TAir = T;
                // The lookup temperature is held at 273.5 K when the interval's mean falls below
                // 273.18 K. The properties read here supply the weight-M side of the condensation
                // blend.
                if (T < 273.18)
                {
                    TAir = 273.5;
                }

                // This is suppose to be at 1 atm
                tmpData.T = TAir - 273.15;
                refpropObject.TemperaturePhase(0, tmpData, 1);

                cPair = tmpData.Cp;
                double Lamb = tmpData.k;
                double mu = tmpData.mu;
                double den = tmpData.rho;

                // Pressure drop - Tube side

                //Enthalpy gradient
                fh = (point[i1 - 1].air.H - point[i1].air.H)/(point[i1 - 1].air.T - point[i1].air.T);

                tmpData.T = point[i1].air.T;
                tmpData.P = air.Patmosphere;
                refpropObject.TemperaturePressure(1, tmpData);
                YC = tmpData.mu;
                vt2 = tmpData.rho;
                xmydml = tmpData.k;

                // In condensing intervals, the humidity drop M weights the mix of Cp and
                // viscosity, Zw converts it to a volume share for density, and PHI is the
                // conductivity weight. Example: M = 0.004 gives PHI = 0.04*(1 - e^-1) ≈ 0.025.
                if (interval[i1 - 1].condensation)
                {
                    M = point[i1 - 1].air.w - point[i1].air.w;
                    fh = fh*(1.0 - M) + cPair*M;
                    YC = YC*(1.0 - M) + mu*M;
                    Zw = M/den/((1.0 - M)/vt2 + M/den);
                    vt2 = (1.0 - Zw)*point[i1].air.rho + Zw*den;
                    Twat = 1.0;
                    PHI = Twat*0.04*(1.0 - exp(-M/0.004));
                    xmydml = xmydml*(1.0 - PHI) + Lamb*PHI;
                }

                PrMix = YC*fh/xmydml;
                point[i1 - 1].air.v = point[i1 - 1].air.vf/coil.faceAreaTotal;
                FM = vf/coil.faceAreaTotal;
                // k is the Reynolds number on the tube outer diameter at the free-area velocity
                // FM/ekat.
                k = FM*vt2*coil.tubeDiameter.OuterDiameter/(ekat*YC);

                //Resistance to flow over the tube bundle
                if (coil.geometry.TubePattern == Database.TubePatternType.Inline)
                {
                    // Inline bundle: a laminar term d/k plus a turbulent term t3 that fades in
                    // through 1 - exp(-(k + 1000)/2000).
                    aaaa = Power(1.0 - 0.94/y, 0.6);
                    bbb = Power(x - 0.85, 1.3);
                    ccc = Power(10.0, 0.47*(y/x - 1.5));
                    d = 280.0*pi*(0.75 + Power(Math.Pow(y, 0.5) - 0.6, 2))/(Power(x, 1.6)*(4.0*x*y - pi));
                    t1 = 0.03*(x - 1.0)*(y - 1.0) + (0.22 + 1.2*(aaaa/bbb))*ccc;
                    t2 = d/k;
                    t3 = t1/Power(k, 0.1*(y/x)) + 1.0/(x*x)*(1.0/coil.rowCount - 0.1);
                    i = t2 + t3*(1.0 - exp(-((k + 1000.0)/2000.0)));
                }
                else
                {
                    // Staggered bundle: t3 uses k^0.25, and the fade-in is 1 - exp(-(k +
                    // 200)/1000).
                    d = 280.0*pi*(0.75 + Power(Math.Pow(y, 0.5) - 0.6, 2))/(Power(x, 1.6)*(4.0*x*y - pi));
                    aaaa = 1.2/Power(x - 0.85, 1.08);
                    bbb = 0.4*Power(y/x - 1.0, 3);
                    ccc = 0.01*Power(x/y - 1.0, 3);
                    t1 = 2.5 + aaaa + bbb - ccc;
                    t3 = t1/Power(k, 0.25) + 1.0/(x*x)*(1.0/coil.rowCount - 0.1);
                    e = d/k;
                    i = e + t3*(1.0 - exp(-(k + 200.0)/1000.0));
                }
                // The tube drop is i times rows times the dynamic pressure at the free-area
                // velocity. factorPressureDrop applies only to the fin part below.
                interval[i1 - 1].dPAirTube = i*coil.rowCount*vt2*Power(FM, 2)/(ekat*ekat*2.0);

                // Fin D.P. Calculations
                // Pressure drop - Air side
                double l1 = 1.8*(coil.finPitch - coil.finThickness) + 0.1*coil.tubeDiameter.OuterDiameter;
                double myy = (coil.finPitch - coil.finThickness)/(coil.geometryType.XT - coil.tubeDiameter.OuterDiameter);
                double neg = 0.84 + 0.66*Math.Exp(-myy/0.33);
                double reyn = FM*l1*vt2/(YC*ekat);
                double xcr = 0.078*Power(10.0, -3);

                // Fin friction factor formulas
                double TX3 = neg*64.0/reyn; // Laminar flow formula
                double TX2 = Power(2.0*Math.Log10(l1/xcr) + 1.14, -2.0); // Flow parallell to the tube layers
                double HR = 0.03;
                i = 0.03;
                double gam, aa2, pspon2;
                int c;
                // Fixed-point iteration of the implicit friction equation from 0.03. It stops when
                // the change drops below 0.001 or after 100 passes, and the largest of this
                // result, the laminar TX3 and TX2 is used.
                for (c = 0; c < 100; c++)
                {
                    gam = 2.51/(reyn*Power(i, 0.5)) + xcr/(3.71*l1);
                    i = Power(-2.0*Math.Log10(gam), -2);
                    if (Math.Abs(HR - i) < 0.001)
                    {
                        break;
                    }
                    HR = i;
                }
                aa2 = Math.Max(i, TX3);
                pspon2 = Math.Max(aa2, TX2);

                double ff;
                if (coil.geometry.TubePattern == Database.TubePatternType.Inline)
                {
                    // The fin friction factor is 0.25 plus friction*XL/l1; the staggered branch
                    // multiplies the second term by 2/sqrt(3).
                    ff = 0.25 + pspon2*coil.geometryType.XL/l1;
                }
                else
                {
                    ff = 0.25 + 2.0/Power(3.0, 0.5)*(coil.geometryType.XL*pspon2)/l1;
                }

                interval[i1 - 1].dPAirFin = coil.factorPressureDrop*ff*coil.rowCount*vt2*(Power(FM, 2.0)/(ekat*ekat*2.0));
                interval[i1 - 1].dPair = interval[i1 - 1].dPAirFin + interval[i1 - 1].dPAirTube;
                // dPAirDry is copied before the wet multiplier, so it keeps the drop without
                // condensation.
                interval[i1 - 1].dPAirDry = interval[i1 - 1].dPair;

                // Correction for condensation
                
                if (interval[i1 - 1].condensation)
                {
                    // H2 is the enthalpy at the inlet state, H3 at the inlet temperature with the
                    // outlet humidity, and denso2 at the outlet. The drop is multiplied by (H2 -
                    // out)/(H3 - out)^0.33; a ratio of 1.5 gives about 1.143.
                    H2 = AirCalculations.H(point[i1 - 1].air.T_K, point[i1 - 1].air.w);
                    H3 = AirCalculations.H(point[i1 - 1].air.T_K, point[i1].air.w);
                    denso2 = AirCalculations.H(point[i1].air.T_K, point[i1].air.w);
                    deltaH = H3 - denso2;
                    cliqw = H2 - denso2;
                    interval[i1 - 1].dPair = interval[i1 - 1].dPair*Power(cliqw/deltaH, 0.33);
                }
            }

            // Multiplying by interval[i1].area and dividing by requiredSurface gives area-weighted
            // averages.
            for (i1 = 0; i1 < NrOfIntervals; i1++)
            {
                totals.dPAirTubeArea += interval[i1].dPAirTube*interval[i1].area;
                totals.dPAirFinArea += interval[i1].dPAirFin*interval[i1].area;
                totals.dPAirArea += interval[i1].dPair*interval[i1].area;
                totals.dPAirDryArea += interval[i1].dPAirDry*interval[i1].area;
            }

            double pPT = totals.dPAirTubeArea/totals.requiredSurface;
            double pPF = totals.dPAirFinArea/totals.requiredSurface;
            double pPD = totals.dPAirDryArea/totals.requiredSurface;
            double PPA = totals.dPAirArea/totals.requiredSurface;

            // DryConditions returns the average without the wet multipliers.
            if (DryConditions)
                return totals.dPAirDryArea/totals.requiredSurface;
            else
                return totals.dPAirArea/totals.requiredSurface;
        }

        /// <summary>
        /// Superheated-zone drop: Reynolds number at state d, the largest of six friction factors,
        /// a resistance of pass length plus extra terms scaled by the superheat surface share,
        /// times the dynamic pressure. circuitCount*Ai/10^6 is the flow section.
        /// </summary>
        private double SuperHeatingFluidSidedPTube(Refrigerant fluid, CoilProperties coil, TotalDataEvaporator total)
        {
            double pd = 0, fstor = 0, fsto211 = 0, Ka2 = 0, U1A = 0, tlam9 = 0, Ka1 = 0;
            double VENNA2A3 = coil.tubeGrooved.Apex*pi/180.0;
            double VENNA2A4 = coil.circuitCount*coil.tubeFactors.Ai/Math.Pow(10.0, 6);
            double VENNA3 = fluid.mf/fluid.d.rho;
            double VENNA4A3 = VENNA3/VENNA2A4;
            double VENNA4A4 = VENNA4A3*coil.tubeFactors.dh*fluid.d.rho/fluid.d.mu;
            fstor = 64.0/VENNA4A4;
            fsto211 = 0.3164/Math.Pow(VENNA4A4, 0.25);
            Ka2 = 0.0054 + 0.3964/Power(VENNA4A4, 0.3);
            double OM1 = 0.03;
            double OM2 = 0.03;
            U1A = 0.03;
            Ka1 = 0.03;
            int i1 = 0;
            double jh;
            // Both loops start at 0.03, stop at a change below 0.001 or after 100 passes, and
            // solve the smooth-tube and the rough-tube (k/dh) implicit friction equations. tlam9
            // is the rough limit.
            for (; i1 < 100; i1++)
            {
                jh = 2.0*Math.Log10(VENNA4A4*Math.Pow(U1A, 0.5));
                U1A = Math.Pow((1.0/jh), 2);
                if (Math.Abs(OM1 - U1A) < 0.001)
                {
                    break;
                }
                OM1 = U1A;
            }
            tlam9 = 1.0/Math.Pow(2.0*Math.Log10(coil.tubeFactors.dh/coil.tubeFactors.k) + 1.14, 2);

            // Friction factors
            i1 = 0;
            for (; i1 < 100; i1++)
            {
                jh = 2.51/(VENNA4A4*Math.Pow(Ka1, 0.5)) + coil.tubeFactors.k/(3.71*coil.tubeFactors.dh);
                Ka1 = Math.Pow((-2.0*Math.Log10(jh)), -2);
                if (Math.Abs(OM2 - Ka1) < 0.001)
                {
                    break;
                }
                OM2 = Ka1;
            }
            pd = Math.Max(fstor, fsto211);
            pd = Math.Max(pd, Ka2);
            pd = Math.Max(pd, U1A);
            pd = Math.Max(pd, tlam9);
            pd = Math.Max(pd, Ka1);

            // (passCount - 1) + 1 adds passCount. Example: passCount 4, friction 0.03 and
            // length/dh 200 give 24 + 4 + 5 = 33, which a superheat share of 0.2 scales to 6.6.
            double PSPON3 = (coil.passCount*pd*coil.length/coil.tubeFactors.dh + (coil.passCount - 1.0) + 1.0 + 5.0)
                *(total.SH.requiredSurface/total.requiredSurface);
            double DPC = PSPON3*fluid.d.rho*VENNA4A3*VENNA4A3/2.0;
            return DPC;
        }

        /// <summary>
        /// Two-phase drop: the same friction set, scaled by the two-phase surface share and by the
        /// multiplier EPSL2, plus a momentum term. It also zeroes total.TP.dPTubeArea and sets
        /// total.requiredSurface to TP + SH before dividing by it.
        /// </summary>
        private double TwoPhaseFluidSidedPTube(int NrOfIntervals, PointData[] point, IntervalData[] interval, Refrigerant fluid, CoilProperties coil, TotalDataEvaporator total)
        {
            double DP3Two = 0.0; // Return value
            total.TP.dPTubeArea = 0.0;
            double FSTOR = 0.0;
            double fstor2 = 0.0, fstor3 = 0.0, fstor4 = 0.0, U1A = 0.0, TLAM9 = 0.0, XLAM1 = 0.0, XMU3 = 0.0;

            XMU3 = refpropObject.PressurePhase(fluid.ID, fluid.d.P, 1, RefpropInterpolation.Variable.mu);
            double XRO3 = refpropObject.PressurePhase(fluid.ID, fluid.d.P, 1, RefpropInterpolation.Variable.rho);

            double VENNA2A4 = coil.circuitCount*coil.tubeFactors.Ai/Math.Pow(10.0, 6);
            double VENNA3 = fluid.mf/fluid.d.rho;
            double VENNA4A3 = VENNA3/VENNA2A4;
            double VENNA4A4 = VENNA4A3*coil.tubeFactors.dh*fluid.d.rho/fluid.d.mu;

            // Friction factors
            fstor2 = 64.0/VENNA4A4;
            fstor3 = 0.3164/Math.Pow(VENNA4A4, 0.25);
            fstor4 = 0.0054 + 0.3964/Power(VENNA4A4, 0.3);
            double OM1 = 0.03;
            double OM2 = 0.03;
            U1A = 0.03;
            XLAM1 = 0.03;

            int i1 = 0;
            double oof1;
            for (; i1 < 100; i1++)
            {
                oof1 = 2.0*Math.Log10(VENNA4A4*Math.Pow(U1A, 0.5));
                U1A = Math.Pow((1.0/oof1), 2);
                if (Math.Abs(OM1 - U1A) < 0.001)
                {
                    break;
                }
                OM1 = U1A;
            }

            TLAM9 = 1.0/Math.Pow(2.0*Math.Log10(coil.tubeFactors.dh/coil.tubeFactors.k) + 1.14, 2);
            i1 = 0;
            for (; i1 < 100; i1++)
            {
                oof1 = 2.51/(VENNA4A4*Math.Pow(XLAM1, 0.5)) + coil.tubeFactors.k/(3.71*coil.tubeFactors.dh);
                XLAM1 = Math.Pow((-2.0*Math.Log10(oof1)), -2);
                if (Math.Abs(OM2 - XLAM1) < 0.001)
                {
                    break;
                }
                OM2 = XLAM1;
            }

            FSTOR = Math.Max(fstor2, fstor3);
            FSTOR = Math.Max(FSTOR, fstor4);
            FSTOR = Math.Max(FSTOR, U1A);
            FSTOR = Math.Max(FSTOR, TLAM9);
            FSTOR = Math.Max(FSTOR, XLAM1);
            total.requiredSurface = total.TP.requiredSurface + total.SH.requiredSurface;
            double PSPON3 = (coil.passCount*(FSTOR*coil.length/coil.tubeFactors.dh + 1.0) + 5.0)
                *(total.TP.requiredSurface/total.requiredSurface);
            // G2A is the mass flux over the flow section. ATS compares sqrt(G2A) times the
            // viscosity ratio with PSIA, a property group that includes gravity.
            double G2A = fluid.mf/VENNA2A4;
            double SIGMAA = XMU3/fluid.d.mu;
            double ATTD = Math.Pow(G2A, 0.5)*SIGMAA;
            double PSIA = 62.0*Math.Pow(XMU3, 1.0/6.0)*Math.Pow(GravityConstant, 1.0/6.0)*Math.Pow(XRO3, 1.0/3.0)*Math.Pow(XRO3/fluid.d.rho, 0.1);
            double ATS = ATTD/PSIA;
            double XATT = 0.0;
            double EPSL2 = 0.0;
            double ii;
            // ii samples 0.05, 0.15, …, 0.95, ten points each weighted 0.1, so EPSL2 is a
            // midpoint-rule average of XATT^2.375 over ii.
            for (ii = 0.05; ii < 0.96; ii += 0.1)
            {
                XATT = Math.Pow(ii, 14.0/19.0) + ATS*Math.Pow(ii, 14.0/19.0)*Math.Pow(1.0 - ii, 0.5);
                EPSL2 += 0.1*Math.Pow(XATT, 2.375);
            }

            // The friction part uses EPSL2 and the density at state d. The second term comes from
            // the change in specific volume between state d and XRO3.
            DP3Two = PSPON3*EPSL2*Math.Pow(G2A, 2)/(2.0*fluid.d.rho) + Math.Pow(G2A, 2)*(1.0/fluid.d.rho - 1.0/XRO3);
            return DP3Two;
        }

        #endregion
    }
}
