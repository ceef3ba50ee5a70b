/*
 * Computes the tube-side pressure drop and the overall heat transfer coefficient of a fin-and-tube
 * coil interval by interval, refreshes air and fluid properties at each point, and copies the
 * results into the output object. The point array holds NrOfIntervals + 1 states and the interval
 * array holds NrOfIntervals entries, with interval i lying between point i and point i + 1.
 * SetOutputVariables rejects error states before it copies any value, and it can encode the coil
 * code with DES. A license loader and a copier for cool pad coefficients complete the class part.
 */
using System;
using System.IO;
using System.Reflection;

namespace Selleno.LordeRio
{
	/// <summary>
	/// Provides calculations for fin and tube type heat exchangers such as
	/// cooling coils, heating coils and air handling units.
	/// </summary>
	public partial class CoilNEW : Coil_Interface
	{
		/// <summary>
		/// Returns an area-weighted mean tube-side pressure drop. For each interval it looks up
		/// fluid properties at the mean of the two end-point temperatures and picks a friction
		/// factor by turbulator type, fluid kind and Reynolds number. It turns that factor into
		/// interval[].dPTube, then divides the sum of dPTube times area by totals.requiredSurface.
		/// If requiredSurface is zero, the double division yields Infinity or NaN.
		/// </summary>
		private double FluidSidedPTube(int NrOfIntervals, PointData[] point, IntervalData[] interval, Mixture fluid, CoilProperties coil, TotalData totals)
		{
			double dpRatio = 0.0;
			double f = 0.0;
			double fBlasius = 0.0;
			double fNusselt = 0.0;
			double fPetuhov = 0.0;
			double fGarimella = 0.0;

			double X = 0.0;
			double Z = 0.0;
			double W = 0.0;
			double fTemp = 0.0;

			// Divides the stored cross-section by 10^6 before use, so a value of 201 becomes
			// 2.01e-4. Ai2 below repeats the same scaling.
			double Ai = coil.tubeFactors.Ai / Power(10.0, 6);

			// Resets the accumulator so that a repeated call does not add to an earlier total.
			totals.dPTubeArea = 0.0;

			// Starts at 1 so that point[i - 1] and point[i] bound interval[i - 1]. The point array
			// therefore needs NrOfIntervals + 1 entries.
			for(int i = 1; i < NrOfIntervals + 1; i++)
			{
				double Tavg;
				double rho_e, mu_e, cp_e;
				double vFluid, vAvg, Re;

				Tavg = (point[i].fluid.T_K + point[i - 1].fluid.T_K) / 2.0;
				rho_e = 0.0;
				mu_e = 0.0;
				cp_e = 0.0;
				
				FluidData fluidData = new FluidData();
				// Tavg is in kelvin, and the lookup receives fluidData.T after 273.15 is
				// subtracted.
				fluidData.T = Tavg- 273.15;
				FluidMixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, fluidData);
				rho_e = fluidData.rho;
				mu_e = fluidData.mu;
				cp_e = fluidData.Cp;

				// Splits the volumetric flow over circuitCount parallel circuits of cross-section
				// Ai. For example, mf 2 with rho 1000 gives 0.002; over 10 circuits of 2e-4 that
				// is a velocity of 1. With an inner diameter of 0.016 and mu 0.001, Re comes to
				// 16000.
				vFluid = fluid.mf / rho_e;
				vAvg = vFluid / (coil.circuitCount * Ai);
				Re = (vAvg * coil.tubeDiameterInternal) * rho_e / mu_e;

				if(coil.TurbulatorTwistedTape.IsTwistedTape)
				{
					// Reads properties at point[i].Twinner so that the ratio of the interval
					// viscosity to that value can correct the friction factor.
					FluidMixtures.MixtureData mixtureDataReynoldTwintner = new FluidMixtures.MixtureData();
					mixtureDataReynoldTwintner.T = point[i].Twinner;
					FluidMixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, mixtureDataReynoldTwintner);

					double my = mu_e / mixtureDataReynoldTwintner.mu;

					// Y1 is tape pitch over inner diameter. Re_eq divides Re by sqrt(Y1) and
					// scales it by π/(π − 4·thickness/d) for the tape blockage. It then multiplies
					// by sqrt(1 + (π/(2·Y1))²).
					double Y1 = coil.TurbulatorTwistedTape.Pitch / coil.tubeDiameterInternal;
					double Re_eq = Re / Math.Pow(Y1, 0.5) * (Math.PI / (Math.PI - 4 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal)) *
						Math.Pow(1 + Math.Pow(Math.PI / (2 * Y1), 2), 0.5);

					// Removes the tape section (thickness × diameter) from the flow area, which
					// gives the higher velocity vAvg2.
					double Ai2 = coil.tubeFactors.Ai / Power(10.0, 6) - coil.TurbulatorTwistedTape.Thickness * coil.tubeDiameterInternal;
					double vAvg2 = vFluid / (coil.circuitCount * Ai2);

					double fTaped = 0.0;

					// The three blocks run in order and each one overwrites fTaped. The first
					// tests Re_eq while the later two test Re, so the Re > 10000 form wins
					// whenever it applies. The laminar form is kept only when Re_eq <= 1400 and Re
					// <= 10000.
					if(Re_eq <= 1400)
					{
						fTaped = 63.068 * Math.Pow(1 + Math.Pow(10, -6) * Math.Pow(Re_eq, 2.55), (double)1 / 6) *
							(1 + Math.Pow(Math.PI / (2 * Y1), 2)) *
							Math.Pow((Math.PI + 2 - 2 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal) /
							(Math.PI - 4 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal), 2) *
							(Math.PI / (Math.PI - 4 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal)) *
							Math.Pow(my, -0.12) / Re;
					}

					if(Re > 10000)
					{
						fTaped = 0.3164 * Math.Pow(Math.PI / (Math.PI - 4 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal), 1.75) *
							Math.Pow((Math.PI + 2 - 2 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal) /
							(Math.PI - 4 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal), 1.25) *
							(1 + 2.752 / Math.Pow(Y1, 1.29)) * Math.Pow(my, -0.24) / Math.Pow(Re, 0.25);
					}

					if(Re_eq > 1400 && Re <= 10000)
					{
						double fTaped1 = 63.068 * Math.Pow(1 + Math.Pow(10, -6) * Math.Pow(Re_eq, 2.55), (double)1 / 6) *
							(1 + Math.Pow(Math.PI / (2 * Y1), 2)) *
							Math.Pow((Math.PI + 2 - 2 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal) /
							(Math.PI - 4 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal), 2) *
							(Math.PI / (Math.PI - 4 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal)) *
							Math.Pow(my, -0.12) / Re;


						double fTaped2 = 0.3164 * Math.Pow(Math.PI / (Math.PI - 4 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal), 1.75) *
							Math.Pow((Math.PI + 2 - 2 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal) /
							(Math.PI - 4 * coil.TurbulatorTwistedTape.Thickness / coil.tubeDiameterInternal), 1.25) *
							(1 + 2.752 / Math.Pow(Y1, 1.29)) * Math.Pow(my, -0.24) / Math.Pow(Re, 0.25);

						// The power-10 blend lets the larger factor dominate. For example, 0.04
						// and 0.03 give (0.04^10 + 0.03^10)^0.1 ≈ 0.0402.
						fTaped = Math.Pow(Math.Pow(fTaped1, 10) + Math.Pow(fTaped2, 10), 0.1);
					}

					// The tape result goes into fBlasius because that variable feeds the common
					// pressure-drop formula below. vAvg is replaced by the swirl velocity on the
					// reduced area, so the dynamic pressure uses it as well.
					fBlasius = fTaped * Math.Pow(1 + Math.Pow(Math.PI / (2 * Y1), 2), 0.5);

					vAvg = vAvg2 * Math.Pow(1 + Math.Pow(Math.PI / (2 * Y1), 2), 0.5);
				}
				else if(coil.TurbulatorWireMatrix.IsWireMatrix)
				{
					// Wire matrix inserts use a cubic in log10(Re) that yields log10 of the
					// friction factor. If several TD flags are set, the last one tested wins. If
					// none is set, the friction factor stays 0 and PTube reduces to passCount.
					FluidMixtures.MixtureData mixtureDataReynoldTwintner = new FluidMixtures.MixtureData();
					mixtureDataReynoldTwintner.T = point[i].Twinner;
					FluidMixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, mixtureDataReynoldTwintner);

