/*
 * Estimates refrigerant pressure drops and geometry values for a pumped evaporator coil, all as
 * private members of CoilNEW. The tube-side method picks one two-phase correlation through local
 * flags, derives a flow area and hydraulic diameter from the groove data, and returns friction
 * plus acceleration terms. The two manifold pressure methods apply friction-factor candidates to
 * the outlet manifold bore and coil.Manifold_k. PumpedEvapTotalExternalArea returns fin-side area
 * and the outer-to-inner area ratio, and PumpedEvapGetManifoldProperties resolves inlet and outlet
 * manifolds from the Database table for the manifold material. Several methods write into shared
 * objects (coil.tubeDiameterInternal, coil.tubeDiameterHydraulicFluidSide, the coil connection
 * diameters, coilOutput manifolds, total.TP.dPTubeArea and total.requiredSurface), and the
 * manifold pressure methods need coil.outletManifold.InnerDiameter to hold a real size before they
 * run.
 */
using System;
namespace Selleno.LordeRio
{
	public partial class CoilNEW : Coil_Interface
	{
		#region Methods
		#region PumpedEvaporator - Two Phase Calculation - on Coil Fluid Side
		/// <summary>
		/// Returns the tube-side two-phase pressure drop for the whole circuit run. Each
		/// correlation block assigns returnValue outright, so only the last enabled block counts.
		/// As written only Shah is on: liquid-only Blasius friction times a two-phase factor at the
		/// mean quality, plus an acceleration term from a drift-flux void fraction. The ChenHewitt,
		/// Friedel, JungWestler and Kedzierski variants read point[15] and interval[0..14], so they
		/// need at least 16 points and 15 intervals.
		/// </summary>
		private double PumpedEvapTwoPhaseFluidSidedPTube(int NrOfIntervals, PointData[] point, IntervalData[] interval, Refrigerant fluid,
	CoilProperties coil, TotalDataEvaporator total, double vapor_qual_out)
		{
			// These are local switches, not parameters, so changing the correlation means editing
			// the assignment below. Blocks run in the order Balko,
			// Chisholm/LockhartMartinelli/Friedel, Muller/JungWestler, Shah/ChenHewitt, then
			// HewittEisemanWeisman/Kedzierski.
			bool Balko = false;
			bool Chisholm = false;
			bool LockhartMartinelli = false;
			bool Friedel = false;
			bool Muller = false;
			bool JungWestler = false;
			bool Shah = false;
			bool Dittus = false;
			bool HewittEisemanWeisman = false;
			bool ChenHewitt = false;
			bool Kedzierski = false;

			Shah = true;

			Double returnValue = 0.0;
			// Cleared on every call; this method does not set it again.
			total.TP.dPTubeArea = 0.0;
			double fanning_lam = 0;
			double fanning_tur = 0;
			double fanning_halfB = 0;
			double darcy_halfB = 0;

			// Both lookups query refpropObject at pressure fluid.d.P with phase argument 1; the
			// results feed only the Balko branch.
			double fluid_b_viscosity = refpropObject.PressurePhase(fluid.ID, fluid.d.P, 1, RefpropInterpolation.Variable.mu);
			double fluidb_rho = refpropObject.PressurePhase(fluid.ID, fluid.d.P, 1, RefpropInterpolation.Variable.rho);
			// Overwrites the shared coil value on each call as outer diameter minus two wall
			// thicknesses, the same rule PumpedEvapTotalExternalArea uses.
			coil.tubeDiameterInternal = (coil.tubeDiameter.OuterDiameter - 2 * coil.tubeThickness);
			double CoG_Helix = coil.tubeGrooved.Helix;
			double innerHeight = coil.tubeGrooved.Apex;
			// GrooveHeight is divided by 1000 before it is taken from a diameter in metres, so it
			// is held in millimetres. Example: a 0.009 m bore with groove height 0.2 gives 0.0086
			// m, and a smooth tube (height 0) gives the bore itself.
			double innerMinDiam1 = (coil.tubeDiameterInternal - 2 * coil.tubeGrooved.GrooveHeight / 1000);
			double innerMinDiam = (coil.tubeDiameterInternal - 2 * coil.tubeGrooved.GrooveHeight / 1000);
			double innerDiam_HelixDiam = 0;
			// Exact equality holds only when GrooveHeight is zero, and this branch keeps the
			// division by GrooveCount from running on smooth tubes, where GrooveCount may be 0.
			if (innerMinDiam == coil.tubeDiameterInternal)
			{
				innerDiam_HelixDiam = 0;
			}
			else
			{
				// Half the groove pitch on the mean diameter, in mm. Example: bores of 0.009 and
				// 0.0086 m with 60 grooves give 17.6·π/60/4 ≈ 0.230 mm.
				innerDiam_HelixDiam = (coil.tubeDiameterInternal + innerMinDiam) * 1000 * (pi / coil.tubeGrooved.GrooveCount) / 4;
			}
			double Griggar = innerDiam_HelixDiam - coil.tubeGrooved.GrooveHeight * Math.Tan(innerHeight * pi / 360);
			double GriggarRight = innerDiam_HelixDiam + coil.tubeGrooved.GrooveHeight * Math.Tan(innerHeight * pi / 360);
			// Cross-section of a circle on the mean of the two diameters, in mm², where the 1000²
			// factor converts from metres. Example: a mean diameter of 8.8 mm gives 17.6²·π/16 ≈
			// 60.8 mm².
			double Vaag_tverr = Power(1000, 2) * Power((coil.tubeDiameterInternal + innerMinDiam), 2) * pi / 16;
			// Per-groove perimeter times GrooveCount, in mm. It adds two flanks of
			// GrooveHeight/cos 21° to a base width reduced by GrooveHeight·tan of half the Apex
			// angle; Apex is read as degrees, and π/360 turns half of it into radians.
			double Vaag_omkrets = (2 * coil.tubeGrooved.GrooveHeight / Math.Cos(42 * pi / 360) + innerDiam_HelixDiam - coil.tubeGrooved.GrooveHeight * Math.Tan(innerHeight * pi / 360)) * coil.tubeGrooved.GrooveCount;
			double VaagTot = 0;
			// The smooth branch yields πD in metres, but when GrooveHeight is 0 the check after
			// the hydraulic diameter replaces the result with the bore anyway.
			if (coil.tubeDiameterInternal == innerMinDiam)
			{
				VaagTot = pi * coil.tubeDiameterInternal;
			}
			else
			{
				VaagTot = Vaag_omkrets + coil.tubeGrooved.GrooveCount * (innerDiam_HelixDiam - coil.tubeGrooved.GrooveHeight * Math.Tan(42 * pi / 360));
			}
			// Hydraulic diameter 4A/P: mm² over mm gives mm, and /1000 gives metres.
			double innerDiam_Groove = 4 * Vaag_tverr / VaagTot / 1000;
			if (coil.tubeGrooved.GrooveHeight == 0)
			{
				innerDiam_Groove = coil.tubeDiameterInternal;
			}
			// Total flow area of all circuits in parallel, converted from mm² to m². Example: 10
			// circuits of 60.8 mm² give 6.08e-4 m².
			double AreaFlow_evap = (coil.circuitCount * Vaag_tverr / Power(10, 6));
			double mass_flux_kgsSI1 = (fluid.mf / fluid.d.rho);
			double mass_flux_kgs = (fluid.mf / fluid.d.rho) / AreaFlow_evap;
			double Re_tp = mass_flux_kgs * innerDiam_Groove * fluid.d.rho / fluid.d.mu;
			// Mass flow divided by the total circuit area; every correlation below uses this as
			// its flux G. Example: 0.3 over 6.08e-4 m² gives about 493.
			double V_flow = fluid.mf / AreaFlow_evap;
			// Despite the name, this holds the quality that the correlations use. The default is
			// half the outlet quality, the mean of a linear rise from zero, so an outlet of 0.4
			// gives 0.2. Dittus takes the outlet value, and LockhartMartinelli, Friedel,
			// JungWestler, ChenHewitt and Kedzierski replace it per interval.
			double Mixture_density_start = vapor_qual_out / 2;
			if (Dittus) Mixture_density_start = vapor_qual_out;
			// Homogeneous density from point[0].vaporQuality, fluid.b.rho and fluid.d.rho.
			// Together with the next three lines it builds the Reynolds number that only Balko
			// uses.
			double dMixture_vol_flw_start = 1 / ((1 - point[0].vaporQuality) / fluid.b.rho + point[0].vaporQuality / fluid.d.rho);
			double dMass_flw_start = fluid.mf / dMixture_vol_flw_start;
			double dMass_flx_start = dMass_flw_start / AreaFlow_evap;
			double dRe_start = dMass_flx_start * innerDiam_Groove * fluid.d.rho / fluid.d.mu;
			//Roughness, Copper, Aluminum, steel/iron
			double immel_diameter = 0.0;
			// Wall roughness in metres by tube material; any material other than these three
			// leaves it at 0.
			if (coil.tubeMaterial.Type == CoilNEW.Database.MaterialType.Copper)
			{
				immel_diameter = 0.0015 * Power(10, -3);	//Copper
			}
			if (coil.tubeMaterial.Type == CoilNEW.Database.MaterialType.Aluminium)
			{
				immel_diameter = 0.04 * Power(10, -3);	//Aluminium
			}
			if (coil.tubeMaterial.Type == CoilNEW.Database.MaterialType.Stainless_Steel_304) //Steel/iron
			{
				immel_diameter = 0.08 * Power(10, -3);	//Steel
			}
			// For grooved tubes, the material value plus GrooveHeight times the fourth power of
			// the Helix angle in radians is divided by 1000 as a whole.
			if (coil.tubeGrooved.GrooveHeight != 0)
			{
				immel_diameter = (immel_diameter + coil.tubeGrooved.GrooveHeight * Power((CoG_Helix * pi / 180),
					4)) / 1000;
			}
			double fanning_val = 0;
			//laminar, turbulent, turbulent, friction factor
			if (Balko)
			{
				// Balko gathers six friction-factor candidates from the start Reynolds number and
				// keeps the largest. The laminar candidate is 64/Re and the next is the Blasius
				// power law.
				fanning_lam = 64 / dRe_start;
				fanning_tur = 0.3164 / Power(dRe_start, 0.25);
				double fanning_smooth = 0.0054 + 0.3964 / Power(dRe_start, 0.3);
				double w_guess = 0.030;
				double w = 0.03;
				int i = 0;
				// Fixed-point iteration of the smooth-pipe relation 1/√f = 2·log10(Re·√f) from a
				// 0.03 start. It stops when a step changes w by less than 0.001, or after 100
				// passes with the last value.
				for (i = 0; i < 100; ++i)
				{
					double nyttw = 2.0 * Math.Log10(dRe_start * Power(w, 0.5));
					w = Power((1 / nyttw), 2);
					if (Math.Abs(w_guess - w) < 0.001) break;
					w_guess = w;
				}
				// Fully rough candidate from the diameter-to-roughness ratio; it has no Reynolds
				// dependence.
				fanning_halfB = 1 / Power(2 * Math.Log10(innerDiam_Groove / immel_diameter) + 1.14, 2);
				double w2_guess = 0.03;
				double w2 = 0.03;
				i = 0;
				// Same iteration scheme applied to the Colebrook form, which mixes the
				// 2.51/(Re·√f) term with relative roughness over 3.71.
				for (i = 0; i < 100; ++i)
				{
					double nyttw2 = 2.51 / (dRe_start * Power(w2, 0.5)) + immel_diameter / (3.71 * innerDiam_Groove);
					w2 = Power(-2 * Math.Log10(nyttw2), -2);
					if (Math.Abs(w2_guess - w2) < 0.001) break;
					w2_guess = w2;
				}
				fanning_val = Math.Max(fanning_lam, fanning_tur);
				fanning_val = Math.Max(fanning_val, fanning_smooth);
				fanning_val = Math.Max(fanning_val, w);
				fanning_val = Math.Max(fanning_val, fanning_halfB);
				fanning_val = Math.Max(fanning_val, w2);

				// Writes into the caller's total object; after this the surface ratio in vol is
				// exactly 1 whenever requiredSurface is non-zero.
				total.requiredSurface = total.TP.requiredSurface;
				// Sum of loss coefficients: f·L/D plus one per pass, times passCount, plus 5.
				// Example: 4 passes, f 0.03, L 2 m and D 0.0086 m give 4·(6.98 + 1) + 5 ≈ 36.9.
				double vol = (coil.passCount * ((fanning_val * coil.length / innerDiam_Groove) + 1) + 5) * (total.TP.requiredSurface / total.requiredSurface);
				#region Ewerts Method
				double kinematic_gas = fluid_b_viscosity / fluid.d.mu;
				double term1 = Math.Pow(V_flow, 0.5) * kinematic_gas;
				double term2 = 62 * Math.Pow(fluid_b_viscosity, 1.0 / 6) * Math.Pow(GravityConstant, 1.0 / 6) * Math.Pow(fluidb_rho, 1.0 / 3) *
					Math.Pow((fluidb_rho / fluid.d.rho), 0.1);
				double froude = term1 / term2;
				double sum = 0;
				double val = 0;
				// Midpoint rule over quality. The loop visits odd id from 1 to 19, which are ten
				// midpoints of twenty steps, each weighted 0.1, so val is the mean of sum^2.375
				// over those points.
				double delta_vaq = point[0].vaporQuality / 20;
				for (int id = 1; id < 20; id += 2)
				{
					sum = Math.Pow(id * delta_vaq, 14.0 / 19) + froude * Math.Pow(id * delta_vaq, 14.0 / 19) * Math.Pow(point[0].vaporQuality - id * delta_vaq, 0.5);
					double exp = 0.1 * Math.Pow(sum, 2.375);
					val = val + (0.1 * Math.Pow(sum, 2.375));
				}
				// Friction part vol·val·G²/(2ρd) plus an acceleration part G²·(1/ρd − 1/ρ), where
				// ρ is the refprop density.
				returnValue = vol * val * Power(V_flow, 2) / (2 * fluid.d.rho) + Power(V_flow, 2) * (1 / fluid.d.rho - 1 / fluidb_rho);
				#endregion
			}
			//Chisholm
			if (Chisholm || LockhartMartinelli || Friedel)
			{
				// Fifteen intervals. Chisholm breaks after the first pass and uses the whole
				// circuit length, while the other two sum all fifteen.
				int numberofIntervals = 15;
				double vapor_interval = vapor_qual_out / numberofIntervals;
				double length_interval = coil.length * coil.passCount / numberofIntervals;
				double darcyTot = 0;
				double total_pressure_drop = 0;
				double GasVolumeFrc = 0;
				for (int i = 1; i <= numberofIntervals; ++i)
				{
					// Midpoint quality of interval i: with an outlet of 0.3 the step is 0.02, so
					// the first interval uses 0.01.
					if (LockhartMartinelli)
						Mixture_density_start = (vapor_interval * (i - 1) + vapor_interval * i) / 2;
					// assign quality for each interval, assuming linear enthalpy increase
					if (Friedel)
					{
						double element_enthalpy_start = 0.0;
						// Friedel walks enthalpy from point[15] and adds each interval's
						// qtotal/mf, taking intervals in reverse index order from 14 down to 0.
						// Here total_pressure_drop holds that running enthalpy, not a pressure.
						if (i == 1) element_enthalpy_start = point[15].fluid.H;
						else element_enthalpy_start = total_pressure_drop;
						total_pressure_drop = element_enthalpy_start + interval[numberofIntervals - i].qtotal / fluid.mf;
						double GasVolumeFrcStart = 0.0;
						if (i != 1) GasVolumeFrcStart = GasVolumeFrc;
						// Quality from enthalpy between fluid.b.H and fluid.d.H: with 200 and 400,
						// an enthalpy of 250 gives 1 − 150/200 = 0.25. Each interval uses the mean
						// of its start and end values.
						GasVolumeFrc = 1 - (((fluid.d.H - total_pressure_drop) / (fluid.d.H - fluid.b.H)));
						Mixture_density_start = (GasVolumeFrcStart + GasVolumeFrc) / 2;
						// Interval length is the circuit length scaled by the interval's share of
						// total.TP.requiredSurface.
						length_interval = coil.length * coil.passCount * (interval[numberofIntervals - i].area / total.TP.requiredSurface);
					}

					//laminar, turbulent, turbulent, friction factor
					double f_10 = (V_flow * coil.tubeDiameterInternal / fluid.b.mu);
					double f_90 = (V_flow * coil.tubeDiameterInternal / fluid.d.mu);
					if (f_10 < 2100)
					{
						fanning_lam = 16 / f_10;
						fanning_tur = 16 / f_90;
					}
					else
					{
						fanning_lam = Power((1.58 * Math.Log(f_10) - 3.28), -2);
						fanning_tur = Power((1.58 * Math.Log(f_90) - 3.28), -2);
					}
					double fanning_val2 = 0;

					// Homogeneous density at the chosen quality; it feeds both the Weber and the
					// Froude numbers.
					double two_phase_density = 1.0 / (Mixture_density_start / fluid.d.rho + (1 - Mixture_density_start) / fluid.b.rho);
					double weber = Power(V_flow, 2) * coil.tubeDiameterInternal / (fluid.b.ST * two_phase_density);
					// friction_param_3, friction_param_2 and friction_param_1 combine as E +
					// 3.24·F·H/(Fr^0.045·We^0.035), a multiplier on the liquid-only drop.
					double friction_param_1 = Math.Pow((fluid.b.rho / fluid.d.rho), 0.91) * (Math.Pow(fluid.d.mu / fluid.b.mu, 0.19)) * Math.Pow(1 - (fluid.d.mu / fluid.b.mu), 0.7);
					double friction_param_2 = Math.Pow(Mixture_density_start, 0.78) * Math.Pow(1.0 - Mixture_density_start, 0.224);
					double friction_param_3 = Math.Pow(1.0 - Mixture_density_start, 2.0) + Math.Pow((Mixture_density_start), 2) * fluid.b.rho * fanning_tur / (fluid.d.rho * fanning_lam);
					double froude_2 = Power(V_flow, 2) / (GravityConstant * coil.tubeDiameterInternal) * Math.Pow((two_phase_density), 2);
					fanning_val2 = friction_param_3 + 3.24 * friction_param_2 * friction_param_1 / (Math.Pow((froude_2), 0.045) * Math.Pow((weber), 0.035));
					double darcy_term = 0;

					// Liquid-only drop 4f·(L/D)·G²/(2ρ) with fluid.b density. Chisholm takes the
					// full run length, and the interval variants take their own length.
					if (Chisholm)
						darcy_term = 4 * fanning_lam * (coil.length * coil.passCount / coil.tubeDiameterInternal) * Power(V_flow, 2)
							* (1 / (2 * fluid.b.rho));
					else if (LockhartMartinelli || Friedel)
						darcy_term = 4 * fanning_lam * (length_interval / coil.tubeDiameterInternal) * Power(V_flow, 2)
							* (1 / (2 * fluid.b.rho));
					double interval_darcy = darcy_term * fanning_val2;
					darcy_halfB = interval_darcy;
					darcyTot = darcyTot + darcy_halfB;
					if (Chisholm) break;
				}
				// Acceleration term 2G²·(1/ρd − 1/ρb), added once after all intervals.
				double last_three_terms = Math.Pow(V_flow, 2) * 2 * (1 / fluid.d.rho - 1 / fluid.b.rho);
				returnValue = darcyTot + last_three_terms;
			}

			// Muller runs one pass over the full length. JungWestler sums fifteen intervals, with
			// quality derived from enthalpy as in the Friedel block.
			if (Muller || JungWestler)
			{
				int numberofIntervals = 15;
				double length_interval = 0;
				double darcyTot = 0;
				double total_pressure_drop = 0;
				double GasVolFrc = 0;
				for (int i = 1; i <= numberofIntervals; ++i)
				{
					if (JungWestler)
					{
						double element_enthalpy_start = 0.0;
						if (i == 1) element_enthalpy_start = point[15].fluid.H;
						else element_enthalpy_start = total_pressure_drop;
						total_pressure_drop = element_enthalpy_start + interval[numberofIntervals - i].qtotal / fluid.mf;
						double GasVolumeFrc = 0.0;
						if (i != 1) GasVolumeFrc = GasVolFrc;
						GasVolFrc = 1 - (((fluid.d.H - total_pressure_drop) / (fluid.d.H - fluid.b.H)));
						Mixture_density_start = (GasVolumeFrc + GasVolFrc) / 2;
						length_interval = coil.length * coil.passCount * (interval[numberofIntervals - i].area / total.TP.requiredSurface);
					}
					double Reynolds_vapor = V_flow * coil.tubeDiameterInternal / fluid.b.mu;
					// Fanning factor 0.046/Re^0.2 with fluid.b viscosity; the (1 − x)² factor
					// makes the base drop that of the liquid share flowing alone.
					double fanning = 0.046 / (Math.Pow(Reynolds_vapor, 0.2));
					double pressure_gasOnly = 2 * fanning * Math.Pow(V_flow, 2) * (1 - Mixture_density_start) * (1 - Mixture_density_start) *
						coil.length * coil.passCount / (fluid.b.rho * coil.tubeDiameterInternal);
					if (JungWestler)
						pressure_gasOnly = 2 * fanning * Math.Pow(V_flow, 2) * (1 - Mixture_density_start) * (1 - Mixture_density_start) *
							length_interval / (fluid.b.rho * coil.tubeDiameterInternal);
					// Martinelli-type parameter ((1−x)/x)^0.9·(ρd/ρb)^0.5·(μb/μd)^0.1. The
					// multiplier 1.376 + 7.242/X^1.655 then scales the liquid-only drop.
					double factor_1 = Math.Pow((1 - Mixture_density_start) / Mixture_density_start, 0.9) * Math.Pow(fluid.d.rho / fluid.b.rho, 0.5) *
						Math.Pow((fluid.b.mu / fluid.d.mu), 0.1);
					double factor_2 = 1.376 + 7.242 / Math.Pow(factor_1, 1.655);
					double f_mixture = factor_2 * pressure_gasOnly;
					darcy_halfB = f_mixture;
					darcyTot = darcyTot + darcy_halfB;
					if (Muller) break;
				}
				returnValue = darcyTot;
			}
			double two_phase_density_2 = 0, temp = 0;

			if (Shah || ChenHewitt)
			{
				// The inlet state is taken at quality 1e-6 rather than 0, because at exactly 0 the
				// void fraction is 0 and x²/(ρ·β) would be 0/0.
				double vapor_c = Math.Pow(10, -6);

				two_phase_density_2 = vapor_c / fluid.d.rho + (1 - vapor_c) / fluid.b.rho;

				// Drift-flux void fraction: x/ρd divided by (1 + 0.12(1−x)) times the homogeneous
				// specific volume, plus a drift term 1.18(1−x)·(gσΔρ)^0.25/(G·√ρb).
				temp = 1.18 * (1 - vapor_c) * Math.Pow(GravityConstant * fluid.b.ST *
					(fluid.b.rho - fluid.d.rho), 0.25) / (Math.Pow(fluid.b.rho, 0.5) * V_flow);

				double beta_2 = (vapor_c / fluid.d.rho) * Math.Pow((1 + 0.12 * (1 - vapor_c)) *
					(two_phase_density_2) + temp, -1);
				// Momentum specific volume (1−x)²/(ρb(1−β)) + x²/(ρd·β); near x = 0 it tends to
				// 1/ρb.
				double res_2 = Math.Pow((1 - vapor_c), 2) / (fluid.b.rho * (1 - beta_2)) + Math.Pow(vapor_c, 2) / (fluid.d.rho * beta_2);

				double beta_b = vapor_qual_out;
				two_phase_density_2 = (beta_b / fluid.d.rho) + ((1 - beta_b) / fluid.b.rho);
				temp = 1.18 * (1 - beta_b) * Math.Pow(GravityConstant * fluid.b.ST *
					(fluid.b.rho - fluid.d.rho), 0.25) / (Math.Pow(fluid.b.rho, 0.5) * V_flow);
				double beta = (beta_b / fluid.d.rho) * Math.Pow((1 + 0.12 * (1 - beta_b)) *
						(two_phase_density_2) + temp, -1);
				double res = Math.Pow((1 - beta_b), 2) / (fluid.b.rho * (1 - beta)) + Math.Pow(beta_b, 2) / (fluid.d.rho * (beta));
				// Acceleration drop: G² times the change in momentum specific volume from inlet to
				// outlet quality.
				double entrance_pressure_term = (Math.Pow(V_flow, 2)) * (res - res_2);

				double Reynolds_liquid_compl = V_flow * coil.tubeDiameterInternal / fluid.b.mu;

				// Blasius Fanning factor 0.079/Re^0.25 for the liquid alone, applied without a
				// laminar check.
				double fanning_liquid_comp = 0.079 / Math.Pow(Reynolds_liquid_compl, 0.25);

				int numberofIntervals = 15;
				double length_interval = 0;
				double total_pressure_drop = 0;
				double GasVolFrc = 0;
				double total_sum = 0;
				for (int i = 1; i <= numberofIntervals; ++i)
				{
					if (ChenHewitt)
					{
						double element_enthalpy_start = 0.0;
						if (i == 1) element_enthalpy_start = point[15].fluid.H;
						else element_enthalpy_start = total_pressure_drop;
						total_pressure_drop = element_enthalpy_start + interval[numberofIntervals - i].qtotal / fluid.mf;
						double GasVolumeFrc = 0.0;
						if (i != 1) GasVolumeFrc = GasVolFrc;
						GasVolFrc = 1 - (((fluid.d.H - total_pressure_drop) / (fluid.d.H - fluid.b.H)));
						Mixture_density_start = (GasVolumeFrc + GasVolFrc) / 2;
						length_interval = coil.length * coil.passCount * (interval[numberofIntervals - i].area / total.TP.requiredSurface);
					}
					double linearPressDrop = 0;
					// Shah uses the full run length in one pass, and ChenHewitt uses each
					// interval's length. Both scale 4f·(L/D)·G²/(2ρb) by (1−x)².
					if (Shah)
						linearPressDrop = 4 * fanning_liquid_comp * (coil.length * coil.passCount * 1 / coil.tubeDiameterInternal) *
							Math.Pow(V_flow, 2) * Math.Pow(1 - Mixture_density_start, 2) * (1 / (2 * fluid.b.rho));
					else if (ChenHewitt)
						linearPressDrop = 4 * fanning_liquid_comp * (length_interval * 1 / coil.tubeDiameterInternal) *
							Math.Pow(V_flow, 2) * Math.Pow(1 - Mixture_density_start, 2) * (1 / (2 * fluid.b.rho));

					// Liquid Froude number G²/(g·D·ρb²). Example: G 493, D 0.0086 m and ρb 1200
					// give 243049/121487 ≈ 2.0, so gamma is 1.
					double dangler = Math.Pow(V_flow, 2) / (GravityConstant * coil.tubeDiameterInternal * Math.Pow(fluid.b.rho, 2));
					double gamma = 0;
					if (dangler >= 1)
						gamma = 1;
					else
						gamma = Math.Pow(dangler, 0.3) + 0.0055 * Math.Pow(Math.Log(1 / dangler), 2);

					// With gamma 1 and x 0.2 this is 0.2 + 4·(0.0552 − 1e-7) ≈ 0.421.
					double two_phase_multiplier = gamma * ((Mixture_density_start) + 4 * (Math.Pow((Mixture_density_start), 1.8)
						- Math.Pow((Mixture_density_start), 10) * Math.Pow(gamma, 0.5)));

					// The multiplier is 1 plus that factor times (density ratio over viscosity
					// ratio^0.25, minus 1); at x 0 the factor is 0, so it reduces to 1.
					double friction_param = 1 + two_phase_multiplier * (fluid.b.rho / fluid.d.rho / Math.Pow(fluid.b.mu / fluid.d.mu, 0.25) - 1);

					double pressure_drop_interval = friction_param * linearPressDrop;

					total_sum += pressure_drop_interval;

					// Shah stops after the first interval, so total_sum holds one full-length
					// value.
					if (Shah) break;
				}
				returnValue = total_sum + entrance_pressure_term;
			}

			// Friction comes from the all-liquid and all-vapour gradients, each with a laminar
			// 16/Re rule below 2000 and Blasius above. HewittEisemanWeisman runs once over the
			// full length, and Kedzierski over fifteen intervals.
			if (HewittEisemanWeisman || Kedzierski)
			{
				double Reynolds_liquid_compl = V_flow * coil.tubeDiameterInternal / fluid.b.mu;
				double Reynolds_vapor_just_gas = V_flow * coil.tubeDiameterInternal / fluid.d.mu;

				double fanning_liquid_comp = 0, fanning_vapor_just_gas = 0;

				if (Reynolds_liquid_compl >= 2000)
					fanning_liquid_comp = 0.079 / Math.Pow(Reynolds_liquid_compl, 0.25);
				else
					fanning_liquid_comp = 16 / Reynolds_liquid_compl;

				if (Reynolds_vapor_just_gas >= 2000)
					fanning_vapor_just_gas = 0.079 / Math.Pow(Reynolds_vapor_just_gas, 0.25);
				else
					fanning_vapor_just_gas = 16 / Reynolds_vapor_just_gas;

				// Pressure gradients 2f·G²/(D·ρ) for liquid and for vapour, each flowing alone at
				// the full flux.
				double simpleFactor_2phase = fanning_liquid_comp * 2 * Math.Pow(V_flow, 2) / (coil.tubeDiameterInternal *
					fluid.b.rho);
				double simpleFactor_gas = fanning_vapor_just_gas * 2 * Math.Pow(V_flow, 2) /
					(coil.tubeDiameterInternal * fluid.d.rho);
				int numberofIntervals = 15;
				double length_interval = 0;
				double total_pressure_drop = 0;
				double GasVolFrc = 0;
				double total_sum = 0;
				for (int i = 1; i <= numberofIntervals; ++i)
				{
					if (Kedzierski)
					{
						double element_enthalpy_start = 0.0;
						if (i == 1) element_enthalpy_start = point[15].fluid.H;
						else element_enthalpy_start = total_pressure_drop;
						total_pressure_drop = element_enthalpy_start + interval[numberofIntervals - i].qtotal / fluid.mf;
						double GasVolumeFrc = 0.0;
						if (i != 1) GasVolumeFrc = GasVolFrc;
						GasVolFrc = 1 - (((fluid.d.H - total_pressure_drop) / (fluid.d.H - fluid.b.H)));
						Mixture_density_start = (GasVolumeFrc + GasVolFrc) / 2;
						length_interval = coil.length * coil.passCount * (interval[numberofIntervals - i].area / total.TP.requiredSurface);
					}
					// Gradient [A + 2(B−A)x]·(1−x)^(1/3) + B·x³. At x 0 it equals the liquid
					// gradient A, and at x 1 the vapour gradient B.
					double gradient_base = simpleFactor_2phase + 2 * (simpleFactor_gas - simpleFactor_2phase) * Mixture_density_start;
					double gradient = gradient_base * Math.Pow(1 - Mixture_density_start, 1.0 / 3) + simpleFactor_gas * Math.Pow(Mixture_density_start, 3);
					double pressure_drop_interval = gradient * (coil.length * coil.passCount);
					if (Kedzierski)
						pressure_drop_interval = gradient * length_interval;

					total_sum += pressure_drop_interval;

					if (HewittEisemanWeisman) break;
				}

				// Acceleration term computed exactly as in the Shah block, including the 1e-6
				// inlet quality.
				double vapor_c = Math.Pow(10, -6);

				two_phase_density_2 = vapor_c / fluid.d.rho + (1 - vapor_c) / fluid.b.rho;

				temp = 1.18 * (1 - vapor_c) * Math.Pow(GravityConstant * fluid.b.ST *
					(fluid.b.rho - fluid.d.rho), 0.25) / (Math.Pow(fluid.b.rho, 0.5) * V_flow);

				double beta_2 = (vapor_c / fluid.d.rho) * Math.Pow((1 + 0.12 * (1 - vapor_c)) *
					(two_phase_density_2) + temp, -1);
				double res_2 = Math.Pow((1 - vapor_c), 2) / (fluid.b.rho * (1 - beta_2)) + Math.Pow(vapor_c, 2) / (fluid.d.rho * beta_2);

				double beta_b = vapor_qual_out;
				two_phase_density_2 = (beta_b / fluid.d.rho) + ((1 - beta_b) / fluid.b.rho);
				temp = 1.18 * (1 - beta_b) * Math.Pow(GravityConstant * fluid.b.ST *
					(fluid.b.rho - fluid.d.rho), 0.25) / (Math.Pow(fluid.b.rho, 0.5) * V_flow);
				double beta = (beta_b / fluid.d.rho) * Math.Pow((1 + 0.12 * (1 - beta_b)) *
						(two_phase_density_2) + temp, -1);
				double res = Math.Pow((1 - beta_b), 2) / (fluid.b.rho * (1 - beta)) + Math.Pow(beta_b, 2) / (fluid.d.rho * (beta));
				double entrance_pressure_term = (Math.Pow(V_flow, 2)) * (res - res_2);

				returnValue = total_sum + entrance_pressure_term;
			}
			// Zero when no flag is set.
			return returnValue;

		}
		#endregion

