/*
 * Works out manifold velocity limits and sizes, the coil's dry mass and internal volume, the
 * tube-row distance (TR) and end-to-end length (LDMax) that depend on the manifolds and
 * distributor, and a stepwise thermal rating of a pumped evaporator. Most methods read and write
 * fields of one shared CoilProperties object, so call order matters: manifold sizes must be set
 * before GetTR, GetE and the length methods read them, and GetTR and GetE look up tables keyed by
 * the outlet manifold ID. GetDistributorMaximumDiameter feeds both GetTR and EvapLDMaxLLCalc, and
 * a -1 from it becomes a -1 TR or LDMax. PumpedEvaporator fills point and interval arrays, then
 * keeps adjusting the assumed air outlet temperature until the coil's external area matches the
 * area the two-phase solver requires, and finally writes loads, temperatures and pressure drops
 * back onto the air, fluid and coil objects.
 */
using System;
using System.Runtime.InteropServices;
using System.Data.OleDb;
using System.Windows.Forms;


namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        #region Functions

        #region GetMaxManifoldVelocity
        /// <summary>
        /// Returns the maximum allowed manifold velocity in m/s and, in most branches, also stores
        /// it on coil as the inlet or outlet limit, so callers can read it back from there.
        /// Condensers get fixed limits whatever the material; other coils branch first on copper
        /// versus other manifold materials, then on pumped-evaporator type and manifold diameter.
        /// mixture is read in the diameter branches, so it must be non-null there; refrigerant is
        /// only dereferenced for a pumped evaporator's outlet manifold.
        /// </summary>
        double GetMaxManifoldVelocity(Mixture mixture, Refrigerant refrigerant, CoilProperties coil, bool OutletManifold)
        {
            double maximumAllowedVelocity;
            if (coil.type == CoilType.Condenser)
            {
                if (OutletManifold)
                {
                    // Condenser limits are fixed constants, 0.76 for the outlet against 5.0 for
                    // the inlet, and do not depend on the manifold diameter.
                    maximumAllowedVelocity = 0.76;
                    coil.manifoldOutletMaxVelocity = maximumAllowedVelocity;
                }
                else
                {
                    maximumAllowedVelocity = 5.0;
                    coil.manifoldInletMaxVelocity = maximumAllowedVelocity;
                }
            }
            else if (coil.manifoldMaterial.Type == Database.MaterialType.Copper)
            {
                if (coil.type == CoilType.PumpedEvaporator)
                {
                    if (!OutletManifold)
                    {
                        maximumAllowedVelocity = 1;
                        coil.manifoldInletMaxVelocity = maximumAllowedVelocity;
                    }
                    else
                    {
                        // For a pumped evaporator's outlet the limit is not a constant but the
                        // vapor velocity in one tube: mass flow per circuit divided by the
                        // circulation rate gives the vapor share. Example: 1 kg/s over 20 circuits
                        // at rate 4 gives 0.0125 kg/s; at rho 10 kg/m³ that is 0.00125 m³/s, and
                        // through a 10 mm bore (7.85e-5 m²) about 15.9 m/s.
                        double totalVaporMassflow = refrigerant.mf / coil.circuitCount / refrigerant.CirculationRate;
                        // This holds the vapor volume flow in m³/s. For example,
                        // 0.05 kg/s at rho 10 kg/m³ gives 0.005 m³/s.
                        double totalVaporVolumeFlow = totalVaporMassflow / refrigerant.d.rho;
                        double vaporVelocityTube = totalVaporVolumeFlow / (pi * Math.Pow(((coil.tubeDiameterInternal / 2.0)), 2.0));
                        maximumAllowedVelocity = vaporVelocityTube;
                        coil.manifoldOutletMaxVelocity = maximumAllowedVelocity;
                    }
                }
                else
                {
                    // Thresholds here are 54 and 80 mm, unlike the 60.3 and 89.9 mm used for
                    // non-copper manifolds below; only mixture ID 0 earns a higher limit on larger
                    // manifolds.
                    if (coil.manifoldInletDiameter <= 54)
                        maximumAllowedVelocity = 1.5;
                    else if (coil.manifoldInletDiameter <= 80)
                    {
                        // Unlike the branch for larger diameters, the 2 m/s limit here also needs
                        // refrigerant to be null; with a non-null refrigerant it falls to 1.8 even
                        // for mixture ID 0.
                        if (mixture.ID == 0 && refrigerant == null)
                            maximumAllowedVelocity = 2;
                        else
                            maximumAllowedVelocity = 1.8;
                    }
                    else
                    {
                        if (mixture.ID == 0)
                            maximumAllowedVelocity = 2.4;
                        else
                            maximumAllowedVelocity = 1.8;
                    }
                    // Copper manifolds on coils other than condensers and pumped evaporators store
                    // the same limit for inlet and outlet.
                    coil.manifoldInletMaxVelocity = maximumAllowedVelocity;
                    coil.manifoldOutletMaxVelocity = coil.manifoldInletMaxVelocity;
                }
            }
            else
            {
                // For non-copper manifolds every sub-branch below only returns the limit; nothing
                // is written to coil.
                if (!(coil.type == CoilType.PumpedEvaporator))
                {
                    if (coil.manifoldInletDiameter <= 60.3)
                        maximumAllowedVelocity = 1.5;
                    else if (coil.manifoldInletDiameter <= 89.9)
                    {
                        if (mixture.ID == 0)
                            maximumAllowedVelocity = 2;
                        else
                            maximumAllowedVelocity = 1.8;
                    }
                    else
                    {
                        if (mixture.ID == 0)
                            maximumAllowedVelocity = 2.4;
                        else
                            maximumAllowedVelocity = 1.8;
                    }
                }
                else
                {
                    if (!OutletManifold)
                        maximumAllowedVelocity = 1;
                    else
                    {
                        // Same per-tube vapor velocity as in the copper branch above, with the
                        // same dependence on circuit count and circulation rate.
                        double totalVaporMassflow = refrigerant.mf / coil.circuitCount / refrigerant.CirculationRate;
                        double totalVaporVolumeFlow = totalVaporMassflow / refrigerant.d.rho;
                        double vaporVelocityTube = totalVaporVolumeFlow / (pi * Math.Pow(((coil.tubeDiameterInternal / 2.0)), 2.0));
                        maximumAllowedVelocity = vaporVelocityTube;
                    }
                }
            }
            return maximumAllowedVelocity;
        }

        #endregion

        #region AutomaticManifoldCalculations
        /// <summary>
        /// Picks manifold diameters according to coil.modeManifold, then copies inlet and outlet
        /// diameters and the set count to coilOutput. A mode other than the two handled here leaves
        /// coil unchanged and only does that copy. Sizing calls always pass a null refrigerant and
        /// start with the inlet manifold.
        /// </summary>
        void AutomaticManifoldCalculations(Mixture fluid, CoilProperties coil, CoilProperties coilOutput)
        {
            bool OutletManifold = false;
            if (coil.modeManifold == ModeManifold.MakeProgramSelectManifold)
            {
                // A null inletManifold from the sizing call switches to a fixed fallback diameter;
                // note that only manifoldInletDiameter is set then, and coil.inletManifold stays
                // null.
                coil.inletManifold = GetManifoldSizeMm(fluid, null, coil, OutletManifold);
                // Fallback diameters are in millimetres and depend on the manifold material ID and the
                // coil type.
                if (coil.inletManifold == null)// in case no solution found, use automatic size
                {
                    if (coil.manifoldMaterialID == 2 || coil.type == CoilType.Condenser) //solder manifold
                    {
                        coil.manifoldInletDiameter = 133;
                    }
                    else if (coil.manifoldMaterialID == 5) //copper
                    {
                        coil.manifoldInletDiameter = 139.7;
                    }
                    else
                    {
                        coil.manifoldInletDiameter = 88.9;
                    }
                }
                // -1 marks the outlet diameter as unset; for a condenser, if it is still -1 after
                // the outlet sizing call, 133 mm is used, while other types simply copy the inlet
                // diameter.
                coil.manifoldOutletDiameter = -1;

                if (coil.type == CoilType.Condenser)
                {
                    OutletManifold = true;
                    coil.outletManifold = GetManifoldSizeMm(fluid, null, coil, OutletManifold);
                    if (coil.manifoldOutletDiameter == -1)
                    {
                        coil.manifoldOutletDiameter = 133;
                    }
                }
                else
                    coil.manifoldOutletDiameter = coil.manifoldInletDiameter;
            }
            else if (coil.modeManifold == ModeManifold.MultipleSetManifold)//Ready - Limited User - Manifold Set Count change
            {
                // Tries 1 to 4 manifold sets in turn and stops at the first count for which
                // manifoldInletDiameter is no longer -1; the test reads that field, not the
                // returned inletManifold. If the fourth try still leaves -1, fixed fallbacks go to
                // both inlet and outlet and manifoldSetCount stays at 4.
                for (int i = 0; i <= 3; i++)
                {
                    coil.manifoldSetCount = i + 1;
                    coil.inletManifold = GetManifoldSizeMm(fluid, null, coil, OutletManifold);
                    if (coil.manifoldInletDiameter != -1)
                    {
                        coil.manifoldOutletDiameter = coil.manifoldInletDiameter;
                        break;
                    }
                    if (coil.manifoldSetCount == 4 && coil.manifoldInletDiameter == -1)
                    {
                        // In this mode every non-condenser material other than ID 2 gets 139.7 mm,
                        // unlike the single-set mode above, which uses 88.9 mm for materials other
                        // than IDs 2 and 5.
                        if (coil.manifoldMaterialID == 2 || coil.type == CoilType.Condenser) //solder manifold
                        {
                            coil.manifoldInletDiameter = 133;
                            coil.manifoldOutletDiameter = 133;
                        }
                        else //copper
                        {
                            coil.manifoldInletDiameter = 139.7;
                            coil.manifoldOutletDiameter = 139.7;
                        }
                    }
                }
            }
            // This copy runs in every mode, so coilOutput always mirrors the final manifold fields
            // of coil.
            coilOutput.manifoldInletDiameter = coil.manifoldInletDiameter;
            coilOutput.manifoldOutletDiameter = coil.manifoldOutletDiameter;
            coilOutput.manifoldSetCount = coil.manifoldSetCount;
        }
        #endregion

        #region CalculateDryWeight
        /// <summary>
        /// Returns the coil's dry mass as the sum of tubes, fins, both manifolds, manifold brackets
        /// and frames. Densities come from Database.Materials, indexed either by a material type
        /// cast to int or by fixed indices.
        /// </summary>
        double CalculateDryWeight(CoilProperties coil)
        {
            // Tube mass is the ring area pi*(Do² − (Do − 2t)²)/4 times coil length, density and
            // the number of tubes over all rows; Do and t must be in the same unit as coil.length
            // for the product to be consistent.
            double tubeWeight = pi * ((Math.Pow(coil.tubeDiameter.NominalDiameter, 2) - (Math.Pow((coil.tubeDiameter.NominalDiameter - 2 * coil.tubeThickness), 2))) / 4) * coil.length * Database.Materials[(int)coil.tubeMaterial.Type].Density * coil.tubeCount * coil.rowCount;

            // Fin mass treats each fin as a full plate, XT*tubeCount high and XL*rowCount deep,
            // with no area removed for tube holes, times fin thickness, density and fin count.
            double finWeight = coil.geometryType.XT * coil.tubeCount * (coil.geometryType.XL * coil.rowCount) * coil.finThickness * Database.Materials[(int)coil.finMaterial.Type].Density * coil.finCount;

            double outletManifoldWeight;
            double inletManifoldWeight;
            {
                // Despite its name, density holds an index into Database.Materials: 2 for copper
                // manifolds, 6 for all others.
                int density;
                if (coil.manifoldMaterial.Type == Database.MaterialType.Copper)
                    density = 2;
                else
                    density = 6;
                // Manifold mass is modelled as a thin-walled pipe: length 0.175 m plus the fin
                // height XT*tubeCount, times circumference 2*pi*r with r taken from the outer
                // diameter in mm, times wall thickness in mm, both converted to metres.
                outletManifoldWeight = (0.175 + coil.geometryType.XT * coil.tubeCount) * 2 * pi * (coil.outletManifold.OuterDiameter / 2 / 1000) * coil.outletManifold.Thickness / 1000 * Database.Materials[density].Density;
                // A DX evaporator is fed by a distributor and has no inlet manifold; its outlet
                // manifold dimensions stand in for it.
                Database.ManifoldProperty inletManifold = coil.inletManifold == null ? coil.outletManifold : coil.inletManifold;
                inletManifoldWeight = (0.175 + coil.geometryType.XT * coil.tubeCount) * 2 * pi * (inletManifold.OuterDiameter / 2 / 1000) * inletManifold.Thickness / 1000 * Database.Materials[density].Density;
            }

            double tempThickness = 0.0015;
            double frameWeight = coil.geometryType.XT * coil.tubeCount * (coil.geometryType.XL * coil.rowCount) * tempThickness * Database.Materials[1].Density * (Convert.ToInt32((coil.length * 1000) / 1200) + 1);

            // Rounding to 6 decimals before the floor keeps an exact multiple of 1.2 m, such as
            // 2.4 m, from landing just below 2 through floating-point error. Example: 3.0 m gives
            // 2.5 and so 2 pieces; a coil shorter than 1.2 m gives 0 and no back frame mass.
            int bendCount = Convert.ToInt32(Math.Floor(Math.Round((coil.length / 1.20), 6)));

            //Calculation for the back mirror case //added in V 3.4.0.0
            double backFrameWidth = coil.TR + 0.060;
            double backFrameHeigth = coil.HR;
            double backFrameThickness = tempThickness;
            // Back frame thickness depends on geometry family, tube count and row count;
            // combinations not matched below keep the 1.5 mm default from tempThickness.
            if (coil.geometryType.name == "F32x28" || coil.geometryType.name == "F38x33" || coil.geometryType.name == "F38x66" || coil.geometryType.name == "M35x35" || coil.geometryType.name == "M40x35" || coil.geometryType.name == "M50x50")
            {
                // For these six geometries: up to 30 tubes and 10 rows gives 1.5 mm; 31 to 40
                // tubes gives 1.5 mm up to 5 rows and 2 mm above; 41 to 90 tubes with up to 10
                // rows gives 2 mm.
                if (0 < coil.tubeCount && coil.tubeCount <= 30)
                {
                    if (0 < coil.rowCount && coil.rowCount <= 10)
                    {
                        backFrameThickness = 0.0015;
                    }
                }
                else if (30 < coil.tubeCount && coil.tubeCount <= 40)
                {
                    if (0 < coil.rowCount && coil.rowCount <= 5)
                    {
                        backFrameThickness = 0.0015;
                    }
                    else if (5 < coil.rowCount)
                    {
                        backFrameThickness = 0.002;
                    }
                }
                else if (40 < coil.tubeCount && coil.tubeCount <= 90)
                {
                    if (0 < coil.rowCount && coil.rowCount <= 10)
                    {
                        backFrameThickness = 0.002;
                    }
                }

            }
            else
            {
                // For other geometries: up to 12 tubes and 4 rows, or 13 to 50 tubes and 10 rows,
                // gives 1.5 mm; 51 to 90 tubes gives 1.5 mm up to 5 rows and 2 mm for 6 to 10
                // rows.
                if (0 < coil.tubeCount && coil.tubeCount <= 12)
                {
                    if (0 < coil.rowCount && coil.rowCount <= 4)
                    {
                        backFrameThickness = 0.0015;
                    }
                }
                else if (12 < coil.tubeCount && coil.tubeCount <= 50)
                {
                    if (0 < coil.rowCount && coil.rowCount <= 10)
                    {
                        backFrameThickness = 0.0015;
                    }
                }
                else if (50 < coil.tubeCount && coil.tubeCount <= 90)
                {
                    if (0 < coil.rowCount && coil.rowCount <= 5)
                    {
                        backFrameThickness = 0.0015;
                    }
                    else if (5 < coil.rowCount && coil.rowCount <= 10)
                    {
                        backFrameThickness = 0.002;
                    }
                }
                // This check runs after the tube-count chain, so for 71 to 90 tubes with 6 to 10
                // rows it replaces the 2 mm set just above with 1.5 mm.
                if (70 < coil.tubeCount)
                {
                    if (0 < coil.rowCount && coil.rowCount <= 10)
                    {
                        backFrameThickness = 0.0015;
                    }
                }
            }

            if (backFrameThickness == 0)
            {
                if (coil.tubeCount <= 30)
                {
                    backFrameThickness = 0.0012;
                }
                else if (coil.tubeCount <= 40)
                {
                    if (coil.rowCount <= 5)
                    {
                        backFrameThickness = 0.0012;
                    }
                    else
                    {
                        backFrameThickness = 0.0015;
                    }
                }
                else
                {
                    backFrameThickness = 0.0015;
                }
            }


            double backFrameDensity = Database.Materials[1].Density;
            // Back frame mass is one panel of (TR + 60 mm) by HR at the chosen thickness,
            // multiplied by bendCount.
            double backFrameWeight = bendCount * backFrameWidth * backFrameHeigth * backFrameThickness * backFrameDensity;

            //Calculation of fronting mirror case //updated in V 3.4.0.0
            coil.FrameBackWidthBendLength = coil.tubeDiameter.Dimension_b;// corrected in V4.0.0.0
            // Front frame is TR wide and HR high plus twice dimension b (mm, converted to m) on
            // each axis. The line above assigns that same b to coil.FrameBackWidthBendLength,
            // replacing any value CalculateManifoldDependentDimensions stored there.
            double frontFrameWidth = coil.TR + 2 * coil.FrameBackWidthBendLength / 1000;
            double frontFrameHeigth = coil.HR + 2 * coil.tubeDiameter.Dimension_b / 1000;// corrected in V4.0.0.0
            double frontFrameThickness = tempThickness;
            // Up to 30 tubes, or 31 to 40 tubes with at most 5 rows, uses 1.2 mm; every other case
            // uses 1.5 mm.
            if (coil.tubeCount <= 30)
            {
                frontFrameThickness = 0.0012; // 1.2 mm
            }
            else if (coil.tubeCount <= 40)
            {
                if (coil.rowCount <= 5)
                {
                    frontFrameThickness = 0.0012;  // 1.2 mm
                }
                else
                {
                    frontFrameThickness = 0.0015;  // 1.5 mm
                }

            }
            else
            {
                frontFrameThickness = 0.0015; // 1.5 mm
            }

            // Front frame and bracket frame both use material 7, or material 6 when the fin ID is
            // 2.
            double frontFrameDensity = Database.Materials[7].Density;
            if (coil.geometry.FinID == 2)
            {
                frontFrameDensity = Database.Materials[6].Density;
            }

            double frontFrameWeight = frontFrameWidth * frontFrameHeigth * frontFrameThickness * frontFrameDensity;

            double tempTotalFrameOrBackMirrowFrame = frontFrameWeight;
            // The front frame mass enters twice, once directly and once through
            // tempTotalFrameOrBackMirrowFrame, so frames total back + 2 × front.
            frameWeight = backFrameWeight + frontFrameWeight + tempTotalFrameOrBackMirrowFrame;

            // Manifold Bracket Weight
            double bracketThickness = 0.0010;
            double bracketWeight = (0.085 + coil.length) * coil.TR * bracketThickness * Database.Materials[6].Density * 2;
            double defaultWidth = 30.0;
            double defaultHeigth = defaultWidth;
            // Bracket frame is TR by LR plus 30 mm on each side of both axes, converted from mm to
            // m.
            double bracketFrameWidth = coil.TR + 2 * defaultWidth / 1000;
            double bracketFrameHeigth = coil.LR + 2 * defaultHeigth / 1000;
            double bracketFrameThickness = bracketThickness;

            // Thickness steps with coil length: below 1.05 m 1.0 mm, below 1.8 m 1.2 mm, below
            // 2.475 m 1.5 mm, up to 9 m 2.0 mm; longer coils keep the 1.0 mm default.
            if (coil.length < 1.050)
                bracketFrameThickness = 0.0010;
            else if (coil.length < 1.800)
                bracketFrameThickness = 0.0012;
            else if (coil.length < 2.475)
                bracketFrameThickness = 0.0015;
            else if (coil.length <= 9.0)
                bracketFrameThickness = 0.0020;
            double bracketFrameDensity = Database.Materials[7].Density;
            if (coil.geometry.FinID == 2)
            {
                bracketFrameDensity = Database.Materials[6].Density;
            }

            double bracketFrameWeight = bracketFrameWidth * bracketFrameHeigth * bracketFrameThickness * bracketFrameDensity;
            double totalManifoldBracketFrameWeight = bracketFrameWeight;
            // The bracket total is twice the single bracket frame mass.
            bracketWeight = bracketFrameWeight + totalManifoldBracketFrameWeight;


            return tubeWeight + finWeight + (outletManifoldWeight + inletManifoldWeight) + bracketWeight + frameWeight;

        }
        #endregion

        #region CalculateInternalVolume
        /// <summary>
        /// Returns the refrigerant-side volume in litres, rounded to two decimals: straight tube
        /// bores plus return bends, front bends and manifold bores, all summed in m³ and multiplied
        /// by 1000.
        /// </summary>
        double CalculateInternalVolume(CoilProperties coil)
        {
            double tubeInternalArea = pi * Power(coil.tubeDiameterInternal / 2, 2);
            double innerTubeVolume = tubeInternalArea * coil.length * coil.tubeCount * coil.rowCount;
            // Despite its name this is a bend count, equal to all tubes less one per circuit.
            // Example: 4 rows of 20 tubes in 8 circuits gives 80 − 8 = 72 bends.
            double returnBendsVolume = coil.rowCount * coil.tubeCount - coil.circuitCount;
            // Each return bend is given the length of a half circle of diameter XT plus 40 mm.
            double returnBendsR = pi * (coil.geometryType.XT / 2) + 0.040;
            double returnBendsVolume1 = tubeInternalArea * returnBendsR * returnBendsVolume;

            // Front bends number one per circuit for CoilType.Evaporator and two per circuit for
            // every other type.
            double frontBendsVolume = coil.type == CoilType.Evaporator ? coil.circuitCount : coil.circuitCount * 2;
            double frontBendsL = -1;
            // The two outer diameters, 10.02 mm and 8.38 mm written in metres, are matched within
            // 0.01 mm because exact equality on doubles is unreliable; they get 50 mm front bends,
            // all others 60 mm.
            if (Math.Abs((coil.tubeDiameter.OuterDiameter) - 0.01002) < 0.00001 || Math.Abs((coil.tubeDiameter.OuterDiameter) - 0.00838) < 0.00001)
                frontBendsL = 0.050;
            else
                frontBendsL = 0.060;
            double frontBendsVolume1 = tubeInternalArea * frontBendsL * frontBendsVolume;

            //v4.0.0.0 added
            double manifoldInletVolume = coil.type != CoilType.Evaporator ? pi * Power(coil.manifoldInletInnerDiameter / 1000 / 2, 2) * coil.LH : 0;
            double manifoldOutletVolume = pi * Power(coil.manifoldOutletInnerDiameter / 1000 / 2, 2) * coil.LH;

            //2.0.8.0 //updated in 4.0.0.0
            return Math.Round((innerTubeVolume + returnBendsVolume1 + frontBendsVolume1 + manifoldInletVolume + manifoldOutletVolume) * 1000, 2);
        }

        #endregion

        #region Calculate Manifold Dependent Tube-Row Distance & End-End Length
        /// <summary>
        /// Sets TR, the row-count selection limit, E and LDMax on coil for the current manifolds
        /// and distributor. Manifold sizes must be final first, since GetTR and GetE read them.
        /// </summary>
        void CalculateManifoldDependentDimensions(CoilProperties coil, CoilInputNEW input)
        {
            if (coil.type == CoilType.Evaporator)
            {
                // GetTR reads coil.DxTr, so DxTr is switched to 1 and then 2 to record both
                // widths, then restored; DxTrThree reuses the DxTr 2 width, and any DxTr other
                // than 1, including 3, selects that width for TR.
                int tempDxTr = coil.DxTr;
                coil.DxTr = 1;
                coil.DxTrOne = GetTR(coil);
                coil.DxTr = 2;
                coil.DxTrTwo = GetTR(coil);
                coil.DxTrThree = coil.DxTrTwo;
                coil.DxTr = tempDxTr;

                if (coil.DxTr == 1)
                    coil.TR = coil.DxTrOne;
                else
                    coil.TR = coil.DxTrTwo;
            }
            else
                coil.TR = GetTR(coil);
            //v 2.0.7.2 added
            double n = 0;
            // decreased by 15 in v 2.1.0.0
            n = (input.TRMaxForSelection - 15) / (coil.geometryType.XT * 1000);
            // Maximum row count for selection is the TR limit in mm minus 15, divided by XT in mm
            // and floored. Example: 600 mm with XT 0.025 m gives 585 / 25 = 23.4, so 23.
            n = Math.Floor(n);
            coil.MaxNRForSelection = (int)n;

            coil.TRMaxForSelection = input.TRMaxForSelection;
            coil.TRMinForSelection = input.TRMinForSelection;
            // CustomerTR is copied only for values 1 and 2; any other input leaves coil.CustomerTR
            // unchanged.
            if (input.CustomerTR == 1)
                coil.CustomerTR = 1;
            else if (input.CustomerTR == 2)
                coil.CustomerTR = 2;
            // GetE returns millimetres, so E is stored in metres; tempE uses the LB field instead
            // when IsLB is 1, but coil.E keeps the computed value.
            coil.E = GetE(coil) / 1000;        //Converted in meters
            double tempE = coil.E;
            if (input.IsLB == 1)
                tempE = coil.LB / 1000;
            double temp_Dlmax = -1;


            // The default back bend length and Dlmax both come from the tube diameter record; tube
            // material ID 6 overrides them to 145 and 55.
            coil.FrameBackWidthBendLength = coil.tubeDiameter.Dimension_b;//default frame back width                                              
            temp_Dlmax = coil.tubeDiameter.Dimension_Dlmax;//updated v 4.0.0.0

            if (coil.tubeMaterialID == 6)//hydrophilic (updated in 2.0.2.3)
            {
                coil.FrameBackWidthBendLength = 145;
                temp_Dlmax = 55;
            }

            // A non-standard bend length must be at least the default; a smaller one aborts the
            // whole calculation with an exception.
            if (input.IsFrameBackWidthBendLength_Standard != 0)
            {
                if (coil.FrameBackWidthBendLength <= input.FrameBackWidthBendLength)
                    coil.FrameBackWidthBendLength = input.FrameBackWidthBendLength;
                else
                    throw new Exception("Özel Arka Ayna Büküm değeri Calterex Standardından düşüktür.");
            }

            // CoilType.Evaporator goes through EvapLDMaxLLCalc, which repeats the E and
            // bend-length setup itself. LR_RL adds E at both ends, so length 2.0 m with E 0.15 m
            // gives 2.3 m; other positions add E at one end and Dlmax at the other.
            if (coil.type == CoilType.Evaporator)
            {
                EvapLDMaxLLCalc(coil, input);
            }
            else if (coil.manifoldPosition == ManifoldPosition.LR_RL) //updated on 16.06.2017
            {
                coil.LDMax = coil.length + 2 * tempE;
            }
            else
            {
                coil.LDMax = coil.length + tempE + temp_Dlmax / 1000;
            }
        }

        /// <summary>
        /// In ModeLength 0 it derives LDMax from coil.length; in any other mode it derives
        /// coil.length from the given LDMax, using the same end allowances in reverse. Without a
        /// distributor diameter LDMax becomes -1, length is left as it was, and none of the
        /// per-DxTr LDMax fields are set.
        /// </summary>
        void EvapLDMaxLLCalc(CoilProperties coil, CoilInputNEW input)
        {
            double temp_Dlmax = -1;
            double tempE = GetE(coil) / 1000;

            if (input.IsLB == 1)
                tempE = coil.LB / 1000;

            coil.FrameBackWidthBendLength = coil.tubeDiameter.Dimension_b;//default frame back width                                              
            temp_Dlmax = coil.tubeDiameter.Dimension_Dlmax;

            if (coil.tubeMaterialID == 6)//hydrophilic (updated in 2.0.2.3)
            {
                coil.FrameBackWidthBendLength = 145;
                temp_Dlmax = 55;
            }

            if (input.IsFrameBackWidthBendLength_Standard != 0)
            {
                if (coil.FrameBackWidthBendLength <= input.FrameBackWidthBendLength)
                    coil.FrameBackWidthBendLength = input.FrameBackWidthBendLength;
                else
                    throw new Exception("Özel Arka Ayna Büküm değeri Calterex Standardından düşüktür.");
            }
            double distributorMaximumDiameter = GetDistributorMaximumDiameter(coil);
            if (distributorMaximumDiameter == -1)
                coil.LDMax = -1;
            else if (coil.DxTr == 3)
            {
                if (input.ModeLength == 0) //length calc mode
                {
                    //updated to enable different tube material and frame mirror/manifold mirror combinations                
                    double LDMaxDxTrThree1 = coil.length + (coil.FrameBackWidthBendLength + distributorMaximumDiameter) / 1000;
                    double LDMaxDxTrThree2 = coil.length + tempE + coil.FrameBackWidthBendLength / 1000;
                    coil.LDMax = Math.Max(LDMaxDxTrThree1, LDMaxDxTrThree2);
                    coil.LDMax = RoundUpToNearestCentimeter(coil.LDMax);
                    coil.LDMaxDxTrThree = coil.LDMax;
                }
                else //meter calc mode
                {
                    // In meter mode the given LDMax is kept unrounded, and the length is the
                    // smaller of the two inversions, so both end allowances fit within LDMax.
                    coil.LDMaxDxTrThree = coil.LDMax;

                    double length_icin1 = coil.LDMax - (coil.FrameBackWidthBendLength + distributorMaximumDiameter) / 1000;
                    double length_icin2 = coil.LDMax - tempE - coil.FrameBackWidthBendLength / 1000;
                    coil.length = Math.Min(length_icin1, length_icin2);//length değerine eşit verilen en küçük değer (updated in 2.0.6.9)
                }
            }
            else//(coil.DxTr == 1 or 2)
            {
                if (coil.manifoldPosition == ManifoldPosition.LL_RR)
                {
                    if (input.ModeLength == 0) //length calc mode
                    {
                        // The distributor diameter in mm is compared with E converted to mm; when
                        // the distributor is wider, bend, Dlmax and distributor set the end
                        // allowance, otherwise E and bend do.
                        if (distributorMaximumDiameter > tempE * 1000)
                            //updated to enable different tube material and frame mirror/manifold mirror combinations
                            coil.LDMax = coil.length + (coil.FrameBackWidthBendLength + temp_Dlmax + distributorMaximumDiameter) / 1000;
                        else
                            coil.LDMax = coil.length + tempE + coil.FrameBackWidthBendLength / 1000;
                    }
                    else //meter calc mode
                    {
                        // These two formulas are the length-mode formulas above solved for
                        // coil.length, with the same distributor-versus-E choice.
                        if (distributorMaximumDiameter > tempE * 1000)
                            //updated to enable different tube material and frame mirror/manifold mirror combinations
                            coil.length = coil.LDMax - (coil.FrameBackWidthBendLength + temp_Dlmax + distributorMaximumDiameter) / 1000;
                        else
                            coil.length = coil.LDMax - tempE - coil.FrameBackWidthBendLength / 1000;
                    }
                }
                else
                {
                    // Positions other than LL_RR add E plus Dlmax and distributor, with no bend
                    // length.
                    if (input.ModeLength == 0) //length calc mode
                        coil.LDMax = coil.length + tempE + (temp_Dlmax + distributorMaximumDiameter) / 1000;
                    else
                        coil.length = coil.LDMax - tempE - (temp_Dlmax + distributorMaximumDiameter) / 1000;
                }
                // For DxTr 1 and 2 this rounding runs in both modes, so in meter mode the length
                // comes from the unrounded LDMax while the stored LDMax is rounded up; both
                // per-DxTr fields receive the same value.
                coil.LDMax = RoundUpToNearestCentimeter(coil.LDMax);
                coil.LDMaxDxTrOne = coil.LDMax;
                coil.LDMaxDxTrTwo = coil.LDMax;
            }
        }

        /// <summary>
        /// Rounds up to the next 0.01, after first rounding to a tenth of that step so floating
        /// noise cannot push a value up a whole step. Example: 1.2341 → 123.41 → 123.4 → 124 →
        /// 1.24, while 1.23000001 → 123.000001 → 123.0 → 123 → 1.23.
        /// </summary>
        double RoundUpToNearestCentimeter(double value)
        {
            value = Math.Round(value * 100, 1);
            value = Math.Ceiling(value);
            value = Math.Round((value / 100), 2);
            return value;
        }

        /// <summary>
        /// Returns the tube-row distance in metres, rounded to 0.001, or -1 for CoilType.Evaporator
        /// when no distributor diameter is found. The base value comes from the TRByRow table (mm)
        /// or from a row-pitch formula, then an evaporator with DxTr 1 is widened to fit manifold
        /// and distributor.
        /// </summary>
        double GetTR(CoilProperties coil)
        {
            double D = 0;

            if (coil.type == CoilType.Evaporator)
                D = coil.outletManifold.OuterDiameter;//takes outlet at the evaporator because of liquid suction manifold.
            else
                D = (coil.inletManifold.OuterDiameter > coil.outletManifold.OuterDiameter) ? coil.inletManifold.OuterDiameter : coil.outletManifold.OuterDiameter;

            D = Math.Round(D, 3);

            double temp1TR = -1;
            double[] lengths = null;
            // The table is chosen by the outlet manifold ID even when the inlet manifold is
            // larger.
            lengths = coil.TRandE.TRandE[coil.outletManifold.ID].TRByRow;

            // Up to 12 rows the table entry at the row count is used directly; with no table TR
            // stays -1. Beyond 12 rows TR is rows × XL plus 25 mm, rounded up, but never below the
            // 12-row entry.
            if (coil.rowCount <= 12)
            {
                if (lengths != null)
                    temp1TR = lengths[Convert.ToInt32(Math.Round(coil.rowCount))] / 1000;
            }
            else
            {
                temp1TR = coil.rowCount * coil.geometryType.XL + 0.025;
                temp1TR = RoundUpToNearestCentimeter(temp1TR);
                if (temp1TR <= lengths[12] / 1000)
                {
                    temp1TR = lengths[12] / 1000;
                }
            }

            // M50x50 always uses the row-pitch formula, replacing any table value.
            if (coil.geometryType.geometryTypeID == Database.GeometryTypeID.M50x50)
            {
                temp1TR = coil.rowCount * coil.geometryType.XL + 0.025;
                temp1TR = RoundUpToNearestCentimeter(temp1TR);
            }

            if (coil.type == CoilType.Evaporator)
            {
                double distributorMaximumDiameter = GetDistributorMaximumDiameter(coil);
                if (distributorMaximumDiameter == -1)
                    return -1;

                // Minimum TR is 10 mm + manifold outer diameter + 10 mm + distributor diameter, in
                // metres rounded up. Example: 42.2 mm and 60 mm give 122.2 mm, so 0.13 m. Only
                // DxTr 1 enforces it.
                double minimumTR = (10 + D + 10 + distributorMaximumDiameter) / 1000;
                minimumTR = RoundUpToNearestCentimeter(minimumTR);

                if (temp1TR < minimumTR && coil.DxTr == 1)
                {
                    // M50x50 takes the minimum directly, since its TR does not come from the
                    // table.
                    if (coil.geometryType.geometryTypeID == Database.GeometryTypeID.M50x50)
                    {
                        temp1TR = minimumTR;
                    }
                    else
                    {
                        double templength = 0;
                        // Takes the first table entry not below the minimum; if none qualifies,
                        // templength ends at the last entry, still below the minimum, and the
                        // minimum itself is used.
                        for (int i = 0; i < lengths.Length; i++)
                        {
                            templength = lengths[i] / 1000;
                            if (templength >= minimumTR)
                            {
                                temp1TR = templength;
                                break;
                            }
                        }
                        if (minimumTR > templength)
                            temp1TR = minimumTR;
                    }
                }
            }
            return Math.Round(temp1TR, 3);
        }

        /// <summary>
        /// Returns the largest distributor diameter in mm for the circuits fed by one manifold set,
        /// or -1 when no value is available.
        /// </summary>
        double GetDistributorMaximumDiameter(CoilProperties coil)
        {
            // Circuits per set are floored: 10 circuits in 4 sets gives 2. One circuit per set
            // uses the outlet manifold outer diameter instead of a distributor; 0 per set, from
            // fewer circuits than sets, still goes to the table lookup.
            int circuitEachSet = Convert.ToInt32(Math.Floor(coil.circuitCount / (double)coil.manifoldSetCount));
            double distributorMaximumDiameter = -1;

            //2.0.2.9 / if(has to be changes accordingly on the EStep_Setup_Code module of dll 
            if (circuitEachSet != 1) //one set has two or more circuit
            {
                try
                {
                    coil.distributorDimensions = Database.DistributorDimensions[circuitEachSet];
                    // The distributor tube diameter is matched within 1e-5 to 3/16, 1/4 or 5/16;
                    // any other size leaves -1. A zero table value also gives -1, and any
                    // exception from the lookup is caught and turned into -1.
                    if (Math.Abs(coil.distributor.TubeDiameter - 3 / 16.0) < 0.00001)
                        distributorMaximumDiameter = coil.distributorDimensions.Diameter3_16;
                    else if (Math.Abs(coil.distributor.TubeDiameter - 1 / 4.0) < 0.00001)
                        distributorMaximumDiameter = coil.distributorDimensions.Diameter1_4;
                    else if (Math.Abs(coil.distributor.TubeDiameter - 5 / 16.0) < 0.00001)
                        distributorMaximumDiameter = coil.distributorDimensions.Diameter5_16;
                    if (distributorMaximumDiameter == 0)
                        return -1;
                }
                catch
                {
                    return -1;
                }
            }
            else //one set has one circuit
                distributorMaximumDiameter = Math.Round(coil.outletManifold.OuterDiameter, 3);

            return distributorMaximumDiameter;
        }

        /// <summary>
        /// Returns E in millimetres. Copper and steel manifolds read E from the same table as TR,
        /// keyed by outlet manifold ID; other materials add 110 or 210 mm to the larger manifold
        /// diameter, switching at 33.2 mm, so 42.2 mm gives 252.2.
        /// </summary>
        double GetE(CoilProperties coil)
        {
            double D = (coil.manifoldInletDiameter > coil.manifoldOutletDiameter) ? coil.manifoldInletDiameter : coil.manifoldOutletDiameter;
            D = Math.Round(D, 3);

            // Formula replaced with hard coded Excel2010 based values, @ 03.09.2010  
            if (coil.manifoldMaterial.Type == Database.MaterialType.Copper || coil.manifoldMaterial.Type == Database.MaterialType.Steel)
                return coil.TRandE.TRandE[coil.outletManifold.ID].E;
            else
            {
                if (D < 33.2)
                    return 110 + D;
                else
                    return 210 + D;
            }
        }
        #endregion


        #region PumpedEvaporatorCalculations

        //Added in 3.2.0
        void PumpedEvaporator(ref Air air, ref Refrigerant fluid, ref CoilProperties coil)
        {
            // Rates a pumped evaporator over stepCount intervals. Point 0 is where refrigerant
            // leaves and air enters; point stepCount is the refrigerant inlet and air outlet. An
            // outer loop adjusts the assumed air outlet temperature until the external area
            // matches the required area; an inner loop settles refrigerant pressure loss and mass
            // flow for that temperature. Results go to air, fluid and coil before returning.
            coil.tubeK = Database.Materials[(int)coil.tubeMaterial.Type].ThermalConductivity;
            coil.finK = Database.Materials[(int)coil.finMaterial.Type].ThermalConductivity;
            double fluidCirculationRatio = fluid.CirculationRate;
            // Inlet vapor quality is the reciprocal of the circulation rate: a rate of 4 gives
            // 0.25.
            double fluidVaporQualityInlet = 1 / fluidCirculationRatio;
            // Coated fins add a 2 µm layer with conductivity 0.16 or 0.2; uncoated fins get zero
            // thickness and conductivity 0.01, so the series-resistance sum below adds nothing and
            // does not divide zero by zero.
            if (coil.finMaterial.Type == Database.MaterialType.Epoxy_Coated_Al)
            {
                coil.finCoatingThickness = 2 / 1000000.0;
                coil.finCoatingK = 0.16;
            }
            else if (coil.finMaterial.Type == Database.MaterialType.Hydrophilic_Coated_Al)
            {
                coil.finCoatingThickness = 2 / 1000000.0;
                coil.finCoatingK = 0.2;
            }
            else
            {
                coil.finCoatingThickness = 0;
                coil.finCoatingK = 0.01; ;
            }

            int stepCount = coil.stepCount == 0 ? 15 : coil.stepCount;


            int loopMax = stepCount;
            PointData[] P = new PointData[stepCount + 1];
            IntervalData[] I = new IntervalData[stepCount];
            TotalDataEvaporator D = new TotalDataEvaporator();
            int i = 0;
            for (i = 0; i < stepCount + 1; i++)
            {
                P[i] = new PointData();
                if (i < stepCount)
                    I[i] = new IntervalData();
            }

            for (i = 0; i < stepCount; i++)
            {
                I[i].kge = 0.3; //@v 5.0.0.0
            }


            //Set up the Loops
            //enter the fluid saturation conditions for the Evaporation Data. In other solvers, this is determined with
            //flag point or saturation phase boundary for an input vapor quality.
            fluid.d.T = fluid.Tevaporation;//Tout
            // The degree of heating is d's temperature in kelvin minus the temperature
            // PressurePhase returns for d's pressure with phase argument 1; that same temperature
            // is also kept separately on the next line.
            double fluidInletDegreeOfHeating = fluid.d.T_K - refpropObject.PressurePhase(fluid.ID, fluid.d.P, 1, RefpropInterpolation.Variable.T); //Degree of Heating in the evaporator
            double fluidOutletTemperatureDegreeOfHeating = refpropObject.PressurePhase(fluid.ID, fluid.d.P, 1, RefpropInterpolation.Variable.T); //Degree of Heating in the evaporator
            double fluidInletTemperatureDegreeOfCooling = fluidInletDegreeOfHeating * (1 - fluidVaporQualityInlet);

            //calculate the Tin temperature of the refrigerant entering the expansion valve at the degree of cooling

            double fluidInletTemperature = fluid.Tevaporation + fluidInletDegreeOfHeating + 273.15;
            fluid.i.T = fluidInletTemperature - 273.15;
            fluid.i.T_K = fluidInletTemperature;

            //set the fluid refrigerant derived properties
            fluid.o.T = fluid.Tevaporation;
            double deltaT = fluid.d.T_K + 1;
            // dP1 is the pressure rise for a 1 K rise above d's temperature; dividing a pressure
            // drop by it turns the drop into an equivalent temperature change, as done with
            // D.TP.dPFluid below.
            double dP1 = refpropObject.TemperaturePhase(fluid.ID, deltaT, 2, RefpropInterpolation.Variable.P) - fluid.d.P;

            // set inlet temperature for the fluid and air and outlet for the air

            P[0].vaporQuality = fluidVaporQualityInlet;

            fluid.i.H = fluid.b.H;

            double fluidLL_H = fluid.d.H - fluid.b.H;

            // The leaving refrigerant carries the inlet quality's share of the liquid-to-vapor
            // enthalpy gap: H = b.H + x·(d.H − b.H), so x 0.25 with a 200 kJ/kg gap gives b.H +
            // 50.
            fluid.o.H = fluid.b.H + fluidVaporQualityInlet * fluidLL_H;

            P[0].fluid.T = fluid.o.T;
            // Properties at point 0 blend the liquid (b) and vapor (d) states linearly by vapor
            // quality; Pr is recomputed from the blended Cp, mu and K rather than blended itself.
            P[0].fluid.rho = fluid.b.rho + P[0].vaporQuality * (fluid.d.rho - fluid.b.rho); // @v 5.0.0.0
            P[0].fluid.mu = fluid.b.mu + P[0].vaporQuality * (fluid.d.mu - fluid.b.mu); // @v 5.0.0.0
            P[0].fluid.K = fluid.b.k + P[0].vaporQuality * (fluid.d.k - fluid.b.k); // @v 5.0.0.0
            P[0].fluid.Cp = fluid.b.Cp + P[0].vaporQuality * (fluid.d.Cp - fluid.b.Cp); // @v 5.0.0.0
            P[0].fluid.Pr = P[0].fluid.Cp * P[0].fluid.mu / P[0].fluid.K; // @v 5.0.0.0
            P[0].fluid.H = fluid.o.H;

            // The refrigerant inlet point takes pure liquid properties from b, with the inlet
            // temperature set above.
            P[loopMax].fluid.T = fluid.i.T;
            P[loopMax].fluid.T_K = fluid.i.T + 273.15;
            P[loopMax].fluid.rho = fluid.b.rho;
            P[loopMax].fluid.mu = fluid.b.mu;
            P[loopMax].fluid.K = fluid.b.k;
            P[loopMax].fluid.Cp = fluid.b.Cp;
            P[loopMax].fluid.Pr = fluid.b.Pr;
            P[loopMax].fluid.H = fluid.b.H;

            fluid.o.rho = P[0].fluid.rho;
            fluid.o.mu = P[0].fluid.mu;
            fluid.o.k = P[0].fluid.K;
            fluid.o.Cp = P[0].fluid.Cp;
            fluid.o.Pr = P[0].fluid.Pr;

            fluid.i.rho = P[loopMax].fluid.rho;
            fluid.i.mu = P[loopMax].fluid.mu;
            fluid.i.k = P[loopMax].fluid.K;
            fluid.i.Cp = P[loopMax].fluid.Cp;
            fluid.i.Pr = P[loopMax].fluid.Pr;

            //******************Calculate the External Surface Area of the Coil w/out hydrophilic adjustment factor*************
            double externalAreaTmp;
            double areaRatioTmp;
            GetTotalExternalArea(coil, out externalAreaTmp, out areaRatioTmp);

            coil.externalAreaTotal = externalAreaTmp;
            coil.areaRatio = areaRatioTmp;
            double tubeFilmsTK = coil.tubeThickness + coil.finCoatingThickness;
            // area4area6TK is the effective conductivity of wall and coating in series, so
            // tubeFilmsTK / area4area6TK equals t_tube/k_tube + t_coat/k_coat. Example: 0.4 mm at
            // k 390 plus 2 µm at 0.16 gives about 1.0e-6 + 1.25e-5 = 1.35e-5 before scaling by
            // areaRatio.
            double area4area6TK = tubeFilmsTK / (coil.tubeThickness / coil.tubeK + coil.finCoatingThickness / coil.finCoatingK);
            coil.tubeResistanceZeller = coil.areaRatio * (tubeFilmsTK / area4area6TK);

            //************************** Pressure loss for liquid phase and two phase adiabatic liquid line ****************
            double iteratorSurfaceAreaMin;
            double massFlowFluid = -1;
            // Supplies the refrigerant mass flow and a first air outlet temperature estimate,
            // which seeds the loop at full load.
            PumpedEvapPredictUnknownConditions(air, fluid, coil, out iteratorSurfaceAreaMin, out massFlowFluid);
            fluid.mf = massFlowFluid;

            bool partLoadMode = (air.ModeLoad == AirLoadType.Partial);

            // In part-load mode the measured air outlet temperature replaces the estimate and the
            // mass flow is rescaled so the refrigerant enthalpy rise matches the air-side load
            // mf·Cp·(Tin − Tout); part load also counts as converged after the first outer pass.
            if (partLoadMode)
            {
                double iteratorCalculatedQtot = fluid.o.H - fluid.i.H;
                //subsituting the assumed air temperature value with a measured one
                P[stepCount].air.T = air.partloadOutletTemperature;
                double iteratorCalculatedQadjusted = air.mf * air.i.Cp * (air.i.T - P[stepCount].air.T);
                //by doing that, calculating the new mass flow rate of the RAW R134a
                fluid.mf = iteratorCalculatedQadjusted / iteratorCalculatedQtot;
            }
            else
            {
                P[stepCount].air.T = iteratorSurfaceAreaMin;
            }

            P[0].air.T = air.i.T;
            P[0].air.rho = air.i.rho;
            P[0].air.k = air.i.k;
            P[0].air.mu = air.i.mu;
            P[0].air.Cp = air.i.Cp;
            P[0].air.CpVapor = 1.86; //Cp nk hesaplamalarda
            P[0].air.Pr = air.i.Pr;
            P[0].air.H = air.i.H;
            P[0].air.vf = air.i.vf;
            P[0].air.w = air.i.w;

            // info holds the current air outlet estimate with Tmax at the air inlet and Tmin at
            // the refrigerant inlet, plus the last pressure loss and mass flow used by the
            // convergence test.
            EstimationInformation info = new EstimationInformation();
            info.T = P[stepCount].air.T;
            info.Tmax = air.i.T;
            info.Tmin = fluid.i.T;
            info.surfaceReserve = 100;

            //start calculation
            int iteration = 0;
            int maxIteration = 500;
            double estimatedPressureLoss = 0;
            info.TemperatureLoss = 0.1;

            bool errorSplit = false;
            // Outer loop of up to 500 passes; each pass after the first restores the refrigerant
            // temperatures that the previous inner loop shifted.
            for (int iterationSecondary = 0; iterationSecondary < maxIteration; iterationSecondary++)
            {
                if (iterationSecondary != 0)
                {
                    fluid.i.T = fluid.Tevaporation + fluidInletDegreeOfHeating;
                    fluid.i.T_K = fluid.Tevaporation_K + fluidInletDegreeOfHeating;
                    fluid.o.T = fluid.Tevaporation;
                    P[0].fluid.T = fluid.o.T;
                    P[loopMax].fluid.T = fluid.i.T;
                }
                int iterationThird;
                // Inner loop of at most 10 passes: solve the two-phase march, compute the
                // tube-side pressure drop, convert it to kelvin via dP1 and shift the refrigerant
                // inlet temperature by it. It stops early once the loss changes by under 0.01 and
                // mass flow by under 0.001 between passes; otherwise the tenth result stands.
                for (iterationThird = 0; iterationThird < 10; iterationThird++)
                {
                    PumpedEvapTwoPhaseIteration(iterationSecondary, iteration, info, stepCount, coil, P, I, air, fluid, D, partLoadMode);

                    //Reset the air temperature for use in energy balance equations
                    double enthalpyAirInlet = AirCalculations.H(P[0].air.T_K, P[stepCount].air.w); //enthalpy of moist air  
                    double massFlowAir = air.mf * (P[0].air.H - enthalpyAirInlet);

                    //Calculate the heat flux value based on outer tube surface area and must be pushed to Manifold
                    //after having the heat flux the length and so the external area can be adjusted
                    //external area can be calculated simply by external diameter and the length
                    double externalArea = coil.externalAreaTotal / coil.areaRatio;
                    coil.Qflux = D.TP.q / externalArea;

                    D.TP.dPFluid = PumpedEvapTwoPhaseFluidSidedPTube(stepCount, P, I, fluid, coil, D, fluidVaporQualityInlet); //5.0.0.0
                    estimatedPressureLoss = D.TP.dPFluid / dP1;

                    // E is half the gap between the air outlet estimate and the evaporation
                    // temperature; it is only used when the refrigerant would end up warmer than
                    // the leaving air.
                    double E = (P[stepCount].air.T - fluid.Tevaporation) / 2;
                    P[stepCount].fluid.T = fluid.Tevaporation + estimatedPressureLoss - P[0].vaporQuality * fluidInletDegreeOfHeating;
                    fluid.i.T = P[stepCount].fluid.T;
                    fluid.i.T_K = fluid.i.T + 273.15;
                    errorSplit = false;
                    //in case fluid temperature higher than the outside air temperature correction needs to be done for the real case //added in v 5.0.0.0
                    if (P[stepCount].air.T < P[stepCount].fluid.T)
                    {
                        // errorSplit records that the refrigerant temperature was clamped in this
                        // pass; reaching convergence with it still set throws
                        // FluidPressureDropTooMuch.
                        errorSplit = true;
                        P[stepCount].fluid.T = fluid.Tevaporation + E + P[0].vaporQuality * fluidInletDegreeOfHeating;
                    }

                    //this means it's the second iteration thirds, check for convergence based on previous values
                    if (iterationThird != 0)
                    {
                        if (Math.Abs(info.TemperatureLoss - estimatedPressureLoss) < 0.01 && Math.Abs(info.massFlow - fluid.mf) < 0.001)
                        {
                            break; //Out of the Iteration Thirdrd Loop with Convergence
                        }
                    }
                    info.TemperatureLoss = estimatedPressureLoss;
                    info.massFlow = fluid.mf;
                }

                iteration++;

                double surfaceRequired = D.TP.requiredSurface;
                // The margin is available over required area minus one: 105 m² against 100 m²
                // gives 0.05, outside the 0.005 band, so another outer pass follows.
                double surfaceMargin = coil.externalAreaTotal / surfaceRequired - 1;
                double manifoldPressureDrop = 0; //added in v4.0.0.0
                if (partLoadMode || Math.Abs(surfaceMargin) < 0.005) //0.5% convergence required on surfaceMargin...5.0.0.0
                {
                    if (errorSplit == true)
                    {
                        throw new CalterexException(Language.Message.FluidPressureDropTooMuch, 74);
                    }

                    // @v 5.0.0.0
                    coil.Q = D.TP.q;
                    coil.Qs = D.TP.qsensible;
                    coil.Ql = D.TP.qlatent;
                    coil.Qfrost = D.TP.qFrost;
                    coil.mCondensate = D.TP.condensingFlow;
                    coil.mFrost = D.TP.mFrost;

                    // Air outlet state is read from the last point, consistent with air entering
                    // at point 0.
                    air.o.T = P[loopMax].air.T;
                    air.o.w = P[loopMax].air.w;
                    air.o.H = P[loopMax].air.H;

                    // circuitVelocity is a mass flux over all circuit bores; dividing by liquid
                    // density gives velocity. Example: 0.5 kg/s through 10 bores of 10 mm (7.85e-4
                    // m² total) is about 637 kg/(m²·s), or 0.55 m/s at 1150 kg/m³.
                    double circuitVelocity = fluid.mf / (coil.circuitCount * pi * Power(coil.tubeDiameterInternal, 2) / 4);
                    double areaInletDensity = fluid.b.rho;
                    double areaOutletDensity = fluid.o.rho;

                    coil.tubeFluidVelocityLiquid = circuitVelocity / areaInletDensity;

                    coil.TSurfaceIn = P[0].trx;
                    coil.TSurfaceOut = P[stepCount].trx;
                    // Outlet relative humidity and wet-bulb temperature follow from the outlet
                    // temperature, humidity ratio and atmospheric pressure.
                    air.o.phi = AirCalculations.phi1(air.o.T_K, air.o.w, air.Patmosphere); //air                    
                    air.o.Twb_K = AirCalculations.Twb(air.o.T_K, air.o.phi, air.Patmosphere);

                    air.LMTD = D.TP.LMTD; //this->logMeanTemperatureDifference

                    //**********************************************************************************
                    //BEGIN GLOBAL EXCHANGE COEFFICIENT KO CALCULATION (from the Convective Data Structure)
                    //**********************************************************************************
                    coil.globalExchangeCoefficient = coil.Q / (coil.surfaceExchange * D.TP.LMTD);
                    fluid.vf = fluid.mf / P[loopMax].fluid.rho;

                    // The surface reserve is stored in percent, so a margin of 0.004 becomes 0.4.
                    coil.surfaceReserve = surfaceMargin * 100;

                    // Manifold properties must be set before the two manifold pressure-drop parts
                    // are computed; their sum is stored on coil and added to the tube-side drop in
                    // fluid.dP, while dP_K converts only the tube-side drop to kelvin.
                    PumpedEvapGetManifoldProperties(fluid, coil, coil);
                    manifoldPressureDrop = PumpedEvapdPManifold(stepCount, P, I, fluid, coil, D);

                    //pressure drop adjustments in case inlet manifold is in two-parts gone.                    
                    {
                        double additionalPressureDrop = PumpedEvapTwoPhaseManifolddPTube(stepCount, P, I, fluid, coil, D);
                        manifoldPressureDrop = manifoldPressureDrop + additionalPressureDrop;
                    }
                    coil.manifoldPressureDrop = manifoldPressureDrop;

                    fluid.dP_K = D.TP.dPFluid / dP1;
                    fluid.dP = D.TP.dPFluid + manifoldPressureDrop;//added in 5.0.0.0

                    // Air side pressure drop calculation
                    air.dP = PumpedEvapAirSidePressureDrop(stepCount, P, I, air, coil, D, false); //5.0.0.0
                    // The same air-side routine runs twice, with the last argument false for
                    // air.dP and true for air.dP_Dry.
                    air.dP_Dry = PumpedEvapAirSidePressureDrop(stepCount, P, I, air, coil, D, true); //5.0.0.0
                    return;
                }

                //Estimate Next Air Temperature
                PumpedEvapEstimateAirOutletTemperature(iterationSecondary, stepCount, surfaceMargin, P, air, fluid, coil, D, info);

                //failed to converge!!!
                if (iterationSecondary >= maxIteration - 1)
                {
                    // On the last allowed pass without convergence the method throws, with the
                    // pressure-drop message when the final inner pass clamped the refrigerant
                    // temperature.
                    if (errorSplit == true)
                    {
                        throw new Exception("PressureDrop is too high." + Environment.NewLine + "dP_K=" + estimatedPressureLoss);
                    }
                    else
                    {
                        throw new Exception("Maximum number of iterations reached");
                    }
                }
            } //ending of global iteration (iteration Secondaryond loop)
        }


        #endregion

        #endregion


    }
}
