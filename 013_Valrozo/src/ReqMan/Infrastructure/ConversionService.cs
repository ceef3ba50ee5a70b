/*
 * Upgrades a project file from an older format version to a required one, asking the user first
 * and keeping a backup. `Convert` checks its arguments and hands off to `DriveConversion`.
 * `DriveConversion` confirms with the user, copies the file to a free backup name, then chains
 * converters from the actual version up to the required one. It then lets the user choose a new
 * location for the result and removes the old file. Each failure ends with an unsuccessful result
 * carrying the original path, and most failures also show an error dialog.
 */
#pragma warning disable 1591

namespace Valrozo.ReqMan.Infrastructure
{
    using System;
    using System.Diagnostics.Contracts;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    public class ConversionService : IConversionService
    {
        private readonly IMessageBoxService messageBoxService;
        /// <summary>
        /// Not checked for null in the constructor: a null or empty array later means no conversion
        /// is attempted.
        /// </summary>
        private readonly IProjectFileConverter[] projectFileConverters;
        private readonly IRequestNewProjectFileInfoService requestNewProjectFileInfoService;

        public ConversionService(
            IMessageBoxService messageBoxService,
            IProjectFileConverter[] projectFileConverters,
            IRequestNewProjectFileInfoService requestNewProjectFileInfoService)
        {
            Contract.Requires(messageBoxService != null, "messageBoxService is null.");
            Contract.Requires(
                requestNewProjectFileInfoService != null, "requestNewProjectFileInfoService is null.");
            this.messageBoxService = messageBoxService;
            this.projectFileConverters = projectFileConverters;
            this.requestNewProjectFileInfoService = requestNewProjectFileInfoService;
        }

        /// <summary>
        /// The version range is checked again inside `DriveConversion`, which also requires
        /// `actualVersion` to be strictly below `requiredVersion`.
        /// </summary>
        public ProjectFileConverterResult Convert(string projectFilePath, int actualVersion, int requiredVersion)
        {
            Contract.Requires<ArgumentException>(
                !String.IsNullOrEmpty(projectFilePath), "projectFilePath is null or empty.");
            Contract.Requires<ArgumentOutOfRangeException>(requiredVersion >= 0, "requiredVersion is smaller than 0");
            Contract.Requires<ArgumentOutOfRangeException>(actualVersion >= 0, "actualVersion is smaller than 0");

            return this.DriveConversion(projectFilePath, actualVersion, requiredVersion);
        }

        private static bool AskToProceedWithConversion(IMessageBoxService messageBoxService)
        {
            Contract.Requires(messageBoxService != null, "messageBoxService is null.");

            // Only an OK answer counts as consent; Cancel or any other dialog result returns
            // false.
            bool execute = messageBoxService.ShowOkCancel(ConversionServiceResource.AskToProceedWithConversion,
                                                          CustomDialogIcons.Question) == CustomDialogResults.OK;
            return execute;
        }

        private static bool ConvertersAvailable(IProjectFileConverter[] projectFileConverters)
        {
            return projectFileConverters != null && projectFileConverters.Length > 0;
        }

        /// <summary>
        /// Returns false after showing `BackupFileError` when no free backup name exists or the
        /// copy fails, so the caller can stop before touching the project file.
        /// </summary>
        private static bool CreateBackUpOfCurrentProjectFile(string projectFilePath, IMessageBoxService messageBoxService)
        {
            Contract.Requires(!String.IsNullOrEmpty(projectFilePath), "projectFilePath is null or empty.");
            Contract.Requires(messageBoxService != null, "messageBoxService is null.");

            string backupFilePath = GetBackupPath(projectFilePath);

            bool result;
            if (backupFilePath == null)
            {
                messageBoxService.ShowError(ConversionServiceResource.BackupFileError);
                result = false;
            }
            else
            {
                try
                {
                    // Passing false for overwrite makes the copy throw if the target appeared
                    // after `GetBackupPath` checked it, and the catch below turns that into a
                    // failure.
                    File.Copy(projectFilePath, backupFilePath, false);
                    result = true;
                }
                catch
                {
                    messageBoxService.ShowError(ConversionServiceResource.BackupFileError);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Tries "X.backup" first, then "X.backup1" through "X.backup9", returning the first name
        /// with no existing file. For example, if "X.backup" and "X.backup1" exist, it returns
        /// "X.backup2". It returns null when all ten names are taken.
        /// </summary>
        private static string GetBackupPath(string projectFilePath)
        {
            Contract.Requires(!String.IsNullOrEmpty(projectFilePath), "projectFilePath is null or empty.");

            string backupFilePath = String.Format(CultureInfo.InvariantCulture, "{0}.backup{1}", projectFilePath, String.Empty);
            if (!File.Exists(backupFilePath))
            {
                return backupFilePath;
            }

            for (int i = 1; i < 10; i++)
            {
                backupFilePath = String.Format(CultureInfo.InvariantCulture, "{0}.backup{1}", projectFilePath, i);
                if (!File.Exists(backupFilePath))
                {
                    return backupFilePath;
                }
            }

            return null;
        }

        private static IProjectFileConverter GetConverter(IProjectFileConverter[] projectFileConverters, int actualVersion)
        {
            Contract.Requires(projectFileConverters != null && projectFileConverters.Length != 0, "projectFileConverters is null or empty.");
            Contract.Requires(actualVersion >= 0, "actualVersion is smaller than 0");

            // Among the converters accepting the current version, the one with the highest output
            // version wins. With converters 2→3 and 2→5 at version 2, it picks 2→5 so the chain
            // takes the fewest steps. FirstOrDefault yields null when none match.
            IProjectFileConverter converter = (from x in projectFileConverters
                                               where x.InputVersion == actualVersion
                                               orderby x.OutputVersion descending
                                               select x).FirstOrDefault();
            return converter;
        }

        private static string InvokeProjectFileConverters(
            IProjectFileConverter[] projectFileConverters,
            string projectFilePath,
            int actualVersion,
            int requiredVersion,
            IMessageBoxService messageBoxService)
        {
            Contract.Requires(projectFileConverters != null && projectFileConverters.Length != 0, "projectFileConverters is null or empty.");
            Contract.Requires(!String.IsNullOrEmpty(projectFilePath), "projectFilePath is null or empty.");
            Contract.Requires(requiredVersion >= 0, "requiredVersion is smaller than 0");
            Contract.Requires(actualVersion >= 0, "actualVersion is smaller than 0");
            Contract.Requires(messageBoxService != null, "messageBoxService is null.");

            int currentVersion = actualVersion;
            string currentFile = projectFilePath;

            // The do-while runs at least one converter, then repeats until the reached version
            // equals `requiredVersion`. For actual 2 and required 5 with converters 2→3 and 3→5,
            // it runs twice and returns the file produced by 3→5.
            do
            {
                IProjectFileConverter converter = GetConverter(projectFileConverters, currentVersion);
                // A gap in the chain, meaning no converter for the reached version, aborts with an
                // error dialog and null.
                if (converter == null)
                {
                    messageBoxService.ShowError(ConversionServiceResource.ConversionError);
                    return null;
                }

                ProjectFileConverterResult converterResult = converter.Convert(currentFile, messageBoxService);
                if (converterResult.Success)
                {
                    currentVersion = converter.OutputVersion;
                    // Each converter's output file becomes the next converter's input, so
                    // intermediate files are chained rather than converted in place.
                    currentFile = converterResult.OutputFile;
                }
                else
                {
                    messageBoxService.ShowError(ConversionServiceResource.ConversionError);
                    return null;
                }
            } while (currentVersion != requiredVersion);

            return currentFile;
        }

        /// <summary>
        /// Steps run in this order: check that converters exist, ask the user, back up, convert,
        /// relocate. Each early return hands back the same failure result, so the original file
        /// stays in place until the final copy has succeeded.
        /// </summary>
        private ProjectFileConverterResult DriveConversion(string projectFilePath, int actualVersion, int requiredVersion)
        {
            Contract.Requires(!String.IsNullOrEmpty(projectFilePath), "projectFilePath is null or empty.");
            Contract.Requires(requiredVersion >= 0, "requiredVersion is smaller than 0");
            Contract.Requires(actualVersion >= 0, "actualVersion is smaller than 0");
            Contract.Requires(actualVersion < requiredVersion, "actualVersion is equal or larger than requiredVersion");

            // The default failure result keeps the caller pointed at the untouched original path.
            var result = new ProjectFileConverterResult(false, projectFilePath);

            // Returns without showing any message when there are no converters.
            if (!ConvertersAvailable(this.projectFileConverters))
            {
                return result;
            }

            if (!AskToProceedWithConversion(this.messageBoxService))
            {
                return result;
            }

            if (!CreateBackUpOfCurrentProjectFile(projectFilePath, this.messageBoxService))
            {
                return result;
            }

            string outputfile = InvokeProjectFileConverters(
                this.projectFileConverters, projectFilePath, actualVersion, requiredVersion, this.messageBoxService);
            if (outputfile == null)
            {
                return result;
            }

            // Before version 4 the file sat beside its project folder. For example, "C:\p\Foo.rqm"
            // gives the suggested path "C:\p\Foo\Foo.rqm"; from version 4 on the original path is
            // suggested unchanged.
            string stdLFilePath = actualVersion < 4 ?
                // projectfile was located directly adjacent to project folder
                Path.Combine(new FileInfo(projectFilePath).Directory.FullName, Path.GetFileNameWithoutExtension(projectFilePath), Path.GetFileName(projectFilePath)) :
                projectFilePath;

            // Verplaats nieuwe project naar nieuwe locatie en verwijder ouder.
            ProjectFileInfo projectFileInfo;
            try
            {
                // The dialog receives the suggested location and returns the location the user
                // chose.
                projectFileInfo = this.requestNewProjectFileInfoService.Show(ProjectFileInfo.FromProjectFilePath(stdLFilePath));
                if (projectFileInfo.DirectoryInfo.Exists)
                {
                    // An existing target folder is refused by throwing, which the catch below
                    // turns into a plain failure without overwriting anything.
                    throw new InvalidOperationException();
                }

                projectFileInfo.CreateDirectory();
                File.Copy(outputfile, projectFileInfo.FilePath);
                // The original is deleted only after the converted file has been copied. The
                // backup made earlier remains on disk.
                File.Delete(projectFilePath);
            }
            catch
            {
                // Any exception here, whether from the dialog, folder creation, the copy, the
                // delete or the deliberate throw, ends in failure without an error dialog.
                return result;
            }

            // On success the caller receives the new location, not the original path.
            result = new ProjectFileConverterResult(true, projectFileInfo.FilePath);
            return result;
        }
    }
}
