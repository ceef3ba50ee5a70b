/*
 * Covers the CoilNEW calls a host makes besides a normal Compute: the geometry look-ups guarded by
 * the API password, the tube-row list of a computed coil, and fluid property interpolation with
 * the freezing point. It also checks that errors come back as a number and text, or as an
 * exception when asked, and that a bad external database file is rejected. Inputs come from
 * CoilJobsTests, and each validation step restores the value that failed before it, so that the
 * next error can be reached.
 */
using System;
using System.IO;
using Selleno.LordeRio;
using Xunit;

namespace Selleno.LordeRio.Tests
{
    /// <summary>
    /// The look-ups a host makes, the password check, validation and the database loader.
    /// </summary>
    public class HostCallsTests
    {
        /// <summary>
        /// This password is separate from the database password in CoilJobsTests.Input; with any
        /// other value the look-ups give 0 or "".
        /// </summary>
        private const string ApiPassword = "YOUR_API_PASSWORD";

        [Fact]
        public void GeometryLookUpsAnswerOnlyTheApiPassword()
        {
            CoilNEW coil = new CoilNEW();
            Assert.Equal(0.0254, coil.GetXT(1, ApiPassword), 6);
            // 1000 mm hold 39.37 tube pitches of 25.4 mm: whole tubes only.
            Assert.Equal(39, coil.GetNumberOfTubes(1, 1000, ApiPassword));
            Assert.Equal("F25x22 3/8 corrugated", coil.GetGeometryName(1, ApiPassword));
            Assert.Equal(0, coil.GetXT(1, "wrong"));
            Assert.Equal("", coil.GetGeometryName(1, "wrong"));
        }

        [Fact]
        public void TubeRowListIsTheOneOfTheComputedCoilsOutletManifold()
        {
            CoilInputNEW input = CoilJobsTests.Heater(5000);
            CoilOutputNEW output = CoilJobsTests.Compute(input);
            // GetTRList takes the input together with the output it produced, so the coil must be
            // computed first.
            double[] rows = new CoilNEW().GetTRList(input, output);
            Assert.Equal(new[] { 0, 40.4, 65.8 }, new[] { rows[0], rows[1], rows[2] });
            Assert.Equal(319.8, rows[12]);
        }

        [Fact]
        public void FluidPropertiesInterpolateTheMixtureGrid()
        {
            CoilNEW coil = new CoilNEW();
            double at20 = coil.GetFluidCp(0, 20, 0);
            double at25 = coil.GetFluidCp(0, 25, 0);
            Assert.InRange(at20, 4170, 4195);
            // Linear interpolation: 22.5 °C lies halfway between the grid rows at 20 and 25, so
            // the value is their mean to 6 decimals.
            Assert.Equal((at20 + at25) / 2, coil.GetFluidCp(0, 22.5, 0), 6);
            double glycol0 = coil.GetFluidRho(1, 0, 30);
            double glycol5 = coil.GetFluidRho(1, 5, 30);
            // A 30 % glycol mixture at 0 °C must be denser than pure water at 0 °C and below 1100.
            Assert.InRange(glycol0, coil.GetFluidRho(0, 0, 0), 1100);
            Assert.Equal((glycol0 + glycol5) / 2, coil.GetFluidRho(1, 2.5, 30), 6);
            // 201 °C lies past the last grid row at 200, and -30 °C lies below the -16 °C freezing
            // point FreezingPoint gives for 30 %; that case must throw exactly System.Exception.
            Assert.ThrowsAny<Exception>(() => coil.GetFluidCp(0, 201, 0));
            Assert.Throws<Exception>(() => coil.GetFluidRho(1, -30, 30));
            Assert.Equal(-16, CoilNEW.FreezingPoint(1, 30));
        }

        [Fact]
        public void FluidLookUpsReachTheLastGridTemperatureAndMixtureRatio()
        {
            CoilNEW coil = new CoilNEW();
            // Water at 200 °C is the last grid row, glycol at 60 % the last mixture block.
            Assert.Equal(4494.01, coil.GetFluidCp(0, 200, 0), 6);
            Assert.Equal(1070.74, coil.GetFluidRho(1, 30, 60), 6);
        }

        [Fact]
        public void WrongPasswordGivesError1111WithItsText()
        {
            CoilInputNEW input = CoilJobsTests.Input(1);
            input.Password = "wrong";
            CoilOutputNEW output = CoilJobsTests.Compute(input);
            // WarningNumber is a string, and it stays empty when the password check fails.
            Assert.Equal(1111, output.ErrorNumber);
            Assert.Equal("The password is incorrect.", output.ErrorDescription);
            Assert.Equal("", output.WarningNumber);
        }

        [Fact]
        public void ValidationReportsTheLimitAndTheValueInTheChosenLanguage()
        {
            CoilInputNEW input = CoilJobsTests.Heater(5000);
            input.AirTemperatureInlet = 250;
            CoilOutputNEW output = CoilJobsTests.Compute(input);
            Assert.Equal(28, output.ErrorNumber);
            // The text contains both the limit and the entered value, and 250 °C is over the 200
            // °C limit.
            Assert.Equal("Air inlet temperature must be at most 200 °C (entered: 250 °C).", output.ErrorDescription);

            input.AirTemperatureInlet = 5;
            // The air temperature is set back to a valid value first, so that the tube-count error
            // is the one reported.
            input.TubeCount = 24.5;
            output = CoilJobsTests.Compute(input);
            Assert.Equal(17, output.ErrorNumber);
            Assert.Equal("Number of tubes must be a whole number (entered: 24.5 ).", output.ErrorDescription);

            input.TubeCount = 24;
            input.FinPitch = 2.15;
            // Fin pitch 2.15 is not an allowed value, and language 4 turns the same error into
            // German text.
            input.LanguageID = 4;
            output = CoilJobsTests.Compute(input);
            Assert.Equal(21, output.ErrorNumber);
            Assert.Equal("Lamellenabstand: Der Wert 2.15 mm ist keiner der zulässigen Werte.", output.ErrorDescription);
        }

        [Fact]
        public void ErrorsAreThrownWhenTheHostAsksForIt()
        {
            CoilInputNEW input = CoilJobsTests.Input(1);
            input.Password = "wrong";
            input.ErrorThrowException = 1;
            // With ErrorThrowException set, the error text arrives as a plain Exception's message
            // instead of in the output.
            Exception exception = Assert.Throws<Exception>(() => CoilJobsTests.Compute(input));
            Assert.Equal("The password is incorrect.", exception.Message);
        }

        [Fact]
        public void ExternalDatabaseLoaderRejectsAMissingOrUnreadableFile()
        {
            Exception missing = Assert.Throws<Exception>(() => CoilNEW.LoadDataBase(Path.Combine(Path.GetTempPath(), "no-such-coil-database.dat"), "YOUR_DATABASE_PASSWORD"));
            Assert.Equal("The database file was not found at the given path.", missing.Message);

            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "not a coil database");
                // Any exception type is accepted for unreadable content, unlike the exact message
                // required for a missing file.
                Assert.ThrowsAny<Exception>(() => CoilNEW.LoadDataBase(file, "YOUR_DATABASE_PASSWORD"));
            }
            finally
            {
                File.Delete(file);
            }
            // The embedded database stays loaded.
            Assert.Equal(0.0254, new CoilNEW().GetXT(1, ApiPassword), 6);
        }
    }
}
