/*
 * Works out the refrigerant states a condenser simulation needs and sizes a coil's outer
 * dimensions. The two temperature methods set the dew temperature and pressure, the bubble
 * temperature, the glide and the outlet temperature, optionally after subtracting per-section
 * temperature losses. Before they overwrite `b.T`, they hand the old value out as
 * `tempTemperature`, the same value the two Refprop methods compare with `fluid.b.T` in their
 * cache check. Those Refprop methods fill the property sets `d`, `b`, `i` and `o` through
 * `refpropObject` and share a single-entry cache, `RefPropCacheCondenser`. `ConvertOuterDimToCoil`
 * estimates mass flow and manifolds, then repeats geometry setup and the simulation for each coil
 * type until the manifold diameters stop changing.
 */
#pragma warning disable 414
#pragma warning disable 162

using System;

namespace Selleno.LordeRio
{
    #region COMInterface
    public partial class CoilNEW : Coil_Interface
    {
        /// <summary>
        /// Fills the saturated gas (`d`), saturated liquid (`b`), inlet (`i`) and outlet (`o`)
        /// property sets by passing `d` and `b` straight to `TemperaturePhase`, so their
        /// temperatures must already be set. The results are kept in the one-entry
        /// `RefPropCacheCondenser`, which the dT variant below shares, so a result stored by one
        /// method can be served to the other.
        /// </summary>
        void CondenserRefpropCalculations(Refrigerant fluid, double tempTemperature)
        {
            // `b` and `d` are created if missing because they are read for the cache key and
            // written in both branches below.
            if (fluid.b == null)
                fluid.b = new RefpropInterpolation.RefrigerantData();

            if (fluid.d == null)
                fluid.d = new RefpropInterpolation.RefrigerantData();

            // Uses exact double equality on the refrigerant ID, the four design temperatures and
            // the current liquid temperature. A difference anywhere, even a rounding difference,
            // forces a fresh Refprop pass that overwrites the single cached entry.
            bool cached = fluid.ID == RefPropCacheCondenser.ID && fluid.Tevaporation == RefPropCacheCondenser.Tevaporation && fluid.Tcondensation == RefPropCacheCondenser.Tcondensation &&
fluid.Tsubcooling == RefPropCacheCondenser.Tsubcooling && fluid.Tsuperheating == RefPropCacheCondenser.Tsuperheating && fluid.b.T == tempTemperature;

            if (!cached)
            {
                //Refprop Calculations for Saturated Gas
                refpropObject.TemperaturePhase(fluid.ID, fluid.d, 2);

                //Refprop Calculations for Saturated Liquid
                refpropObject.TemperaturePhase(fluid.ID, fluid.b, 1);

                RefpropInterpolation.RefrigerantData L_dummy;

                // With no superheat, the inlet is taken to be saturated vapour and copies the `d`
                // properties without another Refprop call.
                if (fluid.Tsuperheating == 0)
                {
                    fluid.i.rho = fluid.d.rho;
                    fluid.i.Cp = fluid.d.Cp;
                    fluid.i.k = fluid.d.k;
                    fluid.i.mu = fluid.d.mu;
                    fluid.i.Pr = fluid.d.Pr;
                    fluid.i.H = fluid.d.H;
                    fluid.i.P = fluid.i.P;
                }
                else
                {
                    // A superheated inlet is evaluated at its own temperature and at the dew
                    // pressure just computed, which is why `d` must be computed before this block.
                    L_dummy = new RefpropInterpolation.RefrigerantData();
                    L_dummy.T = fluid.i.T;
                    L_dummy.P = fluid.d.P;

                    refpropObject.TemperaturePressure(fluid.ID, L_dummy);
                    fluid.i.rho = L_dummy.rho;
                    fluid.i.Cp = L_dummy.Cp;
                    fluid.i.k = L_dummy.k;
                    fluid.i.mu = L_dummy.mu;
                    fluid.i.Pr = L_dummy.Pr;
                    fluid.i.H = L_dummy.H;
                }

                // With no subcooling, the outlet is saturated liquid and takes the `b` values,
                // surface tension included.
                if (fluid.Tsubcooling == 0)
                {
                    fluid.o.rho = fluid.b.rho;
                    fluid.o.Cp = fluid.b.Cp;
                    fluid.o.k = fluid.b.k;
                    fluid.o.mu = fluid.b.mu;
                    fluid.o.Pr = fluid.b.Pr;
                    fluid.o.H = fluid.b.H;

                    fluid.o.ST = fluid.b.ST;
                }
                else
                {
                    // The subcooled outlet is evaluated at `o.T` and the bubble pressure `b.P`.
                    // Any failure of that call is rethrown as the condenser-outlet-in-two-phase
                    // message, so the original exception is not passed on.
                    try
                    {
                        L_dummy = new RefpropInterpolation.RefrigerantData();
                        L_dummy.T = fluid.o.T;
                        L_dummy.P = fluid.b.P;
                        refpropObject.TemperaturePressure(fluid.ID, L_dummy);

                        fluid.o.rho = L_dummy.rho;
                        fluid.o.Cp = L_dummy.Cp;
                        fluid.o.k = L_dummy.k;
                        fluid.o.mu = L_dummy.mu;
                        fluid.o.Pr = L_dummy.Pr;
                        fluid.o.H = L_dummy.H;
                        fluid.o.ST = L_dummy.ST;
                    }
                    catch
                    {
                        throw new CalterexException(Language.Message.CondenserOutletInTwoPhase, 42);
                    }
                }

                // The cache's `b` and `d` sub-objects can be null on first use. They are created
                // before their fields are copied in.
                if (RefPropCacheCondenser.b == null)
                    RefPropCacheCondenser.b = new RefpropInterpolation.RefrigerantData();

                if (RefPropCacheCondenser.d == null)
                    RefPropCacheCondenser.d = new RefpropInterpolation.RefrigerantData();

                // The key fields are stored first, so the next call with the same inputs takes the
                // restore branch.
                RefPropCacheCondenser.ID = fluid.ID;
                RefPropCacheCondenser.Tevaporation = fluid.Tevaporation;
                RefPropCacheCondenser.Tcondensation = fluid.Tcondensation;
                RefPropCacheCondenser.Tsubcooling = fluid.Tsubcooling;
                RefPropCacheCondenser.Tsuperheating = fluid.Tsuperheating;

                // The cache keeps `P` and `ST` for `b` and `d`, but only rho, Cp, k, mu, Pr and H
                // for `i` and `o`. Temperatures are not cached, because the caller sets them.
                RefPropCacheCondenser.b.rho = fluid.b.rho;
                RefPropCacheCondenser.b.Cp = fluid.b.Cp;
                RefPropCacheCondenser.b.k = fluid.b.k;
                RefPropCacheCondenser.b.mu = fluid.b.mu;
                RefPropCacheCondenser.b.Pr = fluid.b.Pr;
                RefPropCacheCondenser.b.H = fluid.b.H;
                RefPropCacheCondenser.b.P = fluid.b.P;
                RefPropCacheCondenser.b.ST = fluid.b.ST;

                RefPropCacheCondenser.d.rho = fluid.d.rho;
                RefPropCacheCondenser.d.Cp = fluid.d.Cp;
                RefPropCacheCondenser.d.k = fluid.d.k;
                RefPropCacheCondenser.d.mu = fluid.d.mu;
                RefPropCacheCondenser.d.Pr = fluid.d.Pr;
                RefPropCacheCondenser.d.H = fluid.d.H;
                RefPropCacheCondenser.d.P = fluid.d.P;
                RefPropCacheCondenser.d.ST = fluid.d.ST;

                RefPropCacheCondenser.i.rho = fluid.i.rho;
                RefPropCacheCondenser.i.Cp = fluid.i.Cp;
                RefPropCacheCondenser.i.k = fluid.i.k;
                RefPropCacheCondenser.i.mu = fluid.i.mu;
                RefPropCacheCondenser.i.Pr = fluid.i.Pr;
                RefPropCacheCondenser.i.H = fluid.i.H;

                RefPropCacheCondenser.o.rho = fluid.o.rho;
                RefPropCacheCondenser.o.Cp = fluid.o.Cp;
                RefPropCacheCondenser.o.k = fluid.o.k;
                RefPropCacheCondenser.o.mu = fluid.o.mu;
                RefPropCacheCondenser.o.Pr = fluid.o.Pr;
                RefPropCacheCondenser.o.H = fluid.o.H;


                //Eger eksikler olursa RefPropCache’e bakılmaz, cachleme yapılır:
                RefPropCacheCondenser.Pcondensation = fluid.Pcondensation;
            }
            else
            {
                // On a hit, the stored properties are copied back into the fluid's own objects.
                // `Pcondensation` is restored from the value that was stored on the miss path.
                fluid.b.rho = RefPropCacheCondenser.b.rho;
                fluid.b.Cp = RefPropCacheCondenser.b.Cp;
                fluid.b.k = RefPropCacheCondenser.b.k;
                fluid.b.mu = RefPropCacheCondenser.b.mu;
                fluid.b.Pr = RefPropCacheCondenser.b.Pr;
                fluid.b.H = RefPropCacheCondenser.b.H;
                fluid.b.P = RefPropCacheCondenser.b.P;
                fluid.b.ST = RefPropCacheCondenser.b.ST;

                fluid.d.rho = RefPropCacheCondenser.d.rho;
                fluid.d.Cp = RefPropCacheCondenser.d.Cp;
                fluid.d.k = RefPropCacheCondenser.d.k;
                fluid.d.mu = RefPropCacheCondenser.d.mu;
                fluid.d.Pr = RefPropCacheCondenser.d.Pr;
                fluid.d.H = RefPropCacheCondenser.d.H;
                fluid.d.P = RefPropCacheCondenser.d.P;
                fluid.d.ST = RefPropCacheCondenser.d.ST;

                fluid.i.rho = RefPropCacheCondenser.i.rho;
                fluid.i.Cp = RefPropCacheCondenser.i.Cp;
                fluid.i.k = RefPropCacheCondenser.i.k;
                fluid.i.mu = RefPropCacheCondenser.i.mu;
                fluid.i.Pr = RefPropCacheCondenser.i.Pr;
                fluid.i.H = RefPropCacheCondenser.i.H;

                fluid.o.rho = RefPropCacheCondenser.o.rho;
                fluid.o.Cp = RefPropCacheCondenser.o.Cp;
                fluid.o.k = RefPropCacheCondenser.o.k;
                fluid.o.mu = RefPropCacheCondenser.o.mu;
                fluid.o.Pr = RefPropCacheCondenser.o.Pr;
                fluid.o.H = RefPropCacheCondenser.o.H;

                fluid.Pcondensation = RefPropCacheCondenser.Pcondensation;
            }
        }

