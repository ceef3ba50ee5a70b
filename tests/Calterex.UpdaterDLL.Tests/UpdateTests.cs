/*
 * Runs the test assembly as the host program under several update scenarios and checks the dialog
 * trace it prints to standard output. RunHost deletes and rewrites Update.xml in the fixture
 * folder, encrypting every field except ForceUpdate through Update's private Encrypt method. It
 * then makes a fresh working folder, copies the updater into it when updaterInWorkingFolder is
 * set, starts the host with the given arguments and returns its output. The tests pass "keep" or
 * "cancel" first, then the button answers for the dialogs they expect. A test counts the updater
 * as started when SellenoUpdater.log appears in the working folder, and Dispose deletes that
 * folder afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;

namespace Calterex.UpdaterDLL.Tests
{
    /// <summary>
    /// Each test starts the host program (HostProgram) with an Update.xml beside it, in a working
    /// folder holding SellenoUpdater.exe unless the test leaves it out, and reads what it printed.
    /// The server offers 1.0.0.0 and, last, 1.1.0.0.
    /// </summary>
    public class UpdateTests : IClassFixture<UpdateServerFixture>, IDisposable
    {
        /// <summary>
        /// The wrong-address case in UpdateCheck_SaysWhyItOffersNoUpdate differs from this only in
        /// the text before the @.
        /// </summary>
        const string Url = "updater?s3cret@http://www.updateserver.example/updates/";
        /// <summary>
        /// Checked with Contains, so the output around the dialog line may vary.
        /// </summary>
        const string NewVersionShown = "dialog frmUpdate: Remind me: | A new version is available";
        /// <summary>
        /// Set by RunHost and read by UpdaterStarted and Dispose; xUnit makes a new instance per
        /// test, so each test has its own folder.
        /// </summary>
        string workingDirectory;
        /// <summary>
        /// Only Yes_StartsTheUpdaterBesideTheHostFromAnotherWorkingFolder clears this, and it must
        /// do so before calling RunHost.
        /// </summary>
        bool updaterInWorkingFolder = true;

        string RunHost(string version, string url, string forceUpdate, params string[] arguments)
        {
            string updateXml = Path.Combine(UpdateServerFixture.Folder, "Update.xml");
            // File.Delete does nothing when the file is missing, and a null version writes no new
            // file, which gives the "Update.xml could not be found" case.
            File.Delete(updateXml);
            if (version != null)
                File.WriteAllText(updateXml, "<Update><VersionInfo><Version>" + Encrypt(version) + "</Version><URL>" + Encrypt(url)
                    + "</URL><ProgramName>" + Encrypt("Host") + "</ProgramName><MainExecutable>" + Encrypt("Host.exe")
                    + "</MainExecutable><ForceUpdate>" + forceUpdate + "</ForceUpdate></VersionInfo></Update>");
            // A new GUID folder per run means a log left by another test can never count as this
            // run's updater start.
            workingDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(workingDirectory);
            if (updaterInWorkingFolder)
                File.Copy(Path.Combine(UpdateServerFixture.Folder, "SellenoUpdater.exe"), Path.Combine(workingDirectory, "SellenoUpdater.exe"));
            using (Process host = UpdateServerFixture.StartMono(workingDirectory, "Calterex.UpdaterDLL.Tests.dll", arguments))
            {
                // Output is read asynchronously before the wait; otherwise a host that fills the
                // redirected pipe would block until the 60 second timeout.
                Task<string> output = host.StandardOutput.ReadToEndAsync();
                if (!host.WaitForExit(60000))
                    host.Kill();
                // After a kill the stream closes, so Result still returns whatever the host
                // printed before it ended.
                return output.Result;
            }
        }

        static string Encrypt(string text)
        {
            MethodInfo encrypt = typeof(Update).GetMethod("Encrypt", BindingFlags.NonPublic | BindingFlags.Instance);
            // The second argument is passed as true for every field, so the file holds the same
            // encoding the host expects to read.
            return (string)encrypt.Invoke(new Update(), new object[] { text, true });
        }

        public void Dispose()
        {
            Directory.Delete(workingDirectory, true);
        }

        bool UpdaterStarted => File.Exists(Path.Combine(workingDirectory, "SellenoUpdater.log"));

        [Theory]
        [InlineData("1.0.0.0", "0")]
        [InlineData("1.1.0.0", "1")]
        public void UpdateCheck_ShowsTheNewVersion_NoSavesTheReminderAndCloses(string version, string forceUpdate)
        {
            string output = RunHost(version, Url, forceUpdate, "keep", "No");

            Assert.Contains(NewVersionShown, output);
            Assert.Contains("defaultRemindMeID=0", output);
            Assert.DoesNotContain("ApplicationClose", output);
            Assert.False(UpdaterStarted);
        }

        [Fact]
        public void Yes_SavesTheReminderRaisesApplicationCloseStartsTheUpdaterAndExits()
        {
            string output = RunHost("1.0.0.0", Url, "0", "keep", "Yes");

            // Both strings in one Contains require the close event to be printed on the line just
            // before the saved reminder.
            Assert.Contains("ApplicationClose" + Environment.NewLine + "defaultRemindMeID=0", output);
            Assert.True(UpdaterStarted);
        }

        [Fact]
        public void Yes_StartsTheUpdaterBesideTheHostFromAnotherWorkingFolder()
        {
            updaterInWorkingFolder = false;
            // With no copy in the working folder, the updater can only be found beside the host
            // for the log to appear.
            string output = RunHost("1.0.0.0", Url, "0", "keep", "Yes", "Cancel");

            Assert.Contains("ApplicationClose", output);
            Assert.True(UpdaterStarted);
        }

        [Fact]
        public void Yes_StartsNoUpdaterWhenTheHostCancelsTheClose()
        {
            // "cancel" makes the host refuse the ApplicationClose event, so the event is raised
            // but no updater log may appear.
            string output = RunHost("1.0.0.0", Url, "0", "cancel", "Yes");

            Assert.Contains("ApplicationClose", output);
            Assert.False(UpdaterStarted);
        }

        [Theory]
        [InlineData("1.1.0.0", Url, "Your software is up-to-date, no update was found.", "Cancel")]
        [InlineData(null, Url, "The file Update.xml could not be found.", "OK")]
        [InlineData("1.0.0.0", "updater?wrong@http://www.updateserver.example/updates/", "The online files for the update could not be found", "OK")]
        public void UpdateCheck_SaysWhyItOffersNoUpdate(string version, string url, string message, string answer)
        {
            string output = RunHost(version, url, "0", "keep", answer);

            // StartsWith requires the explaining message box to be the very first thing the host
            // prints.
            Assert.StartsWith("dialog MessageBoxForm: " + message, output);
            Assert.DoesNotContain(NewVersionShown, output);
        }

        [Fact]
        public void ProgramOverlap_ListsAnotherCopyOfTheHostAndEndsIt()
        {
            // A second copy started with "wait" keeps running from the fixture folder so that the
            // overlap dialog has a program to list.
            Process copy = UpdateServerFixture.StartMono(UpdateServerFixture.Folder, "Calterex.UpdaterDLL.Tests.dll", "wait");
            try
            {
                string output = RunHost("1.0.0.0", Url, "0", "keep", "Yes", "Close above programs and continue", "Yes");

                Assert.Contains("dialog ProgramOverlap: To perform the update the following applications should be closed | item ", output);
                // The "Close above programs and continue" answer must end the other copy within 10
                // seconds before the updater starts.
                Assert.True(copy.WaitForExit(10000));
                Assert.True(UpdaterStarted);
            }
            finally
            {
                // The copy is killed here if it is still alive, so a failed assertion does not
                // leave the process running.
                if (!copy.HasExited)
                    copy.Kill();
            }
        }
    }
}
