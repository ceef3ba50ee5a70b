/*
 * Builds the working state for one coil calculation from a user input object. InitializeCoil
 * resolves geometry, fin, tube, material, manifold and distributor records from the static
 * Database tables. It derives tube, row, pass and circuit counts, wall and fin thicknesses, and
 * the coil's areas and resistances, turning each failed lookup into a CalterexException. It also
 * writes some derived values back into the input (IsGrooved, TubeCount). InitializeAir uses the
 * coil's face and minimum free areas, so it must run after InitializeCoil; it turns the chosen
 * flow specification into inlet air state, dry-air mass flow and Reynolds number, and seeds the
 * point and interval arrays. FinalizeAirProperties derives outlet air values from the temperature,
 * humidity and moisture content already stored in air.o.
 */
using System;

namespace Selleno.LordeRio
{
    public partial class CoilNEW : Coil_Interface
    {
        /// <summary>
        /// Initialize coil parameters
        /// </summary>
        /// <param name="input">Coil input object</param>
        /// <param name="coil">Coil object</param>
        private void InitializeCoil(CoilInputNEW input, CoilProperties coil)
        {
            // The input carries the coil type as an integer, and it is cast straight to the enum.
            // Every later branch on coil.type depends on this assignment.
            coil.type = (CoilType)input.CoilType;
            coil.modeManifold = input.ModeManifold;

            // HeatPipe Degerlerininin Bilgileri Girdiden Alinir.
            coil.CoilHeatPipe = input.CoilHeatPipe;
            coil.IsHide = input.IsHide;

            // Geometry object
            try
            {
                // Each lookup block below uses the same pattern: a lookup that throws or yields
                // null is mapped to one CalterexException with code 1000, so callers see a
                // specific message instead of a raw exception.
                coil.geometry = Database.Geometries[input.GeometryID];
                if (coil.geometry == null) throw new Exception();
            }
            catch (Exception) { throw new CalterexException(Language.Message.GeometryNotSupported, 1000); }

            //tube certifications
            coil.EuroventCertified = (coil.type == CoilType.Heater || coil.type == CoilType.Cooler) &&
                Convert.ToInt32(Database.Geometries[coil.geometry.ID].IsEuroventCertified) == 1;

            // Geometry type object
            try
            {
                coil.geometryType = Database.GeometryTypes[coil.geometry.GeometryTypeID];
                if (coil.geometryType == null) throw new Exception();
            }
            catch (Exception) { throw new CalterexException(Language.Message.GeometryTypeNotSupported, 1000); }

            // Fin object
            try
            {
                // A geometry whose FinID is -1 falls back to the fin record at index 0.
                if (coil.geometry.FinID != -1)
                    coil.fin = Database.Fins[coil.geometry.FinID];
                else
                    coil.fin = Database.Fins[0];
                if (coil.fin == null) throw new Exception();
            }
            catch (Exception) { throw new CalterexException(Language.Message.FinNotSupported, 1000); }

            // Tube Diameter object
            try
            {
                coil.tubeDiameter = Database.TubeDiameters[coil.geometry.TubeDiameterID];
                if (coil.tubeDiameter == null) throw new Exception();
            }
            catch (Exception) { throw new CalterexException(Language.Message.TubeDiameterNotSupported, 1000); }

            // If the tube is grooved or not
            coil.tubeIsGrooved = (coil.geometry.TubeGroovedIDEvaporator == 0 && coil.geometry.TubeGroovedIDCondenser == 0 && coil.geometry.TubeGroovedIDEvaporatorCO2 == 0) ? false : true;
            // Set input grooved tube variable if grooved tube flag found
            input.IsGrooved = coil.tubeIsGrooved;

            // Tube Grooved object
            try
            {
                // The branch order decides which grooved-tube column is used. Evaporators and
                // pumped evaporators take the evaporator column unless the fluid ID is 6.
                // Condensers take the condenser column. An evaporator with fluid ID 6 takes the
                // CO2 column. Heaters, coolers and oil coolers are handled by thickness below.
                if ((coil.type == CoilType.Evaporator || coil.type == CoilType.PumpedEvaporator) &&
                    coil.geometry.TubeGroovedIDEvaporator != 0 && input.FldID != 6)
                {
                    coil.tubeGrooved = Database.GroovedTubes[coil.geometry.TubeGroovedIDEvaporator];
                    if (coil.tubeGrooved == null) throw new Exception();
                }
                else if (coil.type == CoilType.Condenser && coil.geometry.TubeGroovedIDCondenser != 0)
                {
                    coil.tubeGrooved = Database.GroovedTubes[coil.geometry.TubeGroovedIDCondenser];
                    if (coil.tubeGrooved == null) throw new Exception();
                }
                else if (coil.type == CoilType.Evaporator && coil.geometry.TubeGroovedIDEvaporatorCO2 != 0 && input.FldID == 6) //Sadece CO2 Evaporatör için.
                {
                    coil.tubeGrooved = Database.GroovedTubes[coil.geometry.TubeGroovedIDEvaporatorCO2];
                    if (coil.tubeGrooved == null) throw new Exception();
                }
                else if ((coil.type == CoilType.Heater || coil.type == CoilType.Cooler || coil.type == CoilType.OilCooler ) &&
                         (coil.geometry.TubeGroovedIDEvaporator != 0 || coil.geometry.TubeGroovedIDCondenser != 0))
                {
                    // Tube thickness if automatic selection
                    if (input.TubeThickness == 0)
                    {
                        // With automatic thickness, heaters and oil coolers use the evaporator
                        // column only for the "5/8" or "15" tube diameter names and the condenser
                        // column otherwise. Coolers always use the evaporator column.
                        if (coil.type == CoilType.Heater || coil.type == CoilType.OilCooler)
                        {
                            if (coil.tubeDiameter.name == "5/8" || coil.tubeDiameter.name == "15")
                                coil.tubeGrooved = Database.GroovedTubes[coil.geometry.TubeGroovedIDEvaporator];
                            else
                                coil.tubeGrooved = Database.GroovedTubes[coil.geometry.TubeGroovedIDCondenser];
                        }
                        else if (coil.type == CoilType.Cooler)
                            coil.tubeGrooved = Database.GroovedTubes[coil.geometry.TubeGroovedIDEvaporator];
                    }
                    else
                    {
                        // With a user thickness, the evaporator record is tried first and the
                        // condenser record second. Example: user 0.35 with evaporator 0.30 and
                        // condenser 0.35 selects the condenser record; if neither matches, the
                        // thickness exception is raised.
                        coil.tubeGrooved = Database.GroovedTubes[coil.geometry.TubeGroovedIDEvaporator];
                        if (coil.tubeGrooved.TubeThickness != input.TubeThickness)
                            coil.tubeGrooved = Database.GroovedTubes[coil.geometry.TubeGroovedIDCondenser];

                        if (coil.tubeGrooved.TubeThickness != input.TubeThickness)
                            throw new CalterexException(Language.Message.TubeThicknessNotSupportedForGrooved, 1000);
                    }
                }
                else
                    coil.tubeGrooved = new Database.TubeGrooved(0, "", 0, 0, 0, 0, 0, 0, 0, 0);
            }
            catch (Exception)
            {
                // The thickness exception raised inside the try is also caught here. It is
                // re-raised with the same message when the selected record's thickness differs
                // from the input, and every other failure becomes TubeGroovedNotSupported.
                if (coil.tubeGrooved.TubeThickness != input.TubeThickness)
                    throw new CalterexException(Language.Message.TubeThicknessNotSupportedForGrooved, 1000);

                throw new CalterexException(Language.Message.TubeGroovedNotSupported, 1000);
            }

            #region Turbulator

            // Twisted tape takes priority: if both flags are 1, only the twisted-tape branch runs.
            // Flag values other than 0 or 1 change neither turbulator.
            if (input.IsTurbulatorTwistedTape == 0 &&
                input.IsTurbulatorWireMatrix == 0)
            {
                coil.TurbulatorTwistedTape.IsTwistedTape = false;
                coil.TurbulatorWireMatrix.IsWireMatrix = false;
            }
            else if (input.IsTurbulatorTwistedTape == 1)
            {
                coil.TurbulatorTwistedTape.IsTwistedTape = true;
                // Tape pitch and thickness are set only for the exact nominal diameters 0.012 and
                // 0.015, compared with ==. Any other diameter leaves Pitch and Thickness at
                // whatever they already hold.
                if (coil.tubeDiameter.NominalDiameter == 0.012)
                {
                    coil.TurbulatorTwistedTape.Pitch = 45 * Math.Pow(10, -3);
                    coil.TurbulatorTwistedTape.Thickness = 0.8 * Math.Pow(10, -3);
                }
                else if (coil.tubeDiameter.NominalDiameter == 0.015)
                {
                    coil.TurbulatorTwistedTape.Pitch = 55 * Math.Pow(10, -3);
                    coil.TurbulatorTwistedTape.Thickness = 0.8 * Math.Pow(10, -3);
                }
            }
            else if (input.IsTurbulatorWireMatrix == 1)
            {
                coil.TurbulatorWireMatrix.IsWireMatrix = true;
                // Wire matrix selection enables only the TD2 variant. TD4 and TD6 are cleared
                // every time this branch runs.
                coil.TurbulatorWireMatrix.TD2 = true; //Default
                coil.TurbulatorWireMatrix.TD4 = false; //Opsiyonel
                coil.TurbulatorWireMatrix.TD6 = false; //Opsiyonel
            }

            #endregion

            // Fin material object
            try
            {
                coil.finMaterial = Database.Materials[input.FinMaterialID];
                if (coil.finMaterial == null) throw new Exception();
            }
            catch (Exception) { throw new CalterexException(Language.Message.FinMaterialNotSupported, 1000); }

            // Tube material object
            try
            {
                coil.tubeMaterial = Database.Materials[input.TubeMaterialID];
                if (coil.tubeMaterial == null) throw new Exception();
            }
            catch (Exception) { throw new CalterexException(Language.Message.TubeMaterialNotSupported, 1000); }

            // Manifold material object
            // set default manifold materials according to coil type
            try
            {
                // A material ID of 0 means "use the type default": 5 for evaporators, heaters and
                // pumped evaporators, 2 for condensers and absorbers, 6 for oil coolers. Other
                // types leave manifoldMaterial unset, so the null check raises
                // ManifoldMaterialNotSupported.
                if (input.ManifoldMaterialID == 0)
                {
                    if (input.CoilType == (int)CoilType.Evaporator ||
                        input.CoilType == (int)CoilType.Heater ||
                        input.CoilType == (int)CoilType.PumpedEvaporator)
                    {
                        coil.manifoldMaterial = Database.Materials[5];
                        coil.manifoldMaterialID = 5;
                    }
                    else if (input.CoilType == (int)CoilType.Condenser ||
                             input.CoilType == (int)CoilType.Absorber)
                    {
                        coil.manifoldMaterial = Database.Materials[2];
                        coil.manifoldMaterialID = 2;
                    }
                    else if (input.CoilType == (int)CoilType.OilCooler)
                    {
                        coil.manifoldMaterial = Database.Materials[6];
                        coil.manifoldMaterialID = 6;
                    }
                }
                else
                {
                    coil.manifoldMaterial = Database.Materials[input.ManifoldMaterialID];
                    coil.manifoldMaterialID = input.ManifoldMaterialID;
                }
                if (coil.manifoldMaterial == null) throw new Exception();
            }
            catch (Exception) { throw new CalterexException(Language.Message.ManifoldMaterialNotSupported, 1000); }

            // TRandE parameters
            try
            {
                // The TRandE group of the geometry type is cast to int and used as the table
                // index.
                coil.TRandE = Database.TRandE[(int)coil.geometryType.TRandEGroup];
                if (coil.TRandE == null) throw new Exception();
            }
            catch (Exception) { throw new CalterexException(Language.Message.TRandENotFound, 1000); }

            #region TubeCount
            // tube count
            double count;
            // geometryHR starts as the geometry's HR allowance and may be raised below. It feeds
            // both the tube-count derivation and the final coil.HR.
            double geometryHR = coil.geometry.HR;
            // ModeHeight 0 takes the tube count as entered. Any other mode derives the count from
            // the requested height input.HR.
            if (input.ModeHeight == 0)
                coil.tubeCount = input.TubeCount;
            else
            {
                // Each cover bend defaults to half the geometry HR, so the default bends sum
                // exactly to HR and pass the check below unchanged.
                if (coil.IsCoverBottomWidthBendLength_Standard != 0)
                    coil.CoverBottomWidthBendLength = input.CoverBottomWidthBendLength;
                else
                    coil.CoverBottomWidthBendLength = (coil.geometry.HR / 2);

                if (coil.IsCoverTopWidthBendLength_Standard != 0)
                    coil.CoverTopWidthBendLength = input.CoverTopWidthBendLength;
                else
                    coil.CoverTopWidthBendLength = (coil.geometry.HR / 2);

                double tempHeigt = coil.CoverBottomWidthBendLength + coil.CoverTopWidthBendLength;

                // The HR allowance used for this coil is raised to the sum of the bends. Bends smaller than
                // the standard allowance are rejected.
                if (geometryHR <= tempHeigt)
                    geometryHR = tempHeigt;
                else
                    throw new Exception("Üst ve alt kapak bükümleri Calterex standardından küçüktür.");

                // input.HR is scaled by 1/1000 to match the geometry units before the allowance is
                // subtracted.
                coil.LH = input.HR / 1000 - geometryHR;

                // Example: HR 500 and geometryHR 0.05 give LH 0.45. With XT 0.032, that is 14.06
                // tubes, which is floored to 14 and written back into input.TubeCount. LH is later
                // recomputed as 14 × 0.032 = 0.448.
                input.TubeCount = coil.LH / coil.geometryType.XT;

                count = Math.Floor(input.TubeCount);

                if (input.TubeCount - count != 0)
                {
                    input.TubeCount = count;
                }

                coil.tubeCount = input.TubeCount;
            }
            #endregion

            #region RowCount
            // row count
            if (input.ModeWidth == 0)
                coil.rowCount = input.RowCount;
            #endregion

            // Fin pitch
            coil.finPitch = input.FinPitch / 1000;

            #region PassAndCircuitCount
            // pass & circuit count
            if (input.ModePassOrCircuit == 1)
            {
                // In pass mode the circuit count is floored. Example: 14 tubes × 4 rows / 6 passes
                // = 9.33, which becomes 9 circuits. In circuit mode the pass count is not floored:
                // 56 / 8 circuits gives 7 passes, but 56 / 5 gives 11.2.
                coil.passCount = input.PassCount;
                if (coil.rowCount != 0)
                    coil.circuitCount = coil.tubeCount * coil.rowCount / coil.passCount;
                else
                    coil.circuitCount = coil.tubeCount * 1 / coil.passCount;

                coil.circuitCount = Convert.ToInt32(Math.Floor(coil.circuitCount));
            }
            else if (input.ModePassOrCircuit == 0)
            {
                coil.circuitCount = input.CircuitCount;
                if (coil.rowCount != 0)
                    coil.passCount = (coil.tubeCount * coil.rowCount) / coil.circuitCount;
                else
                    coil.passCount = (coil.tubeCount * 1) / coil.circuitCount;
            }
            #endregion

            #region Distributor
            // ModePassOrCircuit 2 skips the distributor lookup, and it also leaves the pass and
            // circuit counts unset above.
            if (input.ModePassOrCircuit != 2)
            // distributor dimensions
            {
                try
                {
                    // Circuit counts below 33 index the distributor table by their floor, for
                    // example 9.0 → entry 9. Any count of 33 or more shares entry 33. A missing
                    // entry raises an error only for evaporators.
                    if (coil.circuitCount < 33)
                        coil.distributorDimensions = Database.DistributorDimensions[Convert.ToInt32(Math.Floor(coil.circuitCount))];
                    else
                        coil.distributorDimensions = Database.DistributorDimensions[33];
                    if (coil.distributorDimensions == null && coil.type == CoilType.Evaporator) throw new Exception();
                }
                catch (Exception) { throw new CalterexException(Language.Message.DistributorNotFound, 1000); }
            }
            #endregion

            #region Manifold
            // manifold diameters
            try
            {
                // Diameters are rounded to 6 decimals because the table's OuterDiameter values are
                // matched with exact equality below.
                double tempInletManifold = Math.Round(input.ManifoldInletDiameter, 6);
                double tempOutletManifold = Math.Round(input.ManifoldOutletDiameter, 6);
                // Both manifolds start null. Only the UserEntersOutletDiameter mode fills them
                // here; other modes leave them null for later code.
                coil.inletManifold = null;
                coil.outletManifold = null;
                Database.ManifoldGroup man = null;

                // This manifold-table material is chosen separately from coil.manifoldMaterialID
                // above, so with no material given the two defaults can differ. For example, an
                // evaporator gets material 5 above but manifold table 2 here.
                int materialId = -1;
                //Set default manifold materials according to coil type
                if ((coil.type == CoilType.Evaporator || coil.type == CoilType.Condenser) && input.ManifoldMaterialID == 0)
                {
                    materialId = 2; // copper
                }
                else if (coil.type == CoilType.PumpedEvaporator && input.ManifoldMaterialID == 0)
                {
                    materialId = 6; // 6'lı alüminyum
                }
                else if (input.ManifoldMaterialID == 0)
                {
                    materialId = 5; //Celik
                }
                else
                {
                    materialId = input.ManifoldMaterialID;
                }

                // Manifold_k is set only for materials 2, 5, 6 and 8. Any other material ID leaves
                // the field at its previous value.
                if (materialId == 2) {
                    coil.Manifold_k = (0.0015) * Math.Pow(10, -3); } //bakır

                if(materialId == 5 ||materialId == 6 ||materialId == 8) {
                    coil.Manifold_k = (0.08) * Math.Pow(10, -3); }//ALUMİNYUM & ÇELİK

                try
                {
                    man = Database.Manifolds[materialId];
                    if (man == null) throw new Exception("Manifold material does not exist");
                }
                catch (Exception) { throw new CalterexException(Language.Message.ManifoldMaterialNotSupported, 1000); }

                // The scan stops as soon as both diameters are matched. If the inlet and outlet
                // sizes are the same, one table row satisfies both on the same pass.
                if (input.ModeManifold == ModeManifold.UserEntersOutletDiameter)
                {
                    //İnlet-Outlet hat büyüklüklerini localden alma 
                    for (int ind = 0; ind < man.ManifoldArray.Length; ind++)
                    {
                        if (man.ManifoldArray[ind].OuterDiameter == tempInletManifold)
                        {
                            coil.inletManifold = man.ManifoldArray[ind];
                        }
                        if (man.ManifoldArray[ind].OuterDiameter == tempOutletManifold)
                        {
                            coil.outletManifold = man.ManifoldArray[ind];
                        }
                        if (coil.inletManifold != null && coil.outletManifold != null)
                        {
                            break;
                        }
                    }
                    // Evaporators and pumped evaporators need only an outlet match. All other
                    // types need both an inlet and an outlet match; otherwise the empty exception
                    // is mapped to ManifoldDiameterNotFound.
                    if (coil.type != CoilType.Evaporator &&
                      coil.type != CoilType.PumpedEvaporator &&
                      (coil.inletManifold == null || coil.outletManifold == null))
                        throw new Exception();
                    if ((coil.type == CoilType.Evaporator || coil.type == CoilType.PumpedEvaporator)
                        && coil.outletManifold == null)
                        throw new Exception();
                }
            }
            catch (Exception) { throw new CalterexException(Language.Message.ManifoldDiameterNotFound, 1000); }
            #endregion

            // circuit length
            if (input.Length != 0)
                coil.length = input.Length / 1000;
            else
                coil.length = 1;

            // Manifold connection pipe count
            coil.ManifoldConnectionPipeCount = input.ManifoldConnectionPipeCount == 0 ? 1 : input.ManifoldConnectionPipeCount;

            // Manifold d.Set Count
            if (coil.modeManifold == ModeManifold.Automatic || coil.modeManifold == ModeManifold.UserEntersOutletDiameter)
            {
                // Set count is copied only in the automatic and user-outlet modes. Other manifold
                // modes keep the existing value.
                coil.manifoldSetCount = input.ManifoldSetCount;
            }

            // Tube thickness
            if (input.GeometryID < 1000 || input.GeometryID == 1085 || input.GeometryID == 1086)
            {
                if (input.TubeThickness == 0)
                {
                    // GetTubeThickness signals errors with negative codes. Because its result is
                    // divided by 1000, each check multiplies back by 1000 and floors it. Example:
                    // -3 becomes -0.003, which is recovered as -3 and maps to the
                    // grooved-tube/material message.
                    coil.tubeThickness = GetTubeThickness(coil, input.FldID, input.TubeMaterialID) / 1000;

                    if (Math.Floor(coil.tubeThickness * 1000) == -1)
                        throw new CalterexException(Language.Message.TubeThicknessNotFound, 53);
                    if (Math.Floor(coil.tubeThickness * 1000) == -2)
                        throw new CalterexException(Language.Message.MaterialNotSupportForDiameter, 53);
                    if (Math.Floor(coil.tubeThickness * 1000) == -3)
                        throw new CalterexException(Language.Message.GroovedTubeNotSupportedForTubeMaterial, 53);
                    if (Math.Floor(coil.tubeThickness * 1000) == -4)
                        throw new CalterexException(Language.Message.TubeDiaNotSupportedForCondenser, 53);
                    if (Math.Floor(coil.tubeThickness * 1000) == -5)
                        throw new CalterexException(Language.Message.MaterialNotSupportForCondenser, 53);
                    if (Math.Floor(coil.tubeThickness * 1000) == -6)
                        throw new CalterexException(Language.Message.GroovedTubeNotSupportedForCO2, 53);
                    if (Math.Floor(coil.tubeThickness * 1000) == -7)
                        throw new CalterexException(Language.Message.MaterialNotSupportForCO2, 53);
                    if (Math.Floor(coil.tubeThickness * 1000) == -8)
                        throw new CalterexException(Language.Message.TubeDiaNotSupportForCO2, 53);
                }
                else
                    coil.tubeThickness = input.TubeThickness / 1000;

                // Fin thickness
                double tempThickness = 0;
                if (input.FinThickness == 0)
                {
                    // GetFinThickness is not scaled before its check, so its codes -1 to -3 are
                    // compared after rounding. Only a non-error result is divided by 1000.
                    tempThickness = GetFinThickness(coil);
                    if (Math.Round(tempThickness) == -1)
                        throw new CalterexException(Language.Message.FinThicknessNotFoundForDistance, 53);
                    if (Math.Round(tempThickness) == -2)
                        throw new CalterexException(Language.Message.FinThicknessNotFoundForMaterial, 54);
                    if (Math.Round(tempThickness) == -3)
                        throw new CalterexException(Language.Message.FinThicknessNotFoundForGeometry, 54);

                    coil.finThickness = tempThickness / 1000;
                }
                else
                    coil.finThickness = input.FinThickness / 1000;
            }
            else
            {

                //tube thickness
                if (input.TubeThickness == 0)
                    throw new Exception("Automatic tube thickness selection is not supported for the special geometries");
                else
                    coil.tubeThickness = input.TubeThickness / 1000;

                // Fin thickness
                if (input.FinThickness == 0)
                    throw new Exception("Automatic fin thickness selection is not supported for the special geometries");
                else
                    coil.finThickness = input.FinThickness / 1000;
            }

            // Surface reserve
            coil.surfaceReserve = input.SurfaceReserve;
            // Inside and outside fouling factors are copied straight from the fluid and air inputs
            // without conversion.
            coil.foulingFactorInside = input.FldFoulingFactor;
            coil.foulingFactorOutside = input.AirFoulingFactor;

            // TH, LH, LR, HR
            coil.TH = coil.rowCount * coil.geometryType.XL;
            // LH is recomputed from the final tube count, overwriting the value from the height
            // derivation. HR then adds the possibly raised geometryHR allowance to it.
            coil.LH = coil.tubeCount * coil.geometryType.XT;
            // LR is the geometry's fixed LR allowance plus the circuit length.
            coil.LR = coil.geometry.LR + coil.length;
            coil.HR = geometryHR + coil.LH;

            // LDMax
            if (input.ModeLength == 1)
                coil.LDMax = input.LDMax / 1000;

            // Default DxTr
            if (coil.type == CoilType.Evaporator)
                coil.DxTr = input.DxTr;

            // Constants
            coil.manifoldPosition = (Math.Floor(coil.passCount) % 2 == 0) ? ManifoldPosition.LL_RR : ManifoldPosition.LR_RL;
            coil.circuitLength = coil.passCount * coil.length;
            coil.depth = coil.TH;
            coil.height = coil.LH;
            // Example: length 1 with pitch 0.0021 gives about 476.2 fins. The value is not
            // rounded, so areas scale with a fractional fin count.
            coil.finCount = coil.length / coil.finPitch;
            coil.faceAreaTotal = coil.length * coil.height;
            // The minimum free area is the face area minus the fin edges and the tube projections,
            // plus their overlaps, which would otherwise be subtracted twice.
            coil.faceAreaMinimal = (coil.height * coil.length) - (coil.finThickness * coil.height * coil.finCount) - (coil.tubeDiameter.OuterDiameter * coil.length * coil.tubeCount) + (coil.tubeDiameter.OuterDiameter * coil.finThickness * coil.finCount * coil.tubeCount);
            coil.tubeLengthTotal = coil.length * coil.tubeCount * coil.rowCount;
            
            // Only smooth tubes get their inner diameter here, as outer diameter minus two walls.
            // Example: 0.00952 − 2 × 0.00035 = 0.00882.
            if (!coil.tubeIsGrooved) coil.tubeDiameterInternal = coil.tubeDiameter.OuterDiameter - 2 * (coil.tubeThickness);

            coil.tubeSurfaceExternal = pi * coil.tubeDiameter.OuterDiameter * coil.tubeCount * coil.rowCount * coil.length;
            // Each fin is a sheet of height × depth with one circular hole per tube. Both faces
            // count, which gives the factor 2 × length / finPitch, equal to twice the fin count.
            coil.finSurfaceTotal = ((coil.height * coil.depth) - (pi * Math.Pow(coil.tubeDiameter.OuterDiameter, 2) * coil.tubeCount * coil.rowCount / 4)) * (2 * coil.length / coil.finPitch);
            coil.surfaceAreaTotal = coil.tubeSurfaceExternal + coil.finSurfaceTotal;
            coil.surfaceRatio = coil.finSurfaceTotal / coil.tubeSurfaceExternal;
            coil.surfaceAreaWithoutReserve = coil.tubeSurfaceExternal + coil.finSurfaceWithoutReserve;
            // This is the air-side hydraulic diameter, 4 × minimum free area × depth / total
            // surface. It is later used as the length scale of the air Reynolds number.
            coil.tubeDiameterHydraulicAirSide = 4 * coil.faceAreaMinimal * coil.depth / coil.surfaceAreaTotal;
            // This is the conduction resistance of the tube wall as a cylindrical shell over the
            // total tube length, using the tube material's thermal conductivity.
            coil.tubeResistance = ln(coil.tubeDiameter.OuterDiameter / coil.tubeDiameterInternal) / (2 * pi * coil.tubeMaterial.ThermalConductivity * coil.tubeLengthTotal);
            // For one tube, this is the fin area of its XT × XL cell on both faces of every fin.
            // Below it is added to the bare tube surface and reduced by the holes, then multiplied
            // by tubeCount × rowCount.
            double distance = coil.geometryType.XT * coil.geometryType.XL * 2 * coil.finCount;
            
            double surfaceTubes = pi * coil.tubeDiameter.NominalDiameter * coil.length;
            double innerArea = pi * (Math.Pow(coil.tubeDiameter.NominalDiameter, 2) * 2 * coil.finCount) / 4;
            coil.surfaceExchange = (distance + surfaceTubes - innerArea) * coil.tubeCount * coil.rowCount;

            // Uspmode is assigned between these two calls, so only GetCorrugationFactors can see
            // the input's value.
            GetGeometricParameters(coil);
            coil.Uspmode = input.Uspmode;
            GetCorrugationFactors(coil);

            //Tube Factors
            coil.tubeFactors = new TubeFactors();
            // A new TubeFactors object is created just before this call, so GetTubeFactors starts
            // from fresh values on each initialization.
            GetTubeFactors(coil);

        }