        /// <summary>
        /// Does the same work as the method above, but the two saturation calls go through fresh
        /// temporary objects seeded only with `d.T` and `b.T`. The results are then copied field by
        /// field into `d` and `b`. The cache key, the branching and the stored fields are the same,
        /// and so is the shared `RefPropCacheCondenser`.
        /// </summary>
        void CondenserRefpropCalculationswithdT(Refrigerant fluid, double tempTemperature)
        {
            if (fluid.b == null)
                fluid.b = new RefpropInterpolation.RefrigerantData();

            if (fluid.d == null)
                fluid.d = new RefpropInterpolation.RefrigerantData();

            bool cached = fluid.ID == RefPropCacheCondenser.ID && fluid.Tevaporation == RefPropCacheCondenser.Tevaporation && fluid.Tcondensation == RefPropCacheCondenser.Tcondensation &&
fluid.Tsubcooling == RefPropCacheCondenser.Tsubcooling && fluid.Tsuperheating == RefPropCacheCondenser.Tsuperheating && fluid.b.T == tempTemperature;

            if (!cached)
            {
                //Refprop Calculations for Saturated Gas
                RefpropInterpolation.RefrigerantData L_dummy = new RefpropInterpolation.RefrigerantData();
                // Only the temperature is seeded, so `TemperaturePhase` computes `P` and the
                // transport properties for phase 2 from `d.T` alone.
                L_dummy.T = fluid.d.T;
                refpropObject.TemperaturePhase(fluid.ID, L_dummy, 2);

                fluid.d.rho = L_dummy.rho;
                fluid.d.Cp = L_dummy.Cp;
                fluid.d.k = L_dummy.k;
                fluid.d.mu = L_dummy.mu;
                fluid.d.Pr = L_dummy.Pr;
                fluid.d.H = L_dummy.H;
                fluid.d.P = L_dummy.P;
                fluid.d.ST = L_dummy.ST;

                //Refprop Calculations for Saturated Liquid
                RefpropInterpolation.RefrigerantData P_dummy = new RefpropInterpolation.RefrigerantData();
                // The liquid side is computed after the vapour side. Both have to be done before
                // the inlet and outlet steps, which read `d.P` and `b.P`.
                P_dummy.T = fluid.b.T;
                refpropObject.TemperaturePhase(fluid.ID, P_dummy, 1);

                fluid.b.rho = P_dummy.rho;
                fluid.b.Cp = P_dummy.Cp;
                fluid.b.k = P_dummy.k;
                fluid.b.mu = P_dummy.mu;
                fluid.b.Pr = P_dummy.Pr;
                fluid.b.H = P_dummy.H;
                fluid.b.P = P_dummy.P;
                fluid.b.ST = P_dummy.ST;

                //Refprop Calculations for Superheating

                RefpropInterpolation.RefrigerantData L_dummy2;

                // Same rule as in the plain method: zero superheat means the inlet is the
                // saturated vapour state.
                if (fluid.Tsuperheating == 0)
                {
                    fluid.i.rho = fluid.d.rho;
                    fluid.i.Cp = fluid.d.Cp;
                    fluid.i.k = fluid.d.k;
                    fluid.i.mu = fluid.d.mu;
                    fluid.i.Pr = fluid.d.Pr;
                    fluid.i.H = fluid.d.H;
                    fluid.i.P = fluid.i.P;
                }
                else
                {
                    L_dummy2 = new RefpropInterpolation.RefrigerantData();
                    L_dummy2.T = fluid.i.T;
                    L_dummy2.P = fluid.d.P;

                    // The superheated inlet is looked up at `i.T` and the dew pressure. The
                    // resulting `P` is not copied back into `i`.
                    refpropObject.TemperaturePressure(fluid.ID, L_dummy2);
                    fluid.i.rho = L_dummy2.rho;
                    fluid.i.Cp = L_dummy2.Cp;
                    fluid.i.k = L_dummy2.k;
                    fluid.i.mu = L_dummy2.mu;
                    fluid.i.Pr = L_dummy2.Pr;
                    fluid.i.H = L_dummy2.H;
                }

                if (fluid.Tsubcooling == 0)
                {
                    fluid.o.rho = fluid.b.rho;
                    fluid.o.Cp = fluid.b.Cp;
                    fluid.o.k = fluid.b.k;
                    fluid.o.mu = fluid.b.mu;
                    fluid.o.Pr = fluid.b.Pr;
                    fluid.o.H = fluid.b.H;

                    fluid.o.ST = fluid.b.ST;
                }
                else
                {
                    // A subcooled outlet lookup that fails at `o.T` and `b.P` raises the same
                    // two-phase outlet exception with code 42.
                    try
                    {
                        L_dummy2 = new RefpropInterpolation.RefrigerantData();
                        L_dummy2.T = fluid.o.T;
                        L_dummy2.P = fluid.b.P;
                        refpropObject.TemperaturePressure(fluid.ID, L_dummy2);

                        fluid.o.rho = L_dummy2.rho;
                        fluid.o.Cp = L_dummy2.Cp;
                        fluid.o.k = L_dummy2.k;
                        fluid.o.mu = L_dummy2.mu;
                        fluid.o.Pr = L_dummy2.Pr;
                        fluid.o.H = L_dummy2.H;
                        fluid.o.ST = L_dummy2.ST;
                    }
                    catch
                    {
                        throw new CalterexException(Language.Message.CondenserOutletInTwoPhase, 42);
                    }
                }

                // Same lazy creation of the cache's saturated sub-objects as in the plain method.
                if (RefPropCacheCondenser.b == null)
                {
                    RefPropCacheCondenser.b = new RefpropInterpolation.RefrigerantData();
                }
                if (RefPropCacheCondenser.d == null)
                {
                    RefPropCacheCondenser.d = new RefpropInterpolation.RefrigerantData();
                }


                RefPropCacheCondenser.ID = fluid.ID;
                RefPropCacheCondenser.Tevaporation = fluid.Tevaporation;
                RefPropCacheCondenser.Tcondensation = fluid.Tcondensation;
                RefPropCacheCondenser.Tsubcooling = fluid.Tsubcooling;
                RefPropCacheCondenser.Tsuperheating = fluid.Tsuperheating;

                RefPropCacheCondenser.b.rho = fluid.b.rho;
                RefPropCacheCondenser.b.Cp = fluid.b.Cp;
                RefPropCacheCondenser.b.k = fluid.b.k;
                RefPropCacheCondenser.b.mu = fluid.b.mu;
                RefPropCacheCondenser.b.Pr = fluid.b.Pr;
                RefPropCacheCondenser.b.H = fluid.b.H;
                RefPropCacheCondenser.b.P = fluid.b.P;
                RefPropCacheCondenser.b.ST = fluid.b.ST;

                RefPropCacheCondenser.d.rho = fluid.d.rho;
                RefPropCacheCondenser.d.Cp = fluid.d.Cp;
                RefPropCacheCondenser.d.k = fluid.d.k;
                RefPropCacheCondenser.d.mu = fluid.d.mu;
                RefPropCacheCondenser.d.Pr = fluid.d.Pr;
                RefPropCacheCondenser.d.H = fluid.d.H;
                RefPropCacheCondenser.d.P = fluid.d.P;
                RefPropCacheCondenser.d.ST = fluid.d.ST;

                RefPropCacheCondenser.i.rho = fluid.i.rho;
                RefPropCacheCondenser.i.Cp = fluid.i.Cp;
                RefPropCacheCondenser.i.k = fluid.i.k;
                RefPropCacheCondenser.i.mu = fluid.i.mu;
                RefPropCacheCondenser.i.Pr = fluid.i.Pr;
                RefPropCacheCondenser.i.H = fluid.i.H;

                RefPropCacheCondenser.o.rho = fluid.o.rho;
                RefPropCacheCondenser.o.Cp = fluid.o.Cp;
                RefPropCacheCondenser.o.k = fluid.o.k;
                RefPropCacheCondenser.o.mu = fluid.o.mu;
                RefPropCacheCondenser.o.Pr = fluid.o.Pr;
                RefPropCacheCondenser.o.H = fluid.o.H;



                //Eger eksikler olursa RefPropCache’e bakılmaz, cachleme yapılır:
                RefPropCacheCondenser.Pcondensation = fluid.Pcondensation;
            }
            else
            {
                // Cache hit: the state is restored exactly as the plain method does, including
                // `Pcondensation`.
                fluid.b.rho = RefPropCacheCondenser.b.rho;
                fluid.b.Cp = RefPropCacheCondenser.b.Cp;
                fluid.b.k = RefPropCacheCondenser.b.k;
                fluid.b.mu = RefPropCacheCondenser.b.mu;
                fluid.b.Pr = RefPropCacheCondenser.b.Pr;
                fluid.b.H = RefPropCacheCondenser.b.H;
                fluid.b.P = RefPropCacheCondenser.b.P;
                fluid.b.ST = RefPropCacheCondenser.b.ST;

                fluid.d.rho = RefPropCacheCondenser.d.rho;
                fluid.d.Cp = RefPropCacheCondenser.d.Cp;
                fluid.d.k = RefPropCacheCondenser.d.k;
                fluid.d.mu = RefPropCacheCondenser.d.mu;
                fluid.d.Pr = RefPropCacheCondenser.d.Pr;
                fluid.d.H = RefPropCacheCondenser.d.H;
                fluid.d.P = RefPropCacheCondenser.d.P;
                fluid.d.ST = RefPropCacheCondenser.d.ST;

                fluid.i.rho = RefPropCacheCondenser.i.rho;
                fluid.i.Cp = RefPropCacheCondenser.i.Cp;
                fluid.i.k = RefPropCacheCondenser.i.k;
                fluid.i.mu = RefPropCacheCondenser.i.mu;
                fluid.i.Pr = RefPropCacheCondenser.i.Pr;
                fluid.i.H = RefPropCacheCondenser.i.H;

                fluid.o.rho = RefPropCacheCondenser.o.rho;
                fluid.o.Cp = RefPropCacheCondenser.o.Cp;
                fluid.o.k = RefPropCacheCondenser.o.k;
                fluid.o.mu = RefPropCacheCondenser.o.mu;
                fluid.o.Pr = RefPropCacheCondenser.o.Pr;
                fluid.o.H = RefPropCacheCondenser.o.H;

                fluid.Pcondensation = RefPropCacheCondenser.Pcondensation;
            }
        }

