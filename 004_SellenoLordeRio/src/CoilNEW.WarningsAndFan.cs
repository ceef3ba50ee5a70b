/*
 * Turns the computed air, fluid, coil and fan state into warning codes and texts, copies fan curve
 * data from the input onto a Fan, and searches for the fan's operating point. GetWarningMessages
 * runs separate threshold checks and sends each hit through AccumulateWarningMessages, which
 * appends it to two matching pipe-separated strings. Fan1 reads the Vmin, Vmax, Count, curve
 * coefficients and direction mode that DetermineFanProperties stores on the Fan. For each trial
 * total air flow, Fan1 reruns the coil model, compares the air-side pressure drop with the
 * density-corrected fan curve from dPFan, and bisects the flow range until the two agree within
 * 1.0 or a CalterexException is thrown.
 */
using System;
using System.Runtime.InteropServices;

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        /// <summary>
        /// Fills WarningNumbers and WarningDescription with every warning whose condition holds, in
        /// the order the checks appear. A code can appear more than once when several checks share
        /// it, as code 12 can. Both strings end empty when nothing is flagged.
        /// </summary>
        private void GetWarningMessages(int LanguageID, Air air, Mixture mixture, Refrigerant refrigerant, CoilProperties coil, Fan fan, ref string WarningNumbers, ref string WarningDescription)
        {
            // A LanguageID of 0 means the default language. Every message text below is fetched
            // with the ID resolved here.
            LanguageID = LanguageID == 0 ? Language.GetDefaultLanguageID() : LanguageID;
            // Both output strings are reset before any check, so earlier contents of the ref
            // arguments never carry over.
            WarningNumbers = "";
            WarningDescription = "";

            if (coil.type == CoilType.Heater || coil.type == CoilType.OilCooler || coil.type == CoilType.Cooler)
            {
                // Only heaters, oil coolers and coolers have their liquid tube velocity checked; a
                // velocity below 0.3 adds code 2.
                if (coil.tubeFluidVelocityLiquid < 0.3)
                {
                    AccumulateWarningMessages(2, Language.GetMessage(Language.Message.WarningTubeLowerVelocity, LanguageID), ref WarningNumbers, ref WarningDescription);
                }
            }

            if (coil.type == CoilType.Heater || coil.type == CoilType.OilCooler || coil.type == CoilType.Cooler)
            {
                // The upper tube velocity limit depends on the fluid: 2.0 when mixture.ID is 0,
                // and 1.8 for any other mixture. Example: 1.9 warns with a mixture but not with ID
                // 0. These limits and the low limit above cannot both fail, so code 2 is added at
                // most once.
                if ((mixture.ID != 0 && coil.tubeFluidVelocityLiquid > 1.8) || (mixture.ID == 0 && coil.tubeFluidVelocityLiquid > 2.0))
                {
                    AccumulateWarningMessages(2, Language.GetMessage(Language.Message.WarningTubeVelocity, LanguageID), ref WarningNumbers, ref WarningDescription);
                }
            }

            double maxInnerDiameter, velocity;
            if (coil.type == CoilType.Heater || coil.type == CoilType.OilCooler || coil.type == CoilType.Cooler)
            {
                // Takes the smaller outer diameter of the outlet and inlet manifolds, and the
                // fluid speed of that same side. On a tie, the inlet side's diameter and speed are
                // used.
                maxInnerDiameter = coil.outletManifold.OuterDiameter < coil.inletManifold.OuterDiameter ? coil.outletManifold.OuterDiameter : coil.inletManifold.OuterDiameter;
                velocity = coil.outletManifold.OuterDiameter < coil.inletManifold.OuterDiameter ? coil.manifoldOutletFluidSpeed : coil.manifoldInletFluidSpeed;
                // Manifold material 2 uses diameter bands split at 54 and 80; all other materials
                // split at 60.3 and 89.9. Limits such as 1.501 sit just above round values, so a
                // speed of exactly 1.5 does not warn.
                if (coil.manifoldMaterialID == 2)
                {
                    if (mixture.ID == 0)
                    {
                        // Example: material 2, mixture 0, diameter 76 and speed 2.1 falls in the
                        // 54 to 80 band, and 2.1 > 2.001, so code 3 is added.
                        if ((maxInnerDiameter <= 54.0 && velocity > 1.501) || (maxInnerDiameter > 54.0 && maxInnerDiameter <= 80.0 && velocity > 2.001) || (maxInnerDiameter > 80.0 && velocity > 2.401))
                        {
                            AccumulateWarningMessages(3, Language.GetMessage(Language.Message.WarningManifoldVelocity, LanguageID), ref WarningNumbers, ref WarningDescription);
                        }
                    }
                    else
                    {
                        // With a mixture, there are only two bands: up to the first split the
                        // limit is 1.501, and above it the limit is 1.801.
                        if ((maxInnerDiameter <= 54.0 && velocity > 1.501) || (maxInnerDiameter > 54.0 && velocity > 1.801))
                        {
                            AccumulateWarningMessages(3, Language.GetMessage(Language.Message.WarningManifoldVelocity, LanguageID), ref WarningNumbers, ref WarningDescription);
                        }
                    }
                }
                else
                {
                    if (mixture.ID == 0)
                    {
                        if ((maxInnerDiameter <= 60.3 && velocity > 1.501) || (maxInnerDiameter > 60.3 && maxInnerDiameter <= 89.9 && velocity > 2.001) || (maxInnerDiameter > 89.9 && velocity > 2.401))
                        {
                            AccumulateWarningMessages(3, Language.GetMessage(Language.Message.WarningManifoldVelocity, LanguageID), ref WarningNumbers, ref WarningDescription);
                        }
                    }
                    else
                    {
                        if ((maxInnerDiameter <= 60.3 && velocity > 1.501) || (maxInnerDiameter > 60.3 && velocity > 1.801))
                        {
                            AccumulateWarningMessages(3, Language.GetMessage(Language.Message.WarningManifoldVelocity, LanguageID), ref WarningNumbers, ref WarningDescription);
                        }
                    }
                }
            }

            // The coil counts as dry when the inlet and outlet humidity ratios differ by less than
            // 1e-7, meaning no moisture was removed. The air checks below use the larger of the
            // inlet and outlet velocities.
            bool dryCoil = System.Math.Abs(air.i.w - air.o.w) < 1e-7;
            double airVelocity = air.i.v > air.o.v ? air.i.v : air.o.v;
            if (dryCoil)
            {
                // A dry coil warns only above 5.0.
                if (airVelocity > 5.0)
                {
                    AccumulateWarningMessages(4, Language.GetMessage(Language.Message.WarningAirVelocity, LanguageID), ref WarningNumbers, ref WarningDescription);
                }
            }

            if (!dryCoil)
            {
                // On a wet coil, velocities strictly between 2.5 and 3.15 give code 5, and 3.15 or
                // more gives code 6. The two ranges do not overlap, so at most one of them fires;
                // exactly 2.5 fires neither.
                if (airVelocity > 2.5 && airVelocity < 3.15)
                {
                    AccumulateWarningMessages(5, Language.GetMessage(Language.Message.WarningDropletEliminator, LanguageID), ref WarningNumbers, ref WarningDescription);
                }
            }
            if (!dryCoil)
            {
                if (airVelocity >= 3.15)
                {
                    AccumulateWarningMessages(6, Language.GetMessage(Language.Message.WarningAirVelocityCondensation, LanguageID), ref WarningNumbers, ref WarningDescription);
                }
            }

            // The minimum pass count starts as half the row count, rounded up, and is then moved
            // to the parity required by the manifold position.
            int tempDouble = System.Convert.ToInt32(System.Math.Ceiling(coil.rowCount / 2.0));
            // Position 0 requires an even minimum and any other position an odd one. Example: 5
            // rows gives 3. At position 0, 3 % 2 == 1 matches tempIndex 1, so the minimum becomes
            // 4; at other positions it stays 3.
            int tempIndex = (int)coil.manifoldPosition != 0 ? 0 : 1;
            if (tempDouble % 2 == tempIndex) tempDouble += 1;
            if (coil.passCount < tempDouble)
            {
                AccumulateWarningMessages(7, Language.GetMessage(Language.Message.WarningRowPasses, LanguageID), ref WarningNumbers, ref WarningDescription);
            }

            double tempDouble1;
            // Fin checks run only for geometry IDs below 1000.
            if (coil.geometryID < 1000)
            {
                tempDouble1 = GetFinThickness(coil);
                // GetFinThickness returns -1 when it has no reference value, and the check is then
                // skipped. The reference is divided by 1000 before it is compared with
                // coil.finThickness. The 1e-9 tolerance keeps an equal thickness from warning, so
                // code 8 is raised only when the coil's fin is thinner than the reference.
                if (tempDouble1 != -1 && coil.finThickness - tempDouble1 / 1000.0 < -0.000000001)
                {
                    AccumulateWarningMessages(8, Language.GetMessage(Language.Message.WarningFinThickness, LanguageID), ref WarningNumbers, ref WarningDescription);
                }
            }
            if (coil.geometryID < 1000)
            {
                tempDouble1 = 0.0;
                // The tube type and geometry are compared through the text names of their enum
                // values, so the table below matches on those names.
                string tubeType = coil.tubeDiameter.TubeDiameterType.ToString();
                // Selects a fin pitch limit from geometry, tube type and fin material. Any
                // combination not listed leaves tempDouble1 at 0.0, which disables the code 9
                // check.
                if (coil.geometryType.name == Database.GeometryTypeID.M25x19.ToString() && tubeType == Database.TubeDiameterType.Inch3_8.ToString())
                {
                    if (coil.finMaterial.Type == Database.MaterialType.Aluminium) tempDouble1 = 4.0; else if (coil.finMaterial.Type == Database.MaterialType.Epoxy_Coated_Al || coil.finMaterial.Type == Database.MaterialType.Hydrophilic_Coated_Al) tempDouble1 = 4.2;
                }
                else if (coil.geometryType.name == Database.GeometryTypeID.F25x22.ToString())
                {
                    if (coil.finMaterial.Type == Database.MaterialType.Aluminium || coil.finMaterial.Type == Database.MaterialType.Hydrophilic_Coated_Al)
                    {
                        if (tubeType == Database.TubeDiameterType.Inch3_8.ToString()) tempDouble1 = 5.4;
                        if (tubeType == Database.TubeDiameterType.Inch5_16.ToString()) tempDouble1 = 4.4;
                    }
                    else if (coil.finMaterial.Type == Database.MaterialType.Epoxy_Coated_Al)
                    {
                        if (tubeType == Database.TubeDiameterType.Inch3_8.ToString()) tempDouble1 = 5.5;
                        if (tubeType == Database.TubeDiameterType.Inch5_16.ToString()) tempDouble1 = 4.2;
                    }
                    else if (coil.finMaterial.Type == Database.MaterialType.Copper)
                    {
                        tempDouble1 = 3.6;
                    }
                }
                else if (coil.geometryType.name == Database.GeometryTypeID.M25x22.ToString() && tubeType == Database.TubeDiameterType.Inch3_8.ToString())
                {
                    if (coil.finMaterial.Type == Database.MaterialType.Aluminium) tempDouble1 = 4.2; else if (coil.finMaterial.Type == Database.MaterialType.Epoxy_Coated_Al || coil.finMaterial.Type == Database.MaterialType.Hydrophilic_Coated_Al) tempDouble1 = 3.6;
                }
                else if (coil.geometryType.name == Database.GeometryTypeID.M25x12.ToString() && tubeType == Database.TubeDiameterType.Inch3_8.ToString())
                {
                    tempDouble1 = 2.5;
                }
                else if (coil.geometryType.name == Database.GeometryTypeID.M25x12.ToString() && tubeType == Database.TubeDiameterType.Inch5_16.ToString())
                {
                    tempDouble1 = 2.7;
                }
                else if (coil.geometryType.name == Database.GeometryTypeID.M25x25.ToString())
                {
                    if (coil.finMaterial.Type == Database.MaterialType.Aluminium) tempDouble1 = 4.0; else if (coil.finMaterial.Type == Database.MaterialType.Epoxy_Coated_Al || coil.finMaterial.Type == Database.MaterialType.Hydrophilic_Coated_Al) tempDouble1 = 3.9;
                }
                else if (coil.geometryType.name == Database.GeometryTypeID.F32x28.ToString() && (tubeType == Database.TubeDiameterType.Inch1_2.ToString() || tubeType == Database.TubeDiameterType.Metric12.ToString() || tubeType == Database.TubeDiameterType.Inch3_8.ToString()))
                {
                    if (coil.finMaterial.Type == Database.MaterialType.Aluminium || coil.finMaterial.Type == Database.MaterialType.Epoxy_Coated_Al || coil.finMaterial.Type == Database.MaterialType.Hydrophilic_Coated_Al)
                    {
                        tempDouble1 = 8.0;
                        // For this geometry with more than 12 rows and Metric12 tubes, the limit
                        // of 8.0 drops to 6.0 for plain aluminium and to 4.0 for coated aluminium.
                        if (coil.rowCount > 12.0 && tubeType == Database.TubeDiameterType.Metric12.ToString())
                        {
                            if (coil.finMaterial.Type == Database.MaterialType.Aluminium) tempDouble1 = 6.0; else tempDouble1 = 4.0;
                        }
                    }
                    else if (coil.finMaterial.Type == Database.MaterialType.Copper)
                    {
                        tempDouble1 = 4.0;
                    }
                }
                else if (coil.geometryType.name == Database.GeometryTypeID.F38x33.ToString() && (tubeType == Database.TubeDiameterType.Inch5_8.ToString() || tubeType == Database.TubeDiameterType.Inch1_2.ToString() || tubeType == Database.TubeDiameterType.Metric12.ToString() || tubeType == Database.TubeDiameterType.Metric15.ToString()))
                {
                    if (coil.finMaterial.Type == Database.MaterialType.Aluminium || coil.finMaterial.Type == Database.MaterialType.Epoxy_Coated_Al || coil.finMaterial.Type == Database.MaterialType.Hydrophilic_Coated_Al) tempDouble1 = 8.0; else if (coil.finMaterial.Type == Database.MaterialType.Copper) tempDouble1 = 4.2; else if (coil.finMaterial.Type == Database.MaterialType.AlMg3) tempDouble1 = 4.0;
                }
                else if (coil.geometryType.name == Database.GeometryTypeID.M40x35.ToString() && (tubeType == Database.TubeDiameterType.Inch5_8.ToString() || tubeType == Database.TubeDiameterType.Metric15.ToString() || tubeType == Database.TubeDiameterType.Inch1_2.ToString() || tubeType == Database.TubeDiameterType.Metric12.ToString()))
                {
                    if (coil.finMaterial.Type == Database.MaterialType.Aluminium || coil.finMaterial.Type == Database.MaterialType.Epoxy_Coated_Al || coil.finMaterial.Type == Database.MaterialType.Hydrophilic_Coated_Al) tempDouble1 = 8.0; else if (coil.finMaterial.Type == Database.MaterialType.Copper) tempDouble1 = 4.2; else if (coil.finMaterial.Type == Database.MaterialType.AlMg3) tempDouble1 = 4;
                }
                else if (coil.geometryType.name == Database.GeometryTypeID.M35x35.ToString() && (tubeType == Database.TubeDiameterType.Metric12.ToString() || tubeType == Database.TubeDiameterType.Metric15.ToString()))
                {
                    if (coil.finMaterial.Type == Database.MaterialType.Aluminium) tempDouble1 = 12; else if (coil.finMaterial.Type == Database.MaterialType.Epoxy_Coated_Al) tempDouble1 = 10; else if (coil.finMaterial.Type == Database.MaterialType.Hydrophilic_Coated_Al) tempDouble1 = 5; else if (coil.finMaterial.Type == Database.MaterialType.Copper) tempDouble1 = 4; else if (coil.finMaterial.Type == Database.MaterialType.AlMg3) tempDouble1 = 8;
                }
                else if (coil.geometryType.name == Database.GeometryTypeID.M50x50.ToString())
                {
                    if (coil.finMaterial.Type == Database.MaterialType.Aluminium) tempDouble1 = 19.7;
                    else if (coil.finMaterial.Type == Database.MaterialType.Epoxy_Coated_Al)
                    {
                        // Epoxy-coated fins on this geometry allow 12 with Metric15 tubes and 6
                        // with any other tube.
                        if (coil.tubeDiameter.TubeDiameterType == Database.TubeDiameterType.Metric15) tempDouble1 = 12; else tempDouble1 = 6;
                    }
                    else if (coil.finMaterial.Type == Database.MaterialType.Hydrophilic_Coated_Al) tempDouble1 = 6;
                }
                // Code 9 is raised when the coil's finPitch exceeds the limit divided by 1000 by
                // more than 1e-9. Example: M25x12 with 3/8 tubes has a limit of 2.5, which becomes
                // 0.0025, so a pitch of 0.003 warns.
                if (tempDouble1 != 0.0 && tempDouble1 / 1000.0 - coil.finPitch < -0.000000001)
                {
                    AccumulateWarningMessages(9, Language.GetMessage(Language.Message.WarningFinDistance, LanguageID), ref WarningNumbers, ref WarningDescription);
                }
            }
            if (fan != null)
            {
                // The total inlet volumetric flow is split evenly across the fans and compared
                // with the single-fan range.
                double flowPerFan = air.i.vf / fan.Count;
                // Code 10 is raised when the flow per fan lies outside [Vmin, Vmax] or within 1e-6
                // of either end, so a fan running exactly at its limit is flagged too.
                if (System.Math.Abs(fan.Vmin - flowPerFan) < 0.000001 ||
                    System.Math.Abs(fan.Vmax - flowPerFan) < 0.000001 ||
                    (fan.Vmin > flowPerFan || fan.Vmax < flowPerFan))
                {
                    AccumulateWarningMessages(10, Language.GetMessage(Language.Message.WarningFanRange, LanguageID), ref WarningNumbers, ref WarningDescription);
                }
            }
            // The circuits-per-manifold limit of 33 applies only to evaporators.
            double circuitsPerManifold = coil.circuitCount / coil.manifoldSetCount;
            if (coil.type == CoilType.Evaporator && circuitsPerManifold > 33)
            {
                AccumulateWarningMessages(11, Language.GetMessage(Language.Message.WarningDistributorCircuits, LanguageID), ref WarningNumbers, ref WarningDescription);
            }
            // Code 12 is a single template; %1 and %2 are replaced with the diameter and its
            // listed metric size. Geometry diameters "1/2" and "5/8" each add it.
            if (coil.geometryDiameter == "1/2") AccumulateWarningMessages(12, Language.GetMessage(Language.Message.WarningGeometryNotProduced_XX, LanguageID).Replace("%1", "1/2\"").Replace("%2", "12 mm"), ref WarningNumbers, ref WarningDescription);
            if (coil.geometryDiameter == "5/8") AccumulateWarningMessages(12, Language.GetMessage(Language.Message.WarningGeometryNotProduced_XX, LanguageID).Replace("%1", "5/8\"").Replace("%2", "15 mm"), ref WarningNumbers, ref WarningDescription);
            // Uspmode always adds code 14 when it is set.
            if (coil.Uspmode)
            {
                AccumulateWarningMessages(14, Language.GetMessage(Language.Message.WarningOfUspmode, LanguageID), ref WarningNumbers, ref WarningDescription);
            }
        }

        /// <summary>
        /// Keeps the two strings in step: the n-th number belongs to the n-th description. Example:
        /// adding code 2 and then code 4 gives "2|4" and "textA|textB".
        /// </summary>
        private void AccumulateWarningMessages(int WarningNumber, string WarningDescription, ref string WarningNumbersString, ref string WarningDescriptionString)
        {
            // The separator is added to both strings only when the number list already has
            // content, so the first entry has no leading pipe.
            if (WarningNumbersString != "")
            {
                WarningNumbersString += "|";
                WarningDescriptionString += "|";
            }
            WarningNumbersString = WarningNumbersString + WarningNumber.ToString();
            WarningDescriptionString = WarningDescriptionString + WarningDescription;
        }

        /// <summary>
        /// Copies the fan curve coefficients, range, count and modes from the input onto the Fan
        /// that Fan1 and the warning check later read.
        /// </summary>
        private void DetermineFanProperties(CoilInputNEW input, Fan fan)
        {
            fan.a = input.FanA;
            fan.b = input.FanB;
            fan.c = input.FanC;
            fan.d = input.FanD;
            fan.FanReferenceDensity = input.FanReferenceDensity;
            // Vmin and Vmax are divided by 3600 to turn per-hour input into per-second values.
            // Fan1 multiplies them by Count to get total-flow bounds.
            fan.Vmin = input.FanVolumetricFlowMin / 3600.0;
            fan.Vmax = input.FanVolumetricFlowMax / 3600.0;
            fan.Count = input.FanCount;
            fan.LossRatio = input.FanLossRatio;
            fan.ModeFanDirection = input.ModeFanDirection;
            // Uspmode overrides the input direction with mode 2 for every coil type except 4. In
            // Fan1, mode 2 reads the fan curve at the inlet flow with no density correction.
            if (input.Uspmode && input.CoilType != 4) fan.ModeFanDirection = 2;
            fan.FanRowCount = input.FanRowCount;
            fan.FanCountPerRow = input.FanCountPerRow;
            fan.ModeFanVolFlowRangeExtension = input.ModeFanVolFlowRangeExtension;
        }

        /// <summary>
        /// Finds the total air flow at which the fan curve pressure equals the coil's air-side
        /// pressure drop, plus the cool pad drop when a pad is added. The first pass runs at q and
        /// the second at Q; after that, each pass runs at the midpoint of the [minQ, maxQ] bracket.
        /// The loop leaves through the 1.0 match or a thrown CalterexException; it stores the final
        /// flows and pressures on the fan.
        /// </summary>
        private void Fan1(ref Air air, ref Mixture mixture, ref Refrigerant refrigerant, ref CoilProperties coil, ref Fan fan, ref CoolPad CoolPad, ref Air CoolPadAir, ref CoilInputNEW Input)
        {
            // q and Q are the total flows for all fans at their per-fan Vmin and Vmax. q and Q can
            // move outward when range extension is on; minQ and maxQ are the bisection bounds.
            double q = fan.Vmin * fan.Count;
            double Q = fan.Vmax * fan.Count;
            double minQ = q;
            double maxQ = Q;
            double volumetricFlow = q; // Volumetric flow starts with the lowest possible
            double dPfan = -1.0, dPair = -1.0;
            int maxiter = 100; // Maximum of iterations of the loop

            double volumetricFlow_old = q;
            // Each pass sets the flow, reruns the coil model, and then moves the bracket. Reaching
            // pass maxiter - 1, or the flow stalling, in the midpoint phase throws an exception.
            for (int k = 0; k < maxiter; k++)
            {
                double vflowbefore = volumetricFlow;
                air.i.vf = volumetricFlow;
                // Dry-air mass flow is the volumetric flow times moist-air density divided by (1 +
                // humidity ratio). Example: 2.0 × 1.2 / 1.01 ≈ 2.376.
                air.mf = air.i.vf * air.i.rhoMixture / (1.0 + air.i.w);
                // Face velocity is the volumetric flow over the total face area. The warning
                // checks read this velocity.
                air.i.v = air.i.vf * (1.0 / coil.faceAreaTotal);
                if (Input.AddCoolPad != 0) // if cool pad active, calculate outlet conditions of the air preceeding the coil
                {
                    CoolPadAir.i.vf = volumetricFlow;
                    CoolPadAir.mf = air.i.vf * CoolPadAir.i.rhoMixture / (1.0 + CoolPadAir.i.w);
                    CoolPadAir.i.v = CoolPadAir.i.vf * (1.0 / coil.faceAreaTotal);
                    CoolPadOutletCondCalc(CoolPad, CoolPadAir, coil);
                    // At the starting flow q, a failed pad validation propagates at once; at
                    // higher flows it is caught below.
                    if (volumetricFlow == q)
                    {
                        ValidateCoolPadOutletCond(Input, CoolPadAir);
                    }
                    else
                    {
                        try
                        {
                            ValidateCoolPadOutletCond(Input, CoolPadAir);
                        }
                        catch (Exception)
                        {
                            // A pad validation failure at a higher flow restarts from the
                            // midpoint. It rethrows once the bracket's lower bound has risen above
                            // the last recorded value or the passes run out.
                            if (volumetricFlow_old < minQ || k >= maxiter - 1)
                            {
                                throw;
                            }
                            // The failed flow becomes the new upper bound and the next pass tries
                            // the midpoint, skipping the coil and pressure steps for this pass.
                            volumetricFlow_old = minQ;
                            maxQ = volumetricFlow;
                            volumetricFlow = (maxQ + minQ) / 2;
                            continue;
                        }
                    }
                    FinalizeAirProperties(CoolPadAir, coil);
                    // temp carries the pad's outlet temperature and relative humidity, with
                    // ModeAirFlow 2 and the mass flow converted to per hour. The coil air and
                    // fluid are then reinitialized from it, so the coil sees pad-conditioned air.
                    CoilInputNEW temp = Input.Copy();
                    temp.AirTemperatureInlet = CoolPadAir.o.T;
                    temp.ModeAirMoistureInlet = 0;
                    temp.AirHumidityInlet = CoolPadAir.o.phi;
                    temp.ModeAirFlow = 2;
                    temp.AirMassFlowInlet = air.mf * 3600.0; // kg/h
                    InitializeAir(temp, air, coil);
                    InitializeFluid(temp, mixture, refrigerant, coil);
                }
                // The air pressure drop is cleared so that the coil routine for this pass sets it
                // from scratch.
                air.dP = 0.0;

                // Exactly one coil model runs, chosen by coil type, and each copies air.dP into
                // dPair. For any other type, dPair keeps its last value.
                if (coil.type == CoilType.Cooler)
                {
                    CoolerFluidInletOutletTemperature(ref air, ref mixture, ref coil);
                    dPair = air.dP;
                }
                else if (coil.type == CoilType.Evaporator)
                {
                    EvapWithoutFlowStepByStep(ref air, ref refrigerant, ref coil);
                    dPair = air.dP;
                }
                else if (coil.type == CoilType.Heater || coil.type == CoilType.OilCooler)
                {
                    Heater(ref air, ref mixture, ref coil);
                    dPair = air.dP;
                }
                else if (coil.type == CoilType.Condenser)
                {
                    CondenserFluidOutletTemperatureStepByStep(ref air, ref refrigerant, ref coil);
                    dPair = air.dP;
                }
                else if (coil.type == CoilType.PumpedEvaporator)
                {
                    PumpedEvaporator(ref air, ref refrigerant, ref coil);
                    dPair = air.dP;
                }
                // With a pad, the pad drop is added to the coil drop, so the fan must overcome
                // both.
                if (Input.AddCoolPad != 0)
                {
                    CoolPadAir.dP = CoolPadPressureDrop(CoolPad, CoolPadAir, coil);
                    dPair = air.dP + CoolPadAir.dP;
                }

                double fanDensity = fan.FanReferenceDensity;
                if (fan.ModeFanDirection == 0)
                {
                    // Mode 0 evaluates the fan at the outlet state: the ideal-gas density of moist
                    // air from atmospheric pressure, outlet absolute temperature and humidity
                    // ratio, and the outlet volumetric flow from the same mass flow.
                    air.o.rhoMixture = 28.96 * air.Patmosphere / 8314.41 / air.o.T_K * (air.o.w + 1) / (1 + air.o.w * 28.96 / 18.02);
                    air.o.vf = air.mf / air.o.rhoMixture * (1 + air.o.w);
                    dPfan = dPFan(fan, air.o.vf);
                    // The fan curve is scaled by the ratio of actual density to the curve's
                    // reference density. Example: 1.1 / 1.2 lowers the pressure by about 8%.
                    dPfan = dPfan * (air.o.rhoMixture / fanDensity);
                }
                else if (fan.ModeFanDirection == 1)
                {
                    dPfan = dPFan(fan, volumetricFlow);
                    // Mode 1 reads the curve at the trial inlet flow and corrects it with the pad
                    // inlet density when a pad is present, otherwise with the coil inlet density.
                    if (Input.AddCoolPad == 0) dPfan = dPfan * (air.i.rhoMixture / fanDensity); else dPfan = dPfan * (CoolPadAir.i.rhoMixture / fanDensity);
                }
                else if (fan.ModeFanDirection == 2)
                {
                    dPfan = dPFan(fan, volumetricFlow);
                }

                // First phase, at the lowest flow: a nonzero SurfaceReserveErrorType of 2 or 4
                // throws at once. With no error type set, a fan too weak even at q either halves
                // the lower bound, when range extension is on, or throws.
                if (volumetricFlow == q)
                {
                    if (coil.SurfaceReserveErrorType != SurfaceReserveErrorType.Zero)
                    {
                        if (coil.SurfaceReserveErrorType == 2)
                        {
                            throw new CalterexException(Language.Message.CoilSurfaceAreaTooSmall, 72);
                        }
                        else if (coil.SurfaceReserveErrorType == 4)
                        {
                            throw new CalterexException(Language.Message.FluidPressureDropTooMuch, 74);
                        }
                    }
                    else
                    {
                        if (dPfan < dPair)
                        {
                            if (fan.ModeFanVolFlowRangeExtension == 1)
                            {
                                // Halving the lower bound and keeping volumetricFlow at the new q
                                // repeats this phase at half the flow, until the fan curve reaches
                                // the drop or the passes run out.
                                minQ = minQ / 2;
                                q = minQ;
                            }
                            else
                            {
                                throw new CalterexException(Language.Message.FanOutOfRangeVmin, 1000);
                            }
                        }
                    }
                    // When the fan is strong enough at q, or an error type is set, the search
                    // moves to the top flow Q next.
                    if (coil.SurfaceReserveErrorType == SurfaceReserveErrorType.Zero && dPfan < dPair) volumetricFlow = q; else volumetricFlow = Q;
                }
                else if (volumetricFlow == Q)
                {
                    // Second phase, at the top flow: error type 1 throws at once. With no error
                    // type set, a fan still stronger than the drop at Q either doubles the upper
                    // bound or throws.
                    if (coil.SurfaceReserveErrorType != SurfaceReserveErrorType.Zero)
                    {
                        if (coil.SurfaceReserveErrorType == 1)
                        {
                            throw new CalterexException(Language.Message.CoilSurfaceAreaTooLarge, 71);
                        }
                    }
                    else
                    {
                        if (dPfan > dPair)
                        {
                            if (fan.ModeFanVolFlowRangeExtension == 1)
                            {
                                maxQ = maxQ * 2;
                                Q = maxQ;
                            }
                            else
                            {
                                throw new CalterexException(Language.Message.FanOutOfRangeVmax, 1000);
                            }
                        }
                    }
                    // A doubled Q is retested as the new top flow; otherwise the bisection starts
                    // at the bracket midpoint.
                    if (coil.SurfaceReserveErrorType == SurfaceReserveErrorType.Zero && dPfan > dPair) volumetricFlow = maxQ; else volumetricFlow = (minQ + maxQ) / 2;
                }
                else
                {
                    // The search has converged once the fan and air pressures differ by less than
                    // 1.0.
                    if (Math.Abs(dPfan - dPair) < 1.0)
                    {
                        break;
                    }
                    if (coil.SurfaceReserveErrorType == SurfaceReserveErrorType.Zero)
                    {
                        // Higher flow raises the coil drop and lowers the fan pressure, so a fan
                        // below the drop means the flow is too high. The upper bound then drops to
                        // this flow; otherwise the lower bound rises to it.
                        if (dPfan < dPair)
                        {
                            maxQ = volumetricFlow;
                        }
                        else
                        {
                            minQ = volumetricFlow;
                        }
                    }
                    else
                    {
                        // With an error type set, the bracket moves one way whatever the
                        // pressures: type 1 always raises minQ and the others always lower maxQ.
                        // The search then ends at the 1.0 match, or at the stall check with the
                        // exception for that type.
                        if (coil.SurfaceReserveErrorType == 1)
                        {
                            minQ = volumetricFlow;
                        }
                        else
                        {
                            maxQ = volumetricFlow;
                        }
                    }
                    volumetricFlow = (maxQ + minQ) / 2;
                    // A flow change below 1e-8, or the last allowed pass, ends the search without
                    // a match. The exception is chosen by error type, with code 75 when no type is
                    // set.
                    if (k >= maxiter - 1 || Math.Abs(vflowbefore - volumetricFlow) < 0.00000001)
                    {
                        if (coil.SurfaceReserveErrorType == 1)
                        {
                            throw new CalterexException(Language.Message.CoilSurfaceAreaTooLarge, 71);
                        }
                        else if (coil.SurfaceReserveErrorType == 2)
                        {
                            throw new CalterexException(Language.Message.CoilSurfaceAreaTooSmall, 72);
                        }
                        else if (coil.SurfaceReserveErrorType == 3)
                        {
                            throw new CalterexException(Language.Message.CalculationNotConverged, 73);
                        }
                        else if (coil.SurfaceReserveErrorType == 4)
                        {
                            throw new CalterexException(Language.Message.FluidPressureDropTooMuch, 74);
                        }
                        else
                        {
                            throw new CalterexException(Language.Message.FanCouldntCalculate, 75);
                        }
                    }
                }
            }
            // The mass flow and pressures come from the last pass. fan.vf is the outlet flow in
            // mode 0 and the inlet flow in modes 1 and 2; for any other mode it is left unchanged.
            fan.mf = air.mf;
            if (fan.ModeFanDirection == 0)
            {
                fan.vf = air.o.vf;
            }
            else if (fan.ModeFanDirection == 1 || fan.ModeFanDirection == 2)
            {
                fan.vf = air.i.vf;
            }
            fan.dPcoil = dPair;
            fan.dP = dPfan;
        }

        /// <summary>
        /// Fan curve pressure as a cubic in the per-fan flow x = volumetricFlow / Count: a + b·x +
        /// c·x² + d·x³. Example: Count 2 and flow 4 give x = 2; with a = 500, b = -10, c = -5 and d
        /// = 0, the result is 500 - 20 - 20 = 460.
        /// </summary>
        private double dPFan(Fan fan, double volumetricFlow)
        {
            return fan.a + fan.b * (volumetricFlow / fan.Count) + fan.c * Power(volumetricFlow / fan.Count, 2) + fan.d * Power(volumetricFlow / fan.Count, 3);
        }
    }
}