		#region PumpedEvaporator - Two Phase Calculation - on Manifold Side
		/// <summary>
		/// Two-phase drop along the outlet manifold bore. It uses the same friction candidates and
		/// vol loss count as the Balko branch, but a single quality, point[0].vaporQuality, instead
		/// of a midpoint sum.
		/// </summary>
		private double PumpedEvapTwoPhaseManifolddPTube(int NrOfIntervals, PointData[] point, IntervalData[] interval, Refrigerant fluid,
	CoilProperties coil, TotalDataEvaporator total)
		{
			Double returnValue = 0.0;
			total.TP.dPTubeArea = 0.0;
			double fanning_lam = 0;
			double fanning_tur = 0;
			double fanning_halfB = 0;
			double darcy_halfB = 0;

			double fanning_val = 0;
			// Manifold roughness in metres; multiplying by 1000 compares it with InnerDiameter,
			// which is in mm.
			double immel_diameter = coil.Manifold_k;
			double fluid_b_viscosity = refpropObject.PressurePhase(fluid.ID, fluid.d.P, 1, RefpropInterpolation.Variable.mu);
			double fluidb_rho = refpropObject.PressurePhase(fluid.ID, fluid.d.P, 1, RefpropInterpolation.Variable.rho);

			// This holds a flow area in m². InnerDiameter is in mm, so /2000
			// gives the radius in m. Example: 42 mm gives π·0.021² ≈ 1.385e-3 m².
			double manifoldFlowArea = Math.PI * Math.Pow(coil.outletManifold.InnerDiameter / 2000, 2);	//Assuming outlet manifold is the limiting one
			double Vaag_tverr = manifoldFlowArea;
			double mass_flow = fluid.mf / fluid.d.rho;
			double mass_flx_for_vapor = mass_flow / Vaag_tverr;
			// Reduces to (mf/A)·D/μd, since the fluid.d.rho factors cancel.
			double Re_tp = mass_flx_for_vapor * coil.outletManifold.InnerDiameter / 1000 * fluid.d.rho / fluid.d.mu;

			// Six candidates with the iterations described for Balko; the largest is kept.
			fanning_lam = 64 / Re_tp;
			fanning_tur = 0.3164 / Power(Re_tp, 0.25);
			double fanning_smooth = 0.0054 + 0.3964 / Power(Re_tp, 0.3);
			double w_guess = 0.030;
			double w = 0.03;
			int i = 0;
			for (i = 0; i < 100; ++i)
			{
				double nyttw = 2.0 * Math.Log10(Re_tp * Power(w, 0.5));
				w = Power((1 / nyttw), 2);
				if (Math.Abs(w_guess - w) < 0.001) break;
				w_guess = w;
			}
			fanning_halfB = 1 / Power(2 * Math.Log10(coil.outletManifold.InnerDiameter / (immel_diameter * 1000)) + 1.14, 2);
			double w2_guess = 0.03;
			double w2 = 0.03;
			i = 0;
			for (i = 0; i < 100; ++i)
			{
				double nyttw2 = 2.51 / (Re_tp * Power(w2, 0.5)) + immel_diameter / (3.71 * coil.outletManifold.InnerDiameter / 1000);
				w2 = Power(-2 * Math.Log10(nyttw2), -2);
				if (Math.Abs(w2_guess - w2) < 0.001) break;
				w2_guess = w2;
			}
			fanning_val = Math.Max(fanning_lam, fanning_tur);
			fanning_val = Math.Max(fanning_val, fanning_smooth);
			fanning_val = Math.Max(fanning_val, w);
			fanning_val = Math.Max(fanning_val, fanning_halfB);
			fanning_val = Math.Max(fanning_val, w2);

			// Same side effect as in the tube method: after this the surface ratio in vol is 1 for
			// a non-zero surface.
			total.requiredSurface = total.TP.requiredSurface;
			double vol = (coil.passCount * ((fanning_val * coil.length / (coil.outletManifold.InnerDiameter / 1000)) + 1) + 5) * (total.TP.requiredSurface / total.requiredSurface);

			#region Ewerts Method
			double kinematic_gas = fluid_b_viscosity / fluid.d.mu;
			// Here the flux is mass flow over the manifold area, e.g. 0.3 over 1.385e-3 m² ≈ 217.
			double mass_flx = fluid.mf / Vaag_tverr;
			double term1 = Math.Pow(mass_flx, 0.5) * kinematic_gas;
			double term2 = 62 * Math.Pow(fluid_b_viscosity, 1.0 / 6) * Math.Pow(GravityConstant, 1.0 / 6) * Math.Pow(fluidb_rho, 1.0 / 3) *
				Math.Pow((fluidb_rho / fluid.d.rho), 0.1);
			double froude = term1 / term2;
			double sum = 0;
			double val = 0;
			// One evaluation at point[0].vaporQuality using (1 − x)^0.5, not an average over
			// quality.
			sum = Math.Pow(point[0].vaporQuality, 14.0 / 19) + froude * Math.Pow(point[0].vaporQuality, 14.0 / 19) * Math.Pow(1 - point[0].vaporQuality, 0.5);
			val += 0.1 * Math.Pow(sum, 2.375);
			// Friction plus acceleration terms as in Balko, with the manifold flux.
			darcy_halfB = vol * val * Power(mass_flx, 2) / (2 * fluid.d.rho) + Power(mass_flx, 2) * (1 / fluid.d.rho - 1 / fluidb_rho);
			#endregion
			returnValue = darcy_halfB;
			return returnValue;

		}
		#endregion