        /// <summary>
        /// Sets the condenser temperatures with no pressure-drop losses. It also returns the glide
        /// values, the dew-line pressure slope and the old liquid temperature that the Refprop
        /// methods use as their cache key.
        /// </summary>
        void CondenserFluidTempSensitiveCalculation(Refrigerant fluid, out double TemperatureGlide_C, out double tempglidediff, out double dPperKelvin, out double tempTemperature)
        {
            // The inlet is vapour superheated above the condensing temperature. For example, a
            // condensing temperature of 45 and a superheat of 10 give 55.
            fluid.i.T = fluid.Tcondensation + fluid.Tsuperheating;
            fluid.d.T = fluid.Tcondensation;
            // The dew pressure comes from the phase-2 lookup at the Kelvin temperature.
            fluid.d.P = refpropObject.TemperaturePhase(fluid.ID, fluid.d.T_K, 2, RefpropInterpolation.Variable.P);

            // The bubble temperature is found at that same pressure. The call returns Kelvin,
            // hence the subtraction of 273.15.
            TemperatureGlide_C = (refpropObject.PressurePhase(fluid.ID, fluid.d.P, 1, RefpropInterpolation.Variable.T) - 273.15);
            // The glide is the dew temperature minus the bubble temperature. For example, 45 −
            // 40.5 = 4.5, and it is near zero for a pure refrigerant.
            tempglidediff = fluid.d.T - TemperatureGlide_C;

            // A forward difference of 1 K along the dew line gives the pressure change per kelvin
            // around the condensing point.
            double temp2 = fluid.d.T + 1d + 273.15;
            dPperKelvin = refpropObject.TemperaturePhase(fluid.ID, temp2, 2, RefpropInterpolation.Variable.P) - fluid.d.P;

            // The liquid temperature is saved before it is replaced, so the caller can compare the
            // old and new values.
            tempTemperature = fluid.b.T;
            // The outlet is the bubble temperature less the subcooling. For example, 40.5 − 5
            // gives 35.5.
            fluid.b.T = TemperatureGlide_C;
            fluid.o.T = fluid.b.T - fluid.Tsubcooling;
        }

