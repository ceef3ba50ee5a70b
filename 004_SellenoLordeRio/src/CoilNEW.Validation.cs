/*
 * Checks a CoilInputNEW before a coil calculation, as one private method of the partial CoilNEW
 * class. Control runs straight down through the calculation modes, the exchanger geometry and
 * materials, the manifolds, the air data, the fan block and the part-load outlet bounds. Unless
 * the fluid section is skipped, it then goes on to fluid identity, mixture ratio, per-fluid
 * temperature windows, flow, refrigerant temperatures and the air-versus-fluid ordering. Most
 * checks are handed to ValidateParameter, either with a min/max pair or with a list of accepted
 * values, together with a message key, the resolved language and an error code. CoilType and the
 * mode fields decide which of the later values are examined at all, so they come first.
 */
using System;

namespace Selleno.LordeRio
{
  public partial class CoilNEW:Coil_Interface
  {
    /// <summary>
    /// Checks every input field of a coil calculation in a fixed order. Each direct throw raises
    /// CalterexException with a message key and a numeric code, and nothing after it runs. The
    /// method also writes into input: when ModeManifold is 1, both manifold diameters are replaced
    /// by their values rounded to five decimals. SkipFluidValidation drops the whole fluid section,
    /// including the final air-versus-fluid temperature ordering. The ammonia material rules and
    /// the part-load outlet-air bounds still read FldID and the fluid temperatures.
    /// </summary>
    private void ValidateInputs(CoilInputNEW input, bool SkipFluidValidation)
    {
      // Resolved once, before any check, because input.LanguageID may be 0; every
      // ValidateParameter call receives it. The direct throw statements take only a message key
      // and a code, so they never use it.
      int LanguageID;

      //----------------------------------------------------
      // Validation des options de calcul
      //----------------------------------------------------

      //Validation de la langue
      if (input.LanguageID == 0)
        LanguageID = Language.GetDefaultLanguageID();
      else
        LanguageID = input.LanguageID;

      //Validation du mode de calcul
      ValidateParameter(input.CoilType, Language.Message.ValidationCoiType, LanguageID, "", false, 1, 7, 1);

      //Mode de calcul : Fluide Intermédiaire
      if (input.CoilType == 1 ||  //CHT_E
          input.CoilType == 2 ||  //CHF_E
          input.CoilType == 7) //CHEF_E
        ValidateParameter(input.ModeFluidFlow, Language.Message.ValidationModeFluidFlow, LanguageID, "", false, 0, 4, 2);

      // ModeManifold gets bounds 0..2 and code 4. Its value later picks between the automatic
      // set-count check and the user-entered diameter checks, and a value that matches neither
      // enum member runs neither branch.
      ValidateParameter(input.ModeManifold, Language.Message.ValidationModeManifold, LanguageID, "", false, 0, 2, 4);

      // ModeAtmosphericPressure 0, 1 and 2 later select the pressure, altitude and density checks,
      // one each.
      ValidateParameter(input.ModeAtmosphericPressure, Language.Message.ValidationModeAtmosphericPressure, LanguageID, "", false, 0, 2, 5);
      // ModePassOrCircuit 0 leads to a circuit-count check and 1 to a pass-count check. Value 2
      // checks neither count and is accepted only for coil types 3 and 4.
      ValidateParameter(input.ModePassOrCircuit, Language.Message.ValidationModePassOrCircuit, LanguageID, "", false, 0, 2, 6);
      // ModeAirFlow 0..3 selects exactly one of the volumetric flow, velocity, mass flow or fan
      // blocks further down, so each accepted mode examines a single air-flow input.
      ValidateParameter(input.ModeAirFlow, Language.Message.ValidationModeAirFlow, LanguageID, "", false, 0, 3, 7);
      // ModeAirMoistureInlet 0 leads to a relative-humidity check and 1 to a wet-bulb check. Only
      // these two values are in bounds.
      ValidateParameter(input.ModeAirMoistureInlet, Language.Message.ValidationModeAirMoistureInlet, LanguageID, "", false, 0, 1, 8);
      // Error codes do not follow call order: ModeLoad, checked last in this group, uses code 3,
      // between the fluid-flow mode (2) and the manifold mode (4). A ModeLoad equal to
      // AirLoadType.Partial later enables the part-load outlet-air bounds.
      ValidateParameter(input.ModeLoad, Language.Message.ValidationModeLoad, LanguageID, "", false, 0, 3, 3);

      //Validation des informations du tableau d'échange
      if (input.GeometryID > 1000)
        ValidateParameter(input.GeometryID, Language.Message.ValidationGeometryID, LanguageID, "", false, 1056, 1150, 11);
      else
        ValidateParameter(input.GeometryID, Language.Message.ValidationGeometryID, LanguageID, "", false, 1, 105, 11);

      // TubeMaterialID must be one of the listed IDs. Values 3 and 4 are absent, so they are in
      // the same position as anything above 9. Just above, GeometryID uses two bands, 1..105 or
      // 1056..1150, chosen by whether it exceeds 1000; for example, 1050 takes the upper band and
      // lies below 1056.
      ValidateParameter(input.TubeMaterialID, Language.Message.ValidationTubeMeterial, LanguageID, "", new double[] { 1, 2, 5, 6, 7, 8, 9 }, 12);

      // Tube material 9 is tied to GeometryID 11..16, which narrows the lower geometry band. For
      // example, GeometryID 20 with material 9 throws code 12, the same code the material list
      // uses, so the code alone does not tell the two failures apart.
      if (input.TubeMaterialID == 9 && (input.GeometryID < 11 || input.GeometryID > 16))
        throw new CalterexException(Language.Message.K65onlyWith5_16, 12);

      // Ammonia rule for the tube: FldID 7 requires tube material 6 and throws code 2000
      // otherwise. It runs before FldID itself is compared with any list of fluids.
      if (input.FldID == 7 && input.TubeMaterialID != 6)
        throw new CalterexException(Language.Message.ValidationMaterialControlForAmmonia, 2000);

      // Thickness must equal a listed value, and 0 is among them. A value such as 0.33, lying
      // between 0.32 and 0.35, is not in the list.
      ValidateParameter(input.TubeThickness, Language.Message.ValidationTubeThickness, LanguageID, "", new double[]{0, 0.25, 0.26, 0.28, 0.30, 0.32, 0.35, 0.38, 0.40, 0.41,
                                                                          0.45, 0.48, 0.50, 0.52, 0.55, 0.56, 0.635, 0.64, 0.65, 0.68, 0.70, 0.80, 0.85, 0.90, 1.00, 1.5, 2.0}, 14);

      // The fin material list stops at 13 and leaves out 5, 8, 9 and 11.
      ValidateParameter(input.FinMaterialID, Language.Message.ValidationFinMaterial, LanguageID, "",
                        new double[] { 1, 2, 3, 4, 6, 7, 10, 12, 13 }, 13);

      // Fin thickness in millimetres, with bounds 0 and 1.0. It uses code 16 while the fin
      // material uses 13, another case of codes not following call order.
      ValidateParameter(input.FinThickness, Language.Message.ValidationFinThickness, LanguageID, "mm", true, 0, 1.0, 16);
      // Fin pitch must be one of the listed millimetre values, from 1.2 to 22 with gaps. For
      // example, 1.5 (between 1.4 and 1.6) and 11 (between 10 and 12) are not listed.
      ValidateParameter(input.FinPitch, Language.Message.ValidationFinDistance, LanguageID, "mm", new double[] { 1.2, 1.4, 1.6, 1.7, 1.8, 1.9, 1.95, 2, 2.05, 2.08,
                                                                                                                2.1 , 2.2 , 2.25, 2.3, 2.35, 2.4, 2.45, 2.5, 2.55, 2.6, 
                                                                                                                2.65, 2.7 , 2.75, 2.8, 2.9, 3, 3.1, 3.2, 3.3, 3.4, 
                                                                                                                3.5, 3.6 , 3.8, 3.9, 4, 4.2, 4.4, 4.5, 5, 5.4,
                                                                                                                5.5, 6, 7, 8, 9, 10, 12, 13, 14, 15,
                                                                                                                16, 17, 18, 19, 20, 21, 22 }, 21);

      // Only ModeLength 0 triggers the finned-length check, with bounds 10..100000 mm. Any other
      // ModeLength leaves Length unexamined in this method.
      if (input.ModeLength == 0)
        ValidateParameter(input.Length, Language.Message.ValidationFinnedLength, LanguageID, "mm", true, 10.0, 100000, 15);

      // Tube count, with bounds 1..200, is checked only when ModeHeight is 0.
      if (input.ModeHeight == 0)
        ValidateParameter(input.TubeCount, Language.Message.ValidationNumberOfTubes, LanguageID, "", false, 1, 200, 17);

      // Row count, with bounds 1..50, is checked only when ModeWidth is 0.
      if (input.ModeWidth == 0)
        ValidateParameter(input.RowCount, Language.Message.ValidationNumberOfRows, LanguageID, "", false, 1, 50, 18);

      // Circuit count, with bounds 1..1000, applies to ModePassOrCircuit 0.
      if (input.ModePassOrCircuit == 0)
        ValidateParameter(input.CircuitCount, Language.Message.ValidationNumberOfCircuits, LanguageID, "", false, 1, 1000, 19);

      // Pass count, with bounds 1..100, applies to ModePassOrCircuit 1.
      if (input.ModePassOrCircuit == 1)
        ValidateParameter(input.PassCount, Language.Message.ValidationNumberOfPasses, LanguageID, "", false, 1, 100, 20);

      // For example, CoilType 1 with ModePassOrCircuit 2 throws OptimumCircuitWarning with code
      // 2000, the same code the tube ammonia rule uses.
      if (input.ModePassOrCircuit == 2 && (input.CoilType != 3 && input.CoilType != 4))
        throw new CalterexException(Language.Message.OptimumCircuitWarning, 2000);

      //Validation des informations concernant les manifolds
      if (input.CoilType == 3)//EVAP_K
        ValidateParameter(input.ManifoldSetCount, Language.Message.ValidationManifoldSetCount, LanguageID, "", new double[] { 0, 1, 2, 3, 4, 5, 6 }, 55);
      else
        ValidateParameter(input.ManifoldSetCount, Language.Message.ValidationManifoldSetCount, LanguageID, "", new double[] { 0, 1, 2, 3, 4 }, 55);

      // Just above, the set count allows 0..6 for coil type 3 and 0..4 otherwise. The manifold
      // material allows 0, 2, 5 or 6; later, 2 and 5 each get their own diameter list, while 0 and
      // 6 share the last one.
      ValidateParameter(input.ManifoldMaterialID, Language.Message.ValidationManifoldMaterial, LanguageID, "",
                        new double[] { 0, 2, 5, 6 }, 37);

      // Coil types 3, 4 and 6 get a second material pass that depends on the fluid; other coil
      // types have no manifold ammonia rule.
      if (input.CoilType == 3 || input.CoilType == 4 || input.CoilType == 6)
      {
        // With FldID 7 the manifold must be material 6. For example, material 2 throws
        // ValidationMaterialControlForAmmonia with code 1000, whereas the tube rule for the same
        // fluid throws with code 2000.
        if (input.FldID == 7)
        {
          if (!(input.ManifoldMaterialID == 6))
            throw new CalterexException(Language.Message.ValidationMaterialControlForAmmonia, 1000);
        }
        else
        {
          ValidateParameter(input.ManifoldMaterialID, Language.Message.ValidationManifoldMaterial, LanguageID, "", new double[] { 0, 2, 5, 6 }, 37);
        }

      }

      // Automatic mode drops 0 from the accepted set counts: 1..6 for coil type 3 and 1..4
      // otherwise. A ManifoldSetCount of 0 passes the earlier list but not this one.
      if (input.ModeManifold == ModeManifold.Automatic)
      {
        if (input.CoilType == 3)
          ValidateParameter(input.ManifoldSetCount, Language.Message.ValidationManifoldSetCount, LanguageID, "", new double[] { 1, 2, 3, 4, 5, 6 }, 55);
        else
          ValidateParameter(input.ManifoldSetCount, Language.Message.ValidationManifoldSetCount, LanguageID, "", new double[] { 1, 2, 3, 4 }, 55);
      }
      else if (input.ModeManifold == ModeManifold.UserEntersOutletDiameter)
      {
        // Rounding comes before the list comparisons, so a diameter carrying floating-point noise,
        // such as 15.8800000001, becomes 15.88 and equals the list entry.
        input.ManifoldInletDiameter = Math.Round(input.ManifoldInletDiameter, 5);
        input.ManifoldOutletDiameter = Math.Round(input.ManifoldOutletDiameter, 5);
        // Material 2 uses the first diameter list. For coil type 3 only the outlet diameter is
        // compared, and the inlet stays as rounded without a list check.
        if (input.ManifoldMaterialID == 2)
        {
          if (input.CoilType != 3)//EVAP_K
            ValidateParameter(input.ManifoldInletDiameter, Language.Message.ValidationInletManifoldDiameter, LanguageID, "mm",
                              new double[] { 12.7, 15.88, 19, 22, 28, 35, 42, 54, 66, 80, 92, 105, 133 }, 9);
          ValidateParameter(input.ManifoldOutletDiameter, Language.Message.ValidationOutletManifoldDiameter, LanguageID, "mm", new double[] { 12.7, 15.88, 19, 22, 28, 35, 42, 54, 66, 80, 92, 105, 133 }, 10);
        }
        else if (input.ManifoldMaterialID == 5)
        {
          // Material 5 compares both diameters with its own list for every coil type, coil type 3
          // included.
          ValidateParameter(input.ManifoldInletDiameter, Language.Message.ValidationInletManifoldDiameter, LanguageID, "mm", new double[] {
                21.3, 26.9, 33.2, 42.2, 48.3, 60.3, 76.1, 89.9, 114.3, 139.7}, 9);
          ValidateParameter(input.ManifoldOutletDiameter, Language.Message.ValidationOutletManifoldDiameter, LanguageID, "mm", new double[] {
                21.3, 26.9, 33.2, 42.2, 48.3, 60.3, 76.1, 89.9, 114.3, 139.7}, 10);
        }
        else
        {
          // Materials 0 and 6 share a list that differs from material 5's in three entries: 33.7,
          // 42.4 and 88.9 instead of 33.2, 42.2 and 89.9. As with material 2, coil type 3 skips
          // the inlet.
          if (input.CoilType != 3)//EVAP_K
            ValidateParameter(input.ManifoldInletDiameter, Language.Message.ValidationInletManifoldDiameter, LanguageID, "mm", new double[] {
                21.3, 26.9, 33.7, 42.4, 48.3, 60.3, 76.1, 88.9, 114.3, 139.7}, 9);
          ValidateParameter(input.ManifoldOutletDiameter, Language.Message.ValidationOutletManifoldDiameter, LanguageID, "mm", new double[] {
          21.3, 26.9, 33.7, 42.4, 48.3, 60.3, 76.1, 88.9, 114.3, 139.7}, 10);
        };
      }

      //Validation des informations concernant l'air
      if (input.ModeAtmosphericPressure == 0)
        ValidateParameter(input.AirAtmosphericPressure, Language.Message.ValidationAtmosphericPressure, LanguageID, "Pa", true, 50000.0, 150000.0, 22);

      // Pressure mode 0, just above, checks 50000..150000 Pa. Mode 2 checks inlet air density with
      // bounds 0..10 kg/m³ and code 23, a code also given to ModeCalculateAirPressureDropDry
      // below.
      if (input.ModeAtmosphericPressure == 2)
        ValidateParameter(input.AirDensityInlet, Language.Message.ValidationDensity, LanguageID, "kg/m³", true, 0, 10.0, 23);

      // Mode 1 checks altitude with bounds 0..10000 m, so each atmospheric mode examines exactly
      // one of pressure, density or altitude.
      if (input.ModeAtmosphericPressure == 1)
        ValidateParameter(input.AirAltitude, Language.Message.ValidationAltitude, LanguageID, "m", true, 0.0, 10000.0, 24);

      // ModeAirFlow 0: volumetric inlet flow with bounds 0.1..1000000 m³/h.
      if (input.ModeAirFlow == 0)
        ValidateParameter(input.AirVolumetricFlowInlet, Language.Message.ValidationAirVolumetricFlow, LanguageID, "m³/h", true, 0.1, 1000000.0, 25);

      // ModeAirFlow 1: face velocity with bounds 0.1..10 m/s.
      if (input.ModeAirFlow == 1)
        ValidateParameter(input.AirVelocity, Language.Message.ValidationAirVelocity, LanguageID, "m/s", true, 0.1, 10.0, 26);

      // ModeAirFlow 2: mass flow with the same numeric bounds as the volumetric flow, in kg/h.
      if (input.ModeAirFlow == 2)
        ValidateParameter(input.AirMassFlowInlet, Language.Message.ValidationAirMassFlow, LanguageID, "kg/h", true, 0.1, 1000000.0, 27);

      // Checked unconditionally with bounds -99..200 °C, since the wet-bulb bound, the part-load
      // bounds and the final ordering all compare against it.
      ValidateParameter(input.AirTemperatureInlet, Language.Message.ValidationAirInletTemperature, LanguageID, "°C", true, -99.0, 200.0, 28);

      // Relative humidity, with bounds 0..100 %, for moisture mode 0.
      if (input.ModeAirMoistureInlet == 0)
        ValidateParameter(input.AirHumidityInlet, Language.Message.ValidationRelativeHumidity, LanguageID, "%", true, 0, 100.0, 29);

      // The dry-bulb inlet temperature is the wet bulb's upper bound. For example, with
      // AirTemperatureInlet 25 the span is -99..25 °C, so a wet bulb of 26 °C is out of bounds.
      if (input.ModeAirMoistureInlet == 1)
        ValidateParameter(input.AirTemperatureWetbulbInlet, Language.Message.ValidationWetbulbInletTemperature, LanguageID, "°C", true, -99, input.AirTemperatureInlet, 30);

      // Bounds 0..4 with code 23, which the density check also uses, so the code alone does not
      // identify which of the two failed.
      ValidateParameter(input.ModeCalculateAirPressureDropDry, Language.Message.ValidationModeCalculateAirPressureDropDry, LanguageID, "", false, 0, 4, 23);

      // Reference density, with bounds 0.001..1000 and code 1000, is checked only when
      // ModeAirReferenceMassFlow is 1.
      if (input.ModeAirReferenceMassFlow == 1)
        ValidateParameter(input.AirReferenceDensity, Language.Message.ValidationReferenceDensity, LanguageID, "", true, 0.001, 1000.0, 1000);

      // Fan mode is the only place where the fan polynomial, flow limits, loss ratio and layout
      // are examined.
      if (input.ModeAirFlow == 3)
      {
        // All four polynomial factors share bounds of ±100000 and code 48, so only the message key
        // shows which factor is meant.
        ValidateParameter(input.FanA, Language.Message.ValidationFanFirstPolyFactorForPressure, LanguageID, "", true, -100000.0, 100000.0, 48);
        ValidateParameter(input.FanB, Language.Message.ValidationFanSecondPolyFactorForPressure, LanguageID, "", true, -100000.0, 100000.0, 48);
        ValidateParameter(input.FanC, Language.Message.ValidationFanThirdPolyFactorForPressure, LanguageID, "", true, -100000.0, 100000.0, 48);
        ValidateParameter(input.FanD, Language.Message.ValidationFanFourthPolyFactorForPressure, LanguageID, "", true, -100000.0, 100000.0, 48);
        // The minimum flow must be checked first, because it becomes the lower bound for the
        // maximum. For example, a minimum of 500 and a maximum of 300 give the maximum a span of
        // 500..1000000, which 300 lies outside.
        ValidateParameter(input.FanVolumetricFlowMin, Language.Message.ValidationFanMinimalVolumetricFlow, LanguageID, "", true, 0.0, 1000000.0, 49);
        ValidateParameter(input.FanVolumetricFlowMax, Language.Message.ValidationFanMaximalVolumetricFlow, LanguageID, "", true, input.FanVolumetricFlowMin, 1000000.0, 50);

        // A direct throw with code 48 catches only an exact zero loss ratio. Negative values are
        // not caught on this line.
        if (input.FanLossRatio == 0)
          throw new CalterexException(Language.Message.FanLossRatioNotZero, 48);

        // Fan rows use bounds 1..2 and fans per row use 1..50, and both share code 4000.
        ValidateParameter(input.FanRowCount, Language.Message.ValidationOfFanRowCount, LanguageID, "", true, 1, 2, 4000);
        ValidateParameter(input.FanCountPerRow, Language.Message.ValidationOfFanCountPerRow, LanguageID, "", true, 1, 50, 4000);
      }
      //Partload :  Condensation/evaporation
      if (input.ModeLoad == AirLoadType.Partial)
      {
        //Condensation et Evaporation
        if ((input.CoilType == 1 || //CHT_E
             input.CoilType == 7) &&//CHEF_E
             (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2))  //Pompe +2 vannes
          ValidateParameter(input.AirTemperatureOutlet, Language.Message.ValidationPartloadAirOutletTemperature,
                            LanguageID, "", true, input.AirTemperatureInlet + 0.1, input.FldTemperatureInlet - 0.1, 52);

        else if (input.CoilType == 2 && (//CHF_E
                 input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
                 input.ModeFluidFlow == 1 || //Pompe
                 input.ModeFluidFlow == 2))  //Pompe +2 vannes
          ValidateParameter(input.AirTemperatureOutlet, Language.Message.ValidationPartloadAirOutletTemperature,
                            LanguageID, "", true, input.FldTemperatureInlet + 0.1, input.AirTemperatureInlet - 0.1, 52);

        else if (input.CoilType == 3)//EVAP_K
          ValidateParameter(input.AirTemperatureOutlet, Language.Message.ValidationPartloadAirOutletTemperature,
                            LanguageID, "", true, input.FldTemperatureEvaporation + 0.1, input.AirTemperatureInlet - 0.1, 52);

        else if (input.CoilType == 4)//COND
          ValidateParameter(input.AirTemperatureOutlet, Language.Message.ValidationPartloadAirOutletTemperature,
                            LanguageID, "", true, input.AirTemperatureInlet + 0.1, input.FldTemperatureCondensation + input.FldTemperatureSuperHeating - 0.1, 52);

      }

      //----------------------------------------------------
      // Validation des informations sur le fluide
      //----------------------------------------------------

      if (!SkipFluidValidation)
      {
        // The FldID check depends on coil type: types 1, 2 and 7 use the explicit list, types 3
        // and 4 the span 6..67, type 5 only 0, and type 6 gets no FldID check. The explicit list
        // leaves out 3, 5..58, 63..69, 85, 113 and 114.
        if (input.CoilType == 1 || //CHT_E
            input.CoilType == 2 || //CHF_E
            input.CoilType == 7)//CHEF_E
          ValidateParameter(input.FldID, Language.Message.ValidationFldID, LanguageID, "", new double[] {0, 1, 2, 4, 59, 60, 61, 62, 70, 71, 72, 73,
          74, 75, 76, 77, 78, 79, 80, 81, 82, 83, 84, 86, 87, 88, 89, 90, 91, 92, 93, 94, 95, 96,
          97, 98, 99,
          100,101,102,103,104,105,106,107,108,109,110,111,112,
          115,116,117,118,119,120,121,122,123,124,125,126,127,128,129,
          130,131,132,133,134,135,136,137,138,139,
          140,141,142,143,144,145,146,147,148,149,150,
          151,152,153,154,155,156,157,158,159
          }, 31);
        else if (input.CoilType == 3 || input.CoilType == 4)//EVAP_K ou COND
          ValidateParameter(input.FldID, Language.Message.ValidationFldID, LanguageID, "", false, 6, 67, 31);
        else if (input.CoilType == 5)//SRC
          ValidateParameter(input.FldID, Language.Message.ValidationFldID, LanguageID, "", false, 0, 0, 31);

        // FldID 1 has its own if, and the else-if chain starting at FldID 2 handles the rest.
        // Fluids not named in either, such as 0 or 62, get no mixture-ratio check.
        if (input.FldID == 1)
          ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, LanguageID, "%", true, 0, 90, 32);
        // Limits vary by fluid. For example, FldID 4 allows 20..50 %, so 10 % is out of bounds;
        // 126 needs at least 40 %, and 152 allows 10..60 %.
        if (input.FldID == 2)
          ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, LanguageID, "%", true, 0, 90, 32);
        else if (input.FldID == 4)
          ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, LanguageID, "%", true, 20, 50, 32);
        else if (input.FldID == 59)
          ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, LanguageID, "%", true, 0, 90, 32);
        else if (input.FldID == 60)
          ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, LanguageID, "%", true, 0, 90, 32);
        else if (input.FldID == 61)
          ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, LanguageID, "%", true, 0, 100, 32);
        else if (input.FldID == 126)
          ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, LanguageID, "%", true, 40, 100, 32);
        else if (input.FldID == 151)
          ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, LanguageID, "%", true, 25, 60, 32);
        else if (input.FldID == 152)
          ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, LanguageID, "%", true, 10, 60, 32);


        // Every fluid branch below follows one pattern: the inlet temperature is checked when
        // ModeFluidFlow is 0, 1 or 2, and the outlet temperature when it is 2, 3 or 4, so mode 2
        // checks both ends. FldID 0 uses 1..200 °C.
        if (input.FldID == 0)
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)   //Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, 1, 200, 33);

          // Modes 3 and 4 reach only this outlet check, because the inlet check above leaves them
          // out.
          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)   //+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, 1, 200, 34);
        }

        if (input.FldID == 1 || input.FldID == 2)//Eau glycolée
        {
          // For example, with ModeFluidFlow 1 a glycol inlet of -40 °C lies below the -35 °C
          // floor, and the outlet is not looked at in that mode.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)   //Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -35, 125, 33);

          // In mode 2 both ends must lie within -35..125 °C. How they relate to each other is
          // checked only in the ordering block at the end.
          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)   //+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -35, 125, 34);
        }
        else if (input.FldID == 4)//MEG
        {
          // FldID 4 has a narrow window of -40..40 °C, so an inlet of 45 °C in mode 0 lies outside
          // it.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)   //Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -40, 40, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)   //+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -40, 40, 34);
        }
        else if (input.FldID == 59 || input.FldID == 60)// TYPE L + TYPE I
        {
          // FldID 59 and 60 share -35..120 °C. An inlet of 120 °C sits exactly on the upper bound,
          // while 122 °C is beyond it.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)   //Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -35, 120, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)   //+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -35, 120, 34);
        }
        else if (input.FldID == 61)//MPG
        {
          // FldID 61 spans -80..140 °C, wider at both ends than the glycol branch above.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)   //Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -80, 140, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)   //+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -80, 140, 34);
        }
        else if (input.FldID == 62)//Type A
        {
          // FldID 62 uses 0..100 °C and had no mixture-ratio check earlier.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)   //Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, 0, 100, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)   //+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, 0, 100, 34);
        }
        else if (input.FldID == 70 || input.FldID == 71 || input.FldID == 72 || input.FldID == 73 ||
                 input.FldID == 75 || input.FldID == 76 || input.FldID == 77 || input.FldID == 78 ||
                 input.FldID == 79 || input.FldID == 80 || input.FldID == 81 || input.FldID == 82 ||
                 input.FldID == 83 || input.FldID == 84)//Type B2
        {
          // Fourteen IDs, 70 to 84 except 74, share 20..100 °C; 74 has its own branch.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)   //Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, 20, 100, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)   //+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, 20, 100, 34);
        }
        else if (input.FldID == 74)//Type B1
        {
          // FldID 74 alone allows 0..120 °C. For example, an inlet of 10 °C is inside this window
          // but would be under the 20 °C floor of its neighbours.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)   //Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, 0, 120, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)   //+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, 0, 120, 34);
        }
        else if (input.FldID == 86 || input.FldID == 87 || input.FldID == 88 || input.FldID == 89 ||
                 input.FldID == 90 || input.FldID == 91 || input.FldID == 92 || input.FldID == 93 ||
                 input.FldID == 94 || input.FldID == 95 || input.FldID == 96 || input.FldID == 97 ||
                 input.FldID == 98 || input.FldID == 99 || input.FldID == 103)//Type B3
        {
          // IDs 86..99 together with 103 use 10..100 °C. 103 is grouped here and not with
          // 100..102.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)   //Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, 10, 100, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)   //+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, 10, 100, 34);
        }
        else if (input.FldID == 100 || input.FldID == 101 || input.FldID == 102)//Type O1, O2, O3
        {
          // FldID 100, 101 and 102 accept 10..250 °C.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)   //Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, 10, 250, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)   //+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, 10, 250, 34);
        }
        else if (input.FldID == 104)//Copropylene + Methanol
        {

          // FldID 104 uses -20..220 °C, the same window as 107 and as 127..129.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
            input.ModeFluidFlow == 1 || //Pompe
            input.ModeFluidFlow == 2)   //Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -20, 220, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)   //+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -20, 220, 34);
        }
        else if (input.FldID == 105 || input.FldID == 106)//Copropylene + Ethanol, Acetone + Ethanol
        {
          // FldID 105 and 106 share -5..260 °C.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
            input.ModeFluidFlow == 1 || //Pompe
            input.ModeFluidFlow == 2)   //Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -5, 260, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)   //+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -5, 260, 34);
        }
        else if (input.FldID == 107)//Copropylene + Marlotherm LX
        {
          // FldID 107 repeats the 104 window in a branch of its own.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)   //Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -20, 220, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)   //+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -20, 220, 34);

        }
        else if (input.FldID == 108 || input.FldID == 109)//Copropylene + Hynalt M-60, Copropylene + Hynalt E-687
        {
          // FldID 108 and 109 start at 0 °C, so an inlet of -5 °C in mode 1 lies outside.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)   //Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, 0, 220, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)   //+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, 0, 220, 34);
        }
        else if (input.FldID == 110 || input.FldID == 111 || input.FldID == 112)//Copropylene + HCFC123, Copropylene + R134a, Copropylene + R404A
        {
          // FldID 110, 111 and 112 are limited to 0..90 °C.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)   //Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, 0, 90, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)   //+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, 0, 90, 34);
        }
        else if (input.FldID == 115)//Type K2F
        {
          // FldID 115 starts at 15 °C, so an inlet of 10 °C is below its floor.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)   //Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, 15, 240, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)   //+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, 15, 240, 34);
        }
        else if (input.FldID == 116)//Type E1, E2
        {
          // FldID 116 spans -5..240 °C.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)   //Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -5, 240, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)   //+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -5, 240, 34);
        }
        else if (input.FldID == 117 || input.FldID == 119)//Methane + Geol, PAG + Polyalgevnylether
        {
          // FldID 117 and 119 share 0..300 °C, while 118, between them, has its own branch that
          // goes down to -30 °C.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, 0, 300, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, 0, 300, 34);
        }
        else if (input.FldID == 118)//PAG + Oleate De Methyl
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -30, 300, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -30, 300, 34);
        }
        else if (input.FldID == 120)//PAG + Délang
        {
          // FldID 120 spans -10..300 °C.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -10, 300, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -10, 300, 34);
        }
        else if (input.FldID == 121)//Galden SV55 + Galden SV80
        {
          // FldID 121 to 125 have narrow windows that step downward: 121 uses -20..50, 122 uses
          // -30..50, 123 uses -40..20, 124 uses -45..20 and 125 uses -50..20 °C.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -20, 50, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -20, 50, 34);
        }
        else if (input.FldID == 122)//Galden SV80 + Galden SV100
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -30, 50, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -30, 50, 34);
        }
        else if (input.FldID == 123)//Galden SV100 + Galden SV110
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -40, 20, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -40, 20, 34);
        }
        else if (input.FldID == 124)//Galden SV110 + Galden SV110 XP
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -45, 20, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -45, 20, 34);
        }
        else if (input.FldID == 125)//OIL + SV110 XP
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -50, 20, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -50, 20, 34);
        }
        else if (input.FldID == 126)//EAW
        {
          // FldID 126 spans -60..60 °C; its mixture ratio was limited to 40..100 % earlier.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -60, 60, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -60, 60, 34);
        }
        else if (input.FldID == 127 || input.FldID == 128 || input.FldID == 129)//Hynalt High Temp, Hynalt K2FM, Syltherm XLT low visco
        {
          // FldID 127, 128 and 129 share -20..220 °C.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -20, 220, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -20, 220, 34);
        }
        else if (input.FldID == 130)//Syltherm XLT
        {
          // FldID 130 to 135 all top out at 90 °C and differ only in their floor: -10, -15, -20,
          // -30, -40 and -55 °C respectively.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -10, 90, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -10, 90, 34);
        }
        else if (input.FldID == 131)//Syltherm 800 
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -15, 90, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -15, 90, 34);
        }
        else if (input.FldID == 132)//Syltherm XLT_30 
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -20, 90, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -20, 90, 34);
        }
        else if (input.FldID == 133)//Syltherm XLT_HTL 
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -30, 90, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -30, 90, 34);
        }
        else if (input.FldID == 134)//Syltherm XLT_HT 
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -40, 90, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -40, 90, 34);
        }
        else if (input.FldID == 135)//Syltherm XLT_LT 
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -55, 90, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -55, 90, 34);
        }
        else if (input.FldID == 136)//Dowtherm RP 
        {
          // FldID 136 uses fractional bounds, -28.9..315.2 °C, in the same way as 149 and 150.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -28.9, 315.2, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -28.9, 315.2, 34);
        }
        else if (input.FldID == 137)//Therminol VP1 
        {
          // FldID 137 spans -10..300 °C.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -10, 300, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -10, 300, 34);
        }
        else if (input.FldID == 138)//Thermoil M20
        {
          // FldID 138 spans -10..320 °C.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -10, 320, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -10, 320, 34);
        }
        else if (input.FldID == 139)//Jarytherm DBT
        {
          // FldID 139 runs from 0 to 350 °C; 140 and 141 keep the 350 °C top but start at -10 °C.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, 0, 350, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, 0, 350, 34);
        }

        else if (input.FldID == 140 || input.FldID == 141)//Jarytherm DT, Jarytherm DBTF
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -10, 350, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -10, 350, 34);
        }
        else if (input.FldID == 142)//Thermoil V
        {
          // FldID 142 to 145 differ at both ends: -40..270, -50..260, -50..300 and -30..270 °C.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -40, 270, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -40, 270, 34);
        }
        else if (input.FldID == 143)//Thermoil S
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -50, 260, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -50, 260, 34);
        }
        else if (input.FldID == 144)//Thermoil PSF
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -50, 300, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -50, 300, 34);
        }
        else if (input.FldID == 145)//Thermoil FH
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -30, 270, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -30, 270, 34);
        }
        else if (input.FldID == 146)
        {
          // FldID 146 spans -10..335 °C.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -10, 335, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -10, 335, 34);
        }
        else if (input.FldID == 147)//Dowtherm Q
        {
          // FldID 147 has the lowest floor in this chain, -120 °C, with 200 °C as the top.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -120, 200, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -120, 200, 34);
        }
        else if (input.FldID == 148)//Dowtherm J
        {
          // FldID 148 starts at 15 °C and reaches 350 °C.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, 15, 350, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, 15, 350, 34);
        }
        else if (input.FldID == 149)//Dowtherm 209E
        {
          // FldID 149 uses 4.4..359.6 °C, so an inlet of 4 °C falls just below the floor.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, 4.4, 359.6, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, 4.4, 359.6, 34);
        }
        else if (input.FldID == 150)//Dowtherm A
        {
          // FldID 150 spans -28.9..326.3 °C; it shares its floor with 136 but not its top.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -28.9, 326.3, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -28.9, 326.3, 34);
        }
        else if (input.FldID == 151 || input.FldID == 152)//Carbonate de Potassum (16.2%), Carbonate de Potassum (22.3%)
        {
          // FldID 151 and 152 share -40..120 °C, after the separate ratio limits of 25..60 % and
          // 10..60 % earlier.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -40, 120, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -40, 120, 34);
        }
        else if (input.FldID == 153)//Chlorure de Sodium (15.4%)
        {
          // FldID 153 spans -20..120 °C.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -20, 120, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -20, 120, 34);
        }

        else if (input.FldID == 154)//Alcool Butylique Tertiaire
        {
          // FldID 154 to 159 all end at 40 °C and step their floor down: -15, -20, -30, -40, -50
          // and -60 °C.
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -15, 40, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -15, 40, 34);
        }
        else if (input.FldID == 155)//Ethanol (96%)
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
          input.ModeFluidFlow == 1 || //Pompe
          input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -20, 40, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -20, 40, 34);
        }
        else if (input.FldID == 156)//Méthanol (96%)
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -30, 40, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -30, 40, 34);
        }
        else if (input.FldID == 157)//Propylèneglycol (50%)
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -40, 40, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -40, 40, 34);
        }
        else if (input.FldID == 158)//Ethylèneglycol (50%)
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -50, 40, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -50, 40, 34);
        }
        else if (input.FldID == 159)//Eau butylglycol (50%)
        {
          if (input.ModeFluidFlow == 0 || //Pas de fluide intermédiaire
              input.ModeFluidFlow == 1 || //Pompe
              input.ModeFluidFlow == 2)//Pompe +2 vannes
            ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -60, 40, 33);

          if (input.ModeFluidFlow == 2 || //Pompe +2 vannes
              input.ModeFluidFlow == 3 || //+3 vannes
              input.ModeFluidFlow == 4)//+2 vannes
            ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -60, 40, 34);
        }

        // Volumetric fluid flow, with bounds 0.01..999 m³/h, applies to ModeFluidFlow 1 and 4.
        if (input.ModeFluidFlow == 1 || input.ModeFluidFlow == 4)//Débit volumique ou Pompe +2 vannes
        {
          ValidateParameter(input.FldVolumetricFlowInlet, Language.Message.ValidationFluidVolumetricFlow, LanguageID, "m³/h", true, 0.01, 999, 35);
        }
        else if ((input.ModeFluidFlow == 0 || input.ModeFluidFlow == 3) &&
                 (input.CoilType == 1 || input.CoilType == 2))//Débit massique
        {
          // Mass flow, with bounds 10..999999 kg/h, is checked for modes 0 and 3, but only for
          // coil types 1 and 2. Coil type 7 in those modes, and any coil in mode 2, reach neither
          // flow check.
          ValidateParameter(input.FldMassFlow, Language.Message.ValidationFluidMassFlow, LanguageID, "kg/h", true, 10, 999999, 36);
        }

        // Condenser-only temperatures. Subcooling and superheat are checked here before the final
        // ordering subtracts subcooling from the condensation temperature.
        if (input.CoilType == 4)//COND
        {
          // FldID 6 caps condensation at 30.9 °C with a floor of -50 °C, while every other ID uses
          // -100..250 °C. For example, 40 °C is within bounds for other IDs but not for 6.
          if (input.FldID == 6)
			     ValidateParameter(input.FldTemperatureCondensation, Language.Message.ValidationCondensationTemperature, LanguageID, "°C", true, -50, 30.9, 43);
          else
           ValidateParameter(input.FldTemperatureCondensation, Language.Message.ValidationCondensationTemperature, LanguageID, "°C", true, -100, 250, 43);
          
          // Superheat uses bounds 0.1..200 K. The condenser part-load bound above already added it
          // to the condensation temperature.
          ValidateParameter(input.FldTemperatureSuperHeating, Language.Message.ValidationSuperHeatingTemperature, LanguageID, "K", true, 0.1, 200, 44);
          // Subcooling uses bounds 0.1..5 K, so the final condenser check lowers the condensation
          // temperature by at most 5 K.
          ValidateParameter(input.FldTemperatureSubCooling, Language.Message.ValidationSubCoolingTemperature, LanguageID, "K", true, 0.1, 5, 45);
        }

        // The evaporator checks only superheat here; the evaporation temperature appears only
        // inside the part-load bound and the final comparison.
        if (input.CoilType == 3)//EVAP_K
        {
          ValidateParameter(input.FldTemperatureSuperHeating, Language.Message.ValidationSuperHeatingTemperature, LanguageID, "K", true, 0.1, 200, 44);
        }

        // Coil type 6 checks circulationRate with bounds 1.1..20 and code 58, a code also used by
        // the first air-versus-fluid throw below.
        if (input.CoilType == 6)//EVAP_PUMP
          ValidateParameter(input.circulationRate, Language.Message.ValidationForCirculationRateForPumpEvap, LanguageID, "", true, 1.1, 20, 58);

        // The ordering checks run only when AddCoolPad is 0; any other value skips all of them.
        if (input.AddCoolPad == 0)
        {
          // For coil types 1 and 7, the air must enter colder than the fluid.
          if (input.CoilType == 1 || //CHT_E
              input.CoilType == 7)//CHEF_E
          {
            // Modes 3 and 4 are left out here, matching the checks above that skip the inlet in
            // those modes. Equality also fails: air at 20 °C with a fluid inlet of 20 °C in mode 1
            // throws code 58.
            if (input.AirTemperatureInlet >= input.FldTemperatureInlet &&
                input.ModeFluidFlow != 3 && input.ModeFluidFlow != 4)
              throw new CalterexException(Language.Message.AirInletHigherThanFluidInlet, 58);

            // Mode 2 has both fluid temperatures. The air must also be below the outlet, and the
            // fluid must cool from inlet to outlet: air 20, inlet 80 and outlet 60 pass, while an
            // outlet of 85 throws code 60.
            if (input.ModeFluidFlow == 2)//Pompe +2 vannes
            {
              if (input.AirTemperatureInlet >= input.FldTemperatureOutlet)
                throw new CalterexException(Language.Message.AirInletHigherThanFluidOutlet, 59);

              if (input.FldTemperatureInlet <= input.FldTemperatureOutlet)
                throw new CalterexException(Language.Message.FluidInletLowerThanOutlet, 60);
            }

            // Modes 3 and 4 compare the air only with the fluid outlet. For example, air at 20 °C
            // with an outlet of 15 °C throws code 59.
            if (input.ModeFluidFlow == 3 || //+3 vannes
                input.ModeFluidFlow == 4)//+2 vannes
            {
              if (input.AirTemperatureInlet >= input.FldTemperatureOutlet)
                throw new CalterexException(Language.Message.AirInletHigherThanFluidOutlet, 59);
            }
          }
          else if (input.CoilType == 2)//CHF_E
          {
            // Coil type 2 reverses the rule: the air must be warmer than the fluid inlet. For
            // example, air at 25 °C with a fluid inlet of 7 °C passes, while a fluid inlet of 30
            // °C throws code 61.
            if (input.AirTemperatureInlet <= input.FldTemperatureInlet &&
                input.ModeFluidFlow != 3 && input.ModeFluidFlow != 4)
              throw new CalterexException(Language.Message.AirInletLowerThanFluidInlet, 61);

            // In mode 2 the fluid must warm from inlet to outlet: inlet 7, outlet 12 and air 25
            // pass, whereas inlet 12 with outlet 7 throws code 63.
            if (input.ModeFluidFlow == 2)//Pompe +2 vannes
            {
              if (input.AirTemperatureInlet <= input.FldTemperatureOutlet)
                throw new CalterexException(Language.Message.AirInletLowerThanFluidOutlet, 62);

              if (input.FldTemperatureInlet >= input.FldTemperatureOutlet)
                throw new CalterexException(Language.Message.FluidInletHigherThanOutlet, 63);
            }

            // Modes 3 and 4 require only that the air be above the fluid outlet, with code 62.
            if (input.ModeFluidFlow == 3 || //+3 vannes
                input.ModeFluidFlow == 4)//+2 vannes
            {
              if (input.AirTemperatureInlet <= input.FldTemperatureOutlet)
                throw new CalterexException(Language.Message.AirInletLowerThanFluidOutlet, 62);
            }
          }
          else if (input.CoilType == 3)//EVAP_K
          {
            // Evaporation temperature plus superheat must stay below the air inlet. For example,
            // evaporation 0 °C, superheat 5 K and air 4 °C give 5 >= 4, which throws code 64.
            if (input.FldTemperatureEvaporation + input.FldTemperatureSuperHeating >= input.AirTemperatureInlet)
              throw new CalterexException(Language.Message.ValidationEvaporatorSuperHeatAirInlet, 64);
          }
          else if (input.CoilType == 4)//COND
          {
            // Condensation temperature minus subcooling must stay above the air inlet. For
            // example, 45 °C minus 3 K gives 42, which passes with air at 35 °C but throws code 65
            // with air at 42 °C.
            if (input.FldTemperatureCondensation - input.FldTemperatureSubCooling <= input.AirTemperatureInlet)
              throw new CalterexException(Language.Message.ValidationCondenserSubCoolingAirInlet, 65);
          }
        }

      }
    }
  }
}
