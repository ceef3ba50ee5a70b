/*
 * Checks the evaluation and registration form models of the licensing UI. Evaluation records sit
 * in the current user's registry under a key unique to each test, so tests don't share first-use
 * dates. Expected texts come from the assembly's licensing resources rather than literals.
 */
namespace Valrozo.ReqMan.Infrastructure.UI.Tests
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Resources;
    using Microsoft.Win32;
    using Xunit;

    public class LicensingTests
    {
        /// <summary>
        /// Reads the licensing strings from the assembly that holds EvaluationFormModel.
        /// </summary>
        private static readonly ResourceManager LicensingResource = new ResourceManager(
            "Valrozo.ReqMan.Infrastructure.UI.Source.Licensing.LicensingResource", typeof(EvaluationFormModel).Assembly);

        [Fact]
        public void EvaluationFormCountsTheFirstDayAndClosesWithTheChosenAction()
        {
            // With a key never used before, today counts as day one: 30 - 1 = 29 and 60 - 1 = 59
            // days left.
            var model = new EvaluationFormModel("ReqWorks", "vendor.example", NewEvaluationKey(), false, 30, 60);
            int closeRequests = 0;
            model.CloseDialogRequest += (sender, e) => closeRequests++;

            Assert.True(model.CanContinueEvaluation);
            Assert.Equal(29, model.DaysLeftInEvaluationPeriod);
            Assert.Equal(59, model.DaysLeftInExtendedEvaluationPeriod);
            // ExitApplication is the action until a command picks another.
            Assert.Equal(EvaluationFormResult.ExitApplication, model.RequiredAction);

            model.ContinueEvaluationCommand.Execute(null);
            Assert.Equal(EvaluationFormResult.ContinueEvaluation, model.RequiredAction);
            model.RegisterCommand.Execute(null);
            Assert.Equal(EvaluationFormResult.Register, model.RequiredAction);
            model.ExitCommand.Execute(null);
            Assert.Equal(EvaluationFormResult.ExitApplication, model.RequiredAction);
            // Each of the three commands raises CloseDialogRequest once.
            Assert.Equal(3, closeRequests);
        }

        /// <summary>
        /// Row one, 40 days in: past 30 but within 60, with 60 - 40 - 1 = 19 days left. Row two, 61
        /// days: past both periods. Row three, 10 days in but last use a day ahead of now: treated
        /// as a clock set back, so it ends at once.
        /// </summary>
        [Theory]
        [InlineData(40, false, true, 0, 19)]
        [InlineData(61, false, false, 0, 0)]
        [InlineData(10, true, false, 0, 0)]
        public void AnExpiringEvaluationEndsAfterTheExtendedPeriodOrWhenTheClockWasSetBack(
            int daysAgo, bool clockSetBack, bool canContinue, int daysLeft, int daysLeftExtended)
        {
            string key = NewEvaluationKey();
            using (RegistryKey record = Registry.CurrentUser.CreateSubKey(@"Software\" + key))
            {
                // The round-trip format with the invariant culture stores dates that parse back
                // the same on any machine culture.
                record.SetValue("FirstUse", DateTime.Now.AddDays(-daysAgo).ToString("o", CultureInfo.InvariantCulture));
                record.SetValue("LastUse", DateTime.Now.AddDays(clockSetBack ? 1 : -1).ToString("o", CultureInfo.InvariantCulture));
            }

            var model = new EvaluationFormModel("ReqWorks", "vendor.example", key, true, 30, 60);

            Assert.Equal(canContinue, model.CanContinueEvaluation);
            Assert.Equal(daysLeft, model.DaysLeftInEvaluationPeriod);
            Assert.Equal(daysLeftExtended, model.DaysLeftInExtendedEvaluationPeriod);
            if (daysLeftExtended == 0)
            {
                Assert.Equal(LicensingResource.GetString("ExpiredEvaluationMessage"), model.EvaluationPeriodMessage);
            }
            else
            {
                // The message carries the day number counted from one, for example 41 for 40 days
                // ago.
                Assert.Contains((daysAgo + 1).ToString(CultureInfo.CurrentCulture), model.EvaluationPeriodMessage);
            }
        }

        [Fact]
        public void RegistrationAcceptsNoKey()
        {
            string licenseFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".lic");
            var session = new TestSession();
            session.UserInfo.UserName = "Jan";
            session.UserInfo.CompanyName = "Acme";
            var model = new RegistrationFormModel(session, licenseFile, "licence parameters");

            // With no licence key given yet, the status is the missing-fields text.
            Assert.Equal(LicensingResource.GetString("MissingFieldsMessage"), model.StatusMessage);

            // A key the model can't validate leaves both registering and removing disabled.
            model.LicenseKey = "K7QX-2M9P-WR4T-8HVN";

            Assert.False(model.LicenseInformationIsValid);
            Assert.Equal(LicensingResource.GetString("InvalidLicenseKeyMessage"), model.StatusMessage);
            Assert.False(model.RegisterCommand.CanExecute(null));
            Assert.False(model.RemoveCurrentLicenseCommand.CanExecute(null));
        }

        private static string NewEvaluationKey()
        {
            // A GUID under ReqManTests keeps each test's registry record apart.
            return @"ReqManTests\" + Guid.NewGuid().ToString("N");
        }
    }
}