		#region PumpedEvaporator - dP Manifold
		/// <summary>
		/// Single-phase drop in one outlet manifold, using point[0] density and viscosity: a loss
		/// coefficient of f·L/D + 3 times ρu²/2.
		/// </summary>
		private double PumpedEvapdPManifold(int NrOfIntervals, PointData[] point, IntervalData[] interval, Refrigerant fluid,
	CoilProperties coil, TotalData totals)
		{
			double fanning_val = 0;
			double mass_flow = fluid.mf;
			// Velocity mf/(ρ·πD²/4), with D in mm and its square converted by /1e6. Example: mf
			// 0.3, ρ 1200 and a 42 mm bore give about 0.18 m/s.
			double mass_flux_kgs = 4 * mass_flow / (point[0].fluid.rho * coil.outletManifold.InnerDiameter * coil.outletManifold.InnerDiameter
							* pi / 1000000);
			double Re_tp = mass_flux_kgs * coil.outletManifold.InnerDiameter / 1000 * point[0].fluid.rho / point[0].fluid.mu;
			double fanning_lam = 64 / Re_tp;
			double fanning_tur = 0.3164 / Power(Re_tp, 0.25);
			double fanning_val2 = 0.0054 + 0.3964 / Power(Re_tp, 0.3);
			double w_guess = 0.030;
			double w = 0.03;
			int i = 0;
			for (i = 0; i < 100; ++i)
			{
				// Unlike the two-phase methods, this iteration subtracts 0.8, giving the
				// smooth-pipe form 1/√f = 2·log10(Re·√f) − 0.8.
				double nyttw = 2.0 * Math.Log10(Re_tp * Power(w, 0.5)) - 0.8;
				w = Power((1 / nyttw), 2);
				if (Math.Abs(w_guess - w) < 0.001) break;
				w_guess = w;
			}
			double fanning_halfB = 1 / Power(2 * Math.Log10(coil.outletManifold.InnerDiameter / (coil.Manifold_k * 1000)) + 1.14, 2);
			double w2_guess = 0.03;
			double w2 = 0.03;
			i = 0;
			for (i = 0; i < 100; ++i)
			{
				double nyttw2 = 2.51 / (Re_tp * Power(w2, 0.5)) + coil.Manifold_k / (3.71 * coil.outletManifold.InnerDiameter / 1000);
				w2 = Power(-2 * Math.Log10(nyttw2), -2);
				if (Math.Abs(w2_guess - w2) < 0.001) break;
				w2_guess = w2;
			}
			fanning_val = Math.Max(fanning_lam, fanning_tur);
			fanning_val = Math.Max(fanning_val, fanning_val2);
			fanning_val = Math.Max(fanning_val, w);
			fanning_val = Math.Max(fanning_val, fanning_halfB);
			fanning_val = Math.Max(fanning_val, w2);

			// Manifold length is the coil height shared over the manifold sets, plus 0.2.
			double LengthMan = coil.height / coil.manifoldSetCount + 0.2;
			double darcy_halfB = LengthMan * fanning_val / (coil.outletManifold.InnerDiameter / 1000) + 3;
			// Example: LengthMan 1.2, f 0.03 and D 42 mm give a coefficient of 3.86; with ρ 1200
			// and u 0.18 m/s the drop is about 75.
			double dP_manifold = darcy_halfB * point[0].fluid.rho * mass_flux_kgs * mass_flux_kgs / 2;

			return dP_manifold;
		}
		#endregion