        /// <summary>
        /// Initialize air parameters
        /// </summary>
        /// <param name="coilInput">Coil input object</param>
        /// <param name="air">Air object</param>
        private void InitializeAir(CoilInputNEW coilInput, CoilNEW.Air air, CoilNEW.CoilProperties coil)
        {
            // The inlet temperature is stored first, because the atmospheric, humidity and density
            // steps below read air.i.T or air.i.T_K.
            air.i.T = coilInput.AirTemperatureInlet;
            air.ModeLoad = coilInput.ModeLoad;
            air.partloadOutletTemperature = coilInput.AirTemperatureOutlet;
            air.CalculationMode = (AirCalculationMode)coilInput.ModeAirFlow;
            double Tplimit;
            // Tplimit is the absolute temperature used only for the density-to-pressure mode. It
            // comes from the reference temperature in reference mode 2 and from the inlet
            // temperature otherwise.
            if (coilInput.ModeAirReferenceMassFlow == 2)
                Tplimit = coilInput.AirReferenceTemperature + 273.15;
            else
                Tplimit = air.i.T + 273.15;

            // Atmospheric pressure
            if (coilInput.ModeAtmosphericPressure == 0)
            {
                // Pressure modes: 0 takes pressure and derives altitude, 1 takes altitude and
                // derives pressure, 2 derives pressure from inlet density through the ideal gas
                // law with the dry-air gas constant 287.055. Other values leave both fields
                // unchanged.
                air.Patmosphere = coilInput.AirAtmosphericPressure;
                air.altitude = AirCalculations.altitude(air.Patmosphere);
            }
            else if (coilInput.ModeAtmosphericPressure == 1)
            {
                air.altitude = coilInput.AirAltitude;
                air.Patmosphere = AirCalculations.P(air.altitude);
            }
            else if (coilInput.ModeAtmosphericPressure == 2)
            {
                // Example: density 1.2 at Tplimit 293.15 gives 1.2 × 287.055 × 293.15 ≈ 100,980
                // Pa.
                air.Patmosphere = coilInput.AirDensityInlet * 287.055 * Tplimit;
                air.altitude = AirCalculations.altitude(air.Patmosphere);
            }

            // Input reference mass flow
            if (coilInput.ModeAirReferenceMassFlow > 0)
            {

                air.ModeAirReferenceMassFlow = coilInput.ModeAirReferenceMassFlow;
                if (air.ModeAirReferenceMassFlow == 1)   //refmod 1 - reference density
                {
                    air.referenceDensity = coilInput.AirReferenceDensity;
                    // Setting the moisture content to -1 marks reference mode 1, where the density
                    // is given directly. The mass-flow formulas below branch on the mode, so this
                    // value is not divided into them.
                    air.referenceMoistureContent = -1;
                }
                else if (air.ModeAirReferenceMassFlow == 2 ||
                        air.ModeAirReferenceMassFlow == 3)     //refmod 2 - dry T,Phi + moist T,Phi
                {
                    air.referenceTemperature = coilInput.AirReferenceTemperature;
                    double waterSaturationPressure = 0;
                    double waterPressure = 0;
                    waterSaturationPressure = AirCalculations.Pws(air.referenceTemperature + 273.15);

                    air.referenceHumidity = coilInput.AirReferenceHumidity;
                    waterPressure = AirCalculations.Pw(waterSaturationPressure, air.referenceHumidity);
                    air.referenceMoistureContent = AirCalculations.w(air.referenceTemperature + 273.15, air.referenceHumidity, air.Patmosphere);
                    // This is the ideal-gas density of moist air from the molar masses 28.96 (air)
                    // and 18.02 (water) and the gas constant 8314.41. Example: 101325 Pa at 293.15
                    // K with w = 0 gives about 1.204.
                    air.referenceDensity = 28.96 * air.Patmosphere / 8314.41 / (air.referenceTemperature + 273.15)
                        * (air.referenceMoistureContent + 1) / (1 + air.referenceMoistureContent * 28.96 / 18.02);

                }
                if (air.CalculationMode == AirCalculationMode.VolumetricFlow)
                {
                    // The volumetric flow is entered per hour and divided by 3600 to get a
                    // per-second flow before the mass flow is formed.
                    double volumetricFlowRate = coilInput.AirVolumetricFlowInlet / 3600;

                    //kuru havadan girilmişse;
                    if (air.ModeAirReferenceMassFlow == 1)
                        air.referenceMassFlow = volumetricFlowRate * air.referenceDensity;
                    else
                        air.referenceMassFlow = air.referenceDensity / (1 + air.referenceMoistureContent) * volumetricFlowRate;

                    air.referenceVolFlow = volumetricFlowRate;
                    // The reference velocity is the volumetric flow over the gross face area,
                    // length × height, not over the minimum free area.
                    air.referenceVelocity = air.referenceVolFlow * (1 / coil.faceAreaTotal);
                }
                else if (air.CalculationMode == AirCalculationMode.Velocity)
                {
                    air.referenceVelocity = coilInput.AirVelocity;
                    air.referenceVolFlow = air.referenceVelocity * coil.faceAreaTotal;
                    if (air.ModeAirReferenceMassFlow == 1)
                        air.referenceMassFlow = air.referenceDensity * air.referenceVolFlow;
                    else
                        air.referenceMassFlow = air.referenceDensity / (1 + air.referenceMoistureContent) * air.referenceVolFlow;

                }
            }

            // Moisture
            if (coilInput.ModeAirMoistureInlet == 0)    // velocity-inlet rh
            {
                // Moisture mode 0 takes relative humidity and derives the wet bulb. Mode 1 takes
                // the wet bulb and derives relative humidity. The properties after this block need
                // phi from one of these modes.
                air.i.phi = coilInput.AirHumidityInlet;
                air.i.Twb_K = AirCalculations.Twb(air.i.T_K, air.i.phi, air.Patmosphere);
            }
            else if (coilInput.ModeAirMoistureInlet == 1)   // velocity-inlet wb
            {
                air.i.Twb = coilInput.AirTemperatureWetbulbInlet;
                air.i.phi = AirCalculations.phi2(air.i.T_K, air.i.Twb_K, air.Patmosphere);
            }
            air.i.P = air.Patmosphere;
            air.i.Pws = AirCalculations.Pws(air.i.T_K);
            air.i.Pw = AirCalculations.Pw(air.i.Pws, air.i.phi);
            air.i.w = AirCalculations.w(air.i.Pw, air.Patmosphere);
            air.i.Tdew_K = AirCalculations.Tdew(air.i.T_K, air.i.phi);
            air.i.H = AirCalculations.H(air.i.T_K, air.i.w);

            RefpropInterpolation.RefrigerantData airdata = new RefpropInterpolation.RefrigerantData();
            // Transport properties are evaluated at the dry-air partial pressure, the atmospheric
            // pressure minus the vapour pressure, at the inlet temperature.
            airdata.P = (air.Patmosphere - air.i.Pw);
            airdata.T = air.i.T;
            refpropObject.TemperaturePressure(1, airdata);
            air.i.rho = airdata.rho;
            air.i.Pr = airdata.Pr;
            air.i.Cp = airdata.Cp;
            air.i.k = airdata.k;
            air.i.mu = airdata.mu;

            //VelocityMode, refdensity package only
            if (coilInput.ModeAtmosphericPressure == 2 ||
                coilInput.ModeAirReferenceMassFlow == 1)
            {
                // In these modes the user's inlet density replaces the one from the property call.
                // The mass-flow steps below use rhoMixture, not rho.
                air.i.rho = coilInput.AirDensityInlet;
            }

            air.i.rhoMixture = 28.96 * air.Patmosphere / 8314.41 / air.i.T_K * (air.i.w + 1) / (1 + air.i.w * 28.96 / 18.02);
            // Volumetric flow
            if (air.CalculationMode == AirCalculationMode.VolumetricFlow)
            {
                if (coilInput.ModeAirReferenceMassFlow == 0)
                {
                    air.i.vf = coilInput.AirVolumetricFlowInlet / 3600;
                    // Here mf is the dry-air mass flow. Example: 2 m³/s at mixture density 1.2 and
                    // w = 0.01 gives 2 × 1.2 / 1.01 ≈ 2.376.
                    air.mf = air.i.vf * air.i.rhoMixture / (1 + air.i.w);
                    air.i.v = air.i.vf * (1 / coil.faceAreaTotal);
                }
                else
                {
                    air.mf = air.referenceMassFlow;
                    // With a reference mass flow, the inlet volume flow is derived back from it at
                    // the actual inlet density. So the inlet velocity differs from the reference
                    // velocity when the states differ.
                    air.i.vf = air.mf / air.i.rhoMixture * (1 + air.i.w);
                    air.i.v = air.i.vf * (1 / coil.faceAreaTotal);
                }
            }

            // Velocity
            if (air.CalculationMode == AirCalculationMode.Velocity)
            {
                if (coilInput.ModeAirReferenceMassFlow == 0)
                {
                    air.i.v = coilInput.AirVelocity;
                    air.i.vf = air.i.v * coil.faceAreaTotal;
                    air.mf = air.i.vf * air.i.rhoMixture / (1 + air.i.w);
                }
                else
                {
                    air.mf = air.referenceMassFlow;
                    air.i.vf = air.mf / air.i.rhoMixture * (1 + air.i.w);
                    air.i.v = air.i.vf * (1 / coil.faceAreaTotal);
                }

            }

            // Mass flow
            else if (air.CalculationMode == AirCalculationMode.MassFlow)
            {
                // Convert inlet mass flow to air mass flow
                air.mf = coilInput.AirMassFlowInlet / 3600;
                // The same dry-air convention applies in reverse: the volume flow is the dry mass
                // flow times (1 + w) over the mixture density.
                air.i.vf = air.mf / air.i.rhoMixture * (1 + air.i.w);
                air.i.v = air.i.vf * (1 / coil.faceAreaTotal);
            }
            // The Reynolds number uses the mass velocity through the minimum free area, mf /
            // faceAreaMinimal, together with the air-side hydraulic diameter and the inlet
            // viscosity.
            air.i.Re = coil.tubeDiameterHydraulicAirSide * (air.mf / coil.faceAreaMinimal / air.i.mu);

            // Initialize point-interval values
            for (Int32 i = 0; i < NrOfIntervals + 1; i++)
            {
                // There are NrOfIntervals + 1 point entries and NrOfIntervals interval entries, so
                // point i and point i + 1 bound interval i.
                point[i] = new CoilNEW.PointData();
                if (i < NrOfIntervals) interval[i] = new CoilNEW.IntervalData();
            }

            // For evaporators, point 0 receives the target outlet air temperature on both the
            // partial-load and other paths.
            if (coilInput.CoilType == (int)CoilType.Evaporator ||
                coilInput.CoilType == (int)CoilType.PumpedEvaporator)
            {
                if (coilInput.ModeLoad == AirLoadType.Partial)
                {
                    point[0].air.T = air.partloadOutletTemperature;
                }
                else
                {
                    point[0].air.T = air.partloadOutletTemperature;
                }
            }

            if (coilInput.CoilType == (int)CoilType.Evaporator ||
                coilInput.CoilType == (int)CoilType.PumpedEvaporator)
            {
                // For evaporators, the inlet air state is placed at the last point, opposite the
                // outlet temperature at point 0. Its properties are evaluated at full atmospheric
                // pressure.
                point[NrOfIntervals].air.T = air.i.T;
                var p1 = new RefpropInterpolation.RefrigerantData();
                p1.P = air.Patmosphere;
                p1.T = point[NrOfIntervals].air.T;
                refpropObject.TemperaturePressure(1, p1);

                point[NrOfIntervals].air.phi = air.i.phi;
                point[NrOfIntervals].air.w = AirCalculations.w(point[NrOfIntervals].air.T_K, point[NrOfIntervals].air.phi, air.Patmosphere);
                point[NrOfIntervals].air.rho = p1.rho;
                point[NrOfIntervals].air.k = p1.k;
                point[NrOfIntervals].air.mu = p1.mu;
                point[NrOfIntervals].air.Cp = p1.Cp;
                // The Prandtl number is recomputed from the fetched viscosity, heat capacity and
                // conductivity rather than copied from the property result.
                point[NrOfIntervals].air.Pr = (point[NrOfIntervals].air.mu * point[NrOfIntervals].air.Cp / point[NrOfIntervals].air.k);

                //enthalpy of incoming air:
                point[NrOfIntervals].air.H = AirCalculations.H(point[NrOfIntervals].air.T_K, air.i.w);
            }
        }

