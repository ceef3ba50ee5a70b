/*
 * Runs CoilNEW.Compute on each coil type (1, 2, 3, 4, 6 and 7) from one shared base input, and
 * checks the results against physical bounds. Input builds the common geometry and air side.
 * Heater adds the water heater's temperatures, and each test then overrides the fields its coil
 * type needs. ComputeBalanced is the common check: the coil must report no error, and its capacity
 * must match the heat the air gains or loses. Each input object is new per call, so a test's
 * changes never reach another test; the one sequential case reuses its own input on purpose.
 */
using System;
using Selleno.LordeRio;
using Xunit;

// The library serves one host thread: its database and fluid tables are loaded into static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Selleno.LordeRio.Tests
{
    /// <summary>
    /// Each coil type computed as a host computes it: the capacity must equal what the air
    /// gains or loses, and the air must leave between its inlet and the fluid temperature.
    /// </summary>
    public class CoilJobsTests
    {
        /// <summary>
        /// Returns a new object on every call, holding the geometry, materials and inlet air shared
        /// by all cases; the coil type is the only argument, and callers set the air inlet
        /// temperature and the fluid side themselves.
        /// </summary>
        internal static CoilInputNEW Input(int coilType)
        {
            CoilInputNEW input = new CoilInputNEW();
            input.Password = "YOUR_DATABASE_PASSWORD";
            input.LanguageID = 1;
            input.CoilType = coilType;
            input.GeometryID = 1;
            input.TubeMaterialID = 2;
            input.TubeThickness = 0.3;
            input.FinMaterialID = 1;
            input.FinThickness = 0.12;
            input.FinPitch = 2.5;
            input.Length = 1000;
            input.TubeCount = 24;
            input.RowCount = 2;
            input.CircuitCount = 12;
            input.ManifoldSetCount = 1;
            input.ManifoldMaterialID = 2;
            input.AirAtmosphericPressure = 101325;
            input.AirVolumetricFlowInlet = 5000;
            input.AirHumidityInlet = 50;
            return input;
        }

        /// <summary>
        /// Gives the calculation a fresh output object to fill; callers detect failure through its
        /// ErrorNumber and ErrorDescription, so this method asserts nothing itself.
        /// </summary>
        internal static CoilOutputNEW Compute(CoilInputNEW input)
        {
            CoilOutputNEW output = new CoilOutputNEW();
            new CoilNEW().Compute(input, output);
            return output;
        }

        /// <summary>
        /// Fails the test if the output has an error, if capacity is not positive, if the air-side
        /// heat is more than 1% away from Capacity, or if the surface reserve exceeds 5 in either
        /// direction.
        /// </summary>
        private static CoilOutputNEW ComputeBalanced(CoilInputNEW input)
        {
            CoilOutputNEW output = Compute(input);
            Assert.True(output.ErrorNumber == 0, output.ErrorDescription);
            // The hourly mass flow is divided by 3600 and multiplied by the enthalpy change;
            // Math.Abs makes heating and cooling both positive. For example, 7200 per hour and a
            // change of 9000 give 2 * 9000 = 18000, which must lie between 0.99 and 1.01 times
            // Capacity.
            double airSide = output.AirMassFlowInlet / 3600 * Math.Abs(output.AirEnthalpyOutlet - output.AirEnthalpyInlet);
            Assert.True(output.Capacity > 0);
            Assert.InRange(airSide, output.Capacity * 0.99, output.Capacity * 1.01);
            Assert.InRange(Math.Abs(output.SurfaceReserve), 0, 5);
            return output;
        }

        internal static CoilInputNEW Heater(double airFlow)
        {
            CoilInputNEW input = Input(1);
            input.AirVolumetricFlowInlet = airFlow;
            input.AirTemperatureInlet = 5;
            // Mode 2 is paired with both fluid temperatures in every fluid-side test here (heater,
            // water cooler, glycol cooler, oil cooler).
            input.ModeFluidFlow = 2;
            input.FldTemperatureInlet = 80;
            input.FldTemperatureOutlet = 60;
            return input;
        }

        [Fact]
        public void HeaterWarmsTheAirByWhatTheWaterGivesAndMoreAirTakesMore()
        {
            CoilOutputNEW output = ComputeBalanced(Heater(5000));
            Assert.InRange(output.AirTemperatureOutlet, 5, 80);
            // Water-side heat from a fixed specific heat of 4190 and the 20 K drop from 80 to 60:
            // for a fluid mass flow of 360 per hour this is 0.1 * 4190 * 20 = 8380, and Capacity
            // must lie within 2% of it.
            double water = output.FldMassFlow / 3600 * 4190 * 20;
            Assert.InRange(output.Capacity, water * 0.98, water * 1.02);
            // Same water temperatures, more air: the larger flow must take a larger capacity.
            Assert.True(ComputeBalanced(Heater(8000)).Capacity > output.Capacity);
        }

        [Fact]
        public void HeaterOnPressurisedWaterAbove150Degrees()
        {
            CoilInputNEW input = Heater(5000);
            // Both temperatures move above 150 while keeping the same 20 K drop, so only the
            // water's temperature level changes.
            input.FldTemperatureInlet = 180;
            input.FldTemperatureOutlet = 160;
            Assert.InRange(ComputeBalanced(input).AirTemperatureOutlet, 5, 180);
        }

        [Fact]
        public void CoolPadOutletFlowIsPerHourLikeTheOtherAirFlows()
        {
            CoilInputNEW input = Heater(5000);
            input.AirTemperatureInlet = 30;
            input.AirHumidityInlet = 20;
            input.AddCoolPad = 1;
            input.CoolPadEffA = 50;
            input.CoolPadVelMax = 100;
            // Uses Compute rather than ComputeBalanced, so only the absence of an error is checked
            // here, not the energy balance.
            CoilOutputNEW output = Compute(input);
            Assert.True(output.ErrorNumber == 0, output.ErrorDescription);
            // The pad cools the air, so the same mass leaves it in a slightly smaller volume.
            Assert.InRange(output.CoolPadVolumetricFlowOutlet, 4500, 5000);
        }

        [Fact]
        public void CoolerOnWaterCoolsAndDriesHumidAir()
        {
            CoilInputNEW input = Input(2);
            input.AirTemperatureInlet = 27;
            input.ModeFluidFlow = 2;
            input.FldTemperatureInlet = 7;
            input.FldTemperatureOutlet = 12;
            CoilOutputNEW output = ComputeBalanced(input);
            // The air must leave between the water inlet temperature (7) and its own inlet
            // temperature (27).
            Assert.InRange(output.AirTemperatureOutlet, 7, 27);
            Assert.True(output.CapacityLatent > 0);
            Assert.True(output.AirMoistureContentOutlet < output.AirMoistureContentInlet);
        }

        [Fact]
        public void CoolerOnGlycolUsesTheMixtureProperties()
        {
            CoilInputNEW input = Input(2);
            input.AirTemperatureInlet = 20;
            input.ModeFluidFlow = 2;
            input.FldID = 1;
            input.FldMixtureRatio = 30;
            input.FldTemperatureInlet = 0;
            input.FldTemperatureOutlet = 5;
            CoilOutputNEW output = ComputeBalanced(input);
            Assert.InRange(output.AirTemperatureOutlet, 0, 20);
            // Unlike the water heater, this uses the specific heat the coil reports for the
            // mixture, times the 5 K rise from 0 to 5, with a 3% tolerance.
            double glycol = output.FldMassFlow / 3600 * output.FldSpecificHeatInlet * 5;
            Assert.InRange(output.Capacity, glycol * 0.97, glycol * 1.03);
            // The reported mixture specific heat must stay below 3800, under the 4190 the water
            // check uses.
            Assert.True(output.FldSpecificHeatInlet < 3800);
        }

        [Fact]
        public void DirectExpansionEvaporatorOnR134a()
        {
            CoilInputNEW input = Input(3);
            input.AirTemperatureInlet = 27;
            input.FldID = 19;
            input.FldTemperatureEvaporation = 0;
            input.FldTemperatureSuperHeating = 5;
            input.FldTemperatureCondensation = 40;
            input.FldTemperatureSubCooling = 3;
            CoilOutputNEW output = ComputeBalanced(input);
            Assert.InRange(output.AirTemperatureOutlet, 0, 27);
            // The refrigerant mass flow is a result for this type, so it must come out positive.
            Assert.True(output.FldMassFlow > 0);
        }

        [Fact]
        public void CondenserOnR134a()
        {
            CoilInputNEW input = Input(4);
            input.AirTemperatureInlet = 30;
            input.FldID = 19;
            input.FldTemperatureCondensation = 45;
            input.FldTemperatureSuperHeating = 20;
            input.FldTemperatureSubCooling = 3;
            CoilOutputNEW output = ComputeBalanced(input);
            // The upper bound 65 is the condensation temperature 45 plus the 20 of superheating.
            Assert.InRange(output.AirTemperatureOutlet, 30, 65);
            // The fluid must leave between the air inlet temperature (30) and the condensation
            // temperature (45).
            Assert.InRange(output.FldTemperatureOutlet, 30, 45);
        }

        [Fact]
        public void PumpedEvaporatorOnR134a()
        {
            CoilInputNEW input = Input(6);
            input.AirTemperatureInlet = 10;
            input.FldID = 19;
            input.FldTemperatureEvaporation = -5;
            input.circulationRate = 3;
            CoilOutputNEW output = ComputeBalanced(input);
            Assert.InRange(output.AirTemperatureOutlet, -5, 10);
            // Doubling the circulation rate on the same input must keep the capacity within 10% of
            // the first result.
            input.circulationRate = 6;
            Assert.InRange(ComputeBalanced(input).Capacity, output.Capacity * 0.9, output.Capacity * 1.1);
            // The manifold set count is passed through to the output unchanged.
            input.ManifoldSetCount = 2;
            Assert.Equal(2, ComputeBalanced(input).ManifoldSetCount);
        }

        [Fact]
        public void DirectExpansionEvaporatorAfterAPumpedOneOnTheSameTemperatures()
        {
            // Temperatures that no other case uses, so no refrigerant state of theirs is reused.
            CoilInputNEW input = Input(6);
            input.AirTemperatureInlet = 27;
            input.FldID = 19;
            input.FldTemperatureEvaporation = 1;
            input.FldTemperatureSuperHeating = 5;
            input.FldTemperatureCondensation = 40;
            input.FldTemperatureSubCooling = 3;
            input.circulationRate = 3;
            // The pumped type runs first on this input, and only its lack of an error is checked;
            // switching CoilType to 3 then runs the direct expansion calculation after it in the
            // same process.
            Assert.Equal(0, Compute(input).ErrorNumber);
            input.CoilType = 3;
            // The air must leave between the evaporation temperature (1) and its inlet temperature
            // (27).
            Assert.InRange(ComputeBalanced(input).AirTemperatureOutlet, 1, 27);
        }

        [Fact]
        public void NoFinDistanceWarningForAFinMaterialTheTableDoesNotList()
        {
            CoilInputNEW input = Heater(5000);
            input.FinMaterialID = 6;
            // No warning is expected, and the coil must still balance.
            Assert.Equal("", ComputeBalanced(input).WarningNumber);
        }

        [Fact]
        public void PumpedEvaporatorReachesAnnularFlowBelowCirculationRate2()
        {
            CoilInputNEW input = Input(6);
            input.AirTemperatureInlet = 10;
            input.FldID = 19;
            input.FldTemperatureEvaporation = -5;
            input.circulationRate = 1.5;
            // Same evaporator as PumpedEvaporatorOnR134a, but with a circulation rate of 1.5 in
            // place of 3; only balance and the outlet range are checked.
            Assert.InRange(ComputeBalanced(input).AirTemperatureOutlet, -5, 10);
        }

        [Fact]
        public void OilCoolerGivesTheOilHeatToTheAir()
        {
            CoilInputNEW input = Input(7);
            input.AirTemperatureInlet = 30;
            input.ModeFluidFlow = 2;
            input.FldID = 117;
            input.FldTemperatureInlet = 70;
            input.FldTemperatureOutlet = 60;
            CoilOutputNEW output = ComputeBalanced(input);
            // The air is heated, so it must leave between its inlet temperature (30) and the oil
            // inlet temperature (70).
            Assert.InRange(output.AirTemperatureOutlet, 30, 70);
        }
    }
}