		#region PumpedEvaporator - Coil External Area (PTube & Fin Side)
		/// <summary>
		/// Calculates external fin area of the coil
		/// </summary>
		/// <param name="coil">CoilProperties Object</param>
		/// <param name="externalAreaTotal">out - total external area for entire coil</param>
		/// <param name="areaRatio">out - surface Area Ratio for each segment of PEv</param>
		private void PumpedEvapTotalExternalArea(CoilProperties coil, out double externalAreaTotal, out double areaRatio)
		{
			// Per tube and fin pitch: two fin faces of the XT·XL cell minus the tube hole, scaled
			// by areaCorrection, plus the bare tube between fins. Example: XT 0.025, XL 0.0217, Do
			// 0.0095, pitch 0.0025, thickness 0.00012 and correction 1 give about 1.01e-3 m².
			double surfEquivArea = coil.areaCorrection * 2 * (coil.geometryType.XT * coil.geometryType.XL - Power(coil.tubeDiameter.OuterDiameter, 2) * pi / 4) + pi * coil.tubeDiameter.OuterDiameter * (coil.finPitch - coil.finThickness);
			// Inner tube surface over one fin pitch for a smooth bore; the grooved branch replaces
			// it.
			double flow_area_Uns = (coil.tubeDiameter.OuterDiameter - 2 * coil.tubeThickness) * pi * coil.finPitch;
			// Grooved-tube geometry matches the fluid-side method but uses a fixed 42° angle where
			// that method uses tubeGrooved.Apex. It also writes coil.tubeDiameterInternal and the
			// hydraulic diameter back to coil.
			if (coil.tubeGrooved != null && coil.tubeGrooved.GrooveCount != 0)
			{
				coil.tubeDiameterInternal = (coil.tubeDiameter.OuterDiameter - 2 * coil.tubeThickness);
				double innerMinDiam = (coil.tubeDiameterInternal - 2 * coil.tubeGrooved.GrooveHeight / 1000);
				double innerDiam_HelixDiam = 0;
				if (innerMinDiam == coil.tubeDiameterInternal)
				{
					innerDiam_HelixDiam = 0;
				}
				else
				{
					innerDiam_HelixDiam = (coil.tubeDiameterInternal + innerMinDiam) * 1000 * (pi / coil.tubeGrooved.GrooveCount) / 4;
				}
				double CoG_Helix = 42;
				double Griggar = innerDiam_HelixDiam - coil.tubeGrooved.GrooveHeight * Math.Tan(CoG_Helix * pi / 360);
				double GriggarRight = innerDiam_HelixDiam + coil.tubeGrooved.GrooveHeight * Math.Tan(CoG_Helix * pi / 360);
				double Vaag_tverr = Power(1000, 2) * Power((coil.tubeDiameterInternal + innerMinDiam), 2) * pi / 16;
				double Vaag_omkrets = (2 * coil.tubeGrooved.GrooveHeight / Math.Cos(42.0 * pi / 360) + innerDiam_HelixDiam - coil.tubeGrooved.GrooveHeight * Math.Tan(CoG_Helix * pi / 360)) * coil.tubeGrooved.GrooveCount;
				double VaagTot = 0;
				if (coil.tubeDiameterInternal == innerMinDiam)
				{
					VaagTot = pi * coil.tubeDiameterInternal;
				}
				else
				{
					VaagTot = Vaag_omkrets + coil.tubeGrooved.GrooveCount * (innerDiam_HelixDiam - coil.tubeGrooved.GrooveHeight * Math.Tan(42 * pi / 360));
				}
				// Perimeter in mm times fin pitch, divided by 1000 to give metres.
				flow_area_Uns = VaagTot * coil.finPitch / 1000;
				double circuitDiaHyd = 4 * Vaag_tverr / VaagTot / 1000;
				coil.tubeDiameterHydraulicFluidSide = circuitDiaHyd;
			}
			// Outer area over inner area for one pitch, so the result is the same for every
			// segment.
			areaRatio = surfEquivArea / flow_area_Uns;
			// Scales the per-pitch area by the tube and row counts and by the number of fin
			// pitches along the length.
			externalAreaTotal = surfEquivArea * coil.tubeCount * coil.rowCount * (coil.length / coil.finPitch);
		}
		#endregion

