/*
 * Rates a heating coil whose air path is split into NrOfIntervals slices, and computes the coil's
 * air-side pressure drop. The point array has NrOfIntervals+1 entries, and interval i lies between
 * point[i] and point[i+1]. The code treats point[0] as the end where the fluid enters and the air
 * leaves, and point[NrOfIntervals] as the air inlet and fluid outlet. The per-interval air and
 * fluid coefficients feed the overall U. U and each interval's qtotal then give the interval
 * areas, the required surface and totals.U. The outlet-temperature estimator reads totals.U, and
 * the pressure drop weights each interval by its area. Across repeated estimator calls, the guess
 * for point[0].air.T is refined through state kept in the previous and control objects.
 */
namespace Selleno.LordeRio
{
	public partial class CoilNEW : Coil_Interface
	{
		/// <summary>
		/// For each interval, finds an air coefficient with two correlations and writes hAir1,
		/// hAir2 and hAir into interval[hi-1]. hAir1 uses a row-corrected flow-past-a-body Nusselt
		/// number, and hAir2 uses a tube-bank Nusselt number on the maximum velocity. Both are
		/// reduced by the finned-surface efficiency before they are blended.
		/// </summary>
		private void HeaterAirSideHeatTransfer(int NrOfIntervals, Selleno.LordeRio.CoilNEW.PointData[] point, Selleno.LordeRio.CoilNEW.IntervalData[] interval, Selleno.LordeRio.CoilNEW.Air air, Selleno.LordeRio.CoilNEW.CoilProperties coil)
		{
			// Pitch ratios relative to the tube outer diameter; for example, XT=0.025 and D=0.0095
			// give 2.63.
			double transversePitchRatio = coil.geometryType.XT / coil.tubeDiameter.OuterDiameter;
			double longitudinalPitchRatio = coil.geometryType.XL / coil.tubeDiameter.OuterDiameter;
			double voidRatio = 0;
			double arrangementFactor = 0;
			// From a longitudinal ratio of 1 up, the void fraction uses only the transverse ratio
			// and is scaled by the free fraction between fins. Example: a=2.63 gives
			// 1-π/10.52=0.701, and a pitch of 0.002 with a thickness of 0.0001 gives a fin
			// fraction of 0.95, so the result is 0.666.
			if (longitudinalPitchRatio >= 1.0)
			{
				voidRatio = (1.0 - pi / (4.0 * transversePitchRatio))*((coil.finPitch - coil.finThickness) / coil.finPitch);
			}
			else
			{
				voidRatio = 1.0 - pi / (4.0 * transversePitchRatio * longitudinalPitchRatio);
			}
			// These terms are computed for every pattern but are read only in the inline branch.
			double inlineNumerator = 0.7 * (longitudinalPitchRatio / transversePitchRatio - 0.3);
			double inlineDenominator = Power(voidRatio, 1.5) * Power((longitudinalPitchRatio / transversePitchRatio + 0.7), 2.0);
			if (coil.geometry.TubePattern == Selleno.LordeRio.CoilNEW.Database.TubePatternType.Inline)
			{
				arrangementFactor = 1.0 + inlineNumerator / inlineDenominator;
			}
			else
			{
				// Staggered arrangement factor; for example, b=2.2 gives 1+2/6.6=1.303.
				arrangementFactor = 1.0 + 2.0 / (3.0 * longitudinalPitchRatio);
			}
			// The first row counts 1 and each later row counts arrangementFactor, averaged over
			// the rows. Example: 4 rows with a factor of 1.303 give (1+3·1.303)/4=1.227, and a
			// single row gives exactly 1.
			double rowFactor = (1.0 + arrangementFactor * (coil.rowCount - 1.0)) / coil.rowCount;
			// Half the tube circumference is the characteristic length for both the Reynolds
			// number and hAir1 below.
			double flowLength = pi / 2.0 * coil.tubeDiameter.OuterDiameter;
			// A single property object is reused for all intervals; its T and P are overwritten
			// before each property call.
			Selleno.LordeRio.CoilNEW.RefpropInterpolation.RefrigerantData airData = new Selleno.LordeRio.CoilNEW.RefpropInterpolation.RefrigerantData();
			for (int hi = 1; hi < (NrOfIntervals + 1); hi++)
			{
				// Mean of the two endpoint temperatures in Kelvin. It is converted back to °C
				// because airData.T is given in °C here, whereas the fluid side passes Kelvin.
				double meanTemperatureK = (point[hi].air.T_K + point[hi - 1].air.T_K) / 2.0;
				double meanTemperature = meanTemperatureK - 273.15;
				airData.T = meanTemperature;
				airData.P = air.Patmosphere;
				// mu, rho and k are read from airData after this call.
				refpropObject.TemperaturePressure(1, airData);
				double viscosity = airData.mu;
				// Secant specific heat across the interval: an enthalpy change of 10050 over 10 K
				// gives 1005. The two endpoint temperatures must differ.
				double specificHeat = (point[hi - 1].air.H - point[hi].air.H) / (point[hi - 1].air.T - point[hi].air.T);
				double humidityRatio = air.i.w;
				// The (1+w) factor in density cancels the one in volumeFlow, so volumeFlow equals
				// air.mf/airData.rho.
				double density = airData.rho * (1.0 + humidityRatio);
				double conductivity = airData.k;
				double volumeFlow = air.mf * (1.0 + humidityRatio) / density;
				double prandtl = viscosity * specificHeat / conductivity;
				double faceVelocity = volumeFlow * (1.0 / coil.faceAreaTotal);
				// The face velocity is divided by the void ratio, so the Reynolds number uses the
				// velocity in the free space between tubes and fins.
				double reynolds = faceVelocity * flowLength * density / (voidRatio * viscosity);
				double nusseltLaminar = 0.664 * Power(reynolds, 0.5) * Power(prandtl, 0.3333333333333333);
				double nusseltTurbulent = 0.037 * Power(reynolds, 0.8) * prandtl / (1.0 + 2.443 * Power(reynolds, -0.1) * (Power(prandtl, 0.6666666666666666) - 1.0));
				// The laminar and turbulent Nusselt numbers are combined as the root of their
				// squares plus 0.3, and the result is then multiplied by the row factor.
				double nusseltSingleRow = 0.3 + Power(Power(nusseltLaminar, 2) + Power(nusseltTurbulent, 2), 0.5);
				double nusselt = rowFactor * nusseltSingleRow;
				// factorHeatTransfer scales both hAir1 and hAir2, so it acts as a global tuning
				// multiplier on the air side.
				interval[hi - 1].hAir1 = coil.factorHeatTransfer * nusselt * conductivity / flowLength;
				// Every computed fin efficiency is multiplied by this fixed 0.98.
				double finEfficiencyFactor = 0.98;
				// Equivalent radius ratio that maps the rectangular fin cell onto an annular fin.
				// XT/XL must exceed 0.2, or the square root yields NaN.
				double equivalentRadiusRatio = 1.28 * (coil.geometryType.XL / coil.tubeDiameter.OuterDiameter) * (Power((coil.geometryType.XT / coil.geometryType.XL - 0.2), 0.5));
				// Fin height from the equivalent radius ratio, with a logarithmic correction term.
				double finHeight = coil.tubeDiameter.OuterDiameter / 2.0 * (equivalentRadiusRatio - 1.0) * (1.0 + 0.35 * System.Math.Log(equivalentRadiusRatio));
				double finTotalThickness = coil.finThickness + 2.0 * coil.finCoatingThickness;
				// Series conduction through the fin and its coating on both sides. The coating
				// layer uses the cube root of coatingK·finK². With zero coating thickness, this
				// reduces to finK.
				double finConductivity = finTotalThickness / (coil.finThickness / coil.finK + 2.0 * coil.finCoatingThickness / (Power((coil.finCoatingK * coil.finK * coil.finK), 0.3333333333333333)));
				// Fin parameter m·h, where m is the square root of 2h/(k·t).
				double finParameter = finHeight * (Power((2.0 * interval[hi - 1].hAir1 / (finConductivity * finTotalThickness)), 0.5));
				double finEfficiency = (System.Math.Tanh(finParameter) / finParameter) * finEfficiencyFactor;
				// Area per fin-pitch cell: finArea is both faces of the XT·XL cell less the tube
				// hole, and totalArea adds the bare tube between fins.
				double finArea = 2.0 * (coil.geometryType.XT * coil.geometryType.XL - Power(coil.tubeDiameter.OuterDiameter, 2) * pi / 4.0);
				double totalArea = 2.0 * (coil.geometryType.XT * coil.geometryType.XL - Power(coil.tubeDiameter.OuterDiameter, 2) * pi / 4.0) + coil.tubeDiameter.OuterDiameter * pi * (coil.finPitch - coil.finThickness);
				// The surface efficiency weights the fin's loss by the fin share of the area.
				// Example: a fin share of 0.9 and a fin efficiency of 0.8 give 1-0.9·0.2=0.82.
				double surfaceEfficiency1 = 1.0 - (finArea / totalArea) * (1.0 - finEfficiency);
				interval[hi - 1].hAir1 = interval[hi - 1].hAir1 * surfaceEfficiency1;
				// Maximum velocity through the minimal free area; this feeds a Reynolds number
				// based on the tube diameter.
				double maxVelocity = air.mf / (density * coil.faceAreaMinimal);
				double reynoldsTube = maxVelocity * coil.tubeDiameter.OuterDiameter * density / viscosity;
				// Leading coefficient for hAir2, chosen by pattern and row count: inline takes 0.1
				// for up to 3 rows and 0.12 beyond; staggered takes 0.33 for up to 2, 0.36 for 3
				// and 0.38 beyond.
				double rowCoefficient = 1.0;
				if (coil.geometry.TubePattern == Database.TubePatternType.Inline)
				{
					if (coil.rowCount <= 3)
					{
						rowCoefficient = 0.1;
					}
					else
					{
						rowCoefficient = 0.12;
					}
				}
				else
				{
					if (coil.rowCount <= 2)
					{
						rowCoefficient = 0.33;
					}
					else if (coil.rowCount == 3)
					{
						rowCoefficient = 0.36;
					}
					else
					{
						rowCoefficient = 0.38;
					}
				}
				double tubeArea = coil.tubeDiameter.OuterDiameter * pi * coil.tubeLengthTotal;
				// The area ratio uses the whole coil's external and tube areas, so it is the same
				// for every interval.
				double nusseltTube = rowCoefficient * Power(reynoldsTube, 0.6) * Power((coil.externalAreaTotal / tubeArea), (-0.15)) * (Power(prandtl, 0.3333333333333333));
				interval[hi - 1].hAir2 = coil.factorHeatTransfer * nusseltTube * conductivity / coil.tubeDiameter.OuterDiameter;
				// The fin efficiency is recomputed with hAir2, because fin efficiency depends on
				// the coefficient it reduces.
				finParameter = finHeight * (Power((2.0 * interval[hi - 1].hAir2 / (finConductivity * finTotalThickness)), 0.5));
				finEfficiency = (System.Math.Tanh(finParameter) / finParameter) * finEfficiencyFactor;
				finArea = 2.0 * (coil.geometryType.XT * coil.geometryType.XL - Power(coil.tubeDiameter.OuterDiameter, 2) * pi / 4.0);
				totalArea = 2.0 * (coil.geometryType.XT * coil.geometryType.XL - Power(coil.tubeDiameter.OuterDiameter, 2) * pi / 4.0) + coil.tubeDiameter.OuterDiameter * pi * (coil.finPitch - coil.finThickness);
				double surfaceEfficiency2 = 1.0 - (finArea / totalArea) * (1.0 - finEfficiency);
				interval[hi - 1].hAir2 = surfaceEfficiency2 * interval[hi - 1].hAir2;
				// With both weights at 1, hAir is the plain mean: hAir1=60 and hAir2=40 give 50.
				double weight1 = 1.0;
				double weight2 = 1.0;
				interval[hi - 1].hAir = (weight1 * interval[hi - 1].hAir1 + weight2 * interval[hi - 1].hAir2) / (weight1 + weight2);
			}
		}

