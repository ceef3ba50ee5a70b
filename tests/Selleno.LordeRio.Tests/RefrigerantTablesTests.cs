/*
 * Reaches CoilNEW's private nested RefpropInterpolation class by reflection and checks its R134a
 * tables. Saturation calls a look-up by temperature or pressure with a phase (1 liquid side, 2
 * vapour side) and a member of the nested Variable enum. State fills a RefrigerantData with
 * pressure and kelvin temperature and lets TemperaturePressure complete the rest. Both helpers
 * rethrow the inner exception so that tests see the library's own exception type. Temperatures are
 * in kelvin and pressures in pascal.
 */
using System;
using System.Reflection;
using Selleno.LordeRio;
using Xunit;

namespace Selleno.LordeRio.Tests
{
    /// <summary>
    /// The refrigerant property look-ups every refrigerant coil rests on (R134a, fluid 19).
    /// </summary>
    public class RefrigerantTablesTests
    {
        private const int R134a = 19;
        private static readonly Type Interpolation = typeof(CoilNEW).GetNestedType("RefpropInterpolation", BindingFlags.NonPublic);
        private static readonly Type DataType = Interpolation.GetNestedType("RefrigerantData");
        /// <summary>
        /// The true argument allows a non-public constructor; each test gets its own tables
        /// instance, because xUnit makes a new class instance per test.
        /// </summary>
        private readonly object tables = Activator.CreateInstance(Interpolation, true);

        private double Saturation(string method, double value, int phase, string variable)
        {
            // Enum.Parse throws for a name that is not a member, so variable strings must match
            // the enum exactly.
            object v = Enum.Parse(Interpolation.GetNestedType("Variable"), variable);
            try
            {
                // Giving the exact parameter types picks the (int, double, int, Variable) overload
                // of the named method.
                return (double)Interpolation.GetMethod(method, new[] { typeof(int), typeof(double), typeof(int), v.GetType() }).Invoke(tables, new object[] { R134a, value, phase, v });
            }
            catch (TargetInvocationException e)
            {
                // Rethrowing the inner exception lets Assert.Throws<Exception> match the library's
                // exception instead of the reflection wrapper.
                throw e.InnerException;
            }
        }

        private object State(double pressure, double temperatureKelvin)
        {
            object state = Activator.CreateInstance(DataType);
            DataType.GetProperty("P").SetValue(state, pressure);
            DataType.GetProperty("T_K").SetValue(state, temperatureKelvin);
            try
            {
                // The call writes the derived properties, such as H, rho and phase, into the same
                // state object that is returned.
                Interpolation.GetMethod("TemperaturePressure", new[] { typeof(int), DataType }).Invoke(tables, new[] { R134a, state });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
            return state;
        }

        private static double Get(object state, string name)
        {
            return Convert.ToDouble(DataType.GetProperty(name).GetValue(state));
        }

        [Fact]
        public void SaturationLookUpsMeetAtTheSameState()
        {
            // R134a boils at 0 °C under 292.8 kPa.
            double pressure = Saturation("TemperaturePhase", 273.15, 1, "P");
            Assert.InRange(pressure, 290000, 296000);
            // Going back from that pressure must return about 273.15 K again, within 0.05 K.
            Assert.InRange(Saturation("PressurePhase", pressure, 1, "T"), 273.1, 273.2);
            // The vapour minus liquid enthalpy at 0 °C is the heat of vaporisation in J/kg, which
            // must exceed 190000.
            Assert.True(Saturation("TemperaturePhase", 273.15, 2, "H") - Saturation("TemperaturePhase", 273.15, 1, "H") > 190000);
        }

        [Fact]
        public void SaturationInterpolatesBetweenGridPointsAndRejectsOutsideTheRange()
        {
            double at0 = Saturation("TemperaturePhase", 273.15, 1, "rho");
            double at1 = Saturation("TemperaturePhase", 274.15, 1, "rho");
            // 273.65 K lies halfway between the 273.15 and 274.15 K grid points, so the density is
            // their mean.
            Assert.Equal((at0 + at1) / 2, Saturation("TemperaturePhase", 273.65, 1, "rho"), 6);
            // The last grid point gives its own table value.
            Assert.Equal(3262610, Saturation("TemperaturePhase", 363.15, 2, "P"), 0);
            Assert.Throws<Exception>(() => Saturation("TemperaturePhase", 220, 1, "P"));
            // 363.5 K lies just past the 363.15 K last grid point, so it must throw as well.
            Assert.Throws<Exception>(() => Saturation("TemperaturePhase", 363.5, 1, "P"));
            Assert.Throws<Exception>(() => Saturation("PressurePhase", 3100000, 2, "T"));
        }

        [Fact]
        public void SuperheatedAndSubcooledStatesLieOnTheirSideOfSaturation()
        {
            // 350 kPa saturates at about 5 °C; the cells at 273 and 283 K straddle the line.
            double bubble = Saturation("PressurePhase", 350000, 1, "H");
            double dew = Saturation("PressurePhase", 350000, 2, "H");
            object vapour = State(350000, 283);
            object liquid = State(350000, 273);
            Assert.True(Get(vapour, "H") > dew);
            Assert.True(Get(liquid, "H") < bubble);
            // The subcooled liquid must be dense (over 1000) and the superheated vapour light
            // (under 30).
            Assert.True(Get(liquid, "rho") > 1000 && Get(vapour, "rho") < 30);
            Assert.Equal("Vapor", DataType.GetProperty("phase").GetValue(vapour).ToString());
            Assert.Equal("Liquid", DataType.GetProperty("phase").GetValue(liquid).ToString());
        }

        [Fact]
        public void TemperaturePressureTablesInterpolateInsideAndRejectOutside()
        {
            object low = State(1000000, 343);
            object high = State(1100000, 343);
            object between = State(1050000, 343);
            // At one temperature, 1.05 MPa lies halfway between 1.0 and 1.1 MPa, so the enthalpy
            // is the mean of the two to 3 decimals.
            Assert.Equal((Get(low, "H") + Get(high, "H")) / 2, Get(between, "H"), 3);
            Assert.Throws<Exception>(() => State(50000, 300));
            Assert.Throws<Exception>(() => State(1000000, 410));
        }
    }
}