        /// <summary>
        /// Finalize air parameters that based on air outlet state
        /// </summary>
        /// <param name="air">Air object</param>
        private void FinalizeAirProperties(CoilNEW.Air air, CoilNEW.CoilProperties coil)
        {
            // air.o.T_K, phi and w must already be set, because each outlet value below is derived
            // from them.
            air.o.Pws = AirCalculations.Pws(air.o.T_K);
            air.o.Pw = AirCalculations.Pw(air.o.Pws, air.o.phi);
            // Unlike the inlet, air.o.P stores the dry-air partial pressure rather than the total
            // pressure.
            air.o.P = air.Patmosphere - air.o.Pw;
            air.o.rhoMixture = 28.96 * air.Patmosphere / 8314.41 / air.o.T_K *
                (air.o.w + 1) / (1 + air.o.w * 28.96 / 18.02);
            // Since air.i.vf × rhoMixture equals mf × (1 + w_in), subtracting the water removed,
            // mf × (w_in − w_out), leaves mf × (1 + w_out). That is the moist outlet mass flow.
            // Example: mf 2, w 0.010 → 0.008 gives 2.016.
            double denominator = air.i.vf * air.i.rhoMixture - air.mf * (air.i.w - air.o.w);
            air.o.vf = denominator / air.o.rhoMixture;
            // The outlet velocity is taken over the gross face area, matching the inlet velocity
            // definition.
            air.o.v = air.o.vf * (1 / coil.faceAreaTotal);
        }
    }
}