					double my = mu_e / mixtureDataReynoldTwintner.mu;

					double fWireMatrix = 0.0;

					if(coil.TurbulatorWireMatrix.TD2)
					{
						fWireMatrix = Math.Pow(10, -0.6251 * Math.Pow(Math.Log10(Re), 3) + 6.2908 * Math.Pow(Math.Log10(Re), 2) - 21.145 * Math.Log10(Re) + 23.356);
					}

					if(coil.TurbulatorWireMatrix.TD4)
					{
						fWireMatrix = Math.Pow(10, -0.2889 * Math.Pow(Math.Log10(Re), 3) + 3.2449 * Math.Pow(Math.Log10(Re), 2) - 12.14 * Math.Log10(Re) + 15.095);
					}

					if(coil.TurbulatorWireMatrix.TD6)
					{
						fWireMatrix = Math.Pow(10, -0.162 * Math.Pow(Math.Log10(Re), 3) + 2.094 * Math.Pow(Math.Log10(Re), 2) - 8.6651 * Math.Log10(Re) + 11.825);
					}

					// Applies the viscosity ratio with exponent 0.14.
					fBlasius = fWireMatrix * Math.Pow(my, 0.14);
				}
				else
				{
					// For non-oil fluids, six correlations are evaluated and the largest becomes
					// the friction factor. At Re 16000, 64/Re gives 0.004, the Nusselt form gives
					// about 0.027 and the 0.3164 form gives about 0.028, before the iterative
					// results are compared.
					if(!fluid.IsOil)
					{
						// Blasius equation (Re < 2000) : f = 64 / Re
						fBlasius = 64 / Re;

						// Nusselt: 0,0054 + 0,3964 * Re^-0,3
						fNusselt = 0.0054 + 0.3964 / Power(Re, 0.3);

						// Petuhov's equation (laminar): f = 0,3164 * Re^-0,25
						fPetuhov = 0.3164 / Power(Re, 0.25);

						// Bhatti and Shah : f = (2 * log (Re * f^0.5) - 0.8)^-2
						fTemp = 0.03;
						// Runs a fixed-point iteration from 0.03 for at most 100 steps and stops
						// once successive values differ by less than 0.001. f keeps the last
						// iterate even if the loop does not converge.
						f = 0.03;

						for(int j = 0; j < 100; j++)
						{
							X = 2 * Math.Log10(Re * Power(f, 0.5)) - 0.8;
							f = Power(1 / X, 2);

							if(Math.Abs(fTemp - f) < 0.001)
								break;
							fTemp = f;
						}

						// Prandtl equation: 1/f^1/2 = 2 * log (dh/k) + 1.14  =>  f = (2 * log (dh/k) + 1.14)^-2
						fGarimella = 1 / Power(2 * Math.Log10(coil.tubeFactors.dh / coil.tubeFactors.k) + 1.14, 2);

						// Colebrook : f^-1/2 = -2 * log (2.51 / (Re * f^1/2) + k/(3.71 * dh))
						W = 0.03;
						// fTemp is reused here. It ends as the Colebrook result, while W holds the
						// previous iterate for the 0.001 stop test.
						fTemp = 0.03;

						for(int j = 0; j < 100; j++)
						{
							Z = 2.51 / (Re * Power(fTemp, 0.5)) + coil.tubeFactors.k / (3.71 * coil.tubeFactors.dh);
							fTemp = Power(-2 * Math.Log10(Z), -2);

							if(Math.Abs(W - fTemp) < 0.001)
								break;
							W = fTemp;
						}

						// Taking the maximum picks whichever correlation predicts the highest
						// pressure drop.
						fBlasius = Math.Max(fBlasius, fNusselt);
						fBlasius = Math.Max(fBlasius, fPetuhov);
						fBlasius = Math.Max(fBlasius, f);
						fBlasius = Math.Max(fBlasius, fGarimella);
						fBlasius = Math.Max(fBlasius, fTemp);
					}
					else
					{
						// VDI Wärmeatlas : f = [-2,457 * ln (7/Re^0,9 + 0.27 * k/dh)]^16 + [37530/Re]^16
						double mf = Math.Pow(-2.457 * Math.Log(Math.Pow(7 / Re, 0.9) + 0.27 * (coil.tubeFactors.k / coil.tubeFactors.dh)), 16);
						double mu = Math.Pow(37530 / Re, 16);
						fBlasius = 8 * Math.Pow(Math.Pow(8 / Re, 12) + Math.Pow(mf + mu, -1.5), (double)1 / 12);
					}
				}