		/// <summary>
		/// For each interval, evaluates fluid properties at the mean fluid temperature and finds
		/// the in-tube Nusselt number as the largest of three correlations. It stores Nu on
		/// point[hi-1], and hFluid and alfaFluid on interval[hi-1]. It also rewrites fluid.mf, so
		/// interval qtotal must already be filled.
		/// </summary>
		private void HeaterFluidSideHeatTransfer(int NrOfIntervals, Selleno.LordeRio.CoilNEW.PointData[] point, Selleno.LordeRio.CoilNEW.IntervalData[] interval, Selleno.LordeRio.CoilNEW.Air air, Selleno.LordeRio.CoilNEW.Mixture fluid, Selleno.LordeRio.CoilNEW.CoilProperties coil, Selleno.LordeRio.CoilNEW.TotalData totals)
		{
			for (int hi = 1; hi < (NrOfIntervals + 1); hi++)
			{
				double meanTemperatureK = (point[hi - 1].fluid.T_K + point[hi].fluid.T_K) / 2.0;
				double density = 0;
				double viscosity = 0;
				double prandtl = 0;
				double specificHeat = 0;
				double conductivity = 0;
				Selleno.LordeRio.CoilNEW.FluidMixtures.MixtureData fluidData = new Selleno.LordeRio.CoilNEW.FluidMixtures.MixtureData();
				// This call takes the temperature in Kelvin, unlike the air property call, which
				// takes °C.
				fluidData.T = meanTemperatureK;
				FluidMixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, fluidData);
				density = fluidData.rho;
				viscosity = fluidData.mu;
				specificHeat = fluidData.Cp;
				conductivity = fluidData.K;
				prandtl = fluidData.Pr;
				double totalHeat = 0;
				// The heat sum spans all intervals and does not depend on hi, so every pass sets
				// the same fluid.mf.
				for (int hii = 0; hii < NrOfIntervals; hii++)
				{
					totalHeat = totalHeat + interval[hii].qtotal;
				}
				// Energy balance using the mean Cp of the two end points. Example: Q=10000 W,
				// Cp=4180 at both ends and a drop of 10 K give 20000/(8360·10)=0.239 kg/s. Equal
				// end temperatures divide by zero.
				fluid.mf = (2.0 * totalHeat) / ((point[NrOfIntervals].fluid.Cp + point[0].fluid.Cp) * (point[0].fluid.T - point[NrOfIntervals].fluid.T));
				double volumeFlow = fluid.mf / density;
				double tubeCrossSection = pi * coil.tubeDiameterInternal * coil.tubeDiameterInternal / 4.0;
				// The volume flow is split evenly across circuitCount parallel circuits, each one
				// tube's cross-section.
				double velocity = volumeFlow / (coil.circuitCount * tubeCrossSection);
				double reynolds = velocity * coil.tubeDiameterInternal * density / viscosity;
				double frictionFactor = Power(1.82 * System.Math.Log10(reynolds) - 1.64, -2);
				// Below Re=1000 this turbulent value turns negative, so the Max below selects a
				// laminar or entry value.
				double nusseltTurbulent = frictionFactor / 8 * (reynolds - 1000.0) * prandtl / (1.0 + 12.7 * (Power(prandtl, 0.6666666666666666) - 1.0) * Power((frictionFactor / 8), 0.5));
				// Fully developed laminar flow blended with the thermal entry effect over the coil
				// length.
				double nusseltLaminar = Power(Power(3.66, 3) + Power(1.61, 3) * reynolds * prandtl * (coil.tubeDiameterInternal / coil.length), 0.3333333333333333);
				double nusseltEntry = 0.664 * Power(prandtl, 0.3333333333333333) * Power((reynolds * (coil.tubeDiameterInternal / coil.length)), 0.5);
				double nusseltMax = System.Math.Max(nusseltTurbulent, nusseltLaminar);
				// Nu is stored on the interval's start point, point[hi-1].
				point[hi - 1].fluid.Nu = System.Math.Max(nusseltMax, nusseltEntry);
				interval[hi - 1].hFluid = point[hi - 1].fluid.Nu * conductivity / coil.tubeDiameterInternal;
				// alfaFluid is the fluid resistance referred to the external area, the same value
				// HeaterOverallHeatTransferCoefficient computes again.
				interval[hi - 1].alfaFluid = coil.areaRatio / interval[hi - 1].hFluid;
			}
		}