        /// <summary>
        /// Sets temperatures at the ends of the superheat (SH), two-phase (2P) and subcooling (SC)
        /// point arrays, after subtracting the given temperature losses. Each array needs at least
        /// `NrOfIntervals` + 1 entries, because index `NrOfIntervals` is written.
        /// </summary>
        void CondenserFluidTempSensitiveCalculationWithdK(int NrOfIntervals, PointData[] pointSH, PointData[] pointSC, PointData[] point2P, Refrigerant fluid, double TempLossSH, double TempLossSC, double TempLoss2P, out double TemperatureGlide_C, out double tempglidediff, out double tempTemperature)
        {
            // The superheat section ends at the condensing temperature less its loss. The
            // two-phase section and the dew state start from that value.
            pointSH[NrOfIntervals].fluid.T = fluid.Tcondensation - TempLossSH;
            point2P[0].fluid.T = pointSH[NrOfIntervals].fluid.T;
            fluid.d.T = point2P[0].fluid.T;

            // The dew pressure is taken at the lowered dew temperature, so the bubble temperature
            // below reflects the superheat loss.
            fluid.d.P = refpropObject.TemperaturePhase(fluid.ID, fluid.d.T + 273.15, 2, RefpropInterpolation.Variable.P); //Buharın basıncı
            TemperatureGlide_C = (refpropObject.PressurePhase(fluid.ID, fluid.d.P, 1, RefpropInterpolation.Variable.T) - 273.15);

            tempglidediff = (fluid.d.T - TemperatureGlide_C);

            // The two-phase end temperature subtracts the glide plus both the two-phase and the
            // subcooling losses. For example, 44.5 − 4 − (1 + 0.5) gives 39.
            point2P[NrOfIntervals].fluid.T = point2P[0].fluid.T - tempglidediff - (TempLoss2P + TempLossSC);

            // The old liquid temperature is returned for the cache comparison before `b.T` is
            // overwritten with the two-phase end value.
            tempTemperature = fluid.b.T;
            fluid.b.T = point2P[NrOfIntervals].fluid.T; //Sıvının sıcaklığı
            pointSC[0].fluid.T = point2P[NrOfIntervals].fluid.T;

            // The subcooling section runs from the liquid temperature down by `Tsubcooling`. For
            // example, 39 − 5 gives an outlet of 34.
            pointSC[NrOfIntervals].fluid.T = fluid.b.T - fluid.Tsubcooling; //Condenserın çıkış sıcaklığı
            fluid.o.T = pointSC[NrOfIntervals].fluid.T;
        }