				// Builds a loss coefficient: passCount × f × L/dh, plus passCount from (passCount
				// − 1) + 1. With 4 passes, f 0.03, L 1.2 and dh 0.016, this is 4 × 0.03 × 75 + 4 =
				// 13.
				double PTube = coil.passCount * fBlasius * coil.length / coil.tubeFactors.dh + (coil.passCount - 1) + 1;

				// Multiplies the loss coefficient by the dynamic pressure ρv²/2. With 13, rho 1000
				// and v 1, this gives 6500.
				interval[i - 1].dPTube = PTube * rho_e * vAvg * vAvg / 2;
				totals.dPTubeArea = totals.dPTubeArea + interval[i - 1].dPTube * interval[i - 1].area;
			}

			dpRatio = totals.dPTubeArea / totals.requiredSurface;
			return dpRatio;
		}

		/// <summary>
		/// Sets U for each interval as the reciprocal of a series of resistances. These are the air
		/// film, the tube wall, the fluid film scaled by areaRatio, outside fouling, and inside
		/// fouling scaled by areaRatio. hAir and hFluid must already be non-zero. For example, hAir
		/// 50 gives 0.02 and hFluid 2000 with areaRatio 20 gives 0.01; adding a wall term of 0.0001
		/// with no fouling sums to 0.0301, so U ≈ 33.2.
		/// </summary>
		private void OverallHeatTransferCoefficient(int NrOfIntervals, PointData[] point, IntervalData[] interval, CoilProperties coil)
		{
			// Overall coefficient of heat transfer U
			for(int i = 0; i < NrOfIntervals; i++)
			{
				// The local hAir holds the reciprocal 1/h, not the coefficient itself.
				double hAir = 1 / interval[i].hAir;
				double TubeWallResistance = coil.tubeResistanceZeller;
				double hTubeSide = coil.areaRatio / interval[i].hFluid;
				double FoulingFactorTube = coil.areaRatio * coil.foulingFactorInside;

				double u_i = hAir + TubeWallResistance + hTubeSide + coil.foulingFactorOutside + FoulingFactorTube;
				interval[i].U = 1 / u_i;
			}
		}

		private void AirAndFluidProperties(Air air, Mixture fluid, PointData[] point, IntervalData[] interval, int NrOfIntervals, CoilProperties coil)
		{
			// Covers every point, 0 to NrOfIntervals inclusive, because the intervals read both of
			// their end points.
			for(int i = 0; i < NrOfIntervals + 1; i++)
			{
				double Pws;
				Pws = AirCalculations.Pws(point[i].air.T_K);

				RefpropInterpolation.RefrigerantData airData = new RefpropInterpolation.RefrigerantData();
				airData.T = point[i].air.T;
				airData.P = air.Patmosphere;
				// Fills k, mu, Cp and rho for dry air at the point temperature and atmospheric
				// pressure.
				refpropObject.TemperaturePressure(1, airData);

				// update air variables in air point i
				point[i].air.rho = 28.96 * air.Patmosphere / 8314.41 / point[i].air.T_K * (point[i].air.w + 1) / (1 + point[i].air.w * 28.96 / 18.02);
				point[i].air.k = airData.k;
				point[i].air.mu = airData.mu;
				point[i].air.Cp = airData.Cp;
				point[i].air.Pr = point[i].air.mu * point[i].air.Cp / point[i].air.k;

				point[i].air.H = AirCalculations.H(point[i].air.T_K, point[i].air.w);

				// calculate air variables for point i
				point[i].air.v = air.mf / airData.rho / coil.faceAreaTotal;
				point[i].air.vf = point[i].air.v * coil.faceAreaTotal;

				// update fluid variables in fluid point
				FluidMixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, point[i].fluid);
			}
		}

		/// <summary>
		/// Throws for SurfaceReserveErrorType 1 to 4 with codes 71 to 74, before any output is
		/// written. Other values pass through. It then copies the results, turning flows into
		/// per-hour values (× 3600) and lengths × 1000. The refrigerant properties chosen depend on
		/// the coil type.
		/// </summary>
		private void SetOutputVariables(CoilOutputNEW output, Air air, CoilProperties coil, Mixture mixture, Refrigerant refrigerant, CoilInputNEW input, Air CoolPadAir)
		{
			if(coil.SurfaceReserveErrorType == 1)
				throw new CalterexException(Language.Message.CoilSurfaceAreaTooLarge, 71);

			if(coil.SurfaceReserveErrorType == 2)
				throw new CalterexException(Language.Message.CoilSurfaceAreaTooSmall, 72);

			if(coil.SurfaceReserveErrorType == 3)
				throw new CalterexException(Language.Message.CalculationNotConverged, 73);

			if(coil.SurfaceReserveErrorType == 4)
				throw new CalterexException(Language.Message.FluidPressureDropTooMuch, 74);

			output.AirAltitude = air.altitude;
			output.AirAtmosphericPressure = air.Patmosphere;
			output.AirDensityInlet = air.i.rhoMixture;
			output.AirDensityOutlet = air.o.rhoMixture;
			output.AirEnthalpyInlet = air.i.H;
			output.AirEnthalpyOutlet = air.o.H;
			output.AirHumidityInlet = air.i.phi;
			output.AirHumidityOutlet = air.o.phi;
			output.LogMeanTemperatureDifference = air.LMTD;
			output.AirMassFlowInlet = air.mf * 3600; // kg/h
			output.AirMoistureContentInlet = air.i.w;
			output.AirMoistureContentOutlet = air.o.w;
			output.AirPrandtlNumberInlet = air.i.Pr;
			output.AirPressureDrop = air.dP;
			output.AirPressureDropDry = air.dP_Dry;
			output.AirReynoldNumberInlet = air.i.Re;
			output.AirSpecificHeatInlet = air.i.Cp;
			output.AirTemperatureOutlet = air.o.T;
			output.AirTemperatureWetbulbInlet = air.i.Twb;
			output.AirTemperatureWetbulbOutlet = air.o.Twb;
			output.AirThermalConductivityInlet = air.i.k;
			output.AirVelocity = air.i.v;
			output.AirVelocityOutlet = air.o.v;
			output.AirViscosityInlet = air.i.mu;
			output.AirVolumetricFlowInlet = air.i.vf * 3600;
			output.AirVolumetricFlowOutlet = air.o.vf * 3600;

			// With a cool pad, the air inlet outputs describe the cool pad inlet and the pressure
			// drops are summed. Coil outlet values are kept.
			if(input.AddCoolPad != 0)
			{
				output.CoolPadPressureDrop = CoolPadAir.dP;
				output.AirDensityInlet = CoolPadAir.i.rhoMixture;
				output.AirEnthalpyInlet = CoolPadAir.i.H;
				output.AirHumidityInlet = CoolPadAir.i.phi;
				output.AirMoistureContentInlet = CoolPadAir.i.w;
				output.AirPressureDrop = air.dP + CoolPadAir.dP;
				output.AirPressureDropDry = air.dP_Dry + CoolPadAir.dP;
				output.AirReynoldNumberInlet = CoolPadAir.i.Re;
				output.AirSpecificHeatInlet = CoolPadAir.i.Cp;
				output.AirTemperatureWetbulbInlet = CoolPadAir.i.Twb;
				output.AirThermalConductivityInlet = CoolPadAir.i.k;
				output.AirVelocity = CoolPadAir.i.v;
				output.AirViscosityInlet = CoolPadAir.i.mu;
				output.AirVolumetricFlowInlet = CoolPadAir.i.vf * 3600;

				output.CoolPadTemperatureOutlet = CoolPadAir.o.T;
				output.CoolPadDensityOutlet = CoolPadAir.o.rhoMixture;
				output.CoolPadEnthalpyOutlet = CoolPadAir.o.H;
				output.CoolPadHumidityOutlet = CoolPadAir.o.phi;
				output.CoolPadMoistureContentOutlet = CoolPadAir.o.w;
				output.CoolPadSpecificHeatOutlet = CoolPadAir.o.Cp;
				output.CoolPadTemperatureWetbulbOutlet = CoolPadAir.o.Twb;
				output.CoolPadThermalConductivityOutlet = CoolPadAir.o.k;
				output.CoolPadVelocityOutlet = CoolPadAir.o.v;
				output.CoolPadViscosityOutlet = CoolPadAir.o.mu;
				output.CoolPadVolumetricFlowOutlet = CoolPadAir.o.vf * 3600;
			}

			output.ModeAirReferenceMassFlow = air.ModeAirReferenceMassFlow;
			// Mode 0 reports the actual inlet air, which is the cool pad inlet if a pad is
			// present. Any other mode reports the stored reference values.
			if(air.ModeAirReferenceMassFlow == 0)
			{
				output.ReferenceAirTemperature = air.i.T;
				output.ReferenceAirHumidity = air.i.phi;
				output.ReferenceAirDensity = air.i.rhoMixture;
				output.ReferenceAirMoistureContent = air.i.w;
				output.ReferenceAirMassFlow = air.mf * 3600;
				output.ReferenceAirVolumetricFlow = air.i.vf * 3600;
				output.ReferenceAirVelocity = air.i.v;
				
				if(input.AddCoolPad != 0)
				{
					output.ReferenceAirTemperature = CoolPadAir.i.T;
					output.ReferenceAirHumidity = CoolPadAir.i.phi;
					output.ReferenceAirDensity = CoolPadAir.i.rhoMixture;
					output.ReferenceAirMoistureContent = CoolPadAir.i.w;
					output.ReferenceAirMassFlow = CoolPadAir.mf * 3600;
					output.ReferenceAirVolumetricFlow = CoolPadAir.i.vf * 3600;
					output.ReferenceAirVelocity = CoolPadAir.i.v;
				}
			}
			else
			{
				output.ReferenceAirTemperature = air.referenceTemperature;
				output.ReferenceAirHumidity = air.referenceHumidity;
				output.ReferenceAirDensity = air.referenceDensity;
				output.ReferenceAirMoistureContent = air.referenceMoistureContent;
				output.ReferenceAirMassFlow = air.referenceMassFlow * 3600;
				output.ReferenceAirVolumetricFlow = air.referenceVolFlow * 3600;
				output.ReferenceAirVelocity = air.referenceVelocity;
			}

			// When mixture is null, the refrigerant branch runs, so refrigerant must then be
			// non-null.
			if(mixture != null)
			{
				output.FldEnthalpyInlet = mixture.i.H;
				output.FldEnthalpyOutlet = mixture.o.H;
				output.FldFreezingTemperature = mixture.Tfreezing;
				output.FldMassFlow = mixture.mf * 3600;
				output.FldPressureDrop = mixture.dP;
				output.FldPressureDropManifold = coil.manifoldPressureDrop;
				output.FldTemperatureInlet = mixture.i.T;
				output.FldTemperatureOutlet = mixture.o.T;
				output.FldVelocityTubeLiquid = coil.tubeFluidVelocityLiquid;
				output.FldVelocityTubeVapor = coil.tubeFluidVelocityVapor;
				output.FldVelocityManifoldInlet = coil.manifoldInletFluidSpeed;
				output.FldVelocityManifoldOutlet = coil.manifoldOutletFluidSpeed;
				output.ManifoldMaxVelocityInlet = coil.manifoldInletMaxVelocity;
				output.ManifoldMaxVelocityOutlet = coil.manifoldOutletMaxVelocity;
				output.FldVolumetricFlowInlet = mixture.vf * 3600;
				output.FldReynoldNumberInlet = mixture.Re;
			}
			else
			{
				output.FldEnthalpyInlet = refrigerant.i.H;
				output.FldEnthalpyOutlet = refrigerant.o.H;
				output.FldMassFlow = refrigerant.mf * 3600;
				output.FldPressureDrop = refrigerant.dP;
				output.FldPressureDropKelvin = refrigerant.dP_K;
				output.FldPressureDropManifold = coil.manifoldPressureDrop;
				output.FldTemperatureInlet = refrigerant.i.T;
				output.FldTemperatureOutlet = refrigerant.o.T;
				output.FldVelocityTubeLiquid = coil.tubeFluidVelocityLiquid;
				output.FldVelocityTubeVapor = coil.tubeFluidVelocityVapor;
				output.FldVelocityManifoldInlet = coil.manifoldInletFluidSpeed;
				output.FldVelocityManifoldOutlet = coil.manifoldOutletFluidSpeed;
				output.ManifoldMaxVelocityInlet = coil.manifoldInletMaxVelocity;
				output.ManifoldMaxVelocityOutlet = coil.manifoldOutletMaxVelocity;
				output.FldVolumetricFlowInlet = refrigerant.vf * 3600;
				output.FldReynoldNumberInlet = refrigerant.Re;
			}

			// Heater, oil cooler and cooler read mixture.i, so these types need a non-null
			// mixture. Evaporators report refrigerant.b together with the distributor and DxTr
			// data. Any other type reports refrigerant.d.
			if(coil.type == CoilNEW.CoilType.Heater ||
				coil.type == CoilNEW.CoilType.OilCooler ||
				coil.type == CoilNEW.CoilType.Cooler)
			{
				FluidProperties fluidProperties = new FluidProperties();
				fluidProperties = mixture.i;

				output.FldDensityInlet = fluidProperties.rho;
				output.FldSpecificHeatInlet = fluidProperties.Cp;
				output.FldThermalConductivityInlet = fluidProperties.K;
				output.FldViscosityInlet = fluidProperties.mu;
				output.FldPrandtlNumberInlet = fluidProperties.Pr;
			}
			else if(coil.type == CoilNEW.CoilType.Evaporator)
			{
				RefpropInterpolation.RefrigerantData refrigerantData = new RefpropInterpolation.RefrigerantData();
				refrigerantData = refrigerant.b;

				output.FldDensityInlet = refrigerantData.rho;
				output.FldSpecificHeatInlet = refrigerantData.Cp;
				output.FldThermalConductivityInlet = refrigerantData.k;
				output.FldViscosityInlet = refrigerantData.mu;
				output.FldPrandtlNumberInlet = refrigerantData.Pr;
				output.DistributorPressureDrop = coil.distributor.dP;
				output.DistributorInletDiameter = coil.distributor.InletDiameter;
				output.DistributorNozzleNumber = coil.distributor.NozzleOrificeMumber;
				output.DistributorTubeDiameter = coil.distributor.TubeDiameter;

				output.DxTr = coil.DxTr;
				output.DxTrOne = coil.DxTrOne * 1000;
				output.DxTrTwo = coil.DxTrTwo * 1000;
				output.DxTrThree = coil.DxTrThree * 1000;

				output.LDmaxDxTrOne = coil.LDMaxDxTrOne * 1000;
				output.LDmaxDxTrTwo = coil.LDMaxDxTrTwo * 1000;
				output.LDmaxDxTrThree = coil.LDMaxDxTrThree * 1000;
			}
			else
			{
				RefpropInterpolation.RefrigerantData refrigerantData = new RefpropInterpolation.RefrigerantData();
				refrigerantData = refrigerant.d;

				output.FldDensityInlet = refrigerantData.rho;
				output.FldSpecificHeatInlet = refrigerantData.Cp;
				output.FldThermalConductivityInlet = refrigerantData.k;
				output.FldViscosityInlet = refrigerantData.mu;
				output.FldPrandtlNumberInlet = refrigerantData.Pr;
			}

			// Circuit count, geometry code and name, pass count, XL and XT are only exposed when
			// IsHide is 0. When hidden, the codes become empty and the other fields keep whatever
			// output already held.
			if(coil.IsHide == 0)
				output.CircuitCount = coil.circuitCount;
			output.Capacity = coil.Q;
			output.CapacityLatent = coil.Ql;
			// A Q of zero makes this ratio NaN or Infinity under double division.
			output.CapacityRatio = coil.Qs / coil.Q;
			output.CapacitySensible = coil.Qs;
			output.CondensatedFlow = coil.mCondensate;
			output.FrostCapacity = coil.Qfrost;
			output.FrostMass = coil.mFrost;
			output.Depth = coil.depth * 1000;
			output.E = coil.E * 1000;
			output.EuroventCertified = coil.EuroventCertified ? 1 : 0;
			output.ExchangeSurface = coil.surfaceExchange;
			output.ExchangeSurfaceRatio = coil.surfaceRatio;
			output.ExchangeSurfaceWithoutReserve = coil.surfaceAreaWithoutReserve;
			output.FinThermalConductivity = coil.finK;
			output.FinThickness = coil.finThickness * 1000;
			
			if(coil.IsHide == 0)
				output.GeometryCode = coil.geometryType.name;
			else
				output.GeometryCode = "";

			output.GeometryDiameter = (string)coil.tubeDiameter.name;

			if(coil.IsHide == 0)
				output.GeometryName = coil.geometry.Name;
			else
				output.GeometryName = "";

			output.HeatTransferCoefficientOverall = coil.globalExchangeCoefficient;
			output.Height = coil.height * 1000;
			output.HR = coil.HR * 1000;
			output.LDmax = coil.LDMax * 1000;
			output.LH = coil.LH * 1000;
			output.LR = coil.LR * 1000;
			output.Length = coil.length * 1000;
			output.TubeCount = coil.tubeCount;
			// -1 marks a missing manifold. The set count is also -1 when the outlet manifold
			// diameter is -1.
			output.ManifoldSetCount = (coil.outletManifold == null || coil.outletManifold.OuterDiameter == -1) ? -1 : coil.manifoldSetCount;
			output.ManifoldDiameterInlet = coil.inletManifold == null ? -1 : coil.inletManifold.OuterDiameter;
			output.ManifoldDiameterOutlet = coil.outletManifold == null ? -1 : coil.outletManifold.OuterDiameter;
			output.ConnectionInletDiameter = coil.connectionInletDiameter * 1000;
			output.ManifoldMaterialID = coil.manifoldMaterialID;

			if(coil.IsHide == 0)
				output.PassCount = coil.passCount;
			output.SurfaceTemperatureInlet = coil.TSurfaceIn;
			output.SurfaceTemperatureOutlet = coil.TSurfaceOut;
			output.SurfaceReserve = coil.surfaceReserve;
			output.TH = coil.TH * 1000;

			// CustomerTR 0 reports the coil TR × 1000, and 1 reports TRMaxForSelection unscaled. 2
			// reads output.TRMinSelected back from the output itself. Any other value leaves TR
			// unchanged.
			if(coil.CustomerTR == 0)
				output.TR = coil.TR * 1000;
			else if(coil.CustomerTR == 1)
				output.TR = coil.TRMaxForSelection;
			else if(coil.CustomerTR == 2)
				output.TR = output.TRMinSelected;

			output.MaxNRForSelection = coil.MaxNRForSelection;
			output.TRMaxForSelection = coil.TRMaxForSelection;
			output.TRMinForSelection = coil.TRMinForSelection;
			output.CustomerTR =  coil.CustomerTR;
			
			output.TubeThickness = coil.tubeThickness * 1000;
			// Subtracts twice the wall thickness, so 0.016 − 2 × 0.0005 = 0.015, which is reported
			// as 15.
			output.TubeInnerDiameter = (coil.tubeDiameter.OuterDiameter - 2 * coil.tubeThickness) * 1000;
			output.TubeInnerVolume = coil.volumeFluid;
			output.TubeOuterDiameter = coil.tubeDiameter.OuterDiameter * 1000;
			output.TubeNominalDiameter = coil.tubeDiameter.NominalDiameter * 1000;
			output.TubeThermalConductivity = coil.tubeK;
			output.Weight = coil.weight;

			if(coil.IsHide == 0)
				output.XL = Math.Round(coil.geometryType.XL * 1000, 6);
			if(coil.IsHide == 0)
				output.XT = Math.Round(coil.geometryType.XT * 1000, 6);

			output.PartloadSurfaceSpare = coil.surfaceReserve;

			// Builds the code as geometry name, tubes "T", rows "R", length × 1000 "A", fin pitch
			// × 1000 rounded to one decimal "P", and circuits "NC", for example "G 12T 4R 1200A
			// 2.5P 6NC". Only the pitch has a culture comma replaced by a dot. The code is stored
			// on coil as well as on output.
			coil.CoilCode = coil.geometry.Name + " " + coil.tubeCount + "T " + coil.rowCount + "R " +
				coil.length * 1000 + "A " + Math.Round(coil.finPitch * 1000, 1).ToString().Replace(",", ".") + "P " +
				coil.circuitCount + "NC";

			// Only IsHide 1 encrypts the code. Any other value reports it in plain text.
			if(coil.IsHide == 1)
				output.CoilCode = EncryptString(coil.CoilCode);
			else
				output.CoilCode = coil.CoilCode;

			// Clears the error fields so that a completed call reports number 0.
			output.ErrorDescription = "";
			output.ErrorNumber = 0;

			output.Test1 = coil.Test1;
			output.Test2 = coil.Test2;
			output.Test3 = coil.Test3;
			output.Test4 = coil.Test4;
			output.Test5 = coil.Test5;
			output.Test6 = coil.Test6;
			output.Test7 = coil.Test7;
			output.Test8 = coil.Test8;
			output.Test9 = coil.Test9;
			output.Test10 = coil.Test10;
			output.Test11 = coil.Test11;
			output.Test12 = coil.Test12;
			output.Test13 = coil.Test13;
			output.Test14 = coil.Test14;
		}

		/// <summary>
		/// Encrypts the UTF-8 text with DES using the library's default CBC mode and PKCS7 padding,
		/// a key taken from the UTF-8 bytes of encryptKey and a fixed 8-byte IV. It returns the
		/// ciphertext as Base64. DecryptString reverses this with the same key and IV.
		/// </summary>
		private string EncryptString(string inputString)
		{
			MemoryStream memoryStream = null;
			try
			{
				byte[] key = { };
				byte[] IV = { 12, 21, 43, 17, 57, 35, 67, 27 };
				string encryptKey = "CHANGEME";

				key = System.Text.Encoding.UTF8.GetBytes(encryptKey);
				byte[] byteInput = System.Text.Encoding.UTF8.GetBytes(inputString);
				System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();

				memoryStream = new MemoryStream();
				System.Security.Cryptography.ICryptoTransform transform = des.CreateEncryptor(key, IV);
				System.Security.Cryptography.CryptoStream cryptostream = new System.Security.Cryptography.CryptoStream(memoryStream, transform, System.Security.Cryptography.CryptoStreamMode.Write);

				cryptostream.Write(byteInput, 0, byteInput.Length);
				// FlushFinalBlock writes the last padded block; without it the final ciphertext
				// bytes would be missing from memoryStream.
				cryptostream.FlushFinalBlock();
			}
			catch
			{
			}
			return Convert.ToBase64String(memoryStream.ToArray());
		}

		/// <summary>
		/// Decrypts only when Password equals the fixed comparison string, and returns ""
		/// otherwise. The input must be the Base64 produced by EncryptString, and the plaintext is
		/// decoded as UTF-8.
		/// </summary>
		private string DecryptString(string inputString, string Password)
		{
			if(Password == "PASSWORD_PLACEHOLDER")
			{
				MemoryStream memoryStream = null;
				try
				{
					byte[] key = { };
					byte[] IV = { 12, 21, 43, 17, 57, 35, 67, 27 };
					string encryptKey = "CHANGEME";

					key = System.Text.Encoding.UTF8.GetBytes(encryptKey);
					byte[] input = new byte[inputString.Length];
					input = Convert.FromBase64String(inputString);
					System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();

					memoryStream = new MemoryStream();
					System.Security.Cryptography.ICryptoTransform transform = des.CreateDecryptor(key, IV);
					System.Security.Cryptography.CryptoStream cryptostream = new System.Security.Cryptography.CryptoStream(memoryStream, transform, System.Security.Cryptography.CryptoStreamMode.Write);

					cryptostream.Write(input, 0, input.Length);
					cryptostream.FlushFinalBlock();
				}
				catch
				{
				}

				System.Text.Encoding encoding1 = System.Text.Encoding.UTF8;

				return encoding1.GetString(memoryStream.ToArray());
			}
			else
				return "";
		}

		private static void VerifyLicense()
		{
		}
		/// <summary>
		/// Returns at once if already licensed. Otherwise it takes the shared LicenseLockObject so
		/// that only one thread loads a license at a time, and makes at most two load attempts. It
		/// throws code 1012 if the license is still missing after both.
		/// </summary>
		private static void VerifyLicenseWrappedFunction()
		{
			if(!License.Status.Licensed)
			{
				lock(LicenseLockObject)
				{
					bool inGac = true;          // It's OK to look for an external file the first time around.

					// Try two times, to allow GAC to check DLLs.
					while(true)
					{
						// Re-checks inside the lock, because another thread may have loaded the
						// license while this one waited.
						if(License.Status.Licensed)
							return;

						string licenseFile = "LordeRioDLL.lic";

						// First, look for the DLL's specific license
						// file in the current directory.
						FileInfo fi = new FileInfo(licenseFile);
						// A license file in the current directory takes precedence over the
						// embedded resource.
						if(fi.Exists)
							License.Status.LoadLicense(licenseFile);
						else
						{
							// Otherwise, load the license embedded
							// as a resource in the assembly.
							try
							{
								// Reads the whole embedded resource into memory. If the resource
								// is absent, GetManifestResourceStream returns null and the
								// resulting exception is caught, so the loop simply goes on.
								Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("Selleno.LordeRio." + licenseFile);
								int fontDataSize = (int)s.Length;
								byte[] fontBytes = new byte[fontDataSize];
								s.Read(fontBytes, 0, fontDataSize);
								s.Close();
								License.Status.LoadLicense(fontBytes);
							}
							catch { }
						}

						// Leaves after success, or after the second pass when inGac is already
						// false.
						if(License.Status.Licensed || !inGac)
						{
							break;
						}

						inGac = false;
					}

					if(!License.Status.Licensed)
						throw new CalterexException(Language.Message.LordeRioDLLexpired, 1012);
				}
			}
		}

		/// <summary>
		/// Copies the efficiency, pressure-drop, droplet and velocity-limit coefficients one-to-one
		/// from input into CoolPad, which must be non-null.
		/// </summary>
		private void DetermineCoolPadProperties(CoilInputNEW input, CoolPad CoolPad)
		{
			CoolPad.CoolPadEffA = input.CoolPadEffA;
			CoolPad.CoolPadEffB = input.CoolPadEffB;
			CoolPad.CoolPadEffC = input.CoolPadEffC;
			CoolPad.CoolPadEffD = input.CoolPadEffD;
			CoolPad.CoolPaddPA = input.CoolPaddPA;
			CoolPad.CoolPaddPB = input.CoolPaddPB;
			CoolPad.CoolPaddPC = input.CoolPaddPC;
			CoolPad.CoolPaddPD = input.CoolPaddPD;
			CoolPad.CoolPaddPDropletA = input.CoolPaddPDropletA;
			CoolPad.CoolPaddPDropletB = input.CoolPaddPDropletB;
			CoolPad.CoolPaddPDropletC = input.CoolPaddPDropletC;
			CoolPad.CoolPaddPDropletD = input.CoolPaddPDropletD;
			CoolPad.CoolPaddPDropletE = input.CoolPaddPDropletE;
			CoolPad.CoolPadVelMin = input.CoolPadVelMin;
			CoolPad.CoolPadVelMax = input.CoolPadVelMax;
		}
	}
}