		/// <summary>
		/// Sums series resistances per interval, with the fluid-side resistance and inside fouling
		/// scaled by areaRatio to the external area, and inverts the total into U. Example: hAir=50
		/// gives 0.02, hFluid=2000 with areaRatio=20 gives 0.01, and a wall of 0.0001 with zero
		/// fouling gives U=1/0.0301=33.2.
		/// </summary>
		private void HeaterOverallHeatTransferCoefficient(int NrOfIntervals, Selleno.LordeRio.CoilNEW.PointData[] point, Selleno.LordeRio.CoilNEW.IntervalData[] interval, Selleno.LordeRio.CoilNEW.CoilProperties coil)
		{
			for (int hi = 0; hi < NrOfIntervals; hi++)
			{
				double airResistance = 1.0 / interval[hi].hAir;
				double wallResistance = coil.tubeResistanceZeller;
				double fluidResistance = coil.areaRatio / interval[hi].hFluid;
				double insideFouling = coil.areaRatio * coil.foulingFactorInside;
				double totalResistance = airResistance + wallResistance + fluidResistance + coil.foulingFactorOutside + insideFouling;
				interval[hi].U = 1.0 / totalResistance;
			}
		}

		/// <summary>
		/// Totals the heat over all intervals and finds each interval's log-mean temperature
		/// difference and the area it needs. It then sums the required surface and forms totals.U
		/// as the area-weighted mean of the interval U values. This needs qtotal and U already set
		/// on every interval.
		/// </summary>
		private void HeaterTotalValues(int NrOfIntervals, Selleno.LordeRio.CoilNEW.PointData[] point, Selleno.LordeRio.CoilNEW.IntervalData[] interval, Selleno.LordeRio.CoilNEW.Air air, Selleno.LordeRio.CoilNEW.Mixture fluid, Selleno.LordeRio.CoilNEW.CoilProperties coil, Selleno.LordeRio.CoilNEW.TotalData totals)
		{
			totals.requiredSurface = 0;
			totals.UArea = 0;
			totals.q = 0;
			for (int hi = 0; hi < NrOfIntervals; hi++)
			{
				totals.q = totals.q + interval[hi].qtotal;
			}

			for (int hi = 1; hi < (NrOfIntervals + 1); hi++)
			{
				// Fluid-to-air temperature differences at the interval's two end points.
				double dtIn = point[hi - 1].fluid.T - point[hi - 1].air.T;
				double dtOut = point[hi].fluid.T - point[hi].air.T;
				// When the two differences nearly match, the log mean becomes 0/0 and is replaced
				// by dtIn. Example: 40 and 30 give 10/ln(1.333)=34.76.
				if (System.Math.Abs(dtIn - dtOut) > 0.000001)
				{
					interval[hi - 1].dtmx = (dtIn - dtOut) / System.Math.Log((dtIn / dtOut));
				}
				else
				{
					interval[hi - 1].dtmx = dtIn;
				}

				// Area from q=U·A·ΔT; a zero U or dtmx divides by zero.
				interval[hi - 1].area = interval[hi - 1].qtotal / (interval[hi - 1].U * interval[hi - 1].dtmx);
			}

			for (int hi = 0; hi < NrOfIntervals; hi++)
			{
				totals.UArea = totals.UArea + interval[hi].area * interval[hi].U;
				totals.requiredSurface = totals.requiredSurface + interval[hi].area;
			}

			// Σ(A·U)/ΣA weights each interval's U by its area.
			totals.U = totals.UArea / totals.requiredSurface;
		}