        /// <summary>
        /// First estimates mass flow and manifold or distributor sizes for the coil type. It then
        /// loops: it picks the row count, the circuit or pass count, the manifold side, the bend
        /// allowance and the length, initialises coil, air and fluid, and runs that type's
        /// simulation. The loop stops once the manifold diameters (or, for evaporators, the
        /// distributor tube diameter) stay the same from one pass to the next.
        /// </summary>
        private void ConvertOuterDimToCoil(Mixture fluid, Refrigerant refrigerant, Air air, CoilProperties coil, CoilInputNEW input)
        {
            if (coil.type == CoilType.Heater || coil.type == CoilType.OilCooler || coil.type == CoilType.Cooler)
            {
                // Mass flow is only estimated when the outlet diameter is not user-entered. The
                // manifold lookup at the end of this block runs in both cases.
                if (coil.modeManifold != ModeManifold.UserEntersOutletDiameter)
                {
                    // In mass-flow or volumetric-flow mode the given `mf` is kept, and only the
                    // air-side values below are updated.
                    bool IsmfRecalculation = (fluid.CalculationMode == FluidCalculationMode.MassFlow || fluid.CalculationMode == FluidCalculationMode.VolumetricFlow);
                    double q = 0;
                    double fluidMassFlowRate = 0;
                    double load = 0;

                    if (air.ModeLoad != AirLoadType.Partial)
                    {
                        if (!IsmfRecalculation)
                        {
                            // Full load uses half the maximum heat exchange between the fluid
                            // inlet and the air inlet. For example, 0.5 × 2 × 1.006 × (80 − 20)
                            // gives 60.36.
                            load = 0.5 * air.mf * air.i.Cp * (fluid.i.T - air.i.T);

                            fluid.o.Cp = FluidMixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, fluid.o.T_K, FluidMixtures.Variable.Cp);
                            double fluidCp_avg = (fluid.i.Cp + fluid.o.Cp) / 2d;

                            // Mass flow is the load divided by the fluid temperature drop times
                            // the mean Cp. For example, 60.36 / ((80 − 60) × 4.19) ≈ 0.72.
                            fluid.mf = load / ((fluid.i.T - fluid.o.T) * fluidCp_avg);
                        }
                    }
                    else
                    {
                        air.o.T = input.AirTemperatureOutlet;
                        air.o.H = AirCalculations.H(air.o.T + 273.15, air.i.w);

                        // Partial load takes the duty from the air enthalpy change up to the
                        // requested outlet temperature, at the inlet humidity.
                        q = air.mf * (air.o.H - air.i.H);

                        if (!IsmfRecalculation)
                        {
                            fluid.o.Cp = FluidMixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, fluid.o.T_K, FluidMixtures.Variable.Cp);
                            double fluidCp_avg = (fluid.i.Cp + fluid.o.Cp) / 2d;

                            fluid.mf = q / ((fluid.i.T - fluid.o.T) * fluidCp_avg);
                        }
                    }
                }
                GetManifoldProperties(fluid, null, coil, coil);
            }
            else if (coil.type == CoilType.Evaporator || coil.type == CoilType.Condenser)
            {
                double Q = 0;
                if (coil.type == CoilType.Evaporator)
                    refrigerant.i.T = refrigerant.Tevaporation;
                else if (coil.type == CoilType.Condenser)
                    refrigerant.i.T = refrigerant.Tcondensation + refrigerant.Tsuperheating;

                if (input.ModeLoad == AirLoadType.Full)
                {
                    // The same half-maximum estimate is used for refrigerant coils. For a
                    // condenser, where the refrigerant is hotter than the air, both this Q and
                    // `o.H − i.H` are negative, so `mf` comes out positive.
                    Q = 0.5 * air.mf * air.i.Cp * (air.i.T - refrigerant.i.T);
                }
                else
                {
                    air.o.T = input.AirTemperatureOutlet;
                    air.o.H = AirCalculations.H(air.o.T + 273.15, air.i.w);

                    Q = air.mf * (air.o.H - air.i.H);
                }

                refrigerant.mf = Q / (refrigerant.o.H - refrigerant.i.H);

                if (coil.type == CoilType.Evaporator)
                {
                    GetManifoldPropertiesEvaporator(refrigerant, coil);

                    sporlanObject = new Sporlan();
                    // The distributor is sized from the circuit count rounded down and the duty
                    // `Q` computed above.
                    coil.distributor = sporlanObject.GetDistributorProperties(refrigerant.Name, coil, refrigerant.Tevaporation_K, refrigerant.Tcondensation_K - refrigerant.Tsubcooling, Convert.ToInt32(Math.Floor(coil.circuitCount)), Q, coil.height, "7/8");
                }
                else if (coil.type == CoilType.Condenser)
                    GetManifoldProperties(null, refrigerant, coil, coil);
            }

