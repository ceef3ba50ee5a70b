/*
 * Helpers for a step-by-step cooler calculation that splits the coil into NrOfIntervals intervals,
 * bounded by NrOfIntervals + 1 points, with point 0 at the air inlet and the fluid entering at the
 * last point. CoolerPointTemperature spreads temperatures over the points. TotalValuesAndLMTD
 * turns per-interval heat and U into interval areas and coil totals.
 * StepByStepEstimateAirOutletTemperature moves the guessed air outlet temperature from the surface
 * reserve, keeping its search state in the EstimationInformation object between calls. The
 * air-side pressure drop weights each interval by the area and required surface written by
 * TotalValuesAndLMTD, so it needs that method to have run first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Selleno.LordeRio
{
	public partial class CoilNEW : Coil_Interface
	{
		/// <summary>
		/// Maps the numeric fluid code to a property-library fluid. Codes with no case throw
		/// CalterexException, carrying the code as the message argument.
		/// </summary>
		private static RefpropInterpolation.Fluid GetFluidName(int FluidID)
		{
			// Every case assigns this again and the default throws, so this first value is only
			// ever the result for code 0.
			RefpropInterpolation.Fluid fluidName = RefpropInterpolation.Fluid.Water;
			switch (FluidID)
			{
				// The codes are sparse; any gap, such as 1 to 5, falls to the default and throws.
				case 0:
					// Water
					fluidName = RefpropInterpolation.Fluid.Water;
					break;
				case 6:
					fluidName = RefpropInterpolation.Fluid.CO2;
					break;
				case 7:
					fluidName = RefpropInterpolation.Fluid.Ammonia;
					break;
				case 8:
					fluidName = RefpropInterpolation.Fluid.Propane;
					break;
				case 9:
					fluidName = RefpropInterpolation.Fluid.Propylene;
					break;
				case 16:
					fluidName = RefpropInterpolation.Fluid.R124;
					break;
				case 17:
					fluidName = RefpropInterpolation.Fluid.R125;
					break;
				case 19:
					fluidName = RefpropInterpolation.Fluid.R134A;
					break;
				case 20:
					fluidName = RefpropInterpolation.Fluid.R22;
					break;
				case 21:
					fluidName = RefpropInterpolation.Fluid.R227EA;
					break;
				case 22:
					fluidName = RefpropInterpolation.Fluid.R23;
					break;
				case 23:
					fluidName = RefpropInterpolation.Fluid.R401A;
					break;
				case 25:
					fluidName = RefpropInterpolation.Fluid.R402A;
					break;
				case 28:
					fluidName = RefpropInterpolation.Fluid.R404A;
					break;
				case 29:
					fluidName = RefpropInterpolation.Fluid.R407A;
					break;
				case 30:
					fluidName = RefpropInterpolation.Fluid.R407C;
					break;
				case 31:
					fluidName = RefpropInterpolation.Fluid.R408A;
					break;
				case 32:
					fluidName = RefpropInterpolation.Fluid.R409A;
					break;
				case 34:
					fluidName = RefpropInterpolation.Fluid.R410A;
					break;
				case 41:
					fluidName = RefpropInterpolation.Fluid.R417A;
					break;
				case 44:
					fluidName = RefpropInterpolation.Fluid.R422A;
					break;
				case 47:
					fluidName = RefpropInterpolation.Fluid.R422D;
					break;
				case 53:
					fluidName = RefpropInterpolation.Fluid.R502;
					break;
				case 56:
					fluidName = RefpropInterpolation.Fluid.R507A;
					break;
				case 58:
					fluidName = RefpropInterpolation.Fluid.R508B;
					break;
				case 60:
					fluidName = RefpropInterpolation.Fluid.R245fa;
					break;
				case 64:
					fluidName = RefpropInterpolation.Fluid.Butane;
					break;
				case 65:
					fluidName = RefpropInterpolation.Fluid.R407F;
					break;
				case 66:
					fluidName = RefpropInterpolation.Fluid.R32;
					break;
				case 67:
					fluidName = RefpropInterpolation.Fluid.WaterSteam;
					break;
				default:
                    List<string> msgs = new List<string>();
				    msgs.Add(FluidID.ToString());
					throw new CalterexException(Language.Message.ER_FORCER_UNKNOWNMEDIUM, msgs, 31);
			}

			return fluidName;
		}
		/// <summary>
		/// Fills air and fluid temperatures at the inner points from the inlet and outlet values
		/// already in point 0 and point NrOfIntervals. It also writes each point's dtx, trx and
		/// trx_humidityS. The last point comes out equal to its outlet values, so the ends are
		/// kept.
		/// </summary>
		private void CoolerPointTemperature(
			Air air,
			PointData[] point,
			IntervalData[] interval,
			int NrOfIntervals)
		{
			int LastPoint = NrOfIntervals;
			double dtxOut = point[LastPoint].air.T - point[LastPoint].fluid.T;
			double dtya = point[0].air.T - point[LastPoint].air.T;
			double dtyf = point[0].fluid.T - point[LastPoint].fluid.T;
			double dtx = point[0].air.T - point[0].fluid.T;
			double dtmx = 0; // mean dt for the whole cooler
			// A log-mean difference is only taken when the end differences differ by more than 0.1
			// K; otherwise the inlet difference stands in and the profile below is linear.
			if (Math.Abs(dtx - dtxOut) > 0.1)
				dtmx = (dtx - dtxOut) / Math.Log(dtx / dtxOut); 
			else
				dtmx = dtx;

			// Because dtya - dtyf equals dtx - dtxOut, this is 1 / ln(dtx / dtxOut). For dtx 20
			// and dtxOut 5 it gives 0.721.
			double Csmin = dtmx / (dtya - dtyf);
			// The zero is replaced so that -raport / Csmin below never divides by zero.
			if (Csmin==0)
			{
				Csmin = 1;
            }

			point[0].dtx = dtx;
			// trx lies between fluid and air, at fraction kge of the difference above the fluid
			// temperature.
			point[0].trx = point[0].fluid.T + interval[0].kge * dtx;

			// Pws is given the temperature in kelvin. Its result and the atmospheric pressure give
			// the humidity value stored for trx.
			double partialPressure = AirCalculations.Pws(point[0].trx + 273.15);
			point[0].trx_humidityS = AirCalculations.w(partialPressure, air.Patmosphere);
			
			for (int i = 1; i < NrOfIntervals + 1; i++)
			{
				// raport is the fraction of the coil passed at point i, from 1/N up to 1.
				double raport = (double)i * (1 / (double)NrOfIntervals);
				double dtaX = 0;
				double dtfX = 0;
				if (Math.Abs(dtx - dtxOut) > 0.1)
				{
					// This is dtx * (dtxOut/dtx)^raport. With dtx 20, dtxOut 5 and two intervals,
					// the middle point gets 20 * exp(-0.5/0.721) = 10, and the last point gets 5.
					point[i].dtx = dtx * Math.Exp(-raport / Csmin);
					// The totals are scaled so that at raport 1 the factor (1 - e^(-1/Csmin))
					// cancels, and dtaX and dtfX reach dtya and dtyf exactly.
					double dtaTotal = dtya / (1 - Math.Exp(-1.0 / Csmin));
					double dtfTotal = dtyf / (1 - Math.Exp(-1.0 / Csmin));

					dtaX = dtaTotal * (1 - Math.Exp(-(raport / Csmin)));
					dtfX = dtfTotal * (1 - Math.Exp(-(raport / Csmin)));
				}
				else
				{
					point[i].dtx = dtx;
					dtaX = raport * dtya;
					dtfX = raport * dtyf;
				}

				point[i].air.T = point[0].air.T - dtaX;
				point[i].fluid.T = point[0].fluid.T - dtfX;
				// Point i takes kge from the interval that ends at it, interval i - 1.
				point[i].trx = point[i].fluid.T + interval[i - 1].kge * point[i].dtx;

				partialPressure = AirCalculations.Pws(point[i].trx + 273.15);
				point[i].trx_humidityS = AirCalculations.w(partialPressure, air.Patmosphere);
			}
		}

		/// <summary>
		/// Sums per-interval results into totals, then sizes each interval. It needs qtotal, U and
		/// kge on every interval and the end temperatures on the points. It writes TfluidCorrected,
		/// dtmx and area back into the point and interval arrays.
		/// </summary>
		private void TotalValuesAndLMTD(
			int NrOfIntervals,
			PointData[] point,
			IntervalData[] interval,
			Air air,
			Mixture fluid,
			CoilProperties coil,
			TotalData totals)
		{
			//totals
			totals.requiredSurface = 0;
			totals.UArea = 0;
			totals.q = 0;
			totals.qFrost = 0;
			totals.qlatent = 0;
			totals.qsensible = 0;
			totals.condensingFlow = 0;
			totals.LMTDArea = 0;
			totals.mFrost = 0;
			totals.kgeTotal = 0;

			//total power
			for (int i = 0; i < NrOfIntervals; i++)
			{
				// Heat, condensation and frost flows are plain sums over the intervals; areas are
				// summed later, once they are known.
				totals.q = totals.q + interval[i].qtotal;
				totals.qlatent = totals.qlatent + interval[i].qlatent;
				totals.qsensible = totals.qsensible + interval[i].qsensible;
				totals.qFrost = totals.qFrost + interval[i].qFrost;
				totals.condensingFlow = totals.condensingFlow + interval[i].mcondensation;
				totals.mFrost = totals.mFrost + interval[i].mFrost;
			}

            // corrected fluid temperature
			point[0].TfluidCorrected = point[0].fluid.T;
			for (int i = 1; i < NrOfIntervals + 1; i++)
			{
				// The fluid temperature change is shared out in proportion to each interval's
				// heat. For end temperatures 12 and 7 and heats of 60 and 40 out of 100, the
				// corrected values are 12, 9 and 7. This needs totals.q to be nonzero.
				point[i].TfluidCorrected = point[i - 1].TfluidCorrected -
					(point[0].fluid.T - point[NrOfIntervals].fluid.T) * (interval[i - 1].qtotal /
					totals.q);
			}

            for (int i = 1; i < NrOfIntervals + 1; i++)
			{
				// Despite the names, dtaX is the air-to-fluid difference at the start point of
				// interval i-1 and dtfX the difference at its end point.
				double dtaX = Math.Abs(point[i - 1].air.T - point[i - 1].TfluidCorrected);
				double dtfX = Math.Abs(point[i].air.T - point[i].TfluidCorrected);
				if (Math.Abs(dtaX - dtfX) > 1e-6)
				{
					// Log-mean difference per interval; for 10 and 5 it is 5 / ln 2 = 7.21 K.
					// Nearly equal ends fall back to the start difference to avoid 0/0.
					interval[i - 1].dtmx = (dtaX - dtfX) / Math.Log(dtaX / dtfX);
				}
				else
				{
					interval[i - 1].dtmx = dtaX;
				}
				// Area needed for the interval's heat at its U and mean difference.
				interval[i - 1].area = interval[i - 1].qtotal / ((interval[i - 1].U) * (interval[i - 1].dtmx));
			}

            // totals ----------

            // mean temperature difference
		    double dtmxTotal = 0;
            for (int i = 0; i < NrOfIntervals; i++)
			{
				// UArea and requiredSurface are plain sums; kgeTotal is summed weighted by area
				// and then divided by the total area.
				totals.UArea = totals.UArea + interval[i].area * interval[i].U;
				totals.requiredSurface = totals.requiredSurface + interval[i].area;
				totals.kgeTotal = totals.kgeTotal + interval[i].kge * interval[i].area;
				dtmxTotal = dtmxTotal + interval[i].area * interval[i].dtmx;
			}
			// U becomes the area-weighted mean of the interval U values.
			totals.U = totals.UArea / totals.requiredSurface;
			totals.kgeTotal = totals.kgeTotal / totals.requiredSurface;
		}

        /// <summary>
        /// Sets the next guess of the air outlet temperature, point[LastPoint].air.T, from the
        /// current surface reserve. In the MassFlow and VolumetricFlow modes it also recomputes the
        /// fluid outlet temperature. previous carries the search bracket, the last guess, epsilon
        /// and the reserve from call to call.
        /// </summary>
        private void StepByStepEstimateAirOutletTemperature(
            int iterationCount,
            int NrOfIntervals,
            double surfaceReserve,
            PointData[] point,
            Air air,
            Mixture fluid,
            CoilProperties coil,
            TotalData totals,
            EstimationInformation previous,
            TemperatureControl control)
        {
            int LastPoint = NrOfIntervals;
			double epsilon = 1;
			// In the flow modes the fluid flow is given, so the outlet state is found with
			// epsilon-NTU on every call rather than by search.
			bool leavingConditionSimulation = fluid.CalculationMode == FluidCalculationMode.MassFlow || fluid.CalculationMode == FluidCalculationMode.VolumetricFlow;

			// A reserve above 0.05 makes the current outlet the new upper bound, and one below
			// -0.05 makes it the new lower bound. The bracket only narrows, because the outlet
			// must already lie inside it.
			if (surfaceReserve > 0.05 && point[LastPoint].air.T < previous.Tmax && point[LastPoint].air.T > previous.Tmin)
				previous.Tmax = point[LastPoint].air.T;
			else if (surfaceReserve < -0.05 && point[LastPoint].air.T > previous.Tmin && point[LastPoint].air.T < previous.Tmax)
				previous.Tmin = point[LastPoint].air.T;

            bool IsTheoraticalTempLimit = false;
            if (control.CheckForTheoMaxMin)
            {
				// The flag is passed by value, so it is worked out again below from the control
				// flags that the call sets.
				CheckForTemperatureLimitsCooler(fluid, point, control, previous, surfaceReserve, IsTheoraticalTempLimit,
                    NrOfIntervals, leavingConditionSimulation);
                IsTheoraticalTempLimit = (control.AirOutTempNearTheoMin && control.PositiveSR) ||
                    (control.AirOutTempNearTheoMax && control.NegativeSR);
            }


            // The epsilon-NTU estimate runs in the flow modes and on the first iteration, unless
            // the outlet was just pinned near a theoretical limit.
            if ((leavingConditionSimulation || iterationCount < 1) && (!IsTheoraticalTempLimit))
			{
			    double corrSR = 10;
			    // After more than 10 iterations, this records the smallest positive reserve and
			    // the negative reserve closest to zero, each with the epsilon of the previous call
			    // that produced it.
			    if (iterationCount > corrSR)
			    {
			        if (surfaceReserve > 0 && surfaceReserve < previous.MinPozitiveSR)
			        {
			            previous.eps_atMinPozitiveSR = previous.epsilon;
			            previous.MinPozitiveSR = surfaceReserve;
			        }
			        else if (surfaceReserve < 0 && surfaceReserve > previous.MaxNegaticeSR)
			        {
			            previous.eps_atMaxNegaticeSR = previous.epsilon;
			            previous.MaxNegaticeSR = surfaceReserve;
			        }
			    }

                const double coefficient_min = 0.0001;
			    const double coefficient_max = 0.1;
			    // The epsilon step is 10 % of the coil's reserve, kept within 0.0001 to 0.1. A
			    // reserve of 0.3 gives 0.03, and a reserve of 2 is clamped to 0.1.
			    double coefficient = Math.Abs(coil.surfaceReserve) * 0.1;
			    if (coefficient < coefficient_min)
			    {
			        coefficient = coefficient_min;
			    }
			    if (coefficient > coefficient_max)
			    {
			        coefficient = coefficient_max;
			    }
                double dt_plus = 1 * coefficient;
				double dt_minus = -1 * coefficient;

				double dH_air_in = point[0].air.H;
				double dH_air_out = point[NrOfIntervals].air.H;
				// Air capacity rate uses an effective specific heat: the enthalpy drop over the
				// temperature drop across the coil.
				double HairInOut = (dH_air_in - dH_air_out) / (point[0].air.T - point[LastPoint].air.T);
				double fairrate = air.mf * HairInOut;
				double Cpf = (point[0].fluid.Cp + point[LastPoint].fluid.Cp) / 2.0;
				double fluidRate = fluid.mf * Cpf;
				double Cmax = Math.Max(fairrate, fluidRate);
				double Cmin = Math.Min(fairrate, fluidRate);

				double Csmin = Cmin / Cmax;
				double Csmax = 1;
				// NTU is based on the air capacity rate, not on Cmin.
				double NTU = (totals.U * coil.externalAreaTotal) / (fairrate);

				// For the first 10 iterations epsilon comes from the counterflow formula,
				// switching to NTU/(1+NTU) when the capacity ratio is 1. For NTU 2 and ratio 0.5
				// it gives 0.632 / 0.816 = 0.775.
				if (iterationCount < corrSR)
				{
				    if (Csmin < Csmax)
						epsilon = (1 - Math.Exp(-NTU * (1 - Csmin))) / (1 - Csmin * Math.Exp(-NTU * (1 - Csmin)));
					else
						epsilon = NTU / (1 + NTU);

                }
				else
				{
					// From iteration 10 on, a sign change of the coil reserve with both recorded
					// epsilons set bisects between them. Otherwise a positive reserve raises
					// epsilon by one step and a negative reserve lowers it.
					if ((previous.surfaceReserve < 0 && coil.surfaceReserve > 0 || previous.surfaceReserve > 0 && coil.surfaceReserve < 0) &&
                        (previous.eps_atMaxNegaticeSR != 0 && previous.eps_atMinPozitiveSR != 0))
						epsilon = (previous.eps_atMinPozitiveSR + previous.eps_atMaxNegaticeSR) / 2.0;
					else
					{
						if (surfaceReserve > 0)
							epsilon = previous.epsilon + dt_plus;
						else
							epsilon = previous.epsilon + dt_minus;
					}
				}

			    // Epsilon is capped at eps_max, and the control flag records that the cap was hit.
			    if (epsilon >= control.eps_max)
				{
					epsilon = control.eps_max;
                    control.EpsilonNearTheoMax = true;

				}

				// dQ is the largest possible heat, Cmin times the difference between air inlet and
				// fluid inlet temperature.
				double dQ = Cmin * (point[0].air.T - point[LastPoint].fluid.T);
				double QE = epsilon * dQ;
				// previous.T keeps the old guess before it is overwritten, for the secant step on
				// later calls.
				previous.T = point[LastPoint].air.T;

				// For an air rate of 2 kW/K and QE of 20 kW, an inlet at 30 C gives an outlet at
				// 20 C.
				point[LastPoint].air.T = -QE / fairrate + point[0].air.T;
				if (leavingConditionSimulation)
				{
					// The fluid leaves at point 0, warmed by QE over its capacity rate.
					point[0].fluid.T = QE / (fluid.mf * Cpf) + point[LastPoint].fluid.T;
					fluid.o.T = point[0].fluid.T;

					// Up to 10 passes refresh the outlet Cp at the new outlet temperature and
					// recompute that temperature from the mean of inlet and outlet Cp. The loop
					// stops once a pass changes it by less than 0.01 K.
					for (int i = 0; i < 10; i++)
					{
						double previousOutTemp = point[0].fluid.T;
						point[0].fluid.Cp = FluidMixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, point[0].fluid.T_K, FluidMixtures.Variable.Cp);
						fluid.o.Cp = point[0].fluid.Cp;
						double Cpfc = (fluid.i.Cp + fluid.o.Cp) / 2.0;

						fluid.o.T = fluid.i.T + (QE / (fluid.mf * Cpfc)); 
						point[0].fluid.T = fluid.o.T;
					    
						if (Math.Abs(previousOutTemp - point[0].fluid.T) < 0.010)
						{
							break;
						}
					}
				}
			}
			else if (!IsTheoraticalTempLimit)
			{
				// Outside the flow modes, after the first iteration, the outlet is searched by
				// secant steps on the surface reserve. An unchanged guess is nudged 0.5 K upward
				// so the next secant has two distinct points.
				if (previous.T != point[LastPoint].air.T)
				{
					// Near zero reserve, if the outlet temperature and the reserve moved in
					// opposite directions, a damped step replaces the secant. The new guess lies
					// one third of the way toward Tmax, and the bracket tightens on the current
					// value.
					if (surfaceReserve <= 0.1 && surfaceReserve >= -0.1 &&
                        ((previous.T > point[LastPoint].air.T && previous.surfaceReserve < surfaceReserve) ||
                        (previous.T < point[LastPoint].air.T && previous.surfaceReserve > surfaceReserve)))
					{
						double internal_temperature = point[LastPoint].air.T;
						point[LastPoint].air.T = ((double)1 / (double)3) * previous.Tmax + ((double)2 / (double)3) * point[LastPoint].air.T;
						previous.T = internal_temperature;
						if (surfaceReserve < 0 && internal_temperature > previous.Tmin)
							previous.Tmin = internal_temperature;
						else if (surfaceReserve > 0 && internal_temperature < previous.Tmax)
							previous.Tmax = internal_temperature;
					}
					else
					{
						double dSr = previous.surfaceReserve - surfaceReserve;
						double internal_temp = point[LastPoint].air.T;
						double dT = previous.T - internal_temp;
						// This is the secant root. For previous T 20 C with reserve 0.2 and
						// current T 18 C with reserve -0.1, the new guess is 20 - 0.2 * 2 / 0.3 =
						// 18.67 C.
						point[LastPoint].air.T = previous.T - previous.surfaceReserve * dT / dSr;

						previous.T = internal_temp;
					}
				}
				else
				{
					previous.T = point[LastPoint].air.T;
					point[LastPoint].air.T = point[LastPoint].air.T + 0.5;
				}
			}

            // adjust the values
            if (!IsTheoraticalTempLimit && !leavingConditionSimulation)
			{
				// A guess beyond a bound is pulled back to the midpoint of the last guess and that
				// bound, or to the middle of the bracket when the last guess was outside too.
				if (point[LastPoint].air.T > previous.Tmax && previous.T < previous.Tmax)
				{
					point[LastPoint].air.T = (previous.T + previous.Tmax) / 2.0;
				}
				else if (point[LastPoint].air.T < previous.Tmin && previous.T > previous.Tmin)
				{
					point[LastPoint].air.T = (previous.T + previous.Tmin) / 2.0;
				}
				else if (point[LastPoint].air.T < previous.Tmin || point[LastPoint].air.T > previous.Tmax)
				{
                    point[LastPoint].air.T = (previous.Tmax + previous.Tmin) / 2.0;
                }
			}
			// These are stored last because the checks above read the previous call's epsilon and
			// reserve.
			previous.epsilon = epsilon;
			previous.surfaceReserve = surfaceReserve;
		}

		/// <summary>
		/// Raises flags when the outlet lies within 5 % of the theoretical span of either limit,
		/// and when the current and previous reserves share a sign. It pins the outlet just inside
		/// a limit when the reserve pushes toward it. For limits of 5 C and 25 C the band is 1 K at
		/// each end.
		/// </summary>
		private void CheckForTemperatureLimitsCooler(Mixture fluid, PointData[] point, TemperatureControl control,
			EstimationInformation previous, double surfaceReserve, bool IsTheoraticalTempLimit, int NrOfIntervals, bool IsWithflow)
		{
			double delta = control.MaxT_Theoretical - control.MinT_Theoretical;
			control.AirOutTempNearTheoMax = point[NrOfIntervals].air.T > control.MaxT_Theoretical - delta * 0.05;
			control.AirOutTempNearTheoMin = point[NrOfIntervals].air.T < control.MinT_Theoretical + delta * 0.05;
			control.PositiveSR = (previous.surfaceReserve > 0 && surfaceReserve > 0);
			control.NegativeSR = (previous.surfaceReserve < 0 && surfaceReserve < 0);

		    if (control.AirOutTempNearTheoMin && control.PositiveSR && control.CheckForTheoMaxMin)
			{
				previous.T = point[NrOfIntervals].air.T;
                // The offset above the minimum is 0.01 K when that minimum is above the fluid
                // inlet temperature, and 0.1 K otherwise.
                if (control.MinT_Theoretical > fluid.i.T)
					point[NrOfIntervals].air.T = control.MinT_Theoretical + 0.01;
                else
					point[NrOfIntervals].air.T = control.MinT_Theoretical + 0.1;
				IsTheoraticalTempLimit = true;
			}
			else if (control.AirOutTempNearTheoMax && control.NegativeSR && control.CheckForTheoMaxMin)
			{
				previous.T = point[NrOfIntervals].air.T;
				point[NrOfIntervals].air.T = control.MaxT_Theoretical - 0.1;
				IsTheoraticalTempLimit = true;
			}
		}

		//air pressure drop
		private double StepByStepCoolerAirSidePressureDrop(int NrOfIntervals, PointData[] point, IntervalData[] interval, Air air,
			CoilProperties coil, TotalData totals, bool DryConditions)
		{
			//total losses
			totals.dPAirTubeArea = 0;
			// Computes air pressure drop per interval, as a tube-bank part plus a fin part with a
			// wet-coil factor. It returns the area-weighted mean over the coil, using areas from
			// TotalValuesAndLMTD. The totals also keep tube, fin, wet and dry sums.
			totals.dPAirFinArea = 0;
			totals.dPAirArea = 0;
			totals.dPAirDryArea = 0;
            // Coating counts on both fin faces. somega is the free-flow fraction; for XT 25 mm,
            // tube 10 mm, pitch 2.5 mm and fin 0.15 mm it is 0.6 * 0.94 = 0.564.
            double FinThickness = coil.finThickness + 2 * coil.finCoatingThickness;
            double somega = (coil.geometryType.XT - coil.tubeDiameter.OuterDiameter) / coil.geometryType.XT * (coil.finPitch - FinThickness) / coil.finPitch;
			double Dt = coil.geometryType.XT / coil.tubeDiameter.OuterDiameter;
			double Dl = coil.geometryType.XL / coil.tubeDiameter.OuterDiameter;

			double A1 = 0;
			double A2 = 0;
			double A3 = 0;
			double Ax = 0;
			double Bx = 0;
			double Cx = 0;
			double Qx = 0;

			for (int i = 1; i < NrOfIntervals + 1; i++)
			{
				double MeanAirTemperatureInRange = (point[i].air.T_K + point[i - 1].air.T_K) / 2;
				double MeanAirHumidityInRange = (point[i - 1].air.w + point[i].air.w) / 2;
				double MeanTempInRange = MeanAirTemperatureInRange;

				// The liquid properties below are read no lower than 273.17 K; the air properties
				// use the unclamped mean.
				if (MeanAirTemperatureInRange < 273.17)
				{
					MeanTempInRange = 273.17;
				}
				FluidMixtures.MixtureData mixture = new FluidMixtures.MixtureData();
				mixture.T = MeanTempInRange - 273.15;
				FluidMixtures.GetMixtureDataAllVariables(0, 0, mixture);
				RefpropInterpolation.RefrigerantData air_parameters = new RefpropInterpolation.RefrigerantData();
				air_parameters.T = MeanAirTemperatureInRange - 273.15;
                air_parameters.P = air.Patmosphere;

				refpropObject.TemperaturePressure(1, air_parameters);

				// The effective specific heat is the enthalpy drop over the temperature drop of
				// this interval.
				double DeltaH = (point[i - 1].air.H - point[i].air.H) / (point[i - 1].air.T - point[i].air.T);
				double AirKinematicViscosity = air_parameters.mu;
				double rho = air_parameters.rho * (1 + MeanAirHumidityInRange);
				double AirConductivity = air_parameters.k;

				if (interval[i - 1].condensation == true)
				{
					// With condensation, Cp, viscosity, density and conductivity are blended
					// toward the fluid-0 values by the humidity removed in the interval.
					double wDeltaInInterval = point[i - 1].air.w - point[i].air.w;

					DeltaH = DeltaH * (1 - wDeltaInInterval) + mixture.Cp * wDeltaInInterval;
					AirKinematicViscosity = AirKinematicViscosity * (1 - wDeltaInInterval) + mixture.mu * wDeltaInInterval;

					double xWater = wDeltaInInterval / mixture.rho / ((1 - wDeltaInInterval) / rho + wDeltaInInterval / mixture.rho);
					rho = (1 - xWater) * (point[i].air.rho) + xWater * mixture.rho;

					double x = 1;

				    const double coeff_K = 0.04;
				    double CwK = x * coeff_K;
					// The conductivity weight saturates at 0.04. For a removed humidity of 0.004
					// it is 0.04 * (1 - e^-1) = 0.025.
					double dCwK = CwK * (1 - Math.Exp(-(wDeltaInInterval / 0.004)));

					AirConductivity = AirConductivity * (1 - dCwK) + mixture.K * dCwK;
				}


				double Pr = ((AirKinematicViscosity * DeltaH) / (AirConductivity));


				double massFlowOfDryAir = air.mf * (1 + MeanAirHumidityInRange);

				double AirSpeed = 0;
				// Face velocity is volume flow over face area. Re uses the tube outer diameter and
				// the speed in the free-flow section, which is face speed over somega.
				AirSpeed = (massFlowOfDryAir / rho) / (coil.faceAreaTotal);

				double Re = (AirSpeed * rho * (coil.tubeDiameter.OuterDiameter)) / (somega * AirKinematicViscosity);


				// The tube-bank coefficient uses separate correlations for inline and staggered
				// rows; both share the Bx row-count term and A1 / Re.
				if (coil.geometry.TubePattern == Database.TubePatternType.Inline)
				{
					double A11 = Power(1 - (0.94 / Dl), 0.6);
					double A12 = Power(Dt - 0.85, 1.3);
					double A13 = Power(10, (0.47 * (Dl / Dt - 1.5)));

					A3 = 0.03 * (Dt - 1) * (Dl - 1);

                    A2 = (0.22 + 1.2 * (A11 / A12)) * A13;

					Ax = (A3 + A2) / (Power(Re, 0.1 * Dl / Dt));
					Bx = (1 / (Dt * Dt)) * (1.0 / coil.rowCount - 0.1);
				}
				else
				{
				    double A12 = 1.2 / Power(Dt - 0.85, 1.08);
					double A13 = 0.4 * Power(Dl / Dt - 1, 3);
					double A14 = 0.01 * Power(Dt / Dl - 1, 3);

					A2 = 2.5 + A12 + A13 - A14;

					Ax = A2 / Power(Re, 0.25);
					Bx = (1 / (Dt * Dt)) * (1.0 / coil.rowCount - 0.1);
				}

				A1 = (280 * pi * (0.75 + Power((Power(Dl, 0.5) - 0.6), 2))) / (Power(Dt, 1.6) * (4 * Dt * Dl - pi));
				
			    Qx = A1 / Re;
				if (coil.geometry.TubePattern == Database.TubePatternType.Inline)
				{
					// The weight on Ax + Bx rises with Re, so Qx dominates at low Re. The inline
					// and staggered patterns use different offsets and scales.
					Cx = Qx + (Ax + Bx) * (1 - Math.Exp(-(Re + 1000) / 2000));
				}
				else
				{
					Cx = Qx + (Ax + Bx) * (1 - Math.Exp(-(Re + 200) / 1000));
				}

				interval[i - 1].dPAirTube = (Cx * coil.rowCount * rho * Power(AirSpeed, 2)) / (somega * somega * 2);

				// Fin channel loss: a channel size somega1, a shape factor Psi and a channel
				// Reynolds number ReOmega.
				double somega1 = 1.8 * (coil.finPitch - FinThickness) + 0.1 * coil.tubeDiameter.OuterDiameter;
				double sa1 = (coil.finPitch - FinThickness) / (coil.geometryType.XT - coil.tubeDiameter.OuterDiameter);
				double Psi = 0.84 + 0.66 * Math.Exp(-sa1 / 0.33);

				double ReOmega = (AirSpeed * somega1 * rho) / (AirKinematicViscosity * somega);

				//rugoz
				double PRozitate = Power(10, -3) * 0.078;

				double fronp = (Psi * 64) / (ReOmega);

				double akon = Power(2 * Math.Log10(somega1 / PRozitate) + 1.14, -2);

				double lambdaAproximatie = 0.03;
				double lambdaInf = 0.03;
				double lambdaInf2 = 0.0015;
				int lambdaLoop = 0;
				// Colebrook-White iteration for a fixed roughness of 0.078e-3. It stops when
				// successive values differ by less than 0.001 or after 100 passes.
				do
				{
					lambdaInf2 = 2.51 / (ReOmega * Power(lambdaInf, 0.5)) + PRozitate / (3.71 * somega1);
					lambdaInf = Power(-2 * Math.Log10(lambdaInf2), -2);
					if (Math.Abs(lambdaAproximatie - lambdaInf) < 0.001)
					{
						break;
					}
					lambdaAproximatie = lambdaInf;
					lambdaLoop++;
				}
				while (lambdaLoop < 100);

				// The largest of the turbulent, laminar (Psi * 64 / Re) and fully rough factors is
				// used.
				double Maxl = Math.Max(lambdaInf, fronp);

				Maxl = Math.Max(Maxl, akon);

				double Bn1 = 0;
				if (coil.geometry.TubePattern == Database.TubePatternType.Inline) //inline
				{
					Bn1 = 0.25 + (Maxl * coil.geometryType.XL / somega1);
				}
				else
				{
					// Staggered rows scale the depth term by 2/sqrt(3).
					Bn1 = (0.25 + (2 / Power(3, 0.5) * ((coil.geometryType.XL * Maxl) / somega1)));
				}


				interval[i - 1].dPAirFin = coil.factorPressureDrop * Bn1 * coil.rowCount * rho * (Power(AirSpeed, 2.0) / (somega * somega * 2.0));
				interval[i - 1].dPair = interval[i - 1].dPAirFin + interval[i - 1].dPAirTube;
				// The dry value is kept before the wet factor is applied, for the DryConditions
				// return.
				interval[i - 1].dPAirDry = interval[i - 1].dPair;
                if (interval[i - 1].condensation)
				{
					double hVeryWet = AirCalculations.H(point[i - 1].air.T_K, point[i - 1].air.w);
				    double hOutlet = AirCalculations.H(point[i - 1].air.T_K, point[i].air.w);
					double hWet = AirCalculations.H(point[i].air.T_K, point[i].air.w);

					// HMediu is the enthalpy drop at fixed outlet humidity and HVeryWet the total
					// drop, so their ratio is at least 1 when moisture is removed and raises the
					// drop.
					double HMediu = hOutlet - hWet;
					double HVeryWet = hVeryWet - hWet;

					if (coil.geometryType.name == "F38x33" && coil.fin.type == Database.FinType.Corrugated)
					{
				        // The exponent is computed from the free fin gap in mm; a gap of 2.35 mm
				        // gives 2.35 * 0.583 - 0.59 = 0.78.
				        double psicond = (coil.finPitch - coil.finThickness)*1000*0.583 - 0.59;
						interval[i - 1].dPair = interval[i - 1].dPair * Power(HVeryWet / HMediu, psicond);
					}
					else
					{
						interval[i - 1].dPair = interval[i - 1].dPair * Power(HVeryWet / HMediu, 0.33);
					}
				}
			}



			for (int i = 0; i < NrOfIntervals; i++)
			{
				totals.dPAirTubeArea = totals.dPAirTubeArea + interval[i].dPAirTube * interval[i].area;
				totals.dPAirFinArea = totals.dPAirFinArea + interval[i].dPAirFin * interval[i].area;

				totals.dPAirArea = totals.dPAirArea + interval[i].dPair * interval[i].area;
				totals.dPAirDryArea = totals.dPAirDryArea + interval[i].dPAirDry * interval[i].area;

			}

			// Dividing by requiredSurface turns the area-weighted sums into area means.
			double dpPa = totals.dPAirArea / totals.requiredSurface;
			double dpPaDry = totals.dPAirDryArea / totals.requiredSurface;

			// For these four geometry IDs the means are raised by a factor chosen by fin pitch
			// band: below 3 mm, below 5 mm, below 8 mm, and otherwise.
			if (coil.geometry.ID == 60 || coil.geometry.ID == 61 || coil.geometry.ID == 41 || coil.geometry.ID == 42)
			{
				if (coil.finPitch < 0.003)
				{
					dpPa = dpPa*1.16;
					dpPaDry = dpPaDry*1.16;
				}
				else if (coil.finPitch < 0.005)
				{
					dpPa = dpPa*1.17165;
					dpPaDry = dpPaDry*1.17165;
				}
				else if (coil.finPitch < 0.008)
				{
					dpPa = dpPa*1.1952365;
					dpPaDry = dpPaDry * 1.1952365;
				}
				else
				{
					dpPa = dpPa * 1.2;
				    dpPaDry = dpPaDry * 1.2;
				}
			}

			// DryConditions returns the drop without the condensation factor.
			if (DryConditions)
				return dpPaDry;
			else
				return dpPa;
		}

		/// <summary>
		/// Returns the sum of inlet and outlet manifold pressure drops. Each uses the fluid
		/// properties at its end: the last point for the inlet and point 0 for the outlet. As a
		/// side effect it stores both manifold speeds on the coil. Diameters are given in
		/// millimetres and divided by 1000.
		/// </summary>
		private double StepByStepCoolerdPManifold(int NrOfIntervals, PointData[] point, IntervalData[] interval, Mixture fluid, CoilProperties coil, TotalData totals)
		{
			double H = 0;
			double dPInlet = 0;
			double dPOutlet = 0;
			double MassRateInKGS = fluid.mf;

			// Speed per connection pipe: 4 * (mf / pipe count) / (rho * pi * d^2).
			coil.manifoldInletFluidSpeed = 4 * (MassRateInKGS / coil.ManifoldConnectionPipeCount) / (point[NrOfIntervals].fluid.rho * (coil.manifoldInletInnerDiameter / 1000) *
				(coil.manifoldInletInnerDiameter / 1000) * pi);
			double Re = coil.manifoldInletFluidSpeed * (coil.manifoldInletInnerDiameter / 1000) * point[NrOfIntervals].fluid.rho / point[NrOfIntervals].fluid.mu;

			//g

			double g1 = 64 / Re;

			double g2 = 0.3164 / Power(Re, 0.25);

			double g3 = 0.0054 + 0.3964 / Power(Re, 0.3);

			double g4 = 0.03;

			double g5 = 0.03;
			double g6 = 0.03;
		    double g7 = 0.03;
			double g9 = 0;
			int g4Loop = 0;
			// Fixed-point iteration of the smooth-pipe form lambda = (2 log10(Re
			// sqrt(lambda)))^-2, stopped at a change below 0.001 or after 100 passes.
			do
			{
				g9 = 2 * Math.Log10(Re * Power(g6, 0.5));
				g6 = Power(1 / g9, 2);
				if (Math.Abs(g4 - g6) < 0.001)
				{
					break;
				}
				g4 = g6;
				g4Loop++;
			}
			while (g4Loop < 100);

			//rugoz
			double g8 = 1 / Power(2 * Math.Log10((coil.manifoldInletInnerDiameter / 1000) / coil.Manifold_k) + 1.14, 2);

			int g7Loop = 0;
			// Colebrook-White iteration with roughness Manifold_k.
			do
			{
				g9 = 2.51 / (Re * Power(g7, 0.5)) + coil.Manifold_k / (3.71 * (coil.manifoldInletInnerDiameter / 1000));
				g7 = Power(-2 * Math.Log10(g9), -2);
				if (Math.Abs(g5 - g7) < 0.001)
				{
					break;
				}
				g5 = g7;
				g7Loop++;
			}
			while (g7Loop < 100);

			// The largest friction factor of all six forms is used.
			H = Math.Max(g1, g2);
			H = Math.Max(H, g3);
			H = Math.Max(H, g6);
			H = Math.Max(H, g8);
			H = Math.Max(H, g7);
			double Height = coil.height + 0.2;
			// The loss coefficient is lambda * L / d plus 3, with L the coil height plus 0.2. For
			// lambda 0.03, L 1.2 m and d 0.05 m it is 3.72; at 1 m/s and 1000 kg/m3 that gives
			// 1860 Pa.
			H = Height * H / (coil.manifoldInletInnerDiameter / 1000) + 3;

			dPInlet = H * point[NrOfIntervals].fluid.rho * coil.manifoldInletFluidSpeed * coil.manifoldInletFluidSpeed / 2;

			//outlet
			coil.manifoldOutletFluidSpeed = 4 * (MassRateInKGS / coil.ManifoldConnectionPipeCount) / (point[0].fluid.rho * (coil.manifoldOutletInnerDiameter / 1000) *
				(coil.manifoldOutletInnerDiameter / 1000) * pi);
			double Re2 = coil.manifoldOutletFluidSpeed * (coil.manifoldOutletInnerDiameter / 1000) * point[0].fluid.rho / point[0].fluid.mu;

			//g

			g1 = 64 / Re2;

			g2 = 0.3164 / Power(Re2, 0.25);

			g3 = 0.0054 + 0.3964 / Power(Re2, 0.3);

			// The guesses are reset so the outlet iteration does not start from the inlet result.
			g4 = 0.03;

			g5 = 0.03;
			g6 = 0.03;
			g7 = 0.03;
			g4Loop = 0;
			
			do
			{
				g9 = 2 * Math.Log10(Re2 * Power(g6, 0.5));
				g6 = Power(1 / g9, 2);
				if (Math.Abs(g4 - g6) < 0.001)
				{
					break;
				}
				g4 = g6;
				g4Loop++;
			}
			while (g4Loop < 100);

			//rugoz
			g8 = 1 / Power(2 * Math.Log10((coil.manifoldOutletInnerDiameter / 1000) / coil.Manifold_k) + 1.14, 2);

			int g7Loop2 = 0;
			do
			{
				g9 = 2.51 / (Re2 * Power(g7, 0.5)) + coil.Manifold_k / (3.71 * (coil.manifoldOutletInnerDiameter / 1000));
				g7 = Power(-2 * Math.Log10(g9), -2);
				if (Math.Abs(g5 - g7) < 0.001)
				{
					break;
				}
				g5 = g7;
				g7Loop2++;
			}
			while (g7Loop2 < 100);

			H = Math.Max(g1, g2);
			H = Math.Max(H, g3);
			H = Math.Max(H, g6);
			H = Math.Max(H, g8);
			H = Math.Max(H, g7);
			H = H * Height / (coil.manifoldOutletInnerDiameter / 1000) + 3;

			dPOutlet = H * point[0].fluid.rho * coil.manifoldOutletFluidSpeed * coil.manifoldOutletFluidSpeed / 2;

			double dPRets = dPInlet + dPOutlet;

			return dPRets;
		}

		/// <summary>
		/// Returns 0 for an empty array, otherwise the largest element. A NaN after the first
		/// element never replaces max, because every comparison with it is false.
		/// </summary>
		private double Max(double[] input)
		{
			if (input.Length == 0)
				return 0;

			double max = input[0];

			for (int i = 1; i < input.Length; i++)
			{
				if (max < input[i])
					max = input[i];
			}
			return max;
		}
		/// <summary>
		/// Copies the mixture properties at temperature T into a RefrigerantData. H is Cp * T on
		/// T's own scale; Cp 4.18 at T 10 gives 41.8.
		/// </summary>
		private RefpropInterpolation.RefrigerantData GetMixtureInformation(int fluidID, double T, double MixtureRatio)
		{
			FluidMixtures.MixtureData mixture = new FluidMixtures.MixtureData();

			mixture.T = T;

			FluidMixtures.GetMixtureDataAllVariables(fluidID, MixtureRatio, mixture);
			RefpropInterpolation.RefrigerantData output = new RefpropInterpolation.RefrigerantData();

			output.T = T;
			output.rho = mixture.rho;
			output.mu = mixture.mu;
			output.k = mixture.K;
			output.Pr = mixture.Pr;
			output.Cp = mixture.Cp;
			output.H = mixture.Cp * T;
			return output;
		}
	}
}