		/// <summary>
		/// Produces the next guess for the air outlet temperature point[0].air.T, given the surface
		/// reserve of the last rating. The bracket previous.Tmin/Tmax is first narrowed, and
		/// guesses near the theoretical limits may be clamped. Flow-specified modes and the first
		/// iteration use an effectiveness-NTU estimate; other cases use a secant step on the
		/// reserve, falling back to the bracket midpoint. It must be called repeatedly with the
		/// same previous object, because it stores the reserve, the guess and epsilon there.
		/// </summary>
		private void HeaterEstimateAirOutletTemperature(int iterationCount, int NrOfIntervals, double surfaceReserve, Selleno.LordeRio.CoilNEW.PointData[] point, Selleno.LordeRio.CoilNEW.Air air, Selleno.LordeRio.CoilNEW.Mixture fluid, Selleno.LordeRio.CoilNEW.CoilProperties coil, Selleno.LordeRio.CoilNEW.TotalData totals, Selleno.LordeRio.CoilNEW.EstimationInformation previous, Selleno.LordeRio.CoilNEW.TemperatureControl control)
		{
			int last = NrOfIntervals;
			// Set when the fluid flow is given as mass or volumetric flow.
			bool mode = fluid.CalculationMode == FluidCalculationMode.MassFlow || fluid.CalculationMode == FluidCalculationMode.VolumetricFlow;
			// A reserve above 0.05 makes the current guess the lower bound, and one below -0.05
			// makes it the upper bound. This happens only when the guess lies inside the bracket;
			// within ±0.05 the bracket is unchanged.
			if (surfaceReserve > 0.05 && point[0].air.T < previous.Tmax && point[0].air.T > previous.Tmin)
				previous.Tmin = point[0].air.T;
			else if (surfaceReserve < -0.05 && point[0].air.T > previous.Tmin && point[0].air.T < previous.Tmax)
				previous.Tmax = point[0].air.T;

			var IsTheoTempLimit = false;
			if (control.CheckForTheoMaxMin)
			{
				// May replace the guess and set IsTheoTempLimit, which skips both update branches
				// below.
				CheckForTemperatureLimits(ref fluid, ref point, ref control, ref previous, ref surfaceReserve, ref IsTheoTempLimit);
			}
			if ((mode || iterationCount < 1) && !IsTheoTempLimit)
			{
				double epsilon = 0;
				double estimatedEpsilon = 0;
				double stepSize = -0.0001;
				double stepSize2 = 0.0001;
				double ha = point[NrOfIntervals].air.H;
				double hb = point[0].air.H;
				// alfa is the air's secant specific heat between its inlet and outlet; multiplied
				// by the air mass flow, it gives the air capacity rate.
				double alfa = (hb - ha) / (point[0].air.T - point[last].air.T);
				double cullari = (air.mf) * alfa;
				// The fluid capacity rate uses the inlet Cp only.
				double cullaFluidi = fluid.mf * point[0].fluid.Cp;
				double maximum = System.Math.Max(cullari, cullaFluidi);
				double minimum = System.Math.Min(cullari, cullaFluidi);
				double ratio = minimum / maximum;
				// NTU uses totals.U from HeaterTotalValues and the coil's total external area.
				double ntu = totals.U * coil.externalAreaTotal / minimum;
				if (ratio < 1)
				{
					// Counterflow effectiveness. Example: NTU=2 and a ratio of 0.5 give
					// (1-0.368)/(1-0.184)=0.775. Equal capacity rates take the balanced limit
					// NTU/(1+NTU).
					epsilon = (1 - System.Math.Exp(-ntu * (1 - ratio))) / (1 - ratio * System.Math.Exp(-ntu * (1 - ratio)));
				}
				else
				{
					epsilon = ntu / (1 + ntu);
				}
				// For the first 10 iterations epsilon comes from the formula. After that, the
				// stored epsilon is nudged by 0.0001 per call, upward for a positive reserve and
				// downward otherwise, including at zero.
				if (iterationCount < 10)
				{
					estimatedEpsilon = epsilon;
					previous.epsilon = estimatedEpsilon;
				}
				else
				{
					if (surfaceReserve > 0)
					{
						estimatedEpsilon = previous.epsilon + stepSize2;
						previous.epsilon = estimatedEpsilon;
					}
					else
					{
						estimatedEpsilon = previous.epsilon + stepSize;
						previous.epsilon = estimatedEpsilon;
					}
				}
				// Capping below 1 keeps the heat below its maximum, and the flag tells the
				// outlet-temperature step to stop at a limit.
				if (estimatedEpsilon > 0.9999)
				{
					estimatedEpsilon = 0.9999;
					control.EpsilonNearTheoMax = true;
				}
				// Maximum heat is Cmin times the fluid inlet minus the air inlet temperature.
				// Example: Cmin=Cair=1000 W/K, 80 °C fluid, 10 °C air and epsilon 0.775 give
				// 10+54250/1000=64.3 °C.
				double q = minimum * (point[0].fluid.T - point[last].air.T);
				double maxq = estimatedEpsilon * q;
				previous.T = point[0].air.T;
				point[0].air.T = (maxq / cullari + point[last].air.T);

			}
			else if (!IsTheoTempLimit)
			{
				// This branch runs only when the flow is not specified and at least one iteration
				// has passed.
				if (previous.T != point[0].air.T)
				{
					double orpoint;
					// Within ±0.1 reserve, if the reserve moved the same way as the temperature,
					// the guess moves a third of the way toward Tmin. The abandoned guess then
					// tightens the bound on its side.
					if (surfaceReserve <= 0.1 && surfaceReserve >= -0.1 && ((previous.T > point[0].air.T && previous.surfaceReserve > surfaceReserve) || (previous.T < point[0].air.T && previous.surfaceReserve < surfaceReserve)))
					{
						orpoint = point[0].air.T;
						point[0].air.T = 1.0 / 3.0 * previous.Tmin + 2.0 / 3.0 * point[0].air.T;
						previous.T = orpoint;
						if (surfaceReserve < 0 && orpoint < previous.Tmax)
							previous.Tmax = orpoint;
						else if (surfaceReserve > 0 && orpoint > previous.Tmin)
							previous.Tmin = orpoint;
					}
					else
					{
						// Straight-line interpolation to zero reserve through the last two
						// guesses. Example: 50 °C at 0.2 and 55 °C at -0.1 give
						// 50+(5/0.3)·0.2=53.33. Equal reserves give an infinite step, which the
						// bracket check below replaces with the midpoint.
						double delta_SR = previous.surfaceReserve - surfaceReserve;
						orpoint = point[0].air.T;
						double incrementalChange = orpoint - previous.T;
						point[0].air.T = previous.T + (incrementalChange / delta_SR) * previous.surfaceReserve;
						previous.T = orpoint;
					}
				}
				else
				{
					// An unchanged guess cannot produce a secant, so it is stepped by 0.5 K to
					// give two distinct points.
					previous.T = point[0].air.T;
					point[0].air.T = point[0].air.T + 0.5;
				}
			}
			// A guess outside the bracket falls back to bisection, except in flow-specified modes.
			if ((point[0].air.T > previous.Tmax || point[0].air.T < previous.Tmin) && !IsTheoTempLimit && !mode)
			{
				point[0].air.T = (previous.Tmin + previous.Tmax) / 2;
			}
			if (mode)
				SecondaryFluidOutletTemperatureCalculations(ref fluid, ref point, ref air, ref previous, ref control, ref IsTheoTempLimit, ref last);
			// Saved last so that the next call can compare its reserve against this one.
			previous.surfaceReserve = surfaceReserve;
		}