            bool IsSpecCircuitCount = false;
            double oldtubediameter = 0d;
            double oldmanifoldoutlet = 0;
            double Manifoldinletdiameter = 0;
            int limit = 10;

            // `i` runs from 0 to `limit` inclusive, so at most 11 passes are made.
            for (int i = 0; i <= limit; i++)
            {
                // The diameters from before this pass's simulation are recorded so the convergence
                // check at the end can detect a change.
                oldmanifoldoutlet = coil.manifoldOutletDiameter;
                Manifoldinletdiameter = coil.manifoldInletDiameter;

                if (coil.type == CoilType.Evaporator)
                    oldtubediameter = coil.distributor.TubeDiameter;

                double TR;
                if (input.ModeWidth != 0)
                {
                    TR = 0;
                    // Tries rows 1 to 39 and stops at the first row count whose TR reaches
                    // `input.TR`. `coil.rowCount` is then set to the last row count that fell
                    // short. For example, with TR values of 300, 600 and 900 and a target of 700,
                    // the result is 2. If no row count reaches the target, the loop ends at 39
                    // rows.
                    for (int j = 1; j < 40; j++)
                    {
                        coil.rowCount = j;
                        TR = GetTR(coil) * 1000;

                        if (input.TR > TR)
                            input.RowCount = j;
                        else
                        {
                            coil.rowCount = input.RowCount;
                            break;
                        }
                    }
                }

                if (input.ModePassOrCircuit == 1)
                {
                    // Circuits are tubes × rows / passes, rounded down. For example, 24 × 4 / 5 =
                    // 19.2 gives 19.
                    coil.circuitCount = (coil.tubeCount * coil.rowCount) / coil.passCount;
                    coil.circuitCount = Convert.ToInt32(Math.Floor(coil.circuitCount));
                }
                else
                {
                    // In circuit mode the pass count is derived instead and is not rounded. Only
                    // its rounded-down parity is used next.
                    coil.passCount = (coil.tubeCount * coil.rowCount) / coil.circuitCount;
                }

                // An even number of passes puts the connections on the same side (`LL_RR`). An odd
                // number gives `LR_RL`.
                coil.manifoldPosition = Math.Floor(coil.passCount) % 2 == 0 ? ManifoldPosition.LL_RR : ManifoldPosition.LR_RL;

                if (input.ModeLength != 0)
                {
                    coil.E = GetE(coil);

                    if (input.IsLB == 1)
                    {
                        //Standard veya Special LB Seçimi:
                        if (input.IsLB_Standard != 0) //Standart değerleri kontrol et
                        {
                            // A standard `LB` is accepted only if it is at least `E`. If it is too
                            // small on the first pass, `LB` is raised to `E` + 5 and the flag is
                            // set. On any later pass it throws.
                            if (coil.E <= input.LB)
                                coil.LB = input.LB;
                            else if (i == 0) //Standart değerlerden yüksek LB değeri 
                            {
                                IsSpecCircuitCount = true;
                                coil.LB = coil.E + 5;
                            }
                            else
                                throw new Exception("LB değeri coil.E değerinden düşüktür.");
                        }
                        else //IsLB_Standard = 0 ise (otomatik olarak LB belirleniyor) 
                        {
                            coil.LB = coil.E + 5;
                        }
                    }
                    else
                        coil.LB = coil.E;


                    coil.FrameBackWidthBendLength = coil.tubeDiameter.Dimension_b;
                    double Dlmax = coil.tubeDiameter.Dimension_Dlmax;
                    // Tube material 6 overrides the bend length and `Dlmax` from the tube diameter
                    // table with fixed values.
                    if (coil.tubeMaterialID == 6) //pvc tubing ise
                    {
                        coil.FrameBackWidthBendLength = 145;
                        Dlmax = 55;
                    }

                    // A user bend length is accepted only if it is at least the default for the
                    // tube diameter. Otherwise it throws.
                    if (input.IsFrameBackWidthBendLength_Standard != 0)
                    {
                        if (coil.FrameBackWidthBendLength <= input.FrameBackWidthBendLength)
                            coil.FrameBackWidthBendLength = input.FrameBackWidthBendLength;
                        else
                            throw new Exception("Özel Arka Ayna Büküm değeri Calterex Standardından düşüktür.");
                    }

                    if (coil.type == CoilType.Evaporator)
                    {
                        EvapLDMaxLLCalc(coil,input);
                        
                    }
                    else if (coil.manifoldPosition == ManifoldPosition.LR_RL)
                    {
                        // Straight length is the maximum length less an `LB` allowance at both
                        // ends, with millimetres converted to metres. For example, 2.0 − 2 × 40 /
                        // 1000 gives 1.92, which becomes an `input.Length` of 1920.
                        coil.length = coil.LDMax - ((2 * coil.LB) / 1000);
                    }
                    else
                    {
                        // With both connections on one side, one end loses `LB` and the other
                        // loses `Dlmax`.
                        coil.length = coil.LDMax - ((coil.LB + Dlmax) / 1000);
                    }
                    input.Length = Math.Round(coil.length * 1000, 4);
                }
                // The coil, the air and then the fluid are reinitialised from `input`, so each
                // pass simulates the geometry set above.
                InitializeCoil(input, coil);

                InitializeAir(input, air, coil);

                InitializeFluid(input, fluid, refrigerant, coil);


                if (coil.type == CoilType.Heater || coil.type == CoilType.OilCooler)
                    Heater(ref air, ref fluid, ref coil);
                else if (coil.type == CoilType.Cooler)
                {
                    CoolerFluidInletOutletTemperature(ref air, ref fluid, ref coil);
                }
                else if (coil.type == CoilType.Evaporator)
                    EvapWithoutFlowStepByStep(ref air, ref refrigerant, ref coil);
                else if (coil.type == CoilType.Condenser)
                    CondenserFluidOutletTemperatureStepByStep(ref air, ref refrigerant, ref coil);
                else if (coil.type == CoilType.PumpedEvaporator) //pumped evaporator distributorsüz ve direct expansion olmayan evaporator, manifoldunda refrigerant likit
                    PumpedEvaporator(ref air, ref refrigerant, ref coil);

                // When the first pass raised `LB` for a non-standard value, the check is skipped
                // on that pass, so at least a second pass runs.
                if (i != 0 || !IsSpecCircuitCount)
                {
                    // Converged means the outlet diameter is unchanged and the distributor tube
                    // diameter (evaporator) or the inlet diameter (all other types) is unchanged
                    // too.
                    if (oldmanifoldoutlet == coil.manifoldOutletDiameter)
                    {
                        if (coil.type == CoilType.Evaporator)
                        {
                            if (oldtubediameter == coil.distributor.TubeDiameter)
                                break;
                        }
                        else
                        {
                            if (Manifoldinletdiameter == coil.manifoldInletDiameter)
                                break;
                        }
                    }
                    else
                    {
                        // On the next-to-last pass, a grown outlet diameter is set back to its
                        // previous value and the loop continues. A shrunk one ends the loop.
                        if (i == limit - 1)
                        {
                            if (oldmanifoldoutlet < coil.manifoldOutletDiameter)
                                coil.manifoldOutletDiameter = oldmanifoldoutlet;
                            else
                                break;
                        }
                    }
                }
            }
        }
    }
    #endregion
}
