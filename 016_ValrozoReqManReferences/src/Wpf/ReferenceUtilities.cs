using System;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Valrozo.ReqMan.Infrastructure;

namespace Valrozo.ReqMan.References.Wpf
{
    /// <summary>
    /// Utilities related to references.
    /// </summary>
    public class ReferenceUtilities
    {
        #region Fields

        private readonly IMessageBoxService messageBoxService;
        private readonly IUserSession userSession;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ReferenceUtilities class.
        /// </summary>
        /// <param name="userSession">User session.</param>
        /// <param name="messageBoxService">MessageBox service.</param>
        public ReferenceUtilities(IUserSession userSession, IMessageBoxService messageBoxService)
        {
            Contract.Requires(userSession != null, "userSession is null.");
            Contract.Requires(messageBoxService != null, "messageBoxService is null.");

            this.userSession = userSession;
            this.messageBoxService = messageBoxService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies a document locale (i.e. files are copies to the subdirectory Documents in the project path) to create a 
        /// relartive reference. Copying to the project path guarantees that relative references can be correctly resolved on 
        /// all computers requiring access to the project.
        /// </summary>
        /// <param name="sourcePath">Path of the document that should be copied local.</param>
        /// <returns>
        /// A result object containing the relative reference (relartive to the project path) and the absolute reference.
        /// </returns>        
        public CopyLocalResult CopyDocumentLocale(string sourcePath)
        {
            Contract.Requires(!String.IsNullOrEmpty(sourcePath), "sourcePath is null or empty.");

            // Documents are copied byte for byte, overwriting any file at the target path; the
            // overwrite only happens after CopyLocale has asked the user, or when the user agreed
            // to replace.
            return CopyLocale(sourcePath, PathHelper.ProjectDocumentFolderName, (source, target) => File.Copy(source, target, true));
        }

        /// <summary>
        /// Copies an image locale (i.e. files are copies to the subdirectory Images in the project path) to create a 
        /// relartive reference. Copying to the project path guarantees that relative references can be correctly resolved on 
        /// all computers requiring access to the project.
        /// </summary>
        /// <param name="sourcePath">Path of the image that should be copied local.</param>
        /// <param name="maxImageSize">Maximum image size in pixels.</param>
        /// <param name="doResizeImage">Indicates whether or not to resize the image.</param>
        /// <returns>
        /// A result object containing the relative reference (relartive to the project path) and the absolute reference.
        /// </returns>
        public CopyLocalResult CopyImageLocale(string sourcePath, int maxImageSize, bool doResizeImage)
        {
            Contract.Requires(!String.IsNullOrEmpty(sourcePath), "sourcePath is null or empty.");
            Contract.Requires(maxImageSize >= 0, "maxImageSize must greater than or equal to 0");

            // maxImageSize is only used when doResizeImage is true; otherwise the image is copied
            // unchanged like a document.
            return CopyLocale(
                sourcePath,
                PathHelper.ProjectImagesFolderName,
                (source, target) => InternalCopyImageLocale(source, target, maxImageSize, doResizeImage));
        }

        /// <summary>
        /// Launches a uri (= relative or absolute path/url/...) using the Process class.
        /// </summary>
        /// <param name="uri">Relative or absolute path/url/...</param>
        /// <param name="checkExist">Indicates if the founded file should be checks for existence (i.e. if not exists do not
        /// try to open the file).</param>
        public void Launch(string uri, bool checkExist = false)
        {
            Contract.Requires(!String.IsNullOrEmpty(uri), "path is null or empty.");

            // Without checkExist, existence is not tested, so URLs and other non-file targets can
            // still be handed to the shell.
            if (checkExist && !File.Exists(uri))
            {
                messageBoxService.ShowError(
                    String.Format(ReferenceUtilitiesResources.CannotOpenFileFileDoesNotExistMessage, uri));
            }
            else
            {
                // Any failure from Process.Start, such as no associated program, is reported to
                // the user rather than thrown.
                try
                {
                    System.Diagnostics.Process.Start(uri);
                }
                catch
                {
                    messageBoxService.ShowError(String.Format(ReferenceUtilitiesResources.CannotOpenFileMessage, uri));
                }
            }
        }

        /// <summary>
        /// Throws when the path ends in a directory separator, because no file name can be taken
        /// from it.
        /// </summary>
        private static string GetFileName(string path)
        {
            Contract.Requires(!String.IsNullOrEmpty(path), "path is null or empty.");

            var fileName = Path.GetFileName(path);
            if (String.IsNullOrEmpty(fileName))
                throw new InvalidOperationException(String.Format("Cannot extract filename from path '{0}'.", path));

            return fileName;
        }

        /// <summary>
        /// Returns the first free path by numbering the name, e.g. "a.png" becomes "a(1).png", then
        /// "a(2).png" while those exist. Paths without a directory or extension throw.
        /// </summary>
        private static string GetNewFilename(string path)
        {
            Contract.Requires(!String.IsNullOrEmpty(path), "path is null or empty.");

            var directory = Path.GetDirectoryName(path);
            if (String.IsNullOrEmpty(directory))
                throw new InvalidOperationException(String.Format("Cannot extract folder from path '{0}'.", path));

            var extension = Path.GetExtension(path);
            if (String.IsNullOrEmpty(extension))
                throw new InvalidOperationException(String.Format("Cannot extract file extension from path '{0}'.", path));

            var tmpPath = path;

            while (File.Exists(tmpPath))
            {
                var filename = Path.GetFileNameWithoutExtension(tmpPath);
                if (String.IsNullOrEmpty(filename))
                {
                    throw new InvalidOperationException(
                        String.Format("Cannot extract file name without extension from path '{0}'.", path));
                }

                // Only a "(n)" at the very end of the name counts as an index, so "a(3)b" gets
                // "(1)" appended instead.
                string indexStr = Regex.Match(filename, @"\((?<number>\d+)\)\z", RegexOptions.Multiline).Groups["number"].
                                        Value;

                string newFilename;
                if (String.IsNullOrEmpty(indexStr))
                {
                    newFilename = String.Format("{0}(1){1}", filename, extension);
                }
                else
                {
                    // Replace swaps every occurrence of "(n)", so "x(2)(2)" becomes "x(3)(3)"; the
                    // loop still ends because each pass yields a name not tried before.
                    int index = Convert.ToInt32(indexStr);
                    var oldString = String.Format("({0})", indexStr);
                    int number = index + 1;
                    var newString = String.Format("({0})", number);
                    newFilename = String.Format("{0}{1}", filename.Replace(oldString, newString), extension);
                }

                tmpPath = Path.Combine(directory, newFilename);
            }

            return tmpPath;
        }

        /// <summary>
        /// Creates the subfolder on first use so the copy step never fails on a missing target
        /// directory.
        /// </summary>
        private static string GetSubdirectory(string parentDirectory, string subDirectoryName)
        {
            Contract.Requires(!String.IsNullOrEmpty(parentDirectory), "parentDirectory is null or empty.");
            Contract.Requires(!String.IsNullOrEmpty(subDirectoryName), "subDirectoryName is null or empty.");

            var subDirectory = Path.Combine(parentDirectory, subDirectoryName);
            if (!Directory.Exists(subDirectory))
                Directory.CreateDirectory(subDirectory);

            return subDirectory;
        }

        private static void InternalCopyImageLocale(string source, string target, int maxImageSize, bool reSizeImage)
        {
            Contract.Requires(!String.IsNullOrEmpty(source), "source is null or empty.");
            Contract.Requires(!String.IsNullOrEmpty(target), "target is null or empty.");
            Contract.Requires(maxImageSize >= 0, "maxImageSize must greater than or equal to 0");

            if (!File.Exists(source))
            {
                throw new InvalidOperationException(
                    String.Format("File '{0}' does noet exist.", source));
            }

            // The comparison is ordinal on the strings, so the same file written with different
            // casing or separators is not detected.
            if (source == target)
            {
                throw new InvalidOperationException(
                    "Source and target location are the same.");
            }

            if (reSizeImage)
            {
                // The same limit is used for width and height, so the image fits inside a square
                // of maxImageSize pixels.
                ResizeAndSaveImage(source, target, maxImageSize);
            }
            else
            {
                File.Copy(source, target, true);
            }
        }

        private static void ResizeAndSaveImage(string source, string target, int maxImageSize)
        {
            Contract.Requires(!String.IsNullOrEmpty(source), "orginalFilePath is null or empty.");
            Contract.Requires(!String.IsNullOrEmpty(target), "newFilePath is null or empty.");
            Contract.Requires(maxImageSize >= 0, "maxImageSize must greater than or equal to 0");

            if (!File.Exists(source))
            {
                throw new InvalidOperationException(
                    String.Format("File '{0}' does noet exist.", source));
            }

            if (source == target)
            {
                throw new InvalidOperationException(
                    "Source and target location are the same.");
            }

            // Both images are disposed after saving so the source file is not left locked.
            using (var orgImage = ImageHelper.ImageFromFile(source))
            using (var newImage = ImageHelper.ResizeImage(orgImage, maxImageSize, maxImageSize, true))
            {
                ImageHelper.Save(newImage, target);
            }
        }

        private static string CreateRelativePath(string targetPath, string baseFolder)
        {
            Contract.Requires(!String.IsNullOrEmpty(targetPath), "targetPath is null or empty.");
            Contract.Requires(!String.IsNullOrEmpty(baseFolder), "baseFolder is null or empty.");
            Contract.Requires(targetPath.Length > baseFolder.Length, "length of targetPath must be greater than length of baseFolder");
            Contract.Requires(targetPath.Substring(0, baseFolder.Length) == baseFolder, "content of targetPath must start with content of baseFolder");

            // The + 1 skips the separator after the base folder, e.g. "C:\P\Images\a.png" with
            // base "C:\P" gives "Images\a.png". This assumes baseFolder has no trailing separator.
            var relativePath = targetPath.Substring(baseFolder.Length + 1);
            return relativePath;
        }

        /// <summary>
        /// Copies sourcePath into subFolder below the project directory and returns the path
        /// relative to the project together with the absolute path.
        /// </summary>
        private CopyLocalResult CopyLocale(string sourcePath, string subFolder, Action<string, string> copyAction)
        {
            Contract.Requires(!String.IsNullOrEmpty(sourcePath), "sourcePath is null or empty.");
            Contract.Requires(!String.IsNullOrEmpty(subFolder), "subFolder is null or empty.");
            Contract.Requires(copyAction != null, "copyAction is null.");

            if (!File.Exists(sourcePath))
                throw new InvalidOperationException(String.Format("File '{0}' does not exist.", sourcePath));

            var baseFolder = GetProjectDirectory();
            var filename = GetFileName(sourcePath);
            var subdir = GetSubdirectory(baseFolder, subFolder);
            var newPath = Path.Combine(subdir, filename);

            // A file that is already in the target folder is not copied onto itself; only its
            // references are returned.
            if (sourcePath == newPath)
            {
                return new CopyLocalResult(CreateRelativePath(newPath, baseFolder), newPath);
            }
                
            // If a file with that name already exists, the user chooses: Yes overwrites it, any
            // other answer copies to a numbered name instead.
            if (File.Exists(newPath))
            {
                var dialogResult = messageBoxService.ShowYesNo(
                    String.Format(ReferenceUtilitiesResources.ImageAlreadyExistsMessage, newPath),
                    CustomDialogIcons.Warning);
                if (dialogResult != CustomDialogResults.Yes)
                    newPath = GetNewFilename(newPath);
            }

            // The copy runs only after newPath is final, so a renamed target is what ends up in
            // the result.
            copyAction.Invoke(sourcePath, newPath);

            return new CopyLocalResult(CreateRelativePath(newPath, baseFolder), newPath);
        }

        private string GetProjectDirectory()
        {
            //Use DataConnectionString and not FileName because FileName may be null if project is a new, unsaved project.
            var dataConnectionString = userSession.CurrentProject.ProjectDataConnectionString;
            // The project folder is taken as the folder holding the data connection string path,
            // so that string must be a file path.
            if (String.IsNullOrEmpty(dataConnectionString))
                throw new InvalidOperationException("Project path is not set.");

            var projectDirectory = Path.GetDirectoryName(dataConnectionString);
            if (String.IsNullOrEmpty(projectDirectory))
            {
                throw new InvalidOperationException(
                    String.Format(
                        "Cannot extract project directory from path '{0}'.",
                        userSession.CurrentProject.ProjectDataConnectionString));
            }

            // The project folder is never created here; only subfolders below it are.
            if (!Directory.Exists(projectDirectory))
            {
                throw new InvalidOperationException(
                    String.Format(
                        "The project directory {0} does not exist.",
                        projectDirectory));
            }

            return projectDirectory;
        }

        #endregion
    }
}