		/// <summary>
		/// With a fixed fluid flow, recomputes the fluid outlet temperature from the air-side heat
		/// of the current guess, iterating the mean Cp. An outlet strictly between MinT_Theoretical
		/// and the fluid inlet returns at once. Otherwise the guess is moved by bisection, by
		/// halving toward previous.T, or by jumping to a theoretical limit, over at most 10 passes.
		/// </summary>
		private void SecondaryFluidOutletTemperatureCalculations(ref Selleno.LordeRio.CoilNEW.Mixture fluid, ref Selleno.LordeRio.CoilNEW.PointData[] point, ref Selleno.LordeRio.CoilNEW.Air air,
				ref Selleno.LordeRio.CoilNEW.EstimationInformation previous,ref Selleno.LordeRio.CoilNEW.TemperatureControl control,ref bool IsTheoTempLimit,ref int end)
		{
			// Set after the guess is moved, so the next pass recomputes previous.epsilon as the
			// actual heat over the maximum heat.
			bool calculated = false;
			int considerableDifference = 10;
			for (int counter = 0;counter < considerableDifference;counter++) {
				// The air outlet enthalpy is recomputed from the current guess in Kelvin and the
				// inlet humidity ratio.
				point[0].air.H = Selleno.LordeRio.CoilNEW.AirCalculations.H(point[0].air.T + 273.15, air.i.w);
				double Q = air.mf * (point[0].air.H - point[end].air.H);
				// First outlet estimate from the inlet Cp alone; the loop below refines it with
				// the mean Cp.
				point[end].fluid.T = -Q/(fluid.mf * fluid.i.Cp) + point[0].fluid.T;
				if (calculated) {
					double ha = point[end].air.H;
					double hb = point[0].air.H;
					double alfa = (hb - ha) / (point[0].air.T - point[end].air.T);
					double cullari = (air.mf) * alfa;
					double cullaFluidi= fluid.mf * point[0].fluid.Cp;
					double maximum = System.Math.Max(cullari, cullaFluidi);
					double minimum = System.Math.Min(cullari, cullaFluidi);
					double Qmax = minimum * (point[0].fluid.T - point[end].air.T);
					previous.epsilon = Q / Qmax;
				}
				// Fixed-point iteration on the mean Cp, stopping when the outlet moves less than
				// 0.0001 K or after 10 tries.
				for (int countertrial = 0;countertrial < considerableDifference;countertrial++) {
					double poorpoint = point[end].fluid.T;
					fluid.o.Cp = Selleno.LordeRio.CoilNEW.FluidMixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, poorpoint + 273.15, Selleno.LordeRio.CoilNEW.FluidMixtures.Variable.Cp);
					double averageCp = (fluid.i.Cp + fluid.o.Cp) / 2.0;
					point[end].fluid.T = -Q/(fluid.mf * averageCp) + point[0].fluid.T;
					if (System.Math.Abs((point[end].fluid.T - poorpoint)) < 0.0001) {
						break;
					}
				}
				fluid.o.T = point[end].fluid.T;
				// An outlet at or below the minimum theoretical temperature makes the current
				// guess the new upper bound.
				if (fluid.o.T <= control.MinT_Theoretical) {
					if (point[0].air.T < previous.Tmax)
						previous.Tmax = point[0].air.T;
					// When epsilon was already capped, the step gives up and leaves
					// FldOutletTempOutsideLimits set.
					if (control.EpsilonNearTheoMax) {
						control.FldOutletTempOutsideLimits = true;
						return;
					} else if (IsTheoTempLimit) {
						// When already clamped at a limit, the guess is halved back toward the
						// previous one; on the last pass the method returns.
						point[0].air.T = (point[0].air.T + previous.T) / 2.0;
						calculated = true;
						control.FldOutletTempOutsideLimits = true;
						if (counter == (considerableDifference - 1)) {
							return;
						}
					} else {
						// The guess jumps to 0.1 K above the minimum limit only while the
						// bracket's lower bound lies below that limit; otherwise it bisects toward
						// Tmin.
						if (control.CheckForTheoMaxMin && previous.Tmin < control.MinT_Theoretical) {
							point[0].air.T = control.MinT_Theoretical + 0.1;
							IsTheoTempLimit = true;
							control.AirOutTempNearTheoMin = true;
							control.FldOutletTempOutsideLimits = true;
							calculated = true;
						} else {
							point[0].air.T = (point[0].air.T + previous.Tmin) / 2.0;
							calculated = true;
						}
					}
				} else if (fluid.o.T >= fluid.i.T) {
					if (point[0].air.T > previous.Tmin)
						previous.Tmin = point[0].air.T;
					if (control.EpsilonNearTheoMax) {
						control.FldOutletTempOutsideLimits = true;
						return;
					} else if (IsTheoTempLimit) {
						point[0].air.T = (point[0].air.T + previous.T) / 2.0;
						calculated = true;
						control.FldOutletTempOutsideLimits = true;
						if (counter == (considerableDifference - 1)) {
							if (control.FldOutletTempOutsideLimits)
								return;
						}
					} else {
						if (control.CheckForTheoMaxMin && previous.Tmax > control.MaxT_Theoretical) {
							// The offset below the maximum limit is 0.01 K when that limit is
							// under the fluid inlet, and 0.1 K otherwise, matching
							// CheckForTemperatureLimits.
							if (control.MaxT_Theoretical < fluid.i.T) {
								point[0].air.T = control.MaxT_Theoretical - 0.01;
							} else {
								point[0].air.T = control.MaxT_Theoretical - 0.1;
							}
							IsTheoTempLimit = true;
							control.AirOutTempNearTheoMax = true;
							control.FldOutletTempOutsideLimits = true;
							calculated = true;
						} else {
							point[0].air.T = (point[0].air.T + previous.Tmax) / 2.0;
							calculated = true;
						}
					}
				} else {
					// The outlet lies strictly between the limits, so the current guess is kept.
					return;
				}
			}
		}

		/// <summary>
		/// Flags a guess lying within 5% of the theoretical range from either limit. Example:
		/// limits of 10 and 80 give a band of 3.5, so "near max" means above 76.5. When two
		/// consecutive reserves share a sign pointing toward that limit, the guess is replaced by a
		/// point just inside the limit and the caller is told through IsTheoTempLimit.
		/// </summary>
		private void CheckForTemperatureLimits(ref Selleno.LordeRio.CoilNEW.Mixture fluid, ref Selleno.LordeRio.CoilNEW.PointData[] point, ref Selleno.LordeRio.CoilNEW.TemperatureControl control,
			ref Selleno.LordeRio.CoilNEW.EstimationInformation previous, ref double surfaceReserve, ref bool IsTheoTempLimit)
		{
			double TempRange = control.MaxT_Theoretical - control.MinT_Theoretical;
			control.AirOutTempNearTheoMax = (point[0].air.T > control.MaxT_Theoretical - TempRange * 0.05);
			control.AirOutTempNearTheoMin = (point[0].air.T < control.MinT_Theoretical + TempRange * 0.05);
			// A sign counts only when both the stored and the current reserve share it; a single
			// sign change clears both flags.
			control.PositiveSR = (previous.surfaceReserve > 0 && surfaceReserve > 0);
			control.NegativeSR = (previous.surfaceReserve < 0 && surfaceReserve < 0);

			if (control.AirOutTempNearTheoMax && control.PositiveSR && control.CheckForTheoMaxMin)
			{
				previous.T = point[0].air.T;
				if (control.MaxT_Theoretical < fluid.i.T)
				{
					point[0].air.T = control.MaxT_Theoretical - 0.01;
				}
				else
				{
					point[0].air.T = control.MaxT_Theoretical - 0.1;
				}
				IsTheoTempLimit = true;
			}
			else if (control.AirOutTempNearTheoMin && control.NegativeSR && control.CheckForTheoMaxMin)
			{
				previous.T = point[0].air.T;
				point[0].air.T = control.MinT_Theoretical + 0.1;
				IsTheoTempLimit = true;
			}
		}

		/// <summary>
		/// Returns the air-side pressure drop. For non-louvred fins, it adds tube-bank and
		/// fin-channel friction per interval and averages them, weighted by interval area over
		/// totals.requiredSurface, so HeaterTotalValues must run first. Louvred fins use one
		/// correlation on the inlet air state and geometry-specific louvre dimensions.
		/// </summary>
		private double HeaterAirSidePressureDrop(int NrOfIntervals, Selleno.LordeRio.CoilNEW.PointData[] point, Selleno.LordeRio.CoilNEW.IntervalData[] interval, Selleno.LordeRio.CoilNEW.Air air, Selleno.LordeRio.CoilNEW.CoilProperties coil, Selleno.LordeRio.CoilNEW.TotalData totals)
		{
			totals.dPAirTubeArea = 0;
			totals.dPAirFinArea = 0;
			totals.dPAirArea = 0;
			totals.dPAirDryArea = 0;
			double dryPressureDrop;
			double pressureDrop = 0;
			if (!(coil.fin.type == Selleno.LordeRio.CoilNEW.Database.FinType.Louvred))
			{
				double finTotalThickness = coil.finThickness + 2.0 * coil.finCoatingThickness;
				// Free-flow fraction: the tube gap share times the fin gap share. Example:
				// XT=0.025 and D=0.0095 give 0.62, and a fin fraction of 0.95 makes 0.589.
				double freeAreaRatio = (coil.geometryType.XT - coil.tubeDiameter.OuterDiameter) / coil.geometryType.XT * ((coil.finPitch - finTotalThickness) / coil.finPitch);
				double transversePitchRatio = coil.geometryType.XT / coil.tubeDiameter.OuterDiameter;
				double longitudinalPitchRatio = coil.geometryType.XL / coil.tubeDiameter.OuterDiameter;
				double laminarPart = 0;
				double conductivity = 0;
				double prandtl = 0;
				double faceVelocity = 0;
				double volumeFlow = 0;
				double reynolds = 0;
				for (int hi = 1; hi < (NrOfIntervals + 1); hi++)
				{
					double meanTemperatureK = (point[hi].air.T_K + point[hi - 1].air.T_K) / 2.0;
					double humidityRatio = air.i.w;
					double meanTemperature = meanTemperatureK - 273.15;
					Selleno.LordeRio.CoilNEW.RefpropInterpolation.RefrigerantData airData = new Selleno.LordeRio.CoilNEW.RefpropInterpolation.RefrigerantData();
					airData.T = meanTemperature;
					airData.P = air.Patmosphere;
					refpropObject.TemperaturePressure(1, airData);
					double specificHeat = (point[hi - 1].air.H - point[hi].air.H) / (point[hi - 1].air.T - point[hi].air.T);
					double density = airData.rho * (1.0 + humidityRatio);
					double viscosity = airData.mu;
					conductivity = airData.k;
					prandtl = viscosity * specificHeat / conductivity;
					volumeFlow = air.mf * (1.0 + humidityRatio) / density;
					faceVelocity = volumeFlow / coil.faceAreaTotal;
					// Reynolds number on the tube outer diameter, using the velocity through the
					// free area.
					reynolds = faceVelocity * density * coil.tubeDiameter.OuterDiameter / (freeAreaRatio * viscosity);
					double laminarCoefficient;
					double turbulentCoefficient;
					double turbulentPart;
					double tubeFriction;
					if (coil.geometry.TubePattern == Selleno.LordeRio.CoilNEW.Database.TubePatternType.Inline)
					{
						double inlineTermA = Power((1.0 - 0.94 / longitudinalPitchRatio), 0.6);
						double inlineTermB = Power((transversePitchRatio - 0.85), 1.3);
						double inlineTermC = Power(10.0, (0.47 * (longitudinalPitchRatio / transversePitchRatio - 1.5)));
						laminarCoefficient = 280 * pi * (0.75 + Power((Power(longitudinalPitchRatio, 0.5) - 0.6), 2)) / (Power(transversePitchRatio, 1.6) * (4.0 * transversePitchRatio * longitudinalPitchRatio - pi));
						turbulentCoefficient = 0.03 * (transversePitchRatio - 1.0) * (longitudinalPitchRatio - 1.0) + (0.22 + 1.2 * (inlineTermA / inlineTermB)) * inlineTermC;
						laminarPart = laminarCoefficient / reynolds;
						// The row term 1/a²·(1/n-0.1) shrinks as rows are added and turns negative
						// above 10 rows.
						turbulentPart = turbulentCoefficient / Power(reynolds, 0.1 * longitudinalPitchRatio / transversePitchRatio) + 1.0 / (transversePitchRatio * transversePitchRatio) * (1.0 / coil.rowCount - 0.1);
						// The exponential weights the turbulent part in smoothly. At Re=3000 its
						// weight is 1-e^-2=0.865, and it approaches 1 as Re rises.
						tubeFriction = laminarPart + turbulentPart * (1 - System.Math.Exp(-((reynolds + 1000.0) / 2000)));
					}
					else
					{
						laminarCoefficient = 280 * pi * (0.75 + Power((Power(longitudinalPitchRatio, 0.5) - 0.6), 2)) / (Power(transversePitchRatio, 1.6) * (4.0 * transversePitchRatio * longitudinalPitchRatio - pi));
						double staggeredTermA = 1.2 / Power((transversePitchRatio - 0.85), 1.08);
						double staggeredTermB = 0.4 * Power((longitudinalPitchRatio / transversePitchRatio - 1.0), 3);
						double staggeredTermC = 0.01 * Power((transversePitchRatio / longitudinalPitchRatio - 1.0), 3);
						turbulentCoefficient = 2.5 + staggeredTermA + staggeredTermB - staggeredTermC;
						turbulentPart = turbulentCoefficient / Power(reynolds, 0.25) + 1.0 / (transversePitchRatio * transversePitchRatio) * (1.0 / coil.rowCount - 0.1);
						laminarPart = laminarCoefficient / reynolds;
						tubeFriction = laminarPart + turbulentPart * (1.0 - System.Math.Exp(-(reynolds + 200.0) / 1000.0));
					}

					// Tube-bank loss f·n·ρ·v²/(2ψ²); unlike the fin loss, it is not scaled by
					// factorPressureDrop.
					interval[hi - 1].dPAirTube = tubeFriction * coil.rowCount * density * Power(faceVelocity, 2) / (freeAreaRatio * freeAreaRatio * 2.0);
					// Empirical hydraulic diameter of the fin channel, built from the fin gap and
					// the tube diameter.
					double channelDiameter = 1.8 * (coil.finPitch - finTotalThickness) + 0.1 * coil.tubeDiameter.OuterDiameter;
					double finSpacingRatio = (coil.finPitch - finTotalThickness) / (coil.geometryType.XT - coil.tubeDiameter.OuterDiameter);
					double channelShapeFactor = 0.84 + 0.66 * System.Math.Exp(-finSpacingRatio / 0.33);
					double channelReynolds = faceVelocity * channelDiameter * density / (viscosity * freeAreaRatio);
					// Wall roughness of 0.078 mm, expressed in metres.
					double roughness = Power(10.0, -3) * 0.078;
					double laminarFriction = channelShapeFactor * 64.0 / channelReynolds;
					double roughFriction = Power((2 * System.Math.Log10(channelDiameter / roughness) + 1.14), -2.0);
					double friction = 0.03;
					double previousFriction = 0.03;
					// Colebrook equation solved by fixed-point iteration from 0.03, stopping when
					// the change falls below 0.001 or after 100 passes.
					for (int hii = 0; hii < 100; hii++)
					{
						double colebrookArgument = 2.51 / (channelReynolds * Power(friction, 0.5)) + roughness / (3.71 * channelDiameter);
						friction = Power((-2 * System.Math.Log10(colebrookArgument)), -2.0);
						if (System.Math.Abs(previousFriction - friction) < 0.001)
						{
							break;
						}

						previousFriction = friction;
					}

					double maxFriction = System.Math.Max(friction, laminarFriction);
					// The fin friction is the largest of the Colebrook, the shape-corrected
					// laminar and the fully rough values.
					double finFriction = System.Math.Max(maxFriction, roughFriction);
					double finLossCoefficient = 0;
					if (coil.geometry.TubePattern == Selleno.LordeRio.CoilNEW.Database.TubePatternType.Inline)
					{
						// An entrance loss of 0.25 plus channel friction over the coil depth; the
						// staggered pattern multiplies the friction term by 2/√3.
						finLossCoefficient = 0.25 + finFriction * coil.geometryType.XL / channelDiameter;
					}
					else
					{
						finLossCoefficient = 0.25 + 2.0 / Power(3.0,0.5) * (coil.geometryType.XL * finFriction) / channelDiameter;
					}

					interval[hi - 1].dPAirFin = coil.factorPressureDrop * finLossCoefficient * coil.rowCount * density * (Power(faceVelocity, 2.0) / (freeAreaRatio * freeAreaRatio * 2.0));
					interval[hi - 1].dPair = interval[hi - 1].dPAirFin + interval[hi - 1].dPAirTube;
					interval[hi - 1].dPAirDry = interval[hi - 1].dPair;

				}

				// Each interval's drops are weighted by its area from HeaterTotalValues, then
				// divided by the total required surface.
				for (int hi = 0; hi < (NrOfIntervals); hi++)
				{
					totals.dPAirTubeArea = totals.dPAirTubeArea + interval[hi].dPAirTube * interval[hi].area;
					totals.dPAirFinArea = totals.dPAirFinArea + interval[hi].dPAirFin * interval[hi].area;
					totals.dPAirArea = totals.dPAirArea + interval[hi].dPair * interval[hi].area;
					totals.dPAirDryArea = totals.dPAirDryArea + interval[hi].dPAirDry * interval[hi].area;
				}

				double tubePressureDrop = totals.dPAirTubeArea / totals.requiredSurface;
				double finPressureDrop = totals.dPAirFinArea / totals.requiredSurface;
				dryPressureDrop = totals.dPAirDryArea / totals.requiredSurface;
				pressureDrop = totals.dPAirArea / totals.requiredSurface;
				// For these geometry IDs, the drop is raised by a multiplier that grows with fin
				// pitch. For example, a pitch of 0.004 falls under the 5 mm threshold and gets
				// 1.17165.
				if (coil.geometry.ID == 60 || coil.geometry.ID == 61 || coil.geometry.ID == 41 || coil.geometry.ID == 42)
				{
					if (coil.finPitch < 0.003)
					{
						pressureDrop = pressureDrop * 1.16;
					}
					else if (coil.finPitch < 0.005)
					{
						pressureDrop = pressureDrop * 1.17165;
					}
					else if (coil.finPitch < 0.008)
					{
						pressureDrop = pressureDrop * 1.1952365;
					}
					else
					{
						pressureDrop = pressureDrop * 1.2;
					}
				}
			}
			else if ((coil.fin.type == Database.FinType.Louvred))
			{
				double louvrePitch = 0;
				double louvreHeight = 0;
				// Louvre pitch and height are set only for these three geometry names; any other
				// name leaves both at zero.
				if (coil.geometryType.name == "F25x22")
				{
					louvrePitch = 0.0018;
					louvreHeight = 0.00216;
				}
				else if (coil.geometryType.name == "F32x28")
				{
					louvrePitch = 0.00225;
					louvreHeight = 0.0012;
				}
				else if (coil.geometryType.name == "F38x33")
				{
					louvrePitch = 0.0035;
					louvreHeight = 0.00171;
				}

				double flowDepth = coil.geometryType.XL;
				double louvreAngle = 30;
				double finGap = coil.geometryType.XT - coil.tubeDiameter.OuterDiameter;
				double finDepth = coil.geometryType.XL;
				double collarDiameter = coil.tubeDiameter.OuterDiameter + 2 * coil.finThickness;
				// Reynolds number on the collar diameter, which is the tube plus two fin
				// thicknesses, from the inlet air velocity and properties.
				double reynolds = air.i.v * collarDiameter * air.i.rho / air.i.mu;
				double frictionFactor = 0;
				double correctionFactor = 1;
				// The row correction applies only to this name with 2 or 3 rows; every other case
				// keeps 1.
				if (coil.geometryType.name == "F32x28")
				{
					if (coil.rowCount == 2)
					{
						correctionFactor = 0.88;
					}
					else if (coil.rowCount == 3)
					{
						correctionFactor = 0.9;
					}
				}

				// A single row uses its own correlation; two or more rows use the multi-row form,
				// with the row count as a factor.
				if (coil.rowCount == 1)
				{
					double exponentF1 = 0.1691 + 4.4118 * Power((coil.finPitch / coil.geometryType.XL), (-0.3)) * Power((louvreHeight / louvrePitch), (-2.0)) * System.Math.Log((coil.geometryType.XL / coil.geometryType.XT)) * Power((coil.finPitch / coil.geometryType.XT), 3);
					double exponentF2 = -2.6642 - 14.3809 / (System.Math.Log((reynolds)));
					double exponentF3 = -0.6816 * System.Math.Log((coil.finPitch / coil.geometryType.XL));
					double exponentF4 = 6.4668 * Power((coil.finPitch / coil.geometryType.XT), 1.7) * System.Math.Log(coil.areaRatio);
					frictionFactor = 0.00317 * Power(reynolds, exponentF1) * Power((coil.finPitch / coil.geometryType.XL), exponentF2) * Power((coil.tubeDiameterHydraulicAirSide / collarDiameter), exponentF3) * Power((louvreHeight / louvrePitch), exponentF4) * Power((System.Math.Log(coil.areaRatio)), (-6.0483));
				}
				else
				{
					double exponentF1 = 0.1395 - 0.0101 * (Power((coil.finPitch / coil.geometryType.XL), 0.58)) * (Power((louvreHeight / louvrePitch), (-2.0))) * System.Math.Log(coil.areaRatio) * Power((coil.geometryType.XL / coil.geometryType.XT), 1.9);
					double exponentF2 = -6.4367 / System.Math.Log((reynolds));
					double exponentF3 = 0.07191 * System.Math.Log((reynolds));
					double exponentF4 = -2.0585 * Power((coil.finPitch / coil.geometryType.XT), 1.67) * System.Math.Log((reynolds));
					double exponentF5 = 0.1036 * System.Math.Log((coil.geometryType.XL / coil.geometryType.XT));
					frictionFactor = 0.06393 * Power((reynolds), exponentF1) * Power((coil.finPitch / collarDiameter), exponentF2) * Power((coil.tubeDiameterHydraulicAirSide / collarDiameter), exponentF3) * Power((louvreHeight / louvrePitch), exponentF4) * Power(coil.rowCount, exponentF5) * Power((System.Math.Log(reynolds) - 4), -1.093);
				}

				frictionFactor = frictionFactor * correctionFactor;
				double massFlux = air.mf / coil.faceAreaMinimal;
				// Δp = f·G²·A_ext/(2ρ·A_min), where G is the mass flux through the minimal free
				// area.
				pressureDrop = frictionFactor * massFlux * massFlux * coil.externalAreaTotal / (2.0 * air.i.rho * coil.faceAreaMinimal);
				dryPressureDrop = pressureDrop;
			}
			return pressureDrop;
		}

	}
}
