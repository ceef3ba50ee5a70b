/*
 * Sizes and rates fin-and-tube coils: a heater solver, a cooler wrapper, and geometry and
 * efficiency helpers. The heater solver guesses the air outlet temperature, runs interval helpers
 * over the shared point, interval and totals state, and compares the required surface with the
 * available external area. It repeats until the surface reserve is near zero. The cooler wrapper
 * repeatedly calls the outlet-temperature cooler solver, adjusting the fluid outlet temperature
 * until the solved mass flow returns to the given one. GetTotalExternalArea reads
 * coil.areaCorrection and coil.tubeFactors.fic, so GetCorrugationFactors and GetTubeFactors must
 * have set them first.
 */
using System;

using Selleno.LordeRio;

namespace Selleno.LordeRio
{
  public partial class CoilNEW : Coil_Interface
  {
    #region Heater

    /// <summary>
    /// Solves a heater coil in place on the ref arguments and the shared point, interval and totals
    /// arrays. point[0] holds the air outlet and fluid inlet, and point[NrOfIntervals] holds the
    /// air inlet and fluid outlet. At full load it iterates up to 500 air-outlet estimates toward a
    /// surface reserve within 0.001. At partial load the air outlet is fixed, so one pass is made.
    /// The result is either the solution or the best snapshot, with coil.SurfaceReserveErrorType
    /// set.
    /// </summary>
    private void Heater(ref Air air, ref Mixture fluid, ref CoilProperties coil)
    {
      coil.tubeK = Database.Materials[(int)coil.tubeMaterial.Type].ThermalConductivity;
      coil.finK = Database.Materials[(int)coil.finMaterial.Type].ThermalConductivity;

      double area, areaRatio;
      GetTotalExternalArea(coil, out area, out areaRatio);
      coil.externalAreaTotal = area;
      coil.areaRatio = areaRatio;

      // Coated aluminium fins get a 2 µm layer with its own conductivity. Other fins get zero
      // thickness, so the coating term adds nothing below, while the nonzero 0.01 keeps that
      // division finite.
      if (coil.finMaterial.Type == Database.MaterialType.Epoxy_Coated_Al)
      {
        coil.finCoatingThickness = 2e-6; // 2 mikrometer ; ref.29
        coil.finCoatingK = 0.16; // W/mK
      }
      else if (coil.finMaterial.Type == Database.MaterialType.Hydrophilic_Coated_Al)
      {
        coil.finCoatingThickness = 2e-6; // 2 mikrometer ; ref.29
        coil.finCoatingK = 0.2; // W/mK
      }
      else
      {
        coil.finCoatingThickness = 0.0; // m
        coil.finCoatingK = 0.01; // W/mK
      }

      int INT = NrOfIntervals; // Last interval 0-INT

      double thicknessPlusCoatingThickness = coil.tubeThickness + coil.finCoatingThickness;
      // Series conductivity of tube wall and coating: total thickness divided by the sum of
      // thickness/k over both layers.
      double kPerCoatingK = thicknessPlusCoatingThickness / (coil.tubeThickness / coil.tubeK + coil.finCoatingThickness / coil.finCoatingK);
      // Wall resistance referred to the outer surface. This reduces to areaRatio*(t/kTube +
      // tc/kCoat); with no coating it is areaRatio*t/kTube.
      coil.tubeResistanceZeller = coil.areaRatio * (thicknessPlusCoatingThickness / kPerCoatingK);

      // In flow mode the fluid mass flow is given and the fluid outlet temperature is solved;
      // otherwise the outlet temperature is given and the mass flow is solved.
      bool fluidFlow = (fluid.CalculationMode == FluidCalculationMode.MassFlow || fluid.CalculationMode == FluidCalculationMode.VolumetricFlow);

      double Qtap1 = 0;
      double T2_Tap1 = 0.0;
      if (air.ModeLoad == AirLoadType.Full)
      {
        if (fluidFlow) //flow
        {
          double Cf = air.mf * air.i.Cp;
          double Ch = fluid.mf * fluid.i.Cp;
          double Cmin = Math.Min(Cf, Ch);
          double Cmax = Math.Max(Cf, Ch);
          double Qmax = Cmin * (fluid.i.T - air.i.T);
          // Starts from half of the effectiveness-1 duty. For example, Cmin 2 kW/K over a 40 K
          // span gives Qmax 80 and a first duty of 40.
          Qtap1 = 0.5 * Qmax;

          // Air outlet temperature if the whole Qmax went into the air; it later caps the
          // estimator. When air is Cmin, this equals the fluid inlet temperature.
          T2_Tap1 = air.i.T + Qmax / (air.mf * air.i.Cp);

          fluid.o.T = fluid.i.T - Qtap1 / (fluid.mf * fluid.i.Cp);
          point[INT].fluid.T = fluid.o.T;

          // Fixed-point loop on the average Cp: each pass re-reads outlet Cp at the latest outlet
          // temperature. It stops after 10 passes or when the temperature moves less than 0.0001
          // K.
          for (int i = 0; i < 10; i++)
          {
            double LastEstimation = point[INT].fluid.T;
            fluid.o.Cp = FluidMixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, point[INT].fluid.T_K, FluidMixtures.Variable.Cp);
            double CpAvg = (fluid.i.Cp + fluid.o.Cp) / 2;
            fluid.o.T = fluid.i.T - Qtap1 / (fluid.mf * CpAvg);
            point[INT].fluid.T = fluid.o.T;

            if (Math.Abs(LastEstimation - point[INT].fluid.T) < 0.0001)
              break;
          }
        }
        else
        {
          // With the outlet temperature given, the duty is half of the air capacity rate times the
          // full fluid-to-air span, and mass flow follows from the fluid energy balance.
          Qtap1 = 0.5 * (air.mf * air.i.Cp * (fluid.i.T - air.i.T));
          fluid.o.Cp = FluidMixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, fluid.o.T_K, FluidMixtures.Variable.Cp);

          double CpAvg = (fluid.i.Cp + fluid.o.Cp) / 2;
          fluid.mf = Qtap1 / ((fluid.i.T - fluid.o.T) * CpAvg);
        }
        // First air outlet guess, from the starting duty added to the inlet air.
        double T2_Tap2 = Qtap1 / (air.mf * air.i.Cp) + air.i.T;
        point[0].air.T = T2_Tap2;
      }
      else
      {
        // Partial load fixes the air outlet temperature; the duty is the air enthalpy rise at
        // constant inlet humidity, which the fluid side must deliver.
        point[0].air.T = air.partloadOutletTemperature;
        point[0].air.H = AirCalculations.H(point[0].air.T + 273.15, air.i.w);
        point[INT].air.T = air.i.T;
        point[INT].air.H = AirCalculations.H(point[INT].air.T_K, air.i.w);
        double Qma = air.mf * (point[0].air.H - point[INT].air.H);

        if (fluidFlow) //flow
        {
          fluid.o.T = fluid.i.T - Qma / (fluid.mf * fluid.i.Cp);
          point[INT].fluid.T = fluid.o.T;

          for (int i = 0; i < 10; i++)
          {
            double LastEstimation = point[INT].fluid.T;
            fluid.o.Cp = FluidMixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, point[INT].fluid.T_K, FluidMixtures.Variable.Cp);
            double CpAvg = (fluid.i.Cp + fluid.o.Cp) / 2;
            fluid.o.T = fluid.i.T - Qma / (fluid.mf * CpAvg);
            point[INT].fluid.T = fluid.o.T;

            if (Math.Abs(LastEstimation - point[INT].fluid.T) < 0.0001)
              break;
          }
        }
        else
        {
          fluid.o.Cp = FluidMixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, fluid.o.T_K, FluidMixtures.Variable.Cp);
          double CpAvg = (fluid.i.Cp + fluid.o.Cp) / 2.0;
          fluid.mf = Qma / ((fluid.i.T - fluid.o.T) * CpAvg);
        }
      }

      // The air enters at the last point, as the fluid leaves there.
      point[INT].air.T = air.i.T;
      point[INT].air.w = air.i.w;
      point[INT].fluid.T = fluid.o.T;
      FluidMixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, point[INT].fluid);

      #region Iterationsmetoden

      // The estimator starts from the current air outlet guess, bounded by the air inlet
      // temperature and the theoretical maximum.
      EstimationInformation esti = new EstimationInformation();
      esti.T = point[0].air.T;   // Previous estimation of air outlet temperature
      esti.Tmin = air.i.T;     // Minimum possible air outlet temperature
      esti.Tmax = fluid.i.T;   // Maximum possible air outlet temperature
      if (fluidFlow) //flow
        esti.Tmax = T2_Tap1;
      esti.surfaceReserve = 100.0;

      TemperatureControl tempControl = new TemperatureControl();
      if (fluidFlow) //flow
        tempControl.MaxT_Theoretical = T2_Tap1;
      else
        tempControl.MaxT_Theoretical = fluid.i.T;
      tempControl.MinT_Theoretical = air.i.T;
      tempControl.AirOutTempNearTheoMax = false;
      tempControl.AirOutTempNearTheoMin = false;
      tempControl.CheckForTheoMaxMin = true;
      tempControl.EpsilonNearTheoMax = false;
      tempControl.FldOutletTempOutsideLimits = false;
      // A derived fluid outlet below the air inlet or above the fluid inlet is flagged here. The
      // loop below then skips the solve and returns error type 1 or 2.
      if (air.ModeLoad == AirLoadType.Partial && fluidFlow) //flow
      {
        if (fluid.o.T < tempControl.MinT_Theoretical || fluid.o.T > fluid.i.T)
          tempControl.FldOutletTempOutsideLimits = true;
      }

      PreviousDataHeaterCooler previousData = new PreviousDataHeaterCooler();
      int noOfHeaterSim = 0;
      for (int iteration = 0, iterationMax = 500; iteration < iterationMax; iteration++)
      {
        bool exitLoop = false;

        // The interval chain runs only while the fluid outlet lies strictly between the air inlet
        // and fluid inlet temperatures. Otherwise the loop is forced to exit.
        if (fluid.o.T > tempControl.MinT_Theoretical && fluid.o.T < fluid.i.T)
        {
          HeaterPointTemperature(air, point, interval, NrOfIntervals);
          AirAndFluidProperties(air, fluid, point, interval, NrOfIntervals, coil);
          HeaterIntervalCapacityAndLMTD(air, fluid, point, interval, NrOfIntervals);
          AirSideHeatTransfer(NrOfIntervals, point, interval, air, coil);
          // For oil or tubes with wire-matrix or twisted-tape inserts, the fluid-side coefficient
          // and U are recomputed up to 21 times until U changes by less than 0.001. Other fluids
          // take one pass.
          for (int k = 0, NrInterationsOilFlow = 20; k <= NrInterationsOilFlow; k++)
          {
            //Oil we must iterate to get U
            FluidSideHeatTransfer(NrOfIntervals, point, interval, air, fluid, coil, totals, k);
            OverallHeatTransferCoefficient(NrOfIntervals, point, interval, coil);
            HeaterTotalValues(NrOfIntervals, point, interval, air, fluid, coil, totals);
            if (fluid.IsOil || coil.TurbulatorWireMatrix.IsWireMatrix || coil.TurbulatorTwistedTape.IsTwistedTape)
            {
              if (k != 0 && (Math.Abs(totals.U - esti.U) < 0.001))
                break;
              esti.U = totals.U;
            }
            else
              break;

          }
          noOfHeaterSim++;
          // Relative surface reserve: for example, 10 m² available against 8 m² required gives
          // 0.25, and 8 against 10 gives -0.2.
          coil.surfaceReserve = coil.externalAreaTotal / totals.requiredSurface - 1;
          // Keeps a deep copy of the state with the smallest |surface reserve| seen so far, so the
          // final iteration can fall back to it.
          if (Math.Abs(coil.surfaceReserve) < Math.Abs(previousData.minSurfaceReserve))
          {
            previousData.air = air.Copy();
            previousData.coil = coil.Copy();
            previousData.fluid = fluid.Copy();
            previousData.totalInfo = totals.Copy();
            for (int i = 0; i <= NrOfIntervals; i++)
            {
              previousData.point[i] = new PointData();
              previousData.point[i] = point[i].Copy();
              if (i < NrOfIntervals)
                previousData.interval[i] = interval[i].Copy();
            }

            previousData.minSurfaceReserve = coil.surfaceReserve;
          }
        }
        else
          exitLoop = true;

        // Once the estimator flags the air outlet as near a theoretical limit, a reserve with the
        // matching sign ends the loop. A reserve of the opposite sign turns this check off for
        // later iterations.
        if (fluid.o.T < fluid.i.T && fluid.o.T > tempControl.MinT_Theoretical)
        {
          if (tempControl.EpsilonNearTheoMax && coil.surfaceReserve > 0)
            exitLoop = true;

          if (tempControl.CheckForTheoMaxMin)
          {
            if ((tempControl.AirOutTempNearTheoMax && tempControl.PositiveSR && coil.surfaceReserve > 0) ||
                (tempControl.AirOutTempNearTheoMin && tempControl.NegativeSR && coil.surfaceReserve < 0))
            {
              exitLoop = true;
            }
            else if ((tempControl.AirOutTempNearTheoMax && tempControl.PositiveSR) ||
                    (tempControl.AirOutTempNearTheoMin && tempControl.NegativeSR))
            {
              if ((tempControl.AirOutTempNearTheoMax && tempControl.PositiveSR && coil.surfaceReserve < 0) ||
                (tempControl.AirOutTempNearTheoMin && tempControl.NegativeSR && coil.surfaceReserve > 0))
                tempControl.CheckForTheoMaxMin = false;
            }
          }
        }

        // Leaves on partial load, on a reserve within 0.001, on a forced exit, or on the last
        // allowed iteration.
        if (air.ModeLoad == AirLoadType.Partial || Math.Abs(coil.surfaceReserve) < 0.001 || exitLoop || iteration >= iterationMax - 1)
        {
            
          // Partial-load fluid outlet out of range: type 1 when below the air inlet temperature,
          // otherwise type 2; no outputs are written.
          if (air.ModeLoad == AirLoadType.Partial && tempControl.FldOutletTempOutsideLimits)
          {
            if (fluid.o.T < tempControl.MinT_Theoretical)
              coil.SurfaceReserveErrorType = 1;
            else
              coil.SurfaceReserveErrorType = 2;
            return;
          }
          else if (iteration >= iterationMax - 1)  //Sometimes iterations have not found a good solution. Return best case
          {
            air = previousData.air.Copy();
            coil = previousData.coil.Copy();
            fluid = previousData.fluid.Copy();
            totals = previousData.totalInfo;
            for (int i = 0; i <= NrOfIntervals; i++)
            {
              point[i] = previousData.point[i].Copy();
              if (i < NrOfIntervals)
                interval[i] = previousData.interval[i].Copy();
            }
          }
          //Rest output
          coil.Q = totals.q;
          // A heater has no latent part, so sensible capacity equals total capacity.
          coil.Qs = coil.Q;
          // From here on the surface reserve is a percentage; the threshold of 5 below is in
          // percent.
          coil.surfaceReserve *= 100;

          double Tavg = (point[0].fluid.T_K + point[NrOfIntervals].fluid.T_K) / 2.0;
          double dens = FluidMixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, Tavg, FluidMixtures.Variable.rho);
          double viscosity = FluidMixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, Tavg, FluidMixtures.Variable.Vs);

          fluid.vf = fluid.mf / point[0].fluid.rho;
          // Ai is in mm², so 1e-6 converts it to m² before dividing the volume flow by the total
          // circuit flow area.
          coil.tubeFluidVelocityLiquid = fluid.vf / (coil.circuitCount * coil.tubeFactors.Ai * Math.Pow(10, -6));

          // Reynolds number per circuit, 4·ṁ/(π·d·μ), using the mean of the smooth and root
          // diameters, with viscosity taken at the mean fluid temperature.
          fluid.Re = 4 * fluid.mf / coil.circuitCount / (pi * ((coil.tubeDiameterInternal + coil.tubeFactors.dr) / 2) * viscosity);

          GetManifoldProperties(fluid, null, coil, coil);

          // Tubes and circuits are split over manifold sets, and the last sets take one extra
          // each. For example, 10 tubes over 3 sets gives 3, 3, 4.
          double[] manifoldSetInfoTubeCount = new double[coil.manifoldSetCount];
          double[] manifoldSetInfoCircuitCount = new double[coil.manifoldSetCount];
          double restTube = (coil.tubeCount % coil.manifoldSetCount);
          double restCircuit = (coil.circuitCount % coil.manifoldSetCount);

          bool noManifoldDiviation = (restTube == 0 && restCircuit == 0);
          double[] totalPressureDropManifoldDev = new double[coil.manifoldSetCount];

          for (int i = 0; i < coil.manifoldSetCount; i++)
          {
            double temp = Math.Floor(Convert.ToDouble(coil.tubeCount) / coil.manifoldSetCount);
            manifoldSetInfoTubeCount[i] = temp;
            if ((i + 1) > (coil.manifoldSetCount - restTube))
              manifoldSetInfoTubeCount[i]++;

            double temp2 = Math.Floor(Convert.ToDouble(coil.circuitCount) / coil.manifoldSetCount);
            manifoldSetInfoCircuitCount[i] = temp2;
            if ((i + 1) > (coil.manifoldSetCount - restCircuit))
              manifoldSetInfoCircuitCount[i]++;
          }

          Mixture altFluid = fluid.Copy();
          CoilProperties coilClone = coil.Copy();

          double pressureDropTube = 0;
          double pressureDropManifold = 0;
          double pressureDropManifolds = 0;
          double pressureDropTubes = 0;

          double massflowRatio;
          double tubeRatio;
          double fluidSpeedInlet = 0;
          double fluidSpeedOutlet = 0;

          coil.manifoldInletFluidSpeed = 0;
          coil.manifoldOutletFluidSpeed = 0;

          // Each set is solved on copies with its share of mass flow, tube count and circuit
          // count. Its manifold pressure drop and manifold speeds are weighted by the set's tube
          // fraction.
          for (int s = 0; s < coil.manifoldSetCount; s++)
          {
            tubeRatio = Convert.ToDouble(manifoldSetInfoTubeCount[s] / Convert.ToDouble(coil.tubeCount));
            massflowRatio = Convert.ToDouble(manifoldSetInfoCircuitCount[s] / Convert.ToDouble(coil.circuitCount));

            altFluid.mf = fluid.mf * tubeRatio;
            coilClone.tubeCount = manifoldSetInfoTubeCount[s];
            coilClone.circuitCount = manifoldSetInfoCircuitCount[s];

            pressureDropManifold = HeaterFluidSidedPManifold(NrOfIntervals, point, altFluid, coilClone); //kPa

            pressureDropManifolds += pressureDropTube * massflowRatio;
            pressureDropTubes += pressureDropManifold * tubeRatio;
            coil.manifoldInletFluidSpeed += coilClone.manifoldInletFluidSpeed * tubeRatio;
            coil.manifoldOutletFluidSpeed += coilClone.manifoldOutletFluidSpeed * tubeRatio;
          }
          coil.manifoldPressureDrop = pressureDropTubes;

          // The tube-side pressure drop for the whole coil replaces the per-set accumulation
          // before being added to the manifold drop.
          pressureDropManifolds = FluidSidedPTube(NrOfIntervals, point, interval, fluid, coil, totals);

          fluid.o.T = point[INT].fluid.T;
          // Fluid outlet enthalpy follows from the capacity leaving the fluid per unit mass flow.
          fluid.o.H = fluid.i.H - (coil.Q / fluid.mf); //kJ/kg
          fluid.dP = pressureDropManifolds + pressureDropTubes;

          air.o.T = point[0].air.T;
          air.o.w = point[0].air.w;
          air.o.H = point[0].air.H;
          air.o.phi = AirCalculations.phi1(air.o.T_K, air.o.w, air.Patmosphere);
          air.o.Twb_K = AirCalculations.Twb(air.o.T_K, air.o.phi, air.Patmosphere);
          air.dP = HeaterAirSidePressureDrop(NrOfIntervals, point, interval, air, coil, totals);

          coil.globalExchangeCoefficient = totals.U;
          // Effective mean temperature difference back-calculated from Q = U·A·ΔT.
          air.LMTD = coil.Q / coil.globalExchangeCoefficient / coil.surfaceExchange;

          /*
           * Error check section
           */
          if (tempControl.AirOutTempNearTheoMax && tempControl.PositiveSR && (coil.surfaceReserve > 0 || tempControl.FldOutletTempOutsideLimits))
          {
            // Near the theoretical maximum with a positive reserve (or a fluid outlet out of
            // range), the result is type 1.
            coil.SurfaceReserveErrorType = 1;
            return;
          }
          else if (tempControl.AirOutTempNearTheoMin && tempControl.NegativeSR && (coil.surfaceReserve < 0 || tempControl.FldOutletTempOutsideLimits))
          {
            // Near the theoretical minimum with a negative reserve (or a fluid outlet out of
            // range), the result is type 2.
            coil.SurfaceReserveErrorType = 2;
            return;
          }
          else if (tempControl.EpsilonNearTheoMax)
          {
            coil.SurfaceReserveErrorType = 1;
            return;
          }
          else if (Math.Abs(coil.surfaceReserve) > 5 && air.ModeLoad == AirLoadType.Full && !tempControl.EpsilonNearTheoMax)
          {
            // At full load, a leftover reserve above 5 percent either way means the iterations did
            // not meet the area.
            coil.SurfaceReserveErrorType = 3; //wrong
            return;
          }
          coil.SurfaceReserveErrorType = SurfaceReserveErrorType.Zero;
          return;
        }
        else
        {
          // Flags are cleared before each estimate, so the values read on the next pass come from
          // this estimator call.
          tempControl.AirOutTempNearTheoMax = false;
          tempControl.PositiveSR = false;
          tempControl.AirOutTempNearTheoMin = false;
          tempControl.NegativeSR = false;
          tempControl.EpsilonNearTheoMax = false;
          tempControl.FldOutletTempOutsideLimits = false;
          // Produces the next air outlet temperature for the next pass, using the current surface
          // reserve, bounds and flags.
          HeaterEstimateAirOutletTemperature(iteration, NrOfIntervals, coil.surfaceReserve, point, air, fluid, coil, totals, esti, tempControl);
        }
      }

      #endregion

    }

    #endregion

    #region Cooler
    /// <summary>
    /// Rates a cooler for a given fluid mass flow by searching the fluid outlet temperature. It
    /// calls the outlet-temperature solver until that solver's computed mass flow is within 0.001
    /// of the requested one, and throws after 100 tries.
    /// </summary>
    private void CoolerInletTempWithFlow(ref Air air, ref Mixture fluid, ref CoilProperties coil)
    {
      int StepCount = (coil.stepCount == 0) ? 15 : coil.stepCount;
      double BestFluidFlowMass = fluid.mf;

      EstimationInformationWithFlow esti = new EstimationInformationWithFlow();

      double area; double areaRatio;

      GetTotalExternalArea(coil, out area, out areaRatio);
      coil.externalAreaTotal = area;

      // Initial outlet guess from counterflow effectiveness-NTU with an assumed U of 35 W/m²K.
      double Cf = air.mf * air.i.Cp;
      double Ch = fluid.mf * fluid.i.Cp;
      double Cmin = Math.Min(Cf, Ch);
      double Cmax = Math.Max(Cf, Ch);
      double Cr = Cmin / Cmax; //kW/K
      double Qmax = Cmin * (air.i.T - fluid.i.T); //kW
      double UPrel = 35; //W/m2K
      double NTU = UPrel * coil.externalAreaTotal / Cmin;
      // Counterflow effectiveness. For example, NTU 1 and Cr 0.5 give (1-0.607)/(1-0.303) ≈ 0.565.
      double epsilon = (1 - Math.Exp(-NTU * (1 - Cr))) / (1 - Cr * Math.Exp(-NTU * (1 - Cr)));
      // Caps effectiveness just below 1, so the guessed duty stays under Qmax.
      if (epsilon > 0.9999)
        epsilon = 0.9999;
      double Q = epsilon * Qmax;
      fluid.o.T = Q / (fluid.mf * fluid.i.Cp) + fluid.i.T;  //Start estimation of outlet temperature

      // The fluid outlet temperature is bracketed between the fluid inlet and air inlet
      // temperatures.
      esti.Tmax = air.i.T;
      esti.Tmin = fluid.i.T;

      for (int iteration = 0, iterationMax = 100; iteration < iterationMax; iteration++)
      {
        //Execute cooler with fluid outlet temperature as input (standard calculation mode)
        CoolerFluidInletOutletTemperature(ref air, ref fluid, ref coil);

        // Converged when the mass flow the cooler computed for this outlet temperature matches the
        // requested one within 0.001.
        if (Math.Abs(BestFluidFlowMass - fluid.mf) < 0.001)
          return;
        else if (iteration >= iterationMax - 1)
          throw new Exception("Maximum number of iterations reached");

        //Reset variables used to calculate manifold sizes
        if (coil.modeManifold == ManifoldMode.Input || coil.modeManifold == ManifoldMode.No)
        {
          coil.manifoldOutletDiameter = -1;
          coil.manifoldInletDiameter = -1;
        }

        //Estimate cooler inlet fluid temperature
        if ((fluid.o.T < esti.Tmax) && (fluid.mf < BestFluidFlowMass * 0.95))
        {
          // Too little flow means the outlet guess was too warm, so it becomes the new upper
          // bound. The 5 % margin avoids tightening on near misses.
          esti.Tmax = fluid.o.T;
        }
        else if (fluid.o.T > esti.Tmin && fluid.mf > BestFluidFlowMass * 1.05)
        {
          // Too much flow means the outlet guess was too cold, so it becomes the new lower bound.
          esti.Tmin = fluid.o.T;
        }

        // The first correction repeats the effectiveness estimate with the U the cooler actually
        // computed, and stores the first point for later secant steps.
        if (iteration == 0)
        {
          double surfaceReserve = 1 - totals.requiredSurface / coil.externalAreaTotal;
          Cf = air.mf * air.i.Cp;
          Ch = fluid.mf * fluid.i.Cp;
          Cmin = Math.Min(Cf, Ch);
          Cmax = Math.Max(Cf, Ch);
          Cr = Cmin / Cmax; //kW/K
          Qmax = Cmin * (air.i.T - fluid.i.T); //kW
          NTU = totals.U * coil.externalAreaTotal / Cmin;
          epsilon = (1 - Math.Exp(-NTU * (1 - Cr))) / (1 - Cr * Math.Exp(-NTU * (1 - Cr)));
          Q = epsilon * Qmax;


          esti.TfluidOutlet = fluid.o.T;
          esti.massFlow = fluid.mf;

          fluid.o.T = Q / (fluid.mf * fluid.i.Cp) + fluid.i.T;  //Estimation of outlet temperature
        }
        else
        {
          // Secant step through the last two (mass flow, outlet temperature) pairs to the target
          // flow. For example, pairs (2, 10) and (1.5, 12) with target 1.8 give slope -4 and 10.8.
          if (esti.massFlow != fluid.mf && esti.TfluidOutlet != fluid.o.T)   //Use linear extrapollation to get new estimation of fluid outlet temperature
          {
            double deltaFluid = esti.TfluidOutlet - fluid.o.T;
            double deltaMassFlow = esti.massFlow - fluid.mf;
            double temp = fluid.o.T;
            fluid.o.T = (deltaFluid / deltaMassFlow) * BestFluidFlowMass + esti.TfluidOutlet - (deltaFluid / deltaMassFlow) * esti.massFlow;
            esti.TfluidOutlet = temp;
            esti.massFlow = fluid.mf;
          }
          else    //Use a fixed estimation
          {
            esti.TfluidOutlet = fluid.o.T;
            esti.massFlow = fluid.mf;
            // Without two distinct points, steps the outlet temperature down by 0.05 K.
            fluid.o.T = fluid.o.T - 0.05;
          }
        }

        // A step outside the bracket falls back to bisection at the bracket midpoint.
        if (fluid.o.T > esti.Tmax || fluid.o.T < esti.Tmin) //Ensure that estimation of fluid outlet is in between lower and upper boundaries.
        {
          fluid.o.T = (esti.Tmin + esti.Tmax) / 2.0;
        }
      }
    }

    #endregion

    #region Common

    /// <summary>
    /// Derives inner-tube geometry from outer diameter, wall and groove data. Diameters are in m,
    /// groove height is in mm, Ai is in mm², and Fi is in mm. For a smooth tube of di 0.01 m, Ai ≈
    /// 78.5 mm², Fi ≈ 31.4 mm and dh = 0.01 m.
    /// </summary>
    private void GetTubeFactors(CoilProperties coil)
    {
      // INPUT: coil.tubeDiameter.OuterDiameter,coil.tubeThickness,coil.tubeGrooved.GrooveHeight,coil.tubeGrooved.Apex,coil.tubeGrooved.GrooveCount,coil.tubeGrooved.Helix,coil.finPitch,coil.tubeMaterial
      // OUTPUT:coil.tubeDiameterInternal  (di)
      //        dr
      //        dh  
      //        dm  (dm)
      //        ds  (dsep)
      //        k   (k)
      //        Ai  (Ai)
      //        Fr
      //        Fi
      //        fi  (Fi)

      coil.tubeDiameterInternal = (coil.tubeDiameter.OuterDiameter) - 2.0 * coil.tubeThickness;
      // Root diameter: groove height in mm converted to m and removed on both sides.
      coil.tubeFactors.dr = coil.tubeDiameterInternal - 2.0 * coil.tubeGrooved.GrooveHeight / 1000;

      coil.tubeFactors.dm = 0;

      if (coil.tubeFactors.dr == coil.tubeDiameterInternal)
      {
        coil.tubeFactors.dm = 0;
      }
      else
      {
        // Half the mean-diameter circumference per groove, in mm; it stays 0 for a smooth tube.
        coil.tubeFactors.dm = ((coil.tubeDiameterInternal) + coil.tubeFactors.dr) * 1000.0 * ((pi) / coil.tubeGrooved.GrooveCount) / 4.0;
      }

      // Apex·π/360 is half the apex angle in radians. The groove flank's half-width offset is
      // subtracted here and added for df.
      coil.tubeFactors.ds = coil.tubeFactors.dm - coil.tubeGrooved.GrooveHeight * Math.Tan(coil.tubeGrooved.Apex * pi / 360);
      coil.tubeFactors.df = coil.tubeFactors.dm + coil.tubeGrooved.GrooveHeight * Math.Tan(coil.tubeGrooved.Apex * pi / 360);
      // Area of a circle with the mean of the smooth and root diameters, in mm².
      coil.tubeFactors.Ai = 1000.0 * 1000.0 * (coil.tubeDiameterInternal + coil.tubeFactors.dr) * (coil.tubeDiameterInternal + coil.tubeFactors.dr) * pi / 16.0;
      coil.tubeFactors.Fr = (2 * coil.tubeGrooved.GrooveHeight / Math.Cos(coil.tubeGrooved.Apex * pi / 360) + coil.tubeFactors.dm - coil.tubeGrooved.GrooveHeight * Math.Tan(coil.tubeGrooved.Apex * pi / 360)) * coil.tubeGrooved.GrooveCount;
      coil.tubeFactors.Fi = 0;

      if (coil.tubeDiameterInternal == coil.tubeFactors.dr)
      {
        coil.tubeFactors.Fi = pi * coil.tubeDiameterInternal * 1000;
      }
      else
      {
        coil.tubeFactors.Fi = coil.tubeFactors.Fr + coil.tubeGrooved.GrooveCount * (coil.tubeFactors.dm - coil.tubeGrooved.GrooveHeight * Math.Tan(coil.tubeGrooved.Apex * pi / 360));
      }

      // Hydraulic diameter 4A/P, converted back to m. It is replaced by di for smooth tubes.
      coil.tubeFactors.dh = 4.0 * coil.tubeFactors.Ai / coil.tubeFactors.Fi / 1000; //Equi

      if (!coil.tubeIsGrooved) coil.tubeFactors.dh = coil.tubeDiameterInternal; //Equi

      // Inner surface per fin pitch, which the external area is divided by to give areaRatio.
      // Evaporators use the smooth circumference instead.
      coil.tubeFactors.fic = coil.tubeFactors.Fi * coil.finPitch / 1000.0;

      if (coil.type == CoilType.Evaporator)
        coil.tubeFactors.fic = coil.tubeDiameterInternal * pi * coil.finPitch;

      // Only copper, aluminium, stainless 304 and titanium assign k here. Grooved tubes then add
      // groove height times sin⁴ of the helix angle, in m.
      if (coil.tubeMaterial.Type == Database.MaterialType.Copper)
      {
        coil.tubeFactors.k = 0.0015 * Math.Pow(10, -3);
      }
      if (coil.tubeMaterial.Type == Database.MaterialType.Aluminium)
      {
        coil.tubeFactors.k = 0.04 * Math.Pow(10, -3);
      }
      if (coil.tubeMaterial.Type == Database.MaterialType.Stainless_Steel_304 || coil.tubeMaterial.Type == Database.MaterialType.Titanium)
      {
        coil.tubeFactors.k = 0.08 * Math.Pow(10, -3);
      }
      if (coil.tubeIsGrooved)
      {
        double s = coil.tubeGrooved.Helix * Math.PI / 180;
        coil.tubeFactors.k += (coil.tubeGrooved.GrooveHeight * Math.Pow(Math.Sin(s), 4.0)) / 1000.0;
      }
    }

    /// <summary>
    /// Per fin pitch per tube, the area is two fin faces (cell area minus the tube hole, scaled by
    /// areaCorrection) plus the bare tube between fins. That area is multiplied by tubes, rows and
    /// fin pitches along the length.
    /// </summary>
    private void GetTotalExternalArea(CoilProperties coil, out double externalAreaTotal, out double areaRatio)
    {
      double temp = coil.areaCorrection * 2.0 * (coil.geometryType.XT * coil.geometryType.XL - Power(coil.tubeDiameter.OuterDiameter, 2.0) * pi / 4.0) +
                      pi * coil.tubeDiameter.OuterDiameter * (coil.finPitch - coil.finThickness);

      // External-to-internal area ratio per pitch; requires tubeFactors.fic to be set and nonzero.
      areaRatio = temp / coil.tubeFactors.fic;

      externalAreaTotal = temp * coil.tubeCount * coil.rowCount * (coil.length / coil.finPitch);
    }

    private void GetCorrugationFactors(CoilProperties coil)
    {
      coil.areaCorrection = 1;
      coil.factorHeatTransfer = 1;
      coil.factorPressureDrop = 1;

      // All three factors stay 1 unless the fin is corrugated or the geometry ID is 61 or 42.
      if (coil.fin.type == Database.FinType.Corrugated || coil.geometry.ID == 61 || coil.geometry.ID == 42)
      {
        double XL = coil.geometryType.XL;
        double H = coil.fin.FinHeight;
        int Zkr = coil.fin.creaseCount;
        double temp = 0.00022;


        // For this fin name outside Uspmode, the corrugated depth is 3 mm shorter, the height is
        // 0.22 mm lower, and there are 9 creases.
        if (coil.fin.geometryType.name == "F38x33" && !coil.Uspmode)
        {
          XL = coil.geometryType.XL - 0.003;
          H = coil.fin.FinHeight - temp;
          Zkr = 9;
        }

        if (coil.type == CoilType.Condenser)
          H = coil.fin.FinHeight - temp;

        // Corrugation angle from total rise over depth. With zero height the angle is 0,
        // areaCorrection is 1 and both factors are 1.
        double ss = H * ((double)(Zkr - 1)) / XL;
        double Optagelsesvinkel = Math.Atan(ss);
        double Sinkr = Math.Sin(Optagelsesvinkel);
        double def = 1 + 0.3 * Sinkr + 0.2 * (Sinkr) * (Sinkr);
        double gh = Power((double)(Zkr + 1), 0.05);
        double ij = def * gh;
        double jk = H / (coil.finPitch - coil.finThickness);

        // Only the corrugated depth is stretched by 1/cos of the angle; any uncorrugated remainder
        // keeps its length.
        coil.areaCorrection = (coil.geometryType.XL - XL + XL / Math.Cos(Optagelsesvinkel)) / coil.geometryType.XL;

        // Heat-transfer factor raised to the crease count gives the pressure-drop factor.
        coil.factorHeatTransfer = Power(ij, jk);
        coil.factorPressureDrop = Power(coil.factorHeatTransfer, Zkr);
      }
    }

    /// <summary>
    /// Computes the fin-free-area fraction fi, a row-count factor fk and a length l from pitches
    /// normalised by the tube diameter.
    /// </summary>
    private void GetGeometricParameters(CoilProperties coil)
    {
      double psiT = coil.geometryType.XT / coil.tubeDiameter.OuterDiameter;
      double psiL = coil.geometryType.XL / coil.tubeDiameter.OuterDiameter;
      coil.fi = 0;
      double H = 0;
      double beta = 0;

      // For longitudinal pitch at least one diameter, the free fraction is also scaled by the open
      // share of the fin pitch.
      if (psiL >= 1)
      {
        coil.fi = (1.0 - pi / (4.0 * psiT)) * ((coil.finPitch - coil.finThickness) / coil.finPitch);
      }
      else
      {
        coil.fi = 1.0 - pi / (4.0 * psiT * psiL);
      }

      H = 0.7 * (psiL / psiT - 0.3);
      double psi = Power(coil.fi, 1.5) * Power((psiL / psiT) + 0.7, 2.0);

      if (coil.geometry.TubePattern == Database.TubePatternType.Inline)
      {
        beta = 1 + (H / psi);
      }
      else
      {
        beta = 1.0 + 2.0 / (3.0 * psiL);
      }

      // Row averaging of beta: 1 row gives 1, and 4 rows with beta 1.5 give 1.375.
      coil.fk = (1.0 + beta * (coil.rowCount - 1.0)) / coil.rowCount;

      coil.l = (pi / 2.0) * coil.tubeDiameter.OuterDiameter;
    }

    /// <summary>
    /// For each interval between points i-1 and i, fills latent heat, frost, sensible, latent and
    /// condensation loads from the air states. Rates come from air.mf and enthalpy differences,
    /// with masses scaled by 3600 per hour.
    /// </summary>
    private void CoolerAndEvapCapacity(Air air, PointData[] point, IntervalData[] interval, int NrOfIntervals)
    {
      for (int i = 1; i < (NrOfIntervals + 1); i++)
      {
        double T;
        // The temperature passed to the property call is clamped at 273.17 K so the lookup stays
        // just above 0 °C.
        T = point[i - 1].trx + 273.15;
        if (T < 273.17)
          T = 273.17;

        RefpropInterpolation.RefrigerantData r1 = new RefpropInterpolation.RefrigerantData();
        RefpropInterpolation.RefrigerantData r2 = new RefpropInterpolation.RefrigerantData();
        r1.T = T - 273.15;
        r2.T = T - 273.15;
        // hfg is the enthalpy difference between phase flags 2 and 1 at that temperature.
        refpropObject.TemperaturePhase(0, r1, 1);
        refpropObject.TemperaturePhase(0, r2, 2);

        double a = r2.H;
        double b = r1.H;

        point[i - 1].hfg = a - b;
        point[i - 1].enthalpyOfFreezing = 333100;

        // Frost forms when the interval's end point is below 0. If the interval starts at or above
        // 0, only the frozen fraction counts. For example, 2 and -1 give 1/3.
        if (point[i].trx < 0)
        {
          double ffroak = 1;
          if (point[i - 1].trx >= 0)
            ffroak = point[i].trx / (point[i].trx - point[i - 1].trx);

          interval[i - 1].qFrost = ffroak * (air.mf * (point[i - 1].air.w - point[i].air.w) * (point[i - 1].enthalpyOfFreezing - point[i - 1].fluid.T * 2060));
          // Frost mass per hour from frost load over freezing enthalpy.
          interval[i - 1].mFrost = 3600 * interval[i - 1].qFrost / point[i - 1].enthalpyOfFreezing;
        }
        else
        {
          interval[i - 1].mFrost = 0;
          interval[i - 1].qFrost = 0;
        }

        double h1 = AirCalculations.H(point[i - 1].air.T_K, point[i].air.w) - AirCalculations.H(point[i].air.T_K, point[i].air.w);
        interval[i - 1].qsensible = air.mf * h1;

        double h2 = AirCalculations.H(point[i - 1].air.T_K, point[i - 1].air.w) - AirCalculations.H(point[i - 1].air.T_K, point[i].air.w);
        interval[i - 1].qlatent = air.mf * h2;

        interval[i - 1].mcondensation = 3600 * air.mf * (point[i - 1].air.w - point[i].air.w);

        interval[i - 1].qtotal = interval[i - 1].qsensible + interval[i - 1].qFrost + interval[i - 1].qlatent;
      }
    }

    #endregion

    #region HX


    /// <summary>
    /// Returns fin and bundle efficiency factors: bundle etaBP from rows and surface per volume,
    /// fin etaSM from fin thickness, conductivity and areaRatio, a fixed etaRH, and their product
    /// etaKGE.
    /// </summary>
    private void HXEfficiency(CoilProperties coil, out double etaSM, out double etaRH, out double etaKGE, out double etaBP)
    {
      //See report SELLENO4036 (2014-02-17)

      double Au = (coil.finPitch - coil.finThickness) * coil.tubeDiameter.OuterDiameter * pi + 2 * coil.finThickness * coil.geometryType.XT * coil.geometryType.XL;
      double Vd = coil.finPitch * coil.geometryType.XL * coil.geometryType.XT;

      //1. Her er alle sidelængder i mm dvs. fp, fd, do, xt og xl skal omregnes til mm.
      double fp = coil.finPitch * 1000;
      double fd = coil.finThickness * 1000;
      double dy = coil.tubeDiameter.OuterDiameter * 1000;
      double xt = coil.geometryType.XT * 1000;
      double xl = coil.geometryType.XL * 1000;
      // The mm values replace the metre-based Au and Vd computed above.
      Au = (fp - fd) * dy * pi + 2 * fd * xt * xl;
      Vd = fp * xl * xt;

      // Fourth root of an exponential approach to 1: more rows or more surface per volume push
      // etaBP toward 1.
      etaBP = Math.Pow((1.0 - Math.Exp(-4 * coil.rowCount * (Au / Vd))), 0.25);

      // Fin term uses thickness in mm times fin conductivity over the area ratio, so coil.finK and
      // coil.areaRatio must already be set.
      double tp = -(coil.finThickness * 1000) * coil.finK / coil.areaRatio;
      etaSM = Math.Pow((1.0 - Math.Exp(tp)), 0.25);

      // Fixed factor; etaKGE is the product of the three efficiencies.
      etaRH = 0.98;
      etaKGE = etaSM * etaBP * etaRH;
    }
   
    #endregion
  }
}
