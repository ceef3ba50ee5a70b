/*
 * Sizes a condenser coil by iterating the guessed outlet air temperature until the heat-transfer
 * surface the refrigerant and air need matches the coil's external area. Refrigerant and air run
 * in counterflow through three zones in a fixed order: superheated, two-phase, then subcooled.
 * Each zone is marched point by point on instance arrays the method shares with its helpers. An
 * inner loop refines the temperature losses from refrigerant pressure drop. The best pass so far
 * is kept as a snapshot. When it finishes, the method fills in heat duties, air and refrigerant
 * pressure drops, velocities and manifold losses.
 */
namespace Selleno.LordeRio
{
	public partial class CoilNEW: Selleno.LordeRio.Coil_Interface
	{
		/// <summary>
		/// Solves one condenser coil by iterating the outlet air temperature until the computed
		/// required surface matches the coil's external area. Refrigerant passes three zones in
		/// order (superheated, two-phase, subcooled), each split into intervalCount intervals with
		/// intervalCount + 1 points. Results are written back through the ref parameters, and
		/// coil.SurfaceReserveErrorType reports the outcome: 0 converged, 1 and 2 stuck at a
		/// theoretical temperature limit, 3 reserve above 5 %, 4 temperature cross at the subcooled
		/// end.
		/// </summary>
		private void CondenserFluidOutletTemperatureStepByStep(ref Selleno.LordeRio.CoilNEW.Air air, ref Selleno.LordeRio.CoilNEW.Refrigerant fluid, ref Selleno.LordeRio.CoilNEW.CoilProperties coil)
		{
			Selleno.LordeRio.CoilNEW.TotalDataCondenser totalDataCondenser = new Selleno.LordeRio.CoilNEW.TotalDataCondenser();
			// Conductivities come from the material database, indexed by each material's type
			// value.
			coil.tubeK = Selleno.LordeRio.CoilNEW.Database.Materials[(int)coil.tubeMaterial.Type].ThermalConductivity;
			coil.finK = Selleno.LordeRio.CoilNEW.Database.Materials[(int)coil.finMaterial.Type].ThermalConductivity;
			// A stepCount of zero falls back to 15 intervals per zone. The point and interval
			// arrays on this instance are indexed up to intervalCount, so they must hold at least
			// intervalCount + 1 entries.
			int intervalCount = (coil.stepCount == 0) ? 15 : coil.stepCount;
			// num2 always equals intervalCount. It is used only to index the last superheat point.
			int num2 = intervalCount;
			double externalAreaTotal;
			double areaRatio;
			// externalAreaTotal is the area the required surface is compared with at the end of
			// every outer pass.
			this.GetTotalExternalArea(coil, out externalAreaTotal, out areaRatio);
			coil.externalAreaTotal = externalAreaTotal;
			coil.areaRatio = areaRatio;
			// Coated fins add a thin layer in series with the tube wall. Uncoated fins get zero
			// thickness, so the coating term below becomes 0 / 0.01 = 0 and drops out.
			if (coil.finMaterial.Type == Selleno.LordeRio.CoilNEW.Database.MaterialType.Epoxy_Coated_Al)
			{
				coil.finCoatingThickness = 2E-06;
				coil.finCoatingK = 0.16;
			}
			else
			{
				if (coil.finMaterial.Type == Selleno.LordeRio.CoilNEW.Database.MaterialType.Hydrophilic_Coated_Al)
				{
					coil.finCoatingThickness = 2E-06;
					coil.finCoatingK = 0.2;
				}
				else
				{
					coil.finCoatingThickness = 0.0;
					coil.finCoatingK = 0.01;
				}
			}
			double wallThickness = coil.tubeThickness + coil.finCoatingThickness;
			// This is the effective conductivity of tube plus coating in series. Example: tube
			// 0.0004 m at k 390 and epoxy 2E-06 m at k 0.16 give resistance 1.03E-06 + 1.25E-05 =
			// 1.35E-05. Dividing 4.02E-04 m by that gives k ≈ 29.7.
			double wallConductivity = wallThickness / (coil.tubeThickness / coil.tubeK + coil.finCoatingThickness / coil.finCoatingK);
			// Thickness over conductivity reduces to the sum of the layer resistances. That sum is
			// then scaled by areaRatio.
			coil.tubeResistanceZeller = coil.areaRatio * (wallThickness / wallConductivity);
			double bubbleTemperature = 0.0;
			double dPperKelvin = 0.0;
			double temperatureGlide = 0.0;
			double previousLiquidTemperature = 0.0;
			// Supplies bubbleTemperature, temperatureGlide and dPperKelvin. It also supplies
			// previousLiquidTemperature, which is needed by the property call on the next line.
			this.CondenserFluidTempSensitiveCalculation(fluid, out bubbleTemperature, out temperatureGlide, out dPperKelvin, out previousLiquidTemperature);
			Selleno.LordeRio.CoilNEW.RefpropInterpolation.RefrigerantData refrigerantData = new Selleno.LordeRio.CoilNEW.RefpropInterpolation.RefrigerantData();
			// refrigerantData is reused as a container for the inlet air's conductivity, viscosity
			// and specific heat, at inlet temperature and atmospheric pressure.
			refrigerantData.P = air.Patmosphere;
			refrigerantData.T = air.i.T;
			Selleno.LordeRio.CoilNEW.refpropObject.TemperaturePressure(1, refrigerantData);
			air.i.w = Selleno.LordeRio.CoilNEW.AirCalculations.w(air.i.T_K, air.i.phi, air.Patmosphere);
			// Moist-air density from the ideal gas law. It uses 28.96 and 18.02 as the molar
			// masses of dry air and water and 8314.41 as the universal gas constant.
			air.i.rho = 28.96 * air.Patmosphere / 8314.41 / air.i.T_K * (air.i.w + 1.0) / (1.0 + air.i.w * 28.96 / 18.02);
			air.i.k = refrigerantData.k;
			air.i.mu = refrigerantData.mu;
			air.i.Cp = refrigerantData.Cp;
			air.i.Pr = air.i.mu * air.i.Cp / air.i.k;
			air.i.H = Selleno.LordeRio.CoilNEW.AirCalculations.H(air.i.T_K, air.i.w);
			// This must run before the enthalpies of the inlet, dew, bubble and outlet states are
			// read below.
			this.CondenserRefpropCalculations(fluid, previousLiquidTemperature);
			bool partLoad = air.ModeLoad == Selleno.LordeRio.CoilNEW.AirLoadType.Partial;
			double capacity;
			// Under part load the outlet air temperature is given. Capacity and refrigerant flow
			// then follow from the energy balance, and no further outlet guessing happens.
			if (partLoad)
			{
				air.o.T = air.partloadOutletTemperature;
				air.o.H = Selleno.LordeRio.CoilNEW.AirCalculations.H(air.o.T_K, air.i.w);
				capacity = air.mf * (air.o.H - air.i.H);
				fluid.mf = capacity / (fluid.i.H - fluid.o.H);
				coil.Q = capacity;
			}
			else
			{
				capacity = 0.5 * air.mf * air.i.Cp * (fluid.i.T - air.i.T);
				fluid.mf = capacity / (fluid.i.H - fluid.o.H);
				air.o.T = air.i.T + capacity / (air.mf * air.i.Cp);
				air.o.H = Selleno.LordeRio.CoilNEW.AirCalculations.H(air.o.T_K, air.i.w);
				coil.Q = capacity;
			}
			// Each zone's share of the total refrigerant enthalpy drop splits coil.Q among the
			// zones. The three fractions sum to one.
			double dHSuperheat = fluid.i.H - fluid.d.H;
			double dHTwoPhase = fluid.d.H - fluid.b.H;
			double dHSubcool = fluid.b.H - fluid.o.H;
			double dHTotal = fluid.i.H - fluid.o.H;
			double fractionSuperheat = dHSuperheat / dHTotal;
			double fractionTwoPhase = dHTwoPhase / dHTotal;
			double fractionSubcool = dHSubcool / dHTotal;
			refrigerantData.T = air.o.T;
			refrigerantData.P = air.Patmosphere;
			Selleno.LordeRio.CoilNEW.refpropObject.TemperaturePressure(1, refrigerantData);
			air.o.Cp = refrigerantData.Cp;
			int i = 0;
			// Fresh point objects are created for intervalCount + 1 positions and interval objects
			// for intervalCount positions, so no state survives from an earlier call.
			while (i < intervalCount + 1)
			{
				this.pointSH[i] = new Selleno.LordeRio.CoilNEW.PointData();
				this.point2P[i] = new Selleno.LordeRio.CoilNEW.PointData();
				this.pointSC[i] = new Selleno.LordeRio.CoilNEW.PointData();
				if (i < intervalCount)
				{
					this.intervalSH[i] = new Selleno.LordeRio.CoilNEW.IntervalData();
				}
				if (i < intervalCount)
				{
					this.interval2P[i] = new Selleno.LordeRio.CoilNEW.IntervalData();
				}
				if (i < intervalCount)
				{
					this.intervalSC[i] = new Selleno.LordeRio.CoilNEW.IntervalData();
				}
				i++;
			}
			// Air reaches the superheat/two-phase boundary after losing the superheat share of Q.
			// It is capped 1 K below the dew temperature so that air never starts out warmer than
			// the condensing refrigerant.
			this.pointSH[intervalCount].air.T = air.o.T - coil.Q * fractionSuperheat / (air.mf * air.o.Cp);
			if (this.pointSH[intervalCount].air.T >= fluid.d.T)
			{
				this.pointSH[intervalCount].air.T = fluid.d.T - 1.0;
			}
			// Air leaves the subcooled zone carrying the subcool share of Q. The same 1 K cap is
			// applied against the bubble temperature.
			this.pointSC[0].air.T = air.i.T + coil.Q * fractionSubcool / (air.mf * air.i.Cp);
			if (this.pointSC[0].air.T >= fluid.b.T)
			{
				this.pointSC[0].air.T = fluid.b.T - 1.0;
			}
			Selleno.LordeRio.CoilNEW.EstimationInformation estimationInformation = new Selleno.LordeRio.CoilNEW.EstimationInformation();
			// The estimate holds the current outlet air temperature between the inlet air
			// temperature and the refrigerant inlet temperature.
			estimationInformation.T = air.o.T;
			estimationInformation.Tmin = air.i.T;
			estimationInformation.Tmax = fluid.i.T;
			// 100 is a large starting value, so the first real surface reserve always counts as
			// the best so far.
			estimationInformation.surfaceReserve = 100.0;
			Selleno.LordeRio.CoilNEW.TemperatureControl temperatureControl = new Selleno.LordeRio.CoilNEW.TemperatureControl();
			temperatureControl.MaxT_Theoretical = fluid.i.T;
			temperatureControl.MinT_Theoretical = air.i.T;
			temperatureControl.AirOutTempNearTheoMax = false;
			temperatureControl.PositiveSR = false;
			temperatureControl.AirOutTempNearTheoMin = false;
			temperatureControl.NegativeSR = false;
			temperatureControl.CheckForTheoMaxMin = true;
			bool temperatureCross = false;
			Selleno.LordeRio.CoilNEW.PreviousDataCondenser previousDataCondenser = new Selleno.LordeRio.CoilNEW.PreviousDataCondenser();
			previousDataCondenser.totalInfo = new Selleno.LordeRio.CoilNEW.TotalDataCondenser();
			// The snapshot arrays hold copies of the best pass's points and intervals. They are
			// restored if the pass limit is reached.
			previousDataCondenser.pointSH = new Selleno.LordeRio.CoilNEW.PointData[intervalCount + 1];
			previousDataCondenser.point2P = new Selleno.LordeRio.CoilNEW.PointData[intervalCount + 1];
			previousDataCondenser.pointSC = new Selleno.LordeRio.CoilNEW.PointData[intervalCount + 1];
			previousDataCondenser.intervalSH = new Selleno.LordeRio.CoilNEW.IntervalData[intervalCount + 1];
			previousDataCondenser.interval2P = new Selleno.LordeRio.CoilNEW.IntervalData[intervalCount + 1];
			previousDataCondenser.intervalSC = new Selleno.LordeRio.CoilNEW.IntervalData[intervalCount + 1];
			previousDataCondenser.minSurfaceReserve = 100.0;
			int outerPassLimit = 500;
			for (int j = 0; j < outerPassLimit; j++)
			{
				// From the second pass on, the new outlet air guess drives a recomputation of
				// refrigerant states, duty, flow and zone boundary air temperatures. These use the
				// temperatures corrected for pressure loss in the last inner loop.
				if (j != 0)
				{
					this.CondenserFluidTempSensitiveCalculation(fluid, out bubbleTemperature, out temperatureGlide, out dPperKelvin, out previousLiquidTemperature);
					this.CondenserRefpropCalculations(fluid, previousLiquidTemperature);
					air.o.H = Selleno.LordeRio.CoilNEW.AirCalculations.H(air.o.T_K, air.i.w);
					coil.Q = air.mf * (air.o.H - air.i.H);
					fluid.mf = coil.Q / (fluid.i.H - fluid.o.H);
					air.o.Cp = Selleno.LordeRio.CoilNEW.refpropObject.TemperaturePressure(1, air.o.T_K, air.Patmosphere, Selleno.LordeRio.CoilNEW.RefpropInterpolation.Variable.Cp);
					dHSuperheat = fluid.i.H - fluid.d.H;
					dHTwoPhase = fluid.d.H - fluid.b.H;
					dHSubcool = fluid.b.H - fluid.o.H;
					dHTotal = fluid.i.H - fluid.o.H;
					fractionSuperheat = dHSuperheat / dHTotal;
					fractionTwoPhase = dHTwoPhase / dHTotal;
					fractionSubcool = dHSubcool / dHTotal;
					this.pointSH[intervalCount].air.T = air.o.T - coil.Q * fractionSuperheat / (air.mf * air.o.Cp);
					if (this.pointSH[intervalCount].air.T >= fluid.d.T)
					{
						this.pointSH[intervalCount].air.T = fluid.d.T - 1.0;
					}
					this.pointSC[0].air.T = air.i.T + coil.Q * fractionSubcool / (air.mf * air.i.Cp);
					if (this.pointSC[0].air.T >= fluid.b.T)
					{
						this.pointSC[0].air.T = fluid.b.T - 1.0;
					}
				}
				int innerPassLimit = 10;
				// The inner loop repeats the zone solution at a fixed duty. Each time it feeds the
				// pressure-drop temperature losses back into the refrigerant states, until the
				// two-phase loss settles.
				for (int k = 0; k < innerPassLimit; k++)
				{
					if (k != 0)
					{
						this.CondenserRefpropCalculations(fluid, previousLiquidTemperature);
						fluid.mf = coil.Q / (fluid.i.H - fluid.o.H);
						dHSuperheat = fluid.i.H - fluid.d.H;
						dHTwoPhase = fluid.d.H - fluid.b.H;
						dHSubcool = fluid.b.H - fluid.o.H;
						dHTotal = fluid.i.H - fluid.o.H;
						fractionSuperheat = dHSuperheat / dHTotal;
						fractionTwoPhase = dHTwoPhase / dHTotal;
						fractionSubcool = dHSubcool / dHTotal;
						this.pointSH[intervalCount].air.T = air.o.T - coil.Q * fractionSuperheat / (air.mf * air.o.Cp);
						if (this.pointSH[intervalCount].air.T >= fluid.d.T)
						{
							this.pointSH[intervalCount].air.T = fluid.d.T - 1.0;
						}
						this.pointSC[0].air.T = air.i.T + coil.Q * fractionSubcool / (air.mf * air.i.Cp);
						if (this.pointSC[0].air.T >= fluid.b.T)
						{
							this.pointSC[0].air.T = fluid.b.T - 1.0;
						}
					}
					// These set the boundary conditions. Air enters at the subcooled end and
					// leaves at pointSH[0], where refrigerant enters. Shared boundaries carry the
					// same temperatures, so adjacent zones join without a gap.
					this.pointSC[intervalCount].air.T = air.i.T;
					this.pointSC[intervalCount].fluid.T = fluid.o.T;
					this.pointSC[0].fluid.T = fluid.b.T;
					this.point2P[0].air.T = this.pointSH[intervalCount].air.T;
					this.point2P[0].fluid.T = fluid.d.T;
					this.point2P[intervalCount].air.T = this.pointSC[0].air.T;
					this.point2P[intervalCount].fluid.T = fluid.b.T;
					this.pointSH[0].air.T = air.o.T;
					this.pointSH[0].fluid.T = fluid.i.T;
					this.pointSH[num2].fluid.T = fluid.d.T;
					// The two-phase zone's end points take their properties straight from the dew
					// and bubble states, not from the property marching step.
					this.point2P[0].fluid.Cp = fluid.d.Cp;
					this.point2P[0].fluid.H = fluid.d.H;
					this.point2P[0].fluid.K = fluid.d.k;
					this.point2P[0].fluid.mu = fluid.d.mu;
					this.point2P[0].fluid.rho = fluid.d.rho;
					this.point2P[0].fluid.ST = fluid.d.ST;
					this.point2P[intervalCount].fluid.Cp = fluid.b.Cp;
					this.point2P[intervalCount].fluid.H = fluid.b.H;
					this.point2P[intervalCount].fluid.K = fluid.b.k;
					this.point2P[intervalCount].fluid.mu = fluid.b.mu;
					this.point2P[intervalCount].fluid.rho = fluid.b.rho;
					this.point2P[intervalCount].fluid.ST = fluid.b.ST;
					// Every zone runs the same sequence: temperatures, properties, interval duty
					// and LMTD, air-side, refrigerant-side and overall coefficients, then zone
					// totals. Each later step reads what the earlier ones stored on the shared
					// points and intervals.
					this.StepByStepCondenserPointTemperature(air, this.pointSH, intervalCount);
					this.StepByStepCondenserAirAndFluidProperties(air, fluid, this.pointSH, intervalCount, coil, this.pointSH);
					this.StepByStepCondenserIntervalCapacityAndLMTD(air, fluid, this.pointSH, this.intervalSH, intervalCount);
					this.AirSideHeatTransfer(intervalCount, this.pointSH, this.intervalSH, air, coil);
					this.StepByStepCondenserFluidSideHeatTransfer(intervalCount, this.pointSH, this.intervalSH, air, fluid, coil);
					this.OverallHeatTransferCoefficient(intervalCount, this.pointSH, this.intervalSH, coil);
					this.StepByStepCondenserTotalValues(intervalCount, this.pointSH, this.intervalSH, air, fluid, coil, totalDataCondenser.SH);
					this.StepByStepCondenserPointTemperature(air, this.point2P, intervalCount);
					this.StepByStepCondenserAirAndFluidProperties(air, fluid, this.point2P, intervalCount, coil, this.pointSH);
					this.StepByStepCondenserIntervalCapacityAndLMTD(air, fluid, this.point2P, this.interval2P, intervalCount);
					this.AirSideHeatTransfer(intervalCount, this.point2P, this.interval2P, air, coil);
					int twoPhasePassLimit = 20;
					// The two-phase coefficient depends on the zone totals it produces. This loop
					// repeats up to 21 times, until the zone hFluid changes by less than 0.001
					// between passes.
					for (int l = 0; l < twoPhasePassLimit + 1; l++)
					{
						this.StepByStepCondenser2PFluidSideHeatTransfer(this.point2P, this.interval2P, fluid, coil, intervalCount, l);
						this.OverallHeatTransferCoefficient(intervalCount, this.point2P, this.interval2P, coil);
						this.StepByStepCondenser2PTotalValues(intervalCount, this.point2P, this.interval2P, air, fluid, coil, totalDataCondenser.TP);
						if (l != 0 && System.Math.Abs(totalDataCondenser.TP.hFluid - estimationInformation.hfluid) < 0.001)
						{
							break;
						}
						estimationInformation.hfluid = totalDataCondenser.TP.hFluid;
					}
					this.StepByStepCondenserPointTemperature(air, this.pointSC, intervalCount);
					this.StepByStepCondenserAirAndFluidProperties(air, fluid, this.pointSC, intervalCount, coil, this.pointSH);
					this.StepByStepCondenserIntervalCapacityAndLMTD(air, fluid, this.pointSC, this.intervalSC, intervalCount);
					this.AirSideHeatTransfer(intervalCount, this.pointSC, this.intervalSC, air, coil);
					this.StepByStepCondenserFluidSideHeatTransfer(intervalCount, this.pointSC, this.intervalSC, air, fluid, coil);
					this.OverallHeatTransferCoefficient(intervalCount, this.pointSC, this.intervalSC, coil);
					this.StepByStepCondenserTotalValues(intervalCount, this.pointSC, this.intervalSC, air, fluid, coil, totalDataCondenser.SC);
					// The coil LMTD is the zone LMTDs weighted by each zone's enthalpy fraction.
					air.LMTD = totalDataCondenser.SH.dtm * fractionSuperheat + totalDataCondenser.TP.dtm * fractionTwoPhase + totalDataCondenser.SC.dtm * fractionSubcool;
					totalDataCondenser.requiredSurface = totalDataCondenser.SH.requiredSurface + totalDataCondenser.TP.requiredSurface + totalDataCondenser.SC.requiredSurface;
					totalDataCondenser.SH.dPFluid = this.CondenserFluidSidedPTube(intervalCount, this.pointSH, this.intervalSH, air, fluid, coil, totalDataCondenser);
					totalDataCondenser.SC.dPFluid = this.CondenserFluidSidedPTube(intervalCount, this.pointSC, this.intervalSC, air, fluid, coil, totalDataCondenser);
					totalDataCondenser.TP.dPFluid = this.dPTubeCondenserTwoPhase(intervalCount, fluid, air, this.point2P, this.interval2P, coil, totalDataCondenser);
					// Converts each zone's pressure drop to a temperature loss using dPperKelvin from
					// the sensitivity calculation. The same factor converts the total at the end.
					double regularg = totalDataCondenser.SH.dPFluid / dPperKelvin;
					double regularg2 = totalDataCondenser.TP.dPFluid / dPperKelvin;
					double regularg3 = totalDataCondenser.SC.dPFluid / dPperKelvin;
					// The inner loop stops once the two-phase temperature loss moves by less than
					// 0.01 K from the previous pass.
					if (k != 0 && (System.Math.Abs(estimationInformation.TemperatureLoss - regularg2) < 0.01 || k > innerPassLimit + 1))
					{
						break;
					}
					// Shifts the zone point temperatures and the bubble and liquid temperatures by
					// the three losses. The next inner pass uses these updated values.
					this.CondenserFluidTempSensitiveCalculationWithdK(intervalCount, this.pointSH, this.pointSC, this.point2P, fluid, regularg, regularg3, regularg2, out bubbleTemperature, out temperatureGlide, out previousLiquidTemperature);
					// A temperature cross occurs when the refrigerant outlet is at or below the
					// inlet air. No heat could flow there, so the inner loop stops.
					if (this.pointSC[intervalCount].fluid.T <= this.pointSC[intervalCount].air.T)
					{
						temperatureCross = true;
						break;
					}
					estimationInformation.TemperatureLoss = regularg2;
				}
				totalDataCondenser.requiredSurface = totalDataCondenser.SH.requiredSurface + totalDataCondenser.TP.requiredSurface + totalDataCondenser.SC.requiredSurface;
				// This is the fractional surface reserve. Example: 12 m² available against 10 m²
				// required gives 0.2. Zero means the coil exactly fits the duty.
				coil.surfaceReserve = coil.externalAreaTotal / totalDataCondenser.requiredSurface - 1.0;
				if (System.Math.Abs(coil.surfaceReserve) < System.Math.Abs(previousDataCondenser.minSurfaceReserve))
				{
					previousDataCondenser.air = air.Copy();
					previousDataCondenser.coil = coil.Copy();
					previousDataCondenser.fluid = fluid.Copy();
					previousDataCondenser.totalInfo.SH = totalDataCondenser.SH.Copy();
					previousDataCondenser.totalInfo.SC = totalDataCondenser.SC.Copy();
					previousDataCondenser.totalInfo.TP = totalDataCondenser.TP.Copy();
					for (int m = 0; m <= intervalCount; m++)
					{
						previousDataCondenser.pointSC[m] = this.pointSC[m].Copy();
						previousDataCondenser.point2P[m] = this.point2P[m].Copy();
						previousDataCondenser.pointSH[m] = this.pointSH[m].Copy();
						if (m < intervalCount)
						{
							previousDataCondenser.intervalSH[m] = this.intervalSH[m].Copy();
							previousDataCondenser.intervalSC[m] = this.intervalSC[m].Copy();
							previousDataCondenser.interval2P[m] = this.interval2P[m].Copy();
						}
					}
					previousDataCondenser.minSurfaceReserve = coil.surfaceReserve;
				}
				// A cross with spare surface, or any cross under part load, ends the solution with
				// error 4. Otherwise the flag is cleared and the outer loop continues.
				if (temperatureCross && coil.surfaceReserve > 0.0)
				{
					coil.SurfaceReserveErrorType = 4;
					return;
				}
				if (temperatureCross && partLoad)
				{
					coil.SurfaceReserveErrorType = 4;
					return;
				}
				temperatureCross = false;
				bool stuckAtLimit = false;
				if (temperatureControl.CheckForTheoMaxMin)
				{
					// The flags come from the estimate call at the end of the previous pass.
					// Reserve keeping the same sign while the outlet guess sits near a theoretical
					// bound means the bound cannot be passed, so iteration stops.
					if ((temperatureControl.AirOutTempNearTheoMax && temperatureControl.PositiveSR && coil.surfaceReserve > 0.0) || (temperatureControl.AirOutTempNearTheoMin && temperatureControl.NegativeSR && coil.surfaceReserve < 0.0))
					{
						stuckAtLimit = true;
					}
					else
					{
						if ((temperatureControl.AirOutTempNearTheoMax && temperatureControl.PositiveSR) || (temperatureControl.AirOutTempNearTheoMin && temperatureControl.NegativeSR))
						{
							// If the reserve changed sign after the bound was flagged, the
							// solution lies inside the range. The bound check is then turned off
							// for the rest of the passes.
							if ((temperatureControl.AirOutTempNearTheoMax && temperatureControl.PositiveSR && coil.surfaceReserve < 0.0) || (temperatureControl.AirOutTempNearTheoMin && temperatureControl.NegativeSR && coil.surfaceReserve > 0.0))
							{
								temperatureControl.CheckForTheoMaxMin = false;
							}
						}
					}
				}
				// Exits here on part load, on a reserve within ±0.1 %, when stuck at a bound, or
				// on the final allowed pass.
				if (partLoad || System.Math.Abs(coil.surfaceReserve) < 0.001 || stuckAtLimit || j >= outerPassLimit - 1)
				{
					if (j >= outerPassLimit - 1)
					{
						air = previousDataCondenser.air.Copy();
						coil = previousDataCondenser.coil.Copy();
						fluid = previousDataCondenser.fluid.Copy();
						totalDataCondenser.SC = previousDataCondenser.totalInfo.SC;
						totalDataCondenser.SH = previousDataCondenser.totalInfo.SH;
						totalDataCondenser.TP = previousDataCondenser.totalInfo.TP;
						for (int m = 0; m <= intervalCount; m++)
						{
							this.pointSH[m] = previousDataCondenser.pointSH[m].Copy();
							this.pointSC[m] = previousDataCondenser.pointSC[m].Copy();
							this.point2P[m] = previousDataCondenser.point2P[m].Copy();
							if (m < intervalCount)
							{
								this.intervalSH[m] = previousDataCondenser.intervalSH[m].Copy();
								this.intervalSC[m] = previousDataCondenser.intervalSC[m].Copy();
								this.interval2P[m] = previousDataCondenser.interval2P[m].Copy();
							}
						}
					}
					totalDataCondenser.dPFluid = totalDataCondenser.SH.dPFluid + totalDataCondenser.SC.dPFluid + totalDataCondenser.TP.dPFluid;
					// The total refrigerant pressure drop is converted to a temperature loss with
					// the same dPperKelvin factor as the zones.
					fluid.dP_K = totalDataCondenser.dPFluid / dPperKelvin;
					if (this.pointSC[intervalCount].fluid.T <= this.pointSC[intervalCount].air.T)
					{
						coil.SurfaceReserveErrorType = 4;
						return;
					}
					if (temperatureControl.AirOutTempNearTheoMax && temperatureControl.PositiveSR && coil.surfaceReserve > 0.0)
					{
						coil.SurfaceReserveErrorType = 1;
						return;
					}
					if (temperatureControl.AirOutTempNearTheoMin && temperatureControl.NegativeSR && coil.surfaceReserve < 0.0)
					{
						coil.SurfaceReserveErrorType = 2;
						return;
					}
					// From here on surfaceReserve is a percentage. Example: 0.2 becomes 20, which
					// exceeds 5 and gives error 3 unless under part load.
					coil.surfaceReserve *= 100.0;
					if (System.Math.Abs(coil.surfaceReserve) > 5.0 && !partLoad)
					{
						coil.SurfaceReserveErrorType = 3;
						return;
					}
					coil.SurfaceReserveErrorType = Selleno.LordeRio.CoilNEW.SurfaceReserveErrorType.Zero;
					// The final duty is the sum of the zone duties, not the estimate. All of it is
					// sensible heat, since the condenser coil has no latent or frost load.
					coil.Q = totalDataCondenser.SH.q + totalDataCondenser.TP.q + totalDataCondenser.SC.q;
					coil.Qs = coil.Q;
					coil.Ql = 0.0;
					coil.Qfrost = 0.0;
					air.LMTD = totalDataCondenser.SH.dtm * fractionSuperheat + totalDataCondenser.TP.dtm * fractionTwoPhase + totalDataCondenser.SC.dtm * fractionSubcool;
					// The overall coefficient is duty divided by LMTD and by surfaceExchange.
					coil.globalExchangeCoefficient = coil.Q / air.LMTD / coil.surfaceExchange;
					// The outlet air state is taken from the first superheat point, where air
					// leaves the coil.
					air.o.T = this.pointSH[0].air.T;
					air.o.w = this.pointSH[0].air.w;
					air.o.H = this.pointSH[0].air.H;
					air.o.phi = Selleno.LordeRio.CoilNEW.AirCalculations.phi1(air.o.T_K, air.o.w, air.Patmosphere);
					air.o.Twb_K = Selleno.LordeRio.CoilNEW.AirCalculations.Twb(air.o.T_K, air.o.phi, air.Patmosphere);
					totalDataCondenser.SH.dPAirDry = this.StepByStepCondenserAirSidePressureDrop(intervalCount, this.pointSH, this.intervalSH, air, coil, totalDataCondenser);
					totalDataCondenser.SC.dPAirDry = this.StepByStepCondenserAirSidePressureDrop(intervalCount, this.pointSC, this.intervalSC, air, coil, totalDataCondenser);
					totalDataCondenser.TP.dPAirDry = this.StepByStepCondenserAirSidePressureDrop(intervalCount, this.point2P, this.interval2P, air, coil, totalDataCondenser);
					air.dP = totalDataCondenser.SH.dPAirDry + totalDataCondenser.SC.dPAirDry + totalDataCondenser.TP.dPAirDry;
					// For louvred fins only the two-phase zone's air pressure drop is reported.
					if (coil.fin.type == Selleno.LordeRio.CoilNEW.Database.FinType.Louvred)
					{
						air.dP = totalDataCondenser.TP.dPAirDry;
					}
					// Mass flux is refrigerant flow divided by the total circular bore area of all
					// circuits. Grooved tubes instead use the flow area from tubeFactors.Ai times
					// the circuit count, divided by 10^6.
					double massFlux = fluid.mf / (coil.circuitCount * Selleno.LordeRio.CoilNEW.pi * Power(coil.tubeDiameterInternal, 2) / 4.0);
					if (coil.tubeGrooved.GrooveHeight != 0.0)
					{
						double ai = coil.tubeFactors.Ai;
						double flowArea = ai * coil.circuitCount / Power(10.0, 6.0);
						massFlux = fluid.mf / flowArea;
					}
					// Liquid velocity uses the outlet density, and vapour velocity uses the inlet
					// density.
					coil.tubeFluidVelocityLiquid = massFlux / fluid.o.rho;
					coil.tubeFluidVelocityVapor = massFlux / fluid.i.rho;
					fluid.vf = fluid.mf / this.pointSH[0].fluid.rho;
					fluid.dP = totalDataCondenser.dPFluid;
					this.GetManifoldProperties((Selleno.LordeRio.CoilNEW.Mixture)null, fluid, coil, coil);
					double[] array = new double[coil.manifoldSetCount];
					double[] array2 = new double[coil.manifoldSetCount];
					// Tubes and circuits are split over the manifold sets as evenly as possible,
					// with the last remainder sets taking one extra each. Example: 10 tubes over 3
					// sets gives floor 3 and remainder 1. Only m = 2 passes m + 1 > 2, so the
					// split is 3, 3, 4.
					double tubeRemainder = (double)((float)coil.tubeCount % (float)coil.manifoldSetCount);
					double circuitRemainder = (double)((float)coil.circuitCount % (float)coil.manifoldSetCount);
					for (int m = 0; m < coil.manifoldSetCount; m++)
					{
						double evenTubesPerSet = System.Math.Floor((double)((float)coil.tubeCount) / (float)coil.manifoldSetCount);
						array[m] = evenTubesPerSet;
						if ((float)(m + 1) > (float)((double)coil.manifoldSetCount - tubeRemainder))
						{
							array[m] += 1.0;
						}
						double evenCircuitsPerSet = System.Math.Floor((double)((float)coil.circuitCount) / (float)coil.manifoldSetCount);
						array2[m] = evenCircuitsPerSet;
						if ((float)(m + 1) > (float)((double)coil.manifoldSetCount - circuitRemainder))
						{
							array2[m] += 1.0;
						}
					}
					// Working copies take each set's flow, tube count and circuit count, so that
					// those values in coil and fluid stay unchanged.
					Selleno.LordeRio.CoilNEW.Refrigerant refrigerant = fluid.Copy();
					Selleno.LordeRio.CoilNEW.CoilProperties coilProperties = coil.Copy();
					coil.manifoldInletThickness = coilProperties.manifoldInletThickness;
					coil.manifoldInletInnerDiameter = coilProperties.manifoldInletInnerDiameter;
					coil.inletManifold = coilProperties.inletManifold;
					coil.outletManifold = coilProperties.outletManifold;
					coil.manifoldOutletThickness = coilProperties.manifoldOutletThickness;
					coil.manifoldOutletInnerDiameter = coilProperties.manifoldOutletInnerDiameter;
					coil.manifoldOutletDiameter = coilProperties.manifoldOutletDiameter;
					coil.manifoldInletInnerDiameter = coilProperties.manifoldInletInnerDiameter;
					coil.manifoldOutletInnerDiameter = coilProperties.manifoldOutletInnerDiameter;
					double full_dP = 0.0;
					double full_dPTot = 0.0;
					double tubeShare = 0.0;
					coil.manifoldInletFluidSpeed = 0.0;
					coil.manifoldOutletFluidSpeed = 0.0;
					// Each set's manifold pressure drop and fluid speeds are weighted by its share
					// of the tubes. Example: a 4-of-10 set contributes 0.4 of its drop.
					for (int m = 0; m < coil.manifoldSetCount; m++)
					{
						tubeShare = array[m] / coil.tubeCount;
						refrigerant.mf = fluid.mf * tubeShare;
						coilProperties.tubeCount = (int)array[m];
						coilProperties.circuitCount = (int)array2[m];
						full_dP = this.StepByStepCondenserFluidSidedPManifold(intervalCount, refrigerant, coilProperties);
						full_dPTot += full_dP * tubeShare;
						coil.manifoldInletFluidSpeed += coilProperties.manifoldInletFluidSpeed * tubeShare;
						coil.manifoldOutletFluidSpeed += coilProperties.manifoldOutletFluidSpeed * tubeShare;
					}
					coil.manifoldPressureDrop = full_dPTot;
					// The reported refrigerant pressure drop is the manifold drop plus the tube
					// drop from all three zones.
					fluid.dP = coil.manifoldPressureDrop + totalDataCondenser.dPFluid;
					return;
				}
				// The flags are cleared before each estimate. The check at the top of the next
				// pass therefore sees only what this estimate call leaves set on
				// temperatureControl.
				temperatureControl.AirOutTempNearTheoMax = false;
				temperatureControl.PositiveSR = false;
				temperatureControl.AirOutTempNearTheoMin = false;
				temperatureControl.NegativeSR = false;
				this.StepByStepCondenserEstimateAirOutletTemperature(j, intervalCount, coil.surfaceReserve, this.pointSH, air, fluid, coil, estimationInformation, temperatureControl);
			}
		}
	}
}
