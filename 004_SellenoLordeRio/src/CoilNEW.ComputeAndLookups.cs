/*
 * Runs one coil rating and offers small lookups on the loaded geometry, manifold and fluid tables.
 * Compute checks the password, builds coil, air and either a mixture or a refrigerant object, and
 * optionally applies a cool pad to the inlet air. It then resolves dimensions, fan and circuit
 * count before dispatching to the calculation for the coil type. Every failure is turned into an
 * error number and text on the output object instead of escaping, unless the input asks for a
 * dialog or a rethrow. The manifold cache and the point and interval arrays are instance state
 * shared across calls on the same object.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;


#endregion

namespace Selleno.LordeRio
{
	#region CoilNEW

    public partial class CoilNEW : Coil_Interface
    {
        #region Constructor

        /// <summary>
        /// Each new instance checks the license and then loads the database with a fixed password,
        /// so construction fails before any calculation if either step throws.
        /// </summary>
        public CoilNEW()
        {
            VerifyLicense();
            Database.LoadDatabase("YOUR_DATABASE_PASSWORD");
        }

        #endregion

        #region Class Fields

        /// <summary>
        /// The four point arrays hold one more entry than the matching interval arrays, as
        /// NrOfIntervals intervals have NrOfIntervals + 1 end points; the plain, 2P, SC and SH sets
        /// are separate buffers of these sizes.
        /// </summary>
        Sporlan sporlanObject = null;
        /// <summary>
        /// Lives as long as this instance, so GetManifoldProperties can reuse a circuit coefficient
        /// from an earlier call with the same manifold material, inlet diameter and geometry
        /// diameter.
        /// </summary>
        ManifoldPropertiesCache ManifoldCache = new ManifoldPropertiesCache();
        TotalData totals = new TotalData();

        PointData[] point = new PointData[NrOfIntervals + 1];
        PointData[] point2P = new PointData[NrOfIntervals + 1];
        PointData[] pointSC = new PointData[NrOfIntervals + 1];
        PointData[] pointSH = new PointData[NrOfIntervals + 1];

        IntervalData[] interval = new IntervalData[NrOfIntervals];
        IntervalData[] interval2P = new IntervalData[NrOfIntervals];
        IntervalData[] intervalSC = new IntervalData[NrOfIntervals];
        IntervalData[] intervalSH = new IntervalData[NrOfIntervals];

        #endregion

        #region Public Methods

        public void Compute(CoilInputNEW coilInput, CoilOutputNEW coilOutput)
        {
            try
            {
                // The password is checked against the password table before any object is built,
                // so a wrong password is reported through the catch block below like any other
                // error.
                Database.CheckPassword(dataSet.Tables["tblPassword"], coilInput.Password);

                CoilProperties coil = new CoilProperties();

                Air air = new Air();

                Air CoolPadAir = new Air();

                Mixture mixture = null;
                Refrigerant refrigerant = null;

                // Water, glycol and oil coil groups get a mixture object, and cooling, condenser,
                // steam and pumped evaporator groups get a refrigerant; any other group leaves
                // both null when they reach InitializeFluid.
                if (coilInput.CoilType == (int)CoilGroup.HotWaterAndWater || coilInput.CoilType == (int)CoilGroup.GlycolWaterMixtureAndGlycol || coilInput.CoilType == (int)CoilGroup.OilInWater)
                {
                    mixture = new Mixture();
                }
                else if (coilInput.CoilType == (int)CoilGroup.Cooling || coilInput.CoilType == (int)CoilGroup.Condenser || coilInput.CoilType == (int)CoilGroup.Steam || coilInput.CoilType == (int)CoilGroup.PumpedEvaporator)
                {
                    refrigerant = new Refrigerant();
                }

                ValidateInputs(coilInput, false);
                InitializeCoil(coilInput, coil);
                // A wire matrix turbulator is accepted only with the Metric15 tube diameter, while
                // a twisted tape also allows Metric12; either mismatch stops with error number
                // 1000.
                if (coilInput.IsTurbulatorWireMatrix == (int)IsTurbulatorWireMatrix.Yes)
                {
                    if (coil.tubeDiameter.TubeDiameterType != Database.TubeDiameterType.Metric15)
                        throw new CalterexException(Language.Message.TurbulatorDiameterError, 1000);
                }
                if (coilInput.IsTurbulatorTwistedTape == (int)IsTurbulatorTwistedTape.Yes)
                {
                    if (coil.tubeDiameter.TubeDiameterType != Database.TubeDiameterType.Metric12 && coil.tubeDiameter.TubeDiameterType != Database.TubeDiameterType.Metric15)
                        throw new CalterexException(Language.Message.TurbulatorDiameterError, 1000);
                }

                InitializeAir(coilInput, air, coil);

                //cool pad
                CoolPad CoolPad = null;
                if (coilInput.AddCoolPad != 0)
                {
                    CoolPad = new CoilNEW.CoolPad();
                    DetermineCoolPadProperties(coilInput, CoolPad);

                    //modify the input air states for the calculations, otherwise the graphs appears off
                    CoolPadAir = air.Copy();
                    // With no fans the coil is treated as a natural draft condenser, so the pad
                    // outlet state replaces the inlet air: a copy of the input takes the pad
                    // outlet temperature and humidity, with moisture mode 0, and air is
                    // initialised again from it.
                    if (coilInput.FanCount == 0) //natural draft condenser
                    {
                        CoolPadOutletCondCalc(CoolPad, CoolPadAir, coil);
                        ValidateCoolPadOutletCond(coilInput, CoolPadAir);
                        FinalizeAirProperties(CoolPadAir, coil);

                        CoilInputNEW coilInput2 = coilInput.Copy();
                        coilInput2.AirTemperatureInlet = CoolPadAir.o.T;
                        coilInput2.ModeAirMoistureInlet = 0;
                        coilInput2.AirHumidityInlet = CoolPadAir.o.phi;

                        InitializeAir(coilInput2, air, coil);
                    }
                }

                // Runs after the air and cool pad steps and before the dimension conversion, which
                // receives the initialised mixture or refrigerant.
                InitializeFluid(coilInput, mixture, refrigerant, coil);

                // The conversion runs when either the length mode or the width mode is in use, not
                // only when both are.
                if (coilInput.ModeLength != (int)ModeLength.NotUsed || coilInput.ModeWidth != (int)ModeWidth.NotUsed)
                {
                    //Convert outer dimensions to coil width&height
                    ConvertOuterDimToCoil(mixture, refrigerant, air, coil, coilInput);
                }

                Fan fan = null;
                if (coilInput.FanCount != 0)
                {
                    fan = new Fan();
                    DetermineFanProperties(coilInput, fan);
                    // In circuit mode the fan step is deferred until Circuit has chosen a circuit
                    // count.
                    if (coilInput.ModePassOrCircuit != (int)ModeCircuit.CalculateCircuit)
                    {
                        Fan1(ref air, ref mixture, ref refrigerant, ref coil, ref fan, ref CoolPad, ref CoolPadAir, ref coilInput);
                    }
                }

                if (coilInput.ModePassOrCircuit == (int)ModeCircuit.CalculateCircuit)
                {
                    // Circuit leaves the chosen circuit and pass counts in coil, and the type
                    // dispatch below recalculates with them; with natural draft or fans the fan
                    // step then runs again on that count.
                    Circuit(ref air, ref mixture, ref refrigerant, ref coil, ref fan, ref CoolPad, ref CoolPadAir, ref coilInput);
                    if (coilInput.ModeAirFlow == (int)ModeAirFlow.NaturalDraft || coilInput.FanCount != 0)
                        Fan1(ref air, ref mixture, ref refrigerant, ref coil, ref fan, ref CoolPad, ref CoolPadAir, ref coilInput);
                }

                // Determine heater, cooler, condenser and evaporator mode                
                if (coil.type == CoilType.Heater || coil.type == CoilType.OilCooler)
                    Heater(ref air, ref mixture, ref coil);
                else if (coil.type == CoilType.Cooler)
                {
                    CoolerFluidInletOutletTemperature(ref air, ref mixture, ref coil);
                }
                else if (coil.type == CoilType.Evaporator)
                    EvapWithoutFlowStepByStep(ref air, ref refrigerant, ref coil);
                else if (coil.type == CoilType.Condenser)
                    CondenserFluidOutletTemperatureStepByStep(ref air, ref refrigerant, ref coil);
                else if (coil.type == CoilType.PumpedEvaporator)
                    PumpedEvaporator(ref air, ref refrigerant, ref coil);

                /*******************************/
                //Warnings
                /********************************/

                if (coil.TurbulatorWireMatrix.IsWireMatrix)
                {
                    // A wire matrix needs a fluid Reynolds number of at least 300, so anything
                    // below stops the run with error number 1000.
                    if (mixture.Re < 300)
                        throw new CalterexException(Language.Message.WireMatrixReynolds, 1000);
                }

                if (coilInput.AddCoolPad != 0)
                {
                    // Message 190 takes three values in order, the minimum, the maximum and the
                    // actual pad inlet velocity, each rounded to 2 decimals, to fill %1, %2 and
                    // %3.
                    if (CoolPadAir.i.v < CoolPad.CoolPadVelMin || CoolPadAir.i.v > CoolPad.CoolPadVelMax)
                    {
                        int msgID = 190;
                        List<String> values = new List<string>();
                        values.Add(Math.Round(CoolPad.CoolPadVelMin, 2).ToString());
                        values.Add(Math.Round(CoolPad.CoolPadVelMax, 2).ToString());
                        values.Add(Math.Round(CoolPadAir.i.v, 2).ToString());
                        throw new CalterexException((Language.Message)msgID, values, 1000);
                    }
                }

                // Manifold dimensions, internal volume, dry weight and the final air properties
                // are worked out only when the surface reserve error type is Zero.
                if (coil.SurfaceReserveErrorType == SurfaceReserveErrorType.Zero)
                {
                    CalculateManifoldDependentDimensions(coil, coilInput);

                    coil.volumeFluid = CalculateInternalVolume(coil);

                    coil.weight = CalculateDryWeight(coil);

                    //move air properties to coil routines: use the iteration solved dp finally 
                    FinalizeAirProperties(air, coil);
                }
                if (coilInput.AddCoolPad != 0)
                {
                    CoolPadAir.dP = CoolPadPressureDrop(CoolPad, CoolPadAir, coil);
                }

                /*output variables*/
                SetOutputVariables(coilOutput, air, coil, mixture, refrigerant, coilInput, CoolPadAir);

                // Warnings are collected only after a successful run; the catch block clears both
                // fields when an error occurs.
                String warningNr = "";
                String warningDesc = "";
                GetWarningMessages(coilInput.LanguageID, air, mixture, refrigerant, coil, fan, ref warningNr, ref warningDesc);
                coilOutput.WarningDescription = warningDesc;
                coilOutput.WarningNumber = warningNr;
            }
            catch (Exception ex)
            {
                // Only the exact CalterexException type takes this branch. Any other exception,
                // including a type derived from it, reports its raw message with error number
                // 1000.
                if ((typeof(CalterexException) == ex.GetType()))
                {
                    CalterexException fex = (CalterexException)ex;
                    // An error number of 0 is reported as 1000, so the output always carries a
                    // non-zero number on failure.
                    coilOutput.ErrorNumber = (fex.ErrorNumber == 0) ? 1000 : fex.ErrorNumber;
                    string mes = Language.GetMessage(fex.Message, coilInput.LanguageID);
                    if (fex.MessageValues != null)
                    {
                        List<String> messageValues = fex.MessageValues;
                        for (int i = 0; i < messageValues.Count; i++)
                        {
                            // Placeholders are numbered from 1, so the first value replaces "%1",
                            // the second "%2", and so on through the list.
                            mes = mes.Replace("%" + (i + 1).ToString(), messageValues[i].ToString());
                        }
                    }
                    coilOutput.ErrorDescription = mes;
                }
                else
                {
                    coilOutput.ErrorNumber = 1000;
                    coilOutput.ErrorDescription = ex.Message;
                }
                coilOutput.WarningDescription = "";
                coilOutput.WarningNumber = "";
                // Showing a dialog and rethrowing are separate choices; with both set the dialog
                // appears first, and the rethrow carries only the translated text as a plain
                // Exception.
                if (coilInput.ErrorShowDialog == (int)ErrorShowDialog.Yes)
                    System.Windows.Forms.MessageBox.Show(coilOutput.ErrorDescription, "Calterex.LordeRio.dll " + GetVersion().ToString());

                if (coilInput.ErrorThrowException == (int)ErrorThrowException.Yes)
                    throw new Exception(coilOutput.ErrorDescription);
            }
        }

        public double GetXT(int geometryID, string password)
        {
            // A wrong password yields 0 instead of an exception.
            if (password == "YOUR_API_PASSWORD")
            {
                CoilProperties coil = new CoilProperties();
                coil.geometry = Database.Geometries[geometryID];
                coil.geometryType = Database.GeometryTypes[coil.geometry.GeometryTypeID];

                return Convert.ToDouble(coil.geometryType.XT);
            }
            else
                return 0;
        }

        public double GetNumberOfTubes(int geometryID, double CoilTotalHeight, string password)
        {
            if (password == "YOUR_API_PASSWORD")
            {
                CoilProperties coil = new CoilProperties();
                coil.geometry = Database.Geometries[geometryID];
                coil.geometryType = Database.GeometryTypes[coil.geometry.GeometryTypeID];
                // The height is divided by 1000, HR is subtracted, and the rest is divided by XT.
                // For example, 1000, HR 0.025 and XT 0.05 give 19.5, which the next lines lower to
                // 19. The result is always the floor of this quotient.
                double trialRowCountThrowCenter = ((CoilTotalHeight / 1000) - coil.geometry.HR) / coil.geometryType.XT;
                double trialRowCountFloor = Math.Floor(trialRowCountThrowCenter);
                if (trialRowCountThrowCenter - trialRowCountFloor != 0)
                {
                    trialRowCountThrowCenter = trialRowCountFloor;
                }
                return trialRowCountThrowCenter;
            }
            else
                return 0;
        }

        /// <summary>
        /// Finds inner diameter and wall thickness for the inlet and outlet manifolds by matching
        /// outer diameters against the table for the manifold material. It then either stores the
        /// current circuit coefficient in the cache or takes the cached one.
        /// </summary>
        private void GetManifoldProperties(Mixture fluid, CoilProperties coil, CoilProperties coilOutput)
        {
            Database.ManifoldProperty[] properties = Database.Manifolds[(int)coil.manifoldMaterial.Type].ManifoldArray;
            // Automatic modes, or a diameter of -1 on either side, let
            // AutomaticManifoldCalculations set the outer diameters first, and the table search
            // below then runs on those values.
            if (coil.modeManifold == ModeManifold.Automatic ||
                coil.modeManifold == ModeManifold.AutomaticOldBug ||
                coil.inletManifold.OuterDiameter == -1 ||
                coil.outletManifold.OuterDiameter == -1)
            {
                //automatic calculations: manifold diameter used for inner diameter calculations inside the routine 
                //the values are also OuterDiameter and manifold diameter and Thickness, their inner diameter is what is needed here
                AutomaticManifoldCalculations(fluid, coil, coilOutput);
            }
            int i = 0;
            for (; i < properties.Length; i++)
            {
                // Diameters are matched within 0.000001. The inner diameter is the outer diameter
                // minus twice the wall, so an entry of 54 with wall 2 gives 50.
                if (System.Math.Abs(coil.inletManifold.OuterDiameter - properties[i].OuterDiameter) < 0.000001)
                {
                    coilOutput.manifoldInletThickness = properties[i].Thickness;
                    coilOutput.manifoldInletInnerDiameter = properties[i].OuterDiameter - 2 * properties[i].Thickness;

                    // For heaters, oil coolers and coolers, an inlet outer diameter of 92 mm
                    // zeroes the inner diameter and the search continues. If no later entry
                    // matches, the zero triggers the unsupported-diameter error below.
                    if ((coil.type == CoilType.Heater || coil.type == CoilType.OilCooler || coil.type == CoilType.Cooler) &&
                        System.Math.Abs(coil.inletManifold.OuterDiameter - 92) < 0.000001
                        )
                        coilOutput.manifoldInletInnerDiameter = 0;
                    else
                    {
                        break;
                    }
                }
            }

            i = 0;
            for (; i < properties.Length; i++)
            {
                if (System.Math.Abs(coil.outletManifold.OuterDiameter - properties[i].OuterDiameter) < 0.000001)
                {
                    coilOutput.manifoldOutletThickness = properties[i].Thickness;
                    coilOutput.manifoldOutletInnerDiameter = properties[i].OuterDiameter - 2 * properties[i].Thickness;

                    // The same 92 rule applies to the outlet, but only for heaters and coolers.
                    if ((coil.type == CoilType.Heater || coil.type == CoilType.Cooler) &&
                        System.Math.Abs(coil.outletManifold.OuterDiameter - 92) < 0.000001
                        )
                        coilOutput.manifoldOutletInnerDiameter = 0;
                    else
                    {
                        break;
                    }
                }
            }

            // A zero inner diameter ends the run with error number 9 for the inlet or 10 for the
            // outlet.
            if (coilOutput.manifoldInletInnerDiameter == 0)
                throw new CalterexException(Language.Message.ManiFoldInDiameterNotSupported, 9);

            if (coilOutput.manifoldOutletInnerDiameter == 0)
                throw new CalterexException(Language.Message.ManifoldOutDiameterNotSupported, 10);

            //check previous circuit coefficient
            if (ManifoldCache.manifoldMaterialID != coil.manifoldMaterialID ||
                ManifoldCache.manifoldInletDiameter != coil.inletManifold.OuterDiameter ||
                ManifoldCache.geometryDiameter != coil.geometryDiameter)
            {
                ManifoldCache.manifoldMaterialID = coil.manifoldMaterialID;
                ManifoldCache.manifoldInletDiameter = coil.inletManifold.OuterDiameter;
                ManifoldCache.geometryDiameter = coil.geometryDiameter;
                ManifoldCache.circuitCoefficient = coil.circuitCoefficient;
            }
            else
            {
                coil.circuitCoefficient = ManifoldCache.circuitCoefficient;
            }
        }

        public string GetGeometryName(int geometryID, string Password)
        {
            // A wrong password returns an empty string.
            if (Password == "YOUR_API_PASSWORD")
            {
                CoilProperties coil = new CoilProperties();
                coil.geometry = Database.Geometries[geometryID];
                return coil.geometry.Name;
            }
            else
                return "";
        }

        /// <summary>
        /// Compute Cp for given fluid and temperature
        /// </summary>
        /// <param name="FldID">Fluid ID that is used in Calterex</param>
        /// <param name="FldTemp_C">Fluid Temperature in C</param>
        /// <param name="MixtureRatio">Mixture concentration (0-100) for glycol mixtures</param>
        /// <returns>Return Cp as kJ/kgK</returns>
        public double GetFluidCp(int FldID, double FldTemp_C, double MixtureRatio)
        {
            // The Celsius temperature is moved to kelvin before the lookup, so 20 becomes 293.15.
            return FluidMixtures.GetMixtureDataSingleVariable(FldID, MixtureRatio, FldTemp_C + 273.15, FluidMixtures.Variable.Cp);
        }

        /// <summary>
        /// Compute rho for given fluid and temperature
        /// </summary>
        /// <param name="FldID">Fluid ID that is used in Calterex</param>
        /// <param name="FldTemp_C">Fluid Temperature in C</param>
        /// <param name="MixtureRatio">Mixture concentration (0-100) for glycol mixtures</param>
        /// <returns>Return density as kg/m3</returns>
        public double GetFluidRho(int FldID, double FldTemp_C, double MixtureRatio)
        {
            // Same conversion and lookup as GetFluidCp, asking for density instead of specific
            // heat.
            return FluidMixtures.GetMixtureDataSingleVariable(FldID, MixtureRatio, FldTemp_C + 273.15, FluidMixtures.Variable.rho);
        }

        /// <summary>
        /// Get Version text Ex: 3.0.0.0
        /// </summary>
        /// <returns></returns>
        public string GetVersionString()
        {
            // Reports the version of the assembly that contains CoilProperties.
            return Assembly.GetAssembly(typeof(CoilProperties)).GetName().Version.ToString();
        }

        /// <summary>
        /// Loads Geometry, Manifold and Tubediameter Data.
        /// Used only when User calls this function externally.
        /// </summary>
        public void LoadDataBase(string password)
        {
            try
            {
                Database.LoadDatabase(password);
            }
            catch (CalterexException ex)
            {
                // A database error is translated into English, its placeholders are filled in
                // order, and it is rethrown as a plain Exception. Any other exception is rethrown
                // unchanged with its stack trace.
                string mes = Language.GetMessage(ex.Message, (int)Language.LanguageId.English);
                if (ex.MessageValues != null)
                {
                    for (int i = 0; i < ex.MessageValues.Count; i++)
                    {
                        mes = mes.Replace("%" + (i + 1).ToString(), ex.MessageValues[i].ToString());
                    }
                }
                throw new Exception(mes);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Before call this function please call LoadDatabase
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <returns></returns>
        public double[] GetTRList(CoilInputNEW input, CoilOutputNEW output)
        {


            //load the manifold object for output.ManifoldMaterialID from the database
            Database.LoadDatabase("YOUR_DATABASE_PASSWORD");
            // Reads the manifold material and the inlet and outlet outer diameters from the output
            // of an earlier Compute call, so that call has to come first.
            CoilProperties coil = new CoilProperties();
            Database.ManifoldGroup manifoldPropGroup = null;

            //manifold material, inlet and outlet diameters are outputs of the Compute function
            manifoldPropGroup = Database.Manifolds[output.ManifoldMaterialID];
            //uses manifold outer diameter to define manifold properties through comparison

            for (int i = 0; i < manifoldPropGroup.ManifoldArray.Length; i++)
            {
                // Matching here uses exact equality, not the 0.000001 tolerance of
                // GetManifoldProperties. The scan stops as soon as both inlet and outlet entries
                // are found.
                if (manifoldPropGroup.ManifoldArray[i].OuterDiameter == output.ManifoldDiameterInlet)
                {
                    coil.inletManifold = manifoldPropGroup.ManifoldArray[i];
                }
                if (manifoldPropGroup.ManifoldArray[i].OuterDiameter == output.ManifoldDiameterOutlet)
                {
                    coil.outletManifold = manifoldPropGroup.ManifoldArray[i];
                }
                if (coil.inletManifold != null && coil.outletManifold != null)
                {
                    break;
                }
            }

            coil.geometry = Database.Geometries[input.GeometryID];
            coil.geometryType = Database.GeometryTypes[coil.geometry.GeometryTypeID];
            // The TR table is chosen by the geometry type's TRandE group and then by the outlet
            // manifold ID, and its by-row list is returned.
            return Database.TRandE[(int)coil.geometryType.TRandEGroup].TRandE[coil.outletManifold.ID].TRByRow;
        }

        #endregion

        
        // Circuit calculations
        private void Circuit(ref Air air, ref Mixture mixture, ref Refrigerant refrigerant, ref CoilProperties coil, ref Fan fan, ref CoilNEW.CoolPad CoolPad, ref Air CoolPadAir, ref CoilInputNEW input)
        {
            // The flag is always true, so circuit counts are built from even divisors starting at
            // 2.
            Boolean flagBelow30 = true;      // tube length criterion

            if (coil.tubeCount == 0 || coil.rowCount == 0)
                throw new Exception(" ");

            System.Collections.Generic.List<int> circuitList = new System.Collections.Generic.List<int>();
            double circuitCountPreviousDouble = -1;
            // Candidates divide the total tube count (rows times tubes) by 2, 4, 6 and so on. With
            // 40 tubes, the divisors 2, 4, 8, 10, 20 and 40 give whole counts 20, 10, 5, 4, 2 and
            // 1. Single mode keeps all of them, while Double mode keeps only even ones: 20, 10, 4,
            // 2.
            int maxCurcuit = Convert.ToInt32(coil.rowCount * coil.tubeCount);
            int startCirc = flagBelow30 ? 2 : 1;
            for (int i = startCirc; i <= maxCurcuit; i += 2)
            {
                double temp = coil.rowCount * coil.tubeCount / i;
                int tempInt = Convert.ToInt32(Math.Floor(temp));

                // Generation stops once the previous quotient was 1. Counts of 1000 or more,
                // repeated quotients and fractional quotients are skipped.
                if (circuitCountPreviousDouble == 1) break;

                if (input.ModeCircuitSingleOrDouble == (int)ModeCircuitSingleOrDouble.Single && temp != circuitCountPreviousDouble && temp < 1000 && (temp - tempInt == 0))
                    circuitList.Add(tempInt);
                else if (input.ModeCircuitSingleOrDouble == (int)ModeCircuitSingleOrDouble.Double && temp != circuitCountPreviousDouble && temp < 1000 && (temp - tempInt == 0) && (temp % 2 == 0))
                    circuitList.Add(tempInt);

                circuitCountPreviousDouble = temp;
            }

            double Qprevious = -1;
            double Qtemp = 0;

            for (int i = 0; i < circuitList.Count; i++)
            {
                coil.circuitCount = circuitList[i];
                // The list runs from most circuits to fewest, so each step raises the pass count.
                // For 40 tubes, 10 circuits give 4 passes and 5 circuits give 8.
                coil.passCount = coil.tubeCount * coil.rowCount / coil.circuitCount;
                try
                {
                    
                    // Without natural draft the type-specific calculation rates each candidate;
                    // with natural draft the fan step does it instead.
                    if (input.ModeAirFlow != (int)ModeAirFlow.NaturalDraft)
                    {
                        if (coil.type == CoilType.Evaporator)
                        {
                            EvapWithoutFlowStepByStep(ref air, ref refrigerant, ref coil);
                        }
                        else if (coil.type == CoilType.Condenser)
                        {
                            CondenserFluidOutletTemperatureStepByStep(ref air, ref refrigerant, ref coil);
                        }
                        else if (coil.type == CoilType.PumpedEvaporator)
                        {
                            PumpedEvaporator(ref air, ref refrigerant, ref coil);
                        }
                    }
                    else
                        Fan1(ref air, ref mixture, ref refrigerant, ref coil, ref fan, ref CoolPad, ref CoolPadAir, ref input);
                }
                catch
                {
                    // If a later candidate throws, the previous count is kept and the search ends.
                    // A failure on the first candidate has no earlier count to fall back on, so it
                    // throws a plain Exception.
                    if (i != 0)
                    {
                        coil.circuitCount = circuitList[i - 1];
                        coil.passCount = coil.tubeCount * coil.rowCount / coil.circuitCount;
                        return;
                    }
                    else throw new Exception("Şartları değiştirin");
                }

                Qtemp = coil.Q;
                // The search keeps moving while capacity strictly rises. The first candidate whose
                // Q does not exceed the best so far restores the previous count and ends the
                // search. If every step rises, the last candidate stays.
                if (Qprevious < Qtemp)
                {
                    Qprevious = Qtemp;
                }
                else
                {
                    coil.circuitCount = circuitList[i - 1];
                    coil.passCount = coil.tubeCount * coil.rowCount / coil.circuitCount;
                    return;
                }
            }
        }
    }
    
    #endregion
}
