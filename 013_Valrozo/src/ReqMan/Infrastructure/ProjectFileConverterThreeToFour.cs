/*
 * Converts a version 3 project package to version 4. It copies the input file to the output path
 * and, in the copy, changes only the projectFileVersionNumber attribute of the
 * ApplicationInformation document to 4. The input file is left as it was.
 */
namespace Valrozo.ReqMan.Infrastructure
{
	using System;
	using System.IO;
	using System.Diagnostics.Contracts;
	using Valrozo.Serialization.Xml;

	// =============

	public class ProjectFileConverterThreeToFour : ProjectFileConverterBase
	{
		#region ProjectFileConverterBase overrides

		protected override int GetInputVersion()
		{ return 3; }

		// ---------

		protected override int GetOutputVersion()
		{ return 4; }

		// ---------

		protected override ProjectFileConverterResult InternalConvert(string inputPath, string outputPath)
		{
			Contract.Requires(!String.IsNullOrEmpty(inputPath));
			Contract.Requires(!String.IsNullOrEmpty(outputPath));

			ProjectZipPackageDataStore store = null;
			try
			{
				// File.Copy without overwrite needs the target to be absent, which the base class
				// ensures by deleting its temporary file.
				File.Copy(inputPath, outputPath);

				store = new ProjectZipPackageDataStore("content", "http://schemas.valrozo.com");
				store.FileName = outputPath;
				// The store works on the copy at outputPath, which is set through FileName before
				// OpenForWriting.
				store.OpenForWriting();

				{
					var applicationInformationDocument = store.LoadDocument("ApplicationInformation");
					// A missing root or attribute throws here, and the catch below turns that into
					// a failed result.
					applicationInformationDocument.Root.Attribute("projectFileVersionNumber").Value = "4";
					store.SaveDocument(applicationInformationDocument, "ApplicationInformation");
				}

				return new ProjectFileConverterResult(true, outputPath);
			}
			catch
			{
				// Every exception, from the copy, the package or the edit, is returned as a
				// failure with no path. The finally block still closes the store if it was
				// created.
				return new ProjectFileConverterResult(false, null);
			}
			finally
			{
				if (store != null)
					store.Close();
			}
		}
		#endregion
	}
}