		#region PumpedEvaporator - Manifold Key Properties Recorder
		/// <summary>
		/// Calculates key properties for the manifold - most importantly the manifolds for inlet and outlet given the coil geometry
		/// </summary>
		/// <param name="fluid">Refrigerant Object</param>
		/// <param name="coil">CoilProperties Object</param>
		private void PumpedEvapGetManifoldProperties(Refrigerant fluid, CoilProperties coil, CoilProperties coilOutput)
		{
			// The table for the manifold material; the index constants further down assume its
			// ordering.
			Database.ManifoldProperty[] manifoldArr = Database.Manifolds[(int)coil.manifoldMaterial.Type].ManifoldArray;

			// In the automatic modes, or when either diameter is left at -1,
			// AutomaticManifoldCalculations fills the sizes before the lookup.
			if (coil.modeManifold == ModeManifold.Automatic || coil.modeManifold == ModeManifold.AutomaticOldBug || coil.manifoldInletDiameter == -1 || coil.manifoldOutletDiameter == -1)
			{
				this.AutomaticManifoldCalculations(null, fluid, coil, coilOutput);
			}
			// Matches outer diameters within 1e-6 and copies the first hit into coilOutput; when
			// nothing matches, coilOutput's manifold stays as it was.
			for (int i = 0; i < manifoldArr.Length; i++)
			{
				if (Math.Abs(coil.inletManifold.OuterDiameter - manifoldArr[i].OuterDiameter) < 0.000001)
				{
					coilOutput.inletManifold = manifoldArr[i];
					break;
				}
			}
			for (int i = 0; i < manifoldArr.Length; i++)
			{
				if (Math.Abs(coil.outletManifold.OuterDiameter - manifoldArr[i].OuterDiameter) < 0.000001)
				{
					coilOutput.outletManifold = manifoldArr[i];
					break;
				}
			}

			// An OuterDiameter of 0 after the search means no supported size was found; codes 9
			// and 10 tell inlet from outlet.
			if (coilOutput.inletManifold.OuterDiameter == 0)
				throw new CalterexException(Language.Message.ManiFoldInDiameterNotSupported, 9);
			if (coilOutput.outletManifold.OuterDiameter == 0)
				throw new CalterexException(Language.Message.ManifoldOutDiameterNotSupported, 10);

			if (coil.type == CoilType.PumpedEvaporator)
			{
				// Values are converted from mm to m and then rounded to 7 decimals, so the exact ==
				// tests against table sizes below can match.
				coil.connectionOutletDiameter = Math.Round(coil.manifoldOutletDiameter / 1000, 7);
				coil.connectionInletDiameter = Math.Round(coil.manifoldInletDiameter / 1000, 7);

				// Remapping applies only when there is more than one circuit per manifold set.
				if (!(coil.circuitCount / coil.manifoldSetCount == 1))
				{

					// Circuits per manifold set per row; a value of at most 1 lets the smaller
					// connection sizes map to a smaller manifold.
					double cirPerSeg = coil.circuitCount / coil.manifoldSetCount / coil.rowCount;

					if (coil.manifoldMaterial.Type == CoilNEW.Database.MaterialType.Stainless_Steel_304)
					{
						if (cirPerSeg <= 1)
						{
							// Small stainless connections map to table index 2 or 4. With more
							// circuits per segment, 0.0269 to 0.0424 all map to 4, and 0.0213
							// keeps the current manifold.
							if (coil.connectionInletDiameter == 0.0213 || coil.connectionInletDiameter == 0.0269)
								coil.inletManifold = manifoldArr[2];
							else if ((coil.connectionInletDiameter == 0.0337 || coil.connectionInletDiameter == 0.0424))
								coil.inletManifold = manifoldArr[4];
						}
						else
						{
							if (coil.connectionInletDiameter == 0.0269 || coil.connectionInletDiameter == 0.0337 || coil.connectionInletDiameter == 0.0424)
								coil.inletManifold = manifoldArr[4];
						}
						// Larger connections map one to one onto indexes 5 to 9. Sizes of 0.1397 m
						// and above are rejected, and any other size keeps the current inlet
						// manifold. These assignments update coil.inletManifold after coilOutput's
						// copy has been taken.
						if (coil.connectionInletDiameter == 0.0483)
							coil.inletManifold = manifoldArr[5];
						else if (coil.connectionInletDiameter == 0.0603)
							coil.inletManifold = manifoldArr[6];
						else if (coil.connectionInletDiameter == 0.0761)
							coil.inletManifold = manifoldArr[7];
						else if (coil.connectionInletDiameter == 0.0889)
							coil.inletManifold = manifoldArr[8];
						else if (coil.connectionInletDiameter == 0.1143)
							coil.inletManifold = manifoldArr[9];
						else if (coil.connectionInletDiameter >= 0.1397)
							throw new CalterexException(Language.Message.ManiFoldInDiameterNotSupported, 9);
					}
					else if (coil.manifoldMaterial.Type == CoilNEW.Database.MaterialType.Copper)
					{
						if (cirPerSeg <= 1)
						{
							// Copper follows the same pattern, with indexes 3 and 5 for small
							// sizes and 6 to 11 for larger ones, and it rejects 0.133 m and above.
							if (coil.connectionInletDiameter == 0.0127 || coil.connectionInletDiameter == 0.01588 || coil.connectionInletDiameter == 0.019)
								coil.inletManifold = manifoldArr[3];
							else if ((coil.connectionInletDiameter == 0.022 || coil.connectionInletDiameter == 0.028))
								coil.inletManifold = manifoldArr[5];
						}
						else
						{
							if ((coil.connectionInletDiameter == 0.022 || coil.connectionInletDiameter == 0.028))
								coil.inletManifold = manifoldArr[5];
						}
						if (coil.connectionInletDiameter == 0.035)
							coil.inletManifold = manifoldArr[6];
						else if (coil.connectionInletDiameter == 0.042)
							coil.inletManifold = manifoldArr[7];
						else if (coil.connectionInletDiameter == 0.054)
							coil.inletManifold = manifoldArr[8];
						else if (coil.connectionInletDiameter == 0.066)
							coil.inletManifold = manifoldArr[9];
						else if (coil.connectionInletDiameter == 0.080)
							coil.inletManifold = manifoldArr[10];
						else if (coil.connectionInletDiameter == 0.105)
							coil.inletManifold = manifoldArr[11];
						else if (coil.connectionInletDiameter >= 0.133)
							throw new CalterexException(Language.Message.ManiFoldInDiameterNotSupported, 9);
					}

				}
			}
		}
		#endregion PumpedEvaporator - Manifold Key Properties Recorder
		#endregion
	}
}
